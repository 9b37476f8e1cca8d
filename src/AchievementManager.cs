using UnityEngine;

/// <summary>
/// A trophy. Its target is the number in its id, e.g. "courses_10" and "win_10_match" are earned
/// on the tenth award.
/// </summary>
[System.Serializable]
public class Achievement
{
	public string id;
	public string title;
	public int progress;
	public bool earned;

	public int Target
	{
		get { return int.Parse(System.Text.RegularExpressions.Regex.Match(id, @"\d+").Value); }
	}
}

/// <summary>
/// The hub kept across scenes: trophies and their progress, XP and levels (stored in Savegame), and
/// the windows shared by the menu and the course: chat, trophies, shop and results.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public static AchievementManager Instance;

	public Achievement[] achievements;
	public ChatHandler chatHandler;
	public MessageBox chatMessage;
	public BlueBarThing BlueBarThing;
	public ShowAchievements trophyWindow;
	public ShopSystem shopWindow;
	public SetResults resultsWindow;

	private int _currentXP;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		// Saved progress is loaded before the bar and the menus read it, and stored back so that a
		// first run's guest name is kept.
		MultiplayerManager.instance.save.LoadFromPrefs();
		MultiplayerManager.instance.save.SaveToPrefs();
		LoadXp();
		foreach (Achievement a in achievements)
		{
			a.progress = PlayerPrefs.GetInt("achievement_" + a.id, 0);
			a.earned = PlayerPrefs.GetInt("achievement_earned_" + a.id, 0) == 1;
		}
	}

	/// <summary>
	/// Counts one step towards the achievement; it is earned once, when the count reaches its target.
	/// </summary>
	public void AwardAchievement(string id)
	{
		Achievement a = Find(id);
		if (a == null || a.earned)
		{
			return;
		}
		a.progress++;
		PlayerPrefs.SetInt("achievement_" + id, a.progress);
		if (a.progress >= a.Target)
		{
			a.earned = true;
			PlayerPrefs.SetInt("achievement_earned_" + id, 1);
			Debug.Log("Achievement earned: " + a.title);
		}
	}

	/// <summary>
	/// Starts the count again, as a broken streak does. An earned achievement stays earned.
	/// </summary>
	public void ResetAchievementScore(string id)
	{
		Achievement a = Find(id);
		if (a == null)
		{
			return;
		}
		a.progress = 0;
		PlayerPrefs.SetInt("achievement_" + id, 0);
	}

	private Achievement Find(string id)
	{
		foreach (Achievement a in achievements)
		{
			if (a.id == id)
			{
				return a;
			}
		}
		Debug.LogWarning("Unknown achievement: " + id);
		return null;
	}

	public int GetAchievementCount()
	{
		return achievements.Length;
	}

	public Achievement GetAchievement(int i)
	{
		return achievements[i];
	}

	public void AwardXP(int amount)
	{
		MultiplayerManager.instance.save.IncrementXP(amount);
		LoadXp();
	}

	public void LoadXp()
	{
		_currentXP = MultiplayerManager.instance.save.GetXP();
	}

	public int GetCurrentXP()
	{
		return _currentXP;
	}

	public int Level
	{
		get { return GetLevelForXP(_currentXP); }
	}

	/// <summary>
	/// XP at which a level starts: level 1 at 0, level 2 at 100, level 3 at 250, level 5 at 700.
	/// </summary>
	public int GetXPForLevel(int level)
	{
		return 25 * (level - 1) * (level + 2);
	}

	public int GetLevelForXP(int xp)
	{
		int level = 1;
		while (GetXPForLevel(level + 1) <= xp)
		{
			level++;
		}
		return level;
	}

	public void OpenChat()
	{
		chatHandler.OpenWindow();
	}

	public void ShowAchievements()
	{
		trophyWindow.gameObject.SetActive(true);
	}

	public void ShowShop()
	{
		shopWindow.gameObject.SetActive(true);
	}

	/// <summary>
	/// A finished match earns more XP the higher the opponent's level.
	/// </summary>
	public void ShowResults(int opponentLevel, int coins)
	{
		ShowResultsPreset(25 * (opponentLevel + 1), coins);
	}

	public void ShowResultsPreset(int xp, int coins)
	{
		resultsWindow.gameObject.SetActive(true);
		resultsWindow.SetAmount(xp, coins);
	}
}
