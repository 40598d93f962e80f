/*
 * Drives the shop, the daily offer and reward ads through scripted commands, then checks the
 * shared GameData and the UI texts. Each test pins the server clock through
 * PlayFabManager.Instance.FixedTime, so the day's offer, the countdown and the cooldowns are
 * predictable. A store purchase is paid only after StoreStandIn.ApproveNextPurchase, and each
 * approval covers one store purchase. OfferOfDay works out the expected offer the same way
 * OfferPanel is expected to: it seeds Unity's global Random with the day plus the setup seed. It
 * then puts the previous Random state back, so the expectation itself does not disturb the game's
 * random sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AppAdvisory.Ads;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The daily offer and the shop (billing unpaid), reward ads and their cooldowns.</summary>
public class ShopAndAdsTests : GameTest
{
    /// <summary>
    /// A midday clock value, so adding an hour stays on the same day and Noon.Day picks the same
    /// offer.
    /// </summary>
    static readonly DateTime Noon = new DateTime(2024, 5, 10, 12, 0, 0);

    /// <summary>
    /// Reads through the singleton on each access, so it follows whatever GameData the SaveManager
    /// holds at that moment.
    /// </summary>
    static GameData Data
    {
        get { return SaveManager.Instance.GameData; }
    }

    static GameManager Game
    {
        get { return GameManager.Instance; }
    }

    /// <summary>
    /// Array.FindAll keeps database order, and the index drawn in OfferOfDay depends on that order.
    /// </summary>
    static List<GameDatabase.IAPProduct> Offers()
    {
        return new List<GameDatabase.IAPProduct>(Array.FindAll(SaveManager.Instance.Database.IapProducts, (p) => p.IsOffer));
    }

    /// <summary>The offer OfferPanel must pick on that day: Random seeded with day + GameSetup SpecialOfferSeed.</summary>
    static GameDatabase.IAPProduct OfferOfDay(int day)
    {
        // Saved first so the caller's random sequence is left exactly as it was.
        UnityEngine.Random.State state = UnityEngine.Random.state;
        UnityEngine.Random.InitState(day + SaveManager.Instance.Setup.SpecialOfferSeed);
        // The int overload of Range excludes its upper bound, so the index is always valid for the
        // list.
        GameDatabase.IAPProduct offer = Offers()[UnityEngine.Random.Range(0, Offers().Count)];
        UnityEngine.Random.state = state;
        return offer;
    }

    [Fact]
    public void ShopPurchasesAreUnpaidUnlessTheStoreApprovesThemAndTheDailyOfferIsBoughtOnce()
    {
        PlayFabManager.Instance.FixedTime = Noon;
        Flows.NewGameToMap();
        // Zeroing both currencies lets later checks compare absolute totals.
        Data.Gold = Data.Gems = 0;

        // No approval is armed, so the store turns the purchase down and no gems are paid.
        Run("Shop.Open true", "Shop.BuyProductID gems_small");
        Assert.Equal(0, Data.Gems);
        StoreStandIn.ApproveNextPurchase();
        Run("Shop.BuyProductID gems_small");
        Assert.Equal(50, Data.Gems);
        Assert.Equal("50", Text("ShopGems"));
        // The single approval was used by the previous purchase, so this one stays unpaid.
        Run("Shop.BuyProductID gems_small");
        Assert.Equal(50, Data.Gems);

        GameDatabase.IAPProduct offer = OfferOfDay(Noon.Day);
        Run("OfferButton.OnPointerClick");
        Assert.Equal(offer.Description, Text("OfferDescription"));
        Assert.Equal(1f, Commands.Find("OfferPanel")[0].GetComponent<CanvasGroup>().alpha);
        Run("OfferBuyButton.OnPointerClick");
        // DateTime.MinValue marks an offer that was never bought, so an unpaid offer leaves it
        // untouched.
        Assert.Equal(DateTime.MinValue, Data.LastOfferPurchase);

        StoreStandIn.ApproveNextPurchase();
        Run("OfferButton.OnPointerClick", "OfferBuyButton.OnPointerClick");
        // Gems start at 50 from the pack bought above, and each offer reward is added to its own
        // currency.
        int gold = 0, gems = 50;
        foreach (GameSetup.Price reward in offer.Rewards)
        {
            if (reward.Currency == GameSetup.currency.Gold)
                gold += reward.Cost;
            else
                gems += reward.Cost;
        }
        Assert.Equal(gold, Data.Gold);
        Assert.Equal(gems, Data.Gems);
        Assert.Equal(Noon, Data.LastOfferPurchase);
        // Bought today: the offer does not show again, and a later buy that day does not reach the store (the
        // approval is left for the next shop purchase).
        PlayFabManager.Instance.FixedTime = Noon.AddHours(1);
        Run("OfferButton.OnPointerClick");
        Assert.Equal(0f, Commands.Find("OfferPanel")[0].GetComponent<CanvasGroup>().alpha);
        StoreStandIn.ApproveNextPurchase();
        // OfferPanel.Buy is called directly here, so the test does not depend on the panel being
        // shown.
        Run("OfferPanel.Buy");
        Assert.Equal(gold, Data.Gold);
        Run("Shop.BuyProductID gems_small");
        // The approval armed before the blocked offer buy is still there, so this pack is paid.
        Assert.Equal(gems + 50, Data.Gems);
    }

    [Fact]
    public void DailyOfferIsSeededByDayAndSetupSeedAndLeavesTheGlobalRandomAsItWas()
    {
        Flows.NewGameToMap();
        OfferPanel panel = Commands.Find("OfferPanel")[0].GetComponent<OfferPanel>();
        Image buttonIcon = Commands.Find("OfferButton")[0].GetComponent<Image>();
        // Start is non-public, and calling it through reflection reruns the offer pick for each
        // day without reloading the scene.
        MethodInfo start = typeof(OfferPanel).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic);
        var shown = new HashSet<GameDatabase.IAPProduct>();
        for (int day = 1; day <= 28; day++)
        {
            PlayFabManager.Instance.FixedTime = new DateTime(2024, 2, day, 9, 30, 0);
            // A different seed each day, so the check below catches any Random call that is not
            // undone.
            UnityEngine.Random.InitState(1000 + day);
            UnityEngine.Random.State before = UnityEngine.Random.state;

            start.Invoke(panel, null);

            Assert.Equal(before, UnityEngine.Random.state);
            Assert.Same(OfferOfDay(day).Icon, buttonIcon.sprite);
            shown.Add(OfferOfDay(day));
        }
        // The HashSet drops repeats, so this holds only if every offer came up at least once in
        // the 28 days.
        Assert.Equal(Offers().Count, shown.Count);
    }

    [Fact]
    public void OfferCountdownShowsTheTimeToMidnightWithLeadingZerosOrDashesOnceBought()
    {
        Flows.NewGameToMap();
        Run("OfferButton.OnPointerClick");
        Text timeLeft = Commands.Find("OfferTimeLeft")[0].GetComponent<Text>();
        // Sets the clock so that exactly the given seconds remain until the next midnight, checks
        // that DayTimeLeft agrees, and waits for the panel to redraw.
        Func<int, string> textAt = (seconds) =>
        {
            PlayFabManager.Instance.FixedTime = DateTime.Today.AddDays(1).AddSeconds(-seconds);
            Assert.Equal(seconds, Game.DayTimeLeft);
            Run("wait 0.05");
            return timeLeft.text;
        };
        // The text is rebuilt when the second changes: 3726 first, so 3725 differs from the machine clock's second.
        textAt(3726);
        // OfferPanel: "3725 seconds gives 01:02:05".
        Assert.Equal("01:02:05", textAt(3725));
        // Marks the offer as bought at the pinned time.
        Data.LastOfferPurchase = PlayFabManager.Instance.Time;
        Run("wait 0.05");
        Assert.Equal("--:--:--", timeLeft.text);
        Assert.False(Flows.Shows("OfferCounter"));
        Data.LastOfferPurchase = DateTime.MinValue;

        // Consecutive cases differ in seconds (the text is rebuilt when the second changes).
        Assert.Equal("01:02:16", textAt(3736));
        Assert.Equal("01:20:07", textAt(4807));
        Assert.Equal("01:20:18", textAt(4818));
        // 45296 = 12*3600 + 34*60 + 56.
        Assert.Equal("12:34:56", textAt(45296));
        Assert.Equal("10:05:30", textAt(36330));
        Assert.Equal("10:20:04", textAt(37204));
        // Hours >= 10 with minutes and seconds both under 10: both get their leading zero.
        Assert.Equal("10:05:05", textAt(36305));
    }

    [Fact]
    public void RewardAdPaysOnTheNextFixedStepAndRestartsItsCooldown()
    {
        Flows.NewGameToMap();
        PlayFabManager.Instance.FixedTime = Noon;
        Data.Gems = 0;
        GameSetup.Price amount = Game.GameSetup.VideoRewardAmount;
        int videos = AdsManager.instance.RewardedVideosShown;
        // The reward has to be paid in gems for the Data.Gems checks below to mean anything.
        Assert.Equal(GameSetup.currency.Gem, amount.Currency);

        Game.DisplayRewardAd();
        Assert.Equal(videos + 1, AdsManager.instance.RewardedVideosShown);
        // The video counts as shown at once, but the gems come only on a later fixed step.
        Assert.Equal(0, Data.Gems);
        Run("wait 0.1");
        Assert.Equal(amount.Cost, Data.Gems);
        Assert.Equal(Noon, Data.LastRewardAd);
        // Right after payment the whole cooldown is still left.
        Assert.Equal(Game.GameSetup.VideoRewardCooldown, Game.VideoRewardTimeLeft);
        // Saved at once: the map header shows the reward and the slot keeps it.
        Assert.Equal(amount.Cost.ToString(), Text("GemsText"));
        Assert.Contains($"\"_gems\": {amount.Cost}", File.ReadAllText(Path.Combine(SaveDir, "save_0.json")));

        // Cooling down: no ad, no gems.
        PlayFabManager.Instance.FixedTime = Noon.AddSeconds(Game.GameSetup.VideoRewardCooldown - 1);
        // One second before the cooldown ends, the call shows no ad and pays nothing.
        Game.DisplayRewardAd();
        Run("wait 0.1");
        Assert.Equal(videos + 1, AdsManager.instance.RewardedVideosShown);
        Assert.Equal(amount.Cost, Data.Gems);

        // At exactly the cooldown the ad is allowed again, so the boundary counts as ready.
        PlayFabManager.Instance.FixedTime = Noon.AddSeconds(Game.GameSetup.VideoRewardCooldown);
        Game.DisplayRewardAd();
        Run("wait 0.1");
        Assert.Equal(2 * amount.Cost, Data.Gems);

        int videoAds = AdsManager.instance.VideoAdsShown;
        // Plain video ads keep their own counter, separate from rewarded videos.
        Run("GameManager.DisplayAds");
        Assert.Equal(videoAds + 1, AdsManager.instance.VideoAdsShown);
    }

    [Fact]
    public void CooldownsCountFromTheirOwnTimeStampsAndClampAtZero()
    {
        Flows.NewGameToMap();
        GameSetup setup = Game.GameSetup;
        PlayFabManager.Instance.FixedTime = Noon;
        // With no earlier reward ad, no cooldown is left.
        Assert.Equal(0, Game.VideoRewardTimeLeft);

        // Each cooldown reads its own time stamp (100, 150 and 200 s ago).
        Data.LastRewardAd = Noon.AddSeconds(-100);
        // These two time stamps are private fields stored as ticks, so they are written through
        // Wiring.
        Wiring.Set(Data, "_lastDoubleRewardAd", Noon.AddSeconds(-150).Ticks);
        Wiring.Set(Data, "_lastChestRewardAd", Noon.AddSeconds(-200).Ticks);
        Assert.Equal(setup.VideoRewardCooldown - 100, Game.VideoRewardTimeLeft);
        Assert.Equal(setup.VideoDoubleRewardCooldown - 150, Game.VideoDoubleRewardTimeLeft);
        Assert.Equal(setup.ChestRewardCooldown - 200, Game.ChestRewardTimeLeft);
        // This stamp is 60 s older than the cooldown, so the raw remainder would be -60 and is
        // clamped to 0.
        Data.LastRewardAd = Noon.AddSeconds(-setup.VideoRewardCooldown - 60);
        Assert.Equal(0, Game.VideoRewardTimeLeft);

        // "At 18:00 on the same day this is 21600"; a server clock past local midnight gives 0.
        PlayFabManager.Instance.FixedTime = DateTime.Today.AddHours(18);
        Assert.Equal(21600, Game.DayTimeLeft);
        PlayFabManager.Instance.FixedTime = DateTime.Today.AddDays(1).AddHours(1);
        Assert.Equal(0, Game.DayTimeLeft);
    }
}
