public partial class BattleMgr
{
    /// <summary>
    /// Captured state of LoadWorldWarBase: the attacked player's id, read by the snapshot callback
    /// in fz.
    /// </summary>
    private sealed class fy
    {
        internal PlayerID targetID;
    }

    private sealed partial class fz
    {
        internal BattleMgr ctm;

        internal fy ctl;

        internal PlayerID playerBeingAttackedId;
    }

    /// <summary>
    /// Orders the damage taken by returning troops from least to most.
    /// </summary>
    private static int sortDamageLowToHigh(FuzzedInt a, FuzzedInt b)
    {
        return a.Get(ref battleCoefficients).CompareTo(b.Get(ref battleCoefficients));
    }
}
