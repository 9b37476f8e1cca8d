/*
 * Handles the menu buttons for theme and level selection: stepping the static RotatePlanet theme
 * and page, opening promo links with an analytics event, unlocking levels, and loading a level
 * scene asynchronously. startLevel reads the chosen level from the clicked button's own label and
 * sprites, then works out the par and the scene name. It hands that name to StartLoading, which
 * stores it in levelName before the load coroutine reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MG;
using MG.Utils;

public class MainMenuControls : MonoBehaviour
{
	public GameObject levelSelect;
	public GameObject titleScreen;
	public GameObject loadingscreen;
	public UILabel loadingText;

	public CourseController gui;
	public string levelName;

	private AsyncOperation async;

	void Start()
	{
		gui = (CourseController)FindObjectOfType(typeof(CourseController));
	}

	void Update()
	{
	}
	
	public void Next()
	{

			// Wraps past the last theme back to WILD_WEST, and Back wraps the other way, so a
			// valid currentPos stays within the levelThemes range.
			if (RotatePlanet.currentPos >= (PlanetName)RotatePlanet.levelThemes.Length - 1)
				RotatePlanet.currentPos = PlanetName.WILD_WEST;
			else
			{
				RotatePlanet.currentPos++;
			}

	}

	public void Back()
	{
		if (RotatePlanet.currentPos > PlanetName.WILD_WEST)
			RotatePlanet.currentPos--;
		else
			RotatePlanet.currentPos = (PlanetName)(RotatePlanet.levelThemes.Length - 1);

	}
	
	public void nextScreen()
	{
		RotatePlanet.Page++;
	}
	
	public void prevScreen()
	{
		RotatePlanet.Page--;
	}
	
	public void playMore()
	{
		Application.OpenURL(Constants2.defaultURL);
		Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
		Analytics.gua.addEventCategory("More Games");
		Analytics.gua.addScreenName("ButtonClicked");
		Analytics.gua.addSessionControl(false);
		Analytics.gua.sendHit();
	}
	
	public void playMoreAps()
	{
		Application.OpenURL(Constants2.defaultApsURL);
		Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
		Analytics.gua.addEventCategory("More Aps");
		Analytics.gua.addScreenName("ButtonClicked");
		Analytics.gua.addSessionControl(false);
		Analytics.gua.sendHit();
	}
	
	public void UnlockAll()
	{
		for(int i = 0; i < RotatePlanet.levelThemes.Length; i++)
		{
			// Sets each theme's saved unlock count to 40 under a key built from its saveTag.
			PlayerPrefs.SetInt(RotatePlanet.levelThemes[i].saveTag+"levelsUnlocked",40);
		}
	}

	public void startLevel()
	{
		Debug.Log("trting to click level");

		UILabel[] allLabels = transform.GetComponentsInChildren<UILabel>();
		UISprite[] allSprites = transform.GetComponentsInChildren<UISprite>();

		// The first child label holds the level number as text. Levels are 1-based, hence the -1
		// when indexing pars below.
		Constants2.currentLevel = Convert.ToInt32(allLabels[0].text);

		if(Constants2.currentLevel > RotatePlanet.levelThemes[(int)RotatePlanet.currentPos].levelCount)
		{
			Debug.Log("game failed level count");
			return;
		}

		//hide locked level
		if(allSprites[1].enabled == true)
		{
			Debug.Log("game failed image check");
			return;
		}


		
		Constants2.par = RotatePlanet.levelThemes[(int)RotatePlanet.currentPos].pars[Constants2.currentLevel-1];

		// Themes flagged prefab share one scene named saveTag_X. Other themes have one scene per
		// level, so level 3 loads saveTag_3.
		if(RotatePlanet.levelThemes[(int)RotatePlanet.currentPos].prefab)
			StartLoading(RotatePlanet.levelThemes[(int)RotatePlanet.currentPos].saveTag+"_X");
		else
			StartLoading(RotatePlanet.levelThemes[(int)RotatePlanet.currentPos].saveTag+"_"+Convert.ToInt32(allLabels[0].text));

	}
	
	IEnumerator load()
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		levelSelect.SetActive(false);
		loadingscreen.SetActive(true);

		loadingText.text = RotatePlanet.levelThemes[(int)RotatePlanet.currentPos].worldName;

		async = Application.LoadLevelAsync(levelName);

		// allowSceneActivation is never set false before this point, so the wait ends once the
		// scene has loaded, and ActivateScene only sets the flag again.
		yield return async;

		ActivateScene();

	}

	public void ActivateScene()
	{
		async.allowSceneActivation = true;
	}

	public void StartLoading(string ln)
	{
		levelName = ln;

		StartCoroutine("load");
	}
	
	public void goToTheme()
	{

		if(!RotatePlanet.canPlay)
			return;

		levelSelect.SetActive(true);


		titleScreen.SetActive(false);

		// Sets a static flag on RotatePlanet before showing the large banner. returnToThemeSelect
		// swaps the screens back and calls setLevelInfo.
		RotatePlanet.checkLevelInfo = true;

		Singleton<MoreGamers>.Instance.banner(MG.Enums.BannerSize.BannerInsane);
	}
	
	public void returnToThemeSelect()
	{
		Singleton<MoreGamers>.Instance.banner(MG.Enums.BannerSize.BannerSmallSquare);
		titleScreen.SetActive(true);
		levelSelect.SetActive(false);
		RotatePlanet.setLevelInfo();
	}
	
	public void MainMenu()
	{
		Application.LoadLevel(1);
	}
	

	public void SkipIntro()
	{

	}
}
