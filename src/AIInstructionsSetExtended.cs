using UnityEngine;

/// <summary>
/// One AI profile of the database: the fighting engine's AI information and behaviour (copied into
/// an AIInstructionsSet for both fighters) plus the tuning used when the BananaAI engine drives the
/// fighter. MapPointInfo.Ai indexes GameDatabase.AIs.
/// </summary>
public class AIInstructionsSetExtended : ScriptableObject
{
    public AIInfo aiInfo;
    public AIBehavior behavior;
    public BananaAIData bananaAI;
}
