/*
 * Shows one panel per PlayFab friend under a content panel and keeps each panel's online mark
 * current through Photon. Open(true) builds or reuses the panels and gathers accepted friends'
 * ids. It then starts a once-a-second FindFriends poll, either at once or after Photon reports a
 * connection, and Photon's friend-list callback marks the panels. Open(false), which also runs on
 * disable, destroys the panels, clears the ids, stops the poll and removes both Photon handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class FriendListViewer : MonoBehaviour
{
	public FriendPanel friendPrefab;
	public RectTransform contentPanel;
	public GameObject loadingText;

	List<FriendPanel> friendInstances = new List<FriendPanel>();
	List<string> photonIDs = new List<string>();

	private void OnDisable()
	{
		Open(false);
	}

	public void Open(bool open)
	{
		if (open)
		{

				ShowFriends();

			if (PhotonMultiplayerAPI.Instance != null)
			{
				if (PhotonNetwork.connected)
				{
					StartCoroutine(RefreshOnlineStatusCr());
					PhotonMultiplayerAPI.Instance.onUpdatedFriendsList += Photon_onUpdatedFriendsList;
				}
				else
				{
					PhotonMultiplayerAPI.Instance.onProgressConnected += Photon_OnConnected;
				}
			}
		}
		else
		{
			foreach (var element in friendInstances)
			{
				Destroy(element.gameObject);
			}
			friendInstances.Clear();
			photonIDs.Clear();
			StopAllCoroutines();
			if (PhotonMultiplayerAPI.Instance != null)
			{
				PhotonMultiplayerAPI.Instance.onUpdatedFriendsList -= Photon_onUpdatedFriendsList;
				PhotonMultiplayerAPI.Instance.onProgressConnected -= Photon_OnConnected;
			}
		}
	}

	private void Photon_OnConnected()
	{
		PhotonMultiplayerAPI.Instance.onProgressConnected -= Photon_OnConnected;
		StartCoroutine(RefreshOnlineStatusCr());
		PhotonMultiplayerAPI.Instance.onUpdatedFriendsList += Photon_onUpdatedFriendsList;
	}

	public void ShowFriends()
	{
		if(!PlayFabManager.Instance.IsLoggedInPlayfab)
		{
			return;
		}

		loadingText.SetActive(false);
		// The prefab is switched on only while copies are made, so each copy starts active while
		// the prefab itself stays hidden.
		friendPrefab.gameObject.SetActive(true);

		foreach (var element in PlayFabManager.Instance.friends)
		{
			var instance = GetPanelFromID(element.FriendPlayFabId);
			// Only friends tagged as accepted join the Photon poll list; other friends still get a
			// panel.
			bool friends = element.Tags.Contains("Accepted") || element.Tags.Contains("NewAccepted");
			if (instance == null)
			{
				instance = Instantiate(friendPrefab);
				instance.transform.SetParent(contentPanel);
				instance.transform.localScale = Vector3.one;
				friendInstances.Add(instance);
			}
			if (friends && !photonIDs.Contains(element.FriendPlayFabId))
			{
				photonIDs.Add(element.FriendPlayFabId);
			}
			instance.Setup(element.TitleDisplayName, element.FriendPlayFabId, friends);
		}

		friendPrefab.gameObject.SetActive(false);

	}

	public void SetInvite(string id)
	{
		foreach (var element in friendInstances)
		{
			element.SetInvited(id);
		}
	}


	/// <summary>
	/// Panels are found by comparing their PhotonID with the PlayFab friend id, so a later
	/// ShowFriends call updates existing panels instead of adding copies.
	/// </summary>
	private FriendPanel GetPanelFromID(string id)
	{
		foreach (var element in friendInstances)
		{
			if (element.PhotonID == id)
			{
				return element;
			}
		}
		return null;
	}

	private IEnumerator RefreshOnlineStatusCr()
	{
		while (true)
		{
			// Polls only while connected, inside a lobby, outside a room and with at least one id.
			if (PhotonNetwork.connected && !PhotonNetwork.inRoom && PhotonNetwork.insideLobby && photonIDs.Count > 0)
			{
				PhotonNetwork.FindFriends(photonIDs.ToArray());
			}

			yield return new WaitForSeconds(1f);
		}
	}

	private void Photon_onUpdatedFriendsList()
	{
		// Results are applied only when Photon returns one entry per polled id. A friend shows as
		// online only when online and not in a room.
		if (PhotonNetwork.Friends == null || PhotonNetwork.Friends.Count != photonIDs.Count)
		{
			Debug.LogError("Something went wrong. Photon Friends count is different than PlayFab friend count!");
			return;
		}

		foreach (var element in PhotonNetwork.Friends)
		{
			foreach (var panel in friendInstances)
			{
				if (panel.PhotonID == element.Name)
				{
					panel.SetOnline(element.IsOnline && !element.IsInRoom);
				}
			}
		}
	}
}
