/*
 * Runs the main menu and Photon matchmaking for versus, practice and AI-recorded matches. Buttons
 * reset match state and set the static players count (2 for versus, 1 for practice). They then
 * either connect to Photon or join or create a room. Photon callbacks lead to StartMatch, which
 * waits until the room holds that many players and then lets the master client start the level by
 * RPC. Awake sets up Google Play Games and signs in. OnEnable registers push notifications,
 * reconnects and shows a pending interstitial ad.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

public class MainMenuScreen : MonoBehaviour
{
	public GameObject menuScreen;
	public GameObject loadScreen;
	public GameObject errorMessage;
	public GameObject changeNameScreen;
	public GameObject MessageBox;
	public UILabel messageLabel;
	public AvatarFlickerer af;
	/// <summary>
	/// Static so that Play Games is initialized and activated only once, even when the menu object
	/// is created again.
	/// </summary>
	public static bool googleSetup;
	public UILabel conenctingText;
	public static bool playAd;
	public AudioSource audioS;
	public static bool enableGooglePlay = true;
	/// <summary>
	/// The number of players StartMatch waits for before starting; each start button sets it.
	/// </summary>
	public static int players = 2;

	public void GiveCoins()
	{
		MultiplayerManager.instance.save.IncrementMoney(500);
		AchievementManager.Instance.BlueBarThing.OpenChangeName();
		MultiplayerManager.instance.save.SaveToPrefs();
	}

	public void StartGame()
	{
		MultiplayerManager.instance.aiInGame = false;
		MultiplayerManager.instance.resetStats();
		if (CourseController.Instance)
		{
			CourseController.Instance.ResetController();
		}
		players = 2;
		menuScreen.SetActive(false);
		loadScreen.SetActive(true);
		if(!PhotonNetwork.connected)
		{
			MultiplayerManager.instance.ConnectToPhoton(); 
		}
		else
		{
			MultiplayerManager.instance.getLoading();
			// In the lobby, a room is looked for first; joining it starts the match.
			if (!PhotonNetwork.inRoom) JoinRandomRoom();
			else StartMatch();
		}
	}

	public void MoreGames()
	{
		Application.OpenURL("amzn://apps/android?s=freeonlinegames");
	}

	void Awake()
	{
		if (enableGooglePlay)
		{
			if (!googleSetup)
			{
				var config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
				PlayGamesPlatform.InitializeInstance(config);
				PlayGamesPlatform.DebugLogEnabled = true;
				PlayGamesPlatform.Activate();
				googleSetup = true;

			}
			GoogleSignIn();
		}
		// Runs on every Awake after the sign-in request is made. LoadFromGoogle is called later
		// only if sign-in succeeds.
		MultiplayerManager.instance.save.LoadFromPrefs();
	}

	void OnEnable()
	{
		OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
		OneSignal.EnableInAppAlertNotification(true);
		OneSignal.SendTag("Android", "true");
		MultiplayerManager.instance.getLoading();
		loadScreen.SetActive(false);
		conenctingText = GameObject.Find("LoadingButton").GetComponent<UILabel>();
		conenctingText.text = "Connecting...";

		// When already connected, the player-connected handler is reused so a room still held from
		// before can start its match. StartMatch returns at once when not in a room.
		if(!PhotonNetwork.connected)
		{
			MultiplayerManager.instance.ConnectToPhoton();
		}
		else
		{
			OnPhotonPlayerConnected();
		}

		//if hes never played before give him instructions
		if (Convert.ToBoolean(PlayerPrefs.GetInt("firstTime", 1)))
		{
			// The key defaults to 1, so only the first run opens the name screen through Options.
			PlayerPrefs.SetInt("firstTime", 0);

			Options();
		}

		//play Ad when coming back from game
		if (Constants2.courseFinished && !MultiplayerManager.instance.save.GetAdvert())
		{
			AdmobAd.Instance().ShowInterstitialAd();
		}
		// Cleared after the check so the ad shows once per finished course.
		Constants2.courseFinished = false;
	}

	public void GoogleSignIn()
	{
		if(enableGooglePlay)
			Social.localUser.Authenticate(GoogleAuthentication);
	}

	/// <summary>
	/// Sign-in callback. On success it awards the google_1 achievement, takes the Google user name
	/// and image for the player, and loads the save from Google.
	/// </summary>
	void GoogleAuthentication(bool success)
	{
		if (enableGooglePlay)
		{
			Debug.Log("google login: " + success);

			if (success)
			{
				Debug.Log("change name event listener");
				AchievementManager.Instance.AwardAchievement("google_1");
				
				AchievementManager.Instance.BlueBarThing.SetNewName(Social.localUser.userName);
				Constants2.playerImage = Social.localUser.image;
				
				Debug.Log("<b>Playe image loaded</b>");
				MultiplayerManager.instance.save.LoadFromGoogle();
			}
		}
	}

	void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		print("GameControllerExample:HandleNotification:message"+message);
		MessageBox.SetActive(true);
		messageLabel.text = message;
	}


	public void PracticeGame()
	{
		if (CourseController.Instance)
		{
			CourseController.Instance.ResetController();
		}
		MultiplayerManager.instance.resetStats();
		MultiplayerManager.instance.aiInGame = false;
		players = 1;

		menuScreen.SetActive(false);
		loadScreen.SetActive(true);

		if(!PhotonNetwork.connected)
		{
			MultiplayerManager.instance.ConnectToPhoton();
		}
		else
		{
			MultiplayerManager.instance.getLoading();
			// In the lobby, a room of one is made first; joining it starts the match.
			if (!PhotonNetwork.inRoom) MultiplayerManager.instance.CreateRandomRoom();
			else StartMatch();
		}
	}

	public void ShowTrophies()
	{
		AchievementManager.Instance.ShowAchievements();
	}

	public void ShowShop()
	{
		ThemeShop.gotoPromo = false;
		AchievementManager.Instance.ShowShop();
	}
	
	public void ShowPromoShop()
	{
		ThemeShop.gotoPromo = true;
		ThemeShop.promoNum = 1;
		AchievementManager.Instance.ShowShop();
	}

	public void Options()
	{ 
		changeNameScreen.SetActive(true);
		menuScreen.SetActive(false);
	}

	/// <summary>
	/// Starts a fresh versus match. Clearing startAgain stops OnJoinedLobby from calling this
	/// again, and turning recordAI off makes StartMatch send StartGame rather than
	/// StartSinglePlayer.
	/// </summary>
	public void StartNewMp()
	{
		Constants2.startAgain = false;
		winCount.resetWins();
		AchievementManager.Instance.AwardAchievement("golf_buddy_10");
		MultiplayerManager.instance.recordAI = false;
		MultiplayerManager.instance.aiInGame = false;
		MultiplayerManager.instance.resetStats();
		if (CourseController.Instance)
		{
			CourseController.Instance.ResetController();
		}
		players = 2;
		if (PhotonNetwork.connectedAndReady)
		{
			menuScreen.SetActive(false);
			loadScreen.SetActive(true);
			errorMessage.SetActive(true);
			Debug.Log("[MainMenuScreen] Logged into Lobby");

			if(players > 1) JoinRandomRoom();
			else MultiplayerManager.instance.CreateRandomRoom();
		}
		else
		{
			conenctingText.text = "Connecting...";
			MultiplayerManager.instance.ConnectToPhoton();
		}
	}

	public void StartNewSp()
	{
		winCount.resetWins();
		MultiplayerManager.instance.aiInGame = false;
		MultiplayerManager.instance.resetStats();
		if (CourseController.Instance)
		{
			CourseController.Instance.ResetController();
		}
		players = 1;
		if (PhotonNetwork.connectedAndReady)
		{
			menuScreen.SetActive(false);
			loadScreen.SetActive(true);
			errorMessage.SetActive(true);
			Debug.Log("[MainMenuScreen] Logged into Lobby");
			// Practice always creates its own room, and one player is enough for StartMatch to
			// start it.
			MultiplayerManager.instance.CreateRandomRoom();
		}
		else
		{
			conenctingText.text = "Connecting...";
			MultiplayerManager.instance.ConnectToPhoton();
		}
	}

	void OnJoinedLobby()
	{

		// When startAgain is set, rejoining the lobby after a match restarts versus matchmaking,
		// unless an AI match is being recorded.
		if (Constants2.startAgain && !MultiplayerManager.instance.recordAI)
		{
			StartNewMp();
			
		}
		conenctingText.text = "Connected";
	}

	void JoinRandomRoom()
	{
        MultiplayerManager.instance.JoinRandomRoom();
    }

	void OnJoinedRoom()
	{
		// Each remote player's avatar index comes from the custom property a, or 0 when that
		// property is absent, and is shown beside their name.
		foreach (var player in PhotonNetwork.playerList)
		{
			if(player != PhotonNetwork.player)
			{
				if(player.customProperties.ContainsKey("a"))
				{
					af.SelectYourImage((int)player.customProperties["a"], player.name);
				}
				else
				{
					af.SelectYourImage(0, player.name);
				}
			}
		}

		StartMatch();
	}

	void OnPhotonPlayerConnected()
	{
		// Each new arrival rechecks the player count, so the second player's arrival starts a
		// two-player match.
		StartMatch();
		conenctingText.text = "Connected";
		Debug.Log("Players Online: "+PhotonNetwork.playerList.Length);
	}

	void StartMatch()
	{
		// Connected but in no room (the menu loaded again from another screen): nothing to start.
		if (!PhotonNetwork.inRoom) return;
		winCount.resetWins();
		// Shows progress such as 1/2 while waiting. Nothing starts until the count equals players
		// exactly.
		MultiplayerManager.instance.loadingText.text = "Waiting for Players: "+PhotonNetwork.room.playerCount+"/"+players;

		if(PhotonNetwork.room.playerCount == players)
		{
			Debug.Log("JOINED ROOM");
			RotatePlanet.TournamentMode = false;
			//prevent anymore from joining
			PhotonNetwork.room.open = false;
			
			PhotonNetwork.player.SetScore(0);
			
			// Only the master client sends the RPC, so each match starts once for all clients.
			// recordAI replays the stored aiLevel; otherwise a random level below MAX_LEVEL is
			// chosen.
			if(PhotonNetwork.isMasterClient)
			{
				if(MultiplayerManager.instance.recordAI)
				{
					MultiplayerManager.instance.gameObject.GetPhotonView().RPC("StartSinglePlayer", PhotonTargets.All, MultiplayerManager.instance.aiLevel);
				}
				else if(players > 1)
				{
					
					MultiplayerManager.instance.gameObject.GetPhotonView().RPC("StartGame", PhotonTargets.All, UnityEngine.Random.Range(0, CourseController.MAX_LEVEL));
				}
				else
				{
					MultiplayerManager.instance.gameObject.GetPhotonView().RPC("StartSinglePlayer", PhotonTargets.All, UnityEngine.Random.Range(0, CourseController.MAX_LEVEL));
				}
			}
		}
	}

	/// <summary>
	/// After a failed join, a visible, open two-player room is created instead, so this client
	/// waits in it for an opponent.
	/// </summary>
	void OnPhotonJoinRoomFailed (object[] codeAndMsg)
	{
		menuScreen.SetActive(false);
		loadScreen.SetActive(false);
		errorMessage.SetActive(true);
		Debug.Log("Joining room failed:\n" + codeAndMsg[1].ToString());

     	RoomOptions options = new RoomOptions {isVisible = true, maxPlayers = 2, isOpen = true};
		PhotonNetwork.CreateRoom(string.Empty, options, TypedLobby.Default);
	}

	void OnFailedToConnectToPhoton()
	{
		menuScreen.SetActive(false);
		loadScreen.SetActive(false);
		errorMessage.SetActive(true);
		Debug.Log("[MainMenuScreen] Failed to Join Lobby");
	}

	void OnPhotonCreateRoomFailed()
	{
	}
}
