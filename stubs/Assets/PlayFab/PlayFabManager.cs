// Stand-in for PlayFabManager (the game's backend server), in memory: always logged in, server time is
// the machine clock, a friends list seeded from the known players, friend requests by display name,
// and the duel settings.
using System.Collections.Generic;
using UnityEngine;

public class PlayFabManager : MonoBehaviour
{
    /// <summary>An entry of the friends list.</summary>
    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string TitleDisplayName;
        public List<string> Tags = new List<string>();
    }

    private static PlayFabManager s_instance;

    public List<FriendInfo> friends = new List<FriendInfo>();
    public MultiplayerSettings multiplayerSettings;

    public event System.Action onFriendRequestSuccessful;
    public event System.Action onFriendRequestFail;

    /// <summary>Created on first use on a GameObject kept across scenes.</summary>
    public static PlayFabManager Instance
    {
        get
        {
            if (!s_instance)
            {
                GameObject holder = new GameObject("PlayFabManager");
                DontDestroyOnLoad(holder);
                s_instance = holder.AddComponent<PlayFabManager>();
                s_instance.Load();
            }
            return s_instance;
        }
    }

    public bool IsLoggedInPlayfab
    {
        get { return true; }
    }

    /// <summary>Stand-in API for tests: when set, the server clock reads this time instead of the machine clock.</summary>
    public System.DateTime? FixedTime { get; set; }

    /// <summary>Server time: the machine clock (or FixedTime when a test set one).</summary>
    public System.DateTime Time
    {
        get { return FixedTime ?? System.DateTime.Now; }
    }

    private void Load()
    {
        multiplayerSettings = Resources.Load<MultiplayerSettings>("Backend/MultiplayerSettings");
        if (!multiplayerSettings)
        {
            multiplayerSettings = ScriptableObject.CreateInstance<MultiplayerSettings>();
        }

        foreach (BackendPlayer player in BackendPlayers.Load().players)
        {
            if (player != null && !string.IsNullOrEmpty(player.friendTag))
            {
                AddFriend(player, player.friendTag);
            }
        }
    }

    private void AddFriend(BackendPlayer player, string tag)
    {
        FriendInfo friend = new FriendInfo { FriendPlayFabId = player.playFabId, TitleDisplayName = player.displayName };
        friend.Tags.Add(tag);
        friends.Add(friend);
    }

    /// <summary>Succeeds for a known player's display name (adding a "Requested" friend unless already
    /// in the list), fails for an unknown name.</summary>
    public void SendFriendRequest(string displayName)
    {
        BackendPlayer player = BackendPlayers.Load().FindByName(displayName);
        if (player == null)
        {
            if (onFriendRequestFail != null)
            {
                onFriendRequestFail();
            }
            return;
        }

        if (friends.Find(f => f.FriendPlayFabId == player.playFabId) == null)
        {
            AddFriend(player, "Requested");
        }
        if (onFriendRequestSuccessful != null)
        {
            onFriendRequestSuccessful();
        }
    }

    /// <summary>Sends the save's multiplayer XP to the server; the in-memory server keeps no leaderboard.</summary>
    public void PushMultiplayerXP()
    {
    }
}
