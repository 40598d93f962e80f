using System;
using UnityEngine;

/// <summary>
/// Shared setup flows for the tests, through the host's typed commands as a player would go.
/// Every flow starts where the previous one left the game; they assert nothing themselves but
/// throw when the game does not reach the expected place in time.
/// </summary>
public static class Flows
{
    /// <summary>Seeds the engine's and the game's random generators.</summary>
    public static void Seed(int seed)
    {
        UnityEngine.Random.InitState(seed);
        UFE.Random = new System.Random(seed);
    }

    /// <summary>Runs typed host commands, one a line.</summary>
    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    /// <summary>True when an active object of that name exists.</summary>
    public static bool Shows(string name)
    {
        return Commands.Find(name).Count > 0;
    }

    /// <summary>Runs frames (every step of 0.5 s after the given commands) until done() holds.</summary>
    public static void Until(Func<bool> done, float maxSeconds, string what, params string[] eachStep)
    {
        for (float waited = 0f; !done(); waited += 0.5f)
        {
            if (waited > maxSeconds)
            {
                throw new TimeoutException("Not reached within " + maxSeconds + " s: " + what);
            }

            Run(eachStep);
            Run("wait 0.5");
        }
    }

    /// <summary>
    /// From the Welcome scene: new game, the class card of that class selected without
    /// customisation (defaults), the tutorial won, the hopeless boss lost, its comic read, on the map.
    /// </summary>
    public static void NewGameToMap(GameSetup.characterClass playerClass = GameSetup.characterClass.Sword, int seed = 1)
    {
        Seed(seed);
        Run("WelcomeScreen.NewGame", "wait 0.5");
        string name = SaveManager.Instance.Database.GetClassData(playerClass).Name;
        Until(() => Commands.TextOf("ClassCard(Clone)/ClassName") == name, 5, "class card " + name,
            "FileSelectionManager.NextClass true");
        Run("ClassCard(Clone).Select");
        Until(() => Shows("TutorialStep1"), 10, "tutorial");
        Run("Tutorial.NextStep", "Tutorial.NextStep", "Tutorial.NextStep", "press Horizontal 1");
        Until(() => Shows("Panel(Clone)"), 90, "hopeless boss comic", "press Button1");
        // A comic page ignores taps while it fades (its text counter still moves), so one a second.
        Run("press Horizontal 0", "wait 1");
        Until(() => !Shows("Panel(Clone)"), 10, "map", "Panel(Clone).Next", "wait 0.5");
        Until(() => Shows("Level1"), 5, "map nodes");
    }

    /// <summary>
    /// Gives the loaded character stats at the caps (GameSetup StatsCap) through its saved
    /// upgrade, so any story fight is won with three stars.
    /// </summary>
    public static void MakePlayerStrong()
    {
        StatsUpgrade cap = SaveManager.Instance.Setup.StatsCap;
        SaveManager.Instance.GameData.Upgrade = new StatsUpgrade(cap.Health, cap.Damage, cap.Armor, 0f, 0f, 0f);
    }

    /// <summary>Walks right and attacks until the fight's result panel shows and has counted up.</summary>
    public static void FightToResult(float maxSeconds = 60)
    {
        Run("press Horizontal 1");
        Until(() => Shows("WinPanel"), maxSeconds, "fight result", "press Button1");
        // The result counters count up to their values.
        Run("press Horizontal 0", "wait 2");
    }

    /// <summary>
    /// On the map: taps node "Level{number}", starts its fight and closes the boost offer (the
    /// fight runs on). With strong the player gets capped stats first, so it wins.
    /// </summary>
    public static void StartLevel(int number, bool strong = true, int seed = 1)
    {
        Seed(seed);
        if (strong)
        {
            MakePlayerStrong();
        }

        Run("Level" + number + ".Interact", "MapManager.FightSelectedLevel", "wait 1");
        Until(() => Shows("BoostPanel"), 5, "boost panel");
        Run("BoostPanel.Close");
    }

    /// <summary>StartLevel, then fights until the result panel shows (won when strong).</summary>
    public static void FightLevel(int number, bool strong = true, int seed = 1)
    {
        StartLevel(number, strong, seed);
        FightToResult();
    }

    /// <summary>From the result panel back to the map (level-up panel closed if it shows).</summary>
    public static void ContinueToMap()
    {
        Run("WinPanel.Continue", "wait 1");
        if (Shows("LevelUpPanel"))
        {
            Run("LevelUpPanel.Hide", "wait 0.5");
        }
    }

    /// <summary>
    /// On the map: taps node "Level{number}", starts its fight, closes the
    /// boost offer and returns once the fight is on ("Fight!"); the player stands still.
    /// </summary>
    public static void StartLevelFight(int number, int seed = 1)
    {
        Seed(seed);
        Run("Level" + number + ".Interact", "MapManager.FightSelectedLevel", "wait 1");
        Until(() => Shows("BoostPanel"), 5, "boost panel");
        Run("BoostPanel.Close");
        Until(() => GameManager.Instance.Fighting, 5, "fight start");
    }
}
