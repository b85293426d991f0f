using System.Collections.Generic;

namespace Cyletix.NTS.Event
{
    /// <summary>
    /// Records each leaderboard the server sends before the game shows it.
    /// </summary>
    public static class Leaderboard
    {
        public static void ProcessLeaderboard(List<Dictionary<string, object>> entries)
        {
            DBG.Log("Leaderboard received with " + entries.Count + " entries", DBG.LogSeverity.INFO, DBG.Category.Server);
        }
    }
}
