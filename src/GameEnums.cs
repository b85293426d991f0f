/// <summary>
/// Four global enums numbered from 0 in declaration order; in three of them NONE is last and so has
/// the highest value.
/// </summary>
public enum WallType
{
    NE,
    NW,
    N,
    S,
    E,
    W,
    X,
    NE_T,
    NW_T,
    SE_T,
    SW_T,
    NONE
}

public enum WorldWarMap
{
    TWENTY,
    FIFTY,
    HUNDRED,
    NONE
}

public enum WorldWarReportState
{
    STATS,
    BATTLES,
    ALLIANCE,
    ENEMY
}

public enum WorldWarState
{
    NOT_IN_ALLIANCE,
    IDLE,
    SEARCHING,
    PLANNING_DAY,
    BATTLE_DAY,
    RESULTS,
    NONE
}
