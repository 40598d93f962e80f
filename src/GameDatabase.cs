using System;
using UnityEngine;

/// <summary>
/// The game's content lists: map levels, playable classes, endless-mode bosses, gear, gear rank
/// chances by strength, hairstyles, crystals, AI profiles, shop products and rank looks.
/// </summary>
public class GameDatabase : ScriptableObject
{
    /// <summary>
    /// The six stats a StatsUpgrade holds.
    /// </summary>
    public enum stat
    {
        Health,
        Damage,
        Armor,
        Critical,
        LifeSteal,
        Cooldown,
    }

    [SerializeField] private MapPointLevel[] _levels;
    [SerializeField] private CharacterClassSettings[] _classes;
    [SerializeField] private BossData[] _bosses;

    [Space]
    [Header("Equipment")]
    [SerializeField] private EquipmentData[] _equipments;
    [SerializeField, Tooltip("Rank chances by strength, used for generated gear")]
    private RangeEquimentSettings[] _rangeEquipments;
    [SerializeField, Tooltip("Icon and colour of each rank, in rank order")]
    private RankData[] _ranks;

    [Space]
    [SerializeField] private Hair[] _hairStyles;
    [SerializeField] private Crystal[] _crystals;
    [SerializeField] private AIInstructionsSetExtended[] _ais;
    [SerializeField] private IAPProduct[] _iapProducts;

    #region Methods

