using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One slot in the current-army grid, showing either a single troop type, the combined mercenary
/// army, the donated troops or a spell. A slot is in use only while its name is non-null.
/// </summary>
public class DisplayTroopsSlotController : MonoBehaviour 
{
	public UISprite m_frontSprite;		// the picture of the troop
	public UILabel m_titleLabel;		// not in use
	public UILabel m_countLabel;		// the amount of the troop you have
	public UISprite m_textBackSprite;	// the small background image that contains the amount of the troop you have
	public GameObject panelButton;
	public GameObject infoRemoveBubble;
	public GameObject infoButton;
	public GameObject removeButton;
	
	string m_name; //Tag
	string m_spellSpriteName;
	TagEnum m_type;
	int m_count;
	int m_storedAlive;
	ButtonRepeater m_removeRepeater;
	DisplayTroopsWinController dtwc;
	public bool click = false;
	
	public bool IsDonatedTroops {// Is this slot for escorts (custom troops)
		get;
		set;
	}
	
	public bool IsMercenaryArmy {// Is this slot for mercenaries
		get;
		set;
	}
	
	public bool IsSpell {
		get;
		set;
	}

	public int GetCount()
	{
		return m_count;
	}
	
	public bool GetIsEnabled()// Determines if this slot is in use
	{
		return m_name != null;
	}
	
	public string GetName()// Gets the name of the slot
	{
		return m_name;
	}

	public TagEnum GetTagType()// Gets the type of the troop/mercenary/escort/spell
	{
		return m_type;
	}
	
