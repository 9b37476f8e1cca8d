/*
 * Drives the matchmaking wait screen. It goes back to the main menu when the connection drops.
 * After a wait alone in a room, it fills in a random AI opponent and starts the match through a
 * StartGame RPC sent to all clients.
 */
using UnityEngine;
using MG;
using System;

public class LoadScreenMenu : MonoBehaviour {
	public GameObject mainMenu;
	public float timeLeft;

	public void StartGame()
	{
		MultiplayerManager.instance.loadingText.text = "Attempting to start game";
		MultiplayerManager.instance.gameObject.GetPhotonView().RPC("StartGame", PhotonTargets.All, UnityEngine.Random.Range(0, MultiplayerManager.maxLevel));
	}

	public void Update()
	{
		if (!PhotonNetwork.connected)
		{
			BackToMenu();
		}

		timeLeft += Time.deltaTime;

		// After 6 s with no opponent in the room, the match starts against an AI opponent.
		if (timeLeft > 6f && PhotonNetwork.inRoom && PhotonNetwork.room.playerCount <= 1)
		{
			MultiplayerManager.instance.aiInGame = true;
			BannedWords.LoadWords();
			// One index picks both the name and the avatar so they stay paired, which means
			// aiAvatar needs at least as many entries as aiNames.
			int aiIndex = UnityEngine.Random.Range(0, BannedWords.aiNames.Length);
			MultiplayerManager.instance.aiName = BannedWords.aiNames[aiIndex];
			// Random.Range with ints excludes the maximum, so trails run 0 to 11 and balls run 0
			// to 18.
			MultiplayerManager.instance.aiTrail = UnityEngine.Random.Range(0, 12);
			MultiplayerManager.instance.aiBall = UnityEngine.Random.Range(0, 19);
			MultiplayerManager.instance.aiAvatar = BannedWords.aiAvatar[aiIndex];
			MultiplayerManager.instance.af.SelectYourImage(MultiplayerManager.instance.aiAvatar, MultiplayerManager.instance.aiName);
			PhotonNetwork.room.open = false;
			timeLeft = 0f;
			StartGame();
		}
	}

	public void BackToMenu()
	{
		PhotonNetwork.Disconnect();
	}

	private void OnLeftRoom()
	{
		PhotonNetwork.LeaveLobby();
		mainMenu.SetActive(true);
		gameObject.SetActive(false);
	}
}
