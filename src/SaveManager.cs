using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the player's progress: one JSON file per save slot (save_N.json) and one for the settings
/// shared by all slots (global.json), both under Application.persistentDataPath. One instance
/// lives across scene loads; a later copy destroys itself, and GameCleaner destroys the kept one so
/// the next scene's copy takes over.
/// </summary>
public class SaveManager : MonoBehaviour
{
    private static SaveManager _instance;

    [SerializeField] private GameSetup _setup;

    private GameData _gameData;
    private GlobalData _globalData;
    /// <summary>
    /// Slot whose data GameData holds; -1 while it holds a blank character of no slot.
    /// </summary>
    private int _loadedFileId = -1;
    private string _savedGameData;
    private string _savedGlobalData;

    private readonly string _saveFileName = "save_{0}.json";
    private readonly string _globalFileName = "global.json";

    /// <summary>
    /// Raised after a save wrote a file.
    /// </summary>
    public event Action OnSave;

    /// <summary>
    /// Raised on every Save call, written or not.
    /// </summary>
    public event Action OnSaveAttempt;

    public static SaveManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The slot ForceLoad loads and Save writes.
    /// </summary>
    public static int SaveFileId { get; set; }

    public GameSetup Setup
    {
        get { return _setup; }
    }

    public GameDatabase Database
    {
        get { return _setup.Database; }
    }

    /// <summary>
    /// Progress of the chosen slot.
    /// </summary>
    public GameData GameData
    {
        get { return _gameData; }
    }

    /// <summary>
    /// Settings shared by every slot.
    /// </summary>
    public GlobalData GlobalData
    {
        get { return _globalData; }
    }

