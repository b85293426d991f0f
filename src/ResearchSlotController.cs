/*
 * Drives one research slot in an upgrade list. Init binds the slot to an item tag, the building it
 * belongs to and a category code, where 1 marks spells and 0, 2, 3 and 4 mark troop-like items
 * gated by the armory, castle, oil barracks or air barracks. UpdateUI re-reads the cost, writes
 * the requirement, name, level and cost labels, and then calls UpdateEnabled and UpdateSprite.
 * UpdateEnabled decides whether research is possible and lays the in-progress or blocked styling
 * on top. FixedUpdate repeats UpdateEnabled every physics step while the slot is valid, and
 * SetEnabled runs a full UpdateUI only when the enabled flag actually flips.
 */
using UnityEngine;

public class ResearchSlotController : MonoBehaviour {
	/// <summary>
	/// Item tag this slot researches; it is compared with the armory's GetTroopBeingResearched to
	/// detect the research in progress.
	/// </summary>
	private TagEnum m_type;
	/// <summary>
	/// Resource tag and amount for the next upgrade, taken from TroopConfig or SpellMgr by
	/// category; both are re-read on every valid UpdateUI so they follow level changes.
	/// </summary>
	private TagEnum m_costType;
	private int m_costAmount;
	/// <summary>
	/// Public, and set true in the constructor, so the first SetEnabled(false) counts as a change
	/// and repaints the slot; SetValid(false) clears it without going through SetEnabled.
	/// </summary>
	public bool m_enabled;
	/// <summary>
	/// Gates FixedUpdate polling, click handling and the data half of UpdateUI; set by Init and
	/// SetValid.
	/// </summary>
	private bool m_valid;
	private EntityController m_armory;
	/// <summary>
	/// Category code: 1 is a spell, while 0, 2, 3 and 4 take troop costs and requirements and
	/// differ in which building's level gates them.
	/// </summary>
	private int m_category;

	public UILabel costLabel;
	public UILabel nameLabel;
	public UILabel countLabel;
	public UILabel levelLabel;
	public UILabel reqLabel;
	public UISprite itemSprite;
	public UISprite backSprite;
	public UISprite costButtonSprite;
	public GameObject buyButton;
	public GameObject upgradingWin;
	public UILabel timeLeftLabel;

	public ResearchSlotController() {
		m_enabled = true;
	}

	/// <summary>
	/// Compares the player's total of the cost resource with the cached amount, so a zero cost is
	/// always affordable; used only to colour the cost while another item is being researched.
	/// </summary>
	private bool CanAfford() {
		return Main.GetInstance().pm.GetTotalStat(m_costType) >= m_costAmount;
	}

	/// <summary>
	/// Polls every physics step so the countdown label, the in-progress window and the enabled
	/// state follow research progress and resource changes.
	/// </summary>
	public void FixedUpdate() {
		if(m_valid) {
			UpdateEnabled();
		}
	}

	public int GetCategory() {
		return m_category;
	}

	/// <summary>
	/// Returns the gating building's level: castle for 2, war academy for 1, oil barracks for 3,
	/// air barracks for 4, otherwise the owning armory. A missing building gives 0, which fails any
	/// requirement of 1 or more.
	/// </summary>
	private int GetReqBuildingLevel() {
		int level = m_armory.GetLevel();
		if(m_category == 2) { // castle element
			EntityController castle = Main.GetInstance().tagQuery.GetOne(TagEnum.castle);
			return castle != null ? castle.GetLevel() : 0;
		}
		else if(m_category == 1) { // spell
			EntityController spellFactory = Main.GetInstance().tagQuery.GetOne(TagEnum.war_academy);
			return spellFactory != null ? spellFactory.GetLevel() : 0;
		}
		else if(m_category == 3) { // oil barracks
			EntityController oilBarracks = Main.GetInstance().tagQuery.GetOne(TagEnum.oil_barracks);
			return oilBarracks != null ? oilBarracks.GetLevel() : 0;
		}
		else if(m_category == 4) { // air barracks
			EntityController airBarracks = Main.GetInstance().tagQuery.GetOne(TagEnum.air_barracks);
			return airBarracks != null ? airBarracks.GetLevel() : 0;
		}

		return level;
	}

