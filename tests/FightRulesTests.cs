using UnityEngine;
using Xunit;

public class FightRulesTests : GameTest
{
    private static MapPoint.MapPointInfo Node(int levelId)
    {
        return MapManager.Instance.GetMapPoint(levelId).Info;
    }

    /// <summary>Sets up and begins the fight of that map node at once (UFE_OnGameBegin runs).</summary>
    private static void Begin(int levelId)
    {
        GameManager.Instance.SetupMatch(Node(levelId), SaveManager.Instance.GameData.Class, false);
        GameManager.Instance.BeginGame();
    }

    private static int AiAfterSetup(int levelId, bool setAi)
    {
        GameManager.Instance.SetupMatch(Node(levelId), GameSetup.characterClass.Sword, setAi);
        return Node(levelId).Ai;
    }

    // GameSetup _classesAiPoints (level 2 -> 0, 4 -> 1, 1000 -> 2): the first entry above the level id;
    // Boss levels and setAi false keep the level's own AI (Levels/Level3 1, Levels/Level5 0).
    [Fact]
    public void SetupMatchTakesTheAiOfTheFirstTableEntryAboveTheLevelForNormalLevels()
    {
        Flows.NewGameToMap();
        Assert.Equal(0, AiAfterSetup(1, true));
        Assert.Equal(1, AiAfterSetup(3, true));
        Assert.Equal(0, AiAfterSetup(4, false));
        Assert.Equal(2, AiAfterSetup(4, true));
        Assert.Equal(1, AiAfterSetup(2, true));
    }

    // GameSetup _statsCap health 5000, damage 500, armor 500: player stats are clamped to +-(cap + the
    // saved extra cap); damage goes to the opponent's controls and back; life is floored at 1; a custom
    // upgrade skips the cap.
    [Fact]
    public void FightStatsAreClampedToTheCapsWithALifeFloorAndCustomUpgradesSkipTheCap()
    {
        Flows.NewGameToMap();
        GameData data = SaveManager.Instance.GameData;
        data.Upgrade = new StatsUpgrade(1e6f, 1e6f, -1e6f, 0f, 0f, 0f);
        data.ExtraCapStats.AddUpgrade(new StatsUpgrade(100f, 0f, 0f, 0f, 0f, 0f));
        Begin(0);
        Assert.Equal(5100, UFE.GetPlayer(1).lifePoints);
        Assert.Equal(500, UFE.GetControlsScript(2).ExtraDamage);
        Assert.Equal(-500, UFE.GetControlsScript(1).Defense);
        Assert.Equal(2, UFE.GetControlsScript(1).ExtraDamage);

        data.Upgrade = new StatsUpgrade(-1e6f, 0f, 0f, 0f, 0f, 0f);
        Begin(0);
        Assert.Equal(1, UFE.GetPlayer(1).lifePoints);

        GameManager.Instance.CustomUpgrade = new StatsUpgrade(9000f, 0f, 0f, 0f, 0f, 0f);
        Begin(0);
        Assert.Equal(9000, UFE.GetPlayer(1).lifePoints);
    }

    // HealCharacter ignores non-positive amounts and stops at the maximum life.
    [Fact]
    public void HealingAddsPositiveAmountsUpToTheMaximumLife()
    {
        Flows.NewGameToMap();
        Begin(0);
        CharacterInfo player = UFE.GetPlayer(1);
        player.currentLifePoints = 10;
        GameManager.Instance.HealCharacter(1, -5);
        Assert.Equal(10, player.currentLifePoints);
        GameManager.Instance.HealCharacter(1, 20);
        Assert.Equal(30, player.currentLifePoints);
        GameManager.Instance.HealCharacter(1, 1e6f);
        Assert.Equal(player.lifePoints, player.currentLifePoints);
    }

    // Level 3 (Boss, crystal chance 1): the first three-star win pays 75 + 20 gold, 2 + 1 gems, 80 + 20
    // experience, a crystal and unlocks; a repeat pays half the gold, no gems (GameSetup
    // _percentGoldByRepeat 0.5, _percentGemsByRepeat 0), full experience, no crystal, no unlock.
    [Fact]
    public void OnlyTheFirstWinRollsACrystalAndUnlocksWhileRepeatsPayReducedGoldAndGems()
    {
        Flows.NewGameToMap();
        GameData data = SaveManager.Instance.GameData;
        data.MapLevel = 2;
        MapStageManager.Instance.Refresh();
        Flows.FightLevel(3);
        Assert.Equal(new[] { "100", "95", "3" }, new[] { Text("WinExperience"), Text("WinGold"), Text("WinGems") });
        Assert.True(Flows.Shows("CrystalReward"));
        Assert.Equal(1, data.fireCrystalAmount + data.iceCrystalAmount + data.poisonCrystalAmount + data.lightCrystalAmount);
        Assert.Equal(3, data.MapLevel);

        Flows.ContinueToMap();
        Flows.FightLevel(3);
        Assert.Equal(new[] { "100", "47", "0" }, new[] { Text("WinExperience"), Text("WinGold"), Text("WinGems") });
        Assert.False(Flows.Shows("CrystalReward"));
        Assert.Equal(1, data.fireCrystalAmount + data.iceCrystalAmount + data.poisonCrystalAmount + data.lightCrystalAmount);
        Assert.Equal(3, data.MapLevel);
    }

    // A lost Level 1 pays (int)(30 x 0.25) experience (LevelProgress _percentGainedDefeat) and the
    // zero-health star entry's 5 gold, and unlocks nothing.
    [Fact]
    public void ALostStoryFightPaysTheDefeatShareOfExperience()
    {
        Flows.NewGameToMap();
        GameData data = SaveManager.Instance.GameData;
        data.Upgrade = new StatsUpgrade(-1e6f, -1e6f, 0f, 0f, 0f, 0f);
        Flows.FightLevel(1, false);
        Assert.True(Flows.Shows("LostTitle"));
        Assert.Equal(new[] { "7", "5", "0" }, new[] { Text("WinExperience"), Text("WinGold"), Text("WinGems") });
        Assert.Equal(7, data.Experience);
        Assert.Equal(5, data.Gold);
        Assert.Equal(0, data.MapLevel);
    }
}
