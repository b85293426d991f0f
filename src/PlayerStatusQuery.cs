/*
 * Static front end for player status requests: every call forwards to the ServerNXMREST stored by
 * SetServer, which must run before any other method. Reset and FreshReset build the same fresh
 * status, with rating START_RATING and a shield ending at the current time so the player is
 * attackable at once, insert it, and pass that local model to the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStatusQuery
{
    public const double START_RATING = 1; 
    public const int NUM_MISSED_HEARTBEATS_UNTIL_ATTACKABLE = 10;

	private static ServerNXMREST m_server;
	
	public static void SetServer(ServerNXMREST server)
	{
		m_server = server;
	}

	public static void FindPeopleToAttack(List<int> excludedPlayers, int lowerStep, int upperStep, System.Action<List<PlayerStatusModel>> OnComplete)
	{
		m_server.FindPeopleToAttack(excludedPlayers, lowerStep, upperStep, OnComplete);
	}

	public static void GetPlayerStatusData(PlayerID playerid, System.Action<PlayerStatusModel> OnComplete)
	{
		m_server.GetPlayerStatusData(playerid, OnComplete);
	}

	public static void Update(PlayerStatusModel psm, bool battleStarted = false, bool battleEnded = false)
	{
		m_server.UpdatePlayerStatusQuery(psm, battleStarted, battleEnded);
	}

	public static void Insert(PlayerStatusModel psm)
	{
		m_server.InsertPlayerStatusModel(psm);
	}


	/// <summary>
	/// The callback passed here ignores the result.
	/// </summary>
	public static void Reset(PlayerID playerid)
	{
		Reset(playerid,
			delegate(PlayerStatusModel playerStatusModel) {});
	}
		
	public static void Reset(PlayerID id, System.Action<PlayerStatusModel> OnComplete)
	{
		// Create a new PlayerStatus (attackable immediately)
		double unwarpedTime = Main.getUnwarpedTime();
		PlayerStatusModel psm = new PlayerStatusModel
		{
			playerId = id,
			lastTimePlayed 		= unwarpedTime,
			attackerId 			= new PlayerID() ,
			rating				= START_RATING,
			shieldEndTime		= unwarpedTime, // Player will be open to attack right away
		};
		
		// Insert new PlayerStatus into server lookup table
		Insert(psm);

		// OnComplete gets the locally built model right after Insert returns, not a model read
		// back from the server.
		OnComplete(psm);
	}
	
	static public void FreshReset(PlayerID id,
		System.Action<PlayerStatusModel> OnComplete)
	{
		double unwarpedTime = Main.getUnwarpedTime();

		PlayerStatusModel psm =
		new PlayerStatusModel
		{
			playerId = id,
			lastTimePlayed 		= unwarpedTime,
			attackerId 			= new PlayerID() ,
		    rating				= START_RATING,
			shieldEndTime		= unwarpedTime, // Player will be open to attack right away
		};

		Insert(psm);
		
		OnComplete(psm);
	}
	
}
