/*
 * Drives the combat log window. Init wires three tab buttons once, and Toggle opens or closes the
 * window. When history is dirty, Toggle starts a reload that calls UpdateUI again once loaded.
 * ShowTab rebuilds the defense or attack list on every show, and the mail list only after
 * SetInboxDirty. It then clears that tab's unseen marks and saves the player model.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The combat log: battles where the player defended, battles the player attacked, and the inbox
/// of mail. Opening a tab marks what it shows as seen.
/// </summary>
public class AttackHistoryWinController : MonoBehaviour
{
    private enum Tab
    {
        Defense,
        Attack,
        Inbox,
    }

    /// <summary>
    /// Passed to both infinite-scroll lists as their list size.
    /// </summary>
    private const int LIST_SIZE = 10;
    /// <summary>
    /// Passed to both lists as their buffer size.
    /// </summary>
    private const int BUFFER_SIZE = 5;

    public GameObject closeButton;
    public GameObject defenseTab;
    public GameObject attackTab;
    public GameObject inboxTab;
    public GameObject defenseTabBack;
    public GameObject attackTabBack;
    public GameObject inboxTabBack;
    public UILabel emptyLabel;
    public AttackHistoryInfiniteScrollController historyList;
    public InboxInfiniteScrollController inboxList;

    /// <summary>
    /// The tab survives closing, so reopening the window returns to the last tab shown.
    /// </summary>
    private Tab m_tab = Tab.Defense;
    /// <summary>
    /// Starts true so that the first time the inbox tab is shown, it builds its list.
    /// </summary>
    private bool m_inboxDirty = true;

    public void Init()
    {
        WinMgr.ModalInitHelper(gameObject, closeButton);
        inboxList.attackHistoryWinController = this;
        // Handlers are added with +=, so each call of Init adds one more handler per tab.
        UIEventListener.Get(defenseTab).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("attack_history_defense_tab_click");
            ShowTab(Tab.Defense);
        };
        UIEventListener.Get(attackTab).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("attack_history_attack_tab_click");
            ShowTab(Tab.Attack);
        };
        UIEventListener.Get(inboxTab).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("attack_history_inbox_tab_click");
            ShowTab(Tab.Inbox);
        };
    }

    public void Toggle()
    {
        if (gameObject.activeSelf)
        {
            WinMgr.GetInstance().HideAttackHistoryWin();
            return;
        }
        WinMgr.GetInstance().SetActiveAnimated(gameObject, true);
        // The reload runs UpdateUI when it finishes, while the UpdateUI just below first shows
        // what is already held.
        if (Main.GetInstance().IsAttackHistoryDirty())
        {
            Main.GetInstance().LoadAttackAndDefenseHistory(UpdateUI);
        }
        UpdateUI();
    }

    /// <summary>
    /// The mail changed; the inbox list is rebuilt the next time it is shown.
    /// </summary>
    public void SetInboxDirty()
    {
        m_inboxDirty = true;
    }

    public void UpdateUI()
    {
        // Re-shows the remembered tab with fresh data.
        ShowTab(m_tab);
    }

    private void ShowTab(Tab tab)
    {
        m_tab = tab;
        defenseTabBack.SetActive(tab == Tab.Defense);
        attackTabBack.SetActive(tab == Tab.Attack);
        inboxTabBack.SetActive(tab == Tab.Inbox);
        // One history list serves both the defense and the attack tab.
        historyList.gameObject.SetActive(tab != Tab.Inbox);
        inboxList.gameObject.SetActive(tab == Tab.Inbox);

        PlayerModel pm = Main.GetInstance().pm;
        int count;
        if (tab == Tab.Inbox)
        {
            List<Dictionary<string, object>> mail = Main.GetInstance().player.GetMail();
            count = mail.Count;
            // Unless marked dirty, the inbox keeps the slots it already built.
            if (m_inboxDirty)
            {
                m_inboxDirty = false;
                ClearSlots(inboxList.inboxSlotContainer, inboxList.inboxSlotPrefab);
                inboxList.ClearSlot();
                inboxList.InboxListInit(mail, 0, LIST_SIZE, BUFFER_SIZE);
            }
            // Opening the inbox resets the mail count even when the list was not rebuilt.
            Main.GetInstance().player.ResetMailCount();
        }
        else
        {
            bool defense = tab == Tab.Defense;
            List<AttackHistoryData> battles = defense ? Main.GetInstance().getPlayerDefenseHistory() : Main.GetInstance().getPlayerAttackHistory();
            count = battles.Count;
            // The battle lists are cleared and rebuilt on every show.
            ClearSlots(historyList.attackHistorySlotContainer, historyList.attackHistorySlotPrefab);
            historyList.DefenseHistoryInit(battles, 0, LIST_SIZE, BUFFER_SIZE, defense);
            // Only the tab being shown loses its unseen marks.
            if (defense)
            {
                pm.ClearUnseenDefenseHistories();
            }
            else
            {
                pm.ClearUnseenAttackHistories();
            }
            Main.GetInstance().SavePlayerModel();
        }
        // The empty label follows the count of the tab shown, whether it holds mail or battles.
        emptyLabel.gameObject.SetActive(count == 0);
    }

    /// <summary>
    /// Destroys the slots a list made, keeping its template when that sits in the container too.
    /// </summary>
    private static void ClearSlots(GameObject container, GameObject template)
    {
        // Walks from the last child down, so removing a child leaves the indexes still to visit
        // unchanged.
        for (int i = container.transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = container.transform.GetChild(i).gameObject;
            if (child != template)
            {
                NGUITools.Destroy(child);
            }
        }
    }
}
