// Stand-in for UFE (the fighting engine): the character asset (CharacterInfo) with its move sets and
// AI instructions. UFE clones it per side for each fight, so life, gauge and playerNum are per fight.
using UnityEngine;

public class CharacterInfo : ScriptableObject
{
    /// <summary>How the attacks a fighter may chain are counted.</summary>
    public enum attackCounter
    {
        None,
        Tiles,
        Gauged
    }

    /// <summary>Model instantiated as the child of the fighter (EquipmentBase, Animator, HitBoxesScript...).</summary>
    public GameObject characterPrefab;
    public float lifePoints = 100f;
    public float currentLifePoints;
    public float maxGaugePoints = 100f;
    public float currentGaugePoints;
    public MoveSetData[] moves;
    /// <summary>Side of the fight (1 or 2), set on the fight's instance.</summary>
    public int playerNum;

    public attackCounter attacksCounter;
    public bool unlimitedAttacks;
    public int maxAttacks = 3;
    /// <summary>Seconds a fighter rests once its attacks run out (Tiles) or its gauge fills (Gauged).</summary>
    public float attackRestingCooldown = 2f;
    /// <summary>Seconds to win back one attack (Tiles) or to cool one attack off the gauge (Gauged).</summary>
    public float attackRechargeTime = 1f;

    /// <summary>Walking speed, units per second.</summary>
    public float walkSpeed = 3f;
    /// <summary>Upward speed of a jump, units per second.</summary>
    public float jumpForce = 10f;

    public AIInstructionsSet[] aiInstructionsSet;
}

[System.Serializable]
public class MoveSetData
{
    public BasicMoves basicMoves;
    public MoveInfo[] attackMoves;
}

[System.Serializable]
public class BasicMoves
{
    public bool moveEnabled = true;
    public bool jumpEnabled = true;
    public bool blockEnabled = true;
}

public enum AIBehavior
{
    Any,
    Aggressive,
    Balanced
}

[System.Serializable]
public class AIInstructionsSet
{
    public AIInfo aiInfo;
    public AIBehavior behavior;
}
