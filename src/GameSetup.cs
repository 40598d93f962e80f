/*
 * Holds the game's tuning data as one serialized asset and turns some of it into random enemy
 * stats, random equipment, star scores, palette colors and screen resolutions. GenerateStats
 * splits a strength budget into health, damage and armor, and GetStrengthByStats multiplies stats
 * back into a strength figure; both use the per-unit costs in StatPoints. GenerateEquipment rolls
 * a rank for each slot with RandomRank and then picks a matching item with GetEquipment, both
 * reading the GameDatabase. SetResolution keeps the first screen resolution it sees in static
 * fields and scales every later option from that one value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Serialization;

public class GameSetup : ScriptableObject
{
    /// <summary>
    /// Static, so it is shared by every GameSetup instance. It is filled only by the first
    /// SetResolution call and is the default Resolution value before that.
    /// </summary>
    private static Resolution _originalResolution;
    private static bool _resolutionSet;

    /// <summary>
    /// Values are distinct powers of two, so GetEquipment can test them as bits: an item whose
    /// Class is Sword|Archer (9) matches a request for Archer (8). A request for None (0) matches
    /// every item, because x &amp; 0 is always 0.
    /// </summary>
    public enum characterClass
    {
        None = 0,
        Sword = 1,
        Dagger = 2,
        SwordAndShield = 4,
        Archer = 8,
        Mage = 16,
        Fighter = 32,
        male = 64,
    }

    /// <summary>
    /// Unity builds serialized instances itself; the constructor is for prices made in code.
    /// </summary>
    [System.Serializable]
    public class Price
    {
        [SerializeField] private currency _currency;
        [SerializeField] private int _cost;

        public Price(currency currency, int cost)
        {
            _currency = currency;
            _cost = cost;
        }

        /// <summary>
        /// Changes this object in place. Getters such as UpgradeRange.Price and VideoRewardAmount
        /// hand out the serialized instance itself, so adding to one of those changes the asset's
        /// entry for every later reader.
        /// </summary>
        public void AddPrice(int amount)
        {
            _cost += amount;
        }

        public currency Currency
        {
            get { return _currency; }
        }

        public int Cost
        {
            get { return _cost; }
        }
    }

    /// <summary>
    /// One step of the item price table. GetItemPrice takes the first step whose Level is above the
    /// item level, so the steps must be sorted by Level, ascending.
    /// </summary>
    [System.Serializable]
    public class UpgradeRange
    {
        [SerializeField] private int _level;
        [SerializeField] private Price _price;

        public int Level
        {
            get { return _level; }
        }

        public Price Price
        {
            get { return _price; }
        }
    }

    [System.Serializable]
    public class AILevel
    {
        [SerializeField] private int _level;
        [SerializeField, UFEAI]private int _ai;

        public int Level
        {
            get { return _level; }
        }

        public int Ai
        {
            get { return _ai; }
        }
    }

    /// <summary>
    /// One star tier. MinHealth is matched against remaining health in GetStarScoreByHealth, and
    /// that method writes Stars as the tier's array index.
    /// </summary>
    [System.Serializable]
    public class StarScore
    {
        [SerializeField, Range(0, 1)] private float _minHealth;
        [SerializeField] private int _extraExperience;

        [SerializeField]
        private int _extraGold;
        [SerializeField]
        private int _extraGems;

        /// <summary>
        /// Private and without SerializeField, so Unity does not save it; it holds only what
        /// GetStarScoreByHealth last wrote.
        /// </summary>
        private int _stars;

        public float MinHealth
        {
            get { return _minHealth; }
        }

        public int ExtraExperience
        {
            get { return _extraExperience; }
        }

        public int Stars
        {
            get { return _stars; }
            set { _stars = value; }
        }

        public int ExtraGold
        {
            get { return _extraGold; }
            set { _extraGold = value; }
        }

        public int ExtraGems
        {
            get { return _extraGems; }
            set { _extraGems = value; }
        }
    }

    /// <summary>
    /// Strength cost of one unit of each stat. GenerateStats divides allotted strength by these
    /// values, and GetStrengthByStats multiplies stats by them, so the two roughly undo each other.
    /// </summary>
    [System.Serializable]
    public class StatPoint
    {
        [SerializeField] private int _health;
        [SerializeField] private int _damage;
        [SerializeField] private int _armor;
        [SerializeField] private int _cooldown;
        [SerializeField] private int _critical;
        [SerializeField] private int _lifesteal;

        public int Health
        {
            get { return _health; }
        }

        public int Damage
        {
            get { return _damage; }
        }

        public int Armor
        {
            get { return _armor; }
        }

        public int Cooldown
        {
            get { return _cooldown; }
        }

        public int Critical
        {
            get { return _critical; }
        }

        public int Lifesteal
        {
            get { return _lifesteal; }
        }
    }

    [System.Serializable]
    public class BoostOption
    {
        [SerializeField] private float _boostAmount;
        [SerializeField] private Price _price;

        public float BoostAmount
        {
            get { return _boostAmount; }
        }

        public Price Price
        {
            get { return _price; }
        }
    }

    /// <summary>
    /// Multiplier scales the original screen size in SetResolution: 0.5 on 1920x1080 gives 960x540.
    /// </summary>
    [System.Serializable]
    public class ResolutionOption
    {
        [SerializeField] string _name;
        [SerializeField] private float _multiplier;

        public string Name
        {
            get { return _name; }
        }

        public float Multiplier
        {
            get { return _multiplier; }
        }
    }

    [Serializable]
    public class Sound
    {
        [SerializeField] private string _name;
        [SerializeField] private AudioClip _audio;

        public string Name
        {
            get { return _name; }
        }

        public AudioClip Audio
        {
            get { return _audio; }
        }
    }

    /// <summary>
    /// Stores only an index into the Sounds array of the GameSetup held by GameManager, not a clip.
    /// </summary>
    [Serializable]
    public class AudioAsset
    {
        [SerializeField] private int _audioId;

        public AudioClip Clip
        {
            get
            {
                // Unity's object truth test, so this is also false for a destroyed GameManager;
                // the clip is then null.
                if (!GameManager.Instance)
                    return null;
                // An _audioId outside the Sounds array throws IndexOutOfRangeException here.
                return GameManager.Instance.GameSetup.Sounds[_audioId].Audio;
            }
        }

        /// <summary>
        /// The clip is looked up again on each call, so changes to the Sounds array take effect at
        /// once.
        /// </summary>
        public void Play()
        {
            UFE.PlaySound(Clip);
        }
    }

    public enum currency
    {
        Gold,
        Gem,
    }

    public enum rewardByMode
    {
        Constant,
        Multiply,
    }
    
    /// <summary>
    /// Singleton Object
    /// </summary>
    public static GameSetup Instance
    {
        // Not cached: each access goes through GameManager.Instance, and unlike AudioAsset.Clip
        // there is no null check.
        get { return GameManager.Instance.GameSetup; }
    }

    /// <summary>
    /// Zero width and height until SetResolution has run once.
    /// </summary>
    public static Resolution OriginalResolution
    {
        get { return _originalResolution; }
    }

    #region Database

    [SerializeField] private FloatingText _damageText;
    [SerializeField] private MapPoint _mapPointPrefab;
    [SerializeField] private Material _lockedLevelMaterial;
    [SerializeField] private StageLink _stageLinkPrefab;
    [SerializeField] private GameObject _koBackground;
    [SerializeField] private HitData _deathHit;
    [SerializeField] private LevelUnlocker _levelUnlocker;

    [Space]
    [Header("Levels Settings")]
    [SerializeField] private MapPointLevel _tutorialLevel;
    [SerializeField] private MapPointLevel _hopelessBoss;

    [Space]
    [SerializeField] private int _baseGoldByLevel;
    [SerializeField] private int _goldByLevel;
    [SerializeField] private rewardByMode _goldByLevelMode;
    [SerializeField] private int _experienceByLevel;
    [SerializeField] private int _baseGemsByLevel;
    [SerializeField] private int _gemsByLevel;
    [SerializeField] private rewardByMode _gemsByLevelMode;

    [Space]
    [SerializeField] private int _baseGoldByBoss;
    [SerializeField] private int _goldByBoss;
    [SerializeField] private rewardByMode _goldByBossMode;
    [SerializeField] private int _experienceByBoss;
    [SerializeField] private int _baseGemsByBoss;
    [SerializeField] private int _gemsByBoss;
    [SerializeField] private rewardByMode _gemsByBossMode;

    [Space]
    [SerializeField] private int _baseGoldByInfinite;
    [SerializeField] private int _goldByInfinite;
    [SerializeField] private rewardByMode _goldByInfiniteMode;
    [SerializeField] private int _experienceByInfinite;
    [SerializeField] private int _baseGemsByInfinite;
    [SerializeField] private int _gemsByInfinite;
    [SerializeField] private rewardByMode _gemsByInfiniteMode;

    [Space]
    [SerializeField] private int _levelUpRewardDivider;
    [SerializeField] private int _goldByLevelUp;
    [SerializeField] private int _gemsByLevelUp;

    [Space]
    [SerializeField] private int _skillPointsDivider;
    [SerializeField] private int _skillPointsMultiplier;

    [Space]
    [SerializeField, Range(0f, 1f)] private float _percentGoldByRepeat;
    [SerializeField, Range(0f, 1f)] private float _percentGemsByRepeat;
    /// <summary>
    /// Must hold at least one entry, sorted by MinHealth, ascending; GetStarScoreByHealth reads
    /// index 0 without checking.
    /// </summary>
    [SerializeField] private StarScore[] _starsScore;
    [SerializeField] private AILevel[] _classesAiPoints;

    /// <summary>
    /// The per-unit costs below are divisors in GenerateStats, so a zero Health, Damage or Armor
    /// cost throws DivideByZeroException there.
    /// </summary>
    [Header("Stat Points")]
    [SerializeField] private StatPoint _statPoints;

    [Space]
    [Header("Infinite Mode")]
    [SerializeField] private int _infiniteBasePoints;
    [SerializeField] private int _infiniteGrowth;
    [SerializeField, Range(1f, 5f)] private float _infiniteBossGrowthMultiplier;
    /// <summary>
    /// Each range gives the random weight of one stat in GenerateStats. Only relative sizes matter,
    /// since each weight is divided by the sum of all six.
    /// </summary>
    [SerializeField, MinMaxRangeAttribute(0f, 1f)] private MinMaxRange _healthPointsRange;
    [SerializeField, MinMaxRangeAttribute(0f, 1f)] private MinMaxRange _damagePointsRange;
    [SerializeField, MinMaxRangeAttribute(0f, 1f)] private MinMaxRange _armorPointsRange;
    [SerializeField, MinMaxRangeAttribute(0f, 1f)] private MinMaxRange _criticalPointsRange;
    [SerializeField, MinMaxRangeAttribute(0f, 1f)] private MinMaxRange _lifestealPointsRange;
    [SerializeField, MinMaxRangeAttribute(0f, 1f)] private MinMaxRange _cooldownPointsRange;

    [Header("Player stats")]
    [SerializeField, Tooltip("Player stast on level 1")] private StatsUpgrade _startPlayerStats;
    [SerializeField] private LevelProgress _playerLevelProgress;
    [SerializeField] private StatsUpgrade _equipmentStatsIncrementByLevel;

    [Space]
    [SerializeField] private FileSelectionManager.ColorData _defaultSkinColor;
    [SerializeField] private FileSelectionManager.ColorData _defaultEquipmentColor;
    [SerializeField] private FileSelectionManager.ColorData _defaultHairColor;
    [SerializeField] private ColorBlocksBuilder.ColorGroup[] _colorPickerColors;
    [SerializeField] private ColorBlocksBuilder.ColorGroup[] _colorPickerSkinColors;
    [SerializeField] private StatsUpgrade _statsCap;

    [Space]
    [Header("Inventory")]
    [SerializeField, MinMaxRangeAttribute(0f, 360f)] private float _initialPreviewCharacterRotation;
    /// <summary>
    /// Read in order by GetItemPrice; keep it sorted by Level, ascending.
    /// </summary>
    [SerializeField] private UpgradeRange[] _itemUpgrades;

    [Space]
    [Header("IAP & Ads")]
    [SerializeField] private IAPButton _iapTemplate;
    [SerializeField, Tooltip("Display an ad after every x battles")] private int _adsFrequency;
    [SerializeField] private float _videoRewardCooldown;
    [SerializeField] private float _videoDoubleRewardCooldown;
    [SerializeField] private float _chestRewardCooldown;
    [SerializeField] private Price _videoRewardAmount;
    [SerializeField] private int _specialOfferSeed;
    [SerializeField] private int _displayOfferFrequency;

    [Space]
    [Header("Boost Options")]
    [SerializeField] private BoostOption[] _boostOptions;
    [SerializeField] private string[] _tips;

    [Space]
    [Header("Default Settings")]
    [SerializeField, Range(0f, 1f)] private float _defaultSfxVolume;
    [SerializeField, Range(0f, 1f)] private float _defaultMusicVolume;
    [SerializeField] private ResolutionOption[] _resolutions;

    /// <summary>
    /// FormerlySerializedAs lets assets saved with a field named _sounds still load into
    /// _soundsDatabase. AudioAsset ids index this array, so reordering it changes which clip every
    /// AudioAsset plays.
    /// </summary>
    [Space]
    [Header("Audio")]
    [SerializeField, FormerlySerializedAs("_sounds")] private Sound[] _soundsDatabase;

    /// <summary>
    /// Each AudioAsset below resolves its clip through the Sounds array when played.
    /// </summary>
    [Header("Sounds")]
    [SerializeField] private AudioAsset _chestFall;
    [SerializeField] private AudioAsset _chestOpen;

    [Header("Announcer")]
    [SerializeField] private AudioAsset _announcerFightStart;
    [SerializeField] private AudioAsset _announcerVictory;
    [SerializeField] private AudioAsset _announcerLose;
    [SerializeField] private AudioAsset _announcerKO;
    [SerializeField] private AudioAsset _announcerPerfect;
    [SerializeField] private AudioAsset _starSound;

    [Space]
    [Header("Comic")]
    [SerializeField] private ComicStripData _hopelessBossComic;
    [SerializeField] private ComicStripData _gameBeatenComic;

    [Space]
    [Header("Debug")]
    [SerializeField, EquipmentDataAttribute(EquipmentData.type.Helmet)] private EquipmentData _debugHelmet;
    [SerializeField, EquipmentDataAttribute(EquipmentData.type.Weapon)] private EquipmentData _debugLeftWeapon;
    [SerializeField, EquipmentDataAttribute(EquipmentData.type.Weapon)] private EquipmentData _debugRightWeapon;
    [SerializeField] private CharacterInfo _debugPlayerCharacter;
    [SerializeField] private BananaAIData _debugP1AI;
    [SerializeField] private BananaAIData _debugP2AI;

    [Space]
    [SerializeField] private bool _player1CPU;
    [SerializeField] private bool _player2CPU;
    [SerializeField] private bool _trainingMode;

    [Space]
    [SerializeField] private GameDatabase _database;

    /// <summary>
    /// Field initializers give the value only for new assets; an existing asset keeps its saved
    /// value.
    /// </summary>
    [Space]
    [Header("Messages")]
    [SerializeField] private string _exitGamePrompt = "Are you sure you want to exit the game?";

    [Space]
    [Header ("Tips")]
    [SerializeField] private int _tipLoses = 2;
    #endregion

    #region Methods

    /// <summary>
    /// Returns the Price of the first UpgradeRange whose Level is strictly above level. With steps
    /// at 5, 10 and 20, level 4 gets the first price, level 5 the second, and level 20 or more gets
    /// null. The item argument plays no part in the lookup.
    /// </summary>
    public Price GetItemPrice(EquipmentData item, int level)
    {
        Price price = null;
        for (int i = 0; i < _itemUpgrades.Length; i++)
        {
            UpgradeRange upgradeRange = _itemUpgrades[i];
            // Strict comparison: a level equal to a step's Level falls through to the next step.
            if (level < upgradeRange.Level)
            {
                price = upgradeRange.Price;
                break;
            }
        }
        // Null when the table is empty or level is at or above every step; callers get no price in
        // that case.
        return price;
    }

    /// <summary>
    /// Rolls one random weight per stat, splits strength by weight, and converts each share into
    /// stat units by dividing by the StatPoint cost. Critical, lifesteal and cooldown weights
    /// enlarge the sum but receive no points, so their share of strength is dropped;
    /// ignorePercentStats zeroes those weights and all strength goes to health, damage and armor.
    /// healthArmorMultiplier scales only the health and armor ranges, tilting the split toward or
    /// away from them.
    /// </summary>
    public StatsUpgrade GenerateStats(int strength, float healthArmorMultiplier = 1, bool ignorePercentStats = false)
    {
     
        StatPoint statPoints = StatPoints;

        int availablePoints = strength;
        int health = 0;
        int damage = 0;
        int armor = 0;
        MinMaxRange zero = new MinMaxRange(0, 0);

        //Generate a random and base size ratio for each stat, 
        //the final ratio will be the combination of all stats
        MinMaxRange ratioRange = HealthPointsRange;
        // UnityEngine.Random.Range with floats includes both ends, so equal Min and Max give a
        // fixed weight.
        float healthRatio = UnityEngine.Random.Range(ratioRange.Min * healthArmorMultiplier, ratioRange.Max * healthArmorMultiplier);

        ratioRange = DamagePointsRange;
        float damageRatio = UnityEngine.Random.Range(ratioRange.Min , ratioRange.Max );

        ratioRange = ArmorPointsRange;
        float armorRatio = UnityEngine.Random.Range(ratioRange.Min * healthArmorMultiplier, ratioRange.Max * healthArmorMultiplier);

        // The (0,0) range makes Random.Range return 0, so the stat adds nothing to the sum.
        ratioRange = ignorePercentStats ? zero : CriticalPointsRange;
        float criticalRatio = UnityEngine.Random.Range(ratioRange.Min, ratioRange.Max);

        ratioRange = ignorePercentStats ? zero : LifestealPointsRange;
        float lifestealRatio = UnityEngine.Random.Range(ratioRange.Min, ratioRange.Max);

        ratioRange = ignorePercentStats ? zero : CooldownPointsRange;
        float cooldownRatio = UnityEngine.Random.Range(ratioRange.Min, ratioRange.Max);

        //Calculate the final ratio.
        float finalRatio = healthRatio + damageRatio + armorRatio + criticalRatio + lifestealRatio + cooldownRatio;

        //Split the available points between health, damage and armor by their relative ratio.
        health = (int)(availablePoints * ( healthRatio / finalRatio));
        // Each share is truncated to int separately, so the three shares can add up to less than
        // the strength budget. With strength 100 and weights health 0.5, damage 0.3, armor 0.2 and
        // the rest 0, the shares are 50, 30 and 20.
        damage = (int)(availablePoints * (damageRatio / finalRatio));
        armor = (int)(availablePoints * (armorRatio / finalRatio));

        // Both operands are int, so this is integer division: 50 / 3 gives 16, stored as 16.0f.
        float healthPointsCost = health / statPoints.Health;
        float damagePointsCost = damage / statPoints.Damage;
        float armorPointsCost = armor / statPoints.Armor;

        float criticalPointsCost = 0;
        float lifestealPointsCost = 0;
        float cooldownPointsCost = 0;

        // Health is truncated to int and then rounded to tens; damage and armor are only
        // truncated. With 50 health points at a cost of 2, 25 becomes 20, because RoundToTens
        // rounds 2.5 to the even 2. The three percent stats always come back as 0.
        return new StatsUpgrade((float)RoundToTens((decimal)(int)healthPointsCost), (int)damagePointsCost, (int)armorPointsCost, criticalPointsCost, lifestealPointsCost, cooldownPointsCost);
    }

    /// <summary>
    /// Each slot draws its own rank from RandomRank, so one set can mix ranks. Helmet and accessory
    /// may be skipped by chance; the shield, weapon and armor slots are always looked up. Any slot
    /// is null when GetEquipment finds no item of that class, rank and type.
    /// </summary>
    public void GenerateEquipment(int strength, characterClass characterClass, out EquipmentData helmet, out EquipmentData left, out EquipmentData right, out EquipmentData armor, out EquipmentData accessory)
    {
        bool hasHelmet = false;
        bool hasAccesory = false;

        // Greater than 0.25 on a 0 to 1 roll: roughly a 75 percent chance of a helmet. The
        // accessory roll below is roughly 50 percent.
        if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.25f)
            hasHelmet = true;

        if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
            hasAccesory = true;

        //helmet
        helmet = null;
        if (hasHelmet)
            helmet = GetEquipment(characterClass, RandomRank(strength), EquipmentData.type.Helmet);

        //shield
        left =  GetEquipment(characterClass, RandomRank(strength), EquipmentData.type.Shield);

        //weapon
        right = GetEquipment(characterClass, RandomRank(strength),EquipmentData.type.Weapon);

        //armor
        armor = GetEquipment(characterClass, RandomRank(strength), EquipmentData.type.Armor); 

        // Out parameters must be assigned on every path, hence the explicit null before the
        // optional roll.
        accessory = null;

        if (hasAccesory)
            accessory = GetEquipment(characterClass, RandomRank(strength), EquipmentData.type.Accessory);
    }

    /// <summary>
    /// Finds the strength band in Database.RangeEquipments and picks a rank from its RankChances
    /// weights. Returns Standard when no band matches, which happens for strength below the first
    /// band's minimum or inside a gap between bands.
    /// </summary>
    private EquipmentData.rank RandomRank(int strength)
    {
        EquipmentData.rank rank = EquipmentData.rank.Standard;

        for (int i = 0; i < Database.RangeEquipments.Length; i++)
        {
            GameDatabase.RangeEquimentSettings range = Database.RangeEquipments[i];

            // The second clause leaves the last band open at the top: any strength at or above its
            // minimum matches, even past MaxStrengthPoints. Bands are scanned in order, so the
            // first matching band wins where bands overlap.
            if ((strength >= range.MinStrengthPoints && strength <= range.MaxStrengthPoints) ||  (strength >= range.MinStrengthPoints && i == Database.RangeEquipments.Length - 1))
            {
                float[] sumRanges = new float [range.RankChances.Length];
                float sum = 0;

                //create a chain of sums
                for (int j = 0; j < sumRanges.Length; j++)
                {
                    // Running totals: chances 60, 30 and 10 become 60, 90 and 100.
                    sumRanges[j] = sum + range.RankChances[j];
                    sum = sumRanges[j];
                }

                // A roll between 0 and the total, both ends included. A roll of 75 with totals 60,
                // 90 and 100 stops at index 1.
                float value = UnityEngine.Random.Range(0f, sumRanges[sumRanges.Length - 1]);
                for (int j = 0; j < sumRanges.Length; j++)
                {
                    if(value <= sumRanges[j])
                    {
                        // The index is cast straight to the enum, so RankChances must list ranks
                        // in the declared order of EquipmentData.rank. A rank with chance 0 shares
                        // its total with the one before it, and the earlier index wins ties.
                        return (EquipmentData.rank) j;
                    }
                }

                break;
            }
        }
        
        // Reached only when no band matched; a matching band always returns inside the loop,
        // because the roll can never exceed the last total.
        return rank;
    }
    
    /// <summary>
    /// Collects every database item that fits class, rank and type, then returns one at random, or
    /// null when none fits.
    /// </summary>
    private EquipmentData GetEquipment(characterClass characterClass, EquipmentData.rank rank, EquipmentData.type type)
    {
        EquipmentData equipmentData = null;

        List<EquipmentData> availableEquipments = new List<EquipmentData>();

        for (int i = 0; i < Database.Equipments.Length; i++)
        {
            EquipmentData equipment = Database.Equipments[i];
            // All bits of the requested class must be set in the item's Class, so items marked for
            // several classes serve each of them.
            if ((equipment.Class & characterClass) == characterClass && rank == equipment.Rank && type == equipment.Type)
            {
                availableEquipments.Add(equipment);
            }
        }

        if (availableEquipments.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so every index from 0 to Count
            // minus 1 can come up.
            equipmentData = availableEquipments[UnityEngine.Random.Range(0, availableEquipments.Count)];
        }

        return equipmentData;
    }

    /// <summary>
    /// Multiplies each stat by its StatPoint cost and adds the results. Each product is truncated
    /// to int on its own, so fractional stats lose their fraction one by one. Percent stats count
    /// only when includePercentStats is true, and are scaled by 100 as well as by their cost.
    /// </summary>
    public int GetStrengthByStats(StatsUpgrade stats, bool includePercentStats=false)
    {
        StatPoint statPoints = StatPoints;

        int healthPower = (int)(stats.Health * statPoints.Health);
        int damagePower = (int)(stats.Damage * statPoints.Damage);
        int armorPower = (int)(stats.Armor * statPoints.Armor);

        int criticalPower = 0;
        int lifestealPower = 0;
        int cooldownPower = 0;

        if (includePercentStats)
        {
            // A Critical of 0.05 at a cost of 4 gives (int)(0.05 * 4 * 100) = 20 strength.
            criticalPower = (int)(stats.Critical * statPoints.Critical * 100);
            lifestealPower = (int)(stats.LifeSteal * statPoints.Lifesteal * 100);
            cooldownPower = (int)(stats.Cooldown * statPoints.Cooldown * 100);
        }

        return healthPower + damagePower + armorPower + criticalPower + lifestealPower + cooldownPower;
    }

    /// <summary>
    /// Rounds to the nearest multiple of ten. decimal Math.Round sends halves to the even
    /// neighbour: 147 gives 150, 145 gives 140 and 155 gives 160. Floor then has nothing left to
    /// remove.
    /// </summary>
    private decimal RoundToTens(decimal D)
    {
        return 10m * System.Math.Floor(System.Math.Round(D / 10m));
    }

    /// <summary>
    /// Returns the highest tier whose MinHealth is at or below health. With MinHealth values 0, 0.5
    /// and 0.9 and health 0.6, index 0 and 1 pass, index 2 stops the loop, and the entry at index 1
    /// comes back with Stars set to 1.
    /// </summary>
    public StarScore GetStarScoreByHealth(float health)
    {
        // An empty _starsScore array throws IndexOutOfRangeException here.
        StarScore starScore = _starsScore[0];

        for (int i = 0; i < _starsScore.Length; i++)
        {
            StarScore score = _starsScore[i];
            // Stops at the first entry whose MinHealth is above health, so entries must be
            // sorted by MinHealth, ascending. If health is below the first entry, that entry
            // comes back with its Stars left unset: 0 on a fresh object, or the last value
            // written. Stars is written onto the shared serialized entry itself, so every returned
            // object is the same instance as the one in the array.
            if (score.MinHealth > health)
                break;
            starScore = score;
            starScore.Stars = i;
        }
        return starScore;
    }

    //Gets the color corresponding to the color picker index produced by color picker blocks.
    public Color GetSkinColor(int index)
    {
        // Walks groups in order and counts their blocks, so a flat index lands on block j of one
        // group. With groups of 4 and 3 blocks, index 5 is group 1, block 1, evaluated at 1/3.
        // Negative or too large indexes fall through and return white.
        Color color = Color.white;
        int ranges = 0;
        for (int i = 0; i < _colorPickerSkinColors.Length; i++)
        {
            ColorBlocksBuilder.ColorGroup group = _colorPickerSkinColors[i];
            for (int j = 0; j < group.Blocks; j++)
            {
                if(ranges == index)
                {
                    // j runs from 0 to Blocks minus 1, so the gradient is sampled from 0 up to but
                    // never at 1. This matches ColorPickerSkinList, so an index into that array
                    // gives the same color.
                    float time = (float)j / (float)group.Blocks; //float to get the color lerp value.
                    return group.ColorsRange.Evaluate(time);
                }
                ranges++;
            }
        }
        return color;
    }

    /// <summary>
    /// Picks, about half the time each, a palette color from the skin groups or a fully random HSV
    /// color.
    /// </summary>
    public Color GetRandomSkinColor()
    {
        Color color= Color.white;

        if (UnityEngine.Random.Range(0f, 1.0f) > 0.5f)
        {
            // The upper bound is the group count times the first group's Blocks; it equals the
            // real number of palette entries only when all groups have the same Blocks count.
            // Indexes past the real count come back white from GetSkinColor, and an empty group
            // array throws at index 0.
            int randomIndex = UnityEngine.Random.Range(0, _colorPickerSkinColors.Length * _colorPickerSkinColors[0].Blocks); //the rgb lenght * blocks lenght should math the GetColorPickerColorCount() of SkinChanger
            color = GetSkinColor(randomIndex);
        }
        else
            color = UnityEngine.Random.ColorHSV();

        return color;
    }

    /// <summary>
    /// Scales the first resolution seen, not the current one, so options never compound: choosing
    /// 0.5 twice still gives half the original size. Always asks for fullscreen.
    /// </summary>
    public void SetResolution(int option)
    {
        // The static flag means the capture happens once per run, whichever GameSetup instance
        // makes the first call.
        if (!_resolutionSet)
        {
            _resolutionSet = true;
            _originalResolution = Screen.currentResolution;
        }

        // An option outside the Resolutions array throws before any screen change is made.
        ResolutionOption resolution = Resolutions[option];

        Resolution newResolution = _originalResolution;
        newResolution.width = (int)(_originalResolution.width * resolution.Multiplier);
        newResolution.height = (int)(_originalResolution.height * resolution.Multiplier);

        // Width and height were truncated to int, so 0.75 on 1366 wide gives 1024, not 1024.5.
        Screen.SetResolution(newResolution.width, newResolution.height, true);
    }
    #endregion

    #region Getters and Setters

    //Gameplay
    public FloatingText DamageText
    {
        get { return _damageText; }
    }

    public EquipmentData DebugHelmet
    {
        get { return _debugHelmet; }
    }

    public EquipmentData DebugLeftWeapon
    {
        get { return _debugLeftWeapon; }
    }

    public StatsUpgrade StartPlayerUpgrade
    {
        get { return _startPlayerStats; }
    }

    public LevelProgress PlayerLevelProgress
    {
        get { return _playerLevelProgress; }
    }

    public EquipmentData DebugRightWeapon
    {
        get { return _debugRightWeapon; }
    }

    //Campaign
    public MapPoint MapPointPrefab
    {
        get { return _mapPointPrefab; }
    }

    public GameDatabase Database
    {
        get { return _database; }
    }

    public StageLink StageLinkPrefab
    {
        get { return _stageLinkPrefab; }
    }

    /// <summary>
    /// The setter writes into the asset itself, so every code path reading this GameSetup sees the
    /// new value.
    /// </summary>
    public bool Player1CPU
    {
        get { return _player1CPU; }
        set { _player1CPU = value; }
    }

    public bool Player2CPU
    {
        get { return _player2CPU; }
        set { _player2CPU = value; }
    }

    public FileSelectionManager.ColorData DefaultSkinColor
    {
        get { return _defaultSkinColor; }
    }

    public FileSelectionManager.ColorData DefaultEquipmentColor
    {
        get { return _defaultEquipmentColor; }
    }

    public StatsUpgrade EquipmentStatsIncrementByLevel
    {
        get { return _equipmentStatsIncrementByLevel; }
    }

    public CharacterInfo DebugPlayerCharacter
    {
        get { return _debugPlayerCharacter; }
    }

    public bool TrainingMode
    {
        get { return _trainingMode; }
    }

    /// <summary>
    /// Hands out the serialized array itself; changing its entries changes the prices GetItemPrice
    /// returns.
    /// </summary>
    public UpgradeRange[] ItemUpgrades
    {
        get { return _itemUpgrades; }
    }

    public int GoldByLevel
    {
        get { return _goldByLevel; }
    }

    public int ExperienceByLevel
    {
        get { return _experienceByLevel; }
    }

    public int GemsByLevel
    {
        get { return _gemsByLevel; }
    }

    public int GoldByBoss
    {
        get { return _goldByBoss; }
    }

    public int ExperienceByBoss
    {
        get { return _experienceByBoss; }
    }

    public int GemsByBoss
    {
        get { return _gemsByBoss; }
    }

    public FileSelectionManager.ColorData DefaultHairColor
    {
        get { return _defaultHairColor; }
    }

    public float InitialPreviewCharacterRotation
    {
        get { return _initialPreviewCharacterRotation; }
    }

    public IAPButton IapTemplate
    {
        get { return _iapTemplate; }
    }

    public int AdsFrequency
    {
        get { return _adsFrequency; }
    }

    public float VideoRewardCooldown
    {
        get { return _videoRewardCooldown; }
    }

    public Price VideoRewardAmount
    {
        get { return _videoRewardAmount; }
    }

    public StatsUpgrade StatsCap
    {
        get { return _statsCap; }
    }

    /// <summary>
    /// Read by both GenerateStats and GetStrengthByStats, so changing a cost shifts generated stats
    /// and computed strength together.
    /// </summary>
    public StatPoint StatPoints
    {
        get { return _statPoints; }
    }

    public int InfiniteBasePoints
    {
        get { return _infiniteBasePoints; }
    }

    public int InfiniteGrowth
    {
        get { return _infiniteGrowth; }
    }

    public MinMaxRange HealthPointsRange
    {
        get { return _healthPointsRange; }
    }

    public MinMaxRange DamagePointsRange
    {
        get { return _damagePointsRange; }
    }

    public MinMaxRange ArmorPointsRange
    {
        get { return _armorPointsRange; }
    }
    public MinMaxRange CriticalPointsRange
    {
        get { return _criticalPointsRange; }
    }

    public MinMaxRange LifestealPointsRange
    {
        get { return _lifestealPointsRange; }
    }

    public MinMaxRange CooldownPointsRange
    {
        get { return _cooldownPointsRange; }
    }

    public ColorBlocksBuilder.ColorGroup[] ColorPickerColors
    {
        get { return _colorPickerColors; }
    }

    /// <summary>
    /// Builds a new array on every access, one color per block in group order, with the same
    /// sampling as GetSkinColor; cache it when reading it often.
    /// </summary>
    public Color[] ColorPickerColorList
    {
        get
        {
            List<Color> colors = new List<Color>();

            for (int i = 0; i < ColorPickerColors.Length; i++)
            {
                ColorBlocksBuilder.ColorGroup group = ColorPickerColors[i];
                for (int j = 0; j < group.Blocks; j++)
                {
                    float time = (float)j / (float)group.Blocks; //float to get the color lerp value.
                    Color color = group.ColorsRange.Evaluate(time);
                    colors.Add(color);
                }
            }

            return colors.ToArray();
        }
    }

    /// <summary>
    /// Same order and sampling as GetSkinColor, so position i here is the color GetSkinColor(i)
    /// returns.
    /// </summary>
    public Color[] ColorPickerSkinList
    {
        get
        {
            List<Color> colors = new List<Color>();

            for (int i = 0; i < ColorPickerSkinColors.Length; i++)
            {
                ColorBlocksBuilder.ColorGroup group = ColorPickerSkinColors[i];
                for (int j = 0; j < group.Blocks; j++)
                {
                    float time = (float)j / (float)group.Blocks; //float to get the color lerp value.
                    Color color = group.ColorsRange.Evaluate(time);
                    colors.Add(color);
                }
            }

            return colors.ToArray();
        }
    }

    public AILevel[] ClassesAiLevels
    {
        get { return _classesAiPoints; }
    }

    public GameObject KoBackground
    {
        get { return _koBackground; }
    }

    public HitData DeathHit
    {
        get { return _deathHit; }
    }

    public float PercentGoldByRepeat
    {
        get { return _percentGoldByRepeat; }
    }

    public float PercentGemsByRepeat
    {
        get { return _percentGemsByRepeat; }
    }

    public float InfiniteBossGrowthMultiplier
    {
        get { return _infiniteBossGrowthMultiplier; }
    }

    public int GoldByInfinite
    {
        get { return _goldByInfinite; }
    }

    public int ExperienceByInfinite
    {
        get { return _experienceByInfinite; }
    }

    public int GemsByInfinite
    {
        get { return _gemsByInfinite; }
    }

    public Material LockedLevelMaterial
    {
        get { return _lockedLevelMaterial; }
    }

    public int GoldByLevelUp
    {
        get { return _goldByLevelUp; }
    }

    public int GemsByLevelUp
    {
        get { return _gemsByLevelUp; }
    }

    public int LevelUpRewardDivider
    {
        get { return _levelUpRewardDivider; }
    }

    public ColorBlocksBuilder.ColorGroup[] ColorPickerSkinColors
    {
        get { return _colorPickerSkinColors; }
    }

    public float DefaultSfxVolume
    {
        get { return _defaultSfxVolume; }
    }

    public float DefaultMusicVolume
    {
        get { return _defaultMusicVolume; }
    }

    public rewardByMode GemsByLevelMode
    {
        get { return _gemsByLevelMode; }
    }

    public rewardByMode GemsByBossMode
    {
        get { return _gemsByBossMode; }
    }

    public int SkillPointsDivider
    {
        get { return _skillPointsDivider; }
    }

    public int SkillPointsMultiplier
    {
        get { return _skillPointsMultiplier; }
    }

    public float VideoDoubleRewardCooldown
    {
        get { return _videoDoubleRewardCooldown; }
    }

    public rewardByMode GemsByInfiniteMode
    {
        get { return _gemsByInfiniteMode; }
    }

    public float ChestRewardCooldown
    {
        get { return _chestRewardCooldown; }
    }

    public BoostOption[] BoostOptions
    {
        get { return _boostOptions; }
    }

    public int SpecialOfferSeed
    {
        get { return _specialOfferSeed; }
    }

    public ResolutionOption[] Resolutions
    {
        get { return _resolutions; }
    }

    /// <summary>
    /// Indexed by AudioAsset ids; reordering or removing entries changes or breaks what those
    /// assets play.
    /// </summary>
    public Sound[] Sounds
    {
        get { return _soundsDatabase; }
    }

    public MapPointLevel TutorialLevel
    {
        get { return _tutorialLevel; }
    }

    public MapPointLevel HopelessBoss
    {
        get { return _hopelessBoss; }
    }

    public AudioAsset ChestFall
    {
        get { return _chestFall; }
    }

    public AudioAsset ChestOpen
    {
        get { return _chestOpen; }
    }

    public AudioAsset AnnouncerFightStart
    {
        get { return _announcerFightStart; }
    }

    public AudioAsset AnnouncerVictory
    {
        get { return _announcerVictory; }
    }

    public AudioAsset AnnouncerLose
    {
        get { return _announcerLose; }
    }

    public AudioAsset AnnouncerKO
    {
        get { return _announcerKO; }
    }

    public AudioAsset AnnouncerPerfect
    {
        get { return _announcerPerfect; }
    }

    public LevelUnlocker LevelUnlocker
    {
        get { return _levelUnlocker; }
    }

    public AudioAsset StarSound
    {
        get { return _starSound; }
    }

    public BananaAIData DebugP1AI
    {
        get { return _debugP1AI; }
    }

    public BananaAIData DebugP2AI
    {
        get { return _debugP2AI; }
    }

    public int DisplayOfferFrequency
    {
        get { return _displayOfferFrequency; }
    }

    public int BaseGoldByLevel
    {
        get { return _baseGoldByLevel; }
    }

    public int BaseGemsByLevel
    {
        get { return _baseGemsByLevel; }
    }

    public int BaseGoldByBoss
    {
        get { return _baseGoldByBoss; }
    }

    public int BaseGemsByBoss
    {
        get { return _baseGemsByBoss; }
    }

    public rewardByMode GoldByLevelMode
    {
        get { return _goldByLevelMode; }
    }

    public rewardByMode GoldByBossMode
    {
        get { return _goldByBossMode; }
    }

    public rewardByMode GoldByInfiniteMode
    {
        get { return _goldByInfiniteMode; }
    }

    public int BaseGoldByInfinite
    {
        get { return _baseGoldByInfinite; }
    }

    public int BaseGemsByInfinite
    {
        get { return _baseGemsByInfinite; }
    }

    public int TipLoses
    {
        get { return _tipLoses; }
    }

    public string[] Tips
    {
        get { return _tips; }
    }

    public ComicStripData HopelessBossComic
    {
        get { return _hopelessBossComic; }
    }

    public ComicStripData GameBeatenComic
    {
        get { return _gameBeatenComic; }
    }

    /// <summary>
    /// The default string applies only to assets created after the initializer; saved assets keep
    /// their own text.
    /// </summary>
    public string ExitGamePrompt
    {
        get { return _exitGamePrompt; }
    }
    #endregion
}
