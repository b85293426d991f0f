/*
 * Runs the alliance chat window. m_messages holds the messages, and m_slots holds one slot per
 * message id. Wire runs once, on the first InitMessages, to hide the slot template, set
 * newest-first sorting and hook up the buttons. AddMessage keeps ids unique and makes a slot only
 * once wired. Server calls update request counts, accept or reject join requests, and store the
 * player's own line, which is removed again if storing fails.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The alliance chat panel: the alliance messages, newest on top, one chat slot each, and the
/// player's own line sent from the input.
/// </summary>
public class ChatWinController : MonoBehaviour
{
    /// <summary>
    /// How far a request has been fulfilled: in all, and by the local player.
    /// </summary>
    public class FulfillmentUpdate
    {
        /// <summary>
        /// The request's total fulfilled amount.
        /// </summary>
        public int amount;
        /// <summary>
        /// The share of that amount given by the local player.
        /// </summary>
        public int fulfilledByMe;

        public FulfillmentUpdate(int amount, int fulfilledByMe)
        {
            this.amount = amount;
            this.fulfilledByMe = fulfilledByMe;
        }
    }

    public GameObject closeButton;
    public UITweener panelAnimation;
    /// <summary>
    /// Set when the panel slides in or out; it keeps UpdateUI from playing the slide-in twice.
    /// </summary>
    public bool panelShown;
    /// <summary>
    /// Template that every slot is cloned from; it is kept inactive so it is never shown as a row
    /// itself.
    /// </summary>
    public GameObject chatSlot;
    public UITable slotTable;
    public UIInput inputMessage;
    public GameObject sendButton;

    /// <summary>
    /// Kept in insertion order; the order on screen comes from the table sort instead.
    /// </summary>
    private List<IMessage> m_messages = new List<IMessage>();
    /// <summary>
    /// Keyed by the core message id. It holds slots only for messages added after wiring.
    /// </summary>
    private Dictionary<string, ChatSlotController> m_slots = new Dictionary<string, ChatSlotController>();
    /// <summary>
    /// True until InitMessages runs, and set true again by Reset.
    /// </summary>
    private bool m_needsInit = true;
    private bool m_wired;
    /// <summary>
    /// The single open inspect popup, or null.
    /// </summary>
    private GameObject m_inspectWin;

    private void Wire()
    {
        // Runs its setup only once, so InitMessages can call it every time.
        if (m_wired)
        {
            return;
        }
        m_wired = true;
        Util.Parent(chatSlot, gameObject);
        NGUITools.SetActive(chatSlot, false);
        slotTable.sorting = UITable.Sorting.Custom;
        // Compares b with a, so larger times sort first. For times 200 and 100, the row with 200
        // goes above the row with 100.
        slotTable.onCustomSort = (a, b) => b.GetComponent<ChatSlotController>().time.CompareTo(a.GetComponent<ChatSlotController>().time);
        UIEventListener.Get(closeButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("close_chat_click");
            ClosePanel();
        };
        UIEventListener.Get(sendButton).onClick += delegate(GameObject go)
        {
            SendChatMessage();
        };
    }

    public bool NeedsInit()
    {
        return m_needsInit;
    }

    /// <summary>
    /// Replaces what the window shows with these messages; the list itself is not kept.
    /// </summary>
    public void InitMessages(List<IMessage> messages)
    {
        Wire();
        // Reset destroys the old slots and sets m_needsInit, which the next line clears.
        Reset();
        m_needsInit = false;
        if (messages != null)
        {
            AddMessages(messages);
        }
    }

    /// <summary>
    /// Slides the panel in, once, and lays out the slots.
    /// </summary>
    public void UpdateUI()
    {
        if (!panelShown)
        {
            // Registers the window together with ClosePanel as its close action.
            WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, ClosePanel);
            panelAnimation.PlayForward();
            panelShown = true;
        }
        slotTable.Reposition(false);
    }

    public void ClosePanel()
    {
        HideInspectWin();
        // Records now as the last time messages were seen.
        Main.GetInstance().pm.SetLastMessageSeenTime(Main.getTime());
        WinMgr.GetInstance().OnChatChatClosedExternally();
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
        panelAnimation.PlayReverse();
        panelShown = false;
    }

    /// <summary>
    /// Drops every message and slot, as when the chat of an alliance ends; the next show
    /// initialises the messages again.
    /// </summary>
    public void Reset()
    {
        HideInspectWin();
        // Each slot is reset before its object is destroyed.
        foreach (ChatSlotController slot in m_slots.Values)
        {
            slot.Reset();
            NGUITools.Destroy(slot.gameObject);
        }
        m_slots.Clear();
        m_messages.Clear();
        m_needsInit = true;
    }

    public void AddMessages(List<IMessage> messages)
    {
        foreach (IMessage message in messages)
        {
            AddMessage(message);
        }
    }

    /// <summary>
    /// A message whose id is already shown replaces the one shown.
    /// </summary>
    public void AddMessage(IMessage message)
    {
        // Removing any message with the same id first keeps ids unique. The new copy goes to the
        // end of the list and gets a fresh slot.
        DeleteMessage(message);
        m_messages.Add(message);
        // Before wiring, the message goes into the list only, and the Reset in InitMessages drops
        // it.
        if (m_wired)
        {
            CreateSlot(message);
            slotTable.Reposition(false);
        }
    }

    public void DeleteMessage(IMessage message)
    {
        string id = message.GetMessage().id;
        // Because AddMessage keeps ids unique, at most one message can match.
        int index = m_messages.FindIndex(m => m.GetMessage().id == id);
        // An unknown id changes nothing; slots exist only for messages in the list.
        if (index < 0)
        {
            return;
        }
        m_messages.RemoveAt(index);
        ChatSlotController slot;
        if (m_slots.TryGetValue(id, out slot))
        {
            slot.Reset();
            NGUITools.Destroy(slot.gameObject);
            m_slots.Remove(id);
        }
    }

    /// <summary>
    /// The troop and speed-up requests, which the server counts fulfilments for.
    /// </summary>
    public List<IMessage> GetFulfillmentMessages()
    {
        return m_messages.FindAll(m => IsFulfillment(m));
    }

    /// <summary>
    /// Takes the server's counts, keyed by message id, into the troop requests.
    /// </summary>
    public void UpdateFulfillmentMessages(Dictionary<string, FulfillmentUpdate> updates)
    {
        foreach (IMessage message in m_messages)
        {
            FulfillmentUpdate update;
            TroopRequestMessage trm = message as TroopRequestMessage;
            // Speed-up requests get no counts here, and messages whose ids are missing from
            // updates stay as they are.
            if (trm != null && updates.TryGetValue(message.GetMessage().id, out update))
            {
                trm.ProcessFulfillments(update.amount, update.fulfilledByMe);
            }
        }
    }

    /// <summary>
    /// Removes the requests the server reports as done.
    /// </summary>
    public void DeleteFufillmentMessages(List<string> ids)
    {
        // FindAll takes a copy first, because DeleteMessage removes items from m_messages while
        // the loop runs.
        foreach (IMessage message in m_messages.FindAll(m => ids.Contains(m.GetMessage().id)))
        {
            DeleteMessage(message);
        }
    }

    /// <summary>
    /// Only one inspect popup is open at a time.
    /// </summary>
    public void OnInspectWinShown(GameObject inspectWin)
    {
        // Showing the same popup again leaves it open; a different one closes the old popup.
        if (m_inspectWin != null && m_inspectWin != inspectWin)
        {
            m_inspectWin.SetActive(false);
        }
        m_inspectWin = inspectWin;
    }

    public void OnInspectWinHidden()
    {
        m_inspectWin = null;
    }

    private void HideInspectWin()
    {
        if (m_inspectWin != null)
        {
            m_inspectWin.SetActive(false);
            m_inspectWin = null;
        }
    }

    private static bool IsFulfillment(IMessage message)
    {
        CoreMessage.Type type = message.GetMessage().type;
        return type == CoreMessage.Type.TROOP_REQUEST || type == CoreMessage.Type.SPEED_UP_REQUEST;
    }

    private void CreateSlot(IMessage message)
    {
        CoreMessage core = message.GetMessage();
        // Clones the template under the table, which keeps the clone in the sorted layout.
        GameObject child = NGUITools.AddChild(slotTable.gameObject, chatSlot);
        // The slot object is named by the message id.
        child.name = core.id;
        NGUITools.SetActive(child, true);
        ChatSlotController slot = child.GetComponent<ChatSlotController>();
        slot.chatWinController = this;
        slot.Init();
        slot.message = message;
        // The table sort reads this time.
        slot.time = core.time;
        // Shows the age of the message. A message stamped 90 seconds before now is formatted from
        // 90.
        slot.SetTime(Util.FormatTime(Main.getTime() - core.time));
        StandardMessage standard = message as StandardMessage;
        if (standard != null)
        {
            slot.SetMessage(standard.messangerName, standard.messageString, standard.userID);
            standard.SetSlotController(slot);
        }
        slot.UpdateType();
        m_slots[core.id] = slot;

        PlayerModel pm = Main.GetInstance().pm;
        // Compares the sender's id with the local player's id.
        bool mine = core.messangerId == pm.GetPlayerID().id;
        TroopRequestMessage trm = message as TroopRequestMessage;
        SpeedUpRequestMessage srm = message as SpeedUpRequestMessage;
        if (trm != null)
        {
            slot.progressBar.gameObject.SetActive(true);
            // No donate button on the player's own requests.
            slot.donateButton.gameObject.SetActive(!mine);
            slot.OnButtonClick = delegate()
            {
                WinMgr.GetInstance().donateTroopsWin.Open(trm);
            };
            trm.UpdateUI();
        }
        else if (srm != null)
        {
            slot.donateButton.gameObject.SetActive(!mine);
            slot.OnButtonClick = delegate()
            {
                // Hides the donate button only when the speed-up call returns true; the result
                // callback does nothing.
                if (pm.FulfillEntitySpeedupRequest(srm, delegate(Dictionary<string, object> result) { }))
                {
                    slot.donateButton.gameObject.SetActive(false);
                }
            };
        }
        else if (core.type == CoreMessage.Type.JOIN_REQUEST && !mine && pm.GetAllianceRank() >= AllianceRank.COLEADER)
        {
            slot.acceptJoinButton.gameObject.SetActive(true);
            slot.declineJoinButton.gameObject.SetActive(true);
            slot.OnButtonClick = delegate()
            {
                // Identifies the request by its time, the alliance id and the requester's id.
                Main.GetInstance().GetServer().AcceptAllianceRequest(core.time, pm.GetClanId2(), core.messangerId, delegate(bool success)
                {
                    if (success)
                    {
                        // The message and its slot go only on success; after a failure the buttons
                        // stay so the player can try again.
                        DeleteMessage(message);
                    }
                });
            };
            slot.OnCancelClick = delegate()
            {
                Main.GetInstance().GetServer().RejectAllianceRequest(core.time, pm.GetClanId2(), core.messangerId, delegate(bool success)
                {
                    if (success)
                    {
                        DeleteMessage(message);
                    }
                });
            };
        }
    }

    /// <summary>
    /// Shows the line at once and takes it out again if the server does not store it.
    /// </summary>
    private void SendChatMessage()
    {
        string text = inputMessage.value;
        // Empty text, or a player outside an alliance, leaves the input untouched and sends
        // nothing.
        if (string.IsNullOrEmpty(text) || !Main.GetInstance().pm.IsInAlliance())
        {
            return;
        }
        inputMessage.value = string.Empty;
        StandardMessage sm = CoreMessage.CreateStandardMessage(Main.GetInstance().pm, Main.getTime(), text);
        // The line is shown before the server answers.
        AddMessage(sm);
        UpdateUI();
        Main.GetInstance().GetServer().SaveMessage(sm, delegate(bool success)
        {
            if (!success)
            {
                // On failure the line is removed by id, and the typed text is not put back in the
                // input.
                DeleteMessage(sm);
            }
        });
    }
}
