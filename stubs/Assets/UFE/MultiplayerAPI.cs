// Stand-in for UFE (the fighting engine): the engine's multiplayer connection (UFE.multiplayerAPI);
// the multiplayer server stand-in (PhotonMultiplayerAPI) implements it.
using UnityEngine;

public abstract class MultiplayerAPI : MonoBehaviour
{
    /// <summary>Leaves the duel's room.</summary>
    public abstract void Disconnect();
}
