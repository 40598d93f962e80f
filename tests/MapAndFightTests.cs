using AppAdvisory.Ads;
using UnityEngine;
using Xunit;

public class MapAndFightTests : GameTest
{
    // The map: header from the save, nodes locked past MapLevel (taps ignored), node info with the
    // rewards MapStageManager gives Level 1 (Normal: gold 20 + 0 x 10, experience 1 x 30, gems 0 + 1),
    // stars from the save, stage links move to the next stage.
    [Fact]
    public void MapShowsProgressOpensUnlockedNodesAndMovesBetweenStages()
    {
        Flows.NewGameToMap();
        Assert.Equal(new[] { "0", "0", "1", "Forest Road" }, new[] { Text("GoldText"), Text("GemsText"), Text("LevelText"), Text("StageNameText") });
        Assert.False(Flows.Shows("Level1/Lock"));
        Assert.True(Flows.Shows("Level2/Lock"));
        Run("Level2.Interact");
        Assert.False(Flows.Shows("LevelInfoPanel"));
        Run("Level1.Interact");
        Assert.Equal(new[] { "Level 1", "20", "30", "1" }, new[] { Text("LevelName"), Text("LevelGold"), Text("LevelExperience"), Text("LevelGems") });

        SaveManager.Instance.GameData.LevelsData[0].Stars = 2;
        MapStageManager.Instance.Refresh();
        Assert.True(Flows.Shows("Level1/Star2"));
        Assert.False(Flows.Shows("Level1/Star3"));

        Run("MapManager.CloseMapPointInfo", "NextStageLink.Interact", "wait 1");
        Assert.Equal("Castle", Text("StageNameText"));
        Assert.True(Flows.Shows("Level4"));
        Assert.False(Flows.Shows("Level1"));
    }

    // The map fight puts the saved class in its worn gear with the saved colours, stats from
    // the saved upgrade plus gear times the saved boost, and the level's opponent, stage and AI.
    [Fact]
    public void StoryFightSetsUpTheSavedCharacterAgainstTheLevelOpponent()
    {
        Flows.NewGameToMap();
        GameData data = SaveManager.Instance.GameData;
        data.EquipmentColor[2].Color = Color.red;
        data.UpgradeBoostPercent.AddUpgrade(new StatsUpgrade(0.5f, 0f, 0f, 0f, 0f, 0f));
        Flows.StartLevel(1, false);

        EquipmentBase player = GameManager.Instance.EquipBasePlayer1;
        Assert.Same(data.ArmorEquipment, player.Armor.EquipmentData);
        Assert.Same(data.RightWeaponEquipment, player.RightWeapon.EquipmentData);
        Assert.Equal(Color.red, player.RightWeapon.GetComponentInChildren<Renderer>().material.GetColor("_NewColor"));
        Assert.Equal((int)((data.Upgrade.Health + player.OveralLife) * 1.5f), UFE.GetPlayer(1).lifePoints);

        // Levels/Level1: a Sword bandit with Sword1, health 120, damage 2, on the Forest stage, BananaAI.
        Assert.Equal("Sword1", GameManager.Instance.EquipBasePlayer2.RightWeapon.EquipmentData.name);
        Assert.Equal(120, UFE.GetPlayer(2).lifePoints);
        Assert.Equal(2, UFE.GetControlsScript(1).ExtraDamage);
        Assert.StartsWith("Forest", UFE.StageInstance.name);
        Assert.IsType<BananaAI>(UFE.GetController(2).cpuController);
    }

