using System;
using UnityEngine;

/// <summary>
/// A list of items the player picks from. A picked unlocked hair becomes the saved hair and is shown
/// on the preview character.
/// </summary>
public class InventoryItemsGroup : MonoBehaviour
{
    [SerializeField] private EquipmentBase _preview;

    public void SelectItem(UIItem item, bool unlocked)
    {
        if (!unlocked)
        {
            return;
        }

        HairUIItem hairItem = item as HairUIItem;
        if (hairItem && hairItem.Hair)
        {
            SaveManager.Instance.GameData.Hair = Array.IndexOf(SaveManager.Instance.Database.HairStyles, hairItem.Hair);
            SaveManager.Instance.Save(false);

            if (_preview)
            {
                _preview.SetHair(hairItem.Hair);
                _preview.SetHairColor(SaveManager.Instance.GameData.HairColor.Color);
            }
        }
    }
}
