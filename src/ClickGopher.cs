/*
 * Awards the gopher_1 achievement whenever it is invoked.
 */
using UnityEngine;

public class ClickGopher : MonoBehaviour {

	public void GopherClicker() {
		AchievementManager.Instance.AwardAchievement ("gopher_1");
	}


}
