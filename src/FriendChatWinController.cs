/*
 * Drives a combined chat and friends panel: two title tabs switch between chat channels (system,
 * world, union, private) and friend lists (friends, blocked, search). Each sub-tab click pulls
 * messages from ChatManager or friend lists from the server and passes them to the matching
 * scroller controller. New messages reach AddChatMessage through AddChatMessageDelegation, which
 * InitMessage sets and the close button clears. Private chats pass through three toggles loaded
 * from PlayerPrefs: one keeps conversations with non-friends, one keeps conversations with
 * friends, and one keeps friend requests. Holding the sound button records voice, which is
 * uploaded and then announced in the world channel, and received voice is played from a local
 * folder or downloaded first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
/*
 * 好友&聊天窗口
 */
public class FriendChatWinController : MonoBehaviour
{
    
    public GameObject ChatTab;
    public GameObject FriendTab;
    public GameObject ChatContainer;
    public GameObject FriendContainer;
    //关闭按钮
    public GameObject closeButton;

    /*
     * Friend tabs
     */
    public GameObject FriendTabs_Friend;
    public GameObject FriendTabs_Black;
    public GameObject FriendTabs_Search;

    public FriendListScrollerController friendListScrollerController;

    public GameObject ChatTabs_System;
    public GameObject ChatTabs_World;
    public GameObject ChatTabs_Union;
    public GameObject ChatTabs_Private;
    public ChatListScrollerController chatListScrollerController;
    public PrivateChatWinController privateChatWinController;
    //输入框
    public UIInput InputMessage;
    //清除输入按钮
    public GameObject ClearInput;
    //发送按钮
    public GameObject Button_SendMessage;
    public GameObject FriendListScrollerContainer;
    public GameObject FriendListScroller;
    public GameObject SearchFriendTitle;
    public UIInput SearchInputLabel;
    public GameObject SearchBtn;
    public GameObject SoundInputBtn;
    

    public GameObject unionMessageFiltrateBtn;
    public GameObject friendMessageFiltrateBtn;
    public GameObject requestMessageFiltrateBtn;
    public UISprite unionMessageFiltrateSprite;
    public UISprite friendMessageFiltrateSprite;
    public UISprite requestMessageFiltrateSprite;

    public GameObject chatTitleInfo;
    public GameObject chatTitleMessage;

    public GameObject settingBtn;

    //表情容器 
    public GameObject EmoContainer;

    //动画效果
    public UITweener panelAnimation;
    /// <summary>
    /// True while the panel is open. UpdateUI sets it and ClosePanel clears it, so the open
    /// animation and window registration run once per opening.
    /// </summary>
    public bool panelShown = false;
    
    /*
     * 预制
     */
    // Privy chat prefab
    public GameObject PrefabItem_Friend;
    // Notice prefab
    public GameObject PrefabItem_Chat;
    public GameObject PrefabItem_Notice;
    public GameObject PicSenderRoot;

    /// <summary>
    /// Full friend list set by ResetFriendList. The friend and blocked tabs filter it by ustate,
    /// and the private-chat filters test sender ids against it.
    /// </summary>
    public List<FriendInfo> friendsList = new List<FriendInfo>();

    /// <summary>
    /// Receives each new chat message while the panel is live. InitMessage assigns AddChatMessage
    /// only when it is null, and the close button sets it back to null.
    /// </summary>
    public Action<ChatMessage> AddChatMessageDelegation;

    #region 语音聊天
    public GameObject VoiceTalkRoot;
    public UISprite VoiceTalkProgress;
    public UILabel VoiceTalkLabel;
    /// <summary>
    /// Seconds since recording started, advanced in Update and reset to 0 on start and stop.
    /// </summary>
    private float recordingTime = 0f;
    private bool soundRecording = false;
    private Vector2 soundBtnDragVector = Vector2.zero; //this is a tricky method to solve original unity press-lost issue when draging.
    #endregion

    #region 聊天图片显示
    public GameObject ChatPictureViewRoot;
    public GameObject ChatPictureBg;
    public UITexture ChatPictureTexture;
    /// <summary>
    /// The last downloaded high-definition picture, kept so it can be destroyed when the next one
    /// replaces it.
    /// </summary>
    private Texture2D hdPicture;
    #endregion

    /// <summary>
    /// Active sub-tab. It starts as none so the first ClickFriendWinTabs call never matches it and
    /// returns early.
    /// </summary>
    public FriendWinTabs currentTab = FriendWinTabs.none;
    enum TitleTabs
    {
        chatTitle,
        friendTitle,
    }

    /// <summary>
    /// Starts as friendTitle, so the title tab must be set before any chat sub-tab is opened (see
    /// Awake).
    /// </summary>
    TitleTabs currentTitleTab = TitleTabs.friendTitle;


