/*
 * Coordinates a networked turn-based match over Photon. A lazily created manager that survives
 * scene loads, reached through instance, connects, joins or creates a room, and sends all its RPCs
 * through its own PhotonView. Turns flow from TurnOver to MyTurnIsOver on the master client, which
 * advances players.TurnOrder and broadcasts YourTurnNow. InGoal removes finished players; once
 * none remain, PauseTilEndOfGame broadcasts GameEnd. An AI turn runs through runAITurn and the
 * TriggerAIShot coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class MultiplayerManager : MonoBehaviour {

	public GameObject[] levelPrefabs;
	public PlayerList players;

	public int levelVersion = 1;
	public int aiLevel = 1;

	public UILabel loadingText;

	public Color[] playerColours;

	public Player _localPlayer;
	public AvatarFlickerer af;

	public bool aiInGame;
	public bool recordAI;
	public string aiName;
	public int aiBallData;
	public int aiBall;
	public int aiTrail;
	public int aiAvatar;

	public ChatHandler chatHandler;
	public bool shownTimeup = false;

	public static int opposingPlayerLevel;
	public bool aiTakenShot;
	public static int maxLevel = 30;

	private static MultiplayerManager _multiplayerManager;
	/// <summary>
	/// Player data shared with the billing code: it holds the advert flag and owned themes and is
	/// written by SaveToPrefs.
	/// </summary>
	public Savegame save = new Savegame();


	/// <summary>
	/// A new object named mpManager gets this component, version 1.0.10, a PhotonView fixed at view
	/// ID 99 so every client addresses the same view, and Photon send rates of 30 and 15 per
	/// second. DontDestroyOnLoad runs on every access.
	/// </summary>
	public static MultiplayerManager instance{
		get{

			if(_multiplayerManager == null){

				GameObject mpmanager = new GameObject();
				_multiplayerManager = mpmanager.AddComponent<MultiplayerManager>();
				mpmanager.name = "mpManager";
				_multiplayerManager.versionNumber = "1.0.10";
				mpmanager.AddComponent<PhotonView>();
				mpmanager.GetComponent<PhotonView>().viewID = 99;
				PhotonNetwork.sendRate = 30;
				PhotonNetwork.sendRateOnSerialize = 15;
			}
			
			DontDestroyOnLoad(_multiplayerManager);

			return _multiplayerManager;
		}
	}
	
	public void resetStats()
	{
		if(players)players.ResetIt();
		_localPlayer = null;
		myBall = null;
	}
	

	public GameObject myBall;
	//Change this version number in the "PhotonNetwork.ConnectUsingSettings(version);" method
	//Use each time a new build is uploaded so that new users are forced to download an update
	[SerializeField] string versionNumber;
	public string VersionNumber{
		get{ return versionNumber;}
	}

	private bool _connected = false;
	public bool GetIsConnected{
		get{ return _connected;}
	}


	public void ConnectToPhoton(){
		getLoading();
		if(!PhotonNetwork.connected)
			PhotonNetwork.ConnectUsingSettings( versionNumber );
	}

	/// <summary>
	/// The scene lookups run only while loadingText is unset; after that, the label and avatar
	/// frame found are reused.
	/// </summary>
	public void getLoading(){
		if(!loadingText){
			loadingText = GameObject.Find("LoadingText").GetComponent<UILabel>();
			af= GameObject.Find("AvatarFrame2").GetComponent<AvatarFlickerer>();
			loadingText.text = "Connecting to Server";
		}
	}

	/// <summary>
	/// Pausing drops the connection, and OnDisconnectedFromPhoton then loads the menu.
	/// </summary>
	void OnApplicationPause(bool pause){
		if(pause){
			PhotonNetwork.Disconnect();
		}
	}


	/// <summary>
	/// When offline, this only starts connecting and returns, so no room is joined until the method
	/// is called again.
	/// </summary>
	public void JoinRandomRoom(){
		if(!PhotonNetwork.connected){
			PhotonNetwork.ConnectUsingSettings( versionNumber );
			return;
		}

		if(!loadingText){
			getLoading();
		}

		loadingText.text = "Attempting to join room";
		PhotonNetwork.JoinRandomRoom( );
		
	}


	/// <summary>
	/// Expects loadingText to be set already, for example by getLoading.
	/// </summary>
	public void CreateRandomRoom(){
		loadingText.text = "Creating Single Player Room";
		PhotonNetwork.CreateRoom(string.Empty);
	}


	/// <summary>
	/// When no open room is found, the fallback room is listed, open and capped at two players, so
	/// the next random join can fill it.
	/// </summary>
	void OnPhotonRandomJoinFailed()
	{
		loadingText.text = "Unable to join room, creating new room";
		Debug.Log( "Joining room failed, attempting to create a room" );

		RoomOptions r = new RoomOptions()
		{
			isVisible = true, maxPlayers = 2, isOpen = true
		};
		PhotonNetwork.CreateRoom(string.Empty, r, TypedLobby.Default);


		return;
	}

	void OnPhotonCreateRoomFailed()
	{
		loadingText.text = "Unable to create room, check your connection and try again";
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player){
		CourseController.Instance.StartCoroutine("ShowPlayerDisconnected");
	}

	void OnDisconnectedFromPhoton(){
		Debug.Log("DISCONNECTED FROM PHOTON AND RETURNING TO MAIN MENU");
		Application.LoadLevel("Menu");
	}



	/// <summary>
	/// Type 0 means out of bounds; any other value goes to the in-goal display.
	/// </summary>
	[PunRPC]
	void ShowMessage(int type){
		if(type == 0)CourseController.Instance.StartShowOutOfBounds();
		else CourseController.Instance.StartShowInGoal(type);


	}
	
	[PunRPC]
	void RecieveMessage(int ID){
		Debug.Log("Recieving message: "+ID);
	}

	[PunRPC]
	void ShowOutOfShots(){
		CourseController.Instance.StartCoroutine("ShowOutOfShots");
	}

	[PunRPC]
	void SendChatMessage(string message){
		// Example: "2,5" shows chatHandler.GetMessage(2, 5), while "hi, there" splits into two
		// words that fail parsing and is shown unchanged.
		string[] words = message.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
		int pack, id;
		// A typed line is not "pack,id": it shows as it was sent.
		if(words.Length != 2 || !int.TryParse(words[0], out pack) || !int.TryParse(words[1], out id)){
			AchievementManager.Instance.chatMessage.SetMessage(message);
			return;
		}

		AchievementManager.Instance.chatMessage.SetMessage(AchievementManager.Instance.chatHandler.GetMessage(System.Convert.ToInt32(words[0]), System.Convert.ToInt32(words[1])));

	}


	[PunRPC]
	void QuitGameM(){
		loadLevel.matchesPlayed = 0;
		Constants2.courseFinished = true;
		Debug.Log("QUIT GAME AND RETURNING TO MAIN MENU");
		// Leaves as QuitButton does: the disconnect callback loads the menu.
		PhotonNetwork.Disconnect();
	}
	
	[PunRPC]
	void BallHit(float powerX){
		BallAttachmentController.Instance.HitTehBall(powerX);
	}

	/// <summary>
	/// Returns early until PlayerList exists, then moves each PlayerData object under it and links
	/// each ball to the player whose PhotonView has the same owner.
	/// </summary>
	[PunRPC]
	public void GrabNewPlayer(){

		if(GameObject.Find("PlayerList") == false)return;

		GameObject[] playerObj = GameObject.FindGameObjectsWithTag("PlayerData");
		int whichColour = 0;
		foreach(GameObject obj in playerObj)
		{
			obj.transform.parent = GameObject.Find("PlayerList").transform;
			// Colours go to humans in scan order, so the first human gets colours[0] and the
			// second colours[1]; AI entries take none.
			if(!obj.GetComponent<Player>().amIAI){
				obj.GetComponent<Player>().playerName = obj.GetComponent<PhotonView>().owner.name;
				obj.GetComponent<Player>().level = (int)obj.GetComponent<PhotonView>().owner.customProperties["l"];

				obj.GetComponent<Player>().myColour = obj.GetComponent<Player>().colours[whichColour];
				obj.GetComponent<Player>().playerNumber = obj.GetPhotonView().owner.ID;

				if(obj.GetComponent<PhotonView>().owner.ID == PhotonNetwork.player.ID){
					_localPlayer = obj.GetComponent<Player>();
				}

				whichColour++;	
			}
			else{
				// Integer Random.Range excludes its upper bound, so a local level of 5 gives the
				// AI a level of 5, 6 or 7.
				obj.GetComponent<Player>().level = (int)PhotonNetwork.player.customProperties["l"] + Random.Range(0,3);
				opposingPlayerLevel = obj.GetComponent<Player>().level;
			}

		}

		GameObject[] ball = GameObject.FindGameObjectsWithTag("ball");
		foreach(GameObject b in ball){

			int ownerID = b.GetComponent<PhotonView>().ownerId;
			foreach(GameObject obj in playerObj)
			{
				if(obj.GetComponent<PhotonView>().ownerId == ownerID){
					obj.GetComponent<Player>().myBall = b;

					// Without an AI, balls owned by other clients are made kinematic so local
					// physics doesn't move them; with an AI, every matched ball keeps its physics.
					if(obj.GetComponent<PhotonView>().ownerId != PhotonNetwork.player.ID && !MultiplayerManager.instance.aiInGame) b.rigidbody.isKinematic = true;
					else if(MultiplayerManager.instance.aiInGame) b.rigidbody.isKinematic = false;
				}
			}


		}
	}

	/// <summary>
	/// The master client alone advances the turn order.
	/// </summary>
	public void TurnOver(){
		BallAttachmentController.Instance.ResetCamera();
		TriggerRPC("MyTurnIsOver", PhotonTargets.MasterClient, 0);
	}

	[PunRPC]
	void SendImage(byte[] byteArray){
		// LoadImage replaces the 2x2 placeholder size with the PNG's own dimensions.
		Texture2D texture = new Texture2D(2,2);
		texture.LoadImage(byteArray);
		CourseController.Instance.opponentTexture = texture;
	}

	/// <summary>
	/// Runs on the master client. With two players, TurnOrder 1 becomes 2, and YourTurnNow wraps it
	/// to 0 on every client. Nothing advances once the results screen is shown.
	/// </summary>
	[PunRPC]
	void MyTurnIsOver(int ID){

		Debug.Log("MY TURN IS OVER RPC");
		if(CourseController.Instance.resultsScreenShown){
			return;
		}

		if(players.GetCurrentPlayer().amIAI) CourseController.Instance.SendToGoal();

		players.TurnOrder++;
		TriggerRPC("YourTurnNow", PhotonTargets.All, players.TurnOrder);	
		
	}

	/// <summary>
	/// Closes the room so no one else joins, stores the level, and sends this client's picture as
	/// PNG bytes to the others before the course scene loads.
	/// </summary>
	[PunRPC]
	void StartGame(int level){

		instance.loadingText.text = "Attempting to start game";

		Debug.Log("JOINED ROOM");
		RotatePlanet.TournamentMode = false;
		PhotonNetwork.room.open = false;
		Constants2.currentLevel = level;

		if(CourseController.Instance != null)CourseController.Instance.roomDetails.Clear();

		///transfer image to other player
		if(Constants2.playerImage != null)TriggerRPC("SendImage", PhotonTargets.Others, Constants2.playerImage.EncodeToPNG());

		PhotonNetwork.LoadLevel ("WW_X");
	}

	[PunRPC]
	void StartSinglePlayer(int level){
		instance.loadingText.text = "Starting Single Player Game";

		Debug.Log("JOINED ROOM");
		RotatePlanet.TournamentMode = false;
		PhotonNetwork.room.open = false;
		Constants2.currentLevel = level;
		
		if(CourseController.Instance != null)CourseController.Instance.roomDetails.Clear();

		PhotonNetwork.LoadLevel ("WW_X");
		
	
	}

	/// <summary>
	/// Shows an interstitial unless a purchase or restore set the advert flag.
	/// </summary>
	[PunRPC]
	void NextLevel(int level){

		//admob ad integration

		if(!instance.save.GetAdvert()){
			AdmobAd.Instance().LoadInterstitialAd(true);
		}
		Debug.Log("JOINED ROOM");
		RotatePlanet.TournamentMode = false;
		PhotonNetwork.room.open = false;
		Constants2.currentLevel = level;
		
		PhotonNetwork.LoadLevel ("WW_X");
	}

	/// <summary>
	/// A player matched by playerNumber moves to completedPlayers and leaves the turn list only if
	/// IsInGoal is already true.
	/// </summary>
	[PunRPC]
	void InGoal(int PlayerID){
		Debug.Log("Someone has potted the ball!: "+PlayerID);

		Player remove=null;
		foreach(Player t in players.players){
			
			if(t.playerNumber == PlayerID){
				if(t.IsInGoal){
					players.completedPlayers.Add(t);
					remove = t;
				}
				break;
			}
		}
		
		if(remove != null){
			players.players.Remove(remove);
			// The else below belongs to the inner if, so both branches run only on the master
			// client: with players left, the others get the current TurnOrder, which is
			// incremented afterwards; with none left, the game is marked finished.
			if(PhotonNetwork.isMasterClient)
			if(_multiplayerManager.players.players.Count > 0){
				TriggerRPC("YourTurnNow", PhotonTargets.Others, players.TurnOrder++);
			}
			else{
				CourseController.Instance.gameFinished = true;
				if(!CourseController.Instance.resultsScreenShown) StartCoroutine("PauseTilEndOfGame");
				else CourseController.Instance.resultsScreenShown = true;
				return;
			}

		}

		// On every client, a local player not yet in goal with at most one player left resets the
		// turn to index 0.
		if(!_localPlayer.IsInGoal && players.players.Count <= 1)
			players.TurnOrder = 0;
		else if(players.players.Count < 1){
			CourseController.Instance.gameFinished = true;
			if(!CourseController.Instance.resultsScreenShown)StartCoroutine("PauseTilEndOfGame");
			else CourseController.Instance.resultsScreenShown = true;
		}

		Player player = MultiplayerManager.instance.players.GetCurrentPlayer();
		if(player == null) return;

		if(player.playerNumber == PhotonNetwork.player.ID && !player.amIAI){

				CourseController.Instance.UpdateDisplay(true);
		}
		else CourseController.Instance.UpdateDisplay(false);
	}
	
	/// <summary>
	/// Marks the results as shown, checks at the end of each frame until the turn list is empty,
	/// then has every client show the end screen.
	/// </summary>
	IEnumerator PauseTilEndOfGame(){

		if(CourseController.Instance.resultsScreenShown){
			StopCoroutine("PauseTilEndOfGame");
		}
		CourseController.Instance.resultsScreenShown = true;


		while(_multiplayerManager.players.players.Count > 0){
			yield return new WaitForEndOfFrame();
		}

		TriggerRPC("GameEnd", PhotonTargets.All);
		StopCoroutine("PauseTilEndOfGame");
		
	}

	[PunRPC]
	void GameEnd(){

		CourseController.Instance.ShowEndScreen();
	}

	/// <summary>
	/// Does nothing until the player list exists.
	/// </summary>
	[PunRPC]
	void Ready(int ID){

		if(players == null)return;
		if(players.players == null) return;
		foreach(Player p in players.players){
			if(p.playerNumber == ID){
				p.readyToPlay = true;
			}
		}
	}

	[PunRPC]
	public void ReadyRPC(int ID){
		CourseController.Instance.ReadyRPC(ID);

	}



	[PunRPC]
	void UpdateDisplay(int i){
		CourseController.Instance.UpdateParText(i);
	}

	[PunRPC]
	void ShowTimeUpGopher(){
		CourseController.Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("Time"));
	}

	/// <summary>
	/// A repeat of the current turn is ignored; a new turn is adopted, this client takes ownership
	/// of the shot controller's view, and the ball is placed on the current hole.
	/// </summary>
	[PunRPC]
	void RemindOfTurn(int TurnOrder){
		if(players.TurnOrder == TurnOrder)return;


		players.TurnOrder = TurnOrder;
		BallAttachmentController.Instance.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.player);
		BallAttachmentController.Instance.SetBall(CourseController.Instance._Holes[CourseController.Instance._HoleIndex], GameObject.FindGameObjectsWithTag("ball"));
	}

	/// <summary>
	/// An index past the end wraps to 0: with two players, 2 becomes 0.
	/// </summary>
	[PunRPC]
	void YourTurnNow(int XplayerID){

		CourseController.Instance.ResetRoundTimer();
		
		if(players == null) {players = GameObject.Find("PlayerList").GetComponent<PlayerList>();}
		if(XplayerID >= players.players.Count){
			XplayerID = 0;
		}
		players.TurnOrder = XplayerID;

		// GrabNewPlayer fills in _localPlayer and the ball links whenever _localPlayer is unknown.
		if(_localPlayer == null){
			GrabNewPlayer();
		}

		if(instance.players.GetCurrentPlayer() == null){
			CourseController.Instance.NullPlayers();
			return;
		}

		// Runs on the client whose turn it is, and also whenever the current player is the AI.
		if(players.players[XplayerID].playerNumber == PhotonNetwork.player.ID || players.GetCurrentPlayer().amIAI){
			

			_localPlayer.myBall.GetComponent<MeshRenderer>().enabled = true;
			BallAttachmentController.Instance.ResetCamera();
			if(players.GetCurrentPlayer().amIAI) CourseController.Instance.localAI.myBall.GetComponent<MeshRenderer>().enabled = true;
			CourseController.Instance.showTimeup = false;
			shownTimeup = false;

			// A player already in goal hands the turn straight back to the master client.
			if(players.GetCurrentPlayer().IsInGoal){
				TriggerRPC("MyTurnIsOver", PhotonTargets.MasterClient, 0);
			}
			else{
				if(players.GetOpponent() != null){

					if(players.GetOpponent().IsInGoal){

						// Once the opponent is in goal, a local par equal to or above theirs (for
						// example 4 against 4) makes everyone show the out-of-shots message.
						if(_localPlayer.currentPar >= players.GetOpponent().currentPar){
							instance.TriggerRPC("ShowOutOfShots",PhotonTargets.All);
						}

					}
				}

				BallAttachmentController.Instance.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.player);
				// The else below covers only runAITurn: the AI shoots while its par is below the
				// local player's, and otherwise everyone is shown out of shots.
				if(players.GetCurrentPlayer().amIAI && BallAttachmentController.Instance._BallTransform.gameObject.GetPhotonView().viewID != _localPlayer.playerNumber){

					if(CourseController.Instance.localAI.currentPar >= _localPlayer.currentPar){
						TriggerRPC("ShowOutOfShots",PhotonTargets.All);
					}else
				
					runAITurn();
				}
				BallAttachmentController.Instance.SetBall(CourseController.Instance._Holes[CourseController.Instance._HoleIndex], GameObject.FindGameObjectsWithTag("ball"));
					
			}
		}
		else{
			players.GetCurrentPlayer().myBall.GetComponent<MeshRenderer>().enabled = true;
		}
		
		Player player = instance.players.GetCurrentPlayer();
		if(player == null) return;
		
		if(player.playerNumber == PhotonNetwork.player.ID && !player.amIAI){
			
			CourseController.Instance.UpdateDisplay(true);
		}
		else CourseController.Instance.UpdateDisplay(false);
	}
	
	/// <summary>
	/// After 1 to 2 seconds, values 6 to 9 of Random.Range(0,10) pass, so four rolls in ten send a
	/// random chat line.
	/// </summary>
	IEnumerator ShotFired(){
		yield return new WaitForSeconds(Random.Range(1f,2f));
		if(Random.Range(0,10) > 5)instance.TriggerRPC("SendChatMessage", PhotonTargets.All, BannedWords.GetRandomBallFired());
	}

	/// <summary>
	/// aiTakenShot is set before the coroutine starts, so it stays up through the three-second
	/// wait.
	/// </summary>
	public void runAITurn(){
		
		BallAttachmentController.Instance.ResetCamera();
		instance.aiTakenShot = true;
		StartCoroutine("TriggerAIShot");

	}


	/// <summary>
	/// The inRoom checks between steps stop the shot once the room is left. The AI aims from
	/// recorded data while shots remain and the level isn't 8, and otherwise at the hole's end.
	/// </summary>
	IEnumerator TriggerAIShot(){

		if(!PhotonNetwork.inRoom)yield break;


		StartCoroutine("ShotFired");
		
		if(CourseController.Instance.localAI.myBall != BallAttachmentController.Instance._BallTransform.gameObject){
			BallAttachmentController.Instance._BallTransform = CourseController.Instance.localAI.myBall.transform;
			BallAttachmentController.Instance._BallRigidBody = CourseController.Instance.localAI.myBall.rigidbody;
		}

		Debug.Log("TRIGGERING AI SHOT");
		
		BallAttachmentController.Instance.StoreOriginalPos();
		
		yield return new WaitForSeconds(3);

		if(!PhotonNetwork.inRoom)yield break;
	
		
		if(CourseController.Instance.turnAI < CourseController.Instance.recordedData.shots.Length && Constants2.currentLevel != 8) {
			if(BallAttachmentController.Instance._Transform) {
				CourseController.Instance.AILookAt();
			}
		} else {
			BallAttachmentController.Instance.AlignToHole(CourseController.Instance._Holes[CourseController.Instance._HoleIndex]._End);
		}

		if(!PhotonNetwork.inRoom)yield break;
		
		shotstaken++;
		
		if(PhotonNetwork.inRoom) CourseController.Instance.AITakeShot();

		Debug.Log("SHOTS TAKEN: "+shotstaken);

		StopCoroutine("TriggerAIShot");
	}
	
	/// <summary>
	/// Only incremented and logged in the code shown.
	/// </summary>
	int shotstaken = 0;

	/// <summary>
	/// Each overload sends through this object's PhotonView with one typed argument or none.
	/// </summary>
	public void TriggerRPC(string rpcName, PhotonTargets target, ExitGames.Client.Photon.Hashtable hashTable){
		GetComponent<PhotonView>().RPC(rpcName, target, hashTable);
	}
	public void TriggerRPC(string rpcName, PhotonTargets target){
		GetComponent<PhotonView>().RPC(rpcName, target);
	}
	public void TriggerRPC(string rpcName, PhotonTargets target, int data){
		GetComponent<PhotonView>().RPC(rpcName, target, data);
	}
	
	public void TriggerRPC(string rpcName, PhotonTargets target, string data){
		GetComponent<PhotonView>().RPC(rpcName, target, data);
	}
	
	public void TriggerRPC(string rpcName, PhotonTargets target, bool data){
		GetComponent<PhotonView>().RPC(rpcName, target, data);
	}
	
	public void TriggerRPC(string rpcName, PhotonTargets target, float data){
		GetComponent<PhotonView>().RPC(rpcName, target, data);
	}

	public void TriggerRPC(string rpcName, PhotonTargets target, byte[] bytearray){
		GetComponent<PhotonView>().RPC(rpcName, target, bytearray);
	}

}
