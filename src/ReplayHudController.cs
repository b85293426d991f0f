/*
 * Drives the HUD shown over a replay. Init runs _Init as a coroutine on Main, which waits for a
 * battle manager, then sets the end button's label and wires the end, speed and pause buttons.
 * Show, Reset and Hide bring the HUD up, put it back to its starting state and take it down.
 * OnFixedUpdate refreshes the time left and the damage while the battle rages. Speed and pause
 * share Time.timeScale and GlobalVars.isInReplayPausedState: m_speed is applied only while the
 * replay is not paused.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The HUD over a replay: who fights whom, the time left, the damage done, and the buttons that
/// end the replay, change its speed and pause it.
/// </summary>
public class ReplayHudController : MonoBehaviour
{
    public GameObject endBattleButton;
    public UILabel endBattleLabel;
    public GameObject playspeedButton;
    public GameObject pauseButton;
    public UILabel speedUpLabel;
    public UILabel attackerNameLabel;
    public UILabel defenderNameLabel;
    public UILabel timeRemainingLabel;
    public UILabel damageLabel;

    private bool m_isInitialized;
    private bool m_isInitializing;
    private float m_speed = 1f;

    private IEnumerator _Init()
    {
        // Waits one frame at a time until Main has a battle manager, since the button handlers
        // below call into it.
        while (Main.GetInstance().battleMgr == null)
        {
            yield return 0;
        }
        endBattleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_end_button_label");
        UIEventListener.Get(endBattleButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("replay_end_click");
            Main.GetInstance().battleMgr.EndReplay();
        };
        UIEventListener.Get(playspeedButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("replay_speed_toggle_click");
            // Doubles the speed until it reaches MAX_SPEEDUP_SCALE, then wraps back to 1; if the
            // maximum were 4, presses would give 2, 4, 1, 2.
            UpdateReplaySpeed(m_speed >= GlobalVars.MAX_SPEEDUP_SCALE ? 1f : m_speed * 2f);
        };
        UIEventListener.Get(pauseButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("replay_pause_click");
            GlobalVars.isInReplayPausedState = !GlobalVars.isInReplayPausedState;
            // Pausing sets timeScale to 0, and unpausing restores m_speed rather than 1, so the
            // chosen speed survives a pause.
            Time.timeScale = GlobalVars.isInReplayPausedState ? 0f : m_speed;
        };
        m_isInitialized = true;
        m_isInitializing = false;
    }

    public void Init()
    {
        // IsInitializing reports true from here until _Init has wired the buttons.
        m_isInitializing = true;
        Main.GetInstance().StartCoroutine(_Init());
    }

    public bool IsInitialized()
    {
        return m_isInitialized;
    }

    public bool IsInitializing()
    {
        return m_isInitializing;
    }

    public void Show(BattleConfig battleConfig)
    {
        WinMgr.GetInstance().SetActiveAnimated(gameObject, true);
        Replay replay = battleConfig.replay;
        if (replay != null)
        {
            attackerNameLabel.text = Util.TotallyUnEscape(replay.attacker.name);
            defenderNameLabel.text = Util.TotallyUnEscape(replay.defender.name);
        }
    }

    public void Reset()
    {
        GlobalVars.isInReplayPausedState = false;
        UpdateReplaySpeed(1f);
        damageLabel.text = "0%";
        timeRemainingLabel.text = string.Empty;
    }

    public void Hide()
    {
        GlobalVars.isInReplayPausedState = false;
        // Puts timeScale back to 1 directly, without calling UpdateReplaySpeed, so m_speed and the
        // speed label keep their last values.
        Time.timeScale = 1f;
        WinMgr.GetInstance().SetActiveAnimated(gameObject, false);
    }

    /// <summary>
    /// Called by the battle manager every fixed step of the replay; before the battle starts the
    /// manager sets the search countdown itself.
    /// </summary>
    public void OnFixedUpdate()
    {
        BattleMgr battleMgr = Main.GetInstance().battleMgr;
        if (!battleMgr.IsBattleRaging())
        {
            return;
        }
        // Clamped at 0 so an overrun timer shows no negative time; a duration of 180 with a timer
        // of 181 shows 0.
        double timeRemaining = Mathf.Max(0f, (float)(battleMgr.GetBattleDuration() - battleMgr.GetBattleTimer()));
        SetTimeRemainingText(UIMarkup.GetTimeString(timeRemaining));
        damageLabel.text = battleMgr.GetDamagePercent() + "%";
    }

    public void SetTimeRemainingText(string text)
    {
        timeRemainingLabel.text = text;
    }

    public void UpdateReplaySpeed(float speed)
    {
        m_speed = speed;
        // While the replay is paused, only the stored speed changes; the pause button's handler
        // applies it on resume.
        if (!GlobalVars.isInReplayPausedState)
        {
            Time.timeScale = m_speed;
        }
        // A speed of 2 shows as "2[x]".
        speedUpLabel.text = m_speed.ToString() + "[x]";
    }
}
