/*
 * Fills an item stat panel from an equipment entry at a given level: name, icons, rank, level, a
 * strength score and six stat texts, each written only if its UI reference is assigned. A null
 * equipment clears the panel, leaving empty texts, hidden icons and zero stats. The displayed
 * stats come from the passed level, while the strength score and Refresh use the level stored in
 * the save data. Stat texts are colored by their sign, and the percent stats are scaled by 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentStatsDisplayer : MonoBehaviour {

    /// <summary>
    /// Setup only sets this flag, and later calls return at once.
    /// </summary>
    private bool _setup = false;

    [SerializeField]
    private Text _name;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Image _rankIcon;
    [SerializeField]
    private Image _crystal;

    [SerializeField]
    private Text _rank;
    [SerializeField]
    private Text _level;

    [SerializeField]
    private Text _health;
    public Text Health {
        get { return _health; }
    }
 
    [SerializeField]
    private Text _damage;
    public Text Damage {
        get { return _damage; }
    }
    
    [SerializeField]
    private Text _armor;
    public Text Armor {
        get { return _armor; }
    }

    [SerializeField]
    private Text _critical;
    public Text Critical {
        get { return _critical; }
    }

    [SerializeField]
    private Text _lifesteal;
    public Text Lifesteal {
        get { return _lifesteal; }
    }

    [SerializeField]
    private Text _cooldown;
    public Text Cooldown {
        get { return _cooldown; }
    }

    [SerializeField]
    private Text _strength;
    [SerializeField]
    private string _strenghtName;
    
    [SerializeField]
    [Tooltip("Include percent stats in Strenght calculation")]
    private bool _countPercentStats;

    [Space]
    [SerializeField]
    private Color _neutralColor;
    [SerializeField]
    private Color _incrementColor;
    [SerializeField]
    private Color _decremenetColor;

    private EquipmentData _equipment;

    private void Setup () {
        if ( _setup ) {
            return;
        }
        _setup = true;

    }

    /// <summary>
    /// Level defaults to 0, so callers that want the player's current stats must pass the saved
    /// level or call Refresh afterwards.
    /// </summary>
    public void Show (EquipmentData equipment, int level = 0) {
        Setup();
        _equipment = equipment;

        string itemName = string.Empty;
        Sprite icon = null; 
        Sprite rankIcon = null; 
        string rank = string.Empty; 
        string levelText = string.Empty;
        // These defaults are used when no equipment is given, so every field below still gets
        // written.
        float health = 0f; float damage = 0f; float armor = 0f; float critical = 0f; float lifesteal = 0f; float cooldown = 0f;
        int strenght = 0;

        if ( equipment ) {
            var upgrade = equipment.GetStatsByLevel( level );

            itemName = equipment.Name;
            icon = equipment.Icon;
            rankIcon = GameManager.Instance.GameSetup.Database.GetRankData( equipment.Rank ).Icon;
            rank = equipment.Rank.ToString();
            levelText = level.ToString();
            health = upgrade.Health;
            damage = upgrade.Damage;
            armor = upgrade.Armor;
            critical = upgrade.Critical;
            lifesteal = upgrade.LifeSteal;
            cooldown = upgrade.Cooldown;

            // Strength uses the save setup's shared per-level increment unless the item has its
            // own upgrade table.
            var localUpgrade = SaveManager.Instance.Setup.EquipmentStatsIncrementByLevel;
            if ( equipment.CustomUpgrade ) {
                localUpgrade = equipment.UpgradeByLevel;
            }
            strenght = SaveManager.Instance.Setup.GetStrengthByStats( equipment.GetStatsByLevel( SaveManager.Instance.GameData.GetEquipmetLevel( equipment ), localUpgrade ), _countPercentStats );
        }

        if ( _name ) {
            _name.text = itemName;
        }

        if ( _icon ) {
            _icon.sprite = icon;
            if ( icon ) {
                _icon.enabled = true;
            } else {
                _icon.enabled = false;
            }
        }
        
        if ( _rankIcon ) { 
            _rankIcon.sprite = rankIcon;
            if ( !rankIcon ) {
                _rankIcon.enabled = false;
            } else {
                _rankIcon.enabled = true;
            }

        }
        // The rank color is replaced only when an item is shown, so an empty panel keeps whatever
        // color it last had.
        if ( _rank ) {
            _rank.text = rank;
            if ( _equipment ) {
                _rank.color = GameManager.Instance.GameSetup.Database.GetRankData( equipment.Rank ).Color;
            }
        }

        // The crystal icon comes from the save data for this item and is hidden when none is
        // returned.
        if ( _crystal ) {
            if ( SaveManager.Instance.GameData.GetEquipmentCrystal( equipment ) ) {
                _crystal.sprite = SaveManager.Instance.GameData.GetEquipmentCrystal( equipment ).Icon;
                _crystal.enabled = true;
            } else {
                _crystal.enabled = false;
            }
        }
        
        if ( _level ) {
            _level.text = levelText;
        }

        if ( _strength ) {
            _strength.text = _strenghtName + strenght;
        }
        
        if ( Health ) {
            Format( Health, health );
        }
        if ( Damage ) {
            Format( Damage, damage );
        }
        if ( Armor ) {
            Format( Armor, armor );
        }
        if ( Critical ) {
            Format( Critical, critical, true );
        }
        if ( Lifesteal ) {
            Format( Lifesteal, lifesteal, true );
        }
        if ( Cooldown ) {
            Format( Cooldown, cooldown, true );
        }

    }

    /// <summary>
    /// Re-shows the last item at its current saved level, for example after an upgrade. It depends
    /// on an earlier Show having stored the item.
    /// </summary>
    public void Refresh () {
        var level = SaveManager.Instance.GameData.GetEquipmetLevel( _equipment );
        Show( _equipment, level );
    }

    /// <summary>
    /// Example: a critical of 0.05 with percent set becomes 5, gets the increase color and shows as
    /// +5%. Zero gets the neutral color and no sign. Negatives keep the minus sign from ToString
    /// and get the decrement color.
    /// </summary>
    private void Format (Text text, float amount, bool percent = false) {
        if ( percent ) {
            amount *= 100f;
        }
        text.text = amount.ToString();
        if ( amount == 0f ) {
            text.color = _neutralColor;
        } else if ( amount > 0f ) {
            text.color = _incrementColor;
            text.text = "+" + text.text;
        } else if ( amount < 0f ) {
            text.color = _decremenetColor;
        }
        if ( percent ) {
            text.text += "%";
        }
    }

}
