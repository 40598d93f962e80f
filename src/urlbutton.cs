/*
 * Opens a fixed web address in the browser when OpenURL runs.
 */
using UnityEngine;

public class urlbutton : MonoBehaviour
{
    public void OpenURL()
    {
        Application.OpenURL("https://studio.example/game");
    }
}
