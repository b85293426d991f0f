using XLua;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class FriendListScrollerController : BaseDragMove<FriendInfo>
{
	public GameObject friendSlotContainer;

	private List<FriendInfo> friendsList = new List<FriendInfo>();

	/// <summary>
	/// Set up the datasource
	/// </summary>
	public void initFriendListData(List<FriendInfo> data)
	{
		// The list is kept by reference, not copied, so later changes by the caller show up in the
		// slots.
		this.friendsList = data;

		// The view is reset and then forced back to the origin, so a new list always starts at the
		// top whatever was scrolled before.
		this.scrollView.ResetPosition();
		this.scrollView.transform.localPosition = Vector3.zero;
		this.scrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;

		MyInit();
	}

	/// <summary>
	/// Reset the slot that is about to be recycled
	/// </summary>
	public override void Reset(GameObject obj)
	{
		obj.GetComponent<FriendItemController>().Reset();
	}

	//fill slot with data from datasource
	public override void InitDetail(GameObject obj, int realIndex)
	{
		// An empty list never indexes, so slots kept for reuse stay as they were.
		if (this.friendsList.Count > 0)
		{
			obj.GetComponent<FriendItemController>().InitFriendInfo(this.friendsList[realIndex]);
		}
	}

	/// <summary>
	/// Init the data of data, you must init the data here
	/// </summary>
	public override void InitData(ref List<FriendInfo> itemList)
	{
		// Hands the base class the same list instance that InitDetail reads from.
		itemList = this.friendsList; 
	}

	/// <summary>
	/// Init the prefab of the item
	/// </summary>
	public override void InitPrefab(ref GameObject _slotPrefab)
	{
		//load prefab
		_slotPrefab = FriendChatWinController.Ins.PrefabItem_Friend;
	}

	/// <summary>
	///  if you want to refresh some data on ui, you can extend it.
	/// </summary>
	public override void UpdateUI(GameObject obj, int realIndex)
	{
		obj.GetComponent<FriendItemController>().UpdateUI();
	}

	public override string UpdateName(GameObject obj)
	{
		return obj.GetComponent<FriendItemController>().nameLabel.text;
	}
}