    private void Awake()
    {
        if (_instance && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        LoadGlobalData();
        _gameData = CreateGameData(GameSetup.characterClass.None);
    }

    #region Files

    private string SaveFilePath(int fileId)
    {
        return Path.Combine(Application.persistentDataPath, string.Format(_saveFileName, fileId));
    }

    private string GlobalFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, _globalFileName); }
    }

    public bool SaveFileExist(int fileId)
    {
        return File.Exists(SaveFilePath(fileId));
    }

    /// <summary>
    /// Loads slot SaveFileId into GameData. A slot with no file gets a new character of the class
    /// GameData holds.
    /// </summary>
    public void ForceLoad()
    {
        int fileId = SaveFileId;
        string path = SaveFilePath(fileId);
        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            GameData gameData = JsonUtility.FromJson<GameData>(json);
            gameData.Setup(Database, _setup.PlayerLevelProgress);
            _gameData = gameData;
            _savedGameData = json;
        }
        else
        {
            _gameData = CreateGameData(_gameData != null ? _gameData.Class : GameSetup.characterClass.None);
            _savedGameData = null;
        }

        _loadedFileId = fileId;
    }

    /// <summary>
    /// Writes the settings and, when GameData belongs to slot SaveFileId, the slot. Without force a
    /// file whose content has not changed since it was last read or written is left alone.
    /// </summary>
    public void Save(bool force = false)
    {
        bool saved = false;

        string globalJson = JsonUtility.ToJson(_globalData, true);
        if (force || globalJson != _savedGlobalData)
        {
            File.WriteAllText(GlobalFilePath, globalJson);
            _savedGlobalData = globalJson;
            saved = true;
        }

        // GameData may still hold another slot's data (file selection loads every slot to show
        // it), so only the slot it was loaded or created for is written.
        if (_loadedFileId > -1 && _loadedFileId == SaveFileId)
        {
            string gameJson = JsonUtility.ToJson(_gameData, true);
            if (force || gameJson != _savedGameData)
            {
                File.WriteAllText(SaveFilePath(_loadedFileId), gameJson);
                _savedGameData = gameJson;
                saved = true;
            }
        }

        if (saved && OnSave != null)
        {
            OnSave();
        }

        if (OnSaveAttempt != null)
        {
            OnSaveAttempt();
        }
    }

    public void DeleteSaveFile(int fileId)
    {
        string path = SaveFilePath(fileId);
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        if (_loadedFileId == fileId)
        {
            _gameData = CreateGameData(GameSetup.characterClass.None);
            _loadedFileId = -1;
            _savedGameData = null;
        }
    }

    private void LoadGlobalData()
    {
        string path = GlobalFilePath;
        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            _globalData = JsonUtility.FromJson<GlobalData>(json);
            _savedGlobalData = json;
        }
        else
        {
            _globalData = new GlobalData(_setup);
            _savedGlobalData = null;
        }
    }

    /// <summary>
    /// A new character: GameSetup's starting stats and default colours, the class's default gear
    /// owned and worn, no hair.
    /// </summary>
    private GameData CreateGameData(GameSetup.characterClass characterClass)
    {
        GameData gameData = new GameData();
        gameData.Setup(Database, _setup.PlayerLevelProgress);
        gameData.Class = characterClass;

        StatsUpgrade upgrade = new StatsUpgrade();
        upgrade.AddUpgrade(_setup.StartPlayerUpgrade);
        gameData.Upgrade = upgrade;

        gameData.Skin = CopyColor(_setup.DefaultSkinColor);
        gameData.HairColor = CopyColor(_setup.DefaultHairColor);
        for (int i = 0; i < gameData.EquipmentColor.Length; i++)
        {
            gameData.EquipmentColor[i] = CopyColor(_setup.DefaultEquipmentColor);
        }

        if (characterClass != GameSetup.characterClass.None)
        {
            GameDatabase.CharacterClassSettings classData = gameData.ClassData;
            if (classData != null)
            {
                gameData.Equip(classData.DefaultEquipment);
            }
        }

        return gameData;
    }

    private FileSelectionManager.ColorData CopyColor(FileSelectionManager.ColorData color)
    {
        FileSelectionManager.ColorData copy = new FileSelectionManager.ColorData();
        if (color != null)
        {
            copy.ColorIndex = color.ColorIndex;
            copy.Color = color.Color;
        }
        return copy;
    }

    #endregion

    #region New character

    /// <summary>
    /// Saves the class just set on GameData.Class. A slot with no saved character gets a new one
    /// of that class; the loaded slot keeps its progress and wears the class's default gear.
    /// </summary>
    public void SaveClass()
    {
        GameSetup.characterClass characterClass = _gameData.Class;
        if (_loadedFileId == SaveFileId && SaveFileExist(SaveFileId))
        {
            GameDatabase.CharacterClassSettings classData = _gameData.ClassData;
            if (classData != null)
            {
                _gameData.Equip(classData.DefaultEquipment);
            }
        }
        else
        {
            // The colour mode was picked during customisation, on the data held before, unless
            // that is another slot's.
            bool skinColorMode = !HoldsOtherSlot && _gameData.SkinColorMode;
            _gameData = CreateGameData(characterClass);
            _gameData.SkinColorMode = skinColorMode;
            _loadedFileId = SaveFileId;
            _savedGameData = null;
        }

        Save(true);
    }

    /// <summary>
    /// Saves the look picked in file selection. Hair is stored by its HairStyles index (null is
    /// bald, -1); the gear colours go to EquipmentColor in its order: helmet, left, right, armor,
    /// accessory.
    /// </summary>
    public void SaveCustomization(Hair hair, FileSelectionManager.ColorData hairColor,
        FileSelectionManager.ColorData skin, FileSelectionManager.ColorData rightWeapon,
        FileSelectionManager.ColorData leftWeapon, FileSelectionManager.ColorData helmet,
        FileSelectionManager.ColorData armor, FileSelectionManager.ColorData accessory)
    {
        _gameData.Hair = hair ? Array.IndexOf(Database.HairStyles, hair) : -1;
        _gameData.HairColor = CopyColor(hairColor);
        _gameData.Skin = CopyColor(skin);
        _gameData.EquipmentColor[0] = CopyColor(helmet);
        _gameData.EquipmentColor[1] = CopyColor(leftWeapon);
        _gameData.EquipmentColor[2] = CopyColor(rightWeapon);
        _gameData.EquipmentColor[3] = CopyColor(armor);
        _gameData.EquipmentColor[4] = CopyColor(accessory);

        Save(true);
    }

    /// <summary>
    /// GameData holds another slot's data (file selection loads every used slot to show it).
    /// </summary>
    private bool HoldsOtherSlot
    {
        get { return _loadedFileId > -1 && _loadedFileId != SaveFileId; }
    }

    public void SaveColorMode(bool skinMode)
    {
        // Picked for a new character: another slot's data held is left as it is.
        if (HoldsOtherSlot)
        {
            _gameData = CreateGameData(_gameData.Class);
            _loadedFileId = -1;
            _savedGameData = null;
        }

        _gameData.SkinColorMode = skinMode;
        Save(false);
    }

    #endregion

    #region Rewards

    /// <summary>
    /// Adds experience and levels up through GameSetup.PlayerLevelProgress, possibly several
    /// levels. Each level reached pays GoldByLevelUp and GemsByLevelUp times (1 + shown level /
    /// LevelUpRewardDivider), and SkillPointsMultiplier times (1 + shown level / SkillPointsDivider)
    /// skill points (shown level = zero-based level + 1, whole-number division; a divider of 0
    /// keeps the factor at 1). The rewards are handed to the map's level-up panel. Returns the
    /// experience added.
    /// </summary>
    public int AddExperience(int experience)
    {
        int oldLevel = _gameData.PlayerLevel;
        _gameData.Experience += experience;

        int newLevel = _setup.PlayerLevelProgress.GetLevel(_gameData.Experience);
        if (newLevel > oldLevel)
        {
            int gold = 0;
            int gems = 0;
            int skillPoints = 0;
            for (int level = oldLevel + 1; level <= newLevel; level++)
            {
                int shownLevel = level + 1;
                gold += LevelUpReward(_setup.GoldByLevelUp, shownLevel, _setup.LevelUpRewardDivider);
                gems += LevelUpReward(_setup.GemsByLevelUp, shownLevel, _setup.LevelUpRewardDivider);
                skillPoints += LevelUpReward(_setup.SkillPointsMultiplier, shownLevel, _setup.SkillPointsDivider);
            }

            _gameData.PlayerLevel = newLevel;
            _gameData.Gold += gold;
            _gameData.Gems += gems;

            if (MapManager.Instance && MapManager.Instance.LevelUpPanel)
            {
                MapManager.Instance.LevelUpPanel.AddReward(oldLevel + 1, newLevel + 1, gold, gems, skillPoints);
            }
        }

        return experience;
    }

    private int LevelUpReward(int amount, int shownLevel, int divider)
    {
        int step = divider > 0 ? shownLevel / divider : 0;
        return amount * (step + 1);
    }

    /// <summary>
    /// Adds the price's amount to gold or gems (a negative cost pays) and returns it.
    /// </summary>
    public int AddCurrency(GameSetup.Price price)
    {
        if (price.Currency == GameSetup.currency.Gold)
        {
            _gameData.Gold += price.Cost;
        }
        else if (price.Currency == GameSetup.currency.Gem)
        {
            _gameData.Gems += price.Cost;
        }

        return price.Cost;
    }

    /// <summary>
    /// Records a won level: level is the id after the beaten one (LevelId + 1). The beaten level
    /// keeps its best stars, and MapLevel rises to level if it is higher.
    /// </summary>
    public void BeatLevel(int level, int stars)
    {
        int beaten = level - 1;
        if (beaten > -1)
        {
            _gameData.FitLevelsData(beaten + 1);
            LevelData levelData = _gameData.LevelsData[beaten];
            if (stars > levelData.Stars)
            {
                levelData.Stars = stars;
            }
        }

        if (level > _gameData.MapLevel)
        {
            _gameData.MapLevel = level;
        }
    }

    #endregion
}
