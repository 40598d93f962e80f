using UnityEngine;

/// <summary>
/// Unlocks the map node after a newly beaten level once the player is back on the map. GameSetup
/// names its prefab; MapManager makes the instance.
/// </summary>
public class LevelUnlocker : MonoBehaviour
{
    /// <summary>
    /// Optional effect placed on the newly unlocked node and shown.
    /// </summary>
    [SerializeField] private GameObject _unlockEffect;

    /// <summary>
    /// Level beaten for the first time and not yet shown unlocked; -1 for none.
    /// </summary>
    private int _beatenLevel = -1;

    /// <summary>
    /// Notes a level beaten for the first time (its stars are kept by SaveManager.BeatLevel).
    /// </summary>
    public void BeatLevel(int levelId, int stars)
    {
        _beatenLevel = levelId;
    }

    /// <summary>
    /// Refreshes the map from the save (lock state and stars of every node) and, after a newly
    /// beaten level, shows the unlock effect on the node that follows it.
    /// </summary>
    public void AnimateUnlock()
    {
        if (MapStageManager.Instance)
        {
            MapStageManager.Instance.Refresh();
        }

        if (_beatenLevel < 0)
        {
            return;
        }

        MapPoint next = MapManager.Instance ? MapManager.Instance.GetMapPoint(_beatenLevel + 1) : null;
        if (next && _unlockEffect)
        {
            _unlockEffect.transform.position = next.transform.position;
            _unlockEffect.SetActive(false);
            _unlockEffect.SetActive(true);
        }

        _beatenLevel = -1;
    }
}