    /// <summary>
    /// Assigned in Awake only after Init has run, so Ins is still null while Init executes. If
    /// several instances wake, the last one wins.
    /// </summary>
    private static FriendChatWinController instance;

    public static FriendChatWinController Ins
    {
        get { return FriendChatWinController.instance;}
    }


    /// <summary>
    /// Results of a search or recommendation request. ResetTempFriendList replaces the whole list
    /// object, not just its contents.
    /// </summary>
    public List<FriendInfo> tempFriendList = new List<FriendInfo>();

    /// <summary>
    /// Private-chat filter flags. All three default to true and can be overridden from PlayerPrefs
    /// in InitPrivateChatFiltrate.
    /// </summary>
    private bool isUnionMessage = true;
    private bool isFriendMessag = true;
    private bool isRequestMessage = true;

    /// <summary>
    /// Replaced in InitMessage by the ChatManager dictionary itself, so both names refer to one
    /// shared object after that call.
    /// </summary>
    public Dictionary<string, List<ChatMessage>> privateChatDict = new Dictionary<string, List<ChatMessage>>();

    /// <summary>
    /// Player details for private-chat partners. ResetPrivateChatList and RemovePrivateChatList add
    /// and remove entries.
    /// </summary>
    public List<FriendInfo> privateChatPlayerInformation = new List<FriendInfo>();
    /// <summary>
    /// Player details for senders of friend requests, filled through
    /// ResetRequestPlayerInformationList and trimmed in RemoveApplyFriendChat.
    /// </summary>
    public List<FriendInfo> requestMessagePlayerInformation = new List<FriendInfo>();

    /// <summary>
    /// The voice path is set before anything else, because IsInsideVoiceFolder and
    /// CheckAndDownloadAndPlayVoice build paths from it.
    /// </summary>
    private void Awake()
    {
        VoiceChatDataPath = Application.persistentDataPath + "/voice";
        Init();
        instance = this;

        // The chat title must be chosen first because ClickFriendWinTabs branches on
        // currentTitleTab. Passing true forces the world list to load even if WorldTab were
        // already current.
        ClickTitleTabs(TitleTabs.chatTitle);
        ClickFriendWinTabs(FriendWinTabs.WorldTab, true);
    }

    /// <summary>
    /// Loads the filter flags, hides the item templates, wires every button handler and resets the
    /// voice and picture views.
    /// </summary>
    public void Init()
    {
        InitPrivateChatFiltrate();

        PrefabItem_Friend.SetActive(false);
        PrefabItem_Chat.SetActive(false);
        PrefabItem_Notice.SetActive(false);

        // Closing also drops the message delegate, so incoming messages stop refreshing this panel
        // until InitMessage runs again.
        UIEventListener.Get(closeButton).onClick += (GameObject go) =>
        {
            DBG.AddEventHistory("close_friend_chat_click");
            ClosePanel();
            if (AddChatMessageDelegation != null)
            {
                AddChatMessageDelegation = null;
            }
        };



        // Here and at the close button, += is used, so each extra call to Init adds another
        // handler. The = assignments below replace any earlier one instead.
        UIEventListener.Get(SearchBtn).onClick += (GameObject go) =>
        {
            // The list is cleared before the request, and the callback reads tempFriendList when
            // it runs. It therefore shows whatever ResetTempFriendList has stored by then.
            tempFriendList.Clear();
            Main.GetInstance().GetServer().GetSearchFriendList((bool _go)=>{ 
                UnityEngine.Debug.LogError("搜索成功");
                InitFriendsDataToScrollView(tempFriendList);
            },SearchInputLabel.value);
        };

        // Each filter toggle flips its flag, shows or hides its tick sprite and rebuilds the
        // private list from ChatManager's data. The new value is not written to PlayerPrefs here.
        UIEventListener.Get(unionMessageFiltrateBtn).onClick = (GameObject go) =>
        {
            isUnionMessage = !isUnionMessage;
            unionMessageFiltrateSprite.gameObject.SetActive(isUnionMessage);
            InitChatDataToScrollView(null,FriendWinTabs.PrivateTab, ChatManager.privateChatDict, ChatManager.requestMessageList);
        };

        UIEventListener.Get(friendMessageFiltrateBtn).onClick = (GameObject go) =>
        {
            isFriendMessag = !isFriendMessag;
            friendMessageFiltrateSprite.gameObject.SetActive(isFriendMessag);
            InitChatDataToScrollView(null,FriendWinTabs.PrivateTab, ChatManager.privateChatDict, ChatManager.requestMessageList);
        };

        UIEventListener.Get(requestMessageFiltrateBtn).onClick = (GameObject go) =>
        {
            isRequestMessage = !isRequestMessage;
            requestMessageFiltrateSprite.gameObject.SetActive(isRequestMessage);
            InitChatDataToScrollView(null,FriendWinTabs.PrivateTab, ChatManager.privateChatDict, ChatManager.requestMessageList);
        };

        /*
         * 事件监听
         */
        //聊天标签
        UIEventListener.Get(ChatTab).onClick = (GameObject go) => { ClickTitleTabs(TitleTabs.chatTitle); };
        //好友标签
        UIEventListener.Get(FriendTab).onClick = (GameObject go) => { ClickTitleTabs(TitleTabs.friendTitle); };
        //好友标签
        UIEventListener.Get(FriendTabs_Friend).onClick = (GameObject go) => { ClickFriendWinTabs(FriendWinTabs.FriendTab);};
        UIEventListener.Get(FriendTabs_Black).onClick = (GameObject go) => { ClickFriendWinTabs(FriendWinTabs.BlackTab);};
        UIEventListener.Get(FriendTabs_Search).onClick = (GameObject go) => { ClickFriendWinTabs(FriendWinTabs.SearchTab);};
        
        //聊天标签
        UIEventListener.Get(ChatTabs_System).onClick = (GameObject go) => { ClickFriendWinTabs(FriendWinTabs.SystemTab);};
        UIEventListener.Get(ChatTabs_World).onClick = (GameObject go) => { ClickFriendWinTabs(FriendWinTabs.WorldTab);};
        UIEventListener.Get(ChatTabs_Union).onClick = (GameObject go) => { ClickFriendWinTabs(FriendWinTabs.UnionTab); } ;
        UIEventListener.Get(ChatTabs_Private).onClick = (GameObject go) => { ClickFriendWinTabs(FriendWinTabs.PrivateTab); };

        //清除输入
        UIEventListener.Get(ClearInput).onClick = (GameObject go) => { InputMessage.value = string.Empty; };
        //设置按钮
        UIEventListener.Get(settingBtn).onClick = (GameObject go) => { WinMgr.GetInstance().ShowChatSettingWin(); };

            
		//语音按钮
		#region 语音按钮点击
        UIEventListener.Get(SoundInputBtn).onPress += OnPressSoundBtn;
		UIEventListener.Get(SoundInputBtn).onDrag += OnDragSoundBtn;
		
		#endregion

        //点击聊天图片背景关闭聊天图片显示
        UIEventListener.Get(ChatPictureBg).onClick = (GameObject go) => { Event_CloseChatPicture(); };

        InputMessage.defaultText = "请输入...";

        ChatPictureViewRoot.SetActive(false);

        PicSenderRoot.SetActive(false);

        soundRecording = false;
        // Recording stays off until the sound button is pressed.
        LTVoiceTalkSystem.LTVoiceTalk.Ins.Init(10);
    }
	
