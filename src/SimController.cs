/// <summary>
/// Init accepts a player id and a new-player flag, and does nothing.
/// </summary>
public class SimController : Singleton<SimController>
{
    public void Init(int playerId, bool isNewPlayer)
    {
    }
}
