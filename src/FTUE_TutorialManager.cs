/// <summary>
/// The first-time tutorial seen from the AFK check: it counts as kindled once the player has
/// finished the initial tutorial (STAT_FTUE_INITIAL_FINISHED).
/// </summary>
public class FTUE_TutorialManager
{
    public static readonly FTUE_TutorialManager instance = new FTUE_TutorialManager();

    public bool HasBeenKindled
    {
        get
        {
            PlayerModel pm = Main.GetInstance().pm;
            return pm != null && pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0;
        }
    }
}