	/// <summary>
	/// Ignored under the controller input scheme. Releasing the button stops recording only when a
	/// microphone exists, matching the press path, which starts recording only in that case.
	/// </summary>
	protected void OnPressSoundBtn(GameObject go, bool isPressed)
	{
        if (UICamera.currentScheme != UICamera.ControlScheme.Controller)
        {
            Debug.LogError("ispressed>>>>>>>>>>>>>>>>>>>" + isPressed);
            if (isPressed)
            {
                if (LTVoiceTalkSystem.LTVoiceTalk.Ins.HasMicroPhone)
                {
                    startVoiceRecording();
                }
                else
                {
                    GlobalMessage.Add("检测到您没有麦克风，去买个吧。");
                }
            }
            else
            {
                if (LTVoiceTalkSystem.LTVoiceTalk.Ins.HasMicroPhone)
                {
                    stopVoiceRecording();
                }
            }
        }
	}
	
	/// <summary>
	/// Drag deltas add up from the start of a recording. Recording stops once the total squared
	/// length passes 1000, about 31.6 units. For example, (20,0) then (15,10) sums to (35,10),
	/// whose squared length of 1225 stops it.
	/// </summary>
	protected void OnDragSoundBtn(GameObject go, Vector2 delta)
	{
        if (UICamera.currentScheme != UICamera.ControlScheme.Controller)
        {
            if (!soundRecording)
                return;
            soundBtnDragVector += delta;
            if (Vector2.SqrMagnitude(soundBtnDragVector) > 1000)
                stopVoiceRecording();
        }
	}

    /// <summary>
    /// Only toggles the two containers. The sub-tab content is not reloaded here.
    /// </summary>
    private void ClickTitleTabs(TitleTabs titleTabs)
    {
        currentTitleTab = titleTabs;
        ChatContainer.SetActive( titleTabs == TitleTabs.chatTitle);
        FriendContainer.SetActive( titleTabs == TitleTabs.friendTitle);
    }

