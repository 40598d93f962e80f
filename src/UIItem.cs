using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of an item list (hair, gear): its icon, the group it reports to, a lock indicator and
/// a toggle whose changes call Pick.
/// </summary>
public class UIItem : MonoBehaviour
{
    [SerializeField] protected Image _icon;
    [SerializeField] private Toggle _toggle;
    [SerializeField] private GameObject _lockIndicator;

    protected InventoryItemsGroup _group;

    public Toggle Toggle
    {
        get { return _toggle; }
    }

    /// <summary>
    /// Whether the player may pick the item; items are unlocked unless a subclass says otherwise.
    /// </summary>
    protected virtual bool Unlocked
    {
        get { return true; }
    }

    protected virtual void Awake()
    {
        if (_toggle)
        {
            _toggle.onValueChanged.AddListener(Pick);
        }
    }

    public void Setup(InventoryItemsGroup group)
    {
        _group = group;
    }

    /// <summary>
    /// Shows the lock indicator while the item is locked.
    /// </summary>
    public virtual void Refresh()
    {
        if (_lockIndicator)
        {
            _lockIndicator.SetActive(!Unlocked);
        }
    }

    /// <summary>
    /// Called by the toggle; a selected item is reported to its group.
    /// </summary>
    protected virtual void Pick(bool selected)
    {
        if (selected && _group)
        {
            _group.SelectItem(this, Unlocked);
        }
    }
}
