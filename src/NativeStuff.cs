using System;

/// <summary>
/// Holds the handlers for the device's native message box. No native box is shown here, so
/// nothing calls them.
/// </summary>
public static class NativeStuff
{
    static Action<string> s_onClick;
    static Action s_onBackClick;
    static Action s_onBackCancelled;

    public static void RegisterOnMessageBoxClick(Action<string> onClick)
    {
        s_onClick = onClick;
    }

    public static void RegisterOnMessageBoxBackClick(Action onBackClick)
    {
        s_onBackClick = onBackClick;
    }

    public static void RegisterOnMessageBoxBackCancelled(Action onBackCancelled)
    {
        s_onBackCancelled = onBackCancelled;
    }

    public static void UnregisterOnMessageBoxClick()
    {
        s_onClick = null;
    }

    public static void UnregisterOnMessageBoxBackClick()
    {
        s_onBackClick = null;
    }

    public static void UnregisterOnMessageBoxBackCancelled()
    {
        s_onBackCancelled = null;
    }
}
