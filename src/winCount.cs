using UnityEngine;

/// <summary>
/// The rounds won in the current match. Each of the three round slots holds the ID of the player
/// who won that round, or -1 while it is unplayed.
/// </summary>
public class winCount : MonoBehaviour
{
	public static int[] winID = { -1, -1, -1 };
	public static int currentWin;

	// One marker per round slot, lit when the local player won that round.
	public GameObject[] wins;

	public static int getNumWins(int id)
	{
		int count = 0;
		foreach (int w in winID)
		{
			if (w == id)
			{
				count++;
			}
		}
		return count;
	}

	public static void resetWins()
	{
		for (int i = 0; i < winID.Length; i++)
		{
			winID[i] = -1;
		}
		currentWin = 0;
	}

	public void setWins()
	{
		int me = MultiplayerManager.instance._localPlayer.playerNumber;
		for (int i = 0; i < wins.Length; i++)
		{
			wins[i].SetActive(winID[i] == me);
		}
	}
}
