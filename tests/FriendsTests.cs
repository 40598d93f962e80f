/*
 * Opens the friend list and the friend finder from the map and checks what the backend's player
 * data puts on screen, and what invites and requests change. Panels are read by index, so each
 * check depends on the order of the list. The invite check compares against the network layer's
 * list of sent invites. The finder checks go by the error text shown, the OK button's state and
 * the friends count.
 */
using UnityEngine.UI;
using Xunit;

/// <summary>Friends: the list from the backend (src/Resources/Backend/Players.json), online states, duel
/// invites and friend requests by nickname.</summary>
public class FriendsTests : GameTest
{
    static Button OkButton
    {
        // Takes the first object of that name; its interactable state shows whether the finder
        // accepts another request.
        get { return Commands.Find("FriendOkButton")[0].GetComponent<Button>(); }
    }

    [Fact]
    public void FriendListShowsOnlineStatesInvitesAFriendAndAddsARequestedPlayer()
    {
        Flows.NewGameToMap();
        Run("FriendList.Open true", "wait 0.1");
        // Kestrel online, Morrow offline, Tallis online but in a room, Wren only requested.
        string[] names = { "Kestrel", "Morrow", "Tallis", "Wren" };
        string[] buttons = { "INVITE", "OFFLINE", "OFFLINE", "REQUESTED" };
        Assert.Equal(names.Length, Commands.Find("FriendPanel(Clone)").Count);
        for (int i = 0; i < names.Length; i++)
        {
            Assert.Equal(names[i], Text("FriendName[" + i + "]"));
            Assert.Equal(buttons[i], Text("InviteButtonText[" + i + "]"));
        }
        Assert.False(Flows.Shows("FriendsLoading"));

        // Counted before inviting, so the new invite lands at this index.
        int invites = PhotonNetwork.SentInvites.Count;
        Run("FriendPanel(Clone)[0].Invite");
        Assert.Equal("INVITED", Text("InviteButtonText[0]"));
        Assert.False(Commands.Find("InviteButton")[0].GetComponent<Button>().interactable);
        Assert.Equal(invites + 1, PhotonNetwork.SentInvites.Count);
        Assert.Equal("A1F3C9D2E4B5", PhotonNetwork.SentInvites[invites]);

        Run("NicknameInput.set_text Quill", "FriendOkButton.OnPointerClick");
        Assert.False(Flows.Shows("FriendError"));
        // After a successful request the OK button stays disabled.
        Assert.False(OkButton.interactable);
        // Closing and reopening rebuilds the list, and the new request appears as a fifth panel at
        // index 4.
        Run("FriendList.Open false", "FriendList.Open true", "wait 0.1");
        Assert.Equal(5, Commands.Find("FriendPanel(Clone)").Count);
        Assert.Equal("Quill", Text("FriendName[4]"));
        Assert.Equal("REQUESTED", Text("InviteButtonText[4]"));
    }

    [Fact]
    public void FriendFinderRejectsNicknamesUnderThreeLettersAndReportsUnknownPlayers()
    {
        Flows.NewGameToMap();
        int friends = PlayFabManager.Instance.friends.Count;

        // Two letters fail the length check, and the button stays usable for another try.
        Run("NicknameInput.set_text Qu", "FriendOkButton.OnPointerClick");
        Assert.Equal("Nickname too short", Text("FriendError"));
        Assert.True(OkButton.interactable);

        Run("NicknameInput.set_text Qui", "FriendOkButton.OnPointerClick");
        Assert.Equal("Could not find user", Text("FriendError"));
        Assert.True(OkButton.interactable);
        // A failed lookup adds no friend.
        Assert.Equal(friends, PlayFabManager.Instance.friends.Count);

        // Reopening the finder empties the nickname and hides the last error.
        Run("FriendFinder.Open true");
        Assert.Equal("", Commands.Find("NicknameInput")[0].GetComponent<InputField>().text);
        Assert.False(Flows.Shows("FriendError"));
    }
}
