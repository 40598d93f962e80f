using UnityEngine;

/// <summary>
/// Duel menu: sends duel invites to friends and marks the invited one on the friends list.
/// </summary>
public class MultiplayerManager : MonoBehaviour
{
    [SerializeField] private FriendListViewer _friendListViewer;

    /// <summary>
    /// Sends a duel invite to the player; the friends list then shows that friend invited and
    /// blocks inviting the others.
    /// </summary>
    public void InvitePlayer(string photonId)
    {
        bool delivered = PhotonNetwork.SendInvite(photonId);
        Debug.Log("Duel invite to " + photonId + (delivered ? " sent" : " not delivered"));

        if (_friendListViewer)
        {
            _friendListViewer.SetInvite(photonId);
        }
    }
}
