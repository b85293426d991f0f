using System;

/// <summary>
/// Holds the click handler for the device's native message box. No native box is shown here,
/// so nothing calls it.
/// </summary>
public static class NativeStuff
{
    static Action<string> s_onClick;

    public static void RegisterOnMessageBoxClick(Action<string> onClick)
    {
        s_onClick = onClick;
    }

    public static void RegisterOnMessageBoxBackClick(Action onBackClick)
    {
    }

    public static void RegisterOnMessageBoxBackCancelled(Action onBackCancelled)
    {
    }

    public static void UnregisterOnMessageBoxClick()
    {
        s_onClick = null;
    }

    public static void UnregisterOnMessageBoxBackClick()
    {
    }

    public static void UnregisterOnMessageBoxBackCancelled()
    {
    }
}
