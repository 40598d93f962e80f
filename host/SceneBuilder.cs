// Builds each build scene in code when it loads (Unity would load it from its scene file).
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneBuilder
{
    /// <summary>The sceneLoaded handler: Awake/OnEnable of what is built here run after it returns.</summary>
    public static void Build(Scene scene, LoadSceneMode mode)
    {
        System.Console.Out.WriteLine("[scene " + scene.buildIndex + " " + scene.name + "]");
        switch (scene.name)
        {
            case "Welcome":
                WelcomeScene.Build();
                break;
            case "FileSelection":
                FileSelectionScene.Build();
                break;
            case "Game":
                GameScene.Build();
                break;
            case "Cleaner":
                CleanerScene.Build();
                break;
            default:
                Debug.LogError("No builder for scene '" + scene.name + "'");
                break;
        }
    }
}
