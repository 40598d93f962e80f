using UnityEngine;
using UnityEngine.UI;

public class FriendFinder : MonoBehaviour
{
	public InputField inputField;                                   // player Nickname input field
	public Text errorMessage;
	public Button okButton;
	public FriendListViewer viewer;

	private void OnDisable()
	{
		// Open(false) drops the handlers of a request still waiting; the form is reset when it is
		// opened.
		Open(false);
	}

	public void Open(bool open)
	{
		if (open)
		{
			inputField.text = string.Empty;
			errorMessage.gameObject.SetActive(false);
			okButton.interactable = true;
		}
		else
		{
			PlayFabManager.Instance.onFriendRequestSuccessful -= Instance_onFriendRequestSuccessful;
			PlayFabManager.Instance.onFriendRequestFail -= Instance_onFriendRequestFail;
		}
	}

	public void OnNicknameEntered()
	{
		// Nicknames under 3 characters are rejected before any request goes out.
		if (inputField.text.Length < 3)
		{
			errorMessage.gameObject.SetActive(true);
			errorMessage.text = "Nickname too short";
		}
		else
		{
			okButton.interactable = false;

			errorMessage.gameObject.SetActive(false);

			// Handlers are added for each request and removed in both results, or when the form
			// closes. A second send before a reply would add them twice.
			PlayFabManager.Instance.onFriendRequestSuccessful += Instance_onFriendRequestSuccessful;		
			PlayFabManager.Instance.onFriendRequestFail += Instance_onFriendRequestFail;


			PlayFabManager.Instance.SendFriendRequest(inputField.text);
		}
	}

	private void Instance_onFriendRequestFail()
	{
		errorMessage.gameObject.SetActive(true);
		okButton.interactable = true;
		errorMessage.text = "Could not find user";

		PlayFabManager.Instance.onFriendRequestSuccessful -= Instance_onFriendRequestSuccessful;
		PlayFabManager.Instance.onFriendRequestFail -= Instance_onFriendRequestFail;
	}

	private void Instance_onFriendRequestSuccessful()
	{
		// Only the Open trigger is reset on success; the form is not cleared.
		gameObject.GetComponent<Animator>().ResetTrigger("Open");

		PlayFabManager.Instance.onFriendRequestSuccessful -= Instance_onFriendRequestSuccessful;
		PlayFabManager.Instance.onFriendRequestFail -= Instance_onFriendRequestFail;
	}

}
