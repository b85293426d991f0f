/// <summary>
/// Plain holder for an account name and password.
/// </summary>
public class PlayerAccount
{
	public string account;
	public string password;

}
