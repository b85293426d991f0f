/*
 * Declares the backend operations the game calls, covering accounts, chat, attack history and
 * replays, alliances and raid maps, player blobs, game objects, fulfillments and logging. Most
 * operations pass their result to a callback the caller supplies instead of returning it. A few
 * getters report connection and error state directly. Account calls identify players by a plain
 * int, while persistence calls use PlayerID.
 */
using System;
using System.Collections.Generic;

public interface IServer 
{
	void CreatePlayer (string name, DataTransferCallback CreatePlayerDataCallback);

	/// <summary>
	/// networks defaults to null, so callers can request a sync without any social network data.
	/// </summary>
	void SyncPlayer (int playerId, DataTransferCallback callback, Dictionary<string, string> networks = null);
	
	void LoginPlayer (int playerId, DataTransferCallback callback);
	
	void LogoutPlayer (DataTransferCallback callback);
	
	/// <summary>
	/// Unlike the other login calls, this one takes no callback, so callers get no completion
	/// signal; overwrite defaults to false.
	/// </summary>
	void NetworkLoginPlayer(
		int playerId,
		SocialNetwork network,
		string networkId,
		string networkUsername,
		bool overwrite = false
	);

	void Init(ServerInitValues initValues);
	
	void Update();
	
	void Close();
	
	/// <summary>
	/// These getters report state synchronously, so callers can poll for errors and connection
	/// status.
	/// </summary>
	string GetErrorType();
	
	string GetErrorLog();
	
	bool ConnectionFailed();
	
	bool IsConnected();

	bool IsInLoadingScreenState();

	bool IsExperiencingNetworkIssues();

	void SendNotification(int playerId);

	void ApproveNotifications(int playerId);

	void NetworkGetFriends(int playerId, Action<List<SocialFriend>> callback);

	/// <summary>
	/// GetMessages narrows the fetch by a time value, whereas GetAllMessages takes only the room
	/// name.
	/// </summary>
	void GetMessages(string roomName, double latestTime, Action<List<IMessage>> OnComplete);

	void GetAllMessages(string roomName, Action<List<IMessage>> OnComplete);

	void GetMessage(string roomName, int id, Action<IMessage> OnComplete);

	void SaveMessage(IMessage message, Action OnComplete);

	void UpdateMessage(IMessage message, Action OnComplete);

	void DeleteMessage(IMessage message, Action OnComplete);

	/// <summary>
	/// Takes the old and new time values instead of a message, so the caller must supply both.
	/// </summary>
	void BumpMessage(string channelId, double oldTime, double newTime, Action OnComplete);

	void InitChat(PlayerModel pm, Action OnComplete);

	void CloseChat();

	void GetFulfillments(Action<PlayerModel.FulfillmentLists> OnComplete);

	/// <summary>
	/// The result maps an int key to a fulfillment update, built from the list of messages passed
	/// in.
	/// </summary>
	void GetFulfillmentUpdates(List<IMessage> fulfillmentMessages, Action<Dictionary<int, ChatWinController.FulfillmentUpdate>> OnComplete);

	void DeleteSpeedUpRequestFulfillments(SpeedUpRequestMessage message, Action OnComplete);

	void DeleteTroopRequestFulfillments(TroopRequestMessage message, Action OnComplete);

	/**********
	Server functions to handle attack history and replays
	**********/
	void InsertAttackHistory(PlayerID id, AttackHistoryData data, Replay replay, Action OnComplete);
	
	void UpdateAttackHistory(PlayerID id, AttackHistoryData data, Action OnComplete);
	
	void LoadFullAttackHistory(PlayerID id, Action<List<AttackHistoryData>> OnComplete);
	
	void PurgeReplays(PlayerID id, Action OnComplete);
	
	/// <summary>
	/// Replays are fetched in two steps: GetReplay turns an attack history entry into a Replay,
	/// then GetReplayDataBlob returns that replay's ReplayData.
	/// </summary>
	void GetReplay(AttackHistoryData ahd, Action<Replay> OnComplete);

	void GetReplayDataBlob(Replay replay, Action<ReplayData> OnComplete);

	/// <summary>
	/// Saving is split the same way: SaveReplay and SaveReplayDataBlob both take the same Replay.
	/// </summary>
	void SaveReplay(Replay replay, Action OnComplete);

	void SaveReplayDataBlob(Replay replay, Action OnComplete);

	void CheckBetaKey(int number, string hash, Action<bool> OnComplete);

	/**
	 * Server functions to support managing Alliances/Clans/Guilds using the new model
	 *
	 */
	void GetAlliance(PlayerID id, Action<Clan2> OnComplete);
	
	/// <summary>
	/// Overload of GetAlliance that takes an int alliance id in place of a PlayerID.
	/// </summary>
	void GetAlliance(int allianceId, Action<Clan2> OnComplete);
	
	/// <summary>
	/// Unlike the other alliance writes, this callback carries an int result.
	/// </summary>
	void SaveNewAlliance(Clan2 alliance, Action<int> OnComplete);
	
	void AddAllianceMember(ClanMember member, Action OnComplete);
	
	void GetAllianceMembers(int allianceId, Action<List<ClanMember>> OnComplete);
	
	void UpdateAllianceMember(ClanMember member, Action OnComplete);
	
	void RemoveAllianceMember(int allianceId, PlayerID playerId, Action OnComplete);
	
	void GetAlliancesList(GetAlliancesListTELRILIOParameters parameters, Action<List<Clan2>> OnComplete);

	void InsertNewAllianceRaidMap(ClanRaidMapModel model, Action OnComplete);

	void FullSaveAllianceRaidMapModel(ClanRaidMapModel model, Action OnComplete);

