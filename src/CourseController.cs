/*
 * Runs a turn-based networked mini golf course in a Unity scene. Start spawns the local player's
 * data object and ball over Photon, can add a scene-owned computer opponent that replays shots
 * read from a JSON text resource, and binds UI objects by name. Update waits until every player
 * reports ready, starts the hole once, and then runs each turn: a 20-second shot clock, aim and an
 * oscillating power meter, and detection of when a hit ball settles. Coroutines show two-second
 * banners for out of bounds, holing out, time up and running out of shots, and they pass control
 * on through MultiplayerManager RPCs. ShowEndScreen scores the two players and fills the result
 * frames.
 */
using System;
using System.Collections;
using ExitGames.Client.Photon;
using UnityEngine;

public class CourseController : MonoBehaviour
{
	/// <summary>
	/// Exclusive upper bound for the level ReadyClicked picks: the integer Random.Range(0, 30)
	/// yields 0 to 29.
	/// </summary>
	public static int MAX_LEVEL = 30;
    /// <summary>
    /// Set in Awake and cleared by ResetController; the coroutines and other scripts reach the
    /// course through it, and a later course's Awake overwrites it.
    /// </summary>
    public static CourseController Instance;
	public bool resultsScreenShown;

	#region Public Vars
	/// <summary>
	/// Indexed by _HoleIndex, which Start reads from PlayerPrefs; when the index is past the end,
	/// SetHole shows the panels but sets up no hole.
	/// </summary>
	public HoleController[] _Holes;
	public int _HoleIndex;
	public GameObject _endGamePanelSP;
	public LayerMask _GroundLayerMask;
	public bool resetWins = false;
	public Vector3 _LastPosition;
	public Transform _LastTransform;

	/// <summary>
	/// Stays false until endIntro runs. While false, UpdateDisplay hides the game panel and Update
	/// keeps the power panel hidden even when aiming is allowed.
	/// </summary>
	private bool _introEnded = false;
	/// <summary>
	/// True while a hit ball is in motion, so Update watches the ball's speed instead of aim input.
	/// A hit sets it, and Update clears it after 1.5 seconds of slow rolling. SetHole also clears
	/// it.
	/// </summary>
	public bool _ShouldUpdate;
	public bool _ShowingTutorial;
	/// <summary>
	/// Seconds before the first ambient clip; later gaps are random, set in Update.
	/// </summary>
	public float _AudioStartDelay = 5.0f;
	public bool _gameQuitting;

	public TextAsset[] levelData;
	public string _CourseID;

	public Gopher gopher;
	public GameObject oob;
	public GameObject inHole;
	public GameObject holeInOne;
	public GameObject outOfTime;
	public GameObject playerDisconnected;
	public GameObject outOfShots;
	public GameObject youLose;

	//status
	public float _IdleTimer;
	/// <summary>
	/// Meter value, kept between 1 and 100 while aiming. SetHole starts it at 10, and HitBallButton
	/// only hits when it is above zero.
	/// </summary>
	public float _PowerValue;
	/// <summary>
	/// Seconds the current direction button has been held. Each press resets it, so turning
	/// restarts slowly.
	/// </summary>
	public float _DownTimer;
	/// <summary>
	/// When true, the arrow buttons push the ball sideways along the hole start's right axis
	/// instead of turning the aim, and drag aiming is blocked.
	/// </summary>
	private bool _IsPlacingBall;
	/// <summary>
	/// Blocks drag aiming. SetHole and ShowOutOfBounds clear it.
	/// </summary>
	private bool _IsOutOfBounds;
	/// <summary>
	/// Set by CourseOver; once true, OnDrag ignores every gesture.
	/// </summary>
	private bool _IsCourseOver;
	private bool _IsOutOfBoundsCoroutine;
	#endregion

	#region Public UI Elements
	public GameObject _GamePowerPanel;
	public GameObject _GameDirectionPanel;
	public GameObject _GamePanel;
	public GameObject _MenuPanel;
	public GameObject _LeftArrowButton;
	public GameObject _RightArrowButton;
	public GameObject _endGamePanel;
	public GameObject _loadingPanel;
	public GameObject _rateMePanel;
	public GameObject _TournyWindow;
	public GameObject _LoadingWindow;

	public UILabel _InfoLabel;
	public UILabel _PowerLabel;
	public UILabel _HitBallLabel;
	public UILabel _HoleLabel;
	public UILabel _MenuLabel;
	public UILabel _endGameLabel;
	private UILabel _HitsLabel;
	public UILabel RoundTimeLabel;
	private UILabel _levelNumber;
	private UILabel _parNumber;
	
	/// <summary>
	/// Aim rotation saved before the overview flight moves the camera rig; endIntro puts it back.
	/// </summary>
	private Quaternion _OriginalOrientation;
	/// <summary>
	/// -1, 0 or 1 from the left, release and right buttons; Update reads the sign to choose the
	/// turn direction.
	/// </summary>
	private int _Direction;
	private int _PowerDirection;
	private int _Score = 0;
	#endregion

	#region Private Vars
	public Texture2D opponentTexture;
	public GameObject _Laser;
	public GameObject _Pointer;
	public GameObject _Arrow;
	public AudioClip[] _AudioClips;
	/// <summary>
	/// Counts down to the next ambient clip. After a clip starts it is set to a whole number from
	/// 30 to 59 seconds.
	/// </summary>
	private float _AudioTimer;
	#endregion

	#region Variables
	public Player localPlayer;
	/// <summary>
	/// Room custom-property table. UpdateTimer writes "ST" into it and pushes the whole table, so
	/// it must be assigned before that call.
	/// </summary>
	public ExitGames.Client.Photon.Hashtable roomDetails;
    public UITexture _PowerBar;
    /// <summary>
    /// Seconds on the current shot clock. Over 20 means time up. A hit, ResetRoundTimer and the
    /// time-up coroutine reset it.
    /// </summary>
    private float _roundTimer;
    /// <summary>
    /// Becomes true once PlayerList.EveryoneReady reports true; gameStarted then makes Update call
    /// StartGame exactly once.
    /// </summary>
    public bool ready;
    public bool gameStarted;
	public Transform cameraFocus;
	/// <summary>
	/// Set by ShowOutOfShots. Once true, the in-goal coroutines skip their result banners.
	/// </summary>
	public bool dialogEnded;
	/// <summary>
	/// Makes Update send TurnOver once per hit. A hit clears it, and the first frame after the ball
	/// settles sets it again.
	/// </summary>
	private bool _submittedRPC;
	/// <summary>
	/// Index into recordedData for the computer's next shot. AILookAt reads the rotation at this
	/// index and AITakeShot then advances it, so the look has to come before the shot.
	/// </summary>
	public int turnAI;
	public Player localAI;
	private bool _skipTutorial;
	/// <summary>
	/// Static, so these counts outlast the scene; ShowEndScreen adds to them from each result frame
	/// it fills.
	/// </summary>
	public static int wins;
	public static int losses;
	public bool gameFinished;
	/// <summary>
	/// Set the first time the local player's shot clock runs out. While it is true, a later expiry
	/// starts no new penalty stroke or banner.
	/// </summary>
	public bool showTimeup = false;

	#endregion

	#region UI_Methods
    public void QuitButton()
    {
        // Disconnecting from the Photon server ends the room session for this client.
        PhotonNetwork.Disconnect();
    }

	public void ResetController()
	{
		Instance = null;
	}

	/// <summary>
	/// Stops the shot clock in Update through _gameQuitting. When it is the local player's turn, it
	/// tells the master client that the turn is over, and it does this before disconnecting,
	/// because an RPC can't go out after the client has disconnected.
	/// </summary>
	public void QuitGame()
    {
        _gameQuitting = true;

        if (MultiplayerManager.instance.players.GetCurrentPlayer().playerNumber == PhotonNetwork.player.ID)
        {
            MultiplayerManager.instance.TriggerRPC("MyTurnIsOver", PhotonTargets.MasterClient, PhotonNetwork.player.ID);
        }
        PhotonNetwork.Disconnect();
    }

    public void NextHole()
    {
        // Only the master client chooses, and the choice goes to all clients, so every client
        // loads the same level. The integer range gives 0 to 17.
        if (PhotonNetwork.isMasterClient)
        {
            MultiplayerManager.instance.TriggerRPC("NextLevel", PhotonTargets.All, UnityEngine.Random.Range(0, 18));
        }
    }
    #endregion

