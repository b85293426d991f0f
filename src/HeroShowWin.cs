/*
 * Drives a Unity NGUI panel for the hero currently selected in the parent HerosWinController:
 * name, icon, level, stage, six equipment slots, a health and damage summary, and a cooldown
 * recovery button. Init must run first, because it wires the buttons, creates the effect pools and
 * stores the parent, its entity controller and the equipment list that UpdateUI and the other
 * methods read. A slot click records the clicked slot, its anchor and its equipment, then calls
 * parent.OnEquipmentClick, which can read them back through the getters. Level-up effects reuse
 * objects from two queues, which LevelUpEffect drains and Reset and HideEffect refill. Update
 * polls the hero's cooldown every frame to drive the progress bar and the recovery button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class HeroShowWin : MonoBehaviour
{
	/// <summary>
	/// Set by Init; nearly every method reads parent.CurrentHero through it.
	/// </summary>
	HerosWinController parent;
	public UILabel heroName;
	public UITexture heroIcon;
	public GameObject btnDeploy;
	public UISprite btnDeploySp;
	public UILabel btnDeployLab;
	public HerosDeployWin deployWin;
	public GameObject btnRecover;
	public GameObject btnRecoverReal;
	public UILabel btnRecoverLab;
	public UISlider progressbar;
	public UILabel recoverTimeLeft;
	public UILabel lvLab;
	public GameObject heroLockPoint;
	public UILabel heroLockLab;
	public UISprite stageSp;
	public GameObject btnInfo;
	public UILabel btnInfoLab;
	/// <summary>
	/// Full equipment list from Init; GetCurrentHeroEquipments picks the hero's worn items out of
	/// it by defineID.
	/// </summary>
	List<Equipment> equipemts;

	/// <summary>
	/// Anchor transform of the last clicked slot; UpdateUI falls back to the first anchor when this
	/// is null.
	/// </summary>
	[HideInInspector]
	public Transform currentSlot;

	/// <summary>
	/// Equipment of the last clicked slot; clicking an empty slot keeps the previous value.
	/// </summary>
	[HideInInspector]
	public Equipment currentSelectEq;

	/// <summary>
	/// Index i is the part given by GetPartName(i), so only the first six anchors map to a part.
	/// </summary>
	public List<Transform> slotArchorLst;
	public EquipIconSlot equipMentSlotPrefab;
	public GameObject selectedSp;
	public UIGrid heroProperty;
	public GameObject heroEquipmentSlot;
	EntityController ec;
	List<InfoBarController> slotCache = new List<InfoBarController>();
	public GameObject levelUpPrefab;
	public UILabel propertyLab;
	/// <summary>
	/// Idle effect objects: heroIconQueue holds cloned hero icon textures and levelUpQueue holds
	/// LevelUpPrefab instances.
	/// </summary>
	Queue<HeroLevelUpEffect> heroIconQueue;
	Queue<HeroLevelUpEffect> levelUpQueue;
	EquipIconSlot currentEquipSlot;
	public Transform heroBg;

	public void Init(HerosWinController _parent, List<Equipment> _equipemts)
	{
		// Plain assignment replaces any earlier handler, so calling Init again does not stack
		// clicks.
		UIEventListener.Get(btnDeploy).onClick = OnDeploy;
		UIEventListener.Get(btnRecoverReal).onClick = OnRecover;
		UIEventListener.Get(btnInfo).onClick = OnInfoWin;

		// The queues survive repeated Init calls so pooled effects are kept.
		if (heroIconQueue == null)
		{
			heroIconQueue = new Queue<HeroLevelUpEffect>();
		}

		if (levelUpQueue == null)
		{
			levelUpQueue = new Queue<HeroLevelUpEffect>();
		}

		this.parent = _parent;
		this.ec = _parent.ec;
		this.equipemts = _equipemts;
	}

	/// <summary>
	/// 重置画面
	/// </summary>
	public void Reset()
	{
		// Clearing the selection makes the next UpdateUI choose the first worn item and the first
		// anchor again.
		currentSlot = null;
		currentSelectEq = null;

		for (int i = 0; i < heroBg.childCount; i++)
		{
			// Matches Unity's default clone name, so only icons cloned by LevelUpEffect are
			// pooled.
			if (heroBg.GetChild(i).name == "heroicon(Clone)" &&
				heroBg.GetChild(i).gameObject.activeSelf)
			{
				HeroLevelUpEffect headIconObj = heroBg.GetChild(i)
					.FindChild("heroTexture").GetComponent<HeroLevelUpEffect>();
				headIconObj.Reset();
				heroIconQueue.Enqueue(headIconObj);
			}
		}

		// 特效画面
		for (int i = 0; i < this.transform.childCount; i++)
		{
			// Level-up labels end up under this transform (see LevelUpEffect), so they are
			// searched for here.
			if (this.transform.GetChild(i).name == "LevelUpPrefab(Clone)" &&
				this.transform.GetChild(i).gameObject.activeSelf)
			{
				HeroLevelUpEffect levelupEffect = this.transform.GetChild(i)
					.GetComponent<HeroLevelUpEffect>();
				levelupEffect.Reset();
				levelUpQueue.Enqueue(levelupEffect);
			}
		}
	}

	/// <summary>
	/// 隐藏
	/// </summary>
	public void HideUI()
	{
		gameObject.SetActive(false);
	}

	public HerosWinController Parent()
	{
		return parent;
	}

	public void UpdateUI()
	{
		btnDeploy.SetActive(false);
		heroLockLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_not_unlock");

		// A lock sprite markup is prepended when the hero is locked.
		heroName.text = (parent.CurrentHero.IsHeroLock ? UIMarkup.GetLockSp() : string.Empty) + TroopConfig.GetDisplayName(parent.CurrentHero.HeroName);
		btnDeployLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_deploy");

		if (btnInfoLab != null)
		{
			btnInfoLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equipment_info");
		}

		string iconName = parent.CurrentHero.HeroName.ToString();
		heroIcon.SetTexture(iconName);
		heroIcon.transform.localScale = Vector3.one;
		
		lvLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_level_label") +
			parent.CurrentHero.Level;

		// 英雄等级
		Util.SetStageSprite(stageSp, parent.CurrentHero.Stage);

		// Slots are hidden for a locked hero; the click callback below also ignores clicks while
		// locked.
		heroEquipmentSlot.SetActive(!(GetCurrentHero().IsHeroLock));

		// 英雄装备
		ResetAllSlot();
		// Items come back in the hero's equipsID order, so currentSelectEq defaults to the first
		// of them, or null when nothing is worn.
		List<Equipment> equipIDs = GetCurrentHeroEquipments(parent.CurrentHero);

		if (currentSelectEq == null)
		{
			currentSelectEq = (equipIDs != null && equipIDs.Count > 0) ? equipIDs[0] : null;
		}
		
		for (int i = 0; i < slotArchorLst.Count; i++)
		{
			// 当前插槽装备
			Equipment equip = GetSlotEp(equipIDs , Tag.GetTagFromString(GetPartName(i)));

			GameObject slotObj;

			// The first refresh instantiates the slot prefab under the anchor; later refreshes
			// reuse child 0.
			if (slotArchorLst[i].childCount == 0)
			{
				slotObj = NGUITools.AddChild(slotArchorLst[i].gameObject, equipMentSlotPrefab.gameObject);
			}
			else
			{
				slotObj = slotArchorLst[i].GetChild(0).gameObject;
			}

			EquipIconSlot slot = slotObj.GetComponent<EquipIconSlot>();
			// The callback captures this iteration's slot; the placeholder icon, background and
			// black tint are used when the part is empty, and level and corner mark are left
			// blank.
			slot.Init(
				(data , o) =>
				{
					if (!(parent.CurrentHero.IsHeroLock))
					{
						currentEquipSlot = slot;

						if (data != null)
						{
							Equipment eSlot = (Equipment)data;
							currentSelectEq = eSlot;
						}

						currentSlot = o.transform.parent;
						parent.OnEquipmentClick();
					}
				},
				(equip == null) ? "2" : equip.IconName(),
				string.Empty,
				(equip == null) ? "1" : equip.EquipmentBackground(),
				equip == null ? Color.black : equip.GetRGB(),
				equip,
				(equip == null) ? string.Empty : equip.level.ToString(),
				(equip == null) ? string.Empty : equip.EquipmentCornerMark(),
				0.7f
			);

			if (equip == null)
			{
				// An empty slot shows the part's configured placeholder icon, but only when that
				// image exists in uiImages.
				string icon = EquipmentSystem.EquipmentOptionsConfig.GetSingleOptions(Tag.GetTagFromString(GetPartName(i))).heroIcon;

				if (Main.gameConfig.uiImages.ContainsKey(icon))
				{
					slot.SetSprite(icon);
				}
			}
			else
			{
				slot.SetSpriteAlpha(1f);
			}

			slot.UpdateUI(); 
			slotObj.SetActive(true);
		}

		// Anchors are renamed after the slot loop so FindEquipMentSlotByDefineid can match them by
		// the enum name.
		for (int i = 0; i < slotArchorLst.Count; i++)
		{
			slotArchorLst[i].name = GetPartName(i);
		}

		if (currentSlot == null)
		{
			currentSlot = slotArchorLst[0];
		}

		SetPropertyNode();

		// 指定显示装备升级
		if (HerosWinController.OptionId != TagEnum.NULL)
		{
			EquipIconSlot slot = FindEquipMentSlotByDefineid(HerosWinController.OptionId);
			HerosWinController.OptionId = TagEnum.NULL;

			if (slot != null)
			{
				slot.OnClickMe(slot.gameObject);
			}
		}
	}

	public EquipIconSlot GetCurrentSelectSlot()
	{
		return currentEquipSlot;
	}

	/// <summary>
	/// 英雄升级特效
	/// </summary>
	public void LevelUpEffect()
	{
		HeroLevelUpEffect headIconObj = null;
		HeroLevelUpEffect levelUpObj = null;

		// With an empty pool, the whole icon container is cloned and the effect is taken from its
		// first child.
		if (heroIconQueue.Count < 1)
		{
			headIconObj = ((GameObject)(UnityEngine.Object.Instantiate(heroIcon.transform.parent.gameObject, Vector3.zero, Quaternion.identity))).transform.GetChild(0).
				GetComponent<HeroLevelUpEffect>();
		}
		else
		{
			headIconObj = heroIconQueue.Dequeue();
		}

		if (levelUpQueue.Count < 1)
		{
			levelUpObj = ((GameObject)(UnityEngine.Object.Instantiate(levelUpPrefab, Vector3.zero, Quaternion.identity))).
				GetComponent<HeroLevelUpEffect>();
		}
		else
		{
			levelUpObj = levelUpQueue.Dequeue();
		}

		// The clone root goes under heroBg with identity scale, position and rotation.
		headIconObj.transform.parent.parent = heroBg;
		// The label is scaled under the icon root, then moved under this panel at the prefab's
		// world position, where Reset later looks for it.
		levelUpObj.transform.parent = headIconObj.transform.parent;
		headIconObj.transform.parent.localScale = Vector3.one;
		headIconObj.transform.parent.localPosition = Vector3.zero;
		headIconObj.transform.parent.localEulerAngles = Vector3.zero;

		levelUpObj.transform.localScale = Vector3.one;
		levelUpObj.transform.parent = this.transform;
		levelUpObj.transform.position = levelUpPrefab.transform.position;
		levelUpObj.transform.localEulerAngles = Vector3.zero;

		// 英雄头像
		string iconName = parent.CurrentHero.HeroName.ToString();
		headIconObj.Set(iconName, null);
		levelUpObj.Set(null, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_upgrade"));
		
		headIconObj.Reset();
		levelUpObj.Reset();
		
		headIconObj.Play();
		levelUpObj.Play();

		// Unity stops coroutines when this GameObject is deactivated, as HideUI does; Reset can
		// still pool effects that remain active.
		StartCoroutine(HideEffect(headIconObj , levelUpObj));
	}

	IEnumerator HideEffect(HeroLevelUpEffect headIcon, HeroLevelUpEffect levelUpObj)
	{
		yield return new WaitForSeconds(1.5f);

		headIcon.Reset();
		levelUpObj.Reset();

		heroIconQueue.Enqueue(headIcon);
		levelUpQueue.Enqueue(levelUpObj);
	}

	private string GetPartName(int part)
	{
		// Indices 0 to 5 map to part names; any other index yields an empty string.
		string partName = string.Empty;

		switch (part)
		{
			case 0:
				partName = "weapon";
				break;
			case 1:
				partName = "helmet";
				break;
			case 2:
				partName = "armor";
				break;
			case 3:
				partName = "gloves";
				break;
			case 4:
				partName = "boots";
				break;
			case 5:
				partName = "accessory";
				break;
		}
		return partName;
	}

	/// <summary>
	/// Compares anchor names set in UpdateUI with the enum's name and returns the slot at child 0
	/// of the first match.
	/// </summary>
	EquipIconSlot FindEquipMentSlotByDefineid(TagEnum optionId)
	{
		for (int i = 0; i < slotArchorLst.Count; i++)
		{
			if (slotArchorLst[i].name == optionId.ToString())
			{
				return slotArchorLst[i].GetChild(0).GetComponent<EquipIconSlot>();
			}
		}
		return null;
	}

	List<Equipment> GetCurrentHeroEquipments(HeroData hero)
	{
		// Only the first item matching each ID is taken; IDs with no match are skipped.
		List<Equipment> equipmentSlots = new List<Equipment>();

		for (int i = 0; i < hero.equipsID.Count; i++)
		{
			for (int j = 0; j < equipemts.Count; j++)
			{
				if (equipemts[j].defineID == hero.equipsID[i])
				{
					equipmentSlots.Add(equipemts[j]);
					break;
				}
			}
		}

		return equipmentSlots;
	}

	public GameObject GetSp()
	{
		return selectedSp;
	}

	public Transform GetSlot()
	{
		return currentSlot;
	}

	public Equipment GetEqSelect()
	{
		return currentSelectEq;
	}

	Equipment GetSlotEp(List<Equipment> currentWear, TagEnum slotId)
	{
		// The first item whose option equals the part wins; later items for that part are ignored.
		for (int i = 0; i < currentWear.Count; i++)
		{
			if (currentWear[i].option == slotId)
			{
				return currentWear[i];
			}
		}

		return null;
	}

	void ResetAllSlot()
	{
		for (int i = 0; i < slotArchorLst.Count; i++)
		{
			// Only anchors that already have a child are cleared; UpdateUI creates the missing
			// ones afterwards.
			if (slotArchorLst[i].transform.childCount > 0)
			{
				EquipIconSlot slot = slotArchorLst[i].transform.GetChild(0).GetComponent<EquipIconSlot>();

				if (slot != null)
				{
					slot.Reset();
					slot.UpdateUI();
				}
			}
		}
	}

	public List<HeroData> GetHeroList()
	{
		return parent.GetHeroList();
	}

	/// <summary>
	/// 部署点击
	/// </summary>
	/// <param name="obj"></param>
	void OnDeploy(GameObject obj)
	{
		deployWin.UpdateUI();
	}

	public List<EntityController> GetCanPlace(bool getAttack)
	{
		// Keeps deploy buildings with free capacity whose attack flag equals getAttack, e.g. true
		// keeps only attack buildings with canDeployCount of 1 or more.
		List<EntityController> list = new List<EntityController>();
		List<EntityController> all = Main.GetInstance().tagQuery.Get(TagEnum.generalDeployBuilding);
		for (int i = 0; i < all.Count; i++)
		{
			if (all[i].c.generalHelperConfig.canDeployCount > 0 && getAttack == all[i].c.generalHelperConfig.isAttackbuild)
				list.Add(all[i]);
		}
		return list;
	}

	/// <summary>
	/// 恢复点击
	/// </summary>
	/// <param name="obj"></param>
	void OnRecover(GameObject obj)
	{
		// A cost below 1 finishes at once; otherwise a confirm popup names the hero, the cost and
		// the gem icon, and FinishCooldown runs on yes.
		if (GetCooldownCost() < 1)
		{
			FinishCooldown();
		}
		else
		{
			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("general_finish_cooldown_title");
			string body = string.Format(
				Main.GetInstance().miscMessagesMgr.GetWithLoc("general_finish_cooldown_body"),
				TroopConfig.GetDisplayName(parent.CurrentHero.HeroName),
				GetCooldownCost(),
				UIMarkup.gemsIcon
			);

			WinMgr.GetInstance().ShowYesNoPopup(title, body, FinishCooldown);
		}
	}

	/// <summary>
	/// 信息按钮点击
	/// </summary>
	/// <param name="obj"></param>
	void OnInfoWin(GameObject obj)
	{
		List<Equipment> equipments = null;
		int stage = 0;

		// Fills equipments from the player model; the stage passed on comes from
		// parent.CurrentHero.
		ec.pm.GetHero().GetStageAndEquipment(parent.CurrentHero.HeroName, ref stage, ref equipments);
		WinMgr.GetInstance().ShowTroopInfoWin(
			TroopConfig.Get(parent.CurrentHero.HeroName),
			parent.CurrentHero.Level,
			TagEnum.NULL,
			false,
			parent.CurrentHero.Stage,
			equipments
		);
	}

	/// <summary>
	/// Writes two "subtitle:value" lines, health then DPS or heal, to propertyLab; only the current
	/// values reach the label.
	/// </summary>
	void SetPropertyNode()
	{
		string successString = string.Empty;

		List<Equipment> equipments = null;
		int stage = 0;

		ec.pm.GetHero().GetStageAndEquipment(parent.CurrentHero.HeroName, ref stage, ref equipments);

		TagEnum troopType = parent.CurrentHero.HeroName;
		int level = parent.CurrentHero.Level;
		TagEnum nation = Main.GetInstance().pm.GetNation();

		TroopLevelConfig levelConfig = TroopConfig.GetLevelConfig(troopType, level);
		List<InfoBarData> dataList = new List<InfoBarData>();
		InfoBarData data;

		// HP
		data = new InfoBarData()
		{
			max = (int)TroopConfig.GetMaxLevelMaxHealthWithBonuses(troopType, nation, parent.CurrentHero.Stage, equipments),
			current = (int)TroopConfig.GetMaxHealthWithBonuses(troopType, nation, level, parent.CurrentHero.Stage, equipments),
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints"),
			spriteId = "icon_action_hitpoints"
		};
		data.title = NumericFormatter.ToDelimitedString(data.current);

		successString += data.subtitle + ":" + data.title + "\n";

		// DPS / HPS
		float currentDamage = TroopConfig.GetDamageWithBonuses(troopType,
			nation,
			level,
			parent.CurrentHero.Stage,
			equipments);

		float currentAttackSpeed = TroopConfig.GetAttackSpeed(troopType,
			nation,
			level,
			parent.CurrentHero.Stage,
			equipments);

		int currentDps = 0;

		// DPS is damage divided by attack speed, guarded against zero; damage 120 with speed 1.5
		// gives 80.
		if (currentAttackSpeed > 0)
		{
			currentDps = (int)(currentDamage / currentAttackSpeed);
		}

		float maxLevelDamage = TroopConfig.GetMaxLevelDamageWithBonuses(troopType,
			nation,
			equipments);

		// The max-level damage is scaled when the level config names a bonus target with a
		// modifier above 1, e.g. 200 × 1.25 gives 250.
		if (levelConfig.damageBonusTarget != TagEnum.NULL && levelConfig.damageBonusModifier > 1.0f)
		{
			maxLevelDamage *= levelConfig.damageBonusModifier;
		}

		float maxLevelAttackSpeed = TroopConfig.GetMaxLevelAttackSpeed(troopType,
			nation,
			equipments);

		int maxLevelDps = 0;

		if (maxLevelAttackSpeed > 0)
		{
			maxLevelDps = (int)(maxLevelDamage / maxLevelAttackSpeed);
		}

		// These two troop types show raw damage rather than damage per attack speed.
		switch(troopType)
		{
			case TagEnum.commando:
				currentDps = (int)currentDamage;
				maxLevelDps = (int)maxLevelDamage;
				break;

			case TagEnum.event_ninja:
				currentDps = (int)currentDamage;
				maxLevelDps = (int)maxLevelDamage;
				break;
		}

		data = new InfoBarData()
		{
			current = currentDps,
			max = maxLevelDps
		};

		// The wagon's value is labelled as healing with the heal icon.
		if (troopType == TagEnum.supplywagon)
		{
			data.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_heal");
			data.spriteId = "icon_action_heals";
		}
		else
		{
			data.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps");
			data.spriteId = "icon_action_dps";
		}

		data.title = string.Empty + NumericFormatter.ToDelimitedString(data.current);
		successString += data.subtitle + ":" + data.title + "\n";

		propertyLab.text = successString;
	}

	public HeroData GetCurrentHero()
	{
		return parent.CurrentHero;
	}

	public int GetCooldownCost()
	{
		return Util.GetCooldownCost(new List<TagEnum>
		{
			parent.CurrentHero.HeroName
		});
	}

	void FinishCooldown()
	{
		// Cost and gems are read again here, so the value shown in the popup is checked once more
		// before spending.
		int cost = GetCooldownCost();
		int gems = ec.pm.GetTotalStat(TagEnum.GEMS);

		// Gems are subtracted before the cooldown is finished, and the model is saved last; a
		// shortfall shows the not-enough popup instead.
		if (cost <= gems)
		{
			// analytics - cooldown - hero
			Analytics.Platform.SpendEvent("finish","general_cooldown",string.Empty,TagEnum.GEMS,cost,Tag.GetStringFromTag(parent.CurrentHero.HeroName),1,1,gems,0,null);

			// 绑钻消费
			ec.pm.SimSubtract(TagEnum.GEMS, cost);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS , cost , TagEnum.generalCooldown);
			ec.pm.GetHero().FinishGeneralCooldown(parent.CurrentHero.HeroName);

			Main.GetInstance().SavePlayerModel();
		}
		else
		{
			WinMgr.GetInstance().NotEnoughCrowns();
		}
	}

	void Update()
	{
		UpdateProgressBar();
	}

	void UpdateProgressBar()
	{
		// Runs every frame; reads heroCoolDownShow by hero name while the hero is on cooldown, and
		// a zero cost shows the free label.
		if (HerosWinController.IsOnCooldown(GetCurrentHero().HeroName))
		{
			// 冷却时间还有 / 显示恢复信息
			int cost = GetCooldownCost();

			if (cost < 1)
			{
				btnRecoverLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_free");
			}
			else
			{
				btnRecoverLab.text = cost + "[crown]";
			}

			progressbar.value = HerosWinController.heroCoolDownShow[GetCurrentHero().HeroName].percent;
			recoverTimeLeft.text = HerosWinController.heroCoolDownShow[GetCurrentHero().HeroName].timeLeft;

			// The bar is only switched on here; when the cooldown ends just the recovery button is
			// hidden.
			progressbar.gameObject.SetActive(true);
			btnRecover.SetActive(true);
		}
		else
		{
			btnRecover.SetActive(false);
		}
	}
}
