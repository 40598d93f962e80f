using UnityEngine;

/// <summary>
/// Marks a panel that UIManager tracks: opening registers it as the top-most open panel, closing
/// removes it (UIManager.IsOnTop, UIManager.PanelOpen).
/// </summary>
public class UIPanel : MonoBehaviour
{
    public void Open(bool open)
    {
        if (UIManager.Instance)
        {
            UIManager.Instance.OpenPanel(this, open);
        }
    }
}
