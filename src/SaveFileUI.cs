/*
 * One save slot on the file-selection screen. Refresh asks SaveManager whether this slot's file
 * exists, and if it does, loads it to fill in the player level, map level, class name and infinite
 * level. It then switches between the existing-file view and the empty-slot view. Select either
 * starts the game or opens class selection, depending on that cached result, and Delete passes the
 * slot to FileSelectionManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveFileUI : MonoBehaviour
{
    [SerializeField]
    private int _saveFileId;

    [SerializeField]
    private Text _fileText;

    [SerializeField]
    private Text _playerLevel;

    [SerializeField]
    private Text _mapLevel;

    [SerializeField]
    private Text _class;

    [SerializeField]
    private Text _infiniteLevel;

    [SerializeField]
    private GameObject _fileExist;

    [SerializeField]
    private GameObject _fileNoExist;

    private bool _saveFileExist;

    //============================================

    private void Start()
    {
        // Slot ids are zero-based but shown one-based, so id 0 is labelled "1".
        _fileText.text = (_saveFileId + 1).ToString();
        Refresh();
    }

    public void Refresh()
    {
        _saveFileExist = SaveManager.Instance.SaveFileExist(_saveFileId);

        if (_saveFileExist)
        {
            // Loading switches the global SaveManager.SaveFileId and GameData to this slot, so
            // after several slots refresh, both hold the last existing slot that refreshed.
            SaveManager.SaveFileId = _saveFileId;
            SaveManager.Instance.ForceLoad();

            // Stored levels are zero-based and shown plus one; the infinite level is shown as
            // stored.
            _playerLevel.text = (SaveManager.Instance.GameData.PlayerLevel + 1).ToString();
            _mapLevel.text = (SaveManager.Instance.GameData.MapLevel + 1).ToString();

            var classData = SaveManager.Instance.Database.GetClassData(SaveManager.Instance.GameData.Class);
            _class.text = classData.Name;

            _infiniteLevel.text = SaveManager.Instance.GameData.InfiniteLevel.ToString();
        }

        // Both objects follow the same flag, so exactly one of the two views is active.
        _fileExist.SetActive(_saveFileExist);
        _fileNoExist.SetActive(!_saveFileExist);
    }

    public void Select()
    {
        // The branch uses the flag cached by the last Refresh and does not check the file again.
        FileSelectionManager.Instance.SetFile(_saveFileId);
        if (_saveFileExist)
        {
            FileSelectionManager.Instance.StartGame();
        }
        else
        {
            FileSelectionManager.Instance.OpenClassSelection(_saveFileId);
        }
    }

    public void Delete()
    {
        FileSelectionManager.Instance.DeleteSaveFile(_saveFileId);
    }
}
