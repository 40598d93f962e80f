/*
 * Presents one character class as a selectable card. Setup copies the class's name, descriptions
 * and skill icons into the card's UI and remembers the paired character preview model. Show
 * toggles the card, that preview and the info elements together, so Setup must run before Show or
 * Pick. Pick hands the card and its preview to the file selection manager. Select writes the class
 * into the save data, saves it and the customization, then starts the game, and TestClass passes
 * the settings on for a trial.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassCardUI : MonoBehaviour {

    [SerializeField]
    private Text _className;
    [SerializeField]
    private Text _passiveDescription;
    [SerializeField]
    private Text _skill1Description;
    [SerializeField]
    private Text _skill2Description;
    [SerializeField]
    private Text _ultraDescription;

    [SerializeField]
    private Image _skill1Icon;
    [SerializeField]
    private Image _skill2Icon;
    [SerializeField]
    private Image _ultraIcon;

    [SerializeField]
    private GameObject[] _infoElements;

    private GameDatabase.CharacterClassSettings _classSettings;

    private EquipmentBase _characterPreview;
    public EquipmentBase CharacterPreview {
        get {
            return _characterPreview;
        }
    }

    public GameDatabase.CharacterClassSettings ClassSettings {
        get {
            return _classSettings;
        }
    }

    /// <summary>
    /// Replaces any earlier class and preview. The text and sprite fields are assigned directly, so
    /// every serialized reference must be set in the inspector.
    /// </summary>
    public void Setup (GameDatabase.CharacterClassSettings classSettings, EquipmentBase charPreview) {
        _characterPreview = charPreview;
        _classSettings = classSettings;

        _className.text = _classSettings.Name;
        _passiveDescription.text = _classSettings.PassiveDescription;
        _skill1Description.text = _classSettings.Skill1Description;
        _skill2Description.text = _classSettings.Skill2Description;
        _ultraDescription.text = _classSettings.UltraDescription;

        _skill1Icon.sprite = _classSettings.Skill1Icon;
        _skill2Icon.sprite = _classSettings.Skill2Icon;
        _ultraIcon.sprite = _classSettings.UltraIcon;

    }

    public void Show (bool show) {
        gameObject.SetActive( show );
        _characterPreview.gameObject.SetActive( show );
        ShowInfo( show );
    }

    public void ShowInfo (bool show) {
        for ( int i = 0; i < _infoElements.Length; i++ ) {
            _infoElements[i].SetActive( show );
        }
    }

    public void Pick () {
        FileSelectionManager.Instance.PickClassCard( this );
        FileSelectionManager.Instance.TweakClass( _characterPreview );
    }

    /// <summary>
    /// The order matters: the class is stored in the game data before SaveClass writes it, and
    /// saving finishes before StartGame runs.
    /// </summary>
    public void Select () {
        SaveManager.Instance.GameData.Class = _classSettings.Class;
        SaveManager.Instance.SaveClass();
        FileSelectionManager.Instance.SaveCustomization();
        FileSelectionManager.Instance.StartGame();
    }

    public void TestClass () {
        FileSelectionManager.Instance.TestClass(_classSettings);
    }
}
