using System;

public struct SplunkData
{
	/// <summary>
	/// The player id is held as a string here and not as a PlayerID.
	/// </summary>
	public string playerId;
	public DateTime timestamp;
	public string log;
}
