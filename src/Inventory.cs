using UnityEngine;

/// <summary>
/// The inventory screen; Refresh redraws its items from the save.
/// </summary>
public class Inventory : MonoBehaviour
{
    private static Inventory _instance;

    public static Inventory Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void Refresh()
    {
        UIItem[] items = GetComponentsInChildren<UIItem>(true);
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Refresh();
        }
    }
}
