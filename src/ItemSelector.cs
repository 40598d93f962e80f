/*
 * Shows two items side by side, each slot's stat panel filled at its own level. Show sets up both
 * slots and then colors each pair of stat texts by which side has the higher value. BestItem picks
 * by strength at the slot levels, and Close refreshes the inventory before hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSelector : MonoBehaviour {

    [SerializeField]
    private ItemData _itemA;
    [SerializeField]
    private ItemData _itemB;

    public EquipmentData ItemA {
        get {
            return _itemA.Item;
        }
    }
    
    public EquipmentData ItemB {
        get {
            return _itemB.Item;
        }
    }

    /// <summary>
    /// An empty slot loses to the other slot. With both filled, the strictly stronger item wins and
    /// ties go to item B; with both empty, the result is null.
    /// </summary>
    public EquipmentData BestItem {
        get {
            if ( !ItemA ) {
                return ItemB;
            }
            if ( !ItemB ) {
                return ItemA;
            }

            if ( ItemA.GetStrenghtByLevel( _itemA.Level, true ) > ItemB.GetStrenghtByLevel( _itemB.Level, true ) ) {
                return ItemA;
            } else {
                return ItemB;
            }
        }
    }

    [Space]
    [SerializeField]
    private Color _advantageColor;
    [SerializeField]
    private Color _disadvantageColor;
    [SerializeField]
    private Color _neutralColor;

    public void Show (EquipmentData itemA, int levelA, EquipmentData itemB, int levelB) {
        _itemA.Setup( itemA, levelA );
        _itemB.Setup( itemB, levelB );
        
        StatsUpgrade statsA = null;
        StatsUpgrade statsB = null;

        // An empty slot is compared using a freshly constructed StatsUpgrade instead of item
        // stats.
        if ( ItemA ) {
            statsA = ItemA.GetStatsByLevel( levelA );
        } else {
            statsA = new StatsUpgrade();
        }

        if ( itemB ) {
            statsB = ItemB.GetStatsByLevel( levelB );
        } else {
            statsB = new StatsUpgrade();
        }

        ColorCompare( statsA.Damage, _itemA.Stats.Damage, statsB.Damage, _itemB.Stats.Damage );
        ColorCompare( statsA.Armor, _itemA.Stats.Armor, statsB.Armor, _itemB.Stats.Armor );
        ColorCompare( statsA.Health, _itemA.Stats.Health, statsB.Health, _itemB.Stats.Health );
        ColorCompare( statsA.Cooldown, _itemA.Stats.Cooldown, statsB.Cooldown, _itemB.Stats.Cooldown );
        ColorCompare( statsA.Critical, _itemA.Stats.Critical, statsB.Critical, _itemB.Stats.Critical );
        ColorCompare( statsA.LifeSteal, _itemA.Stats.Lifesteal, statsB.LifeSteal, _itemB.Stats.Lifesteal );
    }

    /// <summary>
    /// For every stat, the higher value gets the advantage color and the lower the disadvantage
    /// color, cooldown included; equal values make both neutral.
    /// </summary>
    private void ColorCompare (float statA, Text textA, float statB, Text textB) {
        if ( statA > statB ) {
            textA.color = _advantageColor;
            textB.color = _disadvantageColor;
        } else if ( statA < statB ) {
            textA.color = _disadvantageColor;
            textB.color = _advantageColor;
        } else {
            textA.color = _neutralColor;
            textB.color = _neutralColor;
        }
    }

    public void Close () {
        Inventory.Instance.Refresh();
        gameObject.SetActive( false );
    }

    /// <summary>
    /// One side of the comparison. The item and level are not serialized and are set only through
    /// Setup, which also redraws the slot's stat panel.
    /// </summary>
    [System.Serializable]
    public class ItemData {
        private EquipmentData _item;
        [SerializeField]
        private EquipmentStatsDisplayer _stats;
        private int _level;

        public EquipmentData Item {
            get { return _item; }
        }

        public int Level {
            get {
                return _level;
            }
        }

        public EquipmentStatsDisplayer Stats {
            get { return _stats; }
        }

        public void Setup (EquipmentData item, int level) {
            _item = item;
            _level = level;
            Stats.Show( _item, Level );
        }

    }


}