	/// <summary>
	/// Builds the unlock tag by appending _unlocked to the spell's tag name, then scans the spell
	/// factory's upgrade levels in config order and returns the first level whose non-persistent
	/// deltas grant it. For example, if the level 3 entry lists that tag the result is 3; if no
	/// level lists it, 0.
	/// </summary>
	public int GetSpellUnlockRequirement(TagEnum spellType) {
		TagEnum spellTag = Tag.GetTagFromString(Tag.GetStringFromTag(spellType) + "_unlocked");

		foreach(UpgradeConfig config in EntityConfig.Get(TagEnum.spell_factory).upgradeHelperConfig.upgradeConfigs) {
			int factoryLevel = config.level;
			foreach(DeltaConfig delta in config.nonPersistentPlayerDeltas) {
				if(delta.tag == spellTag) {
					return factoryLevel;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Must run before the slot reacts, since it sets m_valid, which FixedUpdate and OnClick check.
	/// An unrecognised category leaves the cost fields unchanged.
	/// </summary>
	public void Init(TagEnum itemType, EntityController armory, int category) {
		m_type = itemType;
		m_armory = armory;
		m_valid = true;
		m_category = category;

		if(m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) {
			m_costType = TroopConfig.GetResearchCostType(m_type);
			m_costAmount = TroopConfig.GetResearchCostAmount(m_type);
		}
		else if(m_category == 1){
			m_costType = SpellMgr.instance.GetUpgradeCostKey(m_type);
			m_costAmount = SpellMgr.instance.GetUpgradeCostAmount(m_type);
		}

		UpdateSprite();
		UpdateUI();
		// UpdateUI already ends with UpdateEnabled and UpdateSprite, so this call only reapplies
		// the same state unless availability changed in between.
		UpdateEnabled();
	}

	/// <summary>
	/// False when no spell factory exists or its level is below GetSpellUnlockRequirement; a
	/// requirement of 0 means any existing factory counts.
	/// </summary>
	public bool IsSpellUnlocked(TagEnum spellType) {
		EntityController spellFactory = Main.GetInstance().tagQuery.GetOne(TagEnum.spell_factory);

		if(spellFactory == null) {
			return false;
		}
		else if(spellFactory.GetLevel() < GetSpellUnlockRequirement(spellType)) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// The click sound plays even for an invalid slot. The enabled flag is not consulted, so a
	/// greyed-out slot still opens the upgrade windows.
	/// </summary>
	public void OnClick() {
		AudioMgr.Play(TagEnum.ui_click);
		if(m_valid) {
			// Clicking the item currently in research opens an info-style window, passing true,
			// instead of starting a new upgrade.
			if(m_armory.GetTroopBeingResearched() == m_type) {
				if(m_category == 1) {
					WinMgr.GetInstance().ShowSpellUpgradeWin(m_type, m_armory, true);
				}
				else{
					WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_type), 0, TagEnum.NULL, true);
				}
			}
			else {
				if(m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) {
					// A maxed, unlocked troop only shows a message, and the early return skips the
					// UpdateUI below.
					if(Main.GetInstance().pm.IsTroopUnlocked(m_type) && TroopConfig.UnitAtMaxLevel(m_type)) {
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_no_more_upgrades"));
						return;
					}

					WinMgr.GetInstance().ShowTroopUpgradeWin(m_type, m_armory);
				}
				else if(m_category == 1) {
					DBG.AddEventHistory("train_spells_research");
					TryToResearchSpell();
				}

				UpdateUI();
			}
		}
	}

	public void OnOpen() {
		UpdateUI();
	}

	public void OnPress(bool state) {
	}

	/// <summary>
	/// Checks in order: maxed troops and spells fail, castle items need the troop already unlocked,
	/// and otherwise the gating building must reach the blacksmith or temple requirement. For
	/// example, a requirement of 3 with the castle at level 2 returns false. Categories outside 0
	/// to 4 get a requirement of 0.
	/// </summary>
	private bool ResearchAvailable() {
		if(m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) {
			if(Main.GetInstance().pm.IsTroopUnlocked(m_type) && TroopConfig.UnitAtMaxLevel(m_type)) {
				return false;
			}
		}

		if(m_category == 1 && SpellMgr.instance.IsMaxLevel(m_type)) {
			return false;
		}

		int requiredLevel = 0;

		if(m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) {
			requiredLevel = Util.GetBlacksmithRequirement(m_type);
		}
		else if(m_category == 1) {
			requiredLevel = Util.GetTempleRequirement(m_type);
		}

		if(m_category == 2 && Main.GetInstance().pm.IsTroopUnlocked(m_type) == false) {
			return false;
		}

		return GetReqBuildingLevel() >= requiredLevel;
	}

	/// <summary>
	/// Repaints only on a real change. This keeps FixedUpdate from rebuilding the UI every step and
	/// stops the UpdateUI, UpdateEnabled, SetEnabled chain from recursing once the flag settles.
	/// </summary>
	public void SetEnabled(bool enabled) {
		if(m_enabled != enabled) {
			m_enabled = enabled;
			UpdateUI();
		}
	}

	/// <summary>
	/// Invalidating forces m_enabled false directly, and UpdateUI then hides the icon, cost label
	/// and cost button. Making the slot valid again does not set m_enabled; the UpdateEnabled at
	/// the end of UpdateUI recomputes it.
	/// </summary>
	public void SetValid(bool valid) {
		m_valid = valid;
		if(!m_valid) {
			m_enabled = false;
		}
		UpdateUI();
	}

	/// <summary>
	/// At max level it only posts the localized message with the spell's display name inserted;
	/// otherwise it opens the spell upgrade window.
	/// </summary>
	private void TryToResearchSpell() {
		if(SpellMgr.instance.IsMaxLevel(m_type)) {
			GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trainspell_max_level"), SpellMgr.instance.GetDisplayName(m_type)));
		}
		else{
			WinMgr.GetInstance().ShowSpellUpgradeWin(m_type, m_armory);
			UpdateUI();
		}
	}

	private void Update() {
		
	}

	/// <summary>
	/// Any research in progress at the armory disables every slot; otherwise ResearchAvailable
	/// decides. SetEnabled may run a full UpdateUI, so the research-state styling below comes
	/// afterwards and overrides its colours and sprites.
	/// </summary>
	private void UpdateEnabled() {
		bool enabled = false;
		if(m_armory.IsResearching()) {
			enabled = false;
		}
		else if(ResearchAvailable()) {
			enabled = true;
		}
		SetEnabled(enabled);

		if(m_armory != null) {
			// The item in research shows the countdown window fed by GetResearchTimeLeft, hides
			// the buy button and uses the bright enabled look.
			if(m_armory.IsResearching() && m_armory.GetTroopBeingResearched() == m_type) {
				if(false == upgradingWin.activeSelf) {
					upgradingWin.SetActive(true);
				}
				timeLeftLabel.text = UIMarkup.GetTimeString(m_armory.GetResearchTimeLeft());

				buyButton.SetActive(false);
				backSprite.color = new Color32(136, 248, 243, 255);
				nameLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				backSprite.spriteName = "buildingBackground";
				itemSprite.color = Color.white;
				
			
				buyButton.transform.FindChild("BackSprite").GetComponent<UISprite>().spriteName = "ButtonGreen";
			}
			else if(m_armory.IsResearching()) {
				if(CanAfford()) {
					upgradingWin.SetActive(false);
					buyButton.SetActive(true);
					backSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					nameLabel.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
					backSprite.spriteName = "buildingBackgroundDEAD";
					itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.65f);
					
					// color will be applied later in UpdateUI, depending on enabled or not
					costLabel.color = Color.white;
					buyButton.transform.FindChild("BackSprite").GetComponent<UISprite>().spriteName = "ButtonDEAD";
				}
				else {
					upgradingWin.SetActive(false);
					buyButton.SetActive(true);
					backSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					nameLabel.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
					backSprite.spriteName = "buildingBackgroundDEAD";
					itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.65f);
					costLabel.color = new Color32(249, 86, 42, 255);
					buyButton.transform.FindChild("BackSprite").GetComponent<UISprite>().spriteName = "ButtonDEAD";
				}
			}
			else {
				// With nothing in research, this acts only while the countdown window is still
				// showing, swapping it back for the green buy button.
				if(upgradingWin.activeSelf) {
					upgradingWin.SetActive(false);
					buyButton.SetActive(true);
					buyButton.transform.FindChild("BackSprite").GetComponent<UISprite>().spriteName = "ButtonGreen";
				}
			}
		}
	}

	/// <summary>
	/// Troops show the icon for the level the next research produces: locked troops use level 1,
	/// unlocked troops below max use their level plus one, and maxed troops keep their level. For
	/// example, an unlocked troop at level 2 shows the level 3 icon. Spells use their current
	/// level.
	/// </summary>
	private void UpdateSprite() {
		string spriteName = string.Empty;
		if(m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) {
			int level = Main.GetInstance().pm.GetTroopLevel(m_type);
			
			// if user hasn't got it yet
			if(!Main.GetInstance().pm.IsTroopUnlocked(m_type)) {
				level = 1;
			}
			// might need to upgrade it
			else if(!TroopConfig.UnitAtMaxLevel(m_type)) {
				level++; // get the icon for the next level instead
			}

			spriteName = Util.GetUnitSpriteName(m_type, level, string.Empty);
			itemSprite.SetUISpriteNameUsingXmlId(spriteName);
		}
		else if(m_category == 1) {
			int level = SpellMgr.instance.GetSpellLevel(m_type);
			spriteName = Util.GetSpellSpriteName(m_type, level);
			itemSprite.SetUISpriteNameUsingXmlId(spriteName);
		}

		// Resizes the item sprite to its pixel-perfect size scaled by 1.2, even when the category
		// set no sprite name.
		WinMgr.MakePixelPerfectTimesPercent(itemSprite, 1.2f);
	}

	/// <summary>
	/// The visibility toggles and the enabled or disabled styling run for every slot; everything
	/// from the m_valid check on runs only for a valid slot.
	/// </summary>
	public void UpdateUI() {
		NGUITools.SetActive(itemSprite.gameObject, m_valid);
		NGUITools.SetActive(costLabel.gameObject, m_valid);
		NGUITools.SetActive(costButtonSprite.gameObject, m_valid);

		// The count label is hidden in every state.
		NGUITools.SetActive(countLabel.gameObject, false);

		if(m_enabled) {
			nameLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			backSprite.spriteName = "buildingBackground";
			backSprite.color = new Color32(136, 248, 243, 255);
			itemSprite.color = Color.white;
			reqLabel.gameObject.SetActive(false);
			buyButton.transform.FindChild("BackSprite").GetComponent<UISprite>().spriteName = "ButtonGreen";
			costLabel.color = Color.white;
			levelLabel.gameObject.SetActive(true);
		}
		else {
			nameLabel.color = new Color32(40, 45, 11, 174);
			backSprite.spriteName = "buildingBackgroundDEAD";
			backSprite.color = new Color32(242, 255, 195, 255);
			itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.65f);
			reqLabel.gameObject.SetActive(true);
			buyButton.transform.FindChild("BackSprite").GetComponent<UISprite>().spriteName = "ButtonGreen";
			costLabel.color = new Color32(249, 86, 42, 255);
			levelLabel.gameObject.SetActive(false);
		}

		

		if(m_valid) {
			if(m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) {
				// Costs are re-read here because an upgrade since Init changes the next level's
				// price.
				m_costType = TroopConfig.GetResearchCostType(m_type);
				m_costAmount = TroopConfig.GetResearchCostAmount(m_type);
			}
			else if(m_category == 1) {
				m_costType = SpellMgr.instance.GetUpgradeCostKey(m_type);
				m_costAmount = SpellMgr.instance.GetUpgradeCostAmount(m_type);
			}

			

			bool playerHasTroop = Main.GetInstance().pm.IsTroopUnlocked(m_type);
			bool isResearchingThis = m_armory.IsResearching() && m_armory.GetTroopBeingResearched() == m_type;

			int requiredLevel = 0;

			if(m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) {
				requiredLevel = Util.GetBlacksmithRequirement(m_type);
			}
			else if(m_category == 1) {
				requiredLevel = Util.GetTempleRequirement(m_type);
			}

			// Requirement text comes from the first matching case: an owned troop whose gating
			// building is missing or at level 0, a maxed troop, a maxed spell, then a gating
			// building below the required level. While this item is in research the label stays
			// hidden.
			if(!isResearchingThis) {
				if(GetReqBuildingLevel() < 1 && m_category != 1 && playerHasTroop) {
					string containerName = m_armory.GetDisplayName();
					if(m_category == 2) {
						containerName = Main.GetInstance().miscMessagesMgr.GetWithLoc("castle_postfix");
					}
					else if(m_category == 3) {
						containerName = Main.GetInstance().miscMessagesMgr.GetWithLoc("factory_postfix");
					}
					else if(m_category == 4) {
						containerName = Main.GetInstance().miscMessagesMgr.GetWithLoc("airstrip_postfix");
					}

					// This case always asks for level 1, naming the armory for category 0 or the
					// category's building postfix otherwise.
					string reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), 1, containerName);
					reqLabel.text = reqMessage;
					reqLabel.gameObject.SetActive(true);
				}
				else if(Main.GetInstance().pm.IsTroopUnlocked(m_type) && (m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) && TroopConfig.UnitAtMaxLevel(m_type)) {
					string reqMessage = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_no_more_upgrades");
					reqLabel.text = reqMessage;
					reqLabel.gameObject.SetActive(true);
				}
				else if(m_category == 1 && SpellMgr.instance.IsMaxLevel(m_type)) {
					string reqMessage = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_no_more_upgrades_spell");
					reqLabel.text = reqMessage;
					reqLabel.gameObject.SetActive(true);
				}
				else if(GetReqBuildingLevel() < requiredLevel) {
					// The armory-named message serves category 0; categories 1 to 4 rebuild it
					// with their own building name.
					string containerName = m_armory.GetDisplayName();

					string reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), requiredLevel, containerName);

