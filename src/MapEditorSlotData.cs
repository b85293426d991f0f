/*
 * Lets the player rename one map-editor slot by turning its title label into an editable NGUI text
 * input, and stores the name in PlayerPrefs under "MapWorldName" or "MapHomeName" plus the slot
 * index. Init must run first. It loads the saved name, fills in default titles for both keys, and
 * attaches the input. Each edit is saved to the key of whichever tab the controller is showing.
 * UpdateName reloads the label and UpdateHighLight recolours the title.
 */
using UnityEngine;
using XLua;

public class MapEditorSlotData : MonoBehaviour
{
	/// <summary>
	/// Slot index appended to each PlayerPrefs key, so index 3 reads and writes "MapWorldName3" and
	/// "MapHomeName3".
	/// </summary>
	public int m_idx;

	public UIInput uiinput;

	private UILabel uiLabel;

	private bool m_isWorld;

	private MapEditorWinController mapEditorWinController;

	public void Init(MapEditorWinController parent, int idx, UILabel uilabel, bool isWorld)
	{
		this.mapEditorWinController = parent;
		// The label is replaced only if a name is already saved. This runs before the seeding
		// below, so on first use the label keeps its current text.
		if (isWorld)
		{
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString("MapWorldName" + idx)))
			{
				uilabel.text = this.GetEncodeName(PlayerPrefs.GetString("MapWorldName" + idx));
			}
		}
		else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("MapHomeName" + idx)))
		{
			uilabel.text = this.GetEncodeName(PlayerPrefs.GetString("MapHomeName" + idx));
		}
		// Both keys are seeded from the controller's titles whatever isWorld is, so switching tabs
		// later still finds a stored name.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("MapWorldName" + idx)))
		{
			PlayerPrefs.SetString("MapWorldName" + idx, this.EncodeName(parent.GetWarBaseTitle(idx)));
		}
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("MapHomeName" + idx)))
		{
			PlayerPrefs.SetString("MapHomeName" + idx, this.EncodeName(parent.GetTownTitle(idx)));
		}
		this.m_isWorld = isWorld;
		this.m_idx = idx;
		this.uiLabel = uilabel;
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		// The collider makes the label clickable for the input: a 500 by 100 box, centred 30 units
		// below the label.
		BoxCollider boxCollider = uilabel.gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(500f, 100f, 2f);
		boxCollider.center = new Vector3(0f, -30f, 0f);
		this.uiinput = uilabel.gameObject.AddComponent<UIInput>();
		this.uiinput.label = uilabel;
		this.uiinput.value = string.Empty;
		this.uiinput.characterLimit = 10;
		this.uiinput.activeTextColor = uilabel.color;
		this.uiinput.caretColor = Color.black;
		// Setting the value to the label text makes editing start from the name shown.
		this.uiinput.value = uilabel.text;
		// onChange is raised on each edit, so the name is saved on every keystroke rather than on
		// submit.
		EventDelegate.Add(this.uiinput.onChange, new EventDelegate.Callback(this.SaveNameByTabType));
	}

	public void UpdateName(int idx, UILabel uilabel, bool isWorld)
	{
		if (isWorld)
		{
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString("MapWorldName" + idx)))
			{
				uilabel.text = this.GetEncodeName(PlayerPrefs.GetString("MapWorldName" + idx));
			}
		}
		else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("MapHomeName" + idx)))
		{
			uilabel.text = this.GetEncodeName(PlayerPrefs.GetString("MapHomeName" + idx));
		}
	}

	public void UpdateHighLight(int m_activeSlotIndex, int m_selectedSlotIndex, GameObject highlight, GameObject m_Avtive, UILabel titleLabel, bool m_InvalidBuildingSpritesboolActive, bool isWorld)
	{
		// The active marker is hidden first and shown again only for the active slot when the
		// invalid flag is false. The highlight is switched on here but never off.
		m_Avtive.SetActive(false);
		if (isWorld)
		{
			if (m_selectedSlotIndex == this.m_idx)
			{
				highlight.SetActive(true);
				titleLabel.color = this.mapEditorWinController.titleSelectColor;
			}
			else
			{
				titleLabel.color = this.mapEditorWinController.titleUnselectColor;
			}
			if (this.m_idx == m_activeSlotIndex && !m_InvalidBuildingSpritesboolActive)
			{
				m_Avtive.SetActive(true);
			}
		}
		else
		{
			if (m_selectedSlotIndex == this.m_idx)
			{
				highlight.SetActive(true);
				titleLabel.color = this.mapEditorWinController.titleSelectColor;
			}
			else
			{
				titleLabel.color = this.mapEditorWinController.titleUnselectColor;
			}
			if (this.m_idx == m_activeSlotIndex && !m_InvalidBuildingSpritesboolActive)
			{
				m_Avtive.SetActive(true);
			}
		}
	}

	private void SaveNameByTabType()
	{
		string text = this.uiLabel.text;
		string value = this.EncodeName(text);
		// The key is chosen by the controller's current tab, not m_isWorld, so the same slot can
		// write either name.
		if (this.mapEditorWinController.m_isWorldWarTab)
		{
			PlayerPrefs.SetString("MapWorldName" + this.m_idx, value);
		}
		else
		{
			PlayerPrefs.SetString("MapHomeName" + this.m_idx, value);
		}
	}

	private void SaveHomeName()
	{
		if (!this.m_isWorld)
		{
			string text = this.uiLabel.text;
			string value = this.EncodeName(text);
			PlayerPrefs.SetString("MapHomeName" + this.m_idx, value);
		}
	}

	private void SaveWorldName()
	{
		if (this.m_isWorld)
		{
			string text = this.uiLabel.text;
			string value = this.EncodeName(text);
			PlayerPrefs.SetString("MapWorldName" + this.m_idx, value);
		}
	}

	/// <summary>
	/// Returns the name unchanged. Names pass through this on save and through GetEncodeName on
	/// load, so the two must stay inverse.
	/// </summary>
	private string EncodeName(string name)
	{
		return name;
	}

	public string GetEncodeName(string name)
	{
		return name;
	}
}
