/*
 * Checks map panels, settings and messages through the texts and colours they show after typed
 * commands or direct changes to the save. Where save data is changed in code, Save is called
 * before the panels are read. File checks read the JSON written to the test's own save folder,
 * slot 0. The settings checks run in sequence, each starting from the state the previous one left.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Stats panels, settings and messages.</summary>
public class PanelsAndSettingsTests : GameTest
{
    static GameData Data
    {
        get { return SaveManager.Instance.GameData; }
    }

    static Color ColorOf(string name)
    {
        // Returns the text colour of the first object of that name; the panels use it to mark
        // better, worse and capped values.
        return Commands.Find(name)[0].GetComponent<Text>().color;
    }

    /// <summary>
    /// A new Swordsman: start stats (data: health 200, damage 5, armor 5, critical 0.05) plus the worn default gear at
    /// level 0: Helmet1 (20 health, 2 armor), Shield1 (10, 5), Sword1 (5 damage), Armor1 (40, 4).
    /// </summary>
    [Fact]
    public void StatsPanelsShowThePlayersTotalsAnItemAtALevelAndWhichOfTwoItemsIsBetter()
    {
        Flows.NewGameToMap();
        // Health 270 = 200 + 20 + 10 + 40; damage 10 = 5 + 5; armor 16 = 5 + 2 + 5 + 4.
        Assert.Equal("270", Text("PlayerHealth"));
        Assert.Equal("10", Text("PlayerDamage"));
        Assert.Equal("16", Text("PlayerArmor"));
        Assert.Equal("5%", Text("PlayerCritical"));
        // The saved upgrade replaces the start stats, so once saved the total is 300 + 70 from
        // gear = 370.
        Data.Upgrade = new StatsUpgrade(300f, 5f, 5f, 0.05f, 0f, 0f);
        SaveManager.Instance.Save();
        Assert.Equal("370", Text("PlayerHealth"));

        // Sword2 "Saber" (damage 9, critical 0.02) at level 3, plus 3 x the setup's increment (5 health, 1 damage, 1 armor).
        Run("EquipmentStats.Show Equipment/Sword2 3");
        Assert.Equal("Saber", Text("ItemName"));
        Assert.Equal("Rare", Text("ItemRank"));
        Assert.Equal("3", Text("ItemLevel"));
        // Damage 9 + 3 × 1 = 12, health 0 + 3 × 5 = 15, and critical 0.02 is shown as 2 %.
        Assert.Equal("+12", Text("ItemDamage"));
        Assert.Equal("+15", Text("ItemHealth"));
        Assert.Equal("+2%", Text("ItemCritical"));
        Assert.Equal("0%", Text("ItemLifesteal"));

        Run("ItemSelector.Show Equipment/Sword1 0 Equipment/Sword2 0");
        ItemSelector selector = Commands.Find("ItemSelector")[0].GetComponent<ItemSelector>();
        // Sword2 is the better item: A's lower damage shows red, B's higher damage green, and
        // equal health white.
        Assert.Same(Resources.Load<EquipmentData>("Equipment/Sword2"), selector.BestItem);
        Assert.Equal(Color.red, ColorOf("ItemADamage"));
        Assert.Equal(new Color(0f, 1f, 0f), ColorOf("ItemBDamage"));
        Assert.Equal(Color.white, ColorOf("ItemAHealth"));

        Run("Hair2.OnPointerClick");
        Assert.Equal(1, Data.Hair);
        // The second hair button stores index 1, and the click has already written the save file
        // by the time it is read.
        Assert.Contains("\"_hair\": 1", File.ReadAllText(Path.Combine(SaveDir, "save_0.json")));
    }

    /// <summary>PlayerStatsUI: the boost scales the whole total, then each stat is clamped to plus or minus the cap
    /// (GameSetup StatsCap: health 5000, damage 500, critical 0.5) and only the upper limit is highlighted.</summary>
    [Fact]
    public void PlayerStatsApplyTheBoostToTheWholeTotalThenClampToTheCap()
    {
        Flows.NewGameToMap();
        // The boost is set straight on the field: 270 × 1.1 = 297, below the cap, so the text is
        // white.
        Wiring.Set(Data, "_upgradeBoostPercent", new StatsUpgrade(0.1f, 0f, 0f, 0f, 0f, 0f));
        SaveManager.Instance.Save(true);
        Assert.Equal("297", Text("PlayerHealth"));
        Assert.Equal(Color.white, ColorOf("PlayerHealth"));

        // With the boost still on, health (5000 + 70) × 1.1 = 5577 clamps to 5000 in yellow.
        // Damage (−1000 + 5) × 1.1 = −1094.5 clamps to −500 but stays white, since the lower limit
        // is not highlighted. Critical 0.6 × 1.1 = 0.66 clamps to 50 %.
        Data.Upgrade = new StatsUpgrade(5000f, -1000f, 5f, 0.6f, 0f, 0f);
        SaveManager.Instance.Save(true);
        Assert.Equal("5000", Text("PlayerHealth"));
        Assert.Equal(Color.yellow, ColorOf("PlayerHealth"));
        Assert.Equal("-500", Text("PlayerDamage"));
        Assert.Equal(Color.white, ColorOf("PlayerDamage"));
        Assert.Equal(Color.white, ColorOf("PlayerLifesteal"));
        Assert.Equal("50%", Text("PlayerCritical"));
        Assert.Equal(Color.yellow, ColorOf("PlayerCritical"));
    }

    [Fact]
    public void LevelUpPanelAddsUpRewardsCountsThemUpAndStartsTheNextFromZero()
    {
        Flows.NewGameToMap();
        LevelUpPanel panel = MapManager.Instance.LevelUpPanel;
        // With two rewards queued, the panel opens at the level of the first and counts gold up
        // from 0.
        panel.AddReward(1, 2, 50, 5, 1);
        panel.AddReward(2, 3, 60, 5, 1);
        panel.Show();
        Assert.Equal("2", Text("LevelUpLevel"));
        Assert.Equal("0", Text("LevelUpGold"));
        Run("wait 3");
        // After 3 s the counters reach the sums: gold 50 + 60 = 110, gems 5 + 5 = 10, skill points
        // 1 + 1 = 2, and level 3 from the second reward; the queue is then empty.
        Assert.Equal("3", Text("LevelUpLevel"));
        Assert.Equal("110", Text("LevelUpGold"));
        Assert.Equal("10", Text("LevelUpGems"));
        Assert.Equal("2", Text("LevelUpSkillPoints"));
        Assert.False(panel.HasReward);
        Run("LevelUpPanel.Hide");
        Assert.False(Flows.Shows("LevelUpPanel"));
    }

    [Fact]
    public void SettingsSaveVolumesAndResolutionAndExitAsksFirst()
    {
        Flows.NewGameToMap();
        // A fresh save folder starts with 80 % sound-effects volume.
        Assert.Equal("80%", Text("SfxValue"));
        Run("SfxSlider.set_value 0.25", "MusicSlider.set_value 0.5");
        Assert.Equal("25%", Text("SfxValue"));
        string global = File.ReadAllText(Path.Combine(SaveDir, "global.json"));
        // Slider changes are written to global.json straight away.
        Assert.Contains("\"_sfxVolume\": 0.25", global);
        Assert.Contains("\"_musicVolume\": 0.5", global);

        // GameSetup.SetResolution scales the first resolution of the run, not the reduced screen (Low 0.5, Medium 0.75).
        Resolution before = Screen.currentResolution;
        Run("ResolutionDropdown.set_value 2");
        Resolution low = Screen.currentResolution;
        Run("ResolutionDropdown.set_value 1");
        Resolution medium = Screen.currentResolution;
        Run("ResolutionDropdown.set_value 0");
        Resolution high = Screen.currentResolution;
        // Both sizes come from the first resolution, so the order of switching does not change
        // them: for a 1920 × 1080 start, low is 960 wide and medium 810 high.
        Assert.Equal(before.width, high.width);
        Assert.Equal((int)(high.width * 0.5f), low.width);
        Assert.Equal((int)(high.height * 0.75f), medium.height);
        Assert.Contains("\"_resolution\": 0", File.ReadAllText(Path.Combine(SaveDir, "global.json")));

        // Cleared first, so the later checks see only quit requests made in this test.
        Application.QuitRequested = false;
        Run("CloseAppButton.OnPointerClick");
        Assert.Equal(SaveManager.Instance.Setup.ExitGamePrompt, Text("Message"));
        Assert.Equal("Exit", Text("ActionButtonText"));
        // Closing the prompt leaves the app running.
        Run("CloseButton.OnPointerClick");
        Assert.False(MessagesManager.Instance.Open);
        Assert.False(Application.QuitRequested);
        Run("CloseAppButton.OnPointerClick");
        Assert.False(Commands.Run("ActionButton.OnPointerClick"));
        // The action button requests the quit and closes the message box.
        Assert.True(Application.QuitRequested);
        Assert.False(MessagesManager.Instance.Open);
        Application.QuitRequested = false;

        // One message box survives the scene changes; a message without an action has no action button.
        Assert.Single(Object.FindObjectsOfType<MessagesManager>());
        MessagesManager.Instance.ShowMessage("Saved");
        Assert.Equal("Saved", Text("Message"));
        Assert.False(Flows.Shows("ActionButton"));
    }
}
