using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Welcome scene (build index 0). Its buttons lead to file selection, either to pick a slot or
/// to start a new game in the first free one. When file selection has chosen (and loaded) a file it
/// reloads this scene, which then opens the game scene.
/// </summary>
public class WelcomeScreen : MonoBehaviour
{
    [SerializeField] private int _fileSelectionScene = 1;
    [SerializeField] private int _gameScene = 2;

    /// <summary>
    /// Set once the player has passed the welcome screen; GameManager sends a start without it
    /// through the Cleaner scene.
    /// </summary>
    public static bool Welcomed { get; private set; }

    /// <summary>
    /// Makes file selection pick the first free slot for a new game.
    /// </summary>
    public static bool AutoStartNewGame { get; set; }

    /// <summary>
    /// Set by file selection when a file was chosen (and cleared when it goes back here).
    /// </summary>
    public static bool FileChosen { get; set; }

    /// <summary>
    /// The slot chosen in file selection (which also sets SaveManager.SaveFileId and loads it).
    /// </summary>
    public static int SetFileIndex { get; set; }

    /// <summary>
    /// Set once the game scene was opened, so leaving it through the Cleaner scene returns to file
    /// selection instead of this screen.
    /// </summary>
    public static bool GamePlayed { get; private set; }

    private void Start()
    {
        if (FileChosen)
        {
            FileChosen = false;
            GamePlayed = true;
            SceneManager.LoadScene(_gameScene);
        }
    }

    /// <summary>
    /// Button: open file selection.
    /// </summary>
    public void Play()
    {
        Welcomed = true;
        SceneManager.LoadScene(_fileSelectionScene);
    }

    /// <summary>
    /// Button: open file selection and start a new game in the first free slot.
    /// </summary>
    public void NewGame()
    {
        AutoStartNewGame = true;
        Play();
    }
}
