/*
 * Fills one row of the world war stats screen with a centre title from its column config and a
 * left and right value, chosen by the config's key and read from the world war manager. Init must
 * run first: it caches the manager and config, sets both replay button captions, hooks the click
 * handlers, then calls UpdateUI. UpdateUI hides both replay buttons on every call. Only the
 * best-attack and best-defense keys store an AttackHistoryData in leftReplay or rightReplay, and
 * they may show the matching button again. A click fetches the stored replay from the server, and
 * the callback then leaves the world war window for the reports screen and starts playback.
 */
using UnityEngine;
using System;

public class WorldWarReportStatsSlotController : MonoBehaviour
{
    /// <summary>
    /// The left column gets values queried with true, or the good-result count. The right gets
    /// those queried with false, or the bad-result count. The centre shows the column's localized
    /// title.
    /// </summary>
    public UILabel leftColumn;
    public UILabel centerColumn;
    public UILabel rightColumn;

    public UILabel leftReplayTitle;
    public UILabel rightReplayTitle;
    public GameObject leftReplayButton;
    public GameObject rightReplayButton;

    /// <summary>
    /// Only the best-attack and best-defense branches of UpdateUI set these, and the click handlers
    /// read them. UpdateUI never resets them to null, so a stored replay stays until another one
    /// overwrites it.
    /// </summary>
    private AttackHistoryData leftReplay;
    private AttackHistoryData rightReplay;
    
    /// <summary>
    /// Both are assigned in Init and dereferenced in UpdateUI without a check, so UpdateUI throws
    /// if it runs before Init.
    /// </summary>
    WorldWarStatColumnConfig m_config = null;
    WorldWarMgr m_worldWarMgr = null;

    public void Init(WorldWarStatColumnConfig config)
    {
        m_worldWarMgr = Main.GetInstance().worldWarMgr;
        m_config = config;
        // Both buttons share one localized caption key.
        leftReplayTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_replay_button");
        rightReplayTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_replay_button");
        
        // The lambda reads the leftReplay field when the click happens, not when Init runs, so it
        // uses whatever UpdateUI stored last. If no replay is stored, the click does nothing.
        UIEventListener.Get(leftReplayButton).onClick += (x) =>
        {
            if (leftReplay != null)
            {
                // The screen changes only inside the callback given to GetReplay, which receives
                // the fetched replay data as uploadReplay. The stored history entry is passed to
                // StartReplay alongside it.
                Main.GetInstance().GetServer().GetReplay(leftReplay, (uploadReplay) =>
                    {
                        WinMgr.GetInstance().HideWorldWar();
                        WinMgr.GetInstance().worldWarHud.ShowReportsScreen();
                        Main.GetInstance().StartReplay(uploadReplay, leftReplay, null, true);
                    });
            }
        };

        // Mirrors the left handler for the rightReplay field and the right button.
        UIEventListener.Get(rightReplayButton).onClick += (x) =>
        {
            if (rightReplay != null)
            {
                Main.GetInstance().GetServer().GetReplay(rightReplay, (uploadReplay) =>
                    {
                        WinMgr.GetInstance().HideWorldWar();
                        WinMgr.GetInstance().worldWarHud.ShowReportsScreen();
                        Main.GetInstance().StartReplay(uploadReplay, rightReplay, null, true);
                    });
            }
        };

        // Fills the row right away, so a newly created slot shows current values.
        UpdateUI();
    }

