/*
 * One selectable map entry in the combat test window. Init reads a map XML node into the title,
 * map choice, age and troop and spell tables, and makes a click clear every slot in the window and
 * select this one. The window later reads these public tables to show the army and start the
 * attack. SetSelected only records the flag and UpdateUI applies it to the title colour, so
 * callers run them in that order.
 */
using System;
using System.Collections.Generic;

public class CombatTestSlotController : UnityEngine.MonoBehaviour
{
	public UILabel titleLabel;

	private bool m_isSelected;

	/// <summary>
	/// Either a fixed map file, or the maptype value when the node has no mapfile, in which case
	/// mapList holds the candidate files.
	/// </summary>
	public string mapName;
	public List<string> mapList;
	public int age;
	public Dictionary<TagEnum, int> troopValueList;
	public Dictionary<TagEnum, int> troopLevelList;
	public Dictionary<TagEnum, int> spellList;
    public Dictionary<TagEnum, int> spellLevelList;

	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetMapName;
	private static XLua.__Gen_Hotfix_Delegate84 __Hitfix0_Init;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_SetSelected;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SlotClicked;

    public CombatTestSlotController()
    {
        mapList = new List<string>();
        // Hotfix: [Start] 自动增加构造函数赋值[2015-12-26 18:55:53]
        if (_c__Hitfix0_ctor != null) _c__Hitfix0_ctor(this);
        // Hotfix: [End] 自动增加构造函数赋值[2015-12-26 18:55:53]
    }

	public string GetMapName()
	{
        // Hotfix: [Start] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:53]
        if (__Hitfix0_GetMapName != null){ return __Hitfix0_GetMapName(this); }
        // Hotfix: [End] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:53]

		if (mapList.Count == 0)
		{
			return mapName;
		}
		// With candidates present, one is picked through Util.RandomRange on each call, so
		// repeated attacks from the same slot can land on different maps.
		return mapList[Util.RandomRange(0, mapList.Count)];
	}

	public void Init(BXmlNode config)
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:54]
        if (__Hitfix0_Init != null){ __Hitfix0_Init(this,config); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:54]

		titleLabel.text = Util.XmlString(config, "prefix", string.Empty) + Util.XmlString(config, "id", string.Empty);
		mapName = Util.XmlString(config, "mapfile", string.Empty);
		if (mapName == string.Empty)
		{
			mapName = Util.XmlString(config, "maptype", string.Empty);
			foreach (BXmlNode l in config.FindChild("maplist").FindChildren("map"))
			{
				mapList.Add(Util.XmlString(l, "mapfile", string.Empty));
			}
		}

		age = config.FindAttribute("age").IsValid ? int.Parse(Util.XmlString(config, "age", string.Empty)) : 1;

		troopValueList = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
		troopLevelList = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
		foreach (BXmlNode n in config.FindChild("troops").FindChildren("troop"))
		{
			TagEnum t = Tag.GetTagFromString(Util.XmlString(n, "type", string.Empty));
			int i = int.Parse(Util.XmlString(n, "amount", string.Empty));
			// Troop level defaults to 1 like age, while amount has no fallback and goes straight
			// to int.Parse; a repeated type overwrites the earlier entry.
			int l = n.FindAttribute("level").IsValid ? int.Parse(n.FindAttribute("level").Value) : 1;
            troopValueList[t] = i;
            troopLevelList[t] = l;
        }


        spellList = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
        spellLevelList = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
        // Spells are read from the same troops element, and unlike troops their level is parsed
        // without a default.
        foreach (BXmlNode n in config.FindChild("troops").FindChildren("spell"))
		{
			TagEnum t = Tag.GetTagFromString(Util.XmlString(n, "type", string.Empty));
			int i = int.Parse(Util.XmlString(n, "amount", string.Empty));
			spellList[t] = i;
            int l = int.Parse(Util.XmlString(n, "level", string.Empty));
            spellLevelList[t] = l;
		}

		// The handler clears all slots before selecting this one, so only one stays highlighted.
		InputHandler ih = gameObject.AddComponent("InputHandler") as InputHandler;
		ih.OnClickEventCallback += () => {

            // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:54]
            if (__Hitfix0_SlotClicked != null) { __Hitfix0_SlotClicked(this); return; }
            // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:54]

			WinMgr.GetInstance().combatTestWin.ClearSelected();
			WinMgr.GetInstance().combatTestWin.SetSelectedSlot(this);
		};
	}

	public void SetSelected(bool isSelected)
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:54]
        if (__Hitfix0_SetSelected != null){ __Hitfix0_SetSelected(this,isSelected); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:54]

		m_isSelected = isSelected;
	}

	public void UpdateUI()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:54]
        if (__Hitfix0_UpdateUI != null){ __Hitfix0_UpdateUI(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:54]

		if (m_isSelected)
		{
			titleLabel.color = UnityEngine.Color.green;
		}
		else
		{
			titleLabel.color = UnityEngine.Color.white;
		}
	}
}
