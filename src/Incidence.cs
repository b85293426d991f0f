using System.Collections.Generic;

/// <summary>
/// Resource states recorded around a purchase, settled together when the purchase is sent.
/// </summary>
public static class Incidence
{
    static readonly List<string> s_pending = new List<string>();

    public static void Add(string incident)
    {
        s_pending.Add(incident);
    }

    /// <summary>
    /// Logs and clears the recorded incidents, and gives the services the purchase goes through.
    /// </summary>
    public static void ResolveAll(out RemoteServices remoteServices)
    {
        foreach (string incident in s_pending)
        {
            DBG.Log("Incidence " + incident, DBG.LogSeverity.INFO);
        }
        s_pending.Clear();
        remoteServices = new RemoteServices();
    }
}
