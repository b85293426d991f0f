using UnityEngine;

/// <summary>
/// The help hint window laid over the HUD; it is taken down once the player has done what it asks.
/// </summary>
public class HelpMgr
{
    private const string HELP_WIN = "HelpWin";

    private static HelpMgr m_instance;

    public static HelpMgr GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new HelpMgr();
        }
        return m_instance;
    }

    public void Hide(bool animated)
    {
        GameObject helpWin = GameObject.Find(HELP_WIN);
        if (helpWin == null)
        {
            return;
        }
        if (animated)
        {
            WinMgr.GetInstance().SetActiveAnimated(helpWin, false);
        }
        else
        {
            helpWin.SetActive(false);
        }
    }
}
