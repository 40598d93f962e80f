using System;
using UnityEngine;

/// <summary>
/// Settings and story flags shared by every save slot, written by SaveManager as one JSON file.
/// </summary>
[Serializable]
public class GlobalData
{
    [SerializeField] private float _sfxVolume = 1f;
    [SerializeField] private float _musicVolume = 1f;
    [SerializeField] private int _resolution;
    [SerializeField] private bool _tutorialPassed;
    [SerializeField] private bool _hopelessBossPassed;

    public GlobalData()
    {
    }

    /// <summary>
    /// Fresh settings start from GameSetup's default volumes.
    /// </summary>
    public GlobalData(GameSetup setup)
    {
        _sfxVolume = setup.DefaultSfxVolume;
        _musicVolume = setup.DefaultMusicVolume;
    }

    public float SfxVolume
    {
        get { return _sfxVolume; }
        set { _sfxVolume = value; }
    }

    public float MusicVolume
    {
        get { return _musicVolume; }
        set { _musicVolume = value; }
    }

    /// <summary>
    /// Index into GameSetup.Resolutions.
    /// </summary>
    public int Resolution
    {
        get { return _resolution; }
        set { _resolution = value; }
    }

    public bool TutorialPassed
    {
        get { return _tutorialPassed; }
        set { _tutorialPassed = value; }
    }

    public bool HopelessBossPassed
    {
        get { return _hopelessBossPassed; }
        set { _hopelessBossPassed = value; }
    }
}