	/// <summary>
	/// Clears the slot and wires its buttons, so it must run before any Set or Update call. The
	/// bubble handlers are hooked up only when the prefab has an info/remove bubble.
	/// </summary>
	public void Init()
	{
		if (m_frontSprite == null || m_titleLabel == null || m_countLabel == null )
		{
			Debug.LogError("The code is looking for a UIElement that it can't find.");
		}
		
		m_name = null;
		m_spellSpriteName = null;
		m_type = TagEnum.NULL;
		m_count = 0;
		
		// Spells, the mercenary army and donated troops open their own info windows. Generals open
		// the info window with hero level, stage and equipment, and other troops toggle the
		// bubble.
		UIEventListener.Get(this.panelButton).onClick = delegate(GameObject go)// What happens when you a slot of a child troops
		{
			if( m_type == TagEnum.NULL )
			{
				return;
			}
			else if ( m_type == TagEnum.spell )
			{
				TagEnum baseSpellType = Tag.GetTagFromString(m_name);
				// Spells whose name contains "summon" open the army marker window, not the spell
				// info window.
				if (m_name.Contains("summon")){
					WinMgr.GetInstance().ShowArmyMarkerInfoWin(baseSpellType);
				} else {
					int spellLevel = SpellMgr.instance.GetSpellLevel(baseSpellType);
					WinMgr.GetInstance().ShowSpellInfoWin(baseSpellType, spellLevel);
				}
				return;
			}
			else if ( m_type == TagEnum.mercenary_army )
			{
				 
				WinMgr.GetInstance().ShowArmyMarkerInfoWin(m_type);
				return;
			}
			else if ( m_type == TagEnum.donated_troops )
			{
				 
				WinMgr.GetInstance().ShowArmyMarkerInfoWin(m_type);
				return;
			}
			else if (infoRemoveBubble == null)
			{
				WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_type), 0, TagEnum.NULL, false,0,null);
			}
			else if(TroopConfig.GetType(m_type) == TagEnum.general){
				
				List<Equipment> elist = null;
				int stage = 0;
				Main.GetInstance().pm.GetHero().GetStageAndEquipment(m_type, ref stage, ref elist);
				// Reads GetHerosDic()[m_type] directly, so every general shown in a slot must have
				// an entry in the hero dictionary.
				WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_type), Main.GetInstance().pm.GetHero().GetHerosDic()[m_type].Level, TagEnum.NULL, false, Main.GetInstance().pm.GetHero().GetHerosDic()[m_type].Stage, elist);
			}
			else
			{
				infoRemoveBubble.SetActive(!infoRemoveBubble.activeSelf);
			}
		};


		if (infoRemoveBubble != null)
		{
			// Cached here because TryToRemoveTroop calls back into the window to keep the remove
			// panel open.
			dtwc = WinMgr.GetInstance().trainTroopsWin.displayTroopsWin.GetComponent<DisplayTroopsWinController>();
			
			UIEventListener.Get(infoButton).onClick = delegate(GameObject go)// Displays the troop info
			{
				WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_type), 0, TagEnum.NULL, false,0,null);
			};
			
			m_removeRepeater = removeButton.GetComponent<ButtonRepeater>();
			UIEventListener.Get(removeButton).onClick = delegate(GameObject go)// Remove the separate troops from your slots
			{
				// While the hold repeater is active, Update is already removing troops, so a click
				// would remove one extra.
				if(!m_removeRepeater.IsActive())
					TryToRemoveTroop();
			};
		}
	}
	
	void OnClick()
	{
		UpdateUI();
	}
	
	void OnDisable()
	{
		if(infoRemoveBubble != null)
			infoRemoveBubble.SetActive(false);
	}
	
	/// <summary>
	/// Every child is switched off before being set to the enabled state, so each one is toggled
	/// even when that state did not change.
	/// </summary>
	public void RepositionRefresh()
	{
		//Display only if the base is enabled
		
		this.m_frontSprite.gameObject.SetActive(false);
		this.m_countLabel.gameObject.SetActive(false);
		this.m_textBackSprite.gameObject.SetActive(false);

		bool enabled = GetIsEnabled();
		this.m_frontSprite.gameObject.SetActive(enabled);
		this.m_countLabel.gameObject.SetActive(enabled);
		this.m_textBackSprite.gameObject.SetActive(enabled);
		
		WinMgr.MakePixelPerfectTimesPercent(m_frontSprite,1.2f);
	}
	
	public void SetCount(int count)
	{
		m_count = count;
	}
	
	/// <summary>
	/// Works only for spell slots. The sprite name depends on the current spell level, so it has to
	/// be set again after a level change.
	/// </summary>
	private void SetSpellSpriteName(string inName)
	{
		if(inName != null && IsSpell)
		{
			TagEnum spellType = Tag.GetTagFromString(inName);
			int level = SpellMgr.instance.GetSpellLevel(spellType);
			m_spellSpriteName = Util.GetSpellSpriteName(spellType, level);
			return;
		}
	}

	public void SetTagAndLabelName(string inName)
	{
	   m_name = inName;
	   SetSpellSpriteName(inName);
	}
			
	public void SetType(TagEnum type)
	{
		m_type = type;
	}
	
	/// <summary>
	/// Removes one unit of this type from the first troop camp that holds it, then marks the troop
	/// manager and battle prep as dirty so both rebuild.
	/// </summary>
	void TryToRemoveTroop()
	{
		var castles = Main.GetInstance().tagQuery.Get(TagEnum.troop_camp); 
		foreach ( var castle in castles)
		{
			if ( castle.HasTroop( m_type ) )
			{
				castle.RemoveTroop( m_type );
				Main.GetInstance().UpdateEntity( castle );
				Main.GetInstance().troopMgr.SetDirty();
				
				if ( WinMgr.GetInstance().IsBattlePrepWinActive() ) 
					WinMgr.GetInstance().battlePrep.isDirty = true;
				
				// With more than one unit left, the window reopens the bubble for this type on its
				// next rebuild. On the last unit it clears that state instead.
				if(m_count > 1)
				{
					dtwc.KeepRemovePanelOpen(m_type);//keeps the troop remove panel active after the last available slot for the selected troop is emptied
					
				}else{
					dtwc.KeepRemovePanelOpen(TagEnum.NULL);
					m_removeRepeater.Reset();// without this you might remove an extra unit, adds a small cost if the button is not being used
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Hold-to-remove: each time the repeater reports a tick, one more unit is removed.
	/// </summary>
	void Update()
	{
		if(RailsMgr.Instance.CanHoldRepeatClick() && m_removeRepeater != null && m_removeRepeater.IsClickReady())
		{
				m_removeRepeater.RegisterClick();
				TryToRemoveTroop();	
		}
	}

	public void UpdateCount()
	{
		m_countLabel.text = "[x]" + m_count.ToString();
	}

	public void UpdateSprite()
	{
		if(m_name != null)
		{
			if(click)
				Debug.LogError("rUN");
			// Donated troops take the alliance crest and the mercenary army a fixed sprite. Troops
			// use the sprite for their current level.
			if (IsDonatedTroops)// Different cases for Donated troops
			{
				m_frontSprite.SetUISpriteNameUsingXmlId(Main.GetInstance().pm.GetAllianceCrestSprite());
				
				WinMgr.MakePixelPerfectTimesPercent(m_frontSprite,1.2f);
				
				return;
			}
			else if(IsMercenaryArmy)// Different cases for Mercenary army
			{
				m_frontSprite.SetUISpriteNameUsingXmlId("mercenary_army");
				
				WinMgr.MakePixelPerfectTimesPercent(m_frontSprite,1.2f);
				return;
			}
			else if (IsSpell)// Different cases for Spells
			{
					m_frontSprite.SetUISpriteNameUsingXmlId(m_spellSpriteName);
					
					WinMgr.MakePixelPerfectTimesPercent(m_frontSprite,1.2f);
			}
			else
			{
				int level = Main.GetInstance().pm.GetTroopLevel(Tag.GetTagFromString(m_name));
				string name = Util.GetUnitSpriteName(m_type, level);
				m_frontSprite.SetUISpriteNameUsingXmlId(name);
				
				WinMgr.MakePixelPerfectTimesPercent(m_frontSprite,1.2f);
			}
		}
	}
	
	public void UpdateUI()
	{
		//Display only if the base is enabled
		
		bool enabled = GetIsEnabled();
		this.m_frontSprite.gameObject.SetActive(enabled);
		this.m_titleLabel.gameObject.SetActive(false);
		this.m_countLabel.gameObject.SetActive(enabled);
		this.m_textBackSprite.gameObject.SetActive(enabled);
		
		if(infoRemoveBubble != null)
		{
			if(!enabled)
				infoRemoveBubble.SetActive(false);
		}
		
		// A count of zero greys out the icon at half brightness.
		bool onSelect = m_count > 0;
		m_frontSprite.color = ((!onSelect) ? new Color(0.5f, 0.5f, 0.5f, 1.0f) : new Color(1.0f, 1.0f, 1.0f, 1.0f) );
		m_titleLabel.text = m_name;
		UpdateCount();
		UpdateSprite();
	}
}
