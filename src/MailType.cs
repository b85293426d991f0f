
/// <summary>
/// Sorts mail into four alliance-related kinds plus SYSTEM and PERSION.
/// </summary>
public enum MailType {
	ALLIANCE_LEADER,
	ALLIANCE_KICKED,
	ALLIANCE_REJECTED,
	ALLIANCE_INVITE,
	SYSTEM,
	PERSION,
}
