/*
 * Plays the story through the real scenes with scripted commands, using Flows.Until to wait,
 * within a limit in seconds, for an object or a condition. The first test follows a new game: the
 * tutorial at near-zero time scale, the hopeless boss fight, its unpaid comic, and then the map.
 * The second starts from the last map level and checks that the ending comic keeps the map hidden
 * until its final page. The third checks each map point's gold, experience and gems against the
 * per-mode formulas in GameSetup.
 */
using UnityEngine;
using Xunit;
using LevelType = MapPoint.MapPointInfo.levelType;

/// <summary>Story progression and the map's rewards by mode.</summary>
public class StoryTests : GameTest
{
    /// <summary>
    /// Read through the singleton each time, so it sees the GameData loaded by the current scene.
    /// </summary>
    private static GameData Save
    {
        get { return SaveManager.Instance.GameData; }
    }

    [Fact]
    public void NewGamePlaysTutorialAtSlowedTimeThenHopelessBossAndItsComicThenMap()
    {
        // A fixed seed makes the fight sequence repeatable.
        Flows.Seed(1);
        Run("WelcomeScreen.NewGame", "wait 0.5", "ClassCard(Clone).Select");
        Flows.Until(() => Flows.Shows("TutorialStep1"), 10, "tutorial");
        Assert.Equal(LevelType.Tutorial, GameManager.Instance.CurrentLevel.LevelType);
        // The tutorial all but stops game time while its steps are shown.
        Assert.True(Time.timeScale < 0.001f);
        Run("Tutorial.NextStep");
        Assert.True(Flows.Shows("TutorialStep2"));
        Assert.False(Flows.Shows("TutorialStep1"));
        // The remaining two steps close the tutorial and set the time scale back to 1.
        Run("Tutorial.NextStep", "Tutorial.NextStep");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Flows.Shows("Tutorial"));

        Run("press Horizontal 1");
        Flows.Until(() => GameManager.Instance.CurrentLevel == SaveManager.Instance.Setup.HopelessBoss.Info, 60,
            "hopeless boss", "press Button1");
        Run("press Horizontal 0");
        Assert.True(SaveManager.Instance.GlobalData.TutorialPassed);
        Assert.Equal(GameManager.historyPhase.HopelessBoss, Save.HistoryPhase);

        // The hopeless boss wins; its comic plays with no reward paid.
        Flows.Until(() => Flows.Shows("Panel(Clone)"), 60, "hopeless boss comic");
        Run("wait 0.5");
        Assert.True(SaveManager.Instance.GlobalData.HopelessBossPassed);
        Assert.Equal(GameManager.historyPhase.Map, Save.HistoryPhase);
        // Every value starts at zero, so a zero sum shows that the loss paid nothing.
        Assert.Equal(0, Save.Experience + Save.Gold + Save.Gems);
        Assert.Equal("The golem was too strong.", Text("ComicStrip(Clone)/Text"));
        Run("Panel(Clone).Next");
        Assert.Equal("You wake up far from the castle.", Text("ComicStrip(Clone)/Text"));
        Run("Panel(Clone).Next", "wait 0.6");
        Assert.Equal("Grow stronger, then come back.", Text("ComicStrip(Clone)/Text"));
        Run("Panel(Clone).Next", "wait 0.6");
        Assert.False(Flows.Shows("ComicStrip(Clone)"));
        Assert.True(Flows.Shows("Level1"));
        Assert.Equal("Forest Road", MapManager.Instance.CurrentStage.Name);
    }

    [Fact]
    public void BeatingTheLastLevelPlaysTheEndingComicAndHoldsTheMapUntilItEnds()
    {
        Flows.NewGameToMap();
        // The last level index, so the next stage link leads to the final level.
        Save.MapLevel = SaveManager.Instance.Database.Levels.Length - 1;
        MapStageManager.Instance.Refresh();
        Run("NextStageLink.Interact", "wait 1");
        Flows.FightLevel(6);
        Run("WinPanel.Continue");
        Flows.Until(() => Flows.Shows("Panel(Clone)"), 5, "ending comic");
        Run("wait 1");
        Assert.Equal("The Dragon Knight falls.", Text("ComicStrip(Clone)/Text"));
        // The map stays hidden while any comic page is still left.
        Assert.False(Flows.Shows("Map"));
        Run("Panel(Clone).Next", "Panel(Clone).Next", "wait 1");
        Assert.False(Flows.Shows("Map"));
        Run("Panel(Clone).Next", "wait 1");
        Assert.False(Flows.Shows("ComicStrip(Clone)"));
        Assert.True(Flows.Shows("Map"));
        Assert.Equal(GameManager.gameLocation.Map, GameManager.Instance.GameLocation);
    }

    /// <summary>
    /// GameSetup data: normal levels gold Multiply (20 + (n - 1) * 10), gems Constant (0 + 1),
    /// xp n * 30; bosses gold Constant (50 + 25), gems Multiply (2 + (b - 1) * 3), xp b * 80.
    /// Levels: Normal, Normal, Boss, Normal, Normal, Boss. The third normal level is the comment's
    /// example: base + 2 * GoldByLevel.
    /// </summary>
    [Fact]
    public void MapRewardsFollowEachModeWithSeparateCountersForNormalLevelsAndBosses()
    {
        Flows.NewGameToMap();
        // One row per map point id, as {gold, experience, gems}. Id 3 is the third normal level:
        // gold 20 + 2*10 = 40, xp 3*30 = 90, gems 1. Id 5 is the second boss: gold 75, xp 2*80 =
        // 160, gems 2 + 3 = 5.
        int[][] expected =
        {
            new[] { 20, 30, 1 }, new[] { 30, 60, 1 }, new[] { 75, 80, 2 },
            new[] { 40, 90, 1 }, new[] { 50, 120, 1 }, new[] { 75, 160, 5 }
        };
        for (int id = 0; id < expected.Length; id++)
        {
            MapPoint.MapPointInfo info = MapManager.Instance.GetMapPoint(id).Info;
            Assert.Equal(expected[id], new[] { info.Gold, info.Experience, info.Gems });
        }

        Run("Level1.Interact");
        // Level1 is map point 0, so its panel shows the 20 gold from the first row.
        Assert.Equal("20", Text("LevelGold"));
        Assert.Equal("Level 1", Text("LevelName"));
    }
}
