/*
 * Drives one entry in the combat-test general-selection list. Init starts a coroutine on Main's
 * instance rather than on this component; the coroutine waits frame by frame until the troopMgr,
 * miscMessagesMgr and pm members exist, then fills the labels from the key and its level config.
 * Clicking the entry hides the selection window and copies the key and config into the army
 * window's general slot. m_isInitializing is cleared only by CancelInitializing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatTestArmyConfigSelectGeneralSlotController : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel levelLabel;
	private TagEnum m_key;
	private int m_unlockAge;
	private Dictionary<int, KeyValuePair<int, TagEnum>> m_levelInfo;
	private BXmlNodeIterator m_config;
	private bool m_isInitialized;
	private bool m_isInitializing;

	public void CancelInitializing()
	{
		this.m_isInitializing = false;
	}
	private IEnumerator _Init(TagEnum key, BXmlNodeIterator config)
	{
		while (Main.GetInstance().troopMgr == null || Main.GetInstance().miscMessagesMgr == null || Main.GetInstance().pm == null)
		{
			yield return 0;
		}
		this.m_key = key;
		if (key == TagEnum.none)
		{
			this.titleLabel.text = "None";
			this.levelLabel.gameObject.SetActive(false);
		}
		else
		{
			this.m_config = config;
			this.m_levelInfo = new Dictionary<int, KeyValuePair<int, TagEnum>>();
			// Each config child gives a level, an age and an optional type, with a missing type
			// stored as TagEnum.NULL; a repeated level keeps its last entry. The age at level 1
			// becomes the unlock age shown in the label; without a level-1 entry, m_unlockAge
			// keeps its previous value, which is 0 on a fresh component.
			foreach (BXmlNode levelConfig in config)
			{
				int level = Util.XmlInt(levelConfig, "level", 0);
				int age = Util.XmlInt(levelConfig, "age", 0);
				TagEnum merc = levelConfig.FindAttribute("type").IsValid ? Tag.GetTagFromString(Util.XmlString(levelConfig, "type", string.Empty)) : TagEnum.NULL;
				this.m_levelInfo[level] = new KeyValuePair<int, TagEnum>(age, merc);
				if (level == 1)
				{
					this.m_unlockAge = age;
				}
			}
			this.titleLabel.text = TroopConfig.GetDisplayName(this.m_key, Main.GetInstance().pm.GetNation(), 1);
			this.levelLabel.text = "Unlocks in the " + Age.GetAgeName(this.m_unlockAge);
		}
		this.m_isInitialized = true;
		yield return 0;
	}
	public void Init(TagEnum key, BXmlNodeIterator config)
	{
		this.m_isInitializing = true;
		Main.GetInstance().StartCoroutine(this._Init(key, config));
	}
	public bool IsInitialized()
	{
		return this.m_isInitialized;
	}
	public bool IsInitializing()
	{
		return this.m_isInitializing;
	}
	private void OnClick()
	{
		CombatTestArmyConfigWinController combatTestArmyConfigWin = WinMgr.GetInstance().combatTestArmyConfigWin;
		combatTestArmyConfigWin.selectGeneralWin.SetActive(false);
		// The "none" entry passes BXmlNodeIterator.NullIterator because no config was stored for
		// it.
		if (TagEnum.none == this.m_key)
		{
			combatTestArmyConfigWin.generalSlot.Set(TagEnum.general, TagEnum.none, BXmlNodeIterator.NullIterator);
		}
		else
		{
			combatTestArmyConfigWin.generalSlot.Set(TagEnum.general, this.m_key, this.m_config);
		}
		combatTestArmyConfigWin.generalSlot.UpdateUI();
	}
}
