/*
 * Drives the world-select menu: a static table of six worlds with their pars, a tween that turns
 * the planet to the chosen world, labels for name, difficulty and unlocked percentage, and pages
 * of six level buttons. Other code steers it through the statics currentPos, Page and
 * checkLevelInfo, which Update polls each frame and turns into refreshes. Progress comes from
 * PlayerPrefs keys built from each world's saveTag. It also builds random tournament courses from
 * unlocked holes and starts scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotatePlanet : MonoBehaviour {

	
	public TweenRotation _TweenRotation;

	public Transform[] positions;

	public UILabel worldName;
	public UILabel difficultyLabel;
	public GameObject[] levelButtons;
	public UILabel title;
	public UILabel Percentage, Percentage1;
	private int oldPos = -1;

	/// <summary>
	/// Indexed by PlanetName; it is created in Start, so the static methods and RandomController
	/// need Start to have run.
	/// </summary>
	public static ThemeDetails[] levelThemes;
	public static PlanetName currentPos = PlanetName.WILD_WEST;
	/// <summary>
	/// Zero-based group of six holes shown; setLevelIcons clamps it to the current world.
	/// </summary>
	private static int page = -5;
	private static int oldPage = -1;
	public static bool checkLevelInfo = false;
	public static bool TournamentMode = false;
	public static int TournamentIncrement = 0;
	public static LevelIcon[] TournamentQueue;
	private static LevelIcon[] levels;
	public static int TournamentPar = 0;
	public static int TournamentHits = 0;
	public static bool canPlay = false;
	public static bool prefab = true;
	public static int Page
	{ 
		 get{ 
			return page;
		}
		set
		{
			page = value;
		}
	}
	void Start()
	{
		//0 = wild west
		//1 = space
		//2 = farm
		//3 = forest
		levelThemes = new ThemeDetails[6];
		TournamentMode = false;
		TournamentIncrement = 0;
		// WILD WEST
		levelThemes[0].worldName = "WILD WEST";
		// pars needs at least levelCount entries, since setLevelIcons reads pars[i] for every i
		// below levelCount.
		levelThemes[0].levelCount = 20;
		levelThemes[0].pars = new int[] {2,2,4,2, 2, 2, 2,4,2,3,2,3,3,2,3,2,2,3,3,4};
		// Stays 1 until setWorldDetails loads the saved count for this world while it is the
		// current one.
		levelThemes[0].unlocked = 1;
		levelThemes[0].percentComplete = 0; 
		levelThemes[0].saveTag = "WW";
		levelThemes[0].difficulty = "BEGINNER";
		levelThemes[0].released = true;
		// false means one scene per hole named saveTag_N; true means a single shared scene
		// saveTag_X.
		levelThemes[0].prefab = false;

		// SPACE
		levelThemes[1].worldName = "GOLF ...IN SPACE!";
		levelThemes[1].levelCount = 20;
		levelThemes[1].pars = new int[] {2,2,2,4,5,3,5,4,5,5,3,7,7,8,3,4,6,6,6,5};
		levelThemes[1].unlocked = 1;
		levelThemes[1].percentComplete = 0; 
		levelThemes[1].saveTag = "SPACE";
		levelThemes[1].difficulty = "VERY EASY";
		levelThemes[1].released = true;
		levelThemes[1].prefab = false;
		
		// FARM
		levelThemes[2].worldName = "FARMLAND";
		levelThemes[2].levelCount = 5;
		levelThemes[2].pars = new int[] {3,3,3,3,3};
		levelThemes[2].unlocked = 1;
		levelThemes[2].percentComplete = 0; 
		levelThemes[2].saveTag = "FARM";
		levelThemes[2].difficulty = "EASY";
		levelThemes[2].released = true;
		levelThemes[2].prefab = false;
		
		// MINI GOLF FOREST
		levelThemes[3].worldName = "GREEN VALLEY";
		levelThemes[3].levelCount = 40;
		levelThemes[3].pars = new int[] {2,2,4,5,7,5,4,5,8,5,4,5,3,7,7,6,5,6,4,3,4,6,4,4,4,7,6,4,3,5,8,4,5,6,3,6,9,3,6,2};
		levelThemes[3].unlocked = 1;
		levelThemes[3].percentComplete = 0; 
		levelThemes[3].saveTag = "MGFOREST";
		levelThemes[3].difficulty = "MEDIUM";
		levelThemes[3].released = true;
		levelThemes[3].prefab = true;
		
		// MINI GOLF HARBOR
		levelThemes[4].worldName = "OASIS HARBOR";
		levelThemes[4].levelCount = 40;
		levelThemes[4].pars = new int[] {3,5,6,9,5,8,6,6,4,3,4,9,7,4,4,9,4,14,4,4,9,8,12,12,5,4,7,5,5,12,4,4,8,7,6,6,8,6,11,4};
		levelThemes[4].unlocked = 1;
		levelThemes[4].percentComplete = 0; 
		levelThemes[4].saveTag = "MGHARBOR";
		levelThemes[4].difficulty = "HARD";
		levelThemes[4].released = true;
		levelThemes[4].prefab = true;
		
		// MINI GOLF RUINS
		levelThemes[5].worldName = "FORGOTTEN RUINS";
		levelThemes[5].levelCount = 41;
		levelThemes[5].pars = new int[] {3,5,6,9,5,8,6,6,4,3,4,9,7,4,4,9,4,14,4,4,9,8,12,12,5,4,7,5,5,12,4,4,8,7,6,6,8,6,11,4,4};
		levelThemes[5].unlocked = 1;
		levelThemes[5].percentComplete = 0;  
		levelThemes[5].saveTag = "MGRUINS";
		levelThemes[5].difficulty = "VERY HARD";
		levelThemes[5].released = true;
		levelThemes[5].prefab = true;
		moveToPlanet();
	

		setLevelInfo();
	}

	/// <summary>
	/// Pools every unlocked hole of each released world as a Vector2 with x the world index and y
	/// the hole index, then draws without replacement. With WILD WEST at 3 unlocked and the rest at
	/// 1, the pool holds 8 entries; a length of 10 fills 8 slots and stops when the pool runs dry.
	/// </summary>
	public static void generateRandomCourse(int length)
	{
		List<Vector2> holePool = new List<Vector2>();
		for(int i = 0; i < levelThemes.Length; i++)
		{
			for(int j = 0; j < levelThemes[i].unlocked; j++)
			{
				if(levelThemes[i].released)
				{
					holePool.Add(new Vector2(i,j));
				}
				
			}
		}

		TournamentQueue = new LevelIcon[length];
		int increment = 0;
		bool done = false;
		TournamentPar = 0;
		TournamentHits = 0;
		while(increment < length && !done)
		{
			if(holePool.Count < 1)
			{
				done = true;
				
			}
			else
			{
				int rnd = GetRandomNumber(0,holePool.Count);
				TournamentQueue[increment].levelNumber = (int)holePool[rnd].y;
				TournamentQueue[increment].par = levelThemes[(int)holePool[rnd].x].pars[(int)holePool[rnd].y];
				TournamentQueue[increment].planet = (PlanetName)(int)holePool[rnd].x;
				holePool.RemoveAt(rnd);
				TournamentPar += TournamentQueue[increment].par;
				increment++;
			}

		}
		TournamentMode = true;
		// TournamentIncrement picks the queued hole to load; par comes from that world's table.
		Constants2.currentLevel = TournamentIncrement;
		Constants2.par = levelThemes[(int)TournamentQueue[TournamentIncrement].planet].pars[TournamentQueue[TournamentIncrement].levelNumber];
		if(levelThemes[(int)TournamentQueue[TournamentIncrement].planet].prefab)
		{
			// For example a GREEN VALLEY hole loads MGFOREST_X, while WILD WEST hole index 4 loads
			// WW_4.
			Application.LoadLevel(levelThemes[(int)TournamentQueue[TournamentIncrement].planet].saveTag + "_X");
		}
		else
		{
			Application.LoadLevel(levelThemes[(int)TournamentQueue[TournamentIncrement].planet].saveTag + "_" + TournamentQueue[TournamentIncrement].levelNumber);
		}

	}
	
	/// <summary>
	/// One shared generator; Next excludes max, so draws fall in 0 to Count-1.
	/// </summary>
	private static readonly System.Random getrandom = new System.Random();
	public static int GetRandomNumber(int min, int max)
	{
		return getrandom.Next(min, max);
	}

	private AsyncOperation async;
	/// <summary>
	/// The scene loads but stays held back until ActivateScene sets allowSceneActivation.
	/// </summary>
	IEnumerator load()
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async = Application.LoadLevelAsync(levelName);
		async.allowSceneActivation = false;
		yield return async;
	}

	/// <summary>
	/// async is only set once StartLoading has begun the coroutine.
	/// </summary>
	public void ActivateScene()
	{
		async.allowSceneActivation = true;
	}

	public string levelName;

	public void StartLoading(string ln)
	{
		levelName = ln;
		// The coroutine is started by name and reads levelName, so it must be set first.
		StartCoroutine("load");
	}

	void Update()
	{
		// oldPos starts at -1, so the first frame always turns to the current world; a world
		// change also returns to page 0.
		if(oldPos != (int)currentPos)
		{
			page = 0;
			moveToPlanet();
			setLevelIcons();
			oldPos = (int)currentPos;
		}

		if(oldPage != page)
		{
			setLevelIcons();
			setLevelInfo();
			oldPage = page;
		}

		if(checkLevelInfo) // called when you win or arrow pages in level menu
		{
			setWorldDetails();
			setLevelIcons();
			checkLevelInfo = false;
		}

	}
	
	void moveToPlanet()
	{
		_TweenRotation.enabled = true;
		_TweenRotation.from = transform.localRotation.eulerAngles;
		_TweenRotation.to = positions[(int)currentPos].localRotation.eulerAngles;
		_TweenRotation.ResetToBeginning();
		_TweenRotation.PlayForward();
		setWorldDetails();
	}

	void setWorldDetails()
	{
		worldName.text = levelThemes[(int)currentPos].worldName;
		difficultyLabel.text = levelThemes[(int)currentPos].difficulty;
		title.text = levelThemes[(int)currentPos].worldName;
		float levelCount = levelThemes[(int)currentPos].levelCount;
		string saveTag = levelThemes[(int)currentPos].saveTag;
		// The chained assignment stores the saved count back into levelThemes, defaulting to 1.
		float unlocked = levelThemes[(int)currentPos].unlocked =  PlayerPrefs.GetInt(levelThemes[(int)currentPos].saveTag + "levelsUnlocked",1);
		// Float division: 3 of 40 unlocked gives 7.5, shown as 7.5% UNLOCKED; saved counts above
		// levelCount cap at 100.
		float per = (unlocked/levelCount) * 100;
		if(per > 100)
		{
			per = 100;
		}
		string percentage = per + "% UNLOCKED";
		canPlay = true;
		
		if(!levelThemes[(int)currentPos].released)
		{
			percentage = "COMING SOON";
			difficultyLabel.text = "???";
			canPlay = false;
		}
		Percentage.text = percentage;
		Percentage1.text = percentage;
	}
	
	void setLevelIcons()
	{
		Debug.Log("setting level icons");
		worldName.text = levelThemes[(int)currentPos].worldName;
		title.text = levelThemes[(int)currentPos].worldName;
		int levelCount = levelThemes[(int)currentPos].levelCount;
		string saveTag = levelThemes[(int)currentPos].saveTag;
		int unlocked =  PlayerPrefs.GetInt(levelThemes[(int)currentPos].saveTag + "levelsUnlocked",1);
	
		// With 20 holes, page 4 gives 24 > 20 and steps back to page 3, showing holes 19 and 20;
		// only one step is taken.
		if(page < 0)
		{
			page = 0;
	
		}
		if(page*6 > levelCount)
		{
			page--;
		}
		// Every button is reactivated before the window is filled, so slots hidden on an earlier
		// page are reused.
		foreach(GameObject gg in levelButtons)
		{
			gg.SetActive(true); //clear each thing active first
		}
		int places = 0;
		// Window of six holes from page*6; places is the button slot 0 to 5, so levelButtons needs
		// six entries.
		for(int i = page*6; i < page*6+6; i++)
		{
			
			if(i < levelCount)
			{
				UISprite[] ui = levelButtons[places].GetComponentsInChildren<UISprite>();
				levelButtons[places].SetActive(true);
				UILabel[] l =  levelButtons[places].GetComponentsInChildren<UILabel>();
				if(l.Length > 1)
				{
					// Child labels 0, 1 and 2 take the one-based hole number, par and best score.
					l[0].text = (i+1).ToString();
					l[1].text = levelThemes[(int)currentPos].pars[i].ToString();
					// Key is saveTag, zero-based hole and _score, such as WW0_score for hole 1; 0
					// or missing shows --.
					int levelScore = PlayerPrefs.GetInt(levelThemes[(int)currentPos].saveTag + i + "_score",0);
					string score = "--";
					if(levelScore > 0)
					{
						score = levelScore.ToString();
					}
					l[2].text = score;
					// The second child sprite is shown only for holes beyond the unlocked count;
					// with 3 unlocked, holes 1 to 3 hide it.
					if(i+1 <= unlocked)
					{
						ui[1].enabled = false;
					}
					else
					{
						ui[1].enabled = true;
						
					}
					
				}

			}
			else
			{
				levelButtons[places].SetActive(false);
			}
			places++;
		}
		setLevelInfo();
	}

	/// <summary>
	/// Rebuilds the private levels array with one placeholder entry per hole of the current world,
	/// every one at par 3, zero shots and unlocked, not from the pars table.
	/// </summary>
	public static void setLevelInfo()
	{
		Debug.Log("setting level info");
		int levelCount = levelThemes[(int)currentPos].levelCount;
		levels = new LevelIcon[levelCount];
		for(int i = 0; i < levelCount; i++)
		{
			LevelIcon l = new LevelIcon();
			l.levelNumber = i;
			l.locked = false;
			l.par = 3;
			l.shots = 0;
			levels[i] = l;
		}

	}
}

/// <summary>
/// The worlds, in the order of RotatePlanet.levelThemes.
/// </summary>
public enum PlanetName
{
	WILD_WEST,
	SPACE,
	FARM,
	FOREST,
	HARBOR,
	RUINS
}
