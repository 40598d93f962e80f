using UnityEngine;

/// <summary>
/// A hairstyle: its picker icon and the prefab EquipmentBase puts in the hair container.
/// </summary>
public class Hair : ScriptableObject
{
    [SerializeField] private Sprite _icon;
    [SerializeField] private PrefabAsset _visual;

    public Sprite Icon
    {
        get { return _icon; }
    }

    public PrefabAsset Visual
    {
        get { return _visual; }
    }
}
