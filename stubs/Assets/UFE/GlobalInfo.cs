// Stand-in for UFE (the fighting engine): the engine's configuration asset (UFE.config, loaded from
// Resources "UFE/Config") with its stages, music tracks, GUI, round and block options, plus the fight
// speed and critical multiplier the stand-in engine uses.
using UnityEngine;

public class GlobalInfo : ScriptableObject
{
    /// <summary>Multiplies the fight's time step (walking, timers, cooldowns).</summary>
    public float gameSpeed = 1f;
    /// <summary>Damage multiplier of a critical hit until a skill changes it.</summary>
    public float criticalMultiplier = 1.5f;

    public StageOptions[] stages;
    public StageTrack[] stageTracks;
    public StageTrack[] bossTracks;
    public GUIOptions gameGUI;
    public RoundOptions roundOptions;
    public BlockOptions blockOptions;
}

[System.Serializable]
public class GUIOptions
{
    public Color screenFadeColor = Color.black;
    public Color damageTextColor = Color.red;
}

[System.Serializable]
public class RoundOptions
{
    public int totalRounds = 1;
    /// <summary>Seconds from OnRoundBegins to the "Fight!" alert.</summary>
    public float introDelay = 1f;
    /// <summary>Seconds from the "K.O." alert to OnRoundEnds and OnGameEnds.</summary>
    public float endDelay = 1f;
    public float p1XPosition = -2f;
    public float p2XPosition = 2f;
}

[System.Serializable]
public class BlockOptions
{
    /// <summary>Seconds a block lasts once Button4 starts it.</summary>
    public float blockDuration = 1f;
    /// <summary>Seconds after a block ends before the next one can start.</summary>
    public float blockCooldown = 2f;
    /// <summary>Share of a blocked hit's damage that still goes through (0 = none).</summary>
    public float blockDamageFactor;
}

[System.Serializable]
public class StageOptions
{
    public string stageName;
    /// <summary>Prefab instantiated as UFE.StageInstance; an empty GameObject when null.</summary>
    public GameObject prefab;
    public Weather[] weathers;
    public bool _allowNoWeather;
    public float leftBoundary = -8f;
    public float rightBoundary = 8f;
}

[System.Serializable]
public class StageTrack
{
    public ResourceAsset audioAsset;
}
