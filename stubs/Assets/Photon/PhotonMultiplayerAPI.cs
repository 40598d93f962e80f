// Stand-in for PhotonMultiplayerAPI (the fighting engine's connection to the multiplayer server):
// delivers the server's friend answers on the next frame and leaves a duel's room on Disconnect.
using System.Collections.Generic;
using UnityEngine;

public class PhotonMultiplayerAPI : MultiplayerAPI
{
    private static PhotonMultiplayerAPI s_instance;

    private List<FriendInfo> _pendingFriends;

    /// <summary>Raised once connected; the stand-in is connected from the start, so it never is.</summary>
#pragma warning disable 0067
    public event System.Action onProgressConnected;
#pragma warning restore 0067
    public event System.Action onUpdatedFriendsList;

    /// <summary>Created on first use on a GameObject kept across scenes.</summary>
    public static PhotonMultiplayerAPI Instance
    {
        get
        {
            if (!s_instance)
            {
                GameObject holder = new GameObject("PhotonMultiplayerAPI");
                DontDestroyOnLoad(holder);
                s_instance = holder.AddComponent<PhotonMultiplayerAPI>();
            }
            return s_instance;
        }
    }

    public override void Disconnect()
    {
        PhotonNetwork.LeaveRoom();
    }

    internal void QueueFriendsAnswer(List<FriendInfo> friends)
    {
        _pendingFriends = friends;
    }

    private void Update()
    {
        if (_pendingFriends == null)
        {
            return;
        }
        PhotonNetwork.Friends = _pendingFriends;
        _pendingFriends = null;
        if (onUpdatedFriendsList != null)
        {
            onUpdatedFriendsList();
        }
    }
}
