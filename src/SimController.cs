/// <summary>
/// Holds whom the simulation is set up for: the player id and whether that player starts fresh.
/// </summary>
public class SimController : Singleton<SimController>
{
    private int m_playerId;
    private bool m_isNewPlayer;

    public void Init(int playerId, bool isNewPlayer)
    {
        m_playerId = playerId;
        m_isNewPlayer = isNewPlayer;
    }
}
