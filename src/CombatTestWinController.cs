/*
 * Runs the combat test window: Init builds one slot per map node from the config, selects the
 * first and wires the attack and army buttons. Selecting a slot refreshes the map name and a list
 * of troop and spell rows built by GetTroopDisplayNames and GetSpellDisplayNames. The attack
 * button turns the slot's spells, troops and a map into a started test attack, taking the map from
 * the override label unless that reads none. m_isInitialized gates UpdateUI, while
 * m_isInitializing is set by Init and cleared only by CancelInitializing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatTestWinController : MonoBehaviour
{
	public GameObject ctGrid;
	public GameObject ctSlot;
	public UILabel mapNameLabel;
    public UILabel overridemapNameLabel;
    public KeyValuePairListController armyListController;
	public GameObject closeButton;
	public GameObject attackButton;
	public GameObject chooseArmyButton;

	/// <summary>
	/// Every slot created by Init, in config order; ClearSelected walks all of them.
	/// </summary>
	private List<CombatTestSlotController> m_slotControllers;
	public CombatTestSlotController selectedSlot;

	private bool m_isInitialized = false;
	private bool m_isInitializing = false;

	private string attackMapName;

	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_AddSpells;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CancelInitializing;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ClearSelected;
	private static XLua.__Gen_Hotfix_Delegate1513 __Hitfix0_GetSpellDisplayNames;
	private static XLua.__Gen_Hotfix_Delegate1514 __Hitfix0_GetTroopDisplayNames;
	private static XLua.__Gen_Hotfix_Delegate84 __Hitfix0_Init;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsInitialized;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsInitializing;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnEnable;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_SetSelectedSlot;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_AttackClicked;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_ChooseArmyClicked;

    public CombatTestWinController()
    {
        m_slotControllers = new List<CombatTestSlotController>();
        // Hotfix: [Start] 自动增加构造函数赋值[2015-12-26 18:55:54]
        if (_c__Hitfix0_ctor != null) _c__Hitfix0_ctor(this);
        // Hotfix: [End] 自动增加构造函数赋值[2015-12-26 18:55:54]
    }

	private void AddSpells(Dictionary<TagEnum, int> spellList, Dictionary<TagEnum, int> spellLevelList)
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
        if (__Hitfix0_AddSpells != null){ __Hitfix0_AddSpells(this,spellList,spellLevelList); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

        SpellMgr.instance.ClearSpellInventory();
		foreach (TagEnum t in spellList.Keys)
		{
			for (int i = 0; i < spellList[t]; ++i)
			{
				SpellMgr.instance.AddToSpellInventory(t);
			}
		}

        foreach (TagEnum t in spellLevelList.Keys)
        {
            SpellMgr.instance.SetSpellLevel(t, spellLevelList[t]);
        }
    }

	public void CancelInitializing()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:53]
        if (__Hitfix0_CancelInitializing != null){ __Hitfix0_CancelInitializing(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:53]

		m_isInitializing = false;
	}

	public void ClearSelected()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:58]
        if (__Hitfix0_ClearSelected != null){ __Hitfix0_ClearSelected(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:58]

		foreach (CombatTestSlotController ctsc in m_slotControllers)
		{
			// SetSelected alone does not change the colour, so each slot is repainted right after.
			ctsc.SetSelected(false);
			ctsc.UpdateUI();
		}
	}

	public List<KeyValuePair<string, string>> GetSpellDisplayNames(Dictionary<TagEnum, int> spellList, Dictionary<TagEnum, int> spellLevelList)
	{
        // Hotfix: [Start] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:59]
        if (__Hitfix0_GetSpellDisplayNames != null){ return __Hitfix0_GetSpellDisplayNames(this,spellList,spellLevelList); }
        // Hotfix: [End] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:59]

        List<KeyValuePair<string,string>> keyValuePairs = new List<KeyValuePair<string,string>>();

        foreach (KeyValuePair<TagEnum, int> pair in spellList)
        {
            // Builds a row key such as Name (Level 2) with the count as value; spellLevelList must
            // hold every key of spellList, which slot Init ensures by filling both for each spell.
            string key = SpellConfig.Get(pair.Key).GetDisplayName() + " (Level " + spellLevelList[pair.Key] + ")";
            string value = pair.Value.ToString();
            KeyValuePair<string, string> kvp = new KeyValuePair<string,string>(key, value);
            keyValuePairs.Add(kvp);
        }

        return keyValuePairs;
	}

	public List<KeyValuePair<string, string>> GetTroopDisplayNames(Dictionary<TagEnum, int> troopList)
	{
        // Hotfix: [Start] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:58]
        if (__Hitfix0_GetTroopDisplayNames != null){ return __Hitfix0_GetTroopDisplayNames(this,troopList); }
        // Hotfix: [End] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:58]

        List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>();

        foreach(TagEnum te in troopList.Keys)
        {
            // Levels come from selectedSlot rather than an argument, so every troop in troopList
            // must also be in selectedSlot.troopLevelList or the lookup throws
            // KeyNotFoundException.
            int level = selectedSlot.troopLevelList[te];
            string key = TroopConfig.GetDisplayName(te, level);
            string value = troopList[te].ToString();
            KeyValuePair<string, string> kvp = new KeyValuePair<string, string>(key, value);
            keyValuePairs.Add(kvp);
        }

        return keyValuePairs;
	}

	public void Init(BXmlNode xmlConfig)
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:58]
        if (__Hitfix0_Init != null){ __Hitfix0_Init(this,xmlConfig); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:58]

		m_isInitializing = true;

		WinMgr.ModalInitHelper(gameObject, closeButton, null);

		armyListController.Init();

		// Create slots
		NGUITools.SetActive(ctSlot, false);

		foreach (BXmlNode xmlMap in xmlConfig.FindChild("combattest").FindChildren("map"))
		{
			// Each clone of the hidden ctSlot template is activated, named after its map id and
			// initialised from its node.
			GameObject child = NGUITools.AddChild(ctGrid, ctSlot);
			NGUITools.SetActive(child, true);
			CombatTestSlotController ctsc = child.GetComponent<CombatTestSlotController>();
			ctsc.name = Util.XmlString(xmlMap, "id", string.Empty);
			ctsc.Init(xmlMap);
			m_slotControllers.Add(ctsc);
		}
		ctGrid.GetComponent<UIGrid>().repositionNow = true;

		// Throws ArgumentOutOfRangeException if the config has no map nodes.
		SetSelectedSlot(m_slotControllers[0]);

		UIEventListener.Get(attackButton).onClick += (go) => {

            // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
            if (__Hitfix0_AttackClicked != null) { __Hitfix0_AttackClicked(this,go); return; }
            // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

            WinMgr.GetInstance().ToggleCombatTest();
			if (selectedSlot != null)
			{
				attackMapName = null;
				// The override label wins unless it reads none; otherwise the slot chooses its
				// map, possibly at random from its list.
				if (overridemapNameLabel.text == "none" || overridemapNameLabel.text == null)
				{
					attackMapName = selectedSlot.GetMapName();
				}
				else
				{
					attackMapName = overridemapNameLabel.text;
				}
				if (attackMapName != null)
				{
					// Order: spell inventory first, then predefined troops from the slot's amounts
					// and levels, then the attack on the chosen map.
					AddSpells(selectedSlot.spellList, selectedSlot.spellLevelList);
                    Main.GetInstance().troopMgr.GatherTroopsPredefined(selectedSlot.troopValueList, selectedSlot.troopLevelList, true);
					Main.GetInstance().StartFakeMultiplayerAttack(attackMapName);
				}
			}
		};
		// The lambda reads selectedSlot at click time, so the army window opens for whichever slot
		// is selected then, with that slot's age.
		UIEventListener.Get(chooseArmyButton).onClick += (go) => {

            // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
            if (__Hitfix0_ChooseArmyClicked != null) { __Hitfix0_ChooseArmyClicked(this,go); return; }
            // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

            WinMgr.GetInstance().ShowCombatTestArmyConfigWin(selectedSlot.age, selectedSlot);
		};

		// Set last, so the UpdateUI reached through SetSelectedSlot above does nothing; the labels
		// fill on the next OnEnable or slot change.
		m_isInitialized = true;
	}

	public bool IsInitialized()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
        if (__Hitfix0_IsInitialized != null){ return __Hitfix0_IsInitialized(this); }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

        return m_isInitialized;
	}

	public bool IsInitializing()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:57]
        if (__Hitfix0_IsInitializing != null){ return __Hitfix0_IsInitializing(this); }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:57]

        return m_isInitializing;
	}

	private void OnEnable()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:58]
        if (__Hitfix0_OnEnable != null){ __Hitfix0_OnEnable(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:58]

		RailsMgr.Instance.Finish();

        // Refreshes the labels each time the window is shown; before Init completes this does
        // nothing.
        UpdateUI();
	}

	public void SetSelectedSlot(CombatTestSlotController ctsc)
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:58]
        if (__Hitfix0_SetSelectedSlot != null){ __Hitfix0_SetSelectedSlot(this,ctsc); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:58]

        if (selectedSlot != null)
		{
			selectedSlot.SetSelected(false);
			selectedSlot.UpdateUI();
		}
		selectedSlot = ctsc;
		// ctsc is used without a null check, so callers must pass a slot.
		selectedSlot.SetSelected(true);
		selectedSlot.UpdateUI();
		UpdateUI();
	}

	public void UpdateUI()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:58]
        if (__Hitfix0_UpdateUI != null){ __Hitfix0_UpdateUI(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:58]

        if (m_isInitialized && (selectedSlot != null))
		{
			selectedSlot.UpdateUI();

			mapNameLabel.text = "Map Name:\n" + selectedSlot.mapName;

            List<KeyValuePair<string, string>> unitInfoList = new List<KeyValuePair<string, string>>();

            unitInfoList.AddRange(GetTroopDisplayNames(selectedSlot.troopValueList));
			unitInfoList.AddRange(GetSpellDisplayNames(selectedSlot.spellList, selectedSlot.spellLevelList));
			armyListController.SetData(unitInfoList);
		}
	}
}
