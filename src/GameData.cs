using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Progress of one save slot, written by SaveManager as JSON. Gear, hair and crystals are kept as
/// indexes into the database (Equipments, HairStyles, Crystals), never as objects; -1 means none.
/// Setup binds the database the indexes are read through.
/// </summary>
[Serializable]
public class GameData
{
    /// <summary>
    /// Gear the slot owns: its database index, its upgrade level and the crystal put in it (0 for
    /// none, otherwise the index in Database.Crystals plus one).
    /// </summary>
    [Serializable]
    public class OwnedEquipment
    {
        [SerializeField] private int _id = -1;
        [SerializeField] private int _level;
        [SerializeField] private int _crystal;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public int Crystal
        {
            get { return _crystal; }
            set { _crystal = value; }
        }
    }

    [SerializeField] private GameSetup.characterClass _class;
    [SerializeField] private int _gold;
    [SerializeField] private int _gems;
    [SerializeField] private int _experience;
    [SerializeField] private int _playerLevel;
    [SerializeField] private int _mapLevel;
    [SerializeField] private int _infiniteLevel;
    [SerializeField] private LevelData[] _levelsData = new LevelData[0];

    [Header("Gear")]
    [SerializeField] private int _helmet = -1;
    [SerializeField] private int _leftWeapon = -1;
    [SerializeField] private int _rightWeapon = -1;
    [SerializeField] private int _armor = -1;
    [SerializeField] private int _accessory = -1;
    [SerializeField] private List<OwnedEquipment> _equipments = new List<OwnedEquipment>();

    [Header("Look")]
    [SerializeField] private FileSelectionManager.ColorData[] _equipmentColor = new FileSelectionManager.ColorData[0];
    [SerializeField] private FileSelectionManager.ColorData _skin = new FileSelectionManager.ColorData();
    [SerializeField] private FileSelectionManager.ColorData _hairColor = new FileSelectionManager.ColorData();
    [SerializeField] private int _hair = -1;
    [SerializeField] private bool _skinColorMode;

    [Header("Stats")]
    [SerializeField] private StatsUpgrade _upgrade = new StatsUpgrade();
    [SerializeField] private StatsUpgrade _upgradeBoostPercent = new StatsUpgrade();
    [SerializeField] private StatsUpgrade _extraCapStats = new StatsUpgrade();

    [Header("Crystals")]
    [SerializeField] private int _fireCrystals;
    [SerializeField] private int _iceCrystals;
    [SerializeField] private int _poisonCrystals;
    [SerializeField] private int _lightCrystals;

    [Header("Time stamps (ticks)")]
    [SerializeField] private long _lastRewardAd;
    [SerializeField] private long _lastDoubleRewardAd;
    [SerializeField] private long _lastChestRewardAd;
    [SerializeField] private long _lastOfferPurchase;

    [Header("Story and duels")]
    [SerializeField] private GameManager.historyPhase _historyPhase;
    [SerializeField] private int _wins;
    [SerializeField] private int _losses;
    [SerializeField] private int _winstreak;
    [SerializeField] private int _bestWinstreak;
    [SerializeField] private int _multiplayerXP;
    [SerializeField] private bool _multiplayerGameInProgress;

    [NonSerialized] private GameDatabase _database;
    [NonSerialized] private LevelProgress _levelProgress;

