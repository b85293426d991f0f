/*
 * A Unity component that shows one chat entry (sender name, text, timestamp, and a text colour
 * chosen by message type) and opens an inspect popup on the sender, from which the viewer can
 * visit the sender's home base, visit their world-war base, or scout them on the world-war map.
 * Init must run before use: it wires the click handlers and sets the localised labels. SetMessage
 * fills the labels and stores the sender's PlayerID, which the visit and inspect handlers check.
 * Reset hides the optional widgets and clears that ID so the slot can show another message. Donate
 * and join clicks are passed to the OnButtonClick and OnCancelClick callbacks, and
 * chatWinController is told whenever an inspect popup is shown or hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatSlotController : MonoBehaviour
{
    public double time;
    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel completeLabel;
    public UISlider progressBar;
    public UILabel progressLabel;
    public UIButton donateButton;
    public UIButton acceptJoinButton;
    public UIButton declineJoinButton;
    public UIButton inspectButton;
    public UIButton closeButton;
    public UIButton wwCloseButton;
    public GameObject inspectWin;
    public UILabel inspectNameLabel;
    public GameObject visitButton;
    public GameObject profileButton;
    public UILabel visitButtonLabel;
    public UILabel profileButtonLabel;
    public UILabel donateButtonLabel;
    public GameObject worldWarInspectWin;
    public UILabel worldWarInspectNameLabel;
    public GameObject worldWarHomeButton;
    public GameObject worldWarWarBaseButton;
    public UILabel worldWarHomeButtonLabel;
    public UILabel worldWarWarBaseButtonLabel;
    public GameObject infoButton;
    public UILabel infoButtonLabel;
    public ChatWinController chatWinController;
    public Action<ChatSlotController> OnFulfillmentReached;
    public Action OnButtonClick;
    public Action OnCancelClick;
    /// <summary>
    /// Message shown in this slot; UpdateType reads its type, so it must be set before UpdateType
    /// runs, and Reset asks it to release this slot.
    /// </summary>
    public IMessage message;
    /// <summary>
    /// Sender of the shown message; the inspect and visit handlers act only when its id is not the
    /// local player's and is at least zero.
    /// </summary>
    private PlayerID m_userID;
    /// <summary>
    /// Set at the end of Init so a second call does not add a second InputHandler component and set
    /// of listeners to each button.
    /// </summary>
    private bool m_initialized;
    /// <summary>
    /// Static and created on the first PlayerInfo call; it captures no slot, so one delegate serves
    /// every slot.
    /// </summary>
    private static Action<Dictionary<string, object>> s_onPlayerBlobLoaded;

    /// <summary>
    /// Both popup variants are hidden because either one may be open, and the controller is then
    /// told the popup is gone.
    /// </summary>
    private void HideInspectWin()
    {
        this.worldWarInspectWin.SetActive(false);
        this.inspectWin.SetActive(false);
        this.chatWinController.OnInspectWinHidden();
    }

    /// <summary>
    /// Adds InputHandler components and UIEventListener handlers, sets localised button texts and
    /// hides the optional widgets; the m_initialized guard makes repeated calls do nothing.
    /// </summary>
    public void Init()
    {
        if (!this.m_initialized)
        {
            this.titleLabel.trueTypeFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
            this.descLabel.trueTypeFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
            this.completeLabel.trueTypeFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
            this.m_userID = new PlayerID();
            this.donateButton.gameObject.AddComponent<InputHandler>().OnClickAction = delegate {
                if (this.OnButtonClick != null)
                {
                    this.OnButtonClick();
                }
            };
            this.acceptJoinButton.gameObject.AddComponent<InputHandler>().OnClickAction = delegate {
                if (this.OnButtonClick != null)
                {
                    this.OnButtonClick();
                }
            };
            this.declineJoinButton.gameObject.AddComponent<InputHandler>().OnClickAction = delegate {
                if (this.OnCancelClick != null)
                {
                    this.OnCancelClick();
                }
            };
            this.inspectButton.gameObject.AddComponent<InputHandler>().OnClickAction = delegate {
                // Clicking your own message, or one whose sender id is negative, does nothing;
                // otherwise the click toggles whichever popup variant fits the current mode.
                if ((Main.GetInstance().pm.GetPlayerID().id != this.m_userID.id) && (this.m_userID.id > -1))
                {
                    if (this.inspectWin.activeSelf || this.worldWarInspectWin.activeSelf)
                    {
                        this.HideInspectWin();
                    }
                    else
                    {
                        this.ShowInspectWin();
                    }
                }
            };
            // Both close buttons toggle the popup the same way as the inspect button, but without
            // the sender check.
            this.closeButton.gameObject.AddComponent<InputHandler>().OnClickAction = delegate {
                if (this.inspectWin.activeSelf || this.worldWarInspectWin.activeSelf)
                {
                    this.HideInspectWin();
                }
                else
                {
                    this.ShowInspectWin();
                }
            };
            this.wwCloseButton.gameObject.AddComponent<InputHandler>().OnClickAction = delegate {
                if (this.inspectWin.activeSelf || this.worldWarInspectWin.activeSelf)
                {
                    this.HideInspectWin();
                }
                else
                {
                    this.ShowInspectWin();
                }
            };
            // The info button starts hidden.
            this.infoButton.SetActive(false);
            this.visitButton.gameObject.AddComponent<InputHandler>().OnClickAction = delegate {
                if ((Main.GetInstance().pm.GetPlayerID().id != this.m_userID.id) && (this.m_userID.id > -1))
                {
                    this.VisitPlayer();
                }
            };
            // The world-war Home button is wired through NGUI's UIEventListener instead of
            // InputHandler, but it keeps the same sender check and does an ordinary visit.
            UIEventListener.Get(this.worldWarHomeButton).onClick += delegate (GameObject go) {
                if ((Main.GetInstance().pm.GetPlayerID().id != this.m_userID.id) && (this.m_userID.id > -1))
                {
                    this.VisitPlayer();
                }
            };
            // The War Base button checks the map for the sender first; see WorldWarVisitPlayer.
            UIEventListener.Get(this.worldWarWarBaseButton).onClick += delegate (GameObject go) {
                if ((Main.GetInstance().pm.GetPlayerID().id != this.m_userID.id) && (this.m_userID.id > -1))
                {
                    this.WorldWarVisitPlayer();
                }
            };
            this.visitButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
            this.infoButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_info_button");
            this.profileButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_profile_button");
            this.donateButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_donate_button");
            // Donate, progress and join widgets start hidden; Reset hides them again before the
            // slot is reused.
            this.donateButton.gameObject.SetActive(false);
            this.progressBar.gameObject.SetActive(false);
            this.acceptJoinButton.gameObject.SetActive(false);
            this.declineJoinButton.gameObject.SetActive(false);
            this.worldWarHomeButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_inspect_home");
            this.worldWarWarBaseButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_inspect_warbase");
            this.m_initialized = true;
        }
    }

    public void OnDonate()
    {
        if (this.OnButtonClick != null)
        {
            this.OnButtonClick();
        }
    }

    /// <summary>
    /// Asks the server for the sender's model blob and hides the popup without waiting for the
    /// reply; when the blob arrives it is loaded into a PlayerModel, and the info window opens only
    /// if the player name is non-empty, otherwise a localised notice is posted.
    /// </summary>
    private void PlayerInfo()
    {
        if (this.m_userID.id != -1)
        {
            if (s_onPlayerBlobLoaded == null)
            {
                s_onPlayerBlobLoaded = delegate (Dictionary<string, object> modelBlob) {
                    PlayerModel model = new PlayerModel();
                    model.LoadData(modelBlob);
                    PlayerInfoData pID = model.GetPID();
                    if (!string.IsNullOrEmpty(pID.name))
                    {
                        WinMgr.GetInstance().ShowPlayerInfoWin(pID);
                    }
                    else
                    {
                        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("info_not_available"));
                    }
                };
            }
            Main.GetInstance().GetServer().GetPlayerBlob(this.m_userID, Player.PlayerBlobType.Model, s_onPlayerBlobLoaded);
            this.HideInspectWin();
        }
    }

    /// <summary>
    /// Returns the slot to a blank state for reuse; the world-war popup is not hidden here, only
    /// the normal one.
    /// </summary>
    public void Reset()
    {
        this.inspectWin.SetActive(false);
        this.progressBar.gameObject.SetActive(false);
        this.donateButton.gameObject.SetActive(false);
        this.acceptJoinButton.gameObject.SetActive(false);
        this.declineJoinButton.gameObject.SetActive(false);
        if (this.message != null)
        {
            // Breaks the link from the old message to this slot before a new message claims it.
            this.message.ReleaseSlotController();
        }
        // A fresh PlayerID replaces the old sender, so the old sender's id is no longer used by
        // this slot.
        this.m_userID = new PlayerID();
    }

    /// <summary>
    /// Both strings are unescaped first; the name goes to the title and to both inspect popups, and
    /// the id and name together form the PlayerID used by the visit calls.
    /// </summary>
    public void SetMessage(string chatName, string chatMessage, int userID)
    {
        chatName = Util.TotallyUnEscape(chatName);
        chatMessage = Util.TotallyUnEscape(chatMessage);
        string text = string.Empty;
        // Concatenating the empty prefix leaves the title equal to chatName.
        this.titleLabel.text = text + chatName;
        this.inspectNameLabel.text = chatName;
        this.worldWarInspectNameLabel.text = chatName;
        this.descLabel.text = chatMessage;
        this.m_userID.id = userID;
        this.m_userID.name = chatName;
    }

    public void SetTime(string timeSet)
    {
        this.completeLabel.text = timeSet;
    }

    /// <summary>
    /// The world-war popup is used only when world war is enabled and its window is active;
    /// otherwise the normal popup opens, and the chosen one is reported to the controller.
    /// </summary>
    private void ShowInspectWin()
    {
        GameObject selectedGameObject = null;
        if (GlobalVars.worldWarEnabled && WinMgr.GetInstance().IsWorldWarActive())
        {
            this.worldWarInspectWin.SetActive(true);
            selectedGameObject = this.worldWarInspectWin;
        }
        else
        {
            this.inspectWin.SetActive(true);
            selectedGameObject = this.inspectWin;
        }
        this.chatWinController.OnInspectWinShown(selectedGameObject);
    }

    /// <summary>
    /// Each group of message types gets its own text colour (leaving, kicked and demote; joining
    /// and promote; join and troop requests), and every other type gets a default colour.
    /// </summary>
    public void UpdateType()
    {
        // GetMessage is called once per comparison, and message must be non-null here.
        if (((this.message.GetMessage().type == CoreMessage.Type.DEMOTE_MESSAGE) || (this.message.GetMessage().type == CoreMessage.Type.KICKED_MESSAGE)) || (this.message.GetMessage().type == CoreMessage.Type.LEFT_MESSAGE))
        {
            this.descLabel.color = new Color32(0xf6, 0x59, 0x40, 0xff);
        }
        else if (((this.message.GetMessage().type == CoreMessage.Type.JOIN_ACCEPTED) || (this.message.GetMessage().type == CoreMessage.Type.JOIN_MESSAGE)) || (this.message.GetMessage().type == CoreMessage.Type.PROMOTE_MESSAGE))
        {
            this.descLabel.color = new Color32(0x83, 0xff, 0x97, 0xff);
        }
        else if ((this.message.GetMessage().type == CoreMessage.Type.JOIN_REQUEST) || (this.message.GetMessage().type == CoreMessage.Type.TROOP_REQUEST))
        {
            this.descLabel.color = new Color32(0xfb, 0xd3, 0x5b, 0xff);
        }
        else
        {
            this.descLabel.color = new Color32(0xff, 0xfc, 0xd5, 0xff);
        }
    }

    private void VisitPlayer()
    {
        if (this.m_userID.id != -1)
        {
            this.HideInspectWin();
            // Passing false starts a visit to the sender's home base.
            Main.GetInstance().StartPlayerVisit(this.m_userID, false);
        }
    }

    private void VisitPlayerWorldWarBase()
    {
        if (this.m_userID.id != -1)
        {
            this.HideInspectWin();
            // Passing true starts a visit to the sender's world-war base.
            Main.GetInstance().StartPlayerVisit(this.m_userID, true);
        }
    }

    /// <summary>
    /// If the sender has a dot on the world-war map, a loading window is shown and after two
    /// seconds the war window closes and that dot is scouted; a sender with no dot gets a world-war
    /// base visit instead.
    /// </summary>
    private void WorldWarVisitPlayer()
    {
        WorldWarDotController selectedDotController = WinMgr.GetInstance().worldWarWin.GetDotController(this.m_userID.id);
        if (selectedDotController != null)
        {
            WinMgr.GetInstance().SetLoadingWinActive(true);
            // The delegate captures the dot controller found above, so it scouts that dot once the
            // wait ends.
            Util.WaitSeconds(2f, delegate {
                WinMgr.GetInstance().HideWorldWar();
                Main.GetInstance().worldWarMgr.ScoutPlayer(selectedDotController);
            });
        }
        else
        {
            this.VisitPlayerWorldWarBase();
        }
    }
}
