using System;

/// <summary>
/// Leaving the game server's session.
/// </summary>
public static class BackendUtil
{
    /// <summary>
    /// With notifyServer the device is logged out on the server first; onComplete runs after the
    /// reply, whatever its status.
    /// </summary>
    public static void Logout(bool notifyServer, Action onComplete)
    {
        if (!notifyServer)
        {
            onComplete();
            return;
        }
        Main.GetInstance().GetServer().LogoutAccount(delegate(int status)
        {
            onComplete();
        });
    }
}
