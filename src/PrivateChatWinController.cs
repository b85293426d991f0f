/*
 * Shows a private conversation with one sender in a scroll view, with the newest message at the
 * top, by recycling a fixed pool of four chat item objects over the message list.
 * ShowPrivateChatWin builds the pool once, binds the sender's messages, lays out the visible items
 * and installs UpdatePrivateChat as the refresh callback. Calling it again for the sender already
 * on screen closes the window instead. Each frame, Update watches the scroll view's y position
 * and, when an item passes a threshold, moves one pool slot to the next older or newer message.
 * privateChat_y holds the layout offsets that both layout and recycling read.
 */
using XLua;
using System.Collections.Generic;
using UnityEngine;

public class PrivateChatWinController : MonoBehaviour
{
    /// <summary>
    /// Size of the item pool; lists this long or shorter are laid out once and never recycled.
    /// </summary>
    private const int chatPrefabsNum = 4;

    //chatItems间的间距，用于计算scrollView的高度
    private const int prefabsDistance = 50;

    public GameObject sendButton;
    public GameObject privateChatGrid;
    public UIScrollView privateChatScrollView;
    public UIInput inputMessage;

    private GameObject chat;

    private bool isInitialized = false;
    /// <summary>
    /// privateTopIndex is the pool slot, used as a ring, that holds the topmost shown message;
    /// privateTopIndex_data is that message's index in chatDataList, counting down from Count-1 as
    /// older messages scroll in.
    /// </summary>
    private int privateTopIndex, privateTopIndex_data;
    /// <summary>
    /// Scroll y at the last recycle; a slot moves only once the view has passed this in the
    /// matching direction, and Update moves at most one slot per frame.
    /// </summary>
    private float privateCoordinate;

    private string senduid = string.Empty;

    private List<GameObject> privateChatList = new List<GameObject>();
    private List<ChatMessage> chatDataList = new List<ChatMessage>();
    /// <summary>
    /// Cumulative bottom offset of each laid-out message in newest-first order: entry k is item
    /// height plus entry k-1 plus 50, so heights 100 and 80 give 150 then 280.
    /// </summary>
    private List<float> privateChat_y = new List<float>();

    //第二个参数是消息记录
    public System.Action<KeyValuePair<string, List<ChatMessage>>> UpdatePrivateChatDelegation;

    public void ShowPrivateChatWin(KeyValuePair<string, List<ChatMessage>> chatMessageKeyValue)
    {
        // Showing the sender who is already open closes the window rather than rebinding it.
        if (senduid == chatMessageKeyValue.Key && this.gameObject.activeSelf)
        {
            ClosePrivateChatWin();
            return;
        }

        if (!isInitialized)
        {
            Init();
        }

        // The callback is cleared on close and restored here, so callers reach UpdatePrivateChat
        // only while the window is shown.
        if (UpdatePrivateChatDelegation == null)
        {
            UpdatePrivateChatDelegation = UpdatePrivateChat;
        }

        InitData(chatMessageKeyValue);

        UpdateUI();

        this.gameObject.SetActive(true);
    }

    public void ClosePrivateChatWin()
    {
        UpdatePrivateChatDelegation = null;

        this.gameObject.SetActive(false);
    }

    private void Init()
    {
        UIEventListener.Get(sendButton).onClick = SendMessage;
        CreatChatPrefabs();

        isInitialized = true;
    }

    private void InitData(KeyValuePair<string, List<ChatMessage>> chatMessageKeyValue)
    {
        senduid = chatMessageKeyValue.Key;

        chatDataList = chatMessageKeyValue.Value;

        //重置滑动列表
        ResetData(chatDataList.Count);
    }

    private void ResetData(int listCount)
    {
        privateTopIndex = 0;
        // Slot 0 becomes the top slot and shows the newest message; an empty list leaves the data
        // index at -1.
        privateTopIndex_data = listCount - 1;
        privateCoordinate = 0;

        privateChatScrollView.gameObject.transform.localPosition = Vector3.zero;
        privateChatScrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        this.privateChatScrollView.ResetPosition();
        this.privateChatScrollView.gameObject.transform.localPosition = Vector3.zero;
        this.privateChatScrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
    }

    private void CreatChatPrefabs()
    {
        chat = FriendChatWinController.Ins.PrefabItem_Chat;

        // The template is deactivated before cloning, so every clone starts hidden until UpdateUI
        // activates it with data.
        chat.SetActive(false);

        for (int i = 0; i < chatPrefabsNum; i++)
        {
            privateChatList.Add(NGUITools.AddChild(privateChatGrid, chat));
            privateChatList[i].GetComponent<UIDragScrollView>().scrollView = privateChatScrollView;
        }
    }

    private void SendMessage(GameObject go)
    {
        string msg = inputMessage.label.text;

        if (!string.IsNullOrEmpty(msg))
        {
            // senduid must be a numeric id, since long.Parse throws on anything else.
            ChatManager.SendChatMessage(ChatManager.Channel_Id.PRIVATE, ChatManager.Message_Type.NORMAL, msg, ChatManager.Content_Type.NORMAL, long.Parse(senduid));
        }
    }