    /// <summary>
    /// Returns early when the same tab is clicked again, unless isUpdate forces a reload. The
    /// branch taken depends on currentTitleTab, not on which group the tab belongs to.
    /// </summary>
    private void ClickFriendWinTabs(FriendWinTabs friendWinTabs, bool isUpdate = false)
    {
        if (!isUpdate && currentTab == friendWinTabs )
        {
            return;
        }
        if (currentTitleTab == TitleTabs.chatTitle)
        {
            privateChatWinController.gameObject.SetActive(false);
            currentTab = friendWinTabs;
            if (friendWinTabs == FriendWinTabs.SystemTab)
            {
                chatTitleInfo.SetActive(false);
                chatTitleMessage.SetActive(true);
                List<ChatMessage> systemMessageList;
                // TryGetValue leaves the list null when the channel has no entry, and that null is
                // passed on to the scroller.
                ChatManager.channelChatDict.TryGetValue((byte)ChatManager.Channel_Id.SYSTEM, out systemMessageList );
                InitChatDataToScrollView(systemMessageList,currentTab);
            }
            else if (friendWinTabs == FriendWinTabs.WorldTab)
            {
                chatTitleInfo.SetActive(false);
                chatTitleMessage.SetActive(true);
                List<ChatMessage> worldMessageList;
                ChatManager.channelChatDict.TryGetValue((byte)ChatManager.Channel_Id.WORLD, out worldMessageList );
                InitChatDataToScrollView(worldMessageList ,currentTab);
            }
            else if (friendWinTabs == FriendWinTabs.UnionTab)
            {
                chatTitleInfo.SetActive(false);
                chatTitleMessage.SetActive(true);
                List<ChatMessage> unionMessageList;
                ChatManager.channelChatDict.TryGetValue((byte)ChatManager.Channel_Id.UNION, out unionMessageList);
                InitChatDataToScrollView( unionMessageList,currentTab );
            }
            else if (friendWinTabs == FriendWinTabs.PrivateTab)
            {
                // The private tab shows the info title instead of the message title, and lists
                // conversations and requests rather than one channel's messages.
                chatTitleInfo.SetActive(true);
                chatTitleMessage.SetActive(false);

                InitChatDataToScrollView( null, currentTab, ChatManager.privateChatDict ,ChatManager.requestMessageList);
            }
        }
        else
        {
            currentTab = friendWinTabs;
            if (friendWinTabs == FriendWinTabs.FriendTab)
            {
                // ustate 0 lists as a friend, and ustate 1 or 2 lists as blocked. Any other value
                // appears on neither tab.
                List<FriendInfo> targetFrindList = friendsList.FindAll((FriendInfo x) => { return x.ustate == 0; });          
                InitFriendsDataToScrollView ( targetFrindList );
            }
            else if (friendWinTabs == FriendWinTabs.BlackTab)
            {
                List<FriendInfo> targetFrindList = friendsList.FindAll((FriendInfo x) => { return x.ustate == 1 || x.ustate == 2; });
                InitFriendsDataToScrollView(targetFrindList);
            }
            else if (friendWinTabs == FriendWinTabs.SearchTab)
            {
                tempFriendList.Clear();
                Main.GetInstance().GetServer().GetRecommendFriendList((bool go)=>{ 
                    UnityEngine.Debug.LogError("系统推荐的好友：" + tempFriendList.Count);
                    InitFriendsDataToScrollView(tempFriendList);
                });
            }
            // Runs for every friend-side tab, but only after the search branch has started its
            // request, so the layout changes before results arrive.
            UpdateFriendControllerUI();
        }
    }

    /// <summary>
    /// Requests details for every private-chat partner and every friend-request sender. The
    /// callbacks are empty, so the detail lists fill only through ResetPrivateChatList and
    /// ResetRequestPlayerInformationList.
    /// </summary>
    public void InitMessage()
    {

        privateChatDict = ChatManager.privateChatDict;
        privateChatPlayerInformation.Clear();
        requestMessagePlayerInformation.Clear();
        // long.Parse throws a FormatException if a key in the dictionary is not a numeric id.
        foreach (string uid in privateChatDict.Keys)
        {
            Main.GetInstance().GetServer().GetPlayerInformation(delegate(bool go)
            {

            },Main.GetInstance().player.id.id, long.Parse(uid));
        }
        for (int i = 0; i < ChatManager.requestMessageList.Count; i++)
        {
            // The trailing true marks these as request lookups, the same form AddChatMessage uses
            // for APPROVE messages.
            Main.GetInstance().GetServer().GetPlayerInformation(delegate(bool go)
            {
                
            },ChatManager.requestMessageList[i].destuid, ChatManager.requestMessageList[i].senduid,true);
        }


        if(AddChatMessageDelegation == null){
            AddChatMessageDelegation = AddChatMessage;
        }
            
    }

