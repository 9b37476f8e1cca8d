/*
 * Keeps the Player components under this object, sorted, as the turn-taking list, plus a turn
 * index that falls back to 0 whenever it passes the end. OnTransformChildrenChanged rebuilds the
 * list each time a child is added or removed, so Start must have created both lists first.
 * TurnOrder, GetCurrentPlayer and GetPlayerBall read the same index, which the getter and Update
 * both wrap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class PlayerList : MonoBehaviour {

	public List<Player> players;
	public List<Player> completedPlayers;
	private ExitGames.Client.Photon.Hashtable roomHash;
	[SerializeField]
	private int playerCount;
	
	[SerializeField]
	private int _turnOrder;

	public int PlayerCount
	{
		get{return playerCount;}
	}

	public int TurnOrder
	{
		get
		{
			// The getter itself writes the reset back; with an empty list Count-1 is -1, so any
			// nonnegative index becomes 0.
			if(_turnOrder > players.Count-1)
			{
				_turnOrder = 0;
			}
			return _turnOrder;
		}
		set
		{
			if(value > players.Count-1)
			{
				_turnOrder = 0;
			}
			else
			{
				_turnOrder = value;
			}
		}
		
	}

	public GameObject GetPlayerBall()
	{
		Debug.Log("returning ball turn order of: " + TurnOrder);
		return players[TurnOrder].myBall;

	}

	public void ResetIt()
	{
		players.Clear();
		if(completedPlayers != null)
		{
			completedPlayers.Clear();
		}
		playerCount = 0;
		TurnOrder = 0;
	}

	public Player GetCurrentPlayer()
	{
		if(players == null)
		{
			return null;
		}
		// An index past the end falls back to the first player; null only when the list is missing
		// or empty.
		if(TurnOrder < players.Count)
		{
			return players[TurnOrder];
		}
		else
		{
			if(players.Count > 0)
			{
				return players[0];
			}
		}
		return null;
	}

	public Player GetOpponent()
	{
		Player player = null;
		foreach(Player p in players)
		{
			// Returns the first player that is not the local Photon player, or any AI, searching
			// active players before finished ones.
			if(p.playerNumber != PhotonNetwork.player.ID || p.amIAI)
			{
				player = p;
				break;
			}
		}
		if(player != null)
		{
			return player;
		}
		//player hasn't been found yet check the completedplayers
		foreach(Player p in completedPlayers)
		{
			if(p.playerNumber != PhotonNetwork.player.ID || p.amIAI)
			{
				player = p;
				break;
			}
		}
		if(player != null)
		{
			return player;
		}
		//	no players found yet
		return null;
	}
	void Start()
	{
		players = new List<Player>();
		completedPlayers = new List<Player>();
	}
	void OnTransformChildrenChanged()
	{
	
		Player[] p = gameObject.GetComponentsInChildren<Player>();

		players.Clear();
		foreach(Player pp in p)
		{
			players.Add(pp);
		}
		players.Sort();
		// Only in a multiplayer game without AI does a room below two players count as a
		// disconnect.
		if(PhotonNetwork.room.playerCount < 2 && !MultiplayerManager.instance.aiInGame && MainMenuScreen.players > 1)
		{
			CourseController.Instance.StartCoroutine("ShowPlayerDisconnected");
		}
		playerCount = players.Count;
	}

	public bool CheckForWinner()
	{
		foreach(Player p in completedPlayers)
		{
			// An AI's wins are looked up under the fixed number 92 instead of its own
			// playerNumber.
			if(!(p.amIAI))
			{
				if(winCount.getNumWins(p.playerNumber) >= 2)
				{
					return true;
				}
			}
			else if(winCount.getNumWins(92) >= 2)
			{
				return true;
			}
		}
		return false;
	}
	
	

	public void Update()
	{
		if(TurnOrder > players.Count- 1)
		{
			TurnOrder = 0;
		}

	}

	public bool EveryoneReady()
	{
		bool allReady = true;
		foreach(Player p in players)
		{
			if(!(p.readyToPlay))
			{
				allReady = false;
			}
		}
		if(players.Count != PhotonNetwork.room.playerCount)
		{
			allReady = false;
		}
		// With AI in the game, readiness and room size are ignored and the result is always true.
		if(MultiplayerManager.instance.aiInGame)
		{
			allReady = true;
		}
		return allReady;
	}

}