    #region AdEvents
    private void addEvents() 
	{ 
		// The Admob events are static. Start subscribes once, and OnDestroy removes the same five
		// handlers.
		AdmobAdAgent.OnAdShown += new AdmobAdAgent.OnAdShown_Delegate(adShown);
		AdmobAdAgent.OnPresentScreenInterstitial += new AdmobAdAgent.OnPresentScreenInterstitial_Delegate(adShown);
		AdmobAdAgent.OnDismissScreenInterstitial += new AdmobAdAgent.OnDismissScreenInterstitial_Delegate(dismissAd);
		AdmobAdAgent.OnFailedToReceiveAdInterstitial += new  AdmobAdAgent.OnFailedToReceiveAdInterstitial_Delegate(adFailed);
		AdmobAdAgent.OnReceiveAdInterstitial += new AdmobAdAgent.OnReceiveAdInterstitial_Delegate(adLoaded);
	}

	// The ad events are static: the course that added its handlers takes them off when it unloads.
	private void OnDestroy()
	{
		AdmobAdAgent.OnAdShown -= adShown;
		AdmobAdAgent.OnPresentScreenInterstitial -= adShown;
		AdmobAdAgent.OnDismissScreenInterstitial -= dismissAd;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial -= adFailed;
		AdmobAdAgent.OnReceiveAdInterstitial -= adLoaded;
	}

	private void adLoaded()
	{
		Debug.Log("Ad loaded");
	}

	public void UpdateTimer(double time)
	{
		// Writes the value under the "ST" key and sends the whole table as room properties, so the
		// other clients receive it as well.
		roomDetails["ST"] = time;
		PhotonNetwork.room.SetCustomProperties(roomDetails);
	}
	private void adFailed(string err)
	{
		// After a failure, and also after a dismissal in dismissAd, another interstitial is
		// requested whenever the saved advert flag is false, so an ad is always queued again.
		if (!MultiplayerManager.instance.save.GetAdvert())
		{
			AdmobAd.Instance().LoadInterstitialAd(true);
		}

		Debug.Log("Failed to load Ad");
	}

	private void adShown()
	{
		Debug.Log("Ad shown on screen");
	}

	private void dismissAd()
	{
		if (!MultiplayerManager.instance.save.GetAdvert())
		{
			AdmobAd.Instance().LoadInterstitialAd(true);
		}

		Debug.Log("Ad dismissed");
	}
	#endregion
	#region UserInput
	public void ReadyClicked()
	{
			// The master rolls a level from 0 to MAX_LEVEL - 1 and rolls again while the result
			// equals the current level. For example, with current level 7 a roll of 7 is
			// discarded, and a roll of 12 is sent to every client.
			if(PhotonNetwork.isMasterClient)
			{
			int newLevel = UnityEngine.Random.Range(0, MAX_LEVEL);
			while (newLevel == Constants2.currentLevel)
			{
				newLevel = UnityEngine.Random.Range(0, MAX_LEVEL);
			}

				MultiplayerManager.instance.TriggerRPC("NextLevel", PhotonTargets.All, newLevel);
			}
	}

    /// <summary>
    /// Marks the calling player's result frame as ready. It also marks any frame whose PlayerID is
    /// 92, the owner value ShowEndScreen gives the computer player's frame, so that frame never
    /// holds things up. On the master client, every call then sends NextLevel with a level from 0
    /// to 17.
    /// </summary>
    public void ReadyRPC(int ID)
    {
        loadLevel loadScript = GameObject.Find("LevelLoader").GetComponent<loadLevel>();

        foreach (EndFrame q in loadScript.playerFrames)
        {
            if (q.PlayerID == ID)
            {
                q.SetPlayerAsReady();
            } else if (q.PlayerID == 92)
            {
                q.SetPlayerAsReady();
            }
        }
        if (PhotonNetwork.isMasterClient)
        {
			int newLevel = UnityEngine.Random.Range(0, 18);
            MultiplayerManager.instance.TriggerRPC("NextLevel", PhotonTargets.All, newLevel);
        }
    }

	public void HitBallButton()
	{
         // A power of zero or less does nothing.
         if (_PowerValue > 0)
         {
             SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Swing");

             _submittedRPC = false;
             // The ball's position before the hit is saved so that IsOutOfBounds can put the ball
             // back there.
             localPlayer.previousBallPosition = BallAttachmentController.Instance._Transform.position;
             _roundTimer = 0;
             // Zeroing the clock and setting _ShouldUpdate hands Update over to watching the
             // rolling ball. AddPutt then counts the stroke and sends it to the other clients
             // before the ball moves.
             _ShouldUpdate = true;
             AddPutt();
             BallAttachmentController.Instance.HitBall(_PowerValue);
             _GamePowerPanel.SetActive(false);
             _GameDirectionPanel.SetActive(false);
             _IdleTimer = 0;
             _Arrow.SetActive(false);

             // Recording mode grows both arrays to turnNumber and fills the last slot. turnNumber
             // starts at 1, so the first shot writes index 0 of a one-element array. On the third
             // shot the arrays grow to 3, index 2 is written and turnNumber becomes 4.
             if (MultiplayerManager.instance.recordAI)
             {
                 Array.Resize(ref recordedData.power, turnNumber);
                 Array.Resize(ref recordedData.shots, turnNumber);
                 recordedData.power[turnNumber - 1] = _PowerValue;
                 recordedData.shots[turnNumber - 1] = BallAttachmentController.Instance._Transform.rotation;

                 turnNumber++;
             }
         }
	}

	/// <summary>
	/// Takes the computer's shot using the rotation AILookAt has already set. It does nothing
	/// outside a room.
	/// </summary>
	public void AITakeShot()
	{
	    if (!PhotonNetwork.inRoom)
	    {
            return;
	    }

        _submittedRPC = false;

	    if (localAI)
	    {
            // Saved so that an out-of-bounds shot puts the computer's ball back here.
            localAI.previousBallPosition = BallAttachmentController.Instance._Transform.position;
        }
		_ShouldUpdate = true;

		AddPutt();

        bool awfulFinish = false;
		// Recorded power is replayed for every index except the last recorded one. With four
		// recorded entries, turns 0 to 2 replay, and turn 3 and later use the fallback below.
		if (turnAI < recordedData.power.Length)
        {
            if (turnAI < recordedData.power.Length - 1)
            {
                BallAttachmentController.Instance.HitBall(recordedData.power[turnAI]);
            } else
            {
                awfulFinish = true;
            }
        } else
        {
            awfulFinish = true;
        }

        if (awfulFinish)
        {
            // The fallback aims straight at the hole end and picks power from the ball's distance
            // to the object named "Goal".
            BallAttachmentController.Instance.AlignToHole(Instance._Holes[Instance._HoleIndex]._End);
            float d = Vector3.Distance(BallAttachmentController.Instance._BallTransform.position, GameObject.Find("Goal").transform.position);
            Debug.Log("Distance: " + d);

            // Distance bands: up to 10 gives 5, up to 20 gives 10, up to 30 gives 20, up to 40
            // gives 30, up to 50 gives 40, and anything farther keeps 50. A ball 25 units away is
            // hit with power 20.
            float power = 50f;
            if (d <= 10.0f)
            {
                power = 5.0f;
            } else if (d <= 20.0f)
            {
                power = 10.0f;
            } else if (d <= 30.0f)
            {
                power = 20.0f;
            } else if (d <= 40.0f)
            {
                power = 30.0f;
            } else if (d <= 50.0f)
            {
                power = 40.0f;
            }

            BallAttachmentController.Instance.HitBall(power);
        }

        _GamePowerPanel.SetActive(false);
        _GameDirectionPanel.SetActive(false);
        _IdleTimer = 0;
        _Arrow.SetActive(false);

        // Advances to the next recorded shot, which the next AILookAt reads.
        turnAI++;
	}

    /// <summary>
    /// Turns the aim to the recorded rotation for the coming shot. turnAI must be below
    /// shots.Length, or the array index throws.
    /// </summary>
    public void AILookAt()
	{
		BallAttachmentController.Instance.AlignToHole(recordedData.shots[turnAI]);
	}

	public void LeftButton()
	{
		// Setting the direction and zeroing the hold timer restarts the turning ramp that Update
		// drives.
		_Direction = -1;
        _DownTimer = 0;
	}

	public void RightButton()
	{
		_Direction = 1;
        _DownTimer = 0;
	}

	public void DirectionButtonRelease()
	{
		_Direction = 0;
	}

	public void PlusButton()
	{
		// Zeroing the hold timer here shares _DownTimer with the direction buttons.
		_PowerDirection = 1;
        _DownTimer = 0;
	}

	public void MinusButton()
	{
		_PowerDirection = -1;
        _DownTimer = 0;
	}

	public void PowerButtonRelease()
	{
		_PowerDirection = 0;
	}