    /// <summary>
    /// The settings whose Class equals the given class, or null when no entry has it (None, for
    /// example).
    /// </summary>
    public CharacterClassSettings GetClassData(GameSetup.characterClass characterClass)
    {
        for (int i = 0; i < _classes.Length; i++)
        {
            if (_classes[i].Class == characterClass)
            {
                return _classes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A random hairstyle, or null (bald) when there are none.
    /// </summary>
    public Hair GetRandomHair()
    {
        if (_hairStyles.Length == 0)
        {
            return null;
        }
        return _hairStyles[UnityEngine.Random.Range(0, _hairStyles.Length)];
    }

    /// <summary>
    /// The look of a rank; _ranks follows the order of EquipmentData.rank.
    /// </summary>
    public RankData GetRankData(EquipmentData.rank rank)
    {
        return _ranks[(int)rank];
    }

    #endregion

    #region Getters

    public MapPointLevel[] Levels
    {
        get { return _levels; }
    }

    public CharacterClassSettings[] Classes
    {
        get { return _classes; }
    }

    public BossData[] Bosses
    {
        get { return _bosses; }
    }

    public EquipmentData[] Equipments
    {
        get { return _equipments; }
    }

    public RangeEquimentSettings[] RangeEquipments
    {
        get { return _rangeEquipments; }
    }

    public Hair[] HairStyles
    {
        get { return _hairStyles; }
    }

    public Crystal[] Crystals
    {
        get { return _crystals; }
    }

    public AIInstructionsSetExtended[] AIs
    {
        get { return _ais; }
    }

    public IAPProduct[] IapProducts
    {
        get { return _iapProducts; }
    }

    #endregion

    #region Types

    /// <summary>
    /// A playable class: its fighter, card texts and icons, menu animation and gear sets.
    /// </summary>
    [Serializable]
    public class CharacterClassSettings
    {
        [SerializeField] private GameSetup.characterClass _class;
        [SerializeField] private CharacterInfo _characterInfo;
        [SerializeField] private string _name;
        [SerializeField, TextArea] private string _passiveDescription;

        [Space]
        [SerializeField, TextArea] private string _skill1Description;
        [SerializeField] private Sprite _skill1Icon;
        [SerializeField, TextArea] private string _skill2Description;
        [SerializeField] private Sprite _skill2Icon;
        [SerializeField, TextArea] private string _ultraDescription;
        [SerializeField] private Sprite _ultraIcon;
        [SerializeField, Tooltip("Ultra icon shown against the hopeless boss")] private Sprite _ultraBossIcon;

        [Space]
        [SerializeField, Tooltip("Animation of the class preview in menus")] private RuntimeAnimatorController _animation;
        [SerializeField] private EquipmentSet _tutorialEquipment;
        [SerializeField] private EquipmentSet _defaultEquipment;

        public GameSetup.characterClass Class
        {
            get { return _class; }
        }

        public CharacterInfo CharacterInfo
        {
            get { return _characterInfo; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string PassiveDescription
        {
            get { return _passiveDescription; }
        }

        public string Skill1Description
        {
            get { return _skill1Description; }
        }

        public Sprite Skill1Icon
        {
            get { return _skill1Icon; }
        }

        public string Skill2Description
        {
            get { return _skill2Description; }
        }

        public Sprite Skill2Icon
        {
            get { return _skill2Icon; }
        }

        public string UltraDescription
        {
            get { return _ultraDescription; }
        }

        public Sprite UltraIcon
        {
            get { return _ultraIcon; }
        }

        public Sprite UltraBossIcon
        {
            get { return _ultraBossIcon; }
        }

        public RuntimeAnimatorController Animation
        {
            get { return _animation; }
        }

        public EquipmentSet TutorialEquipment
        {
            get { return _tutorialEquipment; }
        }

        public EquipmentSet DefaultEquipment
        {
            get { return _defaultEquipment; }
        }
    }

    /// <summary>
    /// An endless-mode boss: its own character, AI level and engine, and whether it skips full
    /// weight physics.
    /// </summary>
    [Serializable]
    public class BossData
    {
        [SerializeField] private CharacterInfo _character;
        [SerializeField, UFEAI] private int _ai;
        [SerializeField] private AIEngine _aiEngine = AIEngine.BananaAI;
        [SerializeField] private bool _noWeight;

        public CharacterInfo Character
        {
            get { return _character; }
        }

        public int Ai
        {
            get { return _ai; }
        }

        public AIEngine AiEngine
        {
            get { return _aiEngine; }
        }

        public bool NoWeight
        {
            get { return _noWeight; }
        }
    }

    /// <summary>
    /// A strength band and the weight of each rank in it (RankChances follows EquipmentData.rank:
    /// Standard, Rare, Epic, Mythic).
    /// </summary>
    [Serializable]
    public class RangeEquimentSettings
    {
        [SerializeField] private int _minStrengthPoints;
        [SerializeField] private int _maxStrengthPoints;
        [SerializeField] private float[] _rankChances;

        public int MinStrengthPoints
        {
            get { return _minStrengthPoints; }
        }

        public int MaxStrengthPoints
        {
            get { return _maxStrengthPoints; }
        }

        public float[] RankChances
        {
            get { return _rankChances; }
        }
    }

    /// <summary>
    /// The icon and text colour of one equipment rank.
    /// </summary>
    [Serializable]
    public class RankData
    {
        [SerializeField] private Sprite _icon;
        [SerializeField] private Color _color = Color.white;

        public Sprite Icon
        {
            get { return _icon; }
        }

        public Color Color
        {
            get { return _color; }
        }
    }

    /// <summary>
    /// A shop product: its store id, its shop texts, whether it can be the daily offer, and the
    /// currency a completed purchase grants.
    /// </summary>
    [Serializable]
    public class IAPProduct
    {
        [SerializeField] private string _id;
        [SerializeField, TextArea] private string _description;
        [SerializeField] private Sprite _icon;
        [SerializeField] private bool _isOffer;
        [SerializeField] private GameSetup.Price[] _rewards;

        public string Id
        {
            get { return _id; }
        }

        public string Description
        {
            get { return _description; }
        }

        public Sprite Icon
        {
            get { return _icon; }
        }

        public bool IsOffer
        {
            get { return _isOffer; }
        }

        public GameSetup.Price[] Rewards
        {
            get { return _rewards; }
        }
    }

    #endregion
}
