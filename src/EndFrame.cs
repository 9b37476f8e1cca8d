/*
 * Fills one player's end-of-round panel with name, level, points, hits, avatar and win markers,
 * plus a results line for the local player. SetDetails records a round winner in the static
 * winCount table. A player with two or more recorded wins then gets the winner frame and 5 bonus
 * points, and the return value says whether that happened. SetPlayerAsReady marks readiness with a
 * tick.
 */
using UnityEngine;

public class EndFrame : MonoBehaviour
{
	public GameObject winnerFrame;
	public GameObject loserFrame;
	public GameObject tickThing;
	public UILabel playerName;
	public UILabel points;
	public UILabel hits;
	public GameObject winner;
	public GameObject winSparkle;
	public GameObject[] wins;
	
	private bool playerReady;
	
	//additions for multiplayer
	public int PlayerID;
	public AvatarFlickerer af;
	public UILabel levelText;
	public bool detailsSet;
	public UILabel resultsText;
	
	public void SetPlayerAsReady()
	{
		playerReady = true;
		tickThing.SetActive (true);
	}
	
	public bool IsPlayerReady()
	{
		return playerReady;
	}
	
	/// <summary>
	/// winner flags this round's winner; the method returns true once the player reaches the
	/// two-win threshold.
	/// </summary>
	public bool SetDetails(bool winner, string name, int playerID, int points, int hits, int wins, int avatarID, int level)
	{
		// Runs once: repeated calls return false without touching the panel or winCount, so a
		// winner is not counted twice.
		if (detailsSet) {
			return false;
		}
		
		detailsSet = true;
		
		PlayerID = playerID;
		levelText.text = level.ToString ();
		
		bool w = false;
		
		Debug.Log (name + ": " + wins);
		
		playerName.text = name;

		if (winner) {
			// Adds this player to winCount's list of round winners and moves on to the next slot.
			winCount.winID[winCount.currentWin] = playerID;
			winCount.currentWin++;
		}		
		
		// Example: a player with two recorded round wins gets the winner frame, and 10 points
		// become 15.
		if (winCount.getNumWins (playerID) >= 2) {
			winnerFrame.SetActive(true);
			this.winner.SetActive (true);
			loserFrame.SetActive(false);
			winSparkle.SetActive(true);
			points+=5;
			w = true;
		}else{
			winnerFrame.SetActive(false);
			this.winner.SetActive (false);
			loserFrame.SetActive(true);
			winSparkle.SetActive(false);
		}
		
		// Each of the first three winner slots that holds this player lights the matching win
		// marker.
		if (winCount.winID[0] == playerID) {
			this.wins[0].SetActive(true);
		}
		if (winCount.winID[1] == playerID) {
			this.wins[1].SetActive(true);
		}
		if (winCount.winID[2] == playerID) {
			this.wins[2].SetActive(true);
		}
		
		// The points shown here already include any bonus.
		this.points.text = points.ToString ();
		
		// Only the local player's frame gets a results line. It is worded by comparing win counts
		// with the opponent's, the AI's being kept under 92.
		if (resultsText != null && PlayerID == MultiplayerManager.instance._localPlayer.playerNumber) {
			if (winner || MultiplayerManager.instance.players.PlayerCount <= 1) {
				resultsText.text = string.Empty;
			}else if (winCount.getNumWins (playerID) == winCount.getNumWins (MultiplayerManager.instance.players.GetOpponent().amIAI ? 92 : MultiplayerManager.instance.players.GetOpponent().playerNumber)) {
				if (winCount.getNumWins (playerID) == 1) {
					resultsText.text = "You need to get one more win!";
				}else if (winCount.getNumWins (playerID) == 0) {
					resultsText.text = "Keep going, you can still win!";
				}else {
					resultsText.text = "Better luck next time";
				}
			}else if (winCount.getNumWins (playerID) > winCount.getNumWins (MultiplayerManager.instance.players.GetOpponent().amIAI ? 92 : MultiplayerManager.instance.players.GetOpponent().playerNumber)) {
				resultsText.text = "Keep going, you're winning!";
			}else{
				resultsText.text = "Better luck next time";
			}
		}
		
		// Player ID 92 is treated as the AI: its avatar and name come from MultiplayerManager.
		// On the local player's own frame, points, including any 5-point bonus, become earnedCoins.
		if (playerID != 92) {
			if (playerID == MultiplayerManager.instance._localPlayer.playerNumber) MultiplayerManager.instance._localPlayer.earnedCoins = points;
			af.SelectYourImage(avatarID, string.Empty);
		}else{
			af.SelectYourImage(MultiplayerManager.instance.aiAvatar, MultiplayerManager.instance.aiName);
		}
		this.hits.text = hits.ToString ();
		
		return w;
	}
}