					if(m_category == 1) {
						containerName = Main.GetInstance().miscMessagesMgr.GetWithLoc("war_academy_postfix");

						// A spell the factory has not unlocked gets the building-required wording,
						// with the factory level from GetSpellUnlockRequirement instead of the
						// temple requirement.
						if(false == IsSpellUnlocked(m_type)) {
							reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_required"), GetSpellUnlockRequirement(m_type), containerName);
						}
						else {
							reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), requiredLevel, containerName);
						}
					}
					else if(m_category == 2) {
						containerName = Main.GetInstance().miscMessagesMgr.GetWithLoc("castle_postfix");
						reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), requiredLevel, containerName);
					}
					else if(m_category == 3) {
						containerName = Main.GetInstance().miscMessagesMgr.GetWithLoc("factory_postfix");
						// Troops the player does not own yet get the building-required wording
						// rather than a level requirement.
						if(!playerHasTroop) {
							reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_required"), requiredLevel, containerName);
						}
						else {
							reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), requiredLevel, containerName);
						}
					}
					else if(m_category == 4) {
						containerName = Main.GetInstance().miscMessagesMgr.GetWithLoc("airstrip_postfix");
						if (!playerHasTroop) {
							reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_required"), requiredLevel, containerName);
						} else {
							reqMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), requiredLevel, containerName);
						}
					}

					reqLabel.text = reqMessage;
					reqLabel.gameObject.SetActive(true);
				}
				else {
					reqLabel.gameObject.SetActive(false);
				}
			}
			else {
				reqLabel.gameObject.SetActive(false);
			}

			// Unlocked troops below max are named for the level they would reach, upgrade level
			// plus one; locked or maxed troops use their base display name.
			if(m_category == 0 || m_category == 3 || m_category == 4) {
				if(playerHasTroop == false || TroopConfig.UnitAtMaxLevel(m_type) == true) {
					nameLabel.text = TroopConfig.GetDisplayName(m_type);
				}
				else {
					int level = TroopConfig.GetUpgradeLevel(m_type);
					nameLabel.text = TroopConfig.GetDisplayName(m_type, level + 1);
				}
				levelLabel.text = string.Empty;
			}
			// Castle items are named the same way and also show the next level number; for
			// example, upgrade level 2 shows level 3.
			if(m_category == 2) {
				if(playerHasTroop == false || TroopConfig.UnitAtMaxLevel(m_type) == true) {
					nameLabel.text = TroopConfig.GetDisplayName(m_type);
				}
				else {
					int level = TroopConfig.GetUpgradeLevel(m_type);
					nameLabel.text = TroopConfig.GetDisplayName(m_type, level + 1);
				}
				levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + (TroopConfig.GetUpgradeLevel(m_type) + 1);
			}
			else if(m_category == 1) { // spells
				nameLabel.text = SpellConfig.Get(m_type).GetDisplayName();
				levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + (SpellMgr.instance.GetSpellLevel(m_type) + 1);
			}

			string costText = string.Empty;
			// A disabled slot shows the plain cost, since the disabled styling already colours the
			// label; an enabled but unaffordable cost is wrapped in the error colour markup.
			if(!m_enabled) {
				costText = NumericFormatter.ToDelimitedString(m_costAmount) + string.Empty + UIMarkup.GetResourceTextIcon(m_costType);
			}
			else if(Main.GetInstance().pm.GetTotalStat(m_costType) < m_costAmount) {
				costText = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(m_costAmount) + UIMarkup.endMarkup +
					string.Empty + UIMarkup.GetResourceTextIcon(m_costType);
			}
			else {
				costText = NumericFormatter.ToDelimitedString(m_costAmount) + string.Empty + UIMarkup.GetResourceTextIcon(m_costType);
			}
			// The cost label is hidden while this item is in research; when the item is maxed or
			// the gating building is too low, the cost button is hidden too.
			if(isResearchingThis) {
				costLabel.gameObject.SetActive(false);
			}
			else {
				if((m_category == 0 || m_category == 2 || m_category == 3 || m_category == 4) && playerHasTroop && TroopConfig.UnitAtMaxLevel(m_type)) {
					costLabel.gameObject.SetActive(false);
					costButtonSprite.gameObject.SetActive(false);
				}
				else if(m_category == 1 && SpellMgr.instance.IsMaxLevel(m_type)) {
					costLabel.gameObject.SetActive(false);
					costButtonSprite.gameObject.SetActive(false);
				}
				else if(GetReqBuildingLevel() >= requiredLevel) {
					costLabel.gameObject.SetActive(true);
					costButtonSprite.gameObject.SetActive(true);
					costLabel.text = costText;
				}
				else {
					costLabel.gameObject.SetActive(false);
					costButtonSprite.gameObject.SetActive(false);
				}
			}

			// UpdateEnabled runs last so its research-state styling overrides the colours set
			// above, and UpdateSprite moves the icon to the level the next research gives.
			UpdateEnabled();
			UpdateSprite();
		}
	}
}
