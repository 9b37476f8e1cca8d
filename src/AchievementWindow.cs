using UnityEngine;

/// <summary>
/// One trophy slot in the trophies window.
/// </summary>
public class AchievementWindow : MonoBehaviour
{
	public UILabel title;
	public UILabel progress;
	public GameObject earnedMark;

	public void SetDetails(Achievement achievement, bool earned)
	{
		title.text = achievement.title;
		progress.text = Mathf.Clamp(achievement.progress, 0, achievement.Target) + "/" + achievement.Target;
		earnedMark.SetActive(earned);
	}
}