    private void UpdateUI()
    {
        privateChat_y.Clear();

        // Fills at most four slots; with 2 messages only slots 0 and 1 are used and the rest are
        // hidden below.
        int num = privateChatList.Count > chatDataList.Count ? chatDataList.Count : privateChatList.Count;

        for (int i = 0; i < num; i++)
        {
            // Slot i shows the i-th newest message, so with 10 messages slot 0 gets index 9.
            int dataCount = chatDataList.Count - i - 1;

            //按顺序显示chatItem
            privateChatList[i].GetComponent<ChatItemController>().Init(chatDataList[dataCount]);
            privateChatList[i].GetComponent<ChatItemController>().UpdateUI();

            if (i == 0)
            {
                privateChat_y.Add(privateChatList[i].GetComponent<ChatItemController>().GetItemHeight(true) + prefabsDistance);

                privateChatList[i].transform.localPosition = new Vector3(privateChatList[i].transform.localPosition.x, -privateChat_y[i] + privateChatList[i].GetComponent<ChatItemController>().GetItemHeight(false), privateChatList[i].transform.localPosition.z);
            }
            else
            {
                privateChat_y.Add((privateChatList[i].GetComponent<ChatItemController>().GetItemHeight(true) + privateChat_y[i - 1] + prefabsDistance));

                privateChatList[i].transform.localPosition = new Vector3(privateChatList[i].transform.localPosition.x, -privateChat_y[i] + privateChatList[i].GetComponent<ChatItemController>().GetItemHeight(false), privateChatList[i].transform.localPosition.z);
            }

            privateChatList[i].SetActive(true);
        }

        //隐藏多余的chatItem
        for (int i = num; i < privateChatList.Count; i++)
        {
            privateChatList[i].SetActive(false);
        }
    }

    private void Update()
    {
        if (chatDataList.Count <= chatPrefabsNum)
        {
            return;
        }
        // When the view's y rises past the top item's offset plus half the gap while older
        // messages remain, the top slot is recycled to show the message just below the four shown.
        // With 10 messages and the top at index 9, the slot gets index 5 at layout entry 4.
        if (privateChatScrollView.gameObject.transform.localPosition.y > privateChat_y[chatDataList.Count - privateTopIndex_data - 1] + prefabsDistance / 2.0
            && privateChatScrollView.gameObject.transform.localPosition.y > privateCoordinate && privateTopIndex_data - chatPrefabsNum >= 0)
        {
            privateChatList[privateTopIndex].GetComponent<ChatItemController>().Init(chatDataList[privateTopIndex_data - chatPrefabsNum]);
            privateChatList[privateTopIndex].GetComponent<ChatItemController>().UpdateUI();

            // A layout offset is appended the first time an older message is reached and reused
            // when it is reached again.
            if (chatDataList.Count - privateTopIndex_data - 1 + chatPrefabsNum > privateChat_y.Count - 1)
            {
                int Nom = privateChat_y.Count - 1;

                privateChat_y.Add(privateChatList[privateTopIndex].GetComponent<ChatItemController>().GetItemHeight(true) + privateChat_y[Nom] + prefabsDistance);
            }

            privateChatList[privateTopIndex].transform.localPosition = new Vector3(privateChatList[privateTopIndex].transform.localPosition.x, -privateChat_y[chatDataList.Count - privateTopIndex_data - 1 + chatPrefabsNum] + privateChatList[privateTopIndex].GetComponent<ChatItemController>().GetItemHeight(true), privateChatList[privateTopIndex].transform.localPosition.z);

            privateTopIndex = privateTopIndex + 1;

            if (privateTopIndex >= chatPrefabsNum)
            {
                privateTopIndex = 0;
            }

            privateTopIndex_data--;
            privateCoordinate = privateChatScrollView.gameObject.transform.localPosition.y;
        }
        else
        {
            if (privateTopIndex_data < chatDataList.Count - 1)
            {
                // Reverse step: once the view falls below the previous entry's threshold and is
                // moving back, the ring slot before the top, which holds the lowest shown message,
                // moves above to show message privateTopIndex_data+1. With 10 messages and the top
                // at index 8, it shows index 9 at entry 0.
                if (privateChatScrollView.gameObject.transform.localPosition.y < privateChat_y[chatDataList.Count - privateTopIndex_data - 1 - 1] + prefabsDistance / 2.0)
                {
                    if (privateChatScrollView.gameObject.transform.localPosition.y < privateCoordinate)
                    {
                        int previousSlot = privateTopIndex - 1 >= 0 ? privateTopIndex - 1 : chatPrefabsNum - 1;
                        int shiftedTopData = privateTopIndex_data - chatPrefabsNum + 1;

                        privateChatList[previousSlot].GetComponent<ChatItemController>().Init(chatDataList[privateTopIndex_data + 1]);
                        privateChatList[previousSlot].GetComponent<ChatItemController>().UpdateUI();
                        privateChatList[previousSlot].transform.localPosition = new Vector3(privateChatList[previousSlot].transform.localPosition.x, -privateChat_y[chatDataList.Count - shiftedTopData - 1 - chatPrefabsNum] + privateChatList[previousSlot].GetComponent<ChatItemController>().GetItemHeight(true), privateChatList[previousSlot].transform.localPosition.z);


                        privateTopIndex--;

                        if (privateTopIndex <= -1)
                        {
                            privateTopIndex = chatPrefabsNum - 1;
                        }

                        privateTopIndex_data++;
                        privateCoordinate = privateChatScrollView.gameObject.transform.localPosition.y;
                    }
                }
            }
        }
    }

    private void UpdatePrivateChat(KeyValuePair<string, List<ChatMessage>> chatMessageKeyValue)
    {
        // Refreshes are ignored unless the window is built, open and showing this sender; a
        // refresh rebinds the list and returns the scroll to the top.
        if (!isInitialized || !this.gameObject.activeSelf || senduid != chatMessageKeyValue.Key)
        {
            return;
        }

        InitData(chatMessageKeyValue);

        UpdateUI();
    }
}
