/*
 * Starts endless-mode and duel fights through GameManager, then checks the generated level in
 * CurrentLevel and the counts and rewards written to GameData. Save and Level re-read the
 * singletons, so they always show the current level and save. The boss test overwrites private
 * GameSetup fields with Wiring and restores them in a finally block, because that setup outlives
 * the test. StartDuel and EndDuel are used in pairs: one sets up a duel and waits until fighting
 * starts, the other forces a result and waits for the win panel.
 */
using UnityEngine;
using Xunit;
using LevelType = MapPoint.MapPointInfo.levelType;

/// <summary>Endless mode and duels, with the rules they rest on.</summary>
public class EndlessAndDuelTests : GameTest
{
    private static GameData Save
    {
        get { return SaveManager.Instance.GameData; }
    }

    private static MapPoint.MapPointInfo Level
    {
        get { return GameManager.Instance.CurrentLevel; }
    }

    /// <summary>GameSetup data: gold 30 + level * 5 (Multiply), experience (level + 1) * 20, gems 1 + 1 (Constant).</summary>
    [Fact]
    public void EndlessWinPaysItsRewardsAndContinuesWithTheNextLevel()
    {
        Flows.NewGameToMap();
        // Strengthening the player makes FightToResult end in a win, which the reward check
        // depends on.
        Flows.MakePlayerStrong();
        Run("GameManager.SetupInfiniteMode", "wait 0.5");
        Assert.Equal(LevelType.Infinite, Level.LevelType);
        Assert.Equal("1", Text("InfiniteLevelCounter"));
        Flows.FightToResult();
        Assert.Equal(1, Save.InfiniteLevel);
        // Rewards are for endless level 0: gold 30 + 0 × 5 = 30, experience (0 + 1) × 20 = 20,
        // gems 1 + 1 = 2.
        Assert.Equal(new[] { 30, 20, 2 }, new[] { Save.Gold, Save.Experience, Save.Gems });

        // Continue starts the next endless level at once. LevelId is 0-based, so level 1 is shown
        // as "2".
        Run("WinPanel.Continue", "wait 0.8");
        Assert.Equal(1, Level.LevelId);
        Assert.Equal("2", Text("InfiniteLevelCounter"));
        Assert.True(GameManager.Instance.GameStarted);
    }

    /// <summary>
    /// SetupInfiniteMode's example: base 100, growth 10, boss multiplier 0.5, level 19 gives
    /// 100 + 190 = 290, then 290 + 145 = 435, with health and armor weighted by 1.2. Level 18 is
    /// no boss (280), nor is level -1 (90) although (-1 + 1) % 10 == 0.
    /// </summary>
    [Fact]
    public void EveryTenthEndlessLevelIsABossWithGrownStrength()
    {
        Flows.NewGameToMap();
        GameSetup setup = SaveManager.Instance.Setup;
        // Private fields set by name, with the originals kept in saved so the finally block can
        // put them back even when an assert fails.
        string[] fields = { "_infiniteBasePoints", "_infiniteGrowth", "_infiniteBossGrowthMultiplier" };
        object[] saved = new object[fields.Length];
        object[] example = { 100, 10, 0.5f };
        try
        {
            for (int i = 0; i < fields.Length; i++)
            {
                saved[i] = Wiring.Get(setup, fields[i]);
                Wiring.Set(setup, fields[i], example[i]);
            }

            // Level 19 is a boss since (19 + 1) % 10 == 0: 100 + 19 × 10 = 290, plus 290 × 0.5 =
            // 435.
            SetupEndless(19, 435, 1.2f);
            Assert.Equal(GameSetup.characterClass.None, Level.OpponentClass);
            Assert.Equal(SaveManager.Instance.Database.Bosses[1].Character, Level.CustomCharacter);
            // The seed picks the second boss (Ai 1, FuzzyAI, no weight); SetAI would have set 2.
            Assert.Equal(1, Level.Ai);
            Assert.Equal(AIEngine.FuzzyAI, Level.AiEngine);
            Assert.False(Level.UseWeight);

            // Level 18: 100 + 18 × 10 = 280, with no boss bonus and multiplier 1.
            SetupEndless(18, 280, 1f);
            Assert.Null(Level.CustomCharacter);
            Assert.NotEqual(GameSetup.characterClass.None, Level.OpponentClass);
            // Level -1: 100 - 10 = 90, which is not treated as a boss.
            SetupEndless(-1, 90, 1f);
            Assert.Null(Level.CustomCharacter);
        }
        finally
        {
            for (int i = 0; i < fields.Length; i++)
            {
                Wiring.Set(setup, fields[i], saved[i]);
            }
        }
    }

