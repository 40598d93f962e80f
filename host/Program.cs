// The start: Unity's part for the game's scripts (build scenes, frames, clicks as typed commands on stdin).
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Unity's part of the game: build scenes, the handler that builds them, the frame loop.</summary>
public static class GameHost
{
    public const float FrameTime = 1f / 60f;
    static bool s_Subscribed;

    /// <summary>Build scenes, the scene builder (once), build scene 0, one frame.</summary>
    public static void Start()
    {
        SceneManager.SetBuildScenes("Welcome", "FileSelection", "Game", "Cleaner");
        if (!s_Subscribed)
        {
            SceneManager.sceneLoaded += SceneBuilder.Build;
            s_Subscribed = true;
        }
        SceneManager.LoadScene(0);
        Frame();
    }

    public static void Frame()
    {
        PlayerLoop.Frame(FrameTime);
    }
}

public static class Program
{
    public static void Main()
    {
        GameHost.Start();
        Commands.RunAll(System.Console.In);
    }
}
