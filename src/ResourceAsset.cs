using System;
using UnityEngine;

/// <summary>
/// An asset named by its path under Resources, loaded only when asked for (effects, skyboxes,
/// comic prefabs, music). An empty path means there is no asset.
/// </summary>
[Serializable]
public class ResourceAsset
{
    [SerializeField] private string _path;

    public bool AssetEmpty
    {
        get { return string.IsNullOrEmpty(_path); }
    }

    /// <summary>
    /// Loads the asset through Resources (cached there, so repeated loads give the same object).
    /// Null when the path is empty or names nothing.
    /// </summary>
    public UnityEngine.Object LoadAsset()
    {
        if (AssetEmpty)
        {
            return null;
        }
        return Resources.Load(_path);
    }
}

/// <summary>
/// A ResourceAsset that names a prefab, so LoadAsset gives the GameObject directly.
/// </summary>
[Serializable]
public class PrefabAsset : ResourceAsset
{
    public new GameObject LoadAsset()
    {
        return base.LoadAsset() as GameObject;
    }
}
