// Stand-in for the game's backend (PlayFabManager): the duel reward settings the backend serves,
// loaded from Resources "Backend/MultiplayerSettings".
using UnityEngine;

public class MultiplayerSettings : ScriptableObject
{
    /// <summary>Both duel sides are played by the CPU.</summary>
    public bool debugAI;
    public int winPoints;
    public int winGems;
    public int losePoints;
    public int winPointsBetterOpponent;
    public int winGemsBetterOpponent;
    public int losePointsBetterOpponent;
}
