/*
 * Drives one row of the combat test army editor: a unit kind (m_type), a key, a chosen level and a
 * quantity, each with plus and minus buttons. Init starts a coroutine on the Main instance. That
 * coroutine parses the per-level config into m_levelInfo and attaches the click handlers, while
 * Set repeats the parsing without touching the buttons. Once initialized, Update also polls
 * ButtonRepeater components so the quantity buttons repeat while held. Each change ends in
 * UpdateUI, which refreshes the labels and has the army config window recompute its cap totals.
 * That window reads and writes m_type, m_key, m_level and m_quantity directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatTestArmyConfigSlotController : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel quantityLabel;
	
	public GameObject increaseQuantityButton;
	public GameObject decreaseQuantityButton;
	
	public UILabel levelLabel;
	
	public GameObject increaseLevelButton;
	public GameObject decreaseLevelButton;
	
	public TagEnum m_type;
	public TagEnum m_key;
	
	public int m_level;
	public int m_quantity;
	
	/// <summary>
	/// Maps a level number to a pair of age and mercenary tag, taken from each config node's
	/// "level", "age" and "type" attributes. It is only replaced when the config iterator is valid;
	/// otherwise it keeps its previous value, which is null before any parse.
	/// </summary>
	private Dictionary<int, KeyValuePair<int, TagEnum>> m_levelInfo;
	
	private bool m_isInitialized;
	/// <summary>
	/// Set by Init and cleared only by CancelInitializing; the coroutine neither reads nor resets
	/// it.
	/// </summary>
	private bool m_isInitializing;
	
	private IEnumerator _Init(TagEnum type, TagEnum key, BXmlNodeIterator config)
	{
		// Waits one frame at a time until Main exposes miscMessagesMgr, so IsInitialized stays
		// false until the fields and buttons are set up.
		while(Main.GetInstance().miscMessagesMgr == null)
		{
			yield return 0;
		}

		m_type = type;
		m_key = key;
		m_level = 1;
		m_quantity = 0;
		
		if(config.IsValid)
		{
			m_levelInfo = new Dictionary<int, KeyValuePair<int, TagEnum>>();
			
			foreach(BXmlNode levelConfig in config)
			{
				int level = Util.XmlInt(levelConfig, "level", 0);
				int age = Util.XmlInt(levelConfig, "age", 0);
				// A node without a "type" attribute stores TagEnum.NULL as its mercenary key. A
				// repeated level value overwrites the earlier entry.
				TagEnum merc = (levelConfig.FindAttribute("type").IsValid ? Tag.GetTagFromString(Util.XmlString(levelConfig, "type", String.Empty)) : TagEnum.NULL);
				
				m_levelInfo[level] = new KeyValuePair<int, TagEnum>(age, merc);
			}
		}
		
		InputHandler increaseQuantityIH = (InputHandler)increaseQuantityButton.AddComponent("InputHandler");
		increaseQuantityIH.OnClickEventCallback += delegate
		{
			m_quantity++;
			UpdateUI();
		};
		
		InputHandler decreaseQuantityIH = (InputHandler)decreaseQuantityButton.AddComponent("InputHandler");
		decreaseQuantityIH.OnClickEventCallback += delegate
		{
			if(m_quantity > 0)
			{
				m_quantity--;
			}
			UpdateUI();
		};
		
		InputHandler increaseLevelIH = (InputHandler)increaseLevelButton.AddComponent("InputHandler");
		increaseLevelIH.OnClickEventCallback += delegate
		{
			if(m_key != TagEnum.none)
			{
				// The upper bound is the entry count, which assumes level keys run contiguously
				// from 1. With levels 1, 2 and 3, the plus button stops at 3.
				if(m_level < m_levelInfo.Count)
				{
					m_level++;
				}
				UpdateUI();
			}
		};
		
		InputHandler decreaseLevelIH = (InputHandler)decreaseLevelButton.AddComponent("InputHandler");
		decreaseLevelIH.OnClickEventCallback += delegate
		{
			if(m_key != TagEnum.none)
			{
				if(m_level > 1)
				{
					m_level--;
				}
				UpdateUI();
			}
		};

		m_isInitialized = true;
		yield return 0;
	}
	
	public void CancelInitializing()
	{
		m_isInitializing = false;
	}
	
	public void Clear()
	{
		m_level = 1;
		m_quantity = 0;
	}
	
	public Dictionary<int, KeyValuePair<int, TagEnum>> GetLevelInfo()
	{
		return m_levelInfo;
	}
	
	/// <summary>
	/// Returns the tag stored for the current level, which is TagEnum.NULL when that level's config
	/// had no type; m_level must be a key of m_levelInfo.
	/// </summary>
	public TagEnum GetMercenaryKey()
	{
		return m_levelInfo[m_level].Value;
	}
	
	/// <summary>
	/// Returns -1 when no general or unit key is set or no next level exists. Example: at level 2
	/// with level 3 mapped to age 5, it returns 5, which the window compares with its global age.
	/// </summary>
	public int GetNextLevelAge()
	{
		if(m_key != TagEnum.none && m_levelInfo.ContainsKey(m_level + 1))
		{
			return m_levelInfo[m_level + 1].Key;
		}
		else
		{
			return -1;
		}
	}
	
	public int GetPreviousLevelAge()
	{
		if(m_key != TagEnum.none && m_levelInfo.ContainsKey(m_level - 1))
		{
			return m_levelInfo[m_level - 1].Key;
		}
		else
		{
			return -1;
		}
	}
	
	/// <summary>
	/// Returns before the coroutine has run, so callers poll IsInitialized before relying on the
	/// slot's fields.
	/// </summary>
	public void Init(TagEnum type, TagEnum key, BXmlNodeIterator config)
	{
		m_isInitializing = true;
		
		Main.GetInstance().StartCoroutine(_Init(type, key, config));
	}
	
	public bool IsInitialized()
	{
		return m_isInitialized;
	}
	
	public bool IsInitializing()
	{
		return m_isInitializing;
	}
	
	/// <summary>
	/// Same reset and parse as _Init, but synchronous, with no handler wiring and no UI refresh.
	/// </summary>
	public void Set(TagEnum type, TagEnum key, BXmlNodeIterator config)
	{
		m_type = type;
		m_key = key;
		m_level = 1;
		m_quantity = 0;
		
		if(config.IsValid)
		{
			m_levelInfo = new Dictionary<int, KeyValuePair<int, TagEnum>>();
			
			foreach(BXmlNode levelConfig in config)
			{
				int level = Util.XmlInt(levelConfig, "level", 0);
				int age = Util.XmlInt(levelConfig, "age", 0);
				TagEnum merc = (levelConfig.FindAttribute("type").IsValid ? Tag.GetTagFromString(Util.XmlString(levelConfig, "type", String.Empty)) : TagEnum.NULL);
				
				m_levelInfo[level] = new KeyValuePair<int, TagEnum>(age, merc);
			}
		}
	}
	
	/// <summary>
	/// Repeating changes on top of the click handlers: a ready repeater records the click, then
	/// m_quantity changes, and decreases are clamped at zero.
	/// </summary>
	private void Update()
	{
		if(m_isInitialized)
		{
			ButtonRepeater increaseQuantityButtonCS = increaseQuantityButton.GetComponent<ButtonRepeater>();
		
			if(increaseQuantityButtonCS.IsClickReady())
			{
				increaseQuantityButtonCS.RegisterClick();
				m_quantity++;
				UpdateUI();
			}
		
			ButtonRepeater decreaseQuantityButtonCS = decreaseQuantityButton.GetComponent<ButtonRepeater>();
		
			if(decreaseQuantityButtonCS.IsPressed() && decreaseQuantityButtonCS.IsClickReady())
			{
				decreaseQuantityButtonCS.RegisterClick();
				if(m_quantity > 0)
				{
					m_quantity--;
				}
				UpdateUI();
			}
		}
	}
	
	public void UpdateUI()
	{
		// A type outside these four cases updates no slot labels but still refreshes the window's
		// cap label.
		switch(m_type)
		{
			case TagEnum.troop:
			{
				string troopName = TroopConfig.GetDisplayName(m_key, m_level);
				titleLabel.text = troopName;
				
				quantityLabel.text = m_quantity.ToString();
				
				KeyValuePair<int, TagEnum> levelInfo = m_levelInfo[m_level];
				levelLabel.text = Age.GetAgeName(levelInfo.Key);
				break;
			}
			
			case TagEnum.general:
			{
				// With no general chosen, only the title changes and the level label keeps its
				// earlier text.
				if(m_key != TagEnum.none)
				{
					string generalName = TroopConfig.GetDisplayName(m_key, m_level);
					titleLabel.text = generalName;
					levelLabel.text = "Level: " + m_level.ToString();
				}
				else
				{
					titleLabel.text = "None";
				}
				break;
			}
			
			case TagEnum.mercenary:
			{
				// Shows the tag stored for the current level, always at display level 1; the level
				// itself is shown as that entry's age.
				string troopName = TroopConfig.GetDisplayName(GetMercenaryKey(), 1);
				titleLabel.text = troopName;
				
				quantityLabel.text = m_quantity.ToString();
				
				KeyValuePair<int, TagEnum> levelInfo = m_levelInfo[m_level];
				levelLabel.text = Age.GetAgeName(levelInfo.Key);
				break;
			}
				
			case TagEnum.spell:
			{
				titleLabel.text = SpellConfig.Get(m_key).GetDisplayName() + " (Level " + m_level + ")";
				
				quantityLabel.text = m_quantity.ToString();
				
				KeyValuePair<int, TagEnum> levelInfo = m_levelInfo[m_level];
				levelLabel.text = Age.GetAgeName(levelInfo.Key);
				break;
			}
		}
		
		WinMgr.GetInstance().combatTestArmyConfigWin.UpdateCapLabel();
	}
}
