/*
 * Drives the game through Flows helpers and Run command strings, then checks the shared GameData,
 * on-screen texts and the save file on disk. The static properties re-read the singletons and
 * assets on each access, so they see whatever save Flows.NewGameToMap has just loaded. The crystal
 * tests go through the crystals screen buttons. The chest tests call GetRandomItem directly with
 * an option index and check what it charges and what it returns. The last test reseeds Random to
 * replay the chest's own draws.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>The crystals screen and the chest, and the rules they rest on.</summary>
public class CrystalsAndChestTests : GameTest
{
    /// <summary>
    /// A getter rather than a cached field, so each test reads the GameData of its own new game
    /// rather than one left by an earlier test.
    /// </summary>
    static GameData Data
    {
        get { return SaveManager.Instance.GameData; }
    }

    /// <summary>
    /// Database crystal 0; the tests pair it with FireCrystalAmount, the "Fire Crystal" title and
    /// the _fireCrystals save field.
    /// </summary>
    static Crystal Fire
    {
        get { return SaveManager.Instance.Database.Crystals[0]; }
    }

    static ChestReward Chest
    {
        get { return Resources.Load<ChestReward>("Chests/Chest"); }
    }

    static bool Shows(string name)
    {
        return Flows.Shows(name);
    }

    [Fact]
    public void CrystalScreenPutsACrystalIntoTheWeaponAndARewardedAdTakesItOut()
    {
        Flows.NewGameToMap();
        EquipmentData blade = Resources.Load<EquipmentData>("Equipment/Sword1");
        // Gives exactly one crystal, so a single add empties the stock and the title drops from 1
        // to 0.
        Data.ChangeCrystalAmount(Fire, 1);

        Run("CrystalsButton.OnPointerClick");
        Assert.Equal("1", Text("FireCrystalAmount"));
        Assert.Equal("0", Text("IceCrystalAmount"));
        Run("FireCrystalButton.OnPointerClick");
        Assert.Equal("1 Fire Crystal", Text("CrystalTitle"));
        // Sword weapons without a built-in crystal: Sword1..3; only the owned Sword1 is listed.
        Assert.Single(Commands.Find("WeaponItem(Clone)"));
        Assert.Equal("Blade", Text("WeaponName"));

        // Socketing spends the crystal and saves at once: the file on disk already holds
        // _fireCrystals 0 before any other save step.
        Run("AddCrystalButton.OnPointerClick");
        Assert.Same(Fire, Data.GetEquipmentCrystal(blade));
        Assert.Equal("0 Fire Crystal", Text("CrystalTitle"));
        Assert.True(Shows("RemoveCrystalButton") && Shows("SocketedCrystal") && !Shows("AddCrystalButton"));
        using (JsonDocument save = JsonDocument.Parse(File.ReadAllText(Path.Combine(SaveDir, "save_0.json"))))
        {
            Assert.Equal(0, save.RootElement.GetProperty("_fireCrystals").GetInt32());
        }

        // Removal is gated by the rewarded ad. Only WatchAdButton unsockets the crystal, returns
        // it to stock and hides the window.
        Run("RemoveCrystalButton.OnPointerClick");
        Assert.True(Shows("RewardedAdWindow"));
        Run("WatchAdButton.OnPointerClick");
        Assert.Null(Data.GetEquipmentCrystal(blade));
        Assert.Equal(1, Data.fireCrystalAmount);
        Assert.Equal("1 Fire Crystal", Text("CrystalTitle"));
        Assert.True(Shows("AddCrystalButton") && !Shows("RewardedAdWindow") && !Shows("SocketedCrystal"));
    }

    [Fact]
    public void AddingACrystalWithNoneLeftShowsTheWarningThenFadesIt()
    {
        Flows.NewGameToMap();
        CanvasGroup warning = Commands.Find("LowCrystalsWarning")[0].GetComponent<CanvasGroup>();
        // A new game owns no fire crystal, so the add fails: nothing is socketed, the count stays
        // 0 and the warning group is shown and catches clicks.
        Run("CrystalsButton.OnPointerClick", "FireCrystalButton.OnPointerClick", "AddCrystalButton.OnPointerClick");

        Assert.Equal("You consumed all Fire Crystal already!!", Text("LowCrystalsText"));
        Assert.Equal(1f, warning.alpha);
        Assert.True(warning.blocksRaycasts);
        Assert.Null(Data.GetEquipmentCrystal(Resources.Load<EquipmentData>("Equipment/Sword1")));
        Assert.Equal(0, Data.fireCrystalAmount);

        // Visible for warningVisibleTime (2 s), then gone within warningFadeTime (1 s).
        Run("wait 1.8");
        Assert.Equal(1f, warning.alpha);
        Run("wait 1.5");
        Assert.True(warning.alpha <= 0f);
        Assert.False(warning.blocksRaycasts);
    }

    [Fact]
    public void ChestTakesItsGoldPriceAndGivesAnItemOrACrystal()
    {
        Flows.NewGameToMap();
        // 300 gold is exactly option 0's price, so a paid roll leaves 0.
        Data.Gold = 300;

        ChestReward.ItemReward reward = Chest.GetRandomItem(0);

        Assert.Equal(0, Data.Gold);
        // The XOR requires exactly one of crystal or item, never both and never neither.
        Assert.True(reward.Crystal != null ^ reward.Item != null);
        if (reward.Item != null)
        {
            Assert.True((reward.Item.Class & GameSetup.characterClass.Sword) != 0);
        }
    }

    [Fact]
    public void ChestPaysWithTheChosenCurrencyOnlyWhenItIsEnoughAndOptionTwoIsFree()
    {
        Flows.NewGameToMap();
        Data.Gold = 500;
        Data.Gems = 30;

        // Option 1 costs gems. 30 gems pay once. The second call with 0 gems returns an empty
        // reward and leaves the 500 gold untouched, so it does not fall back to gold.
        ChestReward.ItemReward paid = Chest.GetRandomItem(1);
        Assert.True(paid.Crystal != null ^ paid.Item != null);
        Assert.Equal(0, Data.Gems);
        ChestReward.ItemReward noGems = Chest.GetRandomItem(1);
        // The cast to UnityEngine.Object lets one Assert.Null cover both reward fields.
        Assert.Null(noGems.Item ?? (Object)noGems.Crystal);
        Assert.Equal(500, Data.Gold);

        // One gold short of the price gives an empty reward with Level 0, and nothing is charged.
        Data.Gold = 299;
        ChestReward.ItemReward unpaid = Chest.GetRandomItem(0);
        Assert.Null(unpaid.Item);
        Assert.Null(unpaid.Crystal);
        Assert.Equal(0, unpaid.Level);
        Assert.Equal(299, Data.Gold);

        Data.Gold = 300;
        ChestReward.ItemReward free = Chest.GetRandomItem(2);
        Assert.True(free.Crystal != null ^ free.Item != null);
        Assert.Equal(300, Data.Gold);
        Assert.Equal(0, Data.Gems);
    }

    /// <summary>
    /// Replays the chest's dice for many seeds: crystal roll in [0, 0.99) below the crystal chance (0.25) gives
    /// Crystals[next int roll]; else the rank roll picks by the running sum 0.6 / 0.3 / 0.08 / 0.02, one roll picks
    /// the item, and the level roll picks the level by the running sum 0.6 / 0.3 / 0.09 (levels 0, 1, 2).
    /// </summary>
    [Fact]
    public void ChestRollsFollowTheCrystalChanceRankChancesAndLevelChances()
    {
        Flows.NewGameToMap();
        var seen = new System.Collections.Generic.HashSet<string>();
        for (int seed = 1; seed <= 300; seed++)
        {
            // The first replay reads the crystal roll and the crystal index; Range(0, 4) yields 0
            // to 3.
            Random.InitState(seed);
            float crystalRoll = Random.Range(0f, 0.99f);
            int crystalIndex = Random.Range(0, 4);
            // The second replay skips the crystal roll, then reads the rank roll. It discards the
            // item-pick draw so that the level roll lines up.
            Random.InitState(seed);
            Random.Range(0f, 0.99f);
            float rankRoll = Random.Range(0f, 1f);
            Random.Range(0, 2);
            float levelRoll = Random.Range(0f, 0.99f);

            // Reseeding a third time makes GetRandomItem consume the same sequence that was just
            // replayed.
            Random.InitState(seed);
            ChestReward.ItemReward reward = Chest.GetRandomItem(2);

            if (crystalRoll < 0.25f)
            {
                Assert.Same(SaveManager.Instance.Database.Crystals[crystalIndex], reward.Crystal);
                Assert.Null(reward.Item);
                Assert.Equal(0, reward.Level);
                seen.Add("crystal");
                continue;
            }

            // Running-sum thresholds: for example, a rank roll of 0.95 fails 0.6 and 0.9 and
            // passes 0.98, giving Epic. A level roll of 0.7 gives level 1.
            EquipmentData.rank rank = rankRoll < 0.6f ? EquipmentData.rank.Standard
                : rankRoll < 0.9f ? EquipmentData.rank.Rare
                : rankRoll < 0.98f ? EquipmentData.rank.Epic : EquipmentData.rank.Mythic;
            Assert.Null(reward.Crystal);
            Assert.Equal(rank, reward.Item.Rank);
            Assert.True((reward.Item.Class & GameSetup.characterClass.Sword) != 0);
            Assert.Equal(levelRoll < 0.6f ? 0 : levelRoll < 0.9f ? 1 : 2, reward.Level);
            seen.Add(rank.ToString());
            seen.Add("level" + reward.Level);
        }

        // 8 = crystal + four ranks + three levels. This proves that the 300 seeds reached every
        // branch checked above.
        Assert.Equal(8, seen.Count);
    }
}
