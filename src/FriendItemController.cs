/*
 * Fills one row of the friend window in one of three modes: a player record, an incoming friend
 * request, or a private conversation. The mode depends on which Init method ran last. Every Init
 * starts with Reset, so state from the row's previous use never mixes with the new mode. The Init
 * methods only store state, so UpdateUI must run afterwards to fill the labels and choose the
 * visible buttons. The click handlers wired in Awake read the same fields and act on whatever the
 * row last held.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the friend window. It shows a friend (friend, blocked and search lists), a friend
/// request with its agree and refuse buttons, or a private conversation that opens on click.
/// </summary>
public class FriendItemController : MonoBehaviour
{
    /// <summary>
    /// Both values are sent to the server as the answer code and are passed on to
    /// RemoveApplyFriendChat with the request.
    /// </summary>
    private const byte REFUSE = 0;
    private const byte AGREE = 1;

    public UISprite headIcon;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel contentLabel;
    public GameObject onlineSprite;
    public GameObject chatButton;
    public GameObject addButton;
    public GameObject agreeButton;
    public GameObject refuseButton;

    private FriendInfo m_friend;
    private ChatMessage m_request;
    private string m_chatId;
    private List<ChatMessage> m_chatMessages;

    private void Awake()
    {
        UIEventListener.Get(chatButton).onClick = delegate(GameObject go)
        {
            OpenChat();
        };
        UIEventListener.Get(addButton).onClick = delegate(GameObject go)
        {
            if (m_friend != null)
            {
                ChatManager.SendAddFriend(m_friend.friendId);
                // Hidden at once so the same row can't send twice; a later UpdateUI shows it again
                // while the player is still missing from friendsList.
                addButton.SetActive(false);
            }
        };
        UIEventListener.Get(agreeButton).onClick = delegate(GameObject go)
        {
            AnswerRequest(AGREE);
        };
        UIEventListener.Get(refuseButton).onClick = delegate(GameObject go)
        {
            AnswerRequest(REFUSE);
        };
    }

    public void InitFriendInfo(FriendInfo friend)
    {
        Reset();
        m_friend = friend;
    }

    /// <summary>
    /// A friend request; the sender's details come in FriendChatWinController's request list.
    /// </summary>
    public void InitChatMessage(ChatMessage request)
    {
        Reset();
        m_request = request;
        if (request != null)
        {
            // Stays null when the sender isn't in the request list; UpdateUI then shows the raw
            // sender id as the name.
            m_friend = FriendChatWinController.Ins.requestMessagePlayerInformation.Find(x => x.friendId == request.senduid);
        }
    }

    /// <summary>
    /// A private conversation, keyed by the other player's id.
    /// </summary>
    public void InitChatMessage(KeyValuePair<string, List<ChatMessage>> chat)
    {
        Reset();
        m_chatId = chat.Key;
        m_chatMessages = chat.Value;
        // Ids are compared as strings because conversations are keyed by string; with no match,
        // the row names the conversation by its key.
        m_friend = FriendChatWinController.Ins.privateChatPlayerInformation.Find(x => x.friendId.ToString() == chat.Key);
    }

    /// <summary>
    /// Clears the stored state and the three text labels only; the head icon, online marker and
    /// buttons keep their last values until UpdateUI sets them.
    /// </summary>
    public void Reset()
    {
        m_friend = null;
        m_request = null;
        m_chatId = null;
        m_chatMessages = null;
        nameLabel.text = string.Empty;
        levelLabel.text = string.Empty;
        contentLabel.text = string.Empty;
    }

    public void UpdateUI()
    {
        if (m_friend != null)
        {
            nameLabel.text = m_friend.name;
            levelLabel.text = m_friend.level.ToString();
            headIcon.SetUISpriteNameUsingXmlId(m_friend.head, false);
            onlineSprite.SetActive(m_friend.online);
        }
        else if (m_request != null)
        {
            nameLabel.text = m_request.senduid.ToString();
        }
        else if (m_chatId != null)
        {
            nameLabel.text = m_chatId;
        }

        bool isRequest = m_request != null;
        bool isChat = m_chatId != null;
        if (isRequest)
        {
            contentLabel.text = m_request.content;
        }
        else if (isChat && m_chatMessages != null && m_chatMessages.Count > 0)
        {
            // The conversation preview is its last message; an empty or missing list leaves the
            // label blank from Reset.
            contentLabel.text = m_chatMessages[m_chatMessages.Count - 1].content;
        }
        agreeButton.SetActive(isRequest);
        refuseButton.SetActive(isRequest);
        // Only a friend (state 0) or an open conversation can be chatted with; players found by a
        // search who are not on the list yet can be asked to become friends.
        bool listed = m_friend != null && FriendChatWinController.Ins.friendsList.Exists(x => x.friendId == m_friend.friendId);
        chatButton.SetActive(isChat || (listed && m_friend.ustate == 0));
        // Example: a friend in friendsList with ustate 1 gets neither a chat button nor an add
        // button.
        addButton.SetActive(!isRequest && !isChat && m_friend != null && !listed);
    }

    private void OpenChat()
    {
        string id = m_chatId;
        if (id == null && m_friend != null)
        {
            // Without a conversation key, the friend's id is turned into the same kind of string
            // key that ChatManager.privateChatDict uses.
            id = m_friend.friendId.ToString();
        }
        if (id == null)
        {
            return;
        }
        List<ChatMessage> messages;
        if (!ChatManager.privateChatDict.TryGetValue(id, out messages))
        {
            // With no stored history, the window opens on a new empty conversation, which isn't
            // added to the dictionary here.
            messages = new List<ChatMessage>();
        }
        FriendChatWinController.Ins.privateChatWinController.ShowPrivateChatWin(new KeyValuePair<string, List<ChatMessage>>(id, messages));
    }

    private void AnswerRequest(byte handle)
    {
        ChatMessage request = m_request;
        if (request == null)
        {
            return;
        }
        // The callback ignores the result, so the request is removed locally right away, whatever
        // the server answers.
        Main.GetInstance().GetServer().SendAgreeOrRefuseRequest(delegate(bool done)
        {
        }, request.destuid, request.senduid, handle);
        FriendChatWinController.Ins.RemoveApplyFriendChat(request, handle);
    }
}