    /* Button response methods */
	//发送出去
	public void Event_SendMessage()
	{
        // The label text is read rather than the input value, so the placeholder text has to be
        // rejected below as well as an empty string.
        string content = InputMessage.label.text;

        if (string.IsNullOrEmpty(content) || content.Equals("请输入..."))
        {
            // Sending with no text opens the picture sender instead of sending anything.
            PicSenderRoot.SetActive(true);
            return;
        }
        //发送出去 世界频道
        if (currentTab == FriendWinTabs.WorldTab)
		{
			ChatManager.SendChatMessage(ChatManager.Channel_Id.WORLD, 
			                            ChatManager.Message_Type.NONE, 
			                            content,
			                            ChatManager.Content_Type.NORMAL,
			                            0);


			//关闭表情容器
			EmoContainer.SetActive(false);
		}
		//发送出去 联盟频道
		else if (currentTab == FriendWinTabs.UnionTab)
		{

			ChatManager.SendChatMessage(ChatManager.Channel_Id.UNION, 
			                                            ChatManager.Message_Type.NORMAL, 
			                                            content,
			                                            ChatManager.Content_Type.NORMAL,
			                                            0);
			//关闭表情容器
			EmoContainer.SetActive(false);
			
		}
	}

    //显示表情按钮
    public void Event_ShowEmoji()
    {
        EmoContainer.SetActive(!EmoContainer.activeSelf);

    }
    
	
    /*
     * 显示聊天图片
     */
    public void Event_ShowChatPicture(Texture t ,string filename)
    {
        // The passed texture is shown at once as a preview until the high-definition download
        // finishes.
        ChatPictureViewRoot.SetActive(true);
        ChatPictureTexture.mainTexture = t;
        ChatPicture.Ins.CheckAndDownloadPic(filename, "hd", (byte[] bytes) => {
            // Applied only while the viewer still shows this picture's preview.
            if (bytes != null && ChatPictureTexture.mainTexture == t)
            {
                // LoadImage resizes the texture to the decoded image, so 128x128 is only an
                // initial size.
                Texture2D tx2d = new Texture2D(128, 128);
                tx2d.LoadImage(bytes);
                // Destroys the previous high-definition texture before replacing it, so only one
                // is kept alive.
                if (hdPicture != null)
                    Destroy(hdPicture);
                hdPicture = tx2d;
                ChatPictureTexture.mainTexture = tx2d;
                ChatPictureTexture.MakePixelPerfect();
            }
        });
    }

    public void Event_CloseChatPicture()
    {
        ChatPictureViewRoot.SetActive(false);
        // Clearing the texture makes a download that finishes later fail the equality check in
        // Event_ShowChatPicture, as long as its preview was not null.
        ChatPictureTexture.mainTexture = null;
    }
    
    
    public void SelectChannelTab()
    {
        Debug.LogError("SelectChannelTab");
    }
    
    public void SelectFriendTab()
    {
        Debug.LogError("SelectFriendTab");        
    }

