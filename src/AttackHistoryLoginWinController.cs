/*
 * Runs the popup shown at login for attacks the player has not yet seen. Init reparents and hides
 * the template slot, blocks input and wires the close button. ShowOnLoad copies the template into
 * a row for each unseen record and adds any gem defense reward to the player model. It counts
 * those rows in attackCount. UpdateUI instead asks the server for the full history and rebuilds
 * the rows from records where the player was attacked, without applying rewards.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackHistoryLoginWinController : MonoBehaviour
{
    public GameObject attackHistoryLoginSlotContainer;
    public GameObject attackHistoryLoginSlot;
    public GameObject closeButton;
    public UILabel titleLabel;
    /// <summary>
    /// Counts unseen attacks from the last ShowOnLoad; ClearSlots resets it, so a later UpdateUI
    /// leaves it at zero.
    /// </summary>
    public int attackCount;
    private List<AttackHistoryLoginSlotController> m_slotControllers = new List<AttackHistoryLoginSlotController>();
	
	public void Init()
	{
		// Moving the template out of the container keeps ClearSlots, which destroys every
		// container child, from destroying it.
		Util.Parent(attackHistoryLoginSlot.gameObject, this.gameObject);
		NGUITools.SetActive(attackHistoryLoginSlot, false);
        
        WinMgr.BlockInput(this.gameObject);
        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_login_title");
	
        UIEventListener.Get(closeButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("attack_history_login_close");
            this.gameObject.SetActive(false);
        };
	}

    //Populates AttackHistoryLoginSlots with a list of AttackHistoryData
    public void ShowOnLoad(List<AttackHistoryData> attackHistoryDatas)
    {
        ClearSlots();
        // Sorting newest first and then reversing lists the rows oldest first.
        attackHistoryDatas.Sort((a, b) => b.attackTime.CompareTo(a.attackTime));
        attackHistoryDatas.Reverse();

        bool isEmpty = true;
        foreach (AttackHistoryData ahd in attackHistoryDatas)
        {
            // Only unseen records make a row, pay a reward or raise attackCount.
            if (!ahd.seen)
            {
                GameObject newChild = NGUITools.AddChild(attackHistoryLoginSlotContainer, attackHistoryLoginSlot);
                newChild.name = "Slot " + ahd.uniqueId;				
                newChild.GetComponent<AttackHistoryLoginSlotController>().init(ahd);
                m_slotControllers.Add(newChild.GetComponent<AttackHistoryLoginSlotController>());
                NGUITools.SetActive(newChild, true);
                isEmpty = false;

                //Apply defense reward.
                PlayerModel playerModel = Main.GetInstance().pm;
                int defenseReward = ahd.defenseReward;
                TagEnum resource = TagEnum.GEMS;
                // Gems are added only for a positive reward, but the defense count is updated for
                // every unseen record.
                if (defenseReward > 0)
                {
                    int stat = playerModel.GetTotalStat(resource);
                    int max = playerModel.GetTotalMaxStat(resource);
                    Analytics.Platform.EarnEvent("defend", "battle", ahd.attacker.id.ToString(), resource, defenseReward, 0, 0, 0, "pvp", ahd.troopsDestroyed, 0, 0, stat, max);
                    playerModel.SimAdd(resource, defenseReward);

                    BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(resource, defenseReward, BgAnalysis.ChangeReason.DEFEND_BONUS);
                }

                playerModel.UpdateDefenseCount();

                attackCount++;

                DBG.Log(Util.CreateReplayLog(ahd), DBG.LogSeverity.WARN);
            }
        }

        attackHistoryLoginSlotContainer.GetComponent<UIGrid>().repositionNow = true;

        // The popup turns on only when at least one unseen row was added; otherwise its visibility
        // stays as it was.
        if (!isEmpty)
        {
            //Activate the popup only if there's anything to show
            this.gameObject.SetActive(true);
        }
    }

    public void ClearSlots()
    {
        // Walks backwards so destroying a child does not shift the indices still to visit.
        for(int i = attackHistoryLoginSlotContainer.transform.childCount - 1; i >= 0 ; i--)
        {
            NGUITools.Destroy(attackHistoryLoginSlotContainer.transform.GetChild(i).gameObject);
        }
        attackCount = 0;
        m_slotControllers.Clear();
    }

    private void _UpdateByAHDS(List<AttackHistoryData> attackHistoryDatas)
    {
        ClearSlots();
        
        List<AttackHistoryData> attackHistoriesAsAttackee = new List<AttackHistoryData>();

        foreach (AttackHistoryData ahd in attackHistoryDatas)
        {
            // Keeps only records where the attacked player's id matches the local player's id.
            if(ahd.attackee.id == Main.GetInstance().pm.id.id) attackHistoriesAsAttackee.Add(ahd);       
        }

        // Sorting oldest first and then reversing lists these rows newest first.
        attackHistoriesAsAttackee.Sort((a, b) => a.attackTime.CompareTo(b.attackTime));
        attackHistoriesAsAttackee.Reverse();


        foreach (AttackHistoryData ahd in attackHistoriesAsAttackee)
        {
            GameObject newChild = NGUITools.AddChild(attackHistoryLoginSlotContainer, attackHistoryLoginSlot);

            newChild.name = "Slot " + ahd.uniqueId;
            newChild.GetComponent<AttackHistoryLoginSlotController>().init(ahd);
            m_slotControllers.Add(newChild.GetComponent<AttackHistoryLoginSlotController>());
            NGUITools.SetActive(newChild, true);
        }

        attackHistoryLoginSlotContainer.GetComponent<UIGrid>().repositionNow = true;
    }

    public void UpdateUI()
    {
        UpdateUI(false);
    }

    /// <summary>
    /// Both overloads issue the same server request, and the rows are rebuilt in the callback once
    /// the history arrives.
    /// </summary>
    public void UpdateUI(bool fullHistory)
    {
        Main.GetInstance().GetServer().LoadFullAttackHistory(Main.GetInstance().player.id,
            (attackHistoryDatas) => _UpdateByAHDS(attackHistoryDatas)
        );
    }

    /// <summary>
    /// Returns the count from the last ShowOnLoad, or zero after any ClearSlots.
    /// </summary>
    public int GetDefenseNotifPanelTotal()
    {
        return attackCount;
    }
}
