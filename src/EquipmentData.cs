using UnityEngine;

/// <summary>
/// One piece of gear: who can wear it, its rank and slot type, its look, its stats at level 0 and
/// how they grow per level, an optional built-in crystal and the curses it passes on hit.
/// Not an attribute: [EquipmentData(...)] on fields is EquipmentDataAttribute.
/// </summary>
public class EquipmentData : ScriptableObject
{
    /// <summary>
    /// The slot the item goes in; Shield is the left hand, Weapon the right.
    /// </summary>
    public enum type
    {
        Helmet,
        Shield,
        Weapon,
        Armor,
        Accessory,
    }

    /// <summary>
    /// In this order: GameDatabase rank lists and chances are indexed by it.
    /// </summary>
    public enum rank
    {
        Standard,
        Rare,
        Epic,
        Mythic,
    }

    [SerializeField] private string _name;
    [SerializeField, SquaredImage(64)] private Sprite _icon;
    [SerializeField, BitMask(typeof(GameSetup.characterClass))] private GameSetup.characterClass _class;
    [SerializeField] private rank _rank;
    [SerializeField] private type _type;

    [Space]
    [Header("Visual")]
    [SerializeField, Tooltip("Model put in the slot when the item is equipped")] private GameObject _prefab;
    [SerializeField] private Color _defaultColor = Color.white;
    [SerializeField, Tooltip("Effect spawned where this weapon hits")] private GameObject _hitParticles;

    [Space]
    [Header("Stats")]
    [SerializeField, Tooltip("Stats at level 0")] private StatsUpgrade _upgrade;
    [SerializeField, Tooltip("Grow by Upgrade By Level instead of the game's equipment increment")]
    private bool _customUpgrade;
    [SerializeField, ConditionalDisplay("_customUpgrade")] private StatsUpgrade _upgradeByLevel;

    [Space]
    [SerializeField, Tooltip("Built-in crystal; such an item takes no other")] private Crystal _crystal;
    [SerializeField] private Curse[] _curses;

    #region Methods

    /// <summary>
    /// Stats at a level with the item's own increment: UpgradeByLevel when CustomUpgrade is set,
    /// else the game's EquipmentStatsIncrementByLevel.
    /// </summary>
    public StatsUpgrade GetStatsByLevel(int level)
    {
        StatsUpgrade incrementByLevel = GameSetup.Instance.EquipmentStatsIncrementByLevel;
        if (_customUpgrade)
        {
            incrementByLevel = _upgradeByLevel;
        }
        return GetStatsByLevel(level, incrementByLevel);
    }

    /// <summary>
    /// The base stats plus one increment per level, as a new object. Example: health 100 with an
    /// increment of 10 gives 130 at level 3; level 0 is the base.
    /// </summary>
    public StatsUpgrade GetStatsByLevel(int level, StatsUpgrade incrementByLevel)
    {
        return new StatsUpgrade(
            _upgrade.Health + incrementByLevel.Health * level,
            _upgrade.Damage + incrementByLevel.Damage * level,
            _upgrade.Armor + incrementByLevel.Armor * level,
            _upgrade.Critical + incrementByLevel.Critical * level,
            _upgrade.LifeSteal + incrementByLevel.LifeSteal * level,
            _upgrade.Cooldown + incrementByLevel.Cooldown * level);
    }

    /// <summary>
    /// Strength of the item at a level (GameSetup.GetStrengthByStats of GetStatsByLevel).
    /// </summary>
    public int GetStrenghtByLevel(int level, bool includePercentStats)
    {
        return GameSetup.Instance.GetStrengthByStats(GetStatsByLevel(level), includePercentStats);
    }

    #endregion

    #region Getters

    public string Name
    {
        get { return _name; }
    }

    public Sprite Icon
    {
        get { return _icon; }
    }

    public GameSetup.characterClass Class
    {
        get { return _class; }
    }

    public rank Rank
    {
        get { return _rank; }
    }

    public type Type
    {
        get { return _type; }
    }

    public GameObject Prefab
    {
        get { return _prefab; }
    }

    public Color DefaultColor
    {
        get { return _defaultColor; }
    }

    public GameObject HitParticles
    {
        get { return _hitParticles; }
    }

    public StatsUpgrade Upgrade
    {
        get { return _upgrade; }
    }

    public bool CustomUpgrade
    {
        get { return _customUpgrade; }
    }

    public StatsUpgrade UpgradeByLevel
    {
        get { return _upgradeByLevel; }
    }

    public Crystal Crystal
    {
        get { return _crystal; }
    }

    public Curse[] Curses
    {
        get { return _curses; }
    }

    #endregion
}
