/*
 * Keeps a long chat list in one scroll view with only five pooled items per kind: notices, world
 * or union chat, and private chat partners. InitChatListData resets the scroll view, stores the
 * data for one tab and lays out the first rows. Update then watches the scroll position, and each
 * time a row leaves view at one end it refills the pooled item holding that row and moves it to
 * the other end. publicTopIndex is the pool slot of the top row and publicTopIndex_data the data
 * index shown there; both must move together for the ring to stay in order.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIScrollView))]
public class ChatListScrollerController : MonoBehaviour
{
	private const int chatPrefabsNum = 5;
	private const int prefabsDistance = 50;
	/// <summary>
	/// Set once the pools exist, so later calls reuse the same pooled items.
	/// </summary>
	private bool isInitialized;

	public GameObject publicChatGrid;
	public UIScrollView publicChatScrollView;

	private GameObject notice;
	private GameObject chat;
	private GameObject friend;

	/// <summary>
	/// Pool slot holding the topmost row; it wraps from 4 to 0 and back.
	/// </summary>
	private int publicTopIndex;
	/// <summary>
	/// Data index of the topmost row. Notice and public tabs show the list's last message first, so
	/// this starts at Count - 1 and falls when scrolling down; the private tab starts at 0 and
	/// rises.
	/// </summary>
	private int publicTopIndex_data;
	/// <summary>
	/// Scroll y at the last recycle; a further recycle needs the view to have moved past it in the
	/// same direction.
	/// </summary>
	private float publicCoordinate;

	private List<ChatMessage> chatDataList = new List<ChatMessage>();
	private List<ChatMessage> requestMessageList = new List<ChatMessage>();
	private Dictionary<string, List<ChatMessage>> privateChatDict = new Dictionary<string, List<ChatMessage>>();
	private List<string> friendChatID = new List<string>();

	private List<GameObject> noticeList = new List<GameObject>();
	private List<GameObject> publicChatList = new List<GameObject>();
	private List<GameObject> friendList = new List<GameObject>();

	/// <summary>
	/// For each display row, the distance from the list top to that row's bottom, counting one gap
	/// above every row. Entries are appended as rows are first shown and kept, so scrolling back
	/// can reuse them.
	/// </summary>
	private List<float> notice_y = new List<float>();
	private List<float> publicChat_y = new List<float>();
	private List<float> privateChatHeight_y = new List<float>();

	private FriendWinTabs chatType = FriendWinTabs.none;

	public void InitChatListData(List<ChatMessage> data, FriendWinTabs chatType, Dictionary<string, List<ChatMessage>> privateChatData = null, List<ChatMessage> requestMessageList = null)
	{
		if (!isInitialized)
		{
			CreatChatPrefabs();
			isInitialized = true;
		}

		// Either private source selects this path; with both null the call takes the shared path
		// even for the private tab.
		if (chatType == FriendWinTabs.PrivateTab && (privateChatData != null || requestMessageList != null))
		{
			friendChatID.Clear();
			// ResetData replaces the stored lists with empty ones, so it must run before the new
			// data is assigned; a source passed as null stays empty.
			ResetData();
			if (requestMessageList != null)
			{
				// The caller's list object itself is stored, so later changes to it are seen here.
				this.requestMessageList = requestMessageList;
				// Request senders come first in friendChatID, taken from the last list entry to
				// the first; conversation keys follow, reversed from the dictionary's enumeration
				// order.
				for (int i = requestMessageList.Count - 1; i >= 0; i--)
				{
					friendChatID.Add(requestMessageList[i].senduid.ToString());
				}
			}
			if (privateChatData != null)
			{
				privateChatDict = privateChatData;
				List<string> keyList = new List<string>();
				foreach (var key in privateChatDict.Keys)
				{
					keyList.Add(key.ToString());
				}
				keyList.Reverse();
				friendChatID.AddRange(keyList);
			}
			publicTopIndex_data = 0;
			this.chatType = chatType;
			InitPrivateChatData();
		}
		else
		{
			// With no data the view is cleared and chatType keeps its previous value; Update then
			// does nothing, since an empty list never outnumbers the pool.
			if (data == null || data.Count == 0)
			{
				ResetData();
				return;
			}

			ResetData();
			chatDataList = data;
			publicTopIndex_data = chatDataList.Count - 1;
			this.chatType = chatType;
			InitData();
		}
	}

	void CreatChatPrefabs()
	{
		notice = FriendChatWinController.Ins.PrefabItem_Notice;
		chat = FriendChatWinController.Ins.PrefabItem_Chat;
		friend = FriendChatWinController.Ins.PrefabItem_Friend;
		// Templates are deactivated before cloning, so the clones start hidden until a layout
		// shows them.
		notice.SetActive(false);
		chat.SetActive(false);
		friend.SetActive(false);

		for (int i = 0; i < chatPrefabsNum; i++)
		{
			noticeList.Add(NGUITools.AddChild(publicChatGrid, notice));
			publicChatList.Add(NGUITools.AddChild(publicChatGrid, chat));
			friendList.Add(NGUITools.AddChild(publicChatGrid, friend));
		}
	}

	void InitData()
	{
		HideAllPrefabs();

		if (chatType == FriendWinTabs.NoticeTab)
		{
			notice_y.Clear();
			// At most five rows are filled, starting from the list's last message.
			int count = noticeList.Count > chatDataList.Count ? chatDataList.Count : noticeList.Count;
			for (int i = 0; i < count; i++)
			{
				int index = chatDataList.Count - 1 - i;
				noticeList[i].GetComponent<ChatNoticeController>().Init(chatDataList[index]);
				noticeList[i].GetComponent<ChatNoticeController>().UpdateUI();

				if (i == 0)
				{
					// Row 0 with height 80 gets a cumulative value of 130 and y -50; a row 1 of
					// height 60 then gets 240 and y -180, so each row starts one gap below the
					// previous one's bottom.
					notice_y.Add(noticeList[i].GetComponent<ChatNoticeController>().GetItemHeight() + (float)prefabsDistance);
					noticeList[i].transform.localPosition = new Vector3(noticeList[i].transform.localPosition.x, -notice_y[i] + noticeList[i].GetComponent<ChatNoticeController>().GetItemHeight(false), noticeList[i].transform.localPosition.z);
				}
				else
				{
					notice_y.Add(noticeList[i].GetComponent<ChatNoticeController>().GetItemHeight() + notice_y[i - 1] + (float)prefabsDistance);
					noticeList[i].transform.localPosition = new Vector3(noticeList[i].transform.localPosition.x, -notice_y[i] + noticeList[i].GetComponent<ChatNoticeController>().GetItemHeight(false), noticeList[i].transform.localPosition.z);
				}
				noticeList[i].SetActive(true);
			}
		}

		if (chatType == FriendWinTabs.WorldTab || chatType == FriendWinTabs.UnionTab)
		{
			publicChat_y.Clear();
			int count = publicChatList.Count > chatDataList.Count ? chatDataList.Count : publicChatList.Count;
			for (int i = 0; i < count; i++)
			{
				int index = chatDataList.Count - 1 - i;
				publicChatList[i].GetComponent<ChatItemController>().Init(chatDataList[index]);
				publicChatList[i].GetComponent<ChatItemController>().UpdateUI();

				if (i == 0)
				{
					publicChat_y.Add(publicChatList[i].GetComponent<ChatItemController>().GetItemHeight() + (float)prefabsDistance);
					publicChatList[i].transform.localPosition = new Vector3(publicChatList[i].transform.localPosition.x, -publicChat_y[i] + publicChatList[i].GetComponent<ChatItemController>().GetItemHeight(false), publicChatList[i].transform.localPosition.z);
				}
				else
				{
					publicChat_y.Add(publicChatList[i].GetComponent<ChatItemController>().GetItemHeight() + publicChat_y[i - 1] + (float)prefabsDistance);
					publicChatList[i].transform.localPosition = new Vector3(publicChatList[i].transform.localPosition.x, -publicChat_y[i] + publicChatList[i].GetComponent<ChatItemController>().GetItemHeight(false), publicChatList[i].transform.localPosition.z);
				}
				publicChatList[i].SetActive(true);
			}
		}
	}

	void InitPrivateChatData()
	{
		if (chatType == FriendWinTabs.PrivateTab)
		{
			// Every private row uses the template's fixed height, so row positions are computed
			// directly rather than stored.
			float height = friend.GetComponent<UIWidget>().height;

			int count = friendList.Count > friendChatID.Count ? friendChatID.Count : friendList.Count;
			int requestCount = requestMessageList.Count;
			for (int i = 0; i < count; i++)
			{
				// With height 100, row 0 is at -100 and row 1 at -250, one gap apart.
				friendList[i].transform.localPosition = new Vector3(friendList[i].transform.localPosition.x, -height * (i + 0.5f) - prefabsDistance * (i + 1), friendList[i].transform.localPosition.z);
				// The first requestCount IDs belong to requests and are looked up by sender; the
				// rest are keys into the conversation dictionary.
				if (i < requestCount)
				{
					friendList[i].GetComponent<FriendItemController>().InitChatMessage(requestMessageList.Find(x => x.senduid.ToString() == friendChatID[i]));
					friendList[i].GetComponent<FriendItemController>().UpdateUI();
				}
				else
				{
					friendList[i].GetComponent<FriendItemController>().InitChatMessage(new KeyValuePair<string, List<ChatMessage>>(friendChatID[i], privateChatDict[friendChatID[i]]));
					friendList[i].GetComponent<FriendItemController>().UpdateUI();
				}
				friendList[i].SetActive(true);
			}
		}
	}

	void Update()
	{
		#region 公告
		if (chatType == FriendWinTabs.NoticeTab)
		{
			// Recycling only happens when the data outnumbers the pool; otherwise every row
			// already has an item.
			if (chatDataList.Count > chatPrefabsNum)
			{
				// True once the scroll has passed the top row's bottom plus half a gap, meaning
				// the top row is out of view.
				if (publicChatScrollView.gameObject.transform.localPosition.y > (notice_y[chatDataList.Count - publicTopIndex_data - 1] + (float)prefabsDistance / 2))
				{
					if (publicChatScrollView.gameObject.transform.localPosition.y > publicCoordinate)
					{
						// The top slot takes the message five rows further down. With 12 messages
						// and publicTopIndex_data 11, slot 0 takes message 6 for row 5, and row
						// 5's cumulative height is appended because the table only reaches row 4.
						if ((publicTopIndex_data - chatPrefabsNum) >= 0)
						{
							noticeList[publicTopIndex].GetComponent<ChatNoticeController>().Init(chatDataList[publicTopIndex_data - chatPrefabsNum]);
							noticeList[publicTopIndex].GetComponent<ChatNoticeController>().UpdateUI();
							if ((chatDataList.Count - publicTopIndex_data - 1 + chatPrefabsNum) > notice_y.Count - 1)
							{
								int list_count = notice_y.Count - 1;
								notice_y.Add(noticeList[publicTopIndex].GetComponent<ChatNoticeController>().GetItemHeight() + notice_y[list_count] + (float)prefabsDistance);
							}
							noticeList[publicTopIndex].transform.localPosition = new Vector3(noticeList[publicTopIndex].transform.localPosition.x,
								-notice_y[chatDataList.Count - publicTopIndex_data - 1 + chatPrefabsNum] + noticeList[publicTopIndex].GetComponent<ChatNoticeController>().GetItemHeight(),
								noticeList[publicTopIndex].transform.localPosition.z);
							publicTopIndex++;
							if (publicTopIndex >= chatPrefabsNum)
							{
								publicTopIndex = 0;
							}
							publicTopIndex_data--;
							publicCoordinate = publicChatScrollView.gameObject.transform.localPosition.y;
						}
					}
				}
				else
				{
					// Scrolling back only applies while the list's last message is not already the
					// top row.
					if (publicTopIndex_data < chatDataList.Count - 1)
					{
						if (publicChatScrollView.gameObject.transform.localPosition.y < (notice_y[chatDataList.Count - publicTopIndex_data - 1 - 1] + (float)prefabsDistance / 2))
						{
							if (publicChatScrollView.gameObject.transform.localPosition.y < publicCoordinate)
							{
								// The slot just before the top slot holds the bottom row, which
								// moves up to become the row above the current top.
								int index = publicTopIndex - 1 >= 0 ? publicTopIndex - 1 : chatPrefabsNum - 1;
								// With 12 messages and publicTopIndex_data 10, des_number is 6 and
								// the table index is 12 - 6 - 1 - 5 = 0, the row just above the
								// top.
								int des_number = (publicTopIndex_data - chatPrefabsNum) + 1;
								noticeList[index].GetComponent<ChatNoticeController>().Init(chatDataList[publicTopIndex_data + 1]);
								noticeList[index].GetComponent<ChatNoticeController>().UpdateUI();
								noticeList[index].transform.localPosition = new Vector3(noticeList[index].transform.localPosition.x,
									-notice_y[chatDataList.Count - des_number - 1 - chatPrefabsNum] + noticeList[index].GetComponent<ChatNoticeController>().GetItemHeight(),
									noticeList[index].transform.localPosition.z);
								publicTopIndex--;
								if (publicTopIndex <= -1)
								{
									publicTopIndex = chatPrefabsNum - 1;
								}
								publicTopIndex_data++;
								publicCoordinate = publicChatScrollView.gameObject.transform.localPosition.y;
							}
						}
					}
				}
			}
		}
		#endregion

		#region 世界或工会聊天
		// World and union chat follow the same ring logic as notices, using ChatItemController and
		// publicChat_y.
		if (chatType == FriendWinTabs.WorldTab || chatType == FriendWinTabs.UnionTab)
		{
			if (chatDataList.Count > chatPrefabsNum)
			{
				if (publicChatScrollView.gameObject.transform.localPosition.y > (publicChat_y[chatDataList.Count - publicTopIndex_data - 1] + (float)prefabsDistance / 2))
				{
					if (publicChatScrollView.gameObject.transform.localPosition.y > publicCoordinate)
					{
						// The recycle stops once message 0 is already held by a pooled item.
						if ((publicTopIndex_data - chatPrefabsNum) >= 0)
						{
							publicChatList[publicTopIndex].GetComponent<ChatItemController>().Init(chatDataList[publicTopIndex_data - chatPrefabsNum]);
							publicChatList[publicTopIndex].GetComponent<ChatItemController>().UpdateUI();
							if ((chatDataList.Count - publicTopIndex_data - 1 + chatPrefabsNum) > publicChat_y.Count - 1)
							{
								int list_count = publicChat_y.Count - 1;
								publicChat_y.Add(publicChatList[publicTopIndex].GetComponent<ChatItemController>().GetItemHeight() + publicChat_y[list_count] + (float)prefabsDistance);
							}
							publicChatList[publicTopIndex].transform.localPosition = new Vector3(publicChatList[publicTopIndex].transform.localPosition.x,
								-publicChat_y[chatDataList.Count - publicTopIndex_data - 1 + chatPrefabsNum] + publicChatList[publicTopIndex].GetComponent<ChatItemController>().GetItemHeight(),
								publicChatList[publicTopIndex].transform.localPosition.z);
							publicTopIndex++;
							if (publicTopIndex >= chatPrefabsNum)
							{
								publicTopIndex = 0;
							}
							publicTopIndex_data--;
							publicCoordinate = publicChatScrollView.gameObject.transform.localPosition.y;
						}
					}
				}
				else
				{
					if (publicTopIndex_data < chatDataList.Count - 1)
					{
						if (publicChatScrollView.gameObject.transform.localPosition.y < (publicChat_y[chatDataList.Count - publicTopIndex_data - 1 - 1] + (float)prefabsDistance / 2))
						{
							// The recycle requires the view to have moved back past the y of the
							// previous recycle.
							if (publicChatScrollView.gameObject.transform.localPosition.y < publicCoordinate)
							{
								int index = publicTopIndex - 1 >= 0 ? publicTopIndex - 1 : chatPrefabsNum - 1;
								int des_number = (publicTopIndex_data - chatPrefabsNum) + 1;
								publicChatList[index].GetComponent<ChatItemController>().Init(chatDataList[publicTopIndex_data + 1]);
								publicChatList[index].GetComponent<ChatItemController>().UpdateUI();
								publicChatList[index].transform.localPosition = new Vector3(publicChatList[index].transform.localPosition.x,
									-publicChat_y[chatDataList.Count - des_number - 1 - chatPrefabsNum] + publicChatList[index].GetComponent<ChatItemController>().GetItemHeight(),
									publicChatList[index].transform.localPosition.z);
								publicTopIndex--;
								if (publicTopIndex <= -1)
								{
									publicTopIndex = chatPrefabsNum - 1;
								}
								publicTopIndex_data++;
								publicCoordinate = publicChatScrollView.gameObject.transform.localPosition.y;
							}
						}
					}
				}
			}
		}
		#endregion

		#region 私聊
		if (chatType == FriendWinTabs.PrivateTab)
		{
			if (friendChatID.Count > chatPrefabsNum)
			{
				float height = friend.GetComponent<UIWidget>().height;
				int requestCount = requestMessageList.Count;
				// The top row has left view once y passes its bottom plus half a gap; with height
				// 100 and gap 50, row 0 leaves at y 175.
				if (publicChatScrollView.gameObject.transform.localPosition.y > ((publicTopIndex_data + 1) * height + (1.5f + publicTopIndex_data) * prefabsDistance))
				{
					if (publicChatScrollView.gameObject.transform.localPosition.y > publicCoordinate)
					{
						// Stops once the last ID is already held by a pooled item.
						if ((publicTopIndex_data + chatPrefabsNum) < friendChatID.Count)
						{
							if ((publicTopIndex_data + chatPrefabsNum) < requestCount)
							{
								// Entry publicTopIndex_data + 5 is the first one below the pool;
								// request entries are matched by the sender ID parsed from the
								// string.
								friendList[publicTopIndex].GetComponent<FriendItemController>().InitChatMessage(requestMessageList.Find(x => x.senduid == long.Parse(friendChatID[publicTopIndex_data + chatPrefabsNum])));
								friendList[publicTopIndex].GetComponent<FriendItemController>().UpdateUI();
							}
							else
							{
								friendList[publicTopIndex].GetComponent<FriendItemController>().InitChatMessage(new KeyValuePair<string, List<ChatMessage>>(friendChatID[publicTopIndex_data + chatPrefabsNum], privateChatDict[friendChatID[publicTopIndex_data + chatPrefabsNum]]));
								friendList[publicTopIndex].GetComponent<FriendItemController>().UpdateUI();
							}
							
							// Moving down five rows of height plus gap puts the item just below
							// the current last row.
							friendList[publicTopIndex].transform.localPosition = new Vector3(friendList[publicTopIndex].transform.localPosition.x, friendList[publicTopIndex].transform.localPosition.y - chatPrefabsNum * (height + prefabsDistance), friendList[publicTopIndex].transform.localPosition.z);
							publicTopIndex++;
							if (publicTopIndex >= chatPrefabsNum)
							{
								publicTopIndex = 0;
							}
							publicTopIndex_data++;
							publicCoordinate = publicChatScrollView.gameObject.transform.localPosition.y;
						}
					}
				}
				else
				{
					if (publicTopIndex_data > 0)
					{
						// The way back uses the same boundary: with height 100 and gap 50,
						// returning from data index 1 happens below y 175, the point where the
						// list moved forward.
						if (publicChatScrollView.gameObject.transform.localPosition.y < ((publicTopIndex_data) * height + (0.5f + publicTopIndex_data) * prefabsDistance))
						{
							if (publicChatScrollView.gameObject.transform.localPosition.y < publicCoordinate)
							{
								int index = publicTopIndex - 1 >= 0 ? publicTopIndex - 1 : chatPrefabsNum - 1;
								int des_number = (publicTopIndex_data + chatPrefabsNum) - 1;
								// Entries at or past requestCount come from the conversation
								// dictionary, the rest from the request list.
								if ((publicTopIndex_data - 1) >= requestCount)
								{
									friendList[index].GetComponent<FriendItemController>().InitChatMessage(new KeyValuePair<string, List<ChatMessage>>(friendChatID[publicTopIndex_data - 1], privateChatDict[friendChatID[publicTopIndex_data - 1]]));
									friendList[index].GetComponent<FriendItemController>().UpdateUI();
								}
								else
								{
									friendList[index].GetComponent<FriendItemController>().InitChatMessage(requestMessageList.Find(x => x.senduid == long.Parse(friendChatID[publicTopIndex_data - 1])));
									friendList[index].GetComponent<FriendItemController>().UpdateUI();
								}
								friendList[index].transform.localPosition = new Vector3(friendList[index].transform.localPosition.x,
									friendList[index].transform.localPosition.y + chatPrefabsNum * (height + prefabsDistance),
									friendList[index].transform.localPosition.z);
								publicTopIndex--;
								if (publicTopIndex <= -1)
								{
									publicTopIndex = chatPrefabsNum - 1;
								}
								publicTopIndex_data--;
								publicCoordinate = publicChatScrollView.gameObject.transform.localPosition.y;
							}
						}
					}
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Indexes all five slots of each pool, so it needs CreatChatPrefabs to have run first.
	/// </summary>
	void HideAllPrefabs()
	{
		for (int i = 0; i < chatPrefabsNum; i++)
		{
			noticeList[i].SetActive(false);
			publicChatList[i].SetActive(false);
			friendList[i].SetActive(false);
		}
	}

	void ResetData()
	{
		publicTopIndex = 0;
		publicTopIndex_data = 0;
		publicCoordinate = 0f;
		chatDataList = new List<ChatMessage>();
		requestMessageList = new List<ChatMessage>();
		privateChatDict = new Dictionary<string, List<ChatMessage>>();
		// Position and clip offset are zeroed again after ResetPosition, so the panel ends at the
		// origin whatever that call moved.
		publicChatScrollView.gameObject.transform.localPosition = Vector3.zero;
		publicChatScrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		publicChatScrollView.ResetPosition();
		publicChatScrollView.gameObject.transform.localPosition = Vector3.zero;
		publicChatScrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		HideAllPrefabs();
	}
}
