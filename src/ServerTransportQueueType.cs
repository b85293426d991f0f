public enum ServerTransportQueueType
{
	/// <summary>
	/// NULL is zero, so a default value of this enum means no queue.
	/// </summary>
	NULL = 0,
	/// <summary>
	/// Chat traffic goes on a queue kept apart from the sync and game action queues.
	/// </summary>
	CHAT = 1,

	/// <summary>
	/// The sync queue will contain pivitol game calls that can cause data corruption
	/// if they are desynchronised with client execution:
	/// CREATE, CONNECT, INIT_PLAYER, HEARTBEAT, ATTACK, DEFENSE
	/// </summary>
	SYNC = 2,

	/// <summary>
	/// Send all other game actions disassociated to the client, should
	/// be synchronous by design on the server, eg: multisig,destroywall,sendnotification,miscaction
	/// </summary>
	GAME_ACTIONS = 3,
}
