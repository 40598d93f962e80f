/*
 * Shows the saved gold or gem count, chosen per instance by _dataType, in a Text field. It
 * refreshes in Awake and after every save attempt that SaveManager reports, and unsubscribes on
 * destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveDataUI : MonoBehaviour
{
    public enum dataType
    {
        Gold,
        Gems
    }

    [SerializeField]
    private Text _text;

    [SerializeField]
    private dataType _dataType;

    private void Awake()
    {
        Refresh();
        SaveManager.Instance.OnSaveAttempt += Refresh;
    }

    private void OnDestroy()
    {
        SaveManager.Instance.OnSaveAttempt -= Refresh;
    }

    /// <summary>
    /// Any other _dataType value leaves the text unchanged.
    /// </summary>
    public void Refresh()
    {
        switch (_dataType)
        {
            case dataType.Gold:
                _text.text = SaveManager.Instance.GameData.Gold.ToString();
                break;
            case dataType.Gems:
                _text.text = SaveManager.Instance.GameData.Gems.ToString();
                break;
        }
    }

}
