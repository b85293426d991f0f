using System.IO;
using UnityEngine;

/// <summary>
/// What the game asks of the device: its id and its free storage.
/// </summary>
public class PlatformInterface
{
    private static PlatformInterface s_instance;

    public static PlatformInterface Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new PlatformInterface();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// The debug object's fixed id when it asks for one (robot logins), else the device's own.
    /// </summary>
    public string GetDeviceID()
    {
        LtDebugObject debug = LtDebugObject.Instance;
        if (debug != null && debug.useDebugDeviceID)
        {
            return debug.deviceID;
        }
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Free bytes on the drive that holds the persistent data.
    /// </summary>
    public long GetAvailableStorage()
    {
        string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
        return new DriveInfo(root).AvailableFreeSpace;
    }
}
