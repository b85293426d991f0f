/// <summary>
/// A member of an alliance, as the alliance member list and the world war map show it.
/// </summary>
public class ClanMember
{
    public PlayerID id;
    public Clan2 clan;
    /// <summary>
    /// An AllianceRank name in upper case.
    /// </summary>
    public string rank = string.Empty;
    public int age;
    public int level;
    public int xp;
    public int rating;
    public int defensiveRating;
    public int assistGiven;
    public int assistReceived;
    public bool worldWarPreference;
    public bool worldWarStatus;
    public int league;
    public int division;
    public int season;
    public TagEnum nation;
}