    // The fight HUD: the +20% boost (50 gold) bought by its button, health texts with the raised life, attack
    // tiles, pause by button and back key, skill cooldown fill, restart with full health, exit to the map.
    [Fact]
    public void FightHudShowsCountersPausesRestartsAndExitsToTheMap()
    {
        Flows.NewGameToMap();
        SaveManager.Instance.GameData.Gold = 50;
        Run("Level1.Interact", "MapManager.FightSelectedLevel", "wait 1");
        Flows.Until(() => Flows.Shows("BoostPanel"), 5, "boost panel");
        int life = (int)(UFE.GetPlayer(1).lifePoints * 1.2f);
        Run("BoostOption1.OnPointerClick");
        Assert.Equal(0, SaveManager.Instance.GameData.Gold);
        Assert.False(Flows.Shows("BoostPanel"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(life + "/" + life, Text("P1HealthText"));
        Assert.Equal("120/120", Text("P2HealthText"));
        Assert.True(Flows.Shows("P1AttackTiles"));
        Assert.False(Flows.Shows("P1GaugeBar"));

        Flows.Until(() => GameManager.Instance.Fighting, 5, "Fight!");
        Run("UIManager.Pause true");
        Assert.True(UFE.isPaused());
        Assert.True(Flows.Shows("PausePanel"));
        Run("key Escape", "wait 0.1");
        Assert.False(UFE.isPaused());
        Assert.False(Flows.Shows("PausePanel"));

        Run("press Button2", "wait 0.2");
        Assert.True(Commands.Find("Skill1Slider")[0].GetComponent<UnityEngine.UI.Image>().fillAmount > 0f);
        Assert.True(Flows.Shows("Skill1Lock"));

        Run("press Horizontal 1");
        Flows.Until(() => UFE.GetPlayer(2).currentLifePoints < 120, 10, "a hit", "press Button1");
        Run("press Horizontal 0");
        Run("UIManager.Pause true", "RestartButton.OnPointerClick", "wait 2");
        Assert.Equal(120, UFE.GetPlayer(2).currentLifePoints);

        Run("BoostPanel.Close", "UIManager.Pause true", "QuitFightButton.OnPointerClick", "wait 1");
        Assert.False(GameManager.Instance.GameStarted);
        Assert.True(Flows.Shows("Level1"));
        Assert.False(Flows.Shows("FightUI"));

        // A cooldown fill whose button no move of the class starts raises no exception on any frame.
        SkillCooldownUI skill2 = ((Component)Wiring.Get(UIManager.Instance, "_skill2Button")).GetComponentInChildren<SkillCooldownUI>(true);
        Wiring.Set(skill2, "_button", ButtonPress.Button4);
        Wiring.Set(skill2, "_move", null);
        Flows.StartLevelFight(1);
        Assert.DoesNotContain("Exception", ErrorsOf("wait 0.5"));
    }

    // A three-star first win of Level 1 pays 20 + 20 gold, 1 + 1 gems, 30 + 20 experience;
    // that reaches player level 2 (50 gold, 2 gems), unlocks Level 2 and stores the stars; the
    // third fight shows an ad.
    [Fact]
    public void WinningALevelPaysTheStarRewardUnlocksTheNextAndLevelsUp()
    {
        Flows.NewGameToMap();
        Flows.FightLevel(1);
        Assert.True(Flows.Shows("KOText"));
        Assert.True(Flows.Shows("WonTitle"));
        Assert.Equal(new[] { "50", "40", "2" }, new[] { Text("WinExperience"), Text("WinGold"), Text("WinGems") });
        Assert.True(Flows.Shows("WinPanel/Star3"));

        Run("WinPanel.Continue", "wait 1");
        Assert.True(Flows.Shows("LevelUpPanel"));
        Run("LevelUpPanel.Hide", "wait 1");
        Assert.Equal(new[] { "90", "4", "2" }, new[] { Text("GoldText"), Text("GemsText"), Text("LevelText") });
        Assert.False(Flows.Shows("Level2/Lock"));
        Assert.True(Flows.Shows("Level1/Star3"));
        Assert.Equal(1, SaveManager.Instance.GameData.MapLevel);
        Assert.Equal(3, SaveManager.Instance.GameData.LevelsData[0].Stars);

        // An ad every third counted fight ending (GameSetup _adsFrequency 3): none after the second.
        int videoAds = AdsManager.instance.VideoAdsShown;
        Flows.FightLevel(1);
        Flows.ContinueToMap();
        Assert.Equal(videoAds, AdsManager.instance.VideoAdsShown);
        Flows.FightLevel(1);
        Assert.Equal(videoAds + 1, AdsManager.instance.VideoAdsShown);
    }
}
