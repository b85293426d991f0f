/*
 * Shows a window of system notices, one cloned cell per message under a grid, and defines a small
 * data class built from a dictionary. Init clears old cells, clones the template cell for each
 * message, turns on scrolling only above three entries and calls the given callback three seconds
 * later. RestGrid switches between showing every cell and showing one cell alone at the grid
 * origin. While enabled, the window is registered with WinMgr, and closing goes through
 * WinMgr.HideSystemNoticeWin.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SystemNoticeWin : MonoBehaviour {
	public UIGrid m_grid;
	public GameObject m_scrollview;
	public GameObject m_cell;
	public GameObject m_closeBtn;
	public UILabel m_title;
	private const int NUM_MAX = 3;
	private int m_count = 60;
	private Calll_Back_Void m_callBack = null;
	public static SystemNoticeWin instance = null;	
	public static SystemNoticeWin GetInstance(){return instance;}	
	void Awake(){
		// Only the first instance to wake becomes the static instance; later ones leave it
		// unchanged.
		if (instance == null){
			instance = this;
		}
		UIEventListener.Get(m_closeBtn).onClick = OnClose;
	}	
	void OnEnable(){
		// The registered action closes the window the same way the close button does.
		WinMgr.GetInstance().AddOpenedWindowWithAction (gameObject, delegate() {
			OnClose (m_closeBtn);
		});
	}
	void OnDisable(){
		WinMgr.GetInstance ().RemoveOpenedWindow (gameObject);
	}
	public void Init(List<SystemNoticeMsg> list,Calll_Back_Void callBack = null){
		m_title.text = Main.GetInstance ().noticeTitle;
		m_callBack = callBack;
		DestoryItems ();
		m_count = list.Count;
		// Scrolling is on only above NUM_MAX: four notices enable it, three do not.
		SetScrollViewEnable (m_count > NUM_MAX);
		for (int i = 0; i < m_count; i++) {
			GameObject item = Instantiate(m_cell) as GameObject;
			item.SetActive(true);
			item.transform.parent = m_grid.transform;
			item.transform.localEulerAngles = Vector3.zero;
			item.transform.localScale = Vector3.one;
			// Cells are named from one, so the first cell is "1", while cell.Init gets the
			// zero-based index.
			item.name = (i + 1).ToString();
			var cell = item.GetComponent<SystemNoticeCell>();
			cell.Init(i,list[i]);
		}
		// Invoke finds the method by its name, so renaming OpenCallBack would silently stop the
		// callback.
		Invoke ("OpenCallBack",3f);
		// 加入白名单
		InputFilter.Whitelist(m_closeBtn.collider);
	}
	// Use this for initialization
	void Start () {
		Invoke ("SetUIAnchor", 0.5f);
	}
	private void OnClose(GameObject go){
		WinMgr.GetInstance ().HideSystemNoticeWin ();
	}
	private void SetUIAnchor(){
		m_grid.GetComponent<UIAnchor> ().runOnlyOnce = true;
		m_grid.GetComponent<UIAnchor> ().enabled = true;
	}
	private void OpenCallBack(){
		if (m_callBack != null) {
			m_callBack ();
		}
	}
	private void DestoryItems(){
		if (m_grid.transform.childCount == 0) {
			return;
		}
		for (int i = 0; i < m_grid.transform.childCount; i++) {
			Destroy(m_grid.transform.GetChild(i).gameObject);
		}
	}
	/// <summary>
	/// With isShow true, every cell is active and the grid repositions. With false, only the cell
	/// at index stays active; it is moved to the local origin, the scroll view is reset and the
	/// anchor keeps running.
	/// </summary>
	public void RestGrid(bool isShow,int index){
		for (int i = 0; i < m_grid.transform.childCount; i++) {
			m_grid.transform.GetChild(i).gameObject.SetActive(isShow ? true : (index == i ? true : false));
		}
		if (isShow) {
			m_grid.enabled = true;
			m_grid.Reposition();
			m_grid.GetComponent<UIAnchor> ().enabled = true;
			m_grid.GetComponent<UIAnchor> ().runOnlyOnce = true;
		} else {
			m_grid.enabled = false;
			m_grid.transform.GetChild(index).localPosition = Vector3.zero;
			m_scrollview.GetComponent<UIPanel>().clipOffset = Vector2.zero;
			m_scrollview.transform.localPosition = Vector3.zero;
			m_grid.GetComponent<UIAnchor> ().enabled = true;
			m_grid.GetComponent<UIAnchor>().runOnlyOnce = false;
		}
		// Scrolling returns only when all cells are shown and there are more than three of them.
		SetScrollViewEnable (isShow && m_count > NUM_MAX);
	}
	private void SetScrollViewEnable(bool enable){
		m_scrollview.GetComponent<UIScrollView> ().enabled = enable;
	}
}
public class SystemNoticeMsg
{
	public string title;
	public string content;
	public int id;
	public string time;
	/// <summary>
	/// Expects the keys title, content, id and time; a missing key throws KeyNotFoundException, and
	/// id must convert to an int.
	/// </summary>
	public SystemNoticeMsg(Dictionary<string, object> _dictionary){
		title = _dictionary ["title"].ToString ();
		content = _dictionary ["content"].ToString ();
		id = Convert.ToInt32(_dictionary ["id"]);
		time = _dictionary ["time"].ToString ();
	}
}
