using System;
using UnityEngine;

/// <summary>
/// The player's experience curve. Levels are zero-based (level 0 is shown as 1) and experience is
/// a running total: entry i of the list is the experience needed to go from level i to level i + 1,
/// so the last level is the list length (the level cap).
/// </summary>
[Serializable]
public class LevelProgress
{
    [SerializeField] private int[] _experienceByLevel;
    [SerializeField, Range(0f, 1f), Tooltip("Share of a level's experience given for a defeat")]
    private float _percentGainedDefeat;

    public float PercentGainedDefeat
    {
        get { return _percentGainedDefeat; }
    }

    /// <summary>
    /// The highest level (zero-based).
    /// </summary>
    private int MaxLevel
    {
        get { return _experienceByLevel.Length; }
    }

    /// <summary>
    /// Total experience at which the level starts: 0 for level 0 (and below), -1 past the cap.
    /// Example: with 100, 200, level 2 starts at 300 and level 3 is -1.
    /// </summary>
    public int GetLevelExperience(int level)
    {
        if (level > MaxLevel)
        {
            return -1;
        }

        int experience = 0;
        for (int i = 0; i < level; i++)
        {
            experience += _experienceByLevel[i];
        }
        return experience;
    }

    /// <summary>
    /// The level a total of experience reaches, at most MaxLevel. Example: with 100, 200, a total
    /// of 299 is level 1 and 300 is level 2.
    /// </summary>
    public int GetLevel(int experience)
    {
        int level = 0;
        int needed = 0;
        while (level < MaxLevel)
        {
            needed += _experienceByLevel[level];
            if (experience < needed)
            {
                break;
            }
            level++;
        }
        return level;
    }
}
