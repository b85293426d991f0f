/// <summary>
/// The kinds of account the account server can bind to a player.
/// </summary>
public enum AccountType
{
    email,
    facebook
}
