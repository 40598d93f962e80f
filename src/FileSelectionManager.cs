/*
 * Runs the save-slot and character-setup menu: a file panel of save slots, then a class panel with
 * one preview character per class, then a step-by-step customization of skin, hair, hair color and
 * each equipment slot's color. Progress is held in _customizationPhase. TweakClass, PickHair,
 * ColorHair and ColorEquipment move it forward, and PreviousCustomization (also reached through
 * the back input in Update) moves it back. Chosen hair and colors collect in the ColorData fields
 * until SaveCustomization hands them to SaveManager. Start builds the color blocks and hair list
 * and opens the file panel, while the class cards are built on the first OpenClassSelection.
 */
using System;
using System.Collections;
using ControlFreak2;
using ControlFreak2.Internal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XftWeapon;
using Object = UnityEngine.Object;

#pragma warning disable 108 // hides inherited member

public class FileSelectionManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and exposed through Instance so the slot, card and hair UI can call back
    /// into this manager.
    /// </summary>
    private static FileSelectionManager _instance;
    
    /// <summary>
    /// Slot index given to OpenClassSelection; stepping back from the Skin phase reopens class
    /// selection with it.
    /// </summary>
    private int _saveFileId = 0;
    
    [SerializeField] private string _welcomeScene;
    [SerializeField] private string _gameScene;
    [SerializeField] private Image _background;
    [SerializeField] private GameObject _filePanel;
    [SerializeField] private GameObject _classPanel;
    [SerializeField] private GameObject _fileDeletionPanel;
    [Space] 
    [SerializeField] private SaveFileUI[] _saveFileUIs;
    
    [SerializeField] private ClassCardUI _classCardTemplate;
    /// <summary>
    /// One card per database class, in the same order as SaveManager.Instance.Database.Classes, so
    /// _selectedClass indexes both.
    /// </summary>
    private ClassCardUI[] _classCards;
    /// <summary>
    /// Keeps InitClassSelection from instantiating cards and previews more than once.
    /// </summary>
    private bool _classSelectionInit;
    private ClassCardUI _selectedClassCard;
    [SerializeField] private Transform _classPreviewContainer;
    /// <summary>
    /// Degrees per second applied to _classPreviewContainer every frame in Update; it keeps
    /// spinning at this rate until RotateCharacter sets a new value.
    /// </summary>
    private float _characterRotation;
    private int _selectedClass;
    
    [Header("Block files")]
    [SerializeField] private Animator[] _blockFiles;
    [SerializeField] private GameObject _inputBlock;
     
    [Header("Preview Camera")]
    [SerializeField] private Vector3 _cameraPreviewPosition;
    [SerializeField] private Camera _cameraPreview;
    
    [Header("Test Class")]
    [Space]
    [SerializeField] private MapPoint.MapPointInfo _testLevel;
    [SerializeField] private GameObject _testUI;
    
    [Header("Controls")]
    [Space]
    [SerializeField] private TouchButtonSpriteAnimator _skill1Button;
    [SerializeField] private TouchButtonSpriteAnimator _skill2Button;
    [SerializeField] private TouchButtonSpriteAnimator _ultraButton;
    
    [Header("Character Customization")]
    [Space]
    [SerializeField] private GameObject _backButton;
    [SerializeField] private Text _colorPickerTitle;
    [SerializeField] private GameObject _skinColorPickerContainer;
    [SerializeField] private ColorBlocksBuilder _skinColorBlocks;
    [SerializeField] private GameObject _equipmentColorPickerContainer;
    [SerializeField] private ColorBlocksBuilder _equipmentColorBlocks;
    [SerializeField] private RectTransform _colorPickerIndicator;
    [SerializeField] private GameObject _colorPickerCloseButton;
    [SerializeField] private GameObject _colorPickerNextButton;
    /// <summary>
    /// Color block the indicator follows; Update copies its position every frame.
    /// </summary>
    private Transform _pickerTarget;
    [SerializeField] private GameObject _hairPickerContainer;
    [SerializeField] private HairItemUI _hairItemTemplate;
    /// <summary>
    /// Decides which ColorData SetEquipmentColor writes and where PreviousCustomization returns to.
    /// </summary>
    private customizationPhase _customizationPhase;
    private EquipmentBase _previewCharacter;
    private Hair _selectedHair;
    private Animator _skinColorPickerContainerAnim;
    private Animator _equipmentColorPickerContainerAnim;
    private Animator _hairPickerContainerAnim;
    
    /// <summary>
    /// Forward order used by ColorEquipment is Skin, Hair (with optional HairColor), then
    /// RightWeapon, LeftWeapon, Helmet, Armor, Accessory.
    /// </summary>
    public enum customizationPhase
    {
        None,
        Skin,
        Hair,
        HairColor,
        RightWeapon,
        LeftWeapon,
        Helmet,
        Armor,
        Accessory
    }

    [Serializable]
    public class ColorData
    {
        [SerializeField] private int _colorIndex;
        [SerializeField] private Color _color = Color.white;

        public int ColorIndex
        {
            get { return _colorIndex; }
            set { _colorIndex = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    /// <summary>
    /// -1 means no deletion is pending, and ConfirmFileDeletion returns early on it.
    /// </summary>
    private int _fileToDelete = -1;
    /// <summary>
    /// PlayerPrefs key that SetFile writes the chosen slot under.
    /// </summary>
    private readonly string _lastSavedFile = "LastFile";
    private ColorData _selectedSkinColor = new ColorData();
    private ColorData _selectedHairColor = new ColorData();
    private ColorData _selectedRightWeaponColor = new ColorData();
    private ColorData _selectedLeftWeaponColor = new ColorData();
    private ColorData _selectedHelmetColor = new ColorData();
    private ColorData _selectedArmorColor = new ColorData();
    private ColorData _selectedAccessoryColor = new ColorData();

    private readonly string _hairColorTitle = "Hair Color";
    private readonly string _rightWeaponColorTitle = "Right Weapon";
    private readonly string _leftWeaponColorTitle = "Left Weapon";
    private readonly string _helmetColorTitle = "Helmet";
    private readonly string _armorColorTitle = "Armor";
    private readonly string _accessoryColorTitle = "Accessory";

    public static FileSelectionManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
        
        // includeInactive is true so the lookups also find animators on inactive children, since
        // Start deactivates these containers.
        _skinColorPickerContainerAnim = _skinColorPickerContainer.GetComponentInChildren<Animator>(true);
        _equipmentColorPickerContainerAnim = _equipmentColorPickerContainer.GetComponentInChildren<Animator>(true);
        _hairPickerContainerAnim = _hairPickerContainer.GetComponentInChildren<Animator>(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        _filePanel.SetActive(true);
        _classPanel.SetActive(false);
        _fileDeletionPanel.SetActive(false);
        _background.enabled = true;
        _testUI.SetActive(false);
        
        // The equipment picker gets the general palette and the skin picker the skin palette;
        // SetSkinColorMode can rebuild the skin picker later.
        _equipmentColorBlocks.Build(GameManager.Instance.GameSetup.ColorPickerColors);
        _skinColorBlocks.Build(GameManager.Instance.GameSetup.ColorPickerSkinColors);
        _colorPickerIndicator.gameObject.SetActive(false);

        _skinColorPickerContainer.SetActive(false);
        _equipmentColorPickerContainer.SetActive(false);

        Transform hairParent = _hairItemTemplate.transform.parent;
        // An extra item set up with null is created ahead of one item per database hair style, so
        // it is listed first.
        HairItemUI bald = Instantiate(_hairItemTemplate, hairParent);
        bald.Setup(null);
        for (int i = 0; i < SaveManager.Instance.Database.HairStyles.Length; i++)
        {
            HairItemUI hair = Instantiate(_hairItemTemplate, hairParent);
            hair.Setup(SaveManager.Instance.Database.HairStyles[i]);
        }
        // The template is hidden only after cloning, because clones copy its active state.
        _hairItemTemplate.gameObject.SetActive(false);
        _hairPickerContainer.SetActive(false);
        _backButton.SetActive(false);
        
        OpenFileSelection();
    }

    /// <summary>
    /// Each class gets a card and its own preview character, all placed at the origin of the shared
    /// _classPreviewContainer, so they overlap and rotate together. SelectClass then shows only the
    /// chosen card.
    /// </summary>
    void InitClassSelection()
    {
        if (_classSelectionInit)
        {
            return;
        }
        _classSelectionInit = true;
        
        // Activated so clones start active; it is hidden again after the loop.
        _classCardTemplate.gameObject.SetActive(true);
        Transform cardParent = _classCardTemplate.transform.parent;

        var classes = SaveManager.Instance.Database.Classes;
        _classCards = new ClassCardUI[classes.Length];
        for (int i = 0; i < classes.Length; i++)
        {
            ClassCardUI clone = Instantiate(_classCardTemplate, cardParent);
            
            GameObject characterPrefab = classes[i].CharacterInfo.characterPrefab;
            GameObject characterPreview =
                Instantiate(characterPrefab, _classPreviewContainer);
            EquipmentBase equipment = characterPreview.GetComponent<EquipmentBase>();
            GameDatabase.CharacterClassSettings settings = classes[i];
            Animator previewAnimator = characterPreview.GetComponent<Animator>();
            // The prefab's controller is replaced with the class's own animation controller.
            previewAnimator.runtimeAnimatorController = settings.Animation;
            
            Destroy(characterPreview.GetComponent<HitBoxesScript>());

            characterPreview.transform.localPosition = Vector3.zero;
            characterPreview.transform.localRotation = Quaternion.identity;
            clone.Setup(settings, equipment);
            _classCards[i] = clone;
            // Cards start in tutorial equipment; TweakClass later switches the picked card to
            // default equipment.
            EquipmentMode(clone, true);
        }
        
        _classCardTemplate.gameObject.SetActive(false);

        SelectClass(0);
    }

    /// <summary>
    /// Clears the card's preview, then equips the tutorial or default set. A slot is equipped only
    /// when its data tests true as a Unity object, so null or destroyed assets leave it empty.
    /// Finally every XWeaponTrail component under the preview is destroyed.
    /// </summary>
    public void EquipmentMode(ClassCardUI cardClass, bool tutorial)
    {
        cardClass.CharacterPreview.ClearEquipment();
        
        EquipmentData helmet = null;
        EquipmentData lEquipment = null;
        EquipmentData rEquipment = null;
        EquipmentData armor = null;
        EquipmentData accessory = null;
        if (tutorial)
        {
            helmet = cardClass.ClassSettings.TutorialEquipment.Helmet;
            lEquipment = cardClass.ClassSettings.TutorialEquipment.LeftWeapon;
            rEquipment = cardClass.ClassSettings.TutorialEquipment.RightWeapon;
            armor = cardClass.ClassSettings.TutorialEquipment.Armor;
            accessory = cardClass.ClassSettings.TutorialEquipment.Accessory;
        }
        else
        {
            helmet = cardClass.ClassSettings.DefaultEquipment.Helmet;
            lEquipment = cardClass.ClassSettings.DefaultEquipment.LeftWeapon;
            rEquipment = cardClass.ClassSettings.DefaultEquipment.RightWeapon;
            armor = cardClass.ClassSettings.DefaultEquipment.Armor;
            accessory = cardClass.ClassSettings.DefaultEquipment.Accessory;
        }

        if (helmet)
        {
            cardClass.CharacterPreview.Helmet.Equip(helmet);
        }

        if (lEquipment)
        {
            cardClass.CharacterPreview.LeftWeapon.Equip(lEquipment);
        }

        if (rEquipment)
        {
            cardClass.CharacterPreview.RightWeapon.Equip(rEquipment);
        }

        if (armor)
        {
            cardClass.CharacterPreview.Armor.Equip(armor);
        }

        if (accessory)
        {
            cardClass.CharacterPreview.Accessory.Equip(accessory);
        }

        // Collected after equipping so trails on newly equipped items are included.
        XWeaponTrail[] trails = cardClass.CharacterPreview.GetComponentsInChildren<XWeaponTrail>();
        for (int j = 0; j < trails.Length; j++)
        {
            Destroy(trails[j]);
        }
    }

    public void OpenFileSelection()
    {
        StartCoroutine(openFileSelection());
    }

    /// <summary>
    /// With AutoStartNewGame set, the lowest-index slot without a save is selected and the flag
    /// cleared. Then input is blocked while each block animator is set to BeforePopUp and played
    /// into StartPopUp 0.01s apart. With three blocks that holds input for at least 0.01 + 3 × 0.01
    /// = 0.04s.
    /// </summary>
    IEnumerator openFileSelection()
    {
        if (WelcomeScreen.AutoStartNewGame)
        {
            int newSaveFile = -1;
            
            for (int i = 0; i < _saveFileUIs.Length; i++)
            {
                if (!SaveManager.Instance.SaveFileExist(i))
                {
                    newSaveFile = i;
                    break;
                }
            }

            // With every slot used, newSaveFile stays -1 and the flag stays set.
            if (newSaveFile > -1)
            {
                _saveFileUIs[newSaveFile].Select();
                WelcomeScreen.AutoStartNewGame = false;
                _inputBlock.SetActive(false);
            }
        }

        _inputBlock.SetActive(true);

        for (int i = 0; i < _blockFiles.Length; i++)
        {
            _blockFiles[i].Play("BeforePopUp");
        }

        yield return new WaitForSeconds(0.01f);

        for (int i = 0; i < _blockFiles.Length; i++)
        {
            _blockFiles[i].Play("StartPopUp");
            yield return new WaitForSeconds(0.01f);
        }
        
        _inputBlock.SetActive(false);
    }

    /// <summary>
    /// Records the slot, builds cards on first use, swaps panels, moves the preview camera and puts
    /// every card back into tutorial equipment. That undoes the default equipment TweakClass
    /// applied.
    /// </summary>
    public void OpenClassSelection(int savefile)
    {
        _backButton.SetActive(true);
        _saveFileId = savefile;
        InitClassSelection();
        _filePanel.SetActive(false);
        _classPanel.SetActive(true);
        _cameraPreview.transform.localPosition = _cameraPreviewPosition;
        for (int i = 0; i < _classCards.Length; i++)
        {
            EquipmentMode(_classCards[i], true);
        }
    }

    /// <summary>
    /// Moves one step back. Equipment phases set the phase to the step before the target, and
    /// colorEquipment's later ColorEquipment call then advances one step, skipping empty slots. The
    /// 0.3s delay lets the picker close before it reopens.
    /// </summary>
    public void PreviousCustomization()
    {
        float delay = 0.3f;
        if (_customizationPhase == customizationPhase.None)
        {
            _backButton.SetActive(false);
            _filePanel.SetActive(true);
            _classPanel.SetActive(false);
            _previewCharacter = null;
            OpenFileSelection();
        }
        else if (_customizationPhase == customizationPhase.Skin)
        {
            _customizationPhase = customizationPhase.None;
            _colorPickerIndicator.gameObject.SetActive(false);
            SelectClass(_selectedClass);
            OpenClassSelection(_saveFileId);

            _hairPickerContainerAnim.SetBool("Open", false);
            _skinColorPickerContainerAnim.SetBool("Open", false);
        }
        else if (_customizationPhase == customizationPhase.Hair)
        {
            _customizationPhase = customizationPhase.Skin;
            _selectedClassCard.Pick();
            _skinColorPickerContainer.SetActive(true);
            _skinColorPickerContainerAnim.SetBool("Open", true);
            _hairPickerContainerAnim.SetBool("Open", false);
        }
        else if (_customizationPhase == customizationPhase.HairColor)
        {
            _customizationPhase = customizationPhase.Hair;
            // Both HairColor and RightWeapon go back to the hair picker.
            PickHair();
            _equipmentColorPickerContainerAnim.SetBool("Open", false);
        }
        else if (_customizationPhase == customizationPhase.RightWeapon)
        {
            _customizationPhase = customizationPhase.Hair;
            PickHair();
            _equipmentColorPickerContainerAnim.SetBool("Open", false);
        }
        else if (_customizationPhase == customizationPhase.LeftWeapon)
        {
            _customizationPhase = customizationPhase.Hair;
            _equipmentColorPickerContainerAnim.SetBool("Open", false);
            ColorEquipment(delay);
        }
        else if (_customizationPhase == customizationPhase.Helmet)
        {
            _customizationPhase = customizationPhase.RightWeapon;
            _equipmentColorPickerContainerAnim.SetBool("Open", false);
            ColorEquipment(delay);
        }
        else if (_customizationPhase == customizationPhase.Armor)
        {
            // Example: with a helmet the phase becomes LeftWeapon and ColorEquipment advances to
            // Helmet; with no helmet but a left weapon it becomes RightWeapon and advances to
            // LeftWeapon.
            if (HasEquiment(_previewCharacter.Helmet))
            {
                _customizationPhase = customizationPhase.LeftWeapon;
            }
            else if (HasEquiment(_previewCharacter.LeftWeapon))
            {
                _customizationPhase = customizationPhase.RightWeapon;
            }
            else if (HasEquiment(_previewCharacter.RightWeapon))
            {
                _customizationPhase = customizationPhase.Hair;
            }
            
            _equipmentColorPickerContainerAnim.SetBool("Open", false);
            ColorEquipment(delay);
        }
        else if (_customizationPhase == customizationPhase.Accessory)
        {
            _customizationPhase = customizationPhase.Helmet;
            _equipmentColorPickerContainerAnim.SetBool("Open", false);
            ColorEquipment(delay);
        }
    }

    /// <summary>
    /// Calls Show(true) on the card at classId and Show(false) on all others; an id outside the
    /// range hides every card.
    /// </summary>
    public void SelectClass(int classId)
    {
        _selectedClass = classId;
        for (int i = 0; i < _classCards.Length; i++)
        {
            bool select = false;
            if (classId == i)
            {
                select = true;
            }
            _classCards[i].Show(select);
        }
    }

    /// <summary>
    /// Wraps around both ends. With 3 cards, next from 2 gives 3, which exceeds 2 and becomes 0;
    /// previous from 0 gives -1, which becomes 2.
    /// </summary>
    public void NextClass(bool next)
    {
        int id = _selectedClass;
        
        if (next)
        {
            id++;   
        }
        else
        {
            id--;
        }
        
        if (id > _classCards.Length - 1)
        {
            id = 0;
        }
        else if (id < 0)
        {
            id = _classCards.Length - 1;
        }
        
        SelectClass(id);
    }

    /// <summary>
    /// Forces a save load, flags that a file was chosen and returns to the welcome scene.
    /// </summary>
    public void StartGame()
    {
        SaveManager.Instance.ForceLoad();
        WelcomeScreen.FileChosen = true;
        SceneManager.LoadScene(_welcomeScene);
    }

    /// <summary>
    /// The slot is stored in three places: SaveManager.SaveFileId, PlayerPrefs and
    /// WelcomeScreen.SetFileIndex.
    /// </summary>
    public void SetFile(int file)
    {
        SaveManager.SaveFileId = file;
        PlayerPrefs.SetInt(_lastSavedFile, file);
        WelcomeScreen.SetFileIndex = file;
    }

    public void PickClassCard(ClassCardUI card)
    {
        _selectedClassCard = card;
    }

    /// <summary>
    /// Needs PickClassCard to have set _selectedClassCard first.
    /// </summary>
    public void SelectClassCard()
    {
        _selectedClassCard.Select();
    }

    public void SaveCustomization()
    {
        SaveManager.Instance.SaveCustomization(_selectedHair, _selectedHairColor, _selectedSkinColor, _selectedRightWeaponColor, _selectedLeftWeaponColor, _selectedHelmetColor, _selectedArmorColor, _selectedAccessoryColor);
    }

    /// <summary>
    /// Only opens the confirmation panel; ConfirmFileDeletion does the deletion.
    /// </summary>
    public void DeleteSaveFile(int fileId)
    {
        _fileToDelete = fileId;
        _fileDeletionPanel.SetActive(true);
    }

    public void ConfirmFileDeletion()
    {
        if (_fileToDelete < 0)
        {
            return;
        }
        
        SaveManager.Instance.DeleteSaveFile(_fileToDelete);
        _fileDeletionPanel.SetActive(false);
        _fileToDelete = -1;
        
        // Every slot UI is refreshed, not just the deleted one, so they all reflect the save
        // state.
        for (int i = 0; i < _saveFileUIs.Length; i++)
        {
            _saveFileUIs[i].Refresh();
        }
    }

    /// <summary>
    /// Hides the menu, shows the class's skill icons and starts a TrainingRoom match on the test
    /// level with tutorial equipment. Player 1 is human with this class and player 2 is CPU-flagged
    /// with the level's opponent. The AI engine is set to None and the first configured stage is
    /// used.
    /// </summary>
    public void TestClass(GameDatabase.CharacterClassSettings classSettings)
    {
        _classPanel.SetActive(false);
        _background.enabled = false;
        _testUI.SetActive(true);
        _backButton.SetActive(false);
        
        _skill1Button.SetSprite(classSettings.Skill1Icon);
        _skill2Button.SetSprite(classSettings.Skill2Icon);
        _ultraButton.SetSprite(classSettings.UltraIcon);
        
        GameSetup.characterClass classToTest = classSettings.Class;

        GameManager.Instance.CustomEquipment = classSettings.TutorialEquipment;
        GameManager.Instance.SetupMatch(_testLevel, classToTest, true);
        UFE.SetPlayer1(classSettings.CharacterInfo);
        UFE.SetPlayer2(_testLevel.OpponentClassData.CharacterInfo);
        UFE.SetCPU(1, false);
        UFE.SetCPU(2, true);
        UFE.SetStage(UFE.config.stages[0].stageName);
        GameManager.Instance.CurrentLevel.SetAiEngine(AIEngine.None);
        UFE.gameMode = GameMode.TrainingRoom;
        GameManager.Instance.BeginGame(false);
    }

    /// <summary>
    /// Restores the class panel and exits the match; Update calls this on back input while a game
    /// is started.
    /// </summary>
    public void CloseTest()
    {
        _classPanel.SetActive(true);
        _background.enabled = true;
        _testUI.SetActive(false);
        _backButton.SetActive(true);
        GameManager.Instance.ExitGame();
    }

    /// <summary>
    /// Enters the Skin phase for this preview, hides the card info, switches the picked card to
    /// default equipment and applies skin color 0, so the ColorData and indicator start on a block.
    /// </summary>
    public void TweakClass(EquipmentBase previewCharacter)
    {
        _customizationPhase = customizationPhase.Skin;
        _previewCharacter = previewCharacter;
        
        _skinColorPickerContainer.SetActive(true);
        _colorPickerIndicator.gameObject.SetActive(true);
        _selectedClassCard.ShowInfo(false);
        EquipmentMode(_selectedClassCard, false);

        var skinColor = SaveManager.Instance.Setup.GetSkinColor(0);
        SetSkinColor(0, skinColor);
    }

    /// <summary>
    /// Hides the indicator because the hair list has no color block to point at.
    /// </summary>
    public void PickHair()
    {
        _customizationPhase = customizationPhase.Hair;
        _colorPickerIndicator.gameObject.SetActive(false);
        
        _hairPickerContainer.SetActive(true);
        _hairPickerContainerAnim.SetBool("Open", true);
    }

    /// <summary>
    /// Reuses the equipment color picker for hair, showing the close button instead of next;
    /// SetEquipmentColor writes the hair color while in this phase.
    /// </summary>
    public void ColorHair()
    {
        _colorPickerCloseButton.SetActive(true);
        _colorPickerNextButton.SetActive(false);
        _customizationPhase = customizationPhase.HairColor;
        _equipmentColorPickerContainer.SetActive(true);
        _colorPickerIndicator.gameObject.SetActive(true);

        _colorPickerTitle.text = _hairColorTitle;
    }

    public void CloseColorHair()
    {
        _colorPickerCloseButton.SetActive(false);
        _colorPickerNextButton.SetActive(true);
        _customizationPhase = customizationPhase.Hair;
        _equipmentColorPickerContainer.SetActive(false);
        _colorPickerIndicator.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Advances one equipment slot. Each branch sets the next phase and, if the preview has nothing
    /// in that slot, recurses to skip it. Example: from Hair with no right weapon, the phase
    /// becomes RightWeapon, then LeftWeapon, and the title shows Left Weapon. Any phase past
    /// Armor's step, or outside the chain, reaches Select on the picked card.
    /// </summary>
    public void ColorEquipment()
    {
        if (_customizationPhase == customizationPhase.Hair || _customizationPhase == customizationPhase.HairColor)//we pressed NEXT after hair.
        {
            _hairPickerContainerAnim.SetBool("Open", false);
            _colorPickerCloseButton.SetActive(false);
            _colorPickerNextButton.SetActive(true);
            _equipmentColorPickerContainer.SetActive(true);
            _colorPickerIndicator.gameObject.SetActive(true);
            _customizationPhase = customizationPhase.RightWeapon;
            if (!HasEquiment(_previewCharacter.RightWeapon))
            {
                ColorEquipment();
                return;
            }
            _colorPickerTitle.text = _rightWeaponColorTitle;
        }
        else if (_customizationPhase == customizationPhase.RightWeapon)
        {
            _hairPickerContainerAnim.SetBool("Open", false);
            _customizationPhase = customizationPhase.LeftWeapon;
            if (!HasEquiment(_previewCharacter.LeftWeapon))
            {
                ColorEquipment();
                return;
            }
            _colorPickerTitle.text = _leftWeaponColorTitle;
        }
        else if (_customizationPhase == customizationPhase.LeftWeapon)
        {
            _hairPickerContainerAnim.SetBool("Open", false);
            _customizationPhase = customizationPhase.Helmet;
            if (!HasEquiment(_previewCharacter.Helmet))
            {
                ColorEquipment();
                return;
            }
            _colorPickerTitle.text = _helmetColorTitle;
        }
        else if (_customizationPhase == customizationPhase.Helmet)
        {
            _hairPickerContainerAnim.SetBool("Open", false);
            _customizationPhase = customizationPhase.Armor;
            if (!HasEquiment(_previewCharacter.Armor))
            {
                ColorEquipment();
                return;
            }
            _colorPickerTitle.text = _armorColorTitle;
        }
        else if (_customizationPhase == customizationPhase.Armor)
        {
            _hairPickerContainerAnim.SetBool("Open", false);
            _customizationPhase = customizationPhase.Accessory;
            if (!HasEquiment(_previewCharacter.Accessory))
            {
                ColorEquipment();
                return;
            }
            _colorPickerTitle.text = _accessoryColorTitle;
        }
        else
        {
            _selectedClassCard.Select();
        }
    }

    public void ColorEquipment(float delay)
    {
        StartCoroutine(colorEquipment(delay));
    }

    /// <summary>
    /// Waits for the picker to close, then reopens it unless the phase is Armor with no accessory.
    /// In that case the following ColorEquipment call moves past Accessory to the card's Select. It
    /// then waits again before advancing, giving 0.6s in total at 0.3s, or 0.3s without reopening.
    /// </summary>
    IEnumerator colorEquipment(float delay)
    {
        bool reopen = true;
        if (_customizationPhase == customizationPhase.Armor
            && !HasEquiment(_previewCharacter.Accessory))
        {
            reopen = false;
        }

        if (reopen)
        {
            yield return new WaitForSeconds(delay);
            _equipmentColorPickerContainer.SetActive(true);
            _equipmentColorPickerContainerAnim.SetBool("Open", true);
        }
        
        yield return new WaitForSeconds(delay);
        ColorEquipment();
    }

    /// <summary>
    /// true fills the skin picker with the general ColorPickerColors palette and false with the
    /// skin palette; the choice is saved through SaveColorMode.
    /// </summary>
    public void SetSkinColorMode(bool skinMode)
    {
        if (!skinMode)
        {
            _skinColorBlocks.Build(GameManager.Instance.GameSetup.ColorPickerSkinColors);
        }
        else
        {
            _skinColorBlocks.Build(GameManager.Instance.GameSetup.ColorPickerColors);
        }
        
        SaveManager.Instance.SaveColorMode(skinMode);
    }
    
    /// <summary>
    /// Only stores the target; Update does the move every frame, so the indicator tracks a block
    /// that moves.
    /// </summary>
    void MovePickerIndicator(Transform target)
    {
        _pickerTarget = target;
    }

    /// <summary>
    /// A colorIndex of -1 stores the color but keeps the previous index and leaves the indicator
    /// where it is.
    /// </summary>
    public void SetSkinColor(Color color)
    {
        SetSkinColor(-1, color);
    }

    /// <summary>
    /// colorIndex must be a valid index into the skin picker's ColorBlocks.
    /// </summary>
    public void SetSkinColor(int colorIndex, Color color)
    {
        _selectedSkinColor.Color = color;
        if (colorIndex > -1)
        {
            _selectedSkinColor.ColorIndex = colorIndex;
        }
        _previewCharacter.SetSkin(color);
        
        if (colorIndex > -1)
        {
            MovePickerIndicator(_skinColorBlocks.ColorBlocks[colorIndex].transform);   
        }
    }

    public void SetEquipmentColor(Color color)
    {
        SetEquipmentColor(-1, color);
    }

    /// <summary>
    /// Routes the color by phase, with Hair and HairColor both writing the hair color. In Skin or
    /// None no ColorData changes, yet a non-negative index still moves the indicator within the
    /// equipment blocks.
    /// </summary>
    public void SetEquipmentColor(int colorIndex, Color color)
    {
        if (_customizationPhase == customizationPhase.Hair || _customizationPhase == customizationPhase.HairColor)
        {
            _selectedHairColor.Color = color;
            if (colorIndex > -1)
            {
                _selectedHairColor.ColorIndex = colorIndex;
            }
            _previewCharacter.SetHairColor(color);
        }
        else if (_customizationPhase == customizationPhase.RightWeapon)
        {
            ColorData colorData = _selectedRightWeaponColor;
            colorData.Color = color;
            if (colorIndex > -1)
            {
                colorData.ColorIndex = colorIndex;
            }
            _previewCharacter.RightWeapon.SetColor(color);
        }
        else if (_customizationPhase == customizationPhase.LeftWeapon)
        {
            ColorData colorData = _selectedLeftWeaponColor;
            colorData.Color = color;
            if (colorIndex > -1)
            {
                colorData.ColorIndex = colorIndex;
            }
            _previewCharacter.LeftWeapon.SetColor(color);
        }
        else if (_customizationPhase == customizationPhase.Helmet)
        {
            ColorData colorData = _selectedHelmetColor;
            colorData.Color = color;
            if (colorIndex > -1)
            {
                colorData.ColorIndex = colorIndex;
            }
            _previewCharacter.Helmet.SetColor(color);
        }
        else if (_customizationPhase == customizationPhase.Armor)
        {
            ColorData colorData = _selectedArmorColor;
            colorData.Color = color;
            if (colorIndex > -1)
            {
                colorData.ColorIndex = colorIndex;
            }
            _previewCharacter.Armor.SetColor(color);
        }
        else if (_customizationPhase == customizationPhase.Accessory)
        {
            ColorData colorData = _selectedAccessoryColor;
            colorData.Color = color;
            if (colorIndex > -1)
            {
                colorData.ColorIndex = colorIndex;
            }
            _previewCharacter.Accessory.SetColor(color);
        }
        
        if (colorIndex > -1)
        {
            MovePickerIndicator(_equipmentColorBlocks.ColorBlocks[colorIndex].transform);   
        }
    }

    /// <summary>
    /// hair may be null for the first list entry; the current hair color is reapplied so a new
    /// style matches it.
    /// </summary>
    public void SetHair(Hair hair)
    {
        _selectedHair = hair;
        _previewCharacter.SetHair(_selectedHair);
        if (_selectedHairColor != null)
        {
            _previewCharacter.SetHairColor(_selectedHairColor.Color);
        }
    }

    /// <summary>
    /// False when the slot is missing or holds no EquipmentData, using Unity object truthiness for
    /// both.
    /// </summary>
    bool HasEquiment(EquipmentSlot slot)
    {
        bool hasEquipment = false;
        if (slot && slot.EquipmentData)
        {
            hasEquipment = true;
        }

        return hasEquipment;
    }

    public void RotateCharacter(float direction)
    {
        _characterRotation = direction;
    }

    public void RotateCharacter(BaseEventData eventData)
    {
        PointerEventData eData = (PointerEventData) eventData;
        // Horizontal drag is inverted and scaled: dragging 5 px right gives -50 degrees per
        // second.
        RotateCharacter(-eData.delta.x * 10);
    }

    // Update is called once per frame
    void Update()
    {
        if (_pickerTarget)
        {
            _colorPickerIndicator.position = _pickerTarget.position;
        }
        
        // Example: at -50 degrees per second and a 0.016s frame, this turns the previews about
        // -0.8 degrees.
        _classPreviewContainer.Rotate(Vector3.up * _characterRotation * Time.deltaTime);
        
        // Back input closes a running test first; on the file panel it returns to the welcome
        // scene; elsewhere it steps the customization back.
        if(UIManager.BackPressed)
        {
            if (GameManager.Instance.GameStarted)
            {
                CloseTest();
            }
            else if (_filePanel.activeInHierarchy)
            {
                //go back to welcome screen. 
                WelcomeScreen.FileChosen = false;
                SceneManager.LoadScene(_welcomeScene);
            }
            else
            {
                PreviousCustomization();
            }
        }
    }
}
