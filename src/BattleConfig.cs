using XLua;
using System.Collections.Generic;
using System;

/// <summary>
/// Per-battle settings: the battle mode flags, the two player models and the values used for the
/// replay and the result.
/// </summary>
public class BattleConfig {

	//client values
	/** Battle data loaded from battle data xml file */
	public Dictionary<string, object>[] entitiesArray;

	/** World object data loaded from attack data xml file */
	public Dictionary<string, object> worldObjectData;

	/** DEBUG - fake multiplayer attack - won't submit replay to server */
	public bool isFakeMultiplayerAttack;

	/** look at replay - will not submit, will load a replay instead of generating battle data from dsServer */
	public bool isReplay;

	/** Is the player attacking a singleplayer opponent */
	public bool isSinglePlayerAttack;

	/** Is the player attacking a multiplayer opponent */
	public bool isMultiplayerAttack;

	/** Is the player visiting a friend's battlefield */
	public bool isVisiting;
	public bool isWorldWar;

	/** there is an active pvp client attacking this realm (either in real time or in the offline queue) */
	public bool isAttackingRealPerson;

	/** are we using homeland troops for a gather */
	public bool gatherHomeTroops;

	/** When forcing a replay **/
	public Replay replay;

	/** When forcing a replay **/
	public bool saveReplay;

	/** If true play stops at the beginning of battle until units are deployed */
	public bool timedDecision;


	// System level variables
	/** The ID created to represent this instance of the map */
	public string localMapLoadId;

	/** Player identification */
	public PlayerID playerId;

	/** Current state of the game - active or game over */
	public Main.GamePlayState gameState;

	//all of these have to be public because they getting set elsewhere
	public PlayerModel attackerModel;
	public PlayerModel defenderModel;

	public string timestamp;

	public PlayerStatusModel defenderStatusModel;

	public List<EntityController> defenderWorldObjects;

	public ClanRaidMapModel raidMapModel;

	public int[] rating_deltas;
	public int loss_rating_delta;

	// Used to generate consecutive random seeds. Assigned after queueing from server data.
	public int startingRandomSeed;
	public bool isRevenge = false;
	public bool isCTWEvent = false;

	public string ftue = String.Empty;

	public string GetDebugString()
	{
		// Throws if either model is null, so this only works after both are set.
		return " am: " + attackerModel.id.id + " dm: " + defenderModel.id.id;
	}
}