    //玩家发请求聊天会调用此方法更新UI
    public void UpdateUI()
    {
        // Repeated calls while the panel is already shown do nothing.
        if (!panelShown)
        {
            WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, ClosePanel);
            panelAnimation.PlayForward();
            panelShown = true;
        }
    }

    private void UpdateFriendControllerUI()
    {
        if (currentTab == FriendWinTabs.SearchTab)
        {
            // Moves the list down 110 units to make room for the search title. Every other tab
            // resets it to the origin.
            FriendListScrollerContainer.transform.localPosition = new Vector3(0,-110,0);
            SearchFriendTitle.SetActive(true);
        }
        else
        {
            FriendListScrollerContainer.transform.localPosition = new Vector3(0,0,0);
            SearchFriendTitle.SetActive(false);
        }
    }

    //点表情进行表情显示
    public void InputEmoji(string emo)
    {
        InputMessage.value += emo;
    }
    
    /// <summary>
    /// Reverses the open sequence in UpdateUI so that UpdateUI can open the panel again later.
    /// </summary>
    public void ClosePanel()
    {
        WinMgr.GetInstance().OnFriendChatClosedExternally();
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
        panelAnimation.PlayReverse();
        panelShown = false;
    }
    
    /// <summary>
    /// Stores the given list object itself. An empty list is only logged.
    /// </summary>
    public void ResetFriendList( List<FriendInfo> friendList)
    {
        friendsList = friendList;
        if (friendList.Count > 0)
        {        
        }
        else
        {
            Debug.LogError("没有好友!!!");
        }
    }

    public void ResetTempFriendList(List<FriendInfo> friendList)
    {
        tempFriendList = friendList;
        if (friendList.Count > 0)
        {
        }
        else
        {
            Debug.LogError("没有搜索到!!!");
        }
    }

    /// <summary>
    /// Null entries are skipped, and duplicates are not checked.
    /// </summary>
    public void ResetPrivateChatList(FriendInfo friendInfo)
    {        
        if (friendInfo != null)
        {
            privateChatPlayerInformation.Add(friendInfo);
        }
 
    }
    public void RemovePrivateChatList(FriendInfo friendInfo)
    {        
        if (friendInfo != null)
        {
            privateChatPlayerInformation.Remove(friendInfo);
        }
        
    }

    public void ResetRequestPlayerInformationList(FriendInfo friendInfo)
    {
        if (friendInfo != null)
        {
            requestMessagePlayerInformation.Add(friendInfo);
        }
    }

        
    private void InitFriendsDataToScrollView(List<FriendInfo> data)
    {
        friendListScrollerController.initFriendListData(data);
    }
    
    /// <summary>
    /// For the private tab, the conversations are filtered by the two friend flags. Both on passes
    /// the dictionary unchanged, only the first keeps senders absent from friendsList, only the
    /// second keeps senders present in it, and both off passes null. Request messages are passed
    /// only when isRequestMessage is set.
    /// </summary>
    public void InitChatDataToScrollView(List<ChatMessage> data, FriendWinTabs chatType ,Dictionary<string,List<ChatMessage>> privateChatDict = null,List<ChatMessage> requestMessageList = null)
    {
        if (chatType == FriendWinTabs.PrivateTab)
        {
            Dictionary<string, List<ChatMessage>> tempPrivateChatDict = new Dictionary<string, List<ChatMessage>>();
            if (isUnionMessage && isFriendMessag)
            {
                tempPrivateChatDict = privateChatDict;
            }else if (isUnionMessage && !isFriendMessag)
            {
                foreach (string uid in privateChatDict.Keys)
                {
                    string id = uid;
                    // Keys are compared with friendId as text. For example, key "1001" matches a
                    // friend whose friendId is 1001.
                    if (! friendsList.Exists((FriendInfo x)=> {return x.friendId.ToString() == id;}))
                    {
                        tempPrivateChatDict.Add(id.ToString(),privateChatDict[id]);
                    }
                }
            }else if (!isUnionMessage && isFriendMessag)
            {
                foreach (string uid in privateChatDict.Keys)
                {
                    string id = uid;
                    if (friendsList.Exists((FriendInfo x)=>{return x.friendId.ToString() == id;}))
                    {
                        tempPrivateChatDict.Add(id.ToString(),privateChatDict[id]);
                    }
                }
            }
            else
            {
                tempPrivateChatDict = null;
            }
            List<ChatMessage> tempRequestMessageList = new List<ChatMessage>();
            if (isRequestMessage)
            {
                tempRequestMessageList = requestMessageList;
            }
            else
            {
                tempRequestMessageList = null;
            }
            chatListScrollerController.InitChatListData(data,chatType,tempPrivateChatDict,tempRequestMessageList);

        }
        else
        {
            chatListScrollerController.InitChatListData(data,chatType);

        }
        
    }
    
    /*
     * 收到新的聊天消息
     */
    public void AddChatMessage(ChatMessage chatMessage)
    {
        if (currentTab == FriendWinTabs.WorldTab)
        {
            List<ChatMessage> worldMessageList;
            ChatManager.channelChatDict.TryGetValue((byte)ChatManager.Channel_Id.WORLD, out worldMessageList );
            InitChatDataToScrollView( worldMessageList,FriendWinTabs.WorldTab);
        }
        else if (currentTab == FriendWinTabs.UnionTab)
        {
            // The new list is overwritten by TryGetValue, which sets it to null when the union
            // channel is missing.
            List<ChatMessage> unionMessageList = new List<ChatMessage>();
            ChatManager.channelChatDict.TryGetValue((byte)ChatManager.Channel_Id.UNION, out unionMessageList);
            InitChatDataToScrollView( unionMessageList,FriendWinTabs.UnionTab);
        }
        else if (currentTab == FriendWinTabs.SystemTab)
        {
            List<ChatMessage> systemMessageList;
            ChatManager.channelChatDict.TryGetValue((byte)ChatManager.Channel_Id.SYSTEM, out systemMessageList );
            InitChatDataToScrollView(systemMessageList ,FriendWinTabs.SystemTab);
            
        }
        if (chatMessage.channel == (byte)ChatManager.Channel_Id.PRIVATE)
        {
            // APPROVE messages always trigger a request-style lookup. Other private messages
            // trigger a lookup only when the sender has no conversation in the dictionary yet.
            if (chatMessage.type == (byte)ChatManager.Message_Type.APPROVE){
                Main.GetInstance().GetServer().GetPlayerInformation(delegate(bool go)
                {
                    
                }, chatMessage.destuid, chatMessage.senduid,true);
            }else{
                if (!ChatManager.privateChatDict.ContainsKey(chatMessage.senduid.ToString()))
                {
                    Main.GetInstance().GetServer().GetPlayerInformation(delegate(bool go)
                    {
                        
                    }, chatMessage.destuid, chatMessage.senduid);
                }
            }
        }

        if (currentTab == FriendWinTabs.PrivateTab)
        {
            InitChatDataToScrollView(null, FriendWinTabs.PrivateTab,ChatManager.privateChatDict ,ChatManager.requestMessageList);
        }

    }

    /// <summary>
    /// Acts only if the message is still in the request list. handle 0 also shows a refusal notice,
    /// and other values remove the message silently.
    /// </summary>
    public void RemoveApplyFriendChat(ChatMessage cm, byte handle)
    {

        if (ChatManager.requestMessageList.Contains(cm))
        {
            ChatManager.requestMessageList.Remove(cm);
            // FindIndex gives -1 when no details were stored for this sender, so RemoveAt runs
            // only for a found entry.
            int index = requestMessagePlayerInformation.FindIndex((FriendInfo x)=>{ return x.friendId ==cm.senduid;});
            if (index >= 0)
                requestMessagePlayerInformation.RemoveAt(index);
            if (handle == 0)
            {
                GlobalMessage.Add("你拒绝了对方的好友申请。");
            }
            // Uses this class's privateChatDict field, which is the ChatManager dictionary only
            // after InitMessage has run.
            InitChatDataToScrollView(null,FriendWinTabs.PrivateTab, privateChatDict,ChatManager.requestMessageList );
        }

    }


    /// <summary>
    /// Sets the chat title first so the private tab is loaded on the chat side.
    /// </summary>
    public void OpenPrivateChatTab()
    {
        ClickTitleTabs(TitleTabs.chatTitle);
        ClickFriendWinTabs(FriendWinTabs.PrivateTab);
    }

    /// <summary>
    /// A stored 1 means on, and any other stored value means off. A missing key keeps the default
    /// of true.
    /// </summary>
    private void InitPrivateChatFiltrate()
    {
        if (PlayerPrefs.HasKey("isUnionMessage"))
        {
            isUnionMessage = PlayerPrefs.GetInt("isUnionMessage") == 1? true : false ;
        }
        if(PlayerPrefs.HasKey("isFriendMessag"))
        {
            isFriendMessag = PlayerPrefs.GetInt("isFriendMessag") == 1? true : false ;
        }
        if(PlayerPrefs.HasKey("isRequestMessage"))
        {
            isRequestMessage = PlayerPrefs.GetInt("isRequestMessage") == 1? true : false ;
        }
        unionMessageFiltrateSprite.gameObject.SetActive(isUnionMessage);
        friendMessageFiltrateSprite.gameObject.SetActive(isFriendMessag);
        requestMessageFiltrateSprite.gameObject.SetActive(isRequestMessage);
    }

    /// <summary>
    /// Every case is empty, so whichever button was used, the only effect is closing the picker.
    /// </summary>
    public void Event_PicSenderMode(GameObject sender)
    {
        switch (sender.name)
        {
            case "PicGalleria":break;
            case "PicCamera":break;
            case "PicScreenShot":break;
        }
        PicSenderRoot.SetActive(false);
    }

    private void Update()
    {
        // Recording stops as soon as the time passes MAX_AUDIO_LENGTH, and the progress update is
        // skipped for that frame.
        if (soundRecording)
        {
            recordingTime += Time.deltaTime;
            if (recordingTime > LTVoiceTalkSystem.LTVoiceTalk.Ins.MAX_AUDIO_LENGTH)
            {
                stopVoiceRecording();
                return;
            }
            VoiceTalkProgress.fillAmount = (recordingTime / LTVoiceTalkSystem.LTVoiceTalk.Ins.MAX_AUDIO_LENGTH);
            // Convert.ToInt32 rounds to the nearest whole number. For example, with a maximum of
            // 10 and 2.6 seconds recorded, the bar is 0.26 full and the label reads 7S.
            int restTime = System.Convert.ToInt32(recordingTime);
            VoiceTalkLabel.text = (LTVoiceTalkSystem.LTVoiceTalk.Ins.MAX_AUDIO_LENGTH - restTime) + "S";
        }

    }

    #region 语音聊天

    private void startVoiceRecording()
    {
        // A second press during recording is ignored. The drag total is reset so movement from an
        // earlier press does not count.
        if (soundRecording)
            return;
        soundBtnDragVector = Vector2.zero;
        soundRecording = true;
        LTVoiceTalkSystem.LTVoiceTalk.Ins.startRecord();
        VoiceTalkRoot.SetActive(true);
        recordingTime = 0;
    }
    private void stopVoiceRecording()
    {
        Debug.LogError("stopVoiceRecording>>>" + soundRecording);
        // Safe to call repeatedly: after the first call the flag is false and nothing happens.
        // Upload starts only when stopRecord returns a file name.
        if (soundRecording)
        {
            soundRecording = false;
            string target = LTVoiceTalkSystem.LTVoiceTalk.Ins.stopRecord();
            VoiceTalkRoot.SetActive(false);
            recordingTime = 0;

            if (target != null)
            {
                StartCoroutine(SendVoiceForWWW(target));
            }
        }
    }

    /// <summary>
    /// Reads the recorded file from the voice folder and posts it as the form field "file". On
    /// success, it sends the file name as SOUND content on the world channel, whatever tab is open.
    /// </summary>
    private IEnumerator SendVoiceForWWW(string _fileName)
    {
        FileStream fs = new FileStream(Application.persistentDataPath + "/voice/" + _fileName, FileMode.Open);
        byte[] _buffer = new byte[fs.Length];
        fs.Read(_buffer, 0, _buffer.Length);
        fs.Close();
        WWWForm _form = new WWWForm();
        _form.AddBinaryData("file", _buffer, _fileName);
        string url = upLoadDiskUrl;


        WWW _www = new WWW(url, _form);

        yield return _www;
        if (_www.error != null)
        {
            Debug.LogError("上传语音出错了:" + _www.error.ToString());
        }
        else
        {
            Debug.LogError("上传语音成功:" + _fileName);
            ChatManager.SendChatMessage(ChatManager.Channel_Id.WORLD,
                                            ChatManager.Message_Type.NONE,
                                            _fileName,
                                            ChatManager.Content_Type.SOUND,
                                            0);
        }
    }
    #endregion

    #region 下载文件和播放语音
    string upLoadDiskUrl = "http://netvoice.example/empire/sendfile.php";
    string downLoadDiskUrl = "http://netvoice.example/empire/uploads/";
    /// <summary>
    /// Set in Awake, since persistentDataPath cannot be read while the scene is being loaded.
    /// </summary>
    private static string VoiceChatDataPath;
    /// <summary>
    /// Rejects names that resolve outside the voice folder, creates the folder if needed, then
    /// plays a cached file or downloads it first.
    /// </summary>
    public void CheckAndDownloadAndPlayVoice(string filename)
    {
        if (!IsInsideVoiceFolder(filename))
        {
            Debug.LogError("语音文件名无效: " + filename);
            return;
        }
        if (!Directory.Exists(VoiceChatDataPath))
        {
            Directory.CreateDirectory(VoiceChatDataPath);
        }
        if (File.Exists(VoiceChatDataPath + "/" + filename))
        {
            LTVoiceTalkSystem.LTVoiceTalk.Ins.playRecord(filename);
        }
        else
        {
            StartCoroutine(DownLoadAndPlayVoice(filename));
        }
    }


    /// <summary>
    /// Resolves the combined path and requires it to start with the folder path plus a separator.
    /// For example, "../x.amr" resolves one level up and fails. A rooted name replaces the base in
    /// Path.Combine and fails too. Names that make path handling throw also return false.
    /// </summary>
    private static bool IsInsideVoiceFolder(string filename)
    {
        if (string.IsNullOrEmpty(filename))
            return false;
        try
        {
            string basePath = Path.GetFullPath(VoiceChatDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, filename));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// On a download error nothing is played. On success, playback happens only if SaveVoice
    /// reports that the bytes were stored.
    /// </summary>
    private IEnumerator DownLoadAndPlayVoice(string filename)
    {
        WWW _www = new WWW(downLoadDiskUrl + filename);
        yield return _www;
        if (_www.error != null)
        {
            Debug.LogError("下载文件 " + filename + " 出错了:" + _www.error.ToString());
            yield break;
        }
        if (LTVoiceTalkSystem.LTVoiceTalk.Ins.SaveVoice(_www.bytes, filename))
            LTVoiceTalkSystem.LTVoiceTalk.Ins.playRecord(filename);
    }
    #endregion
    
}

#region Friend info
/// <summary>
/// One player entry used for friends, search results and chat partners. ustate drives the friend
/// and blocked tab filters.
/// </summary>
public class FriendInfo
{
    public string name;
    public string head;
    public long friendId;
    public long createtime;
    public int level;
    public string nation;
    public bool online;
    public long uid;
    public byte ustate;
    public FriendInfo()
    {
    }
    /// <summary>
    /// Every key must be present, or the indexer throws KeyNotFoundException. Values are converted
    /// with Convert, so numeric strings and boxed numbers are both accepted.
    /// </summary>
    public void parseSimpleData(Dictionary<string, object> simpleData)
    {
        friendId = Convert.ToInt64(simpleData["friendId"]);
        createtime = Convert.ToInt64(simpleData["createtime"]);
        ustate = Convert.ToByte(simpleData["ustate"]);
        name = Convert.ToString(simpleData["name"]);
        head = Convert.ToString(simpleData["head"]);
        level = Convert.ToInt32(simpleData["level"]);
        nation = Convert.ToString(simpleData["nation"]);
        online = Convert.ToBoolean(simpleData["online"]);
        uid = Convert.ToInt64(simpleData["uid"]);	
    }
}
#endregion