    /// <summary>
    /// Binds the database and the experience curve, and fits the lists to them: one LevelsData
    /// entry per database level, five equipment colours (helmet, left, right, armor, accessory).
    /// </summary>
    public void Setup(GameDatabase database, LevelProgress levelProgress)
    {
        _database = database;
        _levelProgress = levelProgress;

        FitLevelsData(_database ? _database.Levels.Length : 0);

        if (_equipmentColor.Length != 5)
        {
            FileSelectionManager.ColorData[] colors = new FileSelectionManager.ColorData[5];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = i < _equipmentColor.Length && _equipmentColor[i] != null
                    ? _equipmentColor[i]
                    : new FileSelectionManager.ColorData();
            }
            _equipmentColor = colors;
        }
    }

    /// <summary>
    /// Grows LevelsData so that index count - 1 exists.
    /// </summary>
    public void FitLevelsData(int count)
    {
        if (_levelsData.Length >= count)
        {
            return;
        }

        LevelData[] levelsData = new LevelData[count];
        for (int i = 0; i < count; i++)
        {
            levelsData[i] = i < _levelsData.Length && _levelsData[i] != null ? _levelsData[i] : new LevelData();
        }
        _levelsData = levelsData;
    }

    #region Class and gear

    public GameSetup.characterClass Class
    {
        get { return _class; }
        set { _class = value; }
    }

    public GameDatabase.CharacterClassSettings ClassData
    {
        get { return _database ? _database.GetClassData(_class) : null; }
    }

    public EquipmentData HelmetEquipment
    {
        get { return GetEquipment(_helmet); }
    }

    public EquipmentData LeftWeaponEquipment
    {
        get { return GetEquipment(_leftWeapon); }
    }

    public EquipmentData RightWeaponEquipment
    {
        get { return GetEquipment(_rightWeapon); }
    }

    public EquipmentData ArmorEquipment
    {
        get { return GetEquipment(_armor); }
    }

    public EquipmentData AccessoryEquipment
    {
        get { return GetEquipment(_accessory); }
    }

    public int HelmetLevel
    {
        get { return GetEquipmetLevel(HelmetEquipment); }
    }

    public int LeftWeaponLevel
    {
        get { return GetEquipmetLevel(LeftWeaponEquipment); }
    }

    public int RightWeaponLevel
    {
        get { return GetEquipmetLevel(RightWeaponEquipment); }
    }

    public int ArmorLevel
    {
        get { return GetEquipmetLevel(ArmorEquipment); }
    }

    public int AccessoryLevel
    {
        get { return GetEquipmetLevel(AccessoryEquipment); }
    }

    /// <summary>
    /// Owns and wears the set (a null piece leaves its slot empty). Owned gear keeps its level.
    /// </summary>
    public void Equip(EquipmentSet set)
    {
        _helmet = Unlock(set != null ? set.Helmet : null);
        _leftWeapon = Unlock(set != null ? set.LeftWeapon : null);
        _rightWeapon = Unlock(set != null ? set.RightWeapon : null);
        _armor = Unlock(set != null ? set.Armor : null);
        _accessory = Unlock(set != null ? set.Accessory : null);
    }

    /// <summary>
    /// Adds the equipment to the owned gear at the start level, if not owned yet. Returns its
    /// database index, -1 for null or an item the database does not hold.
    /// </summary>
    public int Unlock(EquipmentData equipment)
    {
        int id = EquipmentId(equipment);
        if (id < 0)
        {
            return -1;
        }

        if (GetOwned(id) == null)
        {
            OwnedEquipment owned = new OwnedEquipment();
            owned.Id = id;
            // New gear starts at level 0, which has the item's base stats.
            owned.Level = 0;
            _equipments.Add(owned);
        }
        return id;
    }

    public bool EquipmentUnlocked(EquipmentData equipment)
    {
        return GetOwned(EquipmentId(equipment)) != null;
    }

    /// <summary>
    /// The saved level of an owned item; 0 for null or gear not owned.
    /// </summary>
    public int GetEquipmetLevel(EquipmentData equipment)
    {
        OwnedEquipment owned = GetOwned(EquipmentId(equipment));
        return owned != null ? owned.Level : 0;
    }

    private EquipmentData GetEquipment(int id)
    {
        if (!_database || id < 0 || id >= _database.Equipments.Length)
        {
            return null;
        }
        return _database.Equipments[id];
    }

    private int EquipmentId(EquipmentData equipment)
    {
        if (!equipment || !_database)
        {
            return -1;
        }
        return Array.IndexOf(_database.Equipments, equipment);
    }

    private OwnedEquipment GetOwned(int id)
    {
        if (id < 0)
        {
            return null;
        }

        for (int i = 0; i < _equipments.Count; i++)
        {
            if (_equipments[i].Id == id)
            {
                return _equipments[i];
            }
        }
        return null;
    }

    #endregion

    #region Look

    /// <summary>
    /// Colours of the worn gear: [0] helmet, [1] left weapon, [2] right weapon, [3] armor,
    /// [4] accessory.
    /// </summary>
    public FileSelectionManager.ColorData[] EquipmentColor
    {
        get { return _equipmentColor; }
    }

    public FileSelectionManager.ColorData Skin
    {
        get { return _skin; }
        set { _skin = value; }
    }

    public FileSelectionManager.ColorData HairColor
    {
        get { return _hairColor; }
        set { _hairColor = value; }
    }

    /// <summary>
    /// Index in Database.HairStyles; -1 is bald.
    /// </summary>
    public int Hair
    {
        get { return _hair; }
        set { _hair = value; }
    }

    /// <summary>
    /// True when the skin picker uses the general palette instead of the skin palette.
    /// </summary>
    public bool SkinColorMode
    {
        get { return _skinColorMode; }
        set { _skinColorMode = value; }
    }

    #endregion

    #region Progress

    public int Gold
    {
        get { return _gold; }
        set { _gold = value; }
    }

    public int Gems
    {
        get { return _gems; }
        set { _gems = value; }
    }

    /// <summary>
    /// Running total of experience.
    /// </summary>
    public int Experience
    {
        get { return _experience; }
        set { _experience = value; }
    }

    /// <summary>
    /// Zero-based player level (0 is shown as 1).
    /// </summary>
    public int PlayerLevel
    {
        get { return _playerLevel; }
        set { _playerLevel = value; }
    }

    /// <summary>
    /// Total experience at which the current level starts.
    /// </summary>
    public int CurrentLevelExperience
    {
        get { return _levelProgress != null ? _levelProgress.GetLevelExperience(_playerLevel) : 0; }
    }

    /// <summary>
    /// Total experience at which the next level starts; -1 at the level cap.
    /// </summary>
    public int NextLevelExperience
    {
        get { return _levelProgress != null ? _levelProgress.GetLevelExperience(_playerLevel + 1) : -1; }
    }

    /// <summary>
    /// Highest unlocked level id.
    /// </summary>
    public int MapLevel
    {
        get { return _mapLevel; }
        set { _mapLevel = value; }
    }

    /// <summary>
    /// Zero-based endless level.
    /// </summary>
    public int InfiniteLevel
    {
        get { return _infiniteLevel; }
        set { _infiniteLevel = value; }
    }

    /// <summary>
    /// One entry per level id.
    /// </summary>
    public LevelData[] LevelsData
    {
        get { return _levelsData; }
    }

    public StatsUpgrade Upgrade
    {
        get { return _upgrade; }
        set { _upgrade = value; }
    }

    /// <summary>
    /// Stat boosts as fractions (0.1 is +10 %).
    /// </summary>
    public StatsUpgrade UpgradeBoostPercent
    {
        get { return _upgradeBoostPercent; }
    }

    public StatsUpgrade ExtraCapStats
    {
        get { return _extraCapStats; }
    }

    public GameManager.historyPhase HistoryPhase
    {
        get { return _historyPhase; }
        set { _historyPhase = value; }
    }

    #endregion

    #region Crystals

    // Database.Crystals holds the four crystals in this order: fire, ice, poison, light.

    public int fireCrystalAmount
    {
        get { return _fireCrystals; }
    }

    public int iceCrystalAmount
    {
        get { return _iceCrystals; }
    }

    public int poisonCrystalAmount
    {
        get { return _poisonCrystals; }
    }

    public int lightCrystalAmount
    {
        get { return _lightCrystals; }
    }

    /// <summary>
    /// Amount of that crystal; 0 for null or a crystal the database does not hold.
    /// </summary>
    public int GetCrystalAmount(Crystal crystal)
    {
        switch (CrystalIndex(crystal))
        {
            case 0:
                return _fireCrystals;
            case 1:
                return _iceCrystals;
            case 2:
                return _poisonCrystals;
            case 3:
                return _lightCrystals;
        }
        return 0;
    }

    public void ChangeCrystalAmount(Crystal crystal, int amount)
    {
        switch (CrystalIndex(crystal))
        {
            case 0:
                _fireCrystals += amount;
                break;
            case 1:
                _iceCrystals += amount;
                break;
            case 2:
                _poisonCrystals += amount;
                break;
            case 3:
                _lightCrystals += amount;
                break;
        }
    }

    /// <summary>
    /// The crystal put in that owned weapon, or null.
    /// </summary>
    public Crystal GetEquipmentCrystal(EquipmentData equipment)
    {
        OwnedEquipment owned = GetOwned(EquipmentId(equipment));
        if (owned == null || owned.Crystal <= 0 || !_database ||
            owned.Crystal > _database.Crystals.Length)
        {
            return null;
        }
        return _database.Crystals[owned.Crystal - 1];
    }

    public void SetCrystalEquipment(EquipmentData equipment, Crystal crystal)
    {
        SetCrystalEquipment(equipment, CrystalIndex(crystal) + 1);
    }

    /// <summary>
    /// Puts crystal id (index in Database.Crystals plus one) in an owned weapon; 0 removes it.
    /// </summary>
    public void SetCrystalEquipment(EquipmentData equipment, int crystalId)
    {
        OwnedEquipment owned = GetOwned(EquipmentId(equipment));
        if (owned != null)
        {
            owned.Crystal = crystalId;
        }
    }

    private int CrystalIndex(Crystal crystal)
    {
        if (!crystal || !_database)
        {
            return -1;
        }
        return Array.IndexOf(_database.Crystals, crystal);
    }

    #endregion

    #region Time stamps

    public DateTime LastRewardAd
    {
        get { return new DateTime(_lastRewardAd); }
        set { _lastRewardAd = value.Ticks; }
    }

    public DateTime LastDoubleRewardAd
    {
        get { return new DateTime(_lastDoubleRewardAd); }
    }

    public DateTime LastChestRewardAd
    {
        get { return new DateTime(_lastChestRewardAd); }
    }

    public DateTime LastOfferPurchase
    {
        get { return new DateTime(_lastOfferPurchase); }
        set { _lastOfferPurchase = value.Ticks; }
    }

    #endregion

    #region Duels

    public int Wins
    {
        get { return _wins; }
        set { _wins = value; }
    }

    public int Losses
    {
        get { return _losses; }
        set { _losses = value; }
    }

    public int Winstreak
    {
        get { return _winstreak; }
        set { _winstreak = value; }
    }

    public int BestWinstreak
    {
        get { return _bestWinstreak; }
        set { _bestWinstreak = value; }
    }

    public int MultiplayerXP
    {
        get { return _multiplayerXP; }
        set { _multiplayerXP = value; }
    }

    public bool MultiplayerGameInProgress
    {
        get { return _multiplayerGameInProgress; }
        set { _multiplayerGameInProgress = value; }
    }

    #endregion
}

/// <summary>
/// Saved result of one map level.
/// </summary>
[Serializable]
public class LevelData
{
    [SerializeField] private int _stars;

    /// <summary>
    /// Best star score reached on the level.
    /// </summary>
    public int Stars
    {
        get { return _stars; }
        set { _stars = value; }
    }
}
