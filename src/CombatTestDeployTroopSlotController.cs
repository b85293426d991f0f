/*
 * Drives one slot of a combat-test deploy window that shows a building, troop, mercenary or
 * general and lets the user step its level. Init fills levelInfo, which maps each level to an age
 * and a type, and sets level 1. It also wires the click handlers. The plus and minus buttons move
 * m_level across levelInfo's keys, copy that level's age into m_age and redraw through UpdateUI.
 * Clicking the background hands this slot to the deploy window, and the info and hero buttons pass
 * m_key, or the current level's type, to WinMgr.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatTestDeployTroopSlotController : MonoBehaviour
{
	private void OnAddTroopAge(GameObject go)
	{
		// levelInfo is keyed from 1, so Count is the highest level this step allows. With
		// levels 1..5, Count is 5 and stepping up stops at level 5.
		if (this.m_level < this.levelInfo.Count)
		{
			this.m_level++;
			// Every change of level re-reads the age from the new entry. This keeps m_age in step
			// with m_level, and for buildings the two values are equal.
			this.m_age = this.levelInfo[this.m_level].Key;
		}
		this.UpdateUI();
	}

	private void OnMinusTroopAge(GameObject go)
	{
		// Level 1 is the floor because Init always starts the slot there.
		if (this.m_level > 1)
		{
			this.m_level--;
			this.m_age = this.levelInfo[this.m_level].Key;
		}
		this.UpdateUI();
	}

	private void OnActiveTroop(GameObject go)
	{
		WinMgr.GetInstance().combatTestDeployTroopWin.ClearAllSlots();
		WinMgr.GetInstance().combatTestDeployTroopWin.SelectSlot(this);
	}

	private void OnHeroCheck(GameObject go)
	{
		WinMgr.GetInstance().combatTestDeployTroopWin.ShowHeroDesc(this.m_key);
	}

	private void OnTroopInfo(GameObject go)
	{
		// Buildings and generals are looked up by m_key. Mercenaries use the type stored for the
		// current level and always show at level 1. Any other type shows the troop m_key at
		// m_level.
		if (this.m_type == TagEnum.building)
		{
			WinMgr.GetInstance().ShowInfoWinSimple(this.m_key);
		}
		else
		{
			if (this.m_type == TagEnum.general)
			{
				WinMgr.GetInstance().combatTestDeployTroopWin.ShowHeroInfo(this.m_key);
			}
			else
			{
				if (this.m_type == TagEnum.mercenary)
				{
					WinMgr.GetInstance().ShowMercInfoWin(TroopConfig.Get(this.levelInfo[this.m_level].Value), 1, 0, TagEnum.NULL);
				}
				else
				{
					WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(this.m_key), this.m_level, TagEnum.DEFAULT, false, 0, null);
				}
			}
		}
	}

	/// <summary>
	/// Each call adds the click handlers again and writes into the existing levelInfo without
	/// clearing it.
	/// </summary>
	public void Init(TagEnum slotType, TagEnum slotKey, BXmlNodeIterator xmlNodeList)
	{
		if (slotType == TagEnum.building)
		{
			EntityConfig entityConfig = Main.gameConfig.entities[slotKey];
			if (entityConfig.upgradeHelperConfig != null)
			{
				// Buildings get keys 1..n, with the age equal to the level. For example, 3 upgrade
				// configs give levels 1, 2 and 3. Mathf.Max keeps level 1 when the list is empty.
				int levelCount = entityConfig.upgradeHelperConfig.upgradeConfigs.Count;
				levelCount = Mathf.Max(1, levelCount);
				for (int i = 0; i < levelCount; i++)
				{
					this.levelInfo[i + 1] = new KeyValuePair<int, TagEnum>(i + 1, TagEnum.NULL);
				}
			}
			else
			{
				this.levelInfo[1] = new KeyValuePair<int, TagEnum>(1, TagEnum.NULL);
			}
		}
		else
		{
			// Missing "age" or "type" attributes fall back to 0 and TagEnum.NULL.
			BXmlNodeIterator nodeIter = xmlNodeList.GetEnumerator();
			while (nodeIter.MoveNext())
			{
				BXmlNode node = nodeIter.Current;
				int level = Util.XmlInt(node, "level", 0);
				int age = Util.XmlInt(node, "age", 0);
				TagEnum troopType = Util.XmlStatEnum(node, "type", TagEnum.NULL);
				// The key comes from the "level" attribute. A node without it lands on 0, and a
				// repeated level overwrites the earlier one. The lookup of level 1 below throws
				// KeyNotFoundException unless some node gives level 1.
				this.levelInfo[level] = new KeyValuePair<int, TagEnum>(age, troopType);
			}
		}
		this.m_type = slotType;
		this.m_key = slotKey;
		this.m_level = 1;
		this.m_age = this.levelInfo[this.m_level].Key;
		// Only generals show the hero button.
		this.heroBtn.SetActive(this.m_type == TagEnum.general);
		UIEventListener.Get(this.AgeAdd).onClick += new UIEventListener.VoidDelegate(this.OnAddTroopAge);
		UIEventListener.Get(this.ageMinus).onClick += new UIEventListener.VoidDelegate(this.OnMinusTroopAge);
		UIEventListener.Get(this.backSprite).onClick += new UIEventListener.VoidDelegate(this.OnActiveTroop);
		UIEventListener.Get(this.infoBtn).onClick += new UIEventListener.VoidDelegate(this.OnTroopInfo);
		UIEventListener.Get(this.heroBtn).onClick += new UIEventListener.VoidDelegate(this.OnHeroCheck);
	}

	public void UpdateUI()
	{
		TagEnum type = this.m_type;
		switch (type)
		{
		case TagEnum.building:
		{
			// The icon tries three sources in turn: a tk sprite from UIImageConfig, then a sprite
			// named after the key's xml id, then the first asset of the "default" display state.
			// If none applies, the icon is left as it was.
			EntityConfig entityConfig = EntityConfig.Get(this.m_key);
			this.troopName.text = entityConfig.GetDisplayName(null);
			// For buildings, the age label shows the level number.
			this.troopAge.text = this.m_level.ToString();
			UIImageConfig imageConfig = UIImageConfig.Get(Tag.GetStringFromTag(this.m_key));
			if (imageConfig != null)
			{
				if (!string.IsNullOrEmpty(imageConfig.tkSpriteName))
				{
					string tkSpriteName = imageConfig.tkSpriteName;
					this.troopIcon.UsesTK = true;
					SpriteConversionMgr.GetUISprite(tkSpriteName, this.troopIcon);
					this.troopIcon.ScaleVertsToTransform(0.7f);
					this.troopIcon.SetUIZPosition(-100f);
				}
				else
				{
					this.troopIcon.UsesTK = false;
					this.troopIcon.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(this.m_key), false);
					WinMgr.MakePixelPerfectTimesPercent(this.troopIcon, 0.7f);
					this.troopIcon.SetUIZPosition(-100f);
				}
			}
			else
			{
				List<DisplayAssetConfig> defaultAssets = null;
				if (entityConfig.displayConfig.states.TryGetValue("default", out defaultAssets) && defaultAssets.Count > 0)
				{
					DisplayAssetConfig displayAssetConfig = defaultAssets[0];
					string assetName = displayAssetConfig.assetName;
					this.troopIcon.UsesTK = true;
					SpriteConversionMgr.GetUISprite(assetName, this.troopIcon);
					float iconScale = 0.65f;
					this.troopIcon.ScaleVertsToTransform(iconScale);
					this.troopIcon.SetUIZPosition(-100f);
				}
			}
			break;
		}
		case TagEnum.troop:
		{
			this.troopName.text = TroopConfig.GetDisplayName(this.m_key, TagEnum.DEFAULT, this.m_level);
			this.troopAge.text = Age.GetAgeName(this.m_age);
			this.troopIcon.UsesTK = false;
			string unitSpriteName = Util.GetUnitSpriteName(this.m_key, this.m_level, string.Empty);
			this.troopIcon.SetUISpriteNameUsingXmlId(unitSpriteName, false);
			WinMgr.MakePixelPerfectTimesPercent(this.troopIcon, 0.9f);
			break;
		}
		case TagEnum.mercenary:
		{
			// A mercenary's name and icon come from the type stored for the current level, not
			// from m_key.
			this.troopName.text = TroopConfig.GetDisplayName(this.levelInfo[this.m_level].Value, TagEnum.DEFAULT, 1);
			this.troopAge.text = Age.GetAgeName(this.m_age);
			this.troopIcon.UsesTK = false;
			string unitSpriteName = Util.GetUnitSpriteName(this.levelInfo[this.m_level].Value, 1, string.Empty);
			this.troopIcon.SetUISpriteNameUsingXmlId(unitSpriteName, false);
			WinMgr.MakePixelPerfectTimesPercent(this.troopIcon, 0.9f);
			break;
		}
		case TagEnum.general:
		{
			this.troopName.text = TroopConfig.GetDisplayName(this.m_key, TagEnum.DEFAULT, this.m_level);
			this.troopAge.text = this.m_level.ToString();
			// Generals hide both steppers on every redraw, so their level stays at 1.
			this.ageMinus.SetActive(false);
			this.AgeAdd.SetActive(false);
			string unitSpriteName = Util.GetUnitSpriteName(this.m_key, this.m_level, string.Empty);
			this.troopIcon.UsesTK = false;
			this.troopIcon.SetUISpriteNameUsingXmlId(unitSpriteName, false);
			WinMgr.MakePixelPerfectTimesPercent(this.troopIcon, 0.9f);
			break;
		}
		}
	}

	/// <summary>
	/// Returns TagEnum.NULL for buildings and for xml nodes that have no "type".
	/// </summary>
	public TagEnum GetMercenaryKey()
	{
		return this.levelInfo[this.m_level].Value;
	}

	public void DeselectSlot()
	{
		this.m_selected = false;
		this.selectedSprite.SetActive(this.m_selected);
	}

	public void SelectSlot()
	{
		this.m_selected = true;
		this.selectedSprite.SetActive(this.m_selected);
	}

	public void Show(TagEnum tabType)
	{
		// Slots of every other type are deactivated, so switching tabs shows only the matching
		// slots.
		base.gameObject.SetActive(tabType == this.m_type);
	}

	public GameObject selectedSprite;

	public GameObject backSprite;

	public UILabel troopName;

	public UILabel troopAge;

	public tkUISprite troopIcon;

	public GameObject AgeAdd;

	public GameObject ageMinus;

	public GameObject infoBtn;

	public GameObject heroBtn;

	public TagEnum m_type;

	public TagEnum m_key;

	public int m_age;

	/// <summary>
	/// Current key into levelInfo, starting at 1.
	/// </summary>
	public int m_level;

	/// <summary>
	/// Maps a level to a pair of age (Key) and mercenary troop type (Value).
	/// </summary>
	private Dictionary<int, KeyValuePair<int, TagEnum>> levelInfo = new Dictionary<int, KeyValuePair<int, TagEnum>>();

	private bool m_selected;
}
