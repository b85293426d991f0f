/// <summary>
/// The signed-in player's session, as the logging code reads it.
/// </summary>
public class PlayerSessionManager
{
    public class SessionConfig
    {
        public string playerID
        {
            get { return Main.GetInstance().pid; }
        }
    }

    public static readonly PlayerSessionManager instance = new PlayerSessionManager();

    public readonly SessionConfig config = new SessionConfig();
}