    /// <summary>
    /// Signed meter speed in units per second. Update flips its sign at 100 and at 1, so the meter
    /// sweeps from 1 to 100 in about 1.98 seconds (99 / 50) and then back.
    /// </summary>
    private float _PowerModifier = 50f;

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only a pause disconnects; resuming does nothing here.
        if (pauseStatus)
        {
            PhotonNetwork.Disconnect();
        }
    }

    void Awake()
    {
        // Awake runs before any Start in the scene, so other scripts' Start methods can already
        // use Instance.
        Instance = this;
    }

    /// <summary>
    /// Points BallAttachmentController at the given ball's transform, rigidbody and audio source,
    /// so the camera and sounds follow that ball. With null it only asks MultiplayerManager to
    /// fetch the player again.
    /// </summary>
    private void UpdateCameraThingy(GameObject thing)
    {
        if (thing == null)
        {
            MultiplayerManager.instance.GrabNewPlayer();
        }

        if (thing != null)
        {
            BallAttachmentController.Instance._BallTransform = thing.transform;
            BallAttachmentController.Instance._BallRigidBody = thing.rigidbody;
            BallAttachmentController.Instance._BallAudioSource = thing.GetComponent<AudioSource>();
            BallAttachmentController.Instance._BallAttachmentAudioSource = thing.GetComponent<AudioSource>();
        }
    }

    IEnumerator StartChat()
    {
        // The integer ranges give a delay of 2, 3 or 4 seconds. A roll from 4 to 9 out of 0 to 9
        // sends the greeting, which is 6 times in 10.
        yield return new WaitForSeconds(UnityEngine.Random.Range(2, 5));
        if(UnityEngine.Random.Range(0, 10) > 3)
        {
            MultiplayerManager.instance.TriggerRPC("SendChatMessage", PhotonTargets.All, BannedWords.GetGreeting());
        }
    }

	#endregion

	#region Unity Methods
    void Start()
    {
        // The gopher starts hidden; UpdateDisplay and ShowGopher show it between turns.
        gopher = GameObject.Find("Gopher").GetComponent<Gopher>();
        gopher.HideGopher();

        // Network-instantiates this client's player object, names it with the Photon ID and player
        // name, and parents it under PlayerList.
        GameObject myPlayer = PhotonNetwork.Instantiate("PlayerData", Vector3.zero, Quaternion.identity, 0);
        localPlayer = myPlayer.GetComponent<Player>();
        localPlayer.SetupPlayer(PhotonNetwork.player.ID, PhotonNetwork.playerName);
        localPlayer.transform.parent = GameObject.Find("PlayerList").transform;

        // Buffered, so clients that join later also run GrabNewPlayer for this player.
        MultiplayerManager.instance.TriggerRPC("GrabNewPlayer", PhotonTargets.OthersBuffered);
        MultiplayerManager.instance.players = GameObject.Find("PlayerList").GetComponent<PlayerList>();

        // The prefab name is "Ball" plus the saved current ball item. The trail resource is chosen
        // the same way and parented to the ball so it follows the ball.
        localPlayer.myBall = PhotonNetwork.Instantiate("Ball" +
                                                       MultiplayerManager.instance.save.GetCurrent(ItemType.BALL),
            Vector3.zero, Quaternion.identity, 0);
        GameObject myTrail =
            GameObject.Instantiate(Resources.Load("Trail" + MultiplayerManager.instance.save.GetCurrent(ItemType.TRAIL)), Vector3.zero, Quaternion.identity) as GameObject;
        myTrail.transform.parent = localPlayer.myBall.transform;

        MultiplayerManager.instance.players.players.Add(localPlayer);

        // A second real player in the room turns the computer opponent off.
        if (PhotonNetwork.room.playerCount > 1)
        {
            MultiplayerManager.instance.aiInGame = false;
        }

        // Sets up the computer opponent as scene objects, not owned by the local player. It takes
        // player number local ID + 1 and the second colour, while the local player takes the
        // first. Its ball is made non-kinematic and it is marked ready to play when it is created.
        if (MultiplayerManager.instance.aiInGame)
	    {
            Debug.Log("adding ai");
	        localPlayer.GetComponent<Player>().myColour = localPlayer.GetComponent<Player>().colours[0];
            localPlayer.GetComponent<Player>().playerNumber = localPlayer.gameObject.GetPhotonView().owner.ID;

            GameObject aiPlayerData = PhotonNetwork.InstantiateSceneObject("PlayerData", Vector3.zero, Quaternion.identity,
	            0, null);
	        localAI = aiPlayerData.GetComponent<Player>();
	        localAI.amIAI = true;

            BannedWords.LoadWords();

	        localAI.SetupPlayer(PhotonNetwork.player.ID + 1, MultiplayerManager.instance.aiName);
            localAI.transform.parent = GameObject.Find("PlayerList").transform;

	        localAI.GetComponent<Player>().myColour = localAI.GetComponent<Player>().colours[1];
            localAI.GetComponent<Player>().playerNumber = localPlayer.gameObject.GetPhotonView().owner.ID + 1;

            localAI.myBall =
	            PhotonNetwork.InstantiateSceneObject("Ball" + MultiplayerManager.instance.aiBall,
	                Vector3.zero, Quaternion.identity, 0, null);

	        MultiplayerManager.instance.players.players.Add(localAI);
	        localAI.myBall.rigidbody.isKinematic = false;

            localAI.readyToPlay = true;

	        GameObject dadTrail =
	            GameObject.Instantiate(Resources.Load("Trail" + MultiplayerManager.instance.aiTrail), Vector3.zero, Quaternion.identity) as GameObject;

	        dadTrail.transform.parent = localAI.myBall.transform;

            StartCoroutine("StartChat");
	    }

        // Level numbers start at 1; zero or a negative value is raised to 1.
        if (Constants2.currentLevel <= 0)
        {
            Constants2.currentLevel = 1;
        }

        TextAsset leveldata = null;

        // Loads a resource named "level" + level + "_" + a variant from 1 to 17, rolling again
        // until one exists. For level 3 it might load "level3_12".
        while (leveldata == null)
        {
            leveldata = (TextAsset)Resources.Load("level" + Constants2.currentLevel + "_" + UnityEngine.Random.Range(1, 18), typeof(TextAsset));
        }

        if (leveldata != null)
        {
            // TurnCount sizes the replay arrays. POWER gives each shot's power, and SHOTSX,
            // SHOTSY, SHOTSZ and SHOTSW give each shot's rotation, the same layout ShowInGoal
            // writes in recording mode.
            var N = SimpleJSON.JSONNode.Parse(leveldata.text);
            int turnCount = N["TurnCount"].AsInt;

            Debug.Log(N.ToString());

            Array.Resize(ref recordedData.power, turnCount);
            Array.Resize(ref recordedData.shots, turnCount);

            Debug.Log("GETTING AI DATA ----------------------------");
            Debug.Log("TURN AMOUNT " + turnCount);

            for (int i = 0; i < turnCount; i++)
            {
                recordedData.power[i] = N["POWER"][i].AsFloat;

                Quaternion quart = new Quaternion();
                quart.w = 1.000f;
                quart.x = N["SHOTSX"][i].AsFloat;
                quart.y = N["SHOTSY"][i].AsFloat;
                quart.z = N["SHOTSZ"][i].AsFloat;
                quart.w = N["SHOTSW"][i].AsFloat;
                recordedData.shots[i] = quart;
            }
        }

		// Handlers are added here and removed in OnDestroy.
		addEvents();
		BallAttachmentController.Instance.InitBall();

		// PlayerPrefs.GetInt returns 0 when the key is absent, so the first hole is the default.
		_HoleIndex = PlayerPrefs.GetInt("level");
		_AudioTimer = _AudioStartDelay;
		// GameObject.Find only returns active objects. The banners are therefore found first and
		// only then hidden, and the references are kept because a later Find would not see them.
		_levelNumber = GameObject.Find("levelNumber").GetComponent<UILabel>();
		_parNumber = GameObject.Find("parNumber").GetComponent<UILabel>();
		_HitsLabel = GameObject.Find("HitsLabel").GetComponent<UILabel>();
		_InfoLabel = GameObject.Find("InfoLabelGame").GetComponent<UILabel>();
		oob = GameObject.Find("OutOfBounds");
		inHole = GameObject.Find("InHole");
		holeInOne = GameObject.Find("HoleInOne");
		outOfTime = GameObject.Find("TimeUp");
		playerDisconnected = GameObject.Find("PlayerDisconnected");
		outOfShots = GameObject.Find("OutOfShots");
		youLose = GameObject.Find("PlayerLost");

		oob.SetActive(false);
		inHole.SetActive(false);
		holeInOne.SetActive(false);
		outOfTime.SetActive(false);
		outOfShots.SetActive(false);
		youLose.SetActive(false);
		playerDisconnected.SetActive(false);

		_HitsLabel = GameObject.Find("HitsLabel").GetComponent<UILabel>();
		_PowerBar = GameObject.Find("NewPowerBarIcon").GetComponent<UITexture>();
		_GamePowerPanel = GameObject.Find("GamePowerPanel");
		_GamePowerPanel.SetActive(false);
		_GameDirectionPanel = GameObject.Find("GameDirectionPanel");
		_GamePanel = GameObject.Find("GamePanel");
		_MenuPanel = GameObject.Find("MenuPanel");
		_LeftArrowButton = GameObject.Find("LeftButton");
		_RightArrowButton = GameObject.Find("RightButton");
		_endGamePanel = GameObject.Find("endGamePanel");
        _endGamePanelSP = GameObject.Find("endGamePanelSP");

		_loadingPanel = GameObject.Find("loadingPanel");
		_rateMePanel = GameObject.Find("rateMePanel");
		_Arrow = GameObject.Find("Arrow");
        RoundTimeLabel = GameObject.Find("TimeLabel").GetComponent<UILabel>();
		_LoadingWindow = GameObject.Find("LoadingScreen");

		_GamePanel.SetActive(false);

        // Without a current player, setup stops here: no display update and no Ready RPC.
        Player p = MultiplayerManager.instance.players.GetCurrentPlayer();
        if (p == null)
        {
            return;
        }

        // The controls show only when the current turn belongs to this client's human player.
        if (p.playerNumber == PhotonNetwork.player.ID && !p.amIAI)
        {
            Instance.UpdateDisplay(true);
        }
		else
        {
            Instance.UpdateDisplay(false);
        }

        // Buffered to everyone with this client's ID, so late joiners also count this player as
        // ready.
        MultiplayerManager.instance.TriggerRPC("Ready", PhotonTargets.AllBuffered, PhotonNetwork.player.ID);
        UpdateCameraThingy(MultiplayerManager.instance.players.GetPlayerBall());
    }

    /// <summary>
    /// Called once from Update after everyone is ready. It fills the par label and then sets up the
    /// hole.
    /// </summary>
    public void StartGame()
    {
        _parNumber.text = Constants2.par + "";
        setHoleNumber();
        SetHole();
    }

    public void ResetRoundTimer()
    {
        _roundTimer = 0;
        // Also clears MultiplayerManager.aiTakenShot along with the clock.
        MultiplayerManager.instance.aiTakenShot = false;
    }

	public void setHoleNumber()
	{
	}
    #endregion

	/// <summary>
	/// Returns early when the current player already has strokes, so a repeated call mid-hole
	/// changes nothing. Otherwise it shows the current hole, resets the counters, places the ball,
	/// and starts the overview flight that leads into the first turn.
	/// </summary>
	public void SetHole()
	{
		if (MultiplayerManager.instance.players.GetCurrentPlayer().currentPar > 0)
		{
			return;
		}
		_GamePanel.SetActive(true);
		_MenuPanel.SetActive(false);
		_endGamePanel.SetActive(false);
        _endGamePanelSP.SetActive(false);
		_ShouldUpdate = false;
		_ShowingTutorial = false;
        localPlayer.currentPar = 0;
		_IdleTimer = 0;
		_HitsLabel.text = "0";

        if (_HoleIndex < _Holes.Length)
		{
			_Holes[_HoleIndex].gameObject.SetActive(true);
			_Holes[_HoleIndex].SetStartCubes(true);

            _IsOutOfBounds = false;
            _IsOutOfBoundsCoroutine = false;
			_InfoLabel.gameObject.SetActive(false);

			// Every object tagged "ball" is passed, so the controller can place all the balls at
			// this hole.
			BallAttachmentController.Instance.SetBall(_Holes[_HoleIndex], GameObject.FindGameObjectsWithTag("ball"));

			_Direction = 0;
			_PowerDirection = 0;
			// Each hole's meter starts at 10; Update moves it from there.
			_PowerValue = 10;

            // Before any shot, an out-of-bounds ball returns to the hole's start.
            localPlayer.previousBallPosition = _Holes[_HoleIndex]._Start.position;
            if (localAI)
            {
                localAI.previousBallPosition = _Holes[_HoleIndex]._Start.position;
            }

          StartCoroutine(HoleOverview());
        _GamePanel.SetActive(true);
        _endGamePanel.SetActive(false);
        _endGamePanelSP.SetActive(false);
        }
	}

	public void SkipTutorial()
	{
		_skipTutorial = true;
	}

	/// <summary>
	/// Parks the camera rig high over the course, tilts it down 45 degrees, and orbits cameraFocus
	/// at 40 degrees a second until the yaw reaches 180, about 4.5 seconds from yaw 0. Skipping
	/// jumps straight to the end. Both paths end the intro, and only the full flight also resets
	/// the camera.
	/// </summary>
	IEnumerator HoleOverview()
	{
        BallAttachmentController.Instance.HideGolfer();
        _LoadingWindow.SetActive(false);
		_Arrow.SetActive(false);
		BallAttachmentController.Instance._IsOverView = true;
		_OriginalOrientation = BallAttachmentController.Instance._Transform.rotation;
		BallAttachmentController.Instance._Transform.position = new Vector3(14.3F, 400F, -250F);
		BallAttachmentController.Instance._Transform.rotation = Quaternion.Euler(45,0,0);

		while (BallAttachmentController.Instance._Transform.rotation.eulerAngles.y < 180)
		{
			BallAttachmentController.Instance._Transform.RotateAround(cameraFocus.position, Vector3.up, 40 * Time.deltaTime);
			if (_skipTutorial)
			{
				attatchHole();
				startGameIntro();
				endIntro();
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}

		attatchHole();
		startGameIntro();
		if (_skipTutorial)
		{
			endIntro();
			yield break;
		}
		endIntro();
		BallAttachmentController.Instance.ResetCamera();
		yield return null;
	}

	/// <summary>
	/// Puts the rig 200 units above the current hole, pitched 70 degrees down.
	/// </summary>
	public void attatchHole()
	{
		Vector3 pos = _Holes[_HoleIndex].transform.position;
		pos = new Vector3(pos.x, pos.y + 200, pos.z);
		BallAttachmentController.Instance._Transform.position = pos;
		BallAttachmentController.Instance._Transform.rotation = Quaternion.Euler(70, 0, 0);
	}

	public void startGameIntro()
	{
        _GamePowerPanel.SetActive(false);
    }

	/// <summary>
	/// Gives the aim back to the player. It restores the saved orientation, sets the near clip to
	/// 1, and enables PhotonTransformView so the rig syncs again. The master client then sends
	/// YourTurnNow with 0, buffered so late joiners get it.
	/// </summary>
	public void endIntro()
	{
		BallAttachmentController.Instance._IsOverView = false;
		BallAttachmentController.Instance._Camera.nearClipPlane = 1;
		BallAttachmentController.Instance._Transform.rotation = _OriginalOrientation;
		BallAttachmentController.Instance.GetComponent<PhotonTransformView>().enabled = true;

        // Find returns null when IntroPanel is absent or already inactive; the catch lets the
        // intro end anyway.
        try
        {
            GameObject.Find("IntroPanel").SetActive(false);
        }
        catch
        {
            
        }
        _introEnded = true;

        if (PhotonNetwork.isMasterClient)
        {
            MultiplayerManager.instance.TriggerRPC("YourTurnNow", PhotonTargets.AllBuffered, 0);
        }

        _LoadingWindow.SetActive(false);
    }

	public void CourseOver()
	{
		Debug.Log("CourseOver");
		_IsCourseOver = true;
		_InfoLabel.text = "Game Over";
	}

	public void ShowGopher()
	{
		// The opponent's count comes from any other player in the list, then from a finished
		// player if there is one. A finished opponent also means there is a winner.
		int myScore = localPlayer.currentPar;
		int opponentScore = 0;
		bool thereIsAWinner = false;
		bool amInGoal = localPlayer.IsInGoal;
		foreach(Player player in MultiplayerManager.instance.players.players)
		{
			if (player != localPlayer)
			{
				opponentScore = player.currentPar;
			}
		}
		foreach (Player player in MultiplayerManager.instance.players.completedPlayers)
		{
			if (player != localPlayer)
			{
				opponentScore = player.currentPar;
				thereIsAWinner = true;
			}
		}
		if (thereIsAWinner && !amInGoal)
		{
			// The opponent has finished and the local player has not. With 3 strokes against the
			// opponent's 4, holing the next stroke ties, so the phrase is Drawing. An opponent at
			// 6 gives Winning, and at 3 or fewer gives Losing.
			if (myScore == opponentScore - 1)
			{
				Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("Drawing"));
			}
			else if (opponentScore > myScore)
			{
				Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("Winning"));
			}
			else
			{
				Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("Losing"));
			}
		}
		else if (amInGoal && !thereIsAWinner)
		{
			// The opponent is still playing, so its holing out adds a stroke to its count.
			if (myScore == opponentScore + 1)
			{
				Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("Drawing"));
			}
			else if (opponentScore >= myScore)
			{
				Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("Winning"));
			}
			else
			{
				Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("Losing"));
			}
		}
		else
		{
			// Both players finished, or neither, gets the Lost phrase.
			Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("Lost"));
		}
	}

	/// <summary>
	/// Refreshes the turn display. On the local player's own turn, while the ball is not in goal,
	/// it shows the controls, aims at the hole end and hides the gopher. Otherwise it hides the
	/// controls and brings the gopher back. It then repoints the camera at the current ball and
	/// shows the turn owner's name and colour.
	/// </summary>
	public void UpdateDisplay(bool myTurn)
	{
		if (!_introEnded)
		{
			_GamePanel.SetActive(false);
		}
		if (MultiplayerManager.instance.players.GetCurrentPlayer() == null)
		{
			NullPlayers();
		}
		// Sorting uses Player's own comparison.
		MultiplayerManager.instance.players.players.Sort();
		_levelNumber.text = Constants2.currentLevel.ToString();
		if (myTurn && !localPlayer.IsInGoal)
		{
			_GamePanel.SetActive(true);
			BallAttachmentController.Instance.AlignToHole(_Holes[_HoleIndex]._End);

            Instance.gopher.HideGopher();
		}
		else
		{
			_GamePanel.SetActive(false);
			if (Instance.gopher.hidden)
			{
				ShowGopher();
			}
		}

        UpdateCameraThingy(MultiplayerManager.instance.players.GetPlayerBall());

		_HitsLabel.text = string.Empty + MultiplayerManager.instance.players.GetCurrentPlayer().currentPar;

		Instance._Arrow.SetActive(true);
		// A scene-owned ball belongs to the computer player. A ball owned by another client shows
		// that player's name. Anything else shows YOUR TURN.
		string s = "YOUR TURN";
		if (MultiplayerManager.instance.players.GetCurrentPlayer().myBall.GetPhotonView().isSceneView)
		{
			s = localAI.playerName.ToUpper() + "'S TURN";
		} else if (MultiplayerManager.instance.players.GetCurrentPlayer().myBall.GetPhotonView().owner.ID != PhotonNetwork.player.ID)
		{
			s = MultiplayerManager.instance.players.GetCurrentPlayer().playerName.ToUpper() + "'S TURN";
		}
		GameObject.Find("NameLabel").GetComponent<UILabel>().text = s;
		GameObject.Find("NameLabel").GetComponent<UILabel>().color = MultiplayerManager.instance.players.GetCurrentPlayer().myColour;
	}

	public bool SendToGoal()
	{
		return true;
	}

	public void checkPar()
	{
		// At 10 strokes or more, every client is told to run ShowOutOfShots, which charges one
		// stroke more, so 10 becomes 11.
		if (MultiplayerManager.instance.players.GetCurrentPlayer().currentPar >= 10)
		{
            MultiplayerManager.instance.TriggerRPC("ShowOutOfShots", PhotonTargets.All);
			return;
		}
	}

	/// <summary>
	/// Handles a ball leaving the course. Unless the ball fell in water (splash), a sound plays
	/// first.
	/// </summary>
	public void IsOutOfBounds(GameObject g, GameObject ball, bool splash = false)
	{
        if (!splash)
        {
            SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Lose");
        }
		// A player's ball is handled only by the owning client. A scene-owned computer ball passes
		// this check on every client.
		if (!ball.GetPhotonView().isSceneView &&  ball.GetPhotonView().owner.ID != PhotonNetwork.player.ID)
		{
			return;
		}
		if (MultiplayerManager.instance.players.GetCurrentPlayer() == null)
		{
			NullPlayers();
		}
		checkPar();
		// The ball goes back to where the human or computer player stood before the shot, and it
		// is made kinematic so it stays there.
		if (!MultiplayerManager.instance.players.GetCurrentPlayer().amIAI)
		{
			BallAttachmentController.Instance._BallTransform.position = localPlayer.previousBallPosition;
		} else
		{
			BallAttachmentController.Instance._BallTransform.position = localAI.previousBallPosition;
		}
		BallAttachmentController.Instance._BallRigidBody.isKinematic = true;

		Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("EndedBadly"));
		BallAttachmentController.Instance.OutOfBounds();
	}

    public void StartShowOutOfBounds()
    {
		// Started by name so the coroutine's own StopCoroutine(string) call can match it.
		StartCoroutine("OtherShowOutOfBounds");

    }
	public void StartShowInGoal(int inOne)
	{
		StartCoroutine("OtherShowInGoal");
	}

    /// <summary>
    /// Shows the out-of-bounds banner for two seconds unless the current player is already in goal.
    /// When the local player's first stroke went out on their own turn, it also awards an
    /// achievement.
    /// </summary>
    IEnumerator OtherShowOutOfBounds()
    {
		if (!MultiplayerManager.instance.players.GetCurrentPlayer().IsInGoal)
		{
			oob.SetActive(true);
			if (localPlayer.currentPar == 1 && MultiplayerManager.instance.players.GetCurrentPlayer().playerNumber == localPlayer.playerNumber)
			{
				AchievementManager.Instance.AwardAchievement("out_bounds_25");
			}
		}
		yield return new WaitForSeconds(2);
		oob.SetActive(false);
        StopCoroutine("OtherShowOutOfBounds");
    }
    /// <summary>
    /// Shows the time-up banner and hides the controls. After two seconds, only the client whose
    /// player is on turn resets the clock and passes the turn. checkPar runs afterwards, since the
    /// time-up penalty may have reached the limit.
    /// </summary>
    IEnumerator ShowTimeUp()
	{
		outOfTime.SetActive(true);
	    _GamePanel.SetActive(false);
        SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Lose");
		yield return new WaitForSeconds(2);
		if (MultiplayerManager.instance.players.GetCurrentPlayer().playerNumber == PhotonNetwork.player.ID)
		{
			_roundTimer = 0;
			MultiplayerManager.instance.TurnOver();
			Instance.gopher.ChangeText(PhraeManager.GetRandomPhrase("EndedBadly"));
		}
		outOfTime.SetActive(false);
		checkPar();
		StopCoroutine("ShowTimeUp");
	}

    /// <summary>
    /// Two-second disconnect banner, then a preset results screen through AchievementManager.
    /// </summary>
    IEnumerator ShowPlayerDisconnected()
    {
        SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Lose");
        if (playerDisconnected != null)
        {
            playerDisconnected.SetActive(true);
        }        
        yield return new WaitForSeconds(2);

        if (playerDisconnected != null)
        {
            playerDisconnected.SetActive(false);
        }

        AchievementManager.Instance.ShowResultsPreset(20, 5);

        StopCoroutine("ShowPlayerDisconnected");
    }

    /// <summary>
    /// Ends the current player's hole when the stroke limit is reached. The player is charged one
    /// more stroke, and a lose banner shows instead when the opponent has holed out with fewer
    /// strokes than the local player.
    /// </summary>
    IEnumerator ShowOutOfShots()
	{
        SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Lose");

        dialogEnded = true;
		// The turn may pass while the banner shows, so the player and ball that ran out are kept.
		Player outPlayer = MultiplayerManager.instance.players.GetCurrentPlayer();
		Transform outBall = BallAttachmentController.Instance._BallTransform;
		MultiplayerManager.instance.players.GetCurrentPlayer().currentPar++;
		if (outOfShots != null)
		{
			if (MultiplayerManager.instance.players.GetOpponent() != null && MultiplayerManager.instance.players.GetOpponent().IsInGoal && MultiplayerManager.instance.players.GetOpponent().currentPar < localPlayer.currentPar)
			{
				youLose.SetActive(true);
			}
			else
			{
				outOfShots.SetActive(true);
			}
		}
		if (MultiplayerManager.instance.players.GetCurrentPlayer() == null)
		{
			NullPlayers();
		}
		yield return new WaitForSeconds(2);

		if (outOfShots != null)
		{
			outOfShots.SetActive(false);
			youLose.SetActive(false);
		}

		// In a match of more than one player, only the client for the player who ran out acts: a
		// human's own client, or the client running the computer player.
		if (MultiplayerManager.instance.players.PlayerCount > 1)
		{
			if (outPlayer.amIAI || outPlayer.playerNumber == PhotonNetwork.player.ID)
			{
			    BallAttachmentController.Instance.HideGolfer();
				outBall.position = _Holes[_HoleIndex]._End.position;
				// The goal credits the player on turn, and the turn has passed by now: the parked
				// player is put in goal here, and its ball taken off the course as a holed ball is.
				outPlayer.IsInGoal = true;
				outBall.gameObject.SetActive(false);
				MultiplayerManager.instance.TriggerRPC("InGoal", PhotonTargets.All, outPlayer.playerNumber);
			}
		}
		StopCoroutine("ShowOutOfShots");
    }

    /// <summary>
    /// Shows this client's holing result. A lose banner shows when the opponent holed with fewer
    /// strokes, a hole in one at one stroke or fewer, and the in-hole banner otherwise. All of
    /// these are skipped once ShowOutOfShots has run. When the current player is not the computer,
    /// it then tells the other clients that this client's player is in goal.
    /// </summary>
    IEnumerator OtherShowInGoal()
	{
		if (!dialogEnded)
		{
			if (MultiplayerManager.instance.players.GetOpponent().IsInGoal && MultiplayerManager.instance.players.GetOpponent().currentPar < localPlayer.currentPar)
			{
				youLose.SetActive(true);
			}
			else if (localPlayer.currentPar <= 1)
			{
				holeInOne.SetActive(true);
			}
			else
			{
				inHole.SetActive(true);
			}

		    BallAttachmentController.Instance.HideGolfer();

			yield return new WaitForSeconds(2);

		}

	    BallAttachmentController.Instance.HideGolfer();

		inHole.SetActive(false);
		holeInOne.SetActive(false);
		youLose.SetActive(false);

		if (MultiplayerManager.instance.players.GetCurrentPlayer() == null)
		{
			MultiplayerManager.instance.TriggerRPC("InGoal", PhotonTargets.Others, PhotonNetwork.player.ID);
		}
		else if (!MultiplayerManager.instance.players.GetCurrentPlayer().amIAI)
		{
			MultiplayerManager.instance.TriggerRPC("InGoal", PhotonTargets.Others, PhotonNetwork.player.ID);
		}

		yield return new WaitForSeconds(2);
	    BallAttachmentController.Instance.HideGolfer();

        StopCoroutine("OtherShowInGoal");
	}

    /// <summary>
    /// The result banner for a hole in one, with the same lose check as the other in-goal banners.
    /// </summary>
    IEnumerator OtherShowHoleInOne()
    {
        SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Win");
        if (!dialogEnded)
        {
            if (MultiplayerManager.instance.players.GetOpponent().IsInGoal && MultiplayerManager.instance.players.GetOpponent().currentPar < localPlayer.currentPar)
            {
                youLose.SetActive(true);
            }
            else
            {
                inHole.SetActive(true);
            }
        }
        yield return new WaitForSeconds(2);
        inHole.SetActive(false);
        youLose.SetActive(false);
        StopCoroutine("OtherShowHoleInOne");
    }

    /// <summary>
    /// After a two-second banner it clears the out-of-bounds flag, resets the ball through the
    /// controller and passes the turn.
    /// </summary>
    IEnumerator ShowOutOfBounds()
	{
		if (!MultiplayerManager.instance.players.GetCurrentPlayer().IsInGoal)
		{
			oob.SetActive(true);
		}
		yield return new WaitForSeconds(2);
		_IsOutOfBounds = false;
		BallAttachmentController.Instance.OutOfBounds();
		MultiplayerManager.instance.TurnOver();

		oob.SetActive(false);
		StopCoroutine("ShowOutOfBounds");
	}

	/// <summary>
	/// In recording mode, writes the shots recorded for this hole as JSON in the layout Start
	/// reads. The loop covers turnNumber - 1 entries: three shots leave turnNumber at 4, indices 0
	/// to 2 are written, and TurnCount is written as 4.
	/// </summary>
	IEnumerator ShowInGoal()
	{
	    if (MultiplayerManager.instance.recordAI)
        {
            String power = String.Empty;
            String shotsw = String.Empty;
            String shotsx = String.Empty;
            String shotsy = String.Empty;
            String shotsz = String.Empty;

            for (int i = 0; i < turnNumber - 1; i++)
            {
                power += recordedData.power[i] + ",";
                shotsw += recordedData.shots[i].w + ",";
                shotsx += recordedData.shots[i].x + ",";
                shotsy += recordedData.shots[i].y + ",";
                shotsz += recordedData.shots[i].z + ",";
            }

            // Each list ends with a trailing comma, which is dropped before the lists go into the
            // JSON arrays.
            power = power.Remove(power.Length - 1);
            shotsw = shotsw.Remove(shotsw.Length - 1);
            shotsx = shotsx.Remove(shotsx.Length - 1);
            shotsy = shotsy.Remove(shotsy.Length - 1);
            shotsz = shotsz.Remove(shotsz.Length - 1);

            string jsonString = "{ \"SHOTSW\": [" + shotsw +
                "], \"SHOTSX\": [" + shotsx +
                "], \"SHOTSY\": [" + shotsy +
                "], \"SHOTSZ\": [" + shotsz +
                "], \"POWER\": [" + power +
                "], \"TurnCount\": " + turnNumber + "}";

            // Named "level" + level + "_" + levelVersion, the same pattern Start loads from
            // Resources.
            Fileoutput.WriteFile("level" + Constants2.currentLevel + "_" + MultiplayerManager.instance.levelVersion + ".txt", jsonString);
        }

		if (!dialogEnded)
		{
			// In a match the lose banner comes first. With one player only, the banner depends
			// just on the stroke count: one stroke or fewer plays applause, anything more plays
			// the win sound.
			if (MultiplayerManager.instance.players.PlayerCount > 1)
			{
				if (MultiplayerManager.instance.players.GetOpponent().IsInGoal && MultiplayerManager.instance.players.GetOpponent().currentPar < localPlayer.currentPar)
				{
					youLose.SetActive(true);
				}
				else if (localPlayer.currentPar <= 1)
				{
					holeInOne.SetActive(true);
                    SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Applause");
				}
				else
				{
					inHole.SetActive(true);
					SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Win");
				}
			}
			else if (localPlayer.currentPar <= 1)
			{
				holeInOne.SetActive(true);
                SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Applause");
			}
			else
			{
				inHole.SetActive(true);
				SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Win");
			}
		}
		yield return new WaitForSeconds(2);
		inHole.SetActive(false);
		youLose.SetActive(false);
		holeInOne.SetActive(false);
		// Runs only after the banner, so the ball is hidden and InGoal is sent once the two
		// seconds are over.
		IsInGoal();
		StopCoroutine("ShowInGoal");
	}

	/// <summary>
	/// Shows the end panel and scores the first two finished players: 1 point each for a tie, and 3
	/// to the lower stroke count with 1 to the other. With 4 strokes against 6, the first gets 3
	/// and is the winner. Each player then fills the frame at the index of their colour, and
	/// achievements are awarded for the local player.
	/// </summary>
	public void ShowEndScreen()
	{
		MultiplayerManager.instance.players.completedPlayers.AddRange(MultiplayerManager.instance.players.players);
		_GamePowerPanel.SetActive(false);
		_GameDirectionPanel.SetActive(false);
		_MenuPanel.SetActive(false);
		_GamePanel.SetActive(false);
		_InfoLabel.gameObject.SetActive(false);

		AchievementManager.Instance.chatHandler.CloseWindow();

		GameObject.Find("MinimapCamera").SetActive(false);
		Debug.Log("player count: " + MultiplayerManager.instance.players.completedPlayers.Count);
        // A match with another player or the computer uses the match panel and player frames;
        // playing alone uses the single-player panel and frames.
        if (PhotonNetwork.room.playerCount > 1 || localAI != null)
        {            
			_endGamePanel.SetActive(true);
        }
        else
        {
            _endGamePanelSP.SetActive(true);
        }
        SoundManager.PlayOnce(gameObject.GetComponent<AudioSource>(), "Results");

        if (GameObject.Find("MinimapCamera") != null)
        {
            GameObject.Find("MinimapCamera").SetActive(false);
        }

        loadLevel loadScript = GameObject.Find("LevelLoader").GetComponent<loadLevel>();

	    EndFrame[] frames;

        if (PhotonNetwork.room.playerCount > 1 || localAI != null)
        {
            frames = loadScript.playerFrames;
        }
        else
        {
            frames = loadScript.singleFrames;
        }

		if (resetWins)
		{
			resetWins = false;
		}

		if (MultiplayerManager.instance.players.completedPlayers.Count > 1)
		{
			if(MultiplayerManager.instance.players.completedPlayers[0].currentPar == MultiplayerManager.instance.players.completedPlayers[1].currentPar)
			{
				MultiplayerManager.instance.players.completedPlayers[0].finalPoints += 1;
				MultiplayerManager.instance.players.completedPlayers[0].winner = false;
				MultiplayerManager.instance.players.completedPlayers[1].finalPoints += 1;
				MultiplayerManager.instance.players.completedPlayers[1].winner = false;
	        }
			else if(MultiplayerManager.instance.players.completedPlayers[0].currentPar < MultiplayerManager.instance.players.completedPlayers[1].currentPar)
			{
				MultiplayerManager.instance.players.completedPlayers[0].finalPoints += 3;
				MultiplayerManager.instance.players.completedPlayers[0].winner = true;
				MultiplayerManager.instance.players.completedPlayers[1].finalPoints += 1;
				MultiplayerManager.instance.players.completedPlayers[1].winner = false;
			}
			else
			{
				MultiplayerManager.instance.players.completedPlayers[0].finalPoints += 1;
				MultiplayerManager.instance.players.completedPlayers[0].winner = false;
				MultiplayerManager.instance.players.completedPlayers[1].finalPoints += 3;
				MultiplayerManager.instance.players.completedPlayers[1].winner = true;
			}
        }
		MultiplayerManager.instance.players.completedPlayers.AddRange(MultiplayerManager.instance.players.players);
        // A player whose colour is colours[i] fills frames[i], so the local player (first colour)
        // and the computer (second colour) get different frames.
        foreach (Player p in MultiplayerManager.instance.players.completedPlayers)
        {
            for (int i = 0; i < p.colours.Length; i++)
            {
                if (p.myColour == p.colours[i])
                {
                    frames[i].gameObject.SetActive(true);
                    // A frame already filled counted this win the first time.
                    if (p.winner && !frames[i].detailsSet)
                    {
                        p.IncrementMatchesWon();
                    }

					// The computer player takes owner 92, the value ReadyRPC treats as always
					// ready. Human players use their Photon owner ID, and their trophy count is
					// the owner's "a" custom property when it is set.
					int owner;
					if (p.amIAI)
					{
						owner = 92;
					} else
					{
						owner = p.gameObject.GetPhotonView().owner.ID;
					}
					int trophies = 0;
					if (!p.amIAI)
					{
						if (p.gameObject.GetPhotonView().owner.customProperties.ContainsKey("a")){
							trophies = (int)p.gameObject.GetPhotonView().owner.customProperties["a"];
						}
					}

					// A frame already filled ends the colour search for this player; it is not
					// written again.
					if (frames[i].detailsSet)
					{
						break;
					}

                    bool won = frames[i].SetDetails(p.winner, p.playerName, owner, p.finalPoints, p.currentPar,
	                    p.GetMatchesWon(), trophies, p.level);

                    // When SetDetails returns true for the local human, wins and the win
                    // achievements go up. When it returns true for another player, the win streak
                    // resets and losses goes up.
                    if (won)
                    {
                        if(owner == localPlayer.playerNumber && !p.amIAI)
                        {
                            AchievementManager.Instance.AwardAchievement("win_10_match");
                            AchievementManager.Instance.AwardAchievement("win_streak_10");
							// Each rival achievement needs the computer's level to be at least
							// that far above the local level. A gap of 7 earns rival_6 and rival_3
							// but not rival_9.
							if (MultiplayerManager.instance.aiLevel >= localPlayer.level + 9)
							{
								AchievementManager.Instance.AwardAchievement("rival_9");
							}
							if (MultiplayerManager.instance.aiLevel >= localPlayer.level + 6)
							{
							    AchievementManager.Instance.AwardAchievement("rival_6");
							}
							if (MultiplayerManager.instance.aiLevel >= localPlayer.level + 3)
							{
								AchievementManager.Instance.AwardAchievement("rival_3");
							}
                            wins++;
                        }
                        else
                        {
                            AchievementManager.Instance.AwardAchievement("lose_streak_10");
                            AchievementManager.Instance.ResetAchievementScore("win_streak_10");
                            losses++;
                        }
                    }

                    // One stroke counts as a hole in one. Otherwise, strokes under par count by
                    // how far under: with par 4, 2 strokes earns under_par_10 and eagle_1.
                    if (localPlayer.currentPar == 1 && owner == localPlayer.playerNumber)
                    {
                        AchievementManager.Instance.AwardAchievement("hole_in_one_10");
                    }
                    else if (localPlayer.currentPar < Constants2.par && owner == localPlayer.playerNumber)
                    {
                        AchievementManager.Instance.AwardAchievement("under_par_10");

						if (localPlayer.currentPar == Constants2.par - 3)
						{
							AchievementManager.Instance.AwardAchievement("albatross_1");
						}
						else if (localPlayer.currentPar == Constants2.par - 2)
						{
							AchievementManager.Instance.AwardAchievement("eagle_1");
						}
						else if (localPlayer.currentPar == Constants2.par - 1)
						{
							AchievementManager.Instance.AwardAchievement("birdie_1");
						}
                    }
                }
            }
        }

        // The win counter updates only when at least two players finished.
        if (MultiplayerManager.instance.players.completedPlayers.Count > 1)
        {
            GameObject.Find("TrafficF").GetComponent<winCount>().setWins();
        }
	}

	public void NullPlayers()
	{
	}

	/// <summary>
	/// Marks the current player as holed out. It freezes the ball, tells the controller whether
	/// this was a hole in one (one stroke), hides the ball, and tells every client which player
	/// finished.
	/// </summary>
	public void IsInGoal()
	{
		if (MultiplayerManager.instance.players.GetCurrentPlayer() == null)
		{
			NullPlayers();
		}
		MultiplayerManager.instance.players.GetCurrentPlayer().IsInGoal = true;
		BallAttachmentController.Instance._BallRigidBody.isKinematic = true;
		BallAttachmentController.Instance.InGoal(MultiplayerManager.instance.players.GetCurrentPlayer().currentPar == 1);
		MultiplayerManager.instance.players.GetPlayerBall().SetActive(false);

        if (!MultiplayerManager.instance.players.GetCurrentPlayer().amIAI)
        {
            MultiplayerManager.instance.TriggerRPC("InGoal", PhotonTargets.All, PhotonNetwork.player.ID);
        } else
        {
            // Convert.ToInt32(true) is 1, so the computer's number is the local ID + 1, the same
            // number Start gave it.
            MultiplayerManager.instance.TriggerRPC("InGoal", PhotonTargets.All, PhotonNetwork.player.ID + Convert.ToInt32(MultiplayerManager.instance.players.GetCurrentPlayer().amIAI));
        }
	}

	/// <summary>
	/// Counts a stroke for whoever is on turn here, the local human or the computer. It then
	/// updates the hits label and sends the new count to the other clients. Outside a room it does
	/// nothing.
	/// </summary>
	private void AddPutt()
	{
        if (!PhotonNetwork.inRoom)
        {
            return;
        }

	    if (!MultiplayerManager.instance.players.GetCurrentPlayer().amIAI)
	    {
	        localPlayer.currentPar++;
	    }
	    else
	    {
	        localAI.currentPar++;
	    }
	    UpdateParText(MultiplayerManager.instance.players.GetCurrentPlayer().currentPar);
	    MultiplayerManager.instance.TriggerRPC("UpdateDisplay", PhotonTargets.Others, MultiplayerManager.instance.players.GetCurrentPlayer().currentPar);
	}

	public void UpdateParText(int i)
	{
		_HitsLabel.text = i.ToString();
	}
    /// <summary>
    /// Per-shot power and rotation. Start fills it from a level file for replay, and HitBallButton
    /// grows it in recording mode.
    /// </summary>
    public Shots recordedData = new Shots();

    /// <summary>
    /// 1-based number of the next recorded shot, so the count of recorded shots is this value minus
    /// 1.
    /// </summary>
    int turnNumber = 1;

    void Update()
    {
        // Until a player is registered, the frame only asks MultiplayerManager to fetch players.
        if (MultiplayerManager.instance.players.players.Count <= 0)
        {
            MultiplayerManager.instance.GrabNewPlayer();
            return;
        }

        // A turn index inside 1 to the player count whose player has no number yet is refreshed,
        // and the display is updated when the turn is the local human's.
        if (MultiplayerManager.instance.players.TurnOrder <= MultiplayerManager.instance.players.players.Count && 
            MultiplayerManager.instance.players.TurnOrder > 0 && 
            MultiplayerManager.instance.players.GetCurrentPlayer().playerNumber < 0)
        {
            MultiplayerManager.instance.GrabNewPlayer();

            Player p = MultiplayerManager.instance.players.GetCurrentPlayer();
            if (p == null)
            {
                return;
            }

            if (p.playerNumber == PhotonNetwork.player.ID && !p.amIAI)
            {
                Instance.UpdateDisplay(true);
            }
        }

        if (ready && !gameStarted)
        {
            StartGame();
            gameStarted = true;
        }

        // Before everyone is ready, each frame only polls the ready state and stops there.
        if (!ready)
        {
            if (MultiplayerManager.instance.players != null && MultiplayerManager.instance.players.EveryoneReady())
            {
                ready = true;
            }
            return;
        }

		// The first clip plays after _AudioStartDelay seconds, then a random clip every 30 to 59
		// seconds. A new clip only starts when the source is idle.
		if(_AudioTimer > 0.0f)
		{
			_AudioTimer -= Time.deltaTime;
		} else if( _AudioClips.Length > 0 && !audio.isPlaying)
		{
			audio.clip = _AudioClips[UnityEngine.Random.Range(0,_AudioClips.Length)];
			audio.Play ();
			_AudioTimer = UnityEngine.Random.Range(30,60);
		}
        RoundTimeLabel.text = string.Empty;


        // Only the client owning the active ball continues; a scene-owned computer ball passes on
        // every client. An exception from a missing ball or view is caught, and the frame goes on.
        try
        {
            if (!BallAttachmentController.Instance._BallRigidBody.gameObject.GetPhotonView().isSceneView && BallAttachmentController.Instance._BallRigidBody.gameObject.GetPhotonView().owner.ID != PhotonNetwork.player.ID)
            {
                return;
            }
        }
        catch
        {
            
        }

        // The aiming phase, while no hit ball is moving and the player is not quitting. The shot
        // clock only runs in a match with another player or the computer.
        if (!_ShouldUpdate && !_gameQuitting)
        {
            if (MultiplayerManager.instance.players.PlayerCount > 1 || MultiplayerManager.instance.aiInGame)
            {
                _roundTimer += Time.deltaTime;

                // After 20 seconds on the local player's turn, the first expiry adds a penalty
                // stroke and starts the time-up banner. Every later frame past 20 seconds returns
                // here.
                if (MultiplayerManager.instance.players.GetCurrentPlayer() == localPlayer && _roundTimer > 20)
                {
                    if (MultiplayerManager.instance.players.GetCurrentPlayer().playerNumber == PhotonNetwork.player.ID && !showTimeup)
                    {
                        if (MultiplayerManager.instance.players.GetCurrentPlayer().playerNumber == PhotonNetwork.player.ID)
                        {
                            showTimeup = true;
                            AddPutt();
                        }
                        StartCoroutine("ShowTimeUp");
                    }
                    return;
                }
                if (MultiplayerManager.instance.players.PlayerCount > 1 || MultiplayerManager.instance.aiInGame)
                {
                    // Shows the remaining whole seconds, clamped to 0 to 99. At 6.3 seconds
                    // elapsed, 13.7 rounds to "14 Seconds".
                    RoundTimeLabel.text = Mathf.Clamp(Convert.ToInt32(20f - _roundTimer), 0, 99) + " Seconds";
                    RoundTimeLabel.color = MultiplayerManager.instance.players.GetCurrentPlayer().myColour;

                    // From 8 seconds on, the current player's own client tells the others once to
                    // show the time-up gopher; MultiplayerManager.shownTimeup keeps it to once.
                    if (_roundTimer >= 8.0f && !MultiplayerManager.instance.shownTimeup && MultiplayerManager.instance.players.GetCurrentPlayer().playerNumber == PhotonNetwork.player.ID)
                    {
                        MultiplayerManager.instance.TriggerRPC("ShowTimeUpGopher", PhotonTargets.Others);
                        MultiplayerManager.instance.shownTimeup = true;
                    }
                }
                else
                {
                    RoundTimeLabel.text = string.Empty;
                }
            } else
            {
                RoundTimeLabel.text = string.Empty;
            }
            if (!_ShouldUpdate)
            {
                // Each frame turns the aim by the hold time in degrees, so turning speeds up the
                // longer a button is held: after 0.5 seconds each frame turns 0.5 degrees. When
                // placing the ball, the ball slides at 50 times the hold time instead.
                if (_Direction != 0)
                {
                    _DownTimer += Time.deltaTime;
                    if (_Direction < 0)
                    {
                        if (_IsPlacingBall)
                        {
                            BallAttachmentController.Instance._BallRigidBody.velocity = -_Holes[_HoleIndex]._Start.right * _DownTimer * 50.0f;
                        }
                        else
                        {
                            BallAttachmentController.Instance._Transform.Rotate(new Vector3(0, -_DownTimer, 0));
                        }
                    }
                    else
                    {
                        if (_IsPlacingBall)
                        {
                            BallAttachmentController.Instance._BallRigidBody.velocity = _Holes[_HoleIndex]._Start.right * _DownTimer * 50.0f;
                        }
                        else
                        {
                            BallAttachmentController.Instance._Transform.Rotate(new Vector3(0, _DownTimer, 0));
                        }
                    }
                }
                else if (_IsPlacingBall)
                {
                    BallAttachmentController.Instance._BallRigidBody.velocity = Vector3.zero;
                }
                else if (_IdleTimer > 0)
                {
                    _IdleTimer -= Time.deltaTime;
                }
                else
                {
                    if (_introEnded)
                    {
                        _GamePowerPanel.SetActive(true);
                    }
                    _GameDirectionPanel.SetActive(true);

                    // On the first frame the controls return after a hit, the turn passes once.
                    if (!_submittedRPC && BallAttachmentController.Instance.ballHit)
                    {
                        MultiplayerManager.instance.TurnOver();
                        BallAttachmentController.Instance.ballHit = false;
                        _submittedRPC = true;
                    }

                    // Moves the meter and bounces it at 100 and at 1 by flipping the sign of the
                    // rate.
                    _PowerValue += _PowerModifier * Time.deltaTime;

                    if (_PowerValue > 100)
                    {
                        _PowerModifier *= -1;
                        _PowerValue = 100;
                    }
                    else if (_PowerValue < 1)
                    {
                        _PowerModifier *= -1;
                        _PowerValue = 1;
                    }

                    // Maps 1–100 onto roughly 0.455–0.95 of the bar: 50 gives 0.7.
                    _PowerBar.fillAmount = Mathf.Clamp((_PowerValue/100f) / 2f + 0.45f, 0, 1);
                    _Holes[_HoleIndex].SetStartCubes(false);
                }
            }

        }
        else
        {
            // A squared speed of 3 or less (speed up to about 1.73) counts as slow. After 1.5
            // continuous slow seconds, aiming resumes and the stroke limit is checked; any faster
            // frame restarts the count.
            if (BallAttachmentController.Instance._BallRigidBody.velocity.sqrMagnitude <= 3)
            {
                _IdleTimer += Time.deltaTime;
            }
            else
            {
                _IdleTimer = 0;
            }

            if (_IdleTimer > 1.5f)
            {
                _ShouldUpdate = false;
                checkPar();
            }
            else
            {
                _GamePowerPanel.SetActive(false);
                _GameDirectionPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns the aim around the vertical axis by the horizontal drag. Only the player on turn can
    /// drag, and only when the course is not over, no ball is being placed and no ball is out of
    /// bounds. A 30-pixel drag in a frame at 60 fps turns 5 degrees, and zero movement does
    /// nothing.
    /// </summary>
    private void OnDrag(DragGesture gesture)
    {
        if (MultiplayerManager.instance.players.players.Count > 0 && MultiplayerManager.instance._localPlayer.playerNumber !=
            MultiplayerManager.instance.players.GetCurrentPlayer().playerNumber)
        {
            return;
        }

        if (_IsCourseOver)
        {
            return;
        }

        if (_IsPlacingBall)
        {
            return;
        }

        if (_IsOutOfBounds)
        {
            return;
        }

        if (gesture.DeltaMove.x < 0)
        {
            BallAttachmentController.Instance._Transform.Rotate(0, gesture.DeltaMove.x * 10 * Time.deltaTime, 0);
        }
        else if (gesture.DeltaMove.x > 0)
        {
            BallAttachmentController.Instance._Transform.Rotate(0, gesture.DeltaMove.x * 10 * Time.deltaTime, 0);
        }
    }
}
