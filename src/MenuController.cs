/*
 * Runs the menu scene. On Start it reads the stored course count and requests an interstitial ad
 * unless the saved advert flag is set. On the first visit it goes straight to the LevelSelect
 * scene. Button handlers switch panels, toggle the global volume, open external pages and send
 * analytics events. PlayButton turns the centered level's number into a scene index and a level
 * within that scene, and stores them in PlayerPrefs for the loaded scene to read.
 */
using UnityEngine;
using GoogleUniversalAnalytics;

public class MenuController : MonoBehaviour {
	
	// Use this for initialization
    public GameObject _MainPanel;
    public GameObject _LevelSelectionPanel;
    public GameObject _LoadingPanel;
    public UICenterOnChild _LevelsPanel;
    public UIButton _SoundButton;
    public Transform _FirstLevel;
    public UILabel[] _LevelBestLabels;
    public UILabel totalShots;
	void Start () {
        Constants2.courseCount = PlayerPrefs.GetInt("courseCount");
        UpdateLevelBestLabels();
        if (!MultiplayerManager.instance.save.GetAdvert())
        {
            AdmobAd.Instance().LoadInterstitialAd(true);
        }
        // returnToMenu is a static field, so the jump to LevelSelect happens once. Later returns
        // to this scene stay on the menu.
        if (!Constants2.returnToMenu)
        {
            startGame();
            Constants2.returnToMenu = true;
        }
	}
    public void OpenAd()
    {
        // Sends one event hit under the InternalAds category.
        Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("InternalAds");
        Analytics.gua.addScreenName("AdClicked");
        Analytics.gua.addSessionControl(false);
        
        Analytics.gua.sendHit();
    }
    public void PlayButton()
    {
        _LoadingPanel.SetActive(true);
        _LevelSelectionPanel.SetActive(false);
        // The centered child's name must parse as an integer, which is the 1-based level number. A
        // non-numeric name makes int.Parse throw.
        int index=int.Parse(_LevelsPanel.centeredObject.name);

        // levelNR keeps the overall zero-based level. The "level" key below keeps the position
        // within the scene.
        PlayerPrefs.SetInt("levelNR", index -1);
        PlayerPrefs.Save();
        // Levels come in blocks of five per scene. For example, index 7 stores level 1 and loads
        // scene 2. Any index of 16 or more goes to scene 4.
        if (index < 6)
        {
            PlayerPrefs.SetInt("level", index -1);
            Debug.Log("Level iss " + (index -1));
            PlayerPrefs.Save();
            Application.LoadLevel(1);

        }
        else if (index < 11)
        {
            PlayerPrefs.SetInt("level", index - 6);
            Debug.Log("Level iss " + (index - 6));
            PlayerPrefs.Save();
            Application.LoadLevel(2);
            
        }
        else if (index < 16)
        {
            PlayerPrefs.SetInt("level", index - 11);
            Debug.Log("Level iss " + (index - 11));
            PlayerPrefs.Save();
            Application.LoadLevel(3);
            
        }else
        {
            PlayerPrefs.SetInt("level", index - 16);
            Debug.Log("Level iss " + (index - 16));
            PlayerPrefs.Save();
            Application.LoadLevel(4);
        }
    }

    public void SoundButton()
    {

        // Sound counts as on only when the volume is exactly 1. Any other value switches it to
        // full.
        if (AudioListener.volume==1.0f)
        {
            AudioListener.volume = 0.0f;
    _SoundButton.normalSprite = "SoundOffButton";
    _SoundButton.pressedSprite = "SoundOffButton";
        }
        else
        {
            AudioListener.volume = 1.0f;
    _SoundButton.normalSprite = "SoundOnButton";
    _SoundButton.pressedSprite = "SoundOnButton";
        }
    }
    public void startGame()
    {
        Application.LoadLevel("LevelSelect");
    }

    public void playMore()
    {
        // Opens the page first, then records the click as an event hit.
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
    public void backToMenu()
    {
        // Returns from level selection to the main panel.
        _MainPanel.SetActive(true);
        _LevelSelectionPanel.SetActive(false);
    }

    private void UpdateLevelBestLabels()
    {
    }
}
