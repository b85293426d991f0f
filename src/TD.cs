using System;

/// <summary>
/// Two-button text dialogs.
/// </summary>
public static class TD
{
    /// <summary>
    /// Shows title and message (the subtitle, when given, above the message); either button closes
    /// the dialog and calls onResult.
    /// </summary>
    public static void DisplayBinaryPopup<T1, T2>(string title, string subtitle, string message, Action<T1, T2> onResult, string firstButton, string secondButton, bool modal)
    {
        string body = string.IsNullOrEmpty(subtitle) ? message : subtitle + "\n" + message;
        Action answer = () => onResult(default(T1), default(T2));
        WinMgr.GetInstance().ShowOkClosePopup(title, body, answer, firstButton, answer);
    }
}
