/*
 * Shows one friend row whose invite button label and clickability follow from four flags:
 * accepted, online, invited here, and another friend invited. Setup, SetOnline, Invite and
 * SetInvited each change a flag, then recompute the button through SetButtonText, so calls can
 * come in any order.
 */
using UnityEngine;
using AOT;

public class FriendPanel : MonoBehaviour
{
    public MultiplayerManager multiplayerMenu;
    public UnityEngine.UI.Text friendName;
    public UnityEngine.UI.Button inviteButton;
    public UnityEngine.UI.Text inviteButtonText;
    public string PhotonID { get; private set; }
    private bool accepted;
    private bool online;
    private bool invited;
    private bool otherInvited;

    private void Start()
    {
        // Start sets only interactability from online; the label waits until a setter calls
        // SetButtonText.
        inviteButton.interactable = online;
    }

    public void Setup(string name, string photonID, bool accepted)
    {
        friendName.text = name;
        PhotonID = photonID;
        this.accepted = accepted;

        SetButtonText();
    }

    public void SetOnline(bool online)
    {
        this.online = online;
        SetButtonText();
    }

    public void Invite()
    {
        multiplayerMenu.InvitePlayer(PhotonID);
        invited = true;
        SetButtonText();
    }

    public void SetInvited(string id)
    {
        // A null id clears both invite flags; another friend's id only sets otherInvited and
        // leaves invited unchanged.
        if(id == null)
        {
            invited = false;
            otherInvited = false;
        }
        else if(id == PhotonID)
        {
            invited = true;
            otherInvited = false;
        }
        else
        {
            otherInvited = true;
        }
        SetButtonText();
    }

    private void SetButtonText()
    {
        // Checks run in priority order: invited wins, then an unaccepted request, then offline;
        // invited and offline still shows INVITED.
        if(invited)
        {
            inviteButtonText.text = "INVITED";
            inviteButton.interactable = false;
        }
        else if(accepted)
        {
            if(online)
            {
                inviteButtonText.text = "INVITE";

                if (otherInvited)
                    inviteButton.interactable = false;
                else
                    inviteButton.interactable = true;
            }
            else
            {
                inviteButtonText.text = "OFFLINE";
                inviteButton.interactable = false;
            }
        }
        else
        {
            inviteButtonText.text = "REQUESTED";
            inviteButton.interactable = false;
        }
    }
}
