// Stand-in for the game's backend servers (PlayFabManager, PhotonNetwork): the players the in-memory
// servers know, loaded from Resources "Backend/Players".
using UnityEngine;

public class BackendPlayers : ScriptableObject
{
    private static BackendPlayers s_loaded;

    public BackendPlayer[] players;

    /// <summary>The known players (none when Resources "Backend/Players" is missing).</summary>
    public static BackendPlayers Load()
    {
        if (s_loaded == null)
        {
            s_loaded = Resources.Load<BackendPlayers>("Backend/Players");
            if (s_loaded == null)
            {
                s_loaded = CreateInstance<BackendPlayers>();
            }
        }
        return s_loaded;
    }

    public BackendPlayer FindById(string playerId)
    {
        foreach (BackendPlayer player in players)
        {
            if (player != null && player.playFabId == playerId)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>Display names match without regard to case.</summary>
    public BackendPlayer FindByName(string displayName)
    {
        foreach (BackendPlayer player in players)
        {
            if (player != null && string.Equals(player.displayName, displayName, System.StringComparison.OrdinalIgnoreCase))
            {
                return player;
            }
        }
        return null;
    }
}

[System.Serializable]
public class BackendPlayer
{
    /// <summary>Backend id; also the player's id on the multiplayer server.</summary>
    public string playFabId;
    public string displayName;
    public bool online;
    public bool inRoom;
    /// <summary>Friend list tag the local player starts with for this player ("Accepted", "Requested",
    /// ...); empty when not a friend yet.</summary>
    public string friendTag;
}