	void HeartbeatSaveAllianceRaidMap(ClanRaidMapModel model, Action OnComplete);

	/// <summary>
	/// The callback carries no data, so no loaded result is passed back through it.
	/// </summary>
	void LoadAllianceRaidMapModel(ClanRaidMapModel model, Action OnComplete);

	void FindPeopleToAttack(List<int> excludedPlayers, Action<List<PlayerStatusModel>> OnComplete);

	void UnlockPeopleForAttack(List<int> players, Action OnComplete);

	/**
	 * Methods to support objects in new persistence model
	 * */
	void InsertPlayerBlob(PlayerID playerID, Player.PlayerBlobType blobType, object jsonSerializableObject, Action OnComplete);
	/// <summary>
	/// Takes no blob type or object, unlike InsertPlayerBlob; UpdatePlayerBlobs relates to
	/// UpdatePlayerBlob the same way.
	/// </summary>
	void InsertPlayerBlobs(PlayerID playerID, Action OnComplete);

	void UpdatePlayerBlob(PlayerID playerID, Player.PlayerBlobType blobType, object jsonSerializableObject, Action OnComplete);
	void UpdatePlayerBlobs(PlayerID playerID, Action OnComplete);
    void UpdatePlayerCampaignBlob(PlayerID playerID, Action OnComplete);

    void GetPlayerBlob(PlayerID playerID, Player.PlayerBlobType blobType, Action<Dictionary<string, object>> blobData);

	bool ShouldDeleteBlobsForNewPlayer();

	void DeletePlayerBlob(PlayerID playerID, Player.PlayerBlobType blobType, Action OnComplete);

	/// <summary>
	/// InsertPlayerStatusModel and UpdatePlayerStatusQuery take no callback, so callers cannot wait
	/// for them to finish.
	/// </summary>
	void InsertPlayerStatusModel(PlayerStatusModel psm);

	void UpdatePlayerStatusQuery(PlayerStatusModel psm);

	void GetPlayerStatusData(PlayerID id, Action<PlayerStatusModel> OnComplete);

	// Master Raid Map Data
	void LoadMasterRaidMapData(string raidMapName, Action<object> OnComplete);

	/// <summary>
	/// The master raid map writes take no callback; only the load reports back, with an untyped
	/// object.
	/// </summary>
	void UpdateMasterRaidMapData(string raidMapName, object raidMapData);

	void InsertMasterRaidMapData(string raidMapName, object raidMapData);

	void DeleteGameObject(EntityController ec, Action OnComplete);
	
	void GetPlayerGameObjectsFromPersistence(PlayerID playerId, PlayerModel pm, Action<List<EntityController>> OnComplete);
	
	void InsertGameObject(EntityController ec, Action OnComplete);
	
	/// <summary>
	/// Bulk counterpart of InsertGameObject for one player's entities; UpdateGameObjectsOfPlayer
	/// mirrors UpdateGameObject in the same way.
	/// </summary>
	void InsertGameObjectsOfPlayer(
		PlayerID playerID,
		IEnumerable<EntityController> ecs,
		Action OnComplete
	);
	
	void UpdateGameObject(EntityController ec, Action OnComplete);
	
	void UpdateGameObjectsOfPlayer(
		PlayerID playerID,
		IEnumerable<EntityController> ecs,
		Action OnComplete
	);

	void GetAllPlayerBlobTypes(Player.PlayerBlobType blobType, Action<List<Dictionary<string, object>>> blobDatas);

	// To delete all player objects
	void WipePlayer (
		PlayerID id,
		PlayerModel pm,
		Action OnComplete
	);

	void DeleteAllPlayerObjects(PlayerID id, Action OnComplete);

	/// <summary>
	/// Takes both the player model and the full set of game objects, whereas WipePlayer takes only
	/// the model.
	/// </summary>
	void DeleteAndInsertEverything (
		PlayerID id,
		PlayerModel pm,
		IEnumerable<EntityController> gos,
		Action OnComplete
	);

	/// <summary>
	/// The fulfillment save callbacks receive a bool, while the matching update callbacks carry
	/// nothing.
	/// </summary>
	void EntitySpeedUpFulfillmentSave(EntitySpeedUpFulfillmentModel model, Action<bool> OnComplete );
	void EntitySpeedUpFulfillmentUpdate(EntitySpeedUpFulfillmentModel model, Action OnComplete);

	void GetSpeedUpFulfillments(SpeedUpRequestMessage message, double fromTime, Action<List<EntitySpeedUpFulfillmentModel>> OnComplete );

	void TroopRequestFullfilmentSave(TroopRequestFulfillmentModel model, Action<bool> OnComplete );
	void TroopRequestFullfilmentUpdate(TroopRequestFulfillmentModel model, Action OnComplete);

	void TroopRequestGetFullfillments(
		int troopRequestId,
		double time,
		Action<List<TroopRequestFulfillmentModel>> OnComplete
	);

	void FileSystemDownload( string filename, string destSubdir, DataTransferCallback callback );

	void GetMOTD(DataTransferCallback callback);

	/// <summary>
	/// Unlike most calls, success and failure go to separate callbacks, each given a string.
	/// </summary>
	void SendAnalyticsRequest(string analyticsCallUrl, Action<string> onSuccess, Action<string> onFailure);

	string GetServerName();

	void SendChatRequest(string baseurl, Cyletix.Chat.GenericRequestState state, string user, string pw, Action<Cyletix.Chat.ChatServerData> handleResponse);
	
	void SplunkLog(string log, Action OnSuccess, Action<string> OnFailure);

	void FlushBatch(ServerNXMREST.BatchType batchType);

}