    /// <summary>
    /// Rereads every value from the manager on each call. Because both buttons are hidden first, a
    /// key other than best attack or best defense never leaves a replay button visible.
    /// </summary>
    public void UpdateUI()
    {
        centerColumn.text = m_config.GetTitle();
        leftReplayButton.SetActive(false);
        rightReplayButton.SetActive(false);

        // Keys not listed here have no default branch, so the left and right text keep their
        // previous values and only the title is refreshed.
        switch (m_config.key)
        {
            case TagEnum.world_war_attacks_used:
                leftColumn.text = m_worldWarMgr.GetAttacksUsed(true).ToString();
                rightColumn.text = m_worldWarMgr.GetAttacksUsed(false).ToString();
                break;
            case TagEnum.world_war_attacks_won:
                leftColumn.text = m_worldWarMgr.GetAttacksWon(true).ToString();
                rightColumn.text = m_worldWarMgr.GetAttacksWon(false).ToString();
                break;
            case TagEnum.world_war_attacks_lost:
                leftColumn.text = m_worldWarMgr.GetAttacksLost(true).ToString();
                rightColumn.text = m_worldWarMgr.GetAttacksLost(false).ToString();
                break;
            case TagEnum.world_war_attacks_remaining:
                leftColumn.text = m_worldWarMgr.GetAttacksRemaining(true).ToString();
                rightColumn.text = m_worldWarMgr.GetAttacksRemaining(false).ToString();
                break;
            // For the five attacksN keys, N goes to both counters. For example,
            // world_war_stat_attacks3 puts GetGoodBattleResultCount(3) on the left and
            // GetBadBattleResultCount(3) on the right.
            case TagEnum.world_war_stat_attacks5:
                leftColumn.text = m_worldWarMgr.GetGoodBattleResultCount(5).ToString();
                rightColumn.text = m_worldWarMgr.GetBadBattleResultCount(5).ToString();
                break;
            case TagEnum.world_war_stat_attacks4:
                leftColumn.text = m_worldWarMgr.GetGoodBattleResultCount(4).ToString();
                rightColumn.text = m_worldWarMgr.GetBadBattleResultCount(4).ToString();
                break;
            case TagEnum.world_war_stat_attacks3:
                leftColumn.text = m_worldWarMgr.GetGoodBattleResultCount(3).ToString();
                rightColumn.text = m_worldWarMgr.GetBadBattleResultCount(3).ToString();
                break;
            case TagEnum.world_war_stat_attacks2:
                leftColumn.text = m_worldWarMgr.GetGoodBattleResultCount(2).ToString();
                rightColumn.text = m_worldWarMgr.GetBadBattleResultCount(2).ToString();
                break;
            case TagEnum.world_war_stat_attacks1:
                leftColumn.text = m_worldWarMgr.GetGoodBattleResultCount(1).ToString();
                rightColumn.text = m_worldWarMgr.GetBadBattleResultCount(1).ToString();
                break;
            case TagEnum.world_war_new_stars_per_attack:
                // The "0.##" format gives at most two decimals and drops trailing zeros, so 1.5
                // shows "1.5", 2 shows "2" and 1.236 shows "1.24".
                leftColumn.text = m_worldWarMgr.GetNewStarsPerAttack(true).ToString("0.##");
                rightColumn.text = m_worldWarMgr.GetNewStarsPerAttack(false).ToString("0.##");
                break;
            case TagEnum.world_war_average_destruction:
                // The "0.#" format keeps at most one decimal before the percent sign is added, so
                // 67.84 shows "67.8%" and 50 shows "50%".
                leftColumn.text = m_worldWarMgr.GetAverageDestruction(true).ToString("0.#") + "%";
                rightColumn.text = m_worldWarMgr.GetAverageDestruction(false).ToString("0.#") + "%";
                break;
            case TagEnum.world_war_average_attack_duration:
                leftColumn.text = UIMarkup.GetTimeString(m_worldWarMgr.GetAverageAttackTime(true));
                rightColumn.text = UIMarkup.GetTimeString(m_worldWarMgr.GetAverageAttackTime(false));
                break;
            case TagEnum.world_war_best_attack:
                string leftName;
                // This local shadows the leftReplay field. The field only receives the value
                // through the explicit this.leftReplay assignment below.
                AttackHistoryData leftReplay;
                m_worldWarMgr.GetBestAttack(true, out leftName, out leftReplay);
                // When there is no best attack, the column shows the localized "none" text and the
                // button stays hidden from the reset at the top.
                if (leftReplay == null)
                {
                    leftColumn.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_results_none");
                }
                else
                {
                    // The stored name goes through Util.UnicodeUnEscape before it is displayed.
                    leftColumn.text = Util.UnicodeUnEscape(leftName);
                    this.leftReplay = leftReplay;
                    // Keeps the second dot-separated part of gameDataVersion, or the whole string
                    // when there is no dot. For example, "3.17.2" gives "17" and "17" gives "17".
                    // A null version leaves the value empty.
                    var leftReplayVersion = string.Empty;
                    if (leftReplay.gameDataVersion != null)
                    {
                        var leftReplaySplit = leftReplay.gameDataVersion.Split('.');
                        if (leftReplaySplit.Length > 1)
                            leftReplayVersion = leftReplaySplit[1];
                        else
                            leftReplayVersion = leftReplaySplit[0];
                    }

                    // The button shows if ForceWorldWarReplay is set on its own. Otherwise it
                    // needs three things together: replays enabled, the extracted version equal to
                    // GetDataVersion(true), and a non-null replayUrl.
                    if (GlobalVars.ForceWorldWarReplay || (GlobalVars.worldWarReplaysEnabled && (leftReplayVersion == Main.GetInstance().GetDataVersion(true) && leftReplay.replayUrl != null)))
                    {
                        leftReplayButton.SetActive(true);
                    }
                    else
                    {
                        leftReplayButton.SetActive(false);
                    }
                }

                string rightName;
                AttackHistoryData rightReplay;
                // The right side repeats the left logic with the null test inverted, filling
                // rightColumn, rightReplay and rightReplayButton.
                m_worldWarMgr.GetBestAttack(false, out rightName, out rightReplay);
                if (rightReplay != null)
                {
                    rightColumn.text = Util.UnicodeUnEscape(rightName);
                    this.rightReplay = rightReplay;
                    var rightReplayVersion = string.Empty;
                    if (rightReplay.gameDataVersion != null)
                    {
                        var rightReplaySplit = rightReplay.gameDataVersion.Split('.');
                        if (rightReplaySplit.Length > 1)
                            rightReplayVersion = rightReplaySplit[1];
                        else
                            rightReplayVersion = rightReplaySplit[0];
                    }

                    if (GlobalVars.ForceWorldWarReplay || (GlobalVars.worldWarReplaysEnabled && (rightReplayVersion == Main.GetInstance().GetDataVersion(true) && rightReplay.replayUrl != null)))
                    {
                        rightReplayButton.SetActive(true);
                    }
                    else
                    {
                        rightReplayButton.SetActive(false);
                    }
                }
                else
                {
                    rightColumn.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_results_none");
                }
                break;
            // Best defense follows the best-attack logic but gets its data from GetBestDefense.
            case TagEnum.world_war_best_defense:
                string lName;
                AttackHistoryData lReplay;
                // lName and lReplay are reused for the right side below. The left replay is copied
                // into this.leftReplay before that query overwrites them.
                m_worldWarMgr.GetBestDefense(true, out lName, out lReplay);
                if (lReplay == null)
                {
                    leftColumn.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_results_none");
                }
                else
                {
                    leftColumn.text = Util.UnicodeUnEscape(lName);
                    this.leftReplay = lReplay;

                    string leftReplayVersion = string.Empty;
                    if (lReplay.gameDataVersion != null)
                    {
                        var leftReplaySplit = lReplay.gameDataVersion.Split('.');
                        if (leftReplaySplit.Length > 1)
                            leftReplayVersion = leftReplaySplit[1];
                        else
                            leftReplayVersion = leftReplaySplit[0];
                    }

                    // Uses the same visibility rule as the best-attack buttons.
                    if (GlobalVars.ForceWorldWarReplay || (GlobalVars.worldWarReplaysEnabled && (leftReplayVersion == Main.GetInstance().GetDataVersion(true) && lReplay.replayUrl != null)))
                    {
                        leftReplayButton.SetActive(true);
                    }
                    else
                    {
                        leftReplayButton.SetActive(false);
                    }
                }
                // Overwrites the locals with the right side's result. The left button state and
                // leftReplay are already set by this point.
                m_worldWarMgr.GetBestDefense(false, out lName, out lReplay);
                if (lReplay != null)
                {
                    rightColumn.text = Util.UnicodeUnEscape(lName);
                    this.rightReplay = lReplay;
                    string rightReplayVersion = string.Empty;
                    if (lReplay.gameDataVersion != null)
                    {
                        var rightReplaySplit = lReplay.gameDataVersion.Split('.');
                        if (rightReplaySplit.Length > 1)
                            rightReplayVersion = rightReplaySplit[1];
                        else
                            rightReplayVersion = rightReplaySplit[0];
                    }

                    if (GlobalVars.ForceWorldWarReplay || (GlobalVars.worldWarReplaysEnabled && (rightReplayVersion == Main.GetInstance().GetDataVersion(true) && lReplay.replayUrl != null)))
                    {
                        rightReplayButton.SetActive(true);
                    }
                    else
                    {
                        rightReplayButton.SetActive(false);
                    }
                }
                else
                {
                    rightColumn.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_results_none");
                }
                break;
        }
    }
}
