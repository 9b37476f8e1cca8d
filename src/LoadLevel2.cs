/*
 * Forwards in-game button events to the CourseController found in the scene at Start. At Start it
 * also loads an interstitial ad when the save's GetAdvert() returns false. Every button method
 * depends on that lookup having found a controller.
 */
using UnityEngine;

public class LoadLevel2 : MonoBehaviour
{
	public CourseController gui;

	void Start()
	{
		gui = (CourseController)FindObjectOfType(typeof(CourseController));
		if (!MultiplayerManager.instance.save.GetAdvert())
		{
			AdmobAd.Instance().LoadInterstitialAd(true);
		}
	}

	void Update()
	{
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
		gui.QuitButton();
	}

	public void NextLevel()
	{
		gui.NextHole();
	}

	public void SkipIntro()
	{
		gui.SkipTutorial();
	}
}
