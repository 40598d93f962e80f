using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A piece of gear in a list: its icon and the crystal put in it. Picking it selects that weapon in
/// the crystal screen.
/// </summary>
public class InventoryUIItem : UIItem
{
    public CrystalCanvas crystalCanvas;

    [SerializeField] private Image _crystalIcon;

    private EquipmentData _equipment;

    public EquipmentData Equipment
    {
        get { return _equipment; }
    }

    protected override bool Unlocked
    {
        get { return SaveManager.Instance.GameData.EquipmentUnlocked(_equipment); }
    }

    public void Setup(InventoryItemsGroup group, EquipmentData equipment)
    {
        Setup(group);
        _equipment = equipment;
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();

        if (_icon)
        {
            _icon.sprite = _equipment ? _equipment.Icon : null;
        }

        if (_crystalIcon)
        {
            Crystal crystal = SaveManager.Instance.GameData.GetEquipmentCrystal(_equipment);
            _crystalIcon.enabled = crystal;
            if (crystal)
            {
                _crystalIcon.sprite = crystal.Icon;
            }
        }
    }

    protected override void Pick(bool selected)
    {
        base.Pick(selected);

        if (selected && crystalCanvas)
        {
            crystalCanvas.SelectWeapon(this);
        }
    }
}
