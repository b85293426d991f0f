using UnityEngine;

/// <summary>
/// Device-dependent tuning of the running game.
/// </summary>
public static class Scalability
{
    /// <summary>
    /// The simulation's pacing: the fixed step and the time scale.
    /// </summary>
    public static class SimProfile
    {
        /// <summary>
        /// Puts back the normal pacing, which battles and replays may have changed.
        /// </summary>
        public static void Restore()
        {
            Time.fixedDeltaTime = Main.FIXED_UPDATE_TIME;
            Time.timeScale = 1f;
        }
    }
}
