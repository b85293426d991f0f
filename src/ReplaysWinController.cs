/*
 * Builds one row per replayable battle from the player's attack and defense histories each time
 * UpdateUI runs. Init moves the slot template under the window and hides it, so it serves only as
 * the source that rows are cloned from. Each row's click fetches its replay from the server, and
 * the server's callback closes this window and starts the replay.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug window listing the battles of the attack and defense history that have a replay; each
/// row plays its replay.
/// </summary>
public class ReplaysWinController : MonoBehaviour
{
    public GameObject closeButton;
    public UIGrid grid;
    public GameObject replaySlot;

    public void Init()
    {
        Util.Parent(replaySlot, gameObject);
        NGUITools.SetActive(replaySlot, false);
        WinMgr.ModalInitHelper(gameObject, closeButton);
    }

    public void UpdateUI()
    {
        // Clearing the grid first keeps rows from piling up across repeated UpdateUI calls.
        Util.DestroyChildren(grid.gameObject);
        List<AttackHistoryData> battles = new List<AttackHistoryData>();
        battles.AddRange(Main.GetInstance().getPlayerAttackHistory());
        battles.AddRange(Main.GetInstance().getPlayerDefenseHistory());
        // Newest first: b is compared with a, so a later attackTime sorts ahead of an earlier one.
        battles.Sort((a, b) => b.attackTime.CompareTo(a.attackTime));
        foreach (AttackHistoryData battle in battles)
        {
            // Battles whose replayId is 0 get no row.
            if (battle.replayId == 0)
            {
                continue;
            }
            // Each row's click handler captures this local, so every row fetches and plays its own
            // battle.
            AttackHistoryData ahd = battle;
            GameObject slot = NGUITools.AddChild(grid.gameObject, replaySlot);
            slot.name = ahd.uniqueId.ToString();
            slot.transform.Find("Label").GetComponent<UILabel>().text = Util.TotallyUnEscape(ahd.attacker.name) + " - " + Util.TotallyUnEscape(ahd.attackee.name) + " (" + ahd.starsWon + ")";
            UIEventListener.Get(slot).onClick = delegate(GameObject go)
            {
                DBG.AddEventHistory("replays_play_click");
                Main.GetInstance().GetServer().GetReplay(ahd, delegate(Replay replay)
                {
                    WinMgr.GetInstance().SetActiveAnimated(gameObject, false);
                    Main.GetInstance().StartReplay(replay, ahd, null);
                });
            };
            NGUITools.SetActive(slot, true);
        }
        grid.repositionNow = true;
    }
}
