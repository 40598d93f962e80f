// Stand-in for PhotonNetwork (the game's multiplayer server), in memory: always connected; in the
// lobby unless a duel's room is open; FindFriends answers (on the next frame) with the online state
// of the known players; duel invites are recorded.
using System.Collections.Generic;

public static class PhotonNetwork
{
    private static readonly List<string> s_sentInvites = new List<string>();

    public static bool connected
    {
        get { return true; }
    }

    public static bool insideLobby
    {
        get { return !inRoom; }
    }

    /// <summary>True while a duel's room is open (UFE.StartNetworkGame until the engine disconnects).</summary>
    public static bool inRoom { get; private set; }

    /// <summary>The local player owns the room when playing side 1.</summary>
    public static bool isMasterClient { get; private set; } = true;

    /// <summary>The answer to the last FindFriends (null before the first answer).</summary>
    public static List<FriendInfo> Friends { get; internal set; }

    /// <summary>Ids of the players invited to a duel, in order.</summary>
    public static List<string> SentInvites
    {
        get { return s_sentInvites; }
    }

    /// <summary>Asks for the online state of these players; the answer fills Friends and raises
    /// PhotonMultiplayerAPI.Instance.onUpdatedFriendsList on the next frame.</summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        List<FriendInfo> answer = new List<FriendInfo>();
        foreach (string id in friendsToFind)
        {
            BackendPlayer player = BackendPlayers.Load().FindById(id);
            answer.Add(new FriendInfo(id, player != null && player.online, player != null && player.inRoom));
        }
        PhotonMultiplayerAPI.Instance.QueueFriendsAnswer(answer);
        return true;
    }

    /// <summary>Sends a duel invite to the player; true when that player is known, online and not in a room.</summary>
    public static bool SendInvite(string photonId)
    {
        s_sentInvites.Add(photonId);
        BackendPlayer player = BackendPlayers.Load().FindById(photonId);
        return player != null && player.online && !player.inRoom;
    }

    internal static void EnterMatchRoom(bool master)
    {
        inRoom = true;
        isMasterClient = master;
    }

    internal static void LeaveRoom()
    {
        inRoom = false;
        isMasterClient = true;
    }
}

/// <summary>The online state of one player, as FindFriends answers it.</summary>
public class FriendInfo
{
    public FriendInfo(string name, bool isOnline, bool isInRoom)
    {
        Name = name;
        IsOnline = isOnline;
        IsInRoom = isInRoom;
    }

    public string Name { get; private set; }
    public bool IsOnline { get; private set; }
    public bool IsInRoom { get; private set; }
}
