/// <summary>
/// The player's settings that reach outside services. Facebook sign-in is not rebuilt, so the
/// player's Facebook link is never logged in.
/// </summary>
public static class Settings
{
    public class PlayerFacebook
    {
        public bool IsLoggedIn
        {
            get { return false; }
        }

        public string UserName
        {
            get { return string.Empty; }
        }

        public string AppId
        {
            get { return string.Empty; }
        }

        public void TrackPurchaseEvent(float amount, string currency, int length)
        {
        }
    }

    static readonly PlayerFacebook s_playerFacebook = new PlayerFacebook();

    public static PlayerFacebook GetPlayerFacebook
    {
        get { return s_playerFacebook; }
    }
}
