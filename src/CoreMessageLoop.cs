using System.Collections;

/// <summary>
/// Game-wide messages fired at points of the session.
/// </summary>
public static class CoreMessageLoop
{
    /// <summary>
    /// Fired once the player's world is populated again after a login or reset.
    /// </summary>
    public static void FireWelcomeBackMessage(Hashtable parameters)
    {
        DBG.Log("Welcome back, " + parameters.Count + " parameter(s)", DBG.LogSeverity.INFO);
    }
}