    /// <summary>The level's stats are GenerateStats of the expected strength on the same seed.</summary>
    private void SetupEndless(int level, int strength, float healthArmorMultiplier)
    {
        Save.InfiniteLevel = level;
        // Reseeding with 6 before each call makes GenerateStats draw the same numbers
        // SetupInfiniteMode drew, so the level's stats can be recomputed and compared exactly.
        Flows.Seed(6);
        GameManager.Instance.SetupInfiniteMode();
        Flows.Seed(6);
        StatsUpgrade expected = SaveManager.Instance.Setup.GenerateStats(strength, healthArmorMultiplier, true);
        StatsUpgrade stats = Level.Stats;
        Assert.Equal(new[] { expected.Health, expected.Damage, expected.Armor }, new[] { stats.Health, stats.Damage, stats.Armor });
        Assert.Equal(level, Level.LevelId);
        // Lets the started level run briefly before the next setup call.
        Run("wait 0.5");
    }

    [Fact]
    public void DuelOnSideTwoWinCountsWinStreakAndMultiplayerXp()
    {
        Flows.NewGameToMap();
        MultiplayerSettings settings = PlayFabManager.Instance.multiplayerSettings;
        // Side 2, with neither a stronger opponent nor an invite. The remote player takes the
        // character of the local player's own class.
        StartDuel(2, false, false);
        Assert.True(Save.MultiplayerGameInProgress);
        Assert.Equal(SaveManager.Instance.Database.GetClassData(Save.Class).CharacterInfo.name, UFE.GetPlayer(2).name);

        EndDuel(true);
        // A first win sets wins, streak and best streak to 1.
        Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { Save.Wins, Save.Losses, Save.Winstreak, Save.BestWinstreak });
        Assert.Equal(settings.winPoints, Save.MultiplayerXP);
        Assert.Equal(settings.winGems, Save.Gems);
        Assert.False(Save.MultiplayerGameInProgress);
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(Flows.Shows("WonTitle"));
    }

    [Fact]
    public void DuelRewardsFollowOpponentStrengthOrInviteAndALossCostsLoseXp()
    {
        Flows.NewGameToMap();
        MultiplayerSettings settings = PlayFabManager.Instance.multiplayerSettings;
        StartDuel(1, false, false);
        Assert.Equal(new[] { settings.winPoints, 0, settings.winGems, settings.losePoints },
            new[] { Level.Experience, Level.Gold, Level.Gems, Level.LoseXP });
        // An invite zeroes experience, gems and lose XP even with a stronger opponent.
        StartDuel(1, true, true);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { Level.Experience, Level.Gems, Level.LoseXP });
        // A stronger opponent without an invite uses the better-opponent settings. Gold stays 0 in
        // all three cases.
        StartDuel(1, true, false);
        Assert.Equal(new[] { settings.winPointsBetterOpponent, settings.winGemsBetterOpponent, settings.losePointsBetterOpponent },
            new[] { Level.Experience, Level.Gems, Level.LoseXP });

        // This win pays the better-opponent values set by the last StartDuel.
        EndDuel(true);
        Run("WinPanel.Continue", "wait 1");
        StartDuel(1, false, false);
        EndDuel(false);
        // The loss resets the streak to 0 but keeps the best streak of 1.
        Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { Save.Wins, Save.Losses, Save.Winstreak, Save.BestWinstreak });
        // The XP total is the earlier better-opponent win minus the loss's losePoints.
        Assert.Equal(settings.winPointsBetterOpponent - settings.losePoints, Save.MultiplayerXP);
        Assert.Equal(settings.winGemsBetterOpponent, Save.Gems);
        Assert.Equal("-" + settings.winPoints, Text("WinExperience"));
        Assert.True(Flows.Shows("LostTitle"));
    }

    private void StartDuel(int side, bool strongerOpponent, bool invite)
    {
        // The opponent is a fixed Mage with Staff1 and white colours. The flags choose the reward
        // set checked by the callers.
        GameManager.Instance.SetupMultiplayerGame(side, 0, GameSetup.characterClass.Mage, null, null, null,
            Resources.Load<EquipmentData>("Equipment/Staff1"), null, null, null, Color.white, Color.white,
            strongerOpponent, invite);
        Assert.Equal(LevelType.Multiplayer, Level.LevelType);
        Flows.Until(() => GameManager.Instance.Fighting, 5, "duel start");
    }

    /// <summary>Ends the running duel: the loser's life is taken by a skill-like damage.</summary>
    private void EndDuel(bool won)
    {
        int local = UFE.GetLocalPlayer();
        // 3 - local gives the other side (1 ↔ 2): a win damages the opponent, a loss damages the
        // local player.
        UFE.GetControlsScript(won ? 3 - local : local).DamageMe(100000f, false, true);
        Flows.Until(() => Flows.Shows("WinPanel"), 5, "duel result");
        // Gives the result screen time to finish after the win panel appears.
        Run("wait 3");
    }
}
