// Stand-in for UFE (the fighting engine): the move asset (MoveInfo) and its parts: abilities and
// curses cast at a frame, the data the game's AI reads, hit and hurt boxes, projectiles.
using UnityEngine;

public class MoveInfo : ScriptableObject
{
    public string moveName;
    /// <summary>The first entry is the button that starts the move.</summary>
    public ButtonPress[] buttonExecution;

    /// <summary>Damage of the move's hit before the defender's modifiers.</summary>
    public float damage;
    /// <summary>Frame (one per fixed step, counted from 0) at which the hit lands.</summary>
    public int hitFrame;
    /// <summary>Length of the move in frames; it ends with OnMove(null).</summary>
    public int totalFrames = 1;
    /// <summary>The hit lands when the opponent is at most this far away.</summary>
    public float reach = 1.5f;
    /// <summary>Seconds the defender stays stunned after the hit (scaled by 1 - StunResistance).</summary>
    public float hitStun;
    /// <summary>Units the defender is pushed away by the hit (none when it uses full weight).</summary>
    public float pushForce;
    /// <summary>Gauge points the attacker gains when the hit lands.</summary>
    public float gaugeGain;
    /// <summary>Percent of the maximum gauge needed to start the move.</summary>
    public float gaugeRequired;
    /// <summary>Percent of the maximum gauge spent when the move starts.</summary>
    public float gaugeUsage;
    /// <summary>Seconds before the move can start again (scaled by 1 - the fighter's Cooldown).</summary>
    public float cooldown;
    /// <summary>Whether starting the move spends one of the fighter's attacks.</summary>
    public bool consumeAttacks;

    public bool allowMovement;
    public bool animateLegs;
    public bool spawnWeaponEffect;

    public MoveAbility[] abilities;
    public MoveCurse[] curses;
    /// <summary>A move whose hit resets this move's cooldown (read by the game).</summary>
    public MoveInfo moveCharger;

    public BananaAIMoveData bananaAIData;
    public Hit[] hits;
    public Projectile[] projectiles;

    /// <summary>Current frame of the running move (runtime only).</summary>
    [System.NonSerialized]
    public int currentFrame;
}

/// <summary>A skill the game casts on the move's owner once the move reaches castingFrame.</summary>
[System.Serializable]
public class MoveAbility
{
    public ScriptableObject ability;
    public int castingFrame;
    [System.NonSerialized]
    public bool casted;
}

/// <summary>A skill the game casts on the opponent once the move reaches castingFrame.</summary>
[System.Serializable]
public class MoveCurse
{
    public ScriptableObject curse;
    public int castingFrame;
    [System.NonSerialized]
    public bool casted;
}

/// <summary>What the game's AI knows about a move. A BlockBreaker move also goes through blocks.</summary>
[System.Serializable]
public class BananaAIMoveData
{
    public float Distance;
    public bool BlockBreaker;
    public bool Teleport;
    public bool Invincible;
}

[System.Serializable]
public class Hit
{
    public HurtBox[] hurtBoxes;
}

[System.Serializable]
public class HurtBox
{
    public float radius;
}

/// <summary>A body part that can be struck; OnHit, OnPreHit and OnBlock pass the defender's.</summary>
[System.Serializable]
public class HitBox
{
    public Transform position;
    public float radius;
}

/// <summary>A projectile the move fires at castingFrame.</summary>
[System.Serializable]
public class Projectile
{
    public GameObject projectilePrefab;
    public int castingFrame;
    /// <summary>Units per second along the fighter's facing.</summary>
    public float speed;
    /// <summary>It hits the opponent within hitBox.radius.</summary>
    public HitBox hitBox;
    public float damage;
    /// <summary>Seconds until it is despawned if it hits nothing.</summary>
    public float duration = 3f;
}

/// <summary>Data of a hit as a game setting holds it (the game only stores it).</summary>
[System.Serializable]
public class HitData
{
}
