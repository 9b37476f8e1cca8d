/*
 * Sets up a course hole and passes UI and match actions on to the course controller and the
 * multiplayer manager. Start counts the match and instantiates the level prefab for
 * Constants2.currentLevel at its position. It also sets the par and instantiates the block set for
 * the saved theme. It marks the level in PlayerPrefs and finds the CourseController that the
 * button handlers call. NextLevel and EndGame decide whether the match has ended.
 */
using UnityEngine;

public class loadLevel : MonoBehaviour
{

    public GameObject[] levels;
    public int[] par;
    public Vector3[] position;
    public CourseController gui;

    public EndFrame[] playerFrames;
    public EndFrame[] singleFrames;

    public GameObject[] levelBlocks;
    public Vector3[] blockPositions;
    /// <summary>
    /// These are static, so the theme index and match count last across scene loads; QuitGame and
    /// the finished branch of NextLevel reset matchesPlayed to 0.
    /// </summary>
    public static int themeNumber = 0;
    public static int matchesPlayed=0;
   

    // Use this for initialization
    void Start()
    {
        Debug.Log("Attempting to load: " + Constants2.currentLevel);
       


        matchesPlayed++;
        // An interstitial is loaded only when the saved advert flag is false.
        if (!MultiplayerManager.instance.save.GetAdvert())
        {
            AdmobAd.Instance().LoadInterstitialAd(true);
        }

        // Levels count from 1 while arrays start at 0, so level 3 uses index 2; levels, par and
        // position need an entry at the same index for each level.
        GameObject l = (GameObject)Instantiate(levels[Mathf.Clamp(Constants2.currentLevel - 1, 0, 999)], position[Mathf.Clamp(Constants2.currentLevel - 1, 0, 999)], transform.rotation);
        Constants2.par= par[Mathf.Clamp(Constants2.currentLevel - 1, 0, 999)];

        //THEME
        themeNumber = MultiplayerManager.instance.save.GetCurrent(ItemType.THEME);

        // The saved theme number indexes levelBlocks and blockPositions directly, so both need an
        // entry for every theme.
        GameObject lb = (GameObject)Instantiate(levelBlocks[themeNumber], blockPositions[themeNumber], transform.rotation);

        PlayerPrefs.SetInt("level" + Constants2.currentLevel, 1);

        AchievementManager.Instance.AwardAchievement("courses_10");

        // The button handlers and EndIntro call gui directly, so it must be found here before they
        // run.
        gui = (CourseController)FindObjectOfType(typeof(CourseController));


        if (!MultiplayerManager.instance.save.GetAdvert())
        {
            AdmobAd.Instance().LoadInterstitialAd(true);
        }
    }

    public void OpenChat()
    {
        AchievementManager.Instance.OpenChat();
    }

    public void EndIntro()
    {
        Debug.Log("INTRO HAS ENDED!!!");
        GameObject.Find("New Camera Path").GetComponent<CameraPathAnimator>().Stop();
        gui.endIntro();
        Player nextPlayer = MultiplayerManager.instance.players.GetCurrentPlayer();
        if (nextPlayer == null)
        {
            return;
        }
        // Input is turned on only when the current turn belongs to this client's Photon player and
        // that player is not AI.
        if (nextPlayer.playerNumber == PhotonNetwork.player.ID && !nextPlayer.amIAI)
        {
            CourseController.Instance.UpdateDisplay(true);
        }
        else
        {
            CourseController.Instance.UpdateDisplay(false);
        }
    }

    public void DisconnectScene()
    {
        CourseController.Instance.QuitGame();
    }

    public void ActivateScene(GameObject activate, GameObject deactivate)
    {
        if (activate != null)
        {
            activate.SetActive(true);
        }

        if (deactivate != null)
        {
            deactivate.SetActive(false);
        }
    }

    public void RightPressed()
    {
        gui.RightButton();
    }

    public void LeftPressed()
    {

        gui.LeftButton();
    }

    public void DirectionReleased()
    {

        gui.DirectionButtonRelease();
    }

    public void HitPressed()
    {

        gui.HitBallButton();
    }

    public void QuitGame()
    {
        matchesPlayed = 0;
        Constants2.courseFinished = true;

        MultiplayerManager.instance.TriggerRPC("QuitGameM", PhotonTargets.All);
    }

    public void NextLevel()
    {
        // Same end test as Timer; when it holds, results are shown, and otherwise this client
        // signals it is ready for the next hole.
        if (PhotonNetwork.room.playerCount <= 1 && !MultiplayerManager.instance.aiInGame || GameObject.Find("PlayerList").GetComponent<PlayerList>().CheckForWinner())
        {
            Debug.Log("quitting");
            matchesPlayed = 0;
            Constants2.courseFinished = true;

            AchievementManager.Instance.ShowResults(MultiplayerManager.opposingPlayerLevel, MultiplayerManager.instance._localPlayer.earnedCoins);
        }
        else
        {
            gui.ReadyClicked();
        }
    }

    public bool EndGame()
    {
        // Same end condition as NextLevel, but it counts PhotonNetwork.playerList instead of the
        // room's player count.
        if (GameObject.Find("PlayerList").GetComponent<PlayerList>().CheckForWinner() || (PhotonNetwork.playerList.Length <= 1 && !MultiplayerManager.instance.aiInGame))
        {
            return true;
        }

        return false;
    }

    public void SkipIntro()
    {
        gui.SkipTutorial();
    }

}
