/*
 * Destroys any SaveManager and MessagesManager objects, then loads build scene 1 if
 * WelcomeScreen.GamePlayed is set, otherwise scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameCleaner : MonoBehaviour
{
    void Awake()
    {
        if (SaveManager.Instance)
        {
            Destroy(SaveManager.Instance.gameObject);
        }

        if (MessagesManager.Instance)
        {
            Destroy(MessagesManager.Instance.gameObject);
        }
        
        if (WelcomeScreen.GamePlayed)
        {
            SceneManager.LoadScene(1);
        }
        else
        {
            SceneManager.LoadScene(0);
        }
    }
}
