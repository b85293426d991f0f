/*
 * One account row in a dropdown list. Hovering toggles its white highlight, and clicking passes
 * the row's string to LoginByEmail to fill the input. Disabling hides the highlight so it doesn't
 * stay on when shown again.
 */
using UnityEngine;
using System;
public class UIEmailItem : MonoBehaviour {

	public UILabel m_account;
	public GameObject m_whiteBG,m_box;
	private string m_str;
	public Action<Vector3> ChangeEvents;
	private Action<string> m_callBack;
	void Awake()
	{
		UIEventListener listener = UIEventListener.Get(m_box.gameObject);
		listener.onHover = OnItemHover;
		listener.onClick = OnItemClick;
		listener.onSelect = OnItemSelect;
		InputFilter.Whitelist (m_box.collider);
	}

	void OnItemSelect(GameObject go, bool state)
	{

	}
	void OnItemHover(GameObject go, bool state)
	{
		m_whiteBG.gameObject.SetActive (state);
	}
	void OnItemClick(GameObject go)
	{
		LoginByEmail.GetInstance ().ChangeInputPopValue (m_str);
	}
	/// <summary>
	/// Stores the string for OnItemClick and displays it on the label.
	/// </summary>
	public void Init(string s)
	{
		m_str = s;
		m_account.text = s;
	}
	void OnDisable()
	{
		m_whiteBG.gameObject.SetActive (false);
	}
}
