/*
 * Builds and runs the combat test army configuration window. Init reads the combattestarmyconfig
 * XML: per-age caps, a global level-to-age table, and the troop, mercenary, spell and general
 * entries. It clones a hidden template into each grid and initializes one slot controller per
 * entry, and generals go into a selection window whose choice is shown by generalSlot. Show binds
 * the window to an age and a CombatTestSlotController. The Set button writes the slot values into
 * that controller's lists, and the load button reads them back. The global level buttons shift
 * matching slots, and UpdateUI refreshes the labels, the cap line and every slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatTestArmyConfigWinController : MonoBehaviour 
{
	public GameObject armyGrid;
	public GameObject armySlot;
	
	public GameObject mercGrid;
	public GameObject mercSlot;
	
	public GameObject spellGrid;
	public GameObject spellSlot;
	
	/// <summary>
	/// Picks the cap row and the title. Show sets it, and the global buttons move it only up to 9
	/// and down to 2, separately from m_level.
	/// </summary>
	private int m_age;
	/// <summary>
	/// Holds every troop, mercenary and spell slot plus generalSlot; Set, Clear, load, the cap sums
	/// and the global level steps all iterate it.
	/// </summary>
	private List<CombatTestArmyConfigSlotController> m_slotControllers;
	
	private CombatTestSlotController m_ctsc;
	
	public struct CapInfo
	{
		public int age;
		public int troops;
		public int mercs;
		public int spells;
		
		public CapInfo(int age, int troops, int mercs, int spells)
		{
			this.age = age;
			this.troops = troops;
			this.mercs = mercs;
			this.spells = spells;
		}
	}
	
	public UILabel titleLabel;
	public UILabel capLabel;
	
	public GameObject globalIncreaseLevelButton;
	public GameObject globalDecreaseLevelButton;
	
	public UILabel globalLevelLabel;
	
	public GameObject nationButton;
	public UILabel nationLabel;
	
	public GameObject loadPredefinedArmyButton;
	
	public GameObject closeButton;
	public GameObject setButton;
	public GameObject clearButton;
	
	public GameObject selectGeneralButton;
	public GameObject selectGeneralWin;
	public GameObject selectGeneralGrid;
	public GameObject selectGeneralSlot;
	
	public CombatTestArmyConfigSlotController generalSlot;
	
	/// <summary>
	/// Indexed by m_age in UpdateCapLabel, so each age the window can reach needs a cap entry.
	/// </summary>
	Dictionary<int, CapInfo> m_capInfo;
	
	/// <summary>
	/// Maps a global level to an age; m_level is its key and is kept between 1 and the entry count.
	/// </summary>
	Dictionary<int, int> m_levelInfo;
	int m_level;
	
	TagEnum m_nation;
	List<TagEnum> m_nationKeys;
	
	public void Init(BXmlNode xmlConfig)
	{
		WinMgr.ModalInitHelper(gameObject, closeButton);
		
		// Initialize cap info.
		m_capInfo = new Dictionary<int, CapInfo>();
		foreach(BXmlNode node in xmlConfig.FindChild("combattestarmyconfig").FindChild("capInfo").FindChildren("cap"))
		{
			// These use int.Parse, so a non-numeric value throws and stops Init partway through.
			int age = int.Parse(Util.XmlString(node, "age", string.Empty));
			int troops = int.Parse(Util.XmlString(node, "troops", string.Empty));
			int mercs = int.Parse(Util.XmlString(node, "mercs", string.Empty));
			int spells = int.Parse(Util.XmlString(node, "spells", string.Empty));
			
			m_capInfo[age] = new CapInfo(age, troops, mercs, spells);
		}
		
		// Initialize level info.
		m_levelInfo = new Dictionary<int, int>();
		m_level = 1;
		foreach(BXmlNode node in xmlConfig.FindChild("combattestarmyconfig").FindChild("levelInfo").FindChildren("config"))
		{
			int level = int.Parse(Util.XmlString(node, "level", string.Empty));
			int age = int.Parse(Util.XmlString(node, "age", string.Empty));
			
			m_levelInfo[level] = age;
		}
		// Requires a level 1 entry, since m_level starts at 1.
		globalLevelLabel.text = Age.GetAgeName(m_levelInfo[m_level]);
		
		// Set up troops.
		Util.Parent(armySlot, gameObject);
		// The template is moved under the window and hidden so it serves only as the prototype for
		// NGUITools.AddChild; each clone is activated explicitly.
		armySlot.SetActive(false);
		
		m_slotControllers = new List<CombatTestArmyConfigSlotController>();
		foreach(BXmlNode node in xmlConfig.FindChild("combattestarmyconfig").FindChildren("troop"))
		{
			GameObject slot = NGUITools.AddChild(armyGrid, armySlot);
			NGUITools.SetActive(slot, true);
			
			CombatTestArmyConfigSlotController slotController = slot.GetComponent<CombatTestArmyConfigSlotController>();
			
			TagEnum troop = Tag.GetTagFromString(Util.XmlString(node, "name", string.Empty));
			slotController.name = Util.XmlString(node, "name", string.Empty);
			// The slot finishes initializing later in its coroutine, yet it is already added to
			// m_slotControllers.
			slotController.Init(TagEnum.troop, troop, node.FindChildren("config"));
			
			m_slotControllers.Add(slotController);
		}
		
		// Tells the UIGrid to lay out the newly added children.
		armyGrid.GetComponent<UIGrid>().repositionNow = true;
		
		// Set up mercs.
		Util.Parent(mercSlot, gameObject);
		mercSlot.SetActive(false);
		
		foreach(BXmlNode node in xmlConfig.FindChild("combattestarmyconfig").FindChildren("mercenary"))
		{
			GameObject slot = NGUITools.AddChild(mercGrid, mercSlot);
			NGUITools.SetActive(slot, true);
			
			CombatTestArmyConfigSlotController slotController = slot.GetComponent<CombatTestArmyConfigSlotController>();
			
			TagEnum troop = Tag.GetTagFromString(Util.XmlString(node, "name", string.Empty));
			slotController.name = Util.XmlString(node, "name", string.Empty);
			slotController.Init(TagEnum.mercenary, troop, node.FindChildren("config"));
			
			m_slotControllers.Add(slotController);
		}
		
		mercGrid.GetComponent<UIGrid>().repositionNow = true;
		
		// Set up spells.
		Util.Parent(spellSlot, gameObject);
		spellSlot.SetActive(false);
		
		foreach(BXmlNode node in xmlConfig.FindChild("combattestarmyconfig").FindChildren("spell"))
		{
			GameObject slot = NGUITools.AddChild(spellGrid, spellSlot);
			NGUITools.SetActive(slot, true);
			
			CombatTestArmyConfigSlotController slotController = slot.GetComponent<CombatTestArmyConfigSlotController>();
			
			TagEnum spell = Tag.GetTagFromString(Util.XmlString(node, "name", string.Empty));
			slotController.name = Util.XmlString(node, "name", string.Empty);
			slotController.Init(TagEnum.spell, spell, node.FindChildren("config"));
			
			m_slotControllers.Add(slotController);
		}
		
		spellGrid.GetComponent<UIGrid>().repositionNow = true;
		
		// Set up general selection window.
		Util.Parent(selectGeneralSlot, gameObject);
		selectGeneralSlot.SetActive(false);
		
		// A "none" entry goes first in the general list, with an empty config, so having no
		// general can be selected.
		GameObject noneSlot = NGUITools.AddChild(selectGeneralGrid, selectGeneralSlot);
		NGUITools.SetActive(noneSlot, true);
		CombatTestArmyConfigSelectGeneralSlotController noneSlotController = noneSlot.GetComponent<CombatTestArmyConfigSelectGeneralSlotController>();
		TagEnum noneGeneral = TagEnum.none;
		noneSlotController.name = "none";
		noneSlotController.Init(noneGeneral, BXmlNodeIterator.NullIterator);
		
		foreach(BXmlNode node in xmlConfig.FindChild("combattestarmyconfig").FindChildren("general"))
		{
			GameObject slot = NGUITools.AddChild(selectGeneralGrid, selectGeneralSlot);
			NGUITools.SetActive(slot, true);
			
			CombatTestArmyConfigSelectGeneralSlotController slotController = slot.GetComponent<CombatTestArmyConfigSelectGeneralSlotController>();
			
			TagEnum general = Tag.GetTagFromString(Util.XmlString(node, "name", string.Empty));
			slotController.name = Util.XmlString(node, "name", string.Empty);
			slotController.Init(general, node.FindChildren("config"));
		}
		
		selectGeneralGrid.GetComponent<UIGrid>().repositionNow = true;
		
		// Set up general slot.
		generalSlot.Init(TagEnum.general, TagEnum.none, BXmlNodeIterator.NullIterator);
		m_slotControllers.Add(generalSlot);
		
		// Register input handlers.
		InputHandler setIH = (InputHandler)setButton.AddComponent("InputHandler");
		setIH.OnClickEventCallback += delegate
		{
			// Set replaces the target's lists outright. They are cleared, then only slots with a
			// positive quantity, or a chosen general counted as 1, are written. Troops, generals
			// and mercenaries share troopValueList, and a mercenary is keyed by its per-level tag
			// at level 1, so entries with the same key overwrite each other in list order.
			m_ctsc.troopValueList.Clear();
			m_ctsc.troopLevelList.Clear();
			
			m_ctsc.spellList.Clear();
			m_ctsc.spellLevelList.Clear();
			
			foreach(CombatTestArmyConfigSlotController cs in m_slotControllers)
			{
				if(cs.m_type == TagEnum.troop)
				{
					if(cs.m_quantity > 0)
					{
						m_ctsc.troopValueList[cs.m_key] = cs.m_quantity;
						m_ctsc.troopLevelList[cs.m_key] = cs.m_level;
					}
				}
				
				if(cs.m_type == TagEnum.general)
				{
					if(cs.m_key != TagEnum.none)
					{
						m_ctsc.troopValueList[cs.m_key] = 1;
						m_ctsc.troopLevelList[cs.m_key] = cs.m_level;
					}
				}
				
				if(cs.m_type == TagEnum.mercenary)
				{
					if(cs.m_quantity > 0)
					{
						m_ctsc.troopValueList[cs.GetMercenaryKey()] = cs.m_quantity;
						m_ctsc.troopLevelList[cs.GetMercenaryKey()] = 1;
					}
				}
				
				if(cs.m_type == TagEnum.spell)
				{
					if(cs.m_quantity > 0) 
					{
						m_ctsc.spellList[cs.m_key] = cs.m_quantity;
						m_ctsc.spellLevelList[cs.m_key] = cs.m_level;
					}
				}
			}
			
			// Hides this window, then refreshes the combat test window so it shows the new army.
			WinMgr.GetInstance().HideCombatTestArmyConfigWin();
			WinMgr.GetInstance().combatTestWin.UpdateUI();
		};
		
		InputHandler clearIH = (InputHandler)clearButton.AddComponent("InputHandler");
		clearIH.OnClickEventCallback += delegate
		{
			foreach(CombatTestArmyConfigSlotController cs in m_slotControllers)
			{
				cs.Clear();
			}
			
			UpdateUI();
		};
		
		InputHandler selectGeneralIH = (InputHandler)selectGeneralButton.AddComponent("InputHandler");
		selectGeneralIH.OnClickEventCallback += delegate
		{
			selectGeneralWin.SetActive(true);
		};
		
		InputHandler increaseLevelButtonIH = (InputHandler)globalIncreaseLevelButton.AddComponent("InputHandler");
		increaseLevelButtonIH.OnClickEventCallback += delegate
		{
			if(m_level < m_levelInfo.Count)
			{
				m_level++;
			}
			
			if(m_age < 9)
			{
				m_age++;
			}
			
			// A slot whose next level maps to the new global age steps up one level. Example: a
			// troop at level 2 whose level 3 is age 5 moves to 3 when the global level reaches an
			// entry for age 5; slots at other levels stay put.
			foreach(CombatTestArmyConfigSlotController qiucs in m_slotControllers)
			{
				if(qiucs.GetNextLevelAge() == m_levelInfo[m_level])
				{
					qiucs.m_level++;
				}
			}
			
			UpdateUI();
		};
		
		InputHandler decreaseLevelButtonIH = (InputHandler)globalDecreaseLevelButton.AddComponent("InputHandler");
		decreaseLevelButtonIH.OnClickEventCallback += delegate
		{
			if(m_level > 1)
			{
				m_level--;
			}
			
			if(m_age > 2)
			{
				m_age--;
			}
			
			// Mirror of the increase: a slot whose previous level matches the new global age steps
			// down one.
			foreach(CombatTestArmyConfigSlotController qiucs in m_slotControllers)
			{
				if(qiucs.GetPreviousLevelAge() == m_levelInfo[m_level])
				{
					qiucs.m_level--;
				}
			}
			UpdateUI();
		};
		
		nationButton.AddComponent<InputHandler>().OnClickEventCallback += delegate
		{
			// Cycles to the next nation, wrapping to index 0 at the end or when the current nation
			// is not in the list. Example: keys A, B, C with current C gives A. The choice is then
			// applied through Main's pm.
			int newNationIndex = 0;
			if(m_nationKeys.Contains(m_nation) && 
			   m_nationKeys.IndexOf(m_nation) != m_nationKeys.Count - 1)
			{
				newNationIndex = m_nationKeys.IndexOf(m_nation) + 1;
			}
			
			m_nation = m_nationKeys[newNationIndex];
			
			Main.GetInstance().pm.SetNation(m_nation, true);
			
			UpdateUI();
		};
		
		loadPredefinedArmyButton.AddComponent<InputHandler>().OnClickEventCallback += delegate
		{
			LoadPredefinedArmy();
			UpdateUI();
		};
		
		// Stays empty until Show fills it, so the nation button depends on Show having run.
		m_nationKeys = new List<TagEnum>();
	}
	
	/// <summary>
	/// Resets every slot, then copies values back from the target. Troops and spells are matched by
	/// key. A mercenary takes the first level found during enumeration whose tag is in
	/// troopValueList, using that level and count. The general slot has only its level and quantity
	/// reset, and its key is not read back.
	/// </summary>
	private void LoadPredefinedArmy()
	{
		foreach(CombatTestArmyConfigSlotController cs in m_slotControllers)
		{
			cs.Clear();
		}
		
		foreach(CombatTestArmyConfigSlotController cs in m_slotControllers)
		{
			TagEnum key = cs.m_key;
			if(cs.m_type == TagEnum.troop && m_ctsc.troopValueList.ContainsKey(key))
			{
				cs.m_quantity = m_ctsc.troopValueList[key];
				cs.m_level = m_ctsc.troopLevelList[key];
			}
			
			if(cs.m_type == TagEnum.mercenary)
			{
				foreach(int level in cs.GetLevelInfo().Keys)
				{
					KeyValuePair<int, TagEnum> levelInfo = cs.GetLevelInfo()[level];
					if(m_ctsc.troopValueList.ContainsKey(levelInfo.Value))
					{
						cs.m_quantity = m_ctsc.troopValueList[levelInfo.Value];
						cs.m_level = level;
						break;
					}
				}
			}
			
			if(cs.m_type == TagEnum.spell && m_ctsc.spellList.ContainsKey(key))
			{
				cs.m_quantity = m_ctsc.spellList[key];
				cs.m_level = m_ctsc.spellLevelList[key];
			}
		}
	}
	
	/// <summary>
	/// Must run before Set or load, since those use m_ctsc; the nation starts from Main's pm.
	/// </summary>
	public void Show(int age, CombatTestSlotController ctsc)
	{
		m_age = age;
		m_ctsc = ctsc;
		
		m_nation = Main.GetInstance().pm.GetNation();
		m_nationKeys.Clear();
		m_nationKeys.AddRange(Util.GetNationKeys());
		
		UpdateUI();
		WinMgr.GetInstance().SetActiveAnimated(gameObject, true);
	}
	
	/// <summary>
	/// Troops count quantity times queue cost at the slot's level, mercenaries count quantity times
	/// mercenary cost at level 1, and spells count quantity only. Example: 10 troops with queue
	/// cost 2 add 20. Needs m_capInfo to hold m_age.
	/// </summary>
	public void UpdateCapLabel()
	{
		int troopCap = 0;
		int mercCap = 0;
		int spellCap = 0;
		
		foreach(CombatTestArmyConfigSlotController slot in m_slotControllers)
		{
			if(slot.m_type == TagEnum.troop)
			{
				troopCap += (slot.m_quantity * TroopConfig.GetQueueCost(slot.m_key, slot.m_level));
			}
			
			if(slot.m_type == TagEnum.mercenary)
			{
				mercCap += (slot.m_quantity * TroopConfig.GetMercenaryCost(slot.GetMercenaryKey(), 1));
			}
			
			if(slot.m_type == TagEnum.spell)
			{
				spellCap += slot.m_quantity;
			}
		}
		
		capLabel.text = "Recommended Caps: Army " + troopCap + "/" + m_capInfo[m_age].troops + "   Mercs " + mercCap + "/" + m_capInfo[m_age].mercs + "   Spells " + spellCap + "/" + m_capInfo[m_age].spells;
	}
	
	void UpdateUI()
	{
		titleLabel.text = Age.GetAgeName(m_age);
		// This indexes the level table with m_level, as Init does for the same label.
		globalLevelLabel.text = Age.GetAgeName(m_levelInfo[m_level]);
		
		// m_nation comes from Show or the nation button.
		nationLabel.text = NationConfig.Get(m_nation).GetDisplayName();
		
		UpdateCapLabel();
		
		// Each slot's UpdateUI calls UpdateCapLabel again, so the cap line is recomputed once per
		// slot.
		foreach(CombatTestArmyConfigSlotController slot in m_slotControllers)
		{
			slot.UpdateUI();
		}
	}
}
