using System;
using UnityEngine;

/// <summary>
/// One golfer in a hole, human or AI, on the network-instantiated "PlayerData" object. Players sort
/// by playerNumber, which gives the turn order.
/// </summary>
public class Player : MonoBehaviour, IComparable<Player>
{
	// Negative until the network player data has arrived.
	public int playerNumber = -1;
	public string playerName;
	public int level;
	public Color myColour;
	public Color[] colours;
	public GameObject myBall;
	public bool amIAI;
	public bool IsInGoal;
	// Strokes taken on this hole.
	public int currentPar;
	public Vector3 previousBallPosition;
	public bool readyToPlay;
	public int finalPoints;
	public bool winner;
	public int earnedCoins;

	private int _matchesWon;

	public void SetupPlayer(int id, string name)
	{
		playerNumber = id;
		playerName = name;
	}

	public void IncrementMatchesWon()
	{
		_matchesWon++;
	}

	public int GetMatchesWon()
	{
		return _matchesWon;
	}

	public int CompareTo(Player other)
	{
		return playerNumber.CompareTo(other.playerNumber);
	}
}
