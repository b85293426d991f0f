/*
 * EntityController forwards actions to whichever optional component objects it holds (troop,
 * upgrade, wonder, vault and others). Most methods check that one field and delegate to it, so
 * calling them on an entity without that component does nothing or returns a default. A few
 * methods hold their own logic. DoBuyThrough chooses between time warp, a gem confirmation popup
 * and finishing at once. DoDoubleTapAction hands the tap to the first matching component in a
 * fixed order, while DoHarvest runs the collection step of every component present.
 * DoTownHallLevelUp spreads an age increase across the town, player model, HUD and static schedule
 * flags.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class EntityController : MonoBehaviour{
	
	// fullname: EntityController.CheckAndApplyWonderRoadBonus
	public void CheckAndApplyWonderRoadBonus(EntityController wonder) {
		// Entities with no town hall component ignore the call, so it can be sent to any entity
		// without a type check.
		if (this.m_townHall != null) {
			this.m_townHall.CheckAndApplyWonderRoadBonus(wonder);
		}
	}
	
	// fullname: EntityController.CheckTownHallConnections
	public void CheckTownHallConnections(bool showMessages = true) {
		if (this.m_townHall != null) {
			this.m_townHall.CheckTownHallConnections(showMessages);
		}
	}
	
	// fullname: EntityController.ClearDonatedTroops
	public void ClearDonatedTroops() {
		if (this.m_townHall != null) {
			this.m_townHall.ClearDonatedTroops();
		}
	}
	
	// fullname: EntityController.ClearTarget
	public void ClearTarget() {
		if (this.m_troop != null) {
			this.m_troop.ClearTarget();
		}
	}
	
	// fullname: EntityController.CompleteResearch
	public void CompleteResearch(bool isTech) {
		// Age-up runs only for a non-wonder upgrade and only when isTech is false, so a wonder's
		// completion goes to FinishConstruction instead. Library and armory finish only for tech
		// research. Several branches can fire on one entity; for example, one holding both a
		// library and an armory finishes both.
		if (this.m_upgrade != null && this.m_wonder == null && !isTech) {
			this.m_upgrade.AgeUp();
		}
		if (this.m_library != null && isTech) {
			this.m_library.FinishResearch();
		}
		if (this.m_wonder != null) {
			this.m_wonder.FinishConstruction();
		}
		if (this.m_armory != null && isTech) {
			this.m_armory.FinishResearch();
		}
		// Player info is regenerated and the model saved even when no component above matched, so
		// every call ends with a save.
		Main.GetInstance().pm.GetPID().GeneratePlayerInfo();
		Main.GetInstance().SavePlayerModel();
	}
	
	// fullname: EntityController.CompletePurchaseTest
	public void CompletePurchaseTest() {
		if (this.m_draggablePurchase != null) {
			this.m_draggablePurchase.CompletePurchaseTest();
		}
	}
	
	// fullname: EntityController.ContinueCitizenJob
	public void ContinueCitizenJob(EntityController target) {
		if (this.m_citizen != null) {
			this.m_citizen.ContinueCitizenJob(target);
		}
	}
	
	// fullname: EntityController.ContributeResources
	public void ContributeResources() {
		if (this.m_wonder != null) {
			this.m_wonder.ContributeResources(false);
		}
	}
	
	// fullname: EntityController.ConvertReduction
	public float ConvertReduction() {
		if (this.m_troop != null) {
			return this.m_troop.ConvertReduction();
		}
		// Non-troop entities report a reduction of zero.
		return 0f;
	}
	
	// fullname: EntityController.CopyLayout
	public void CopyLayout(int fromIndex, int toIndex, bool fromIsWorldWar, bool toIsWorldWar) {
		// A non-critical, non-debris entity being copied into a world-war layout is invalidated at
		// the target index instead of copied. Everything else goes through isobody, including
		// every copy into a non-world-war layout.
		if (this.IsNonCritical() && !this.HasTag(TagEnum.debris) && toIsWorldWar) {
			this.InvalidateLayout(toIndex, true);
		} else {
			this.isobody.CopyLayout(fromIndex, toIndex, fromIsWorldWar, toIsWorldWar);
		}
	}
	
	// fullname: EntityController.CreateGarrisonedDefender
	public void CreateGarrisonedDefender() {
		if (this.m_garrisonedDefender != null) {
			this.m_garrisonedDefender.CreateGarrisonedDefender();
		}
	}
	
	// fullname: EntityController.DeactivateAndRecooldownGeneral
	public void DeactivateAndRecooldownGeneral(TagEnum general, int percent) {
		if (this.m_general != null) {
			this.m_general.DeactivateAndRecooldownGeneral(general, percent);
		}
	}
	
	// fullname: EntityController.DeactivateGeneral
	public void DeactivateGeneral() {
		if (this.m_general != null) {
			this.m_general.DeactivateGenerals();
		}
		if (this.m_mongolGeneral != null) {
			this.m_mongolGeneral.DeactivateGeneral();
		}
	}
	
	// fullname: EntityController.DeliverFreeMercenary
	public void DeliverFreeMercenary(string recipeName) {
		if (this.m_trade != null) {
			this.m_trade.DeliverFreeMercenary(recipeName);
		}
	}
	
	// fullname: EntityController.DeltaCitizensReadyToAttack
	public void DeltaCitizensReadyToAttack(int val) {
		if (this.m_huntable != null) {
			// The count moves by val, so a negative val lowers it; no bounds are applied here.
			this.m_huntable.numCitizensReadyToAttack += val;
		}
	}
	
	// fullname: EntityController.Deposit
	public void Deposit(TagEnum resourceKey, int resourceAmount) {
		if (this.m_vault != null) {
			this.m_vault.Deposit(resourceKey, resourceAmount);
		}
	}
	
	// fullname: EntityController.DequeueSpell
	public void DequeueSpell(TagEnum spellType) {
		if (this.m_spellFactory != null) {
			this.m_spellFactory.DequeueSpell(spellType);
		}
	}
	
	// fullname: EntityController.DequeueTroopProduction
	public void DequeueTroopProduction(TagEnum troopType) {
		if (this.m_troopFactory != null) {
			this.m_troopFactory.DequeueTroopProduction(troopType);
		}
	}
	
	// fullname: EntityController.DestroySimpleConfirmationOverlay
	public void DestroySimpleConfirmationOverlay() {
		// The overlay's own Destroy runs first for its teardown, then DestroyImmediate removes the
		// component in the same frame, so a later GetComponent in this frame finds nothing.
		if (base.GetComponent<SimpleConfirmationOverlay>() != null) {
			base.GetComponent<SimpleConfirmationOverlay>().Destroy();
			DestroyImmediate(base.GetComponent<SimpleConfirmationOverlay>());
		}
	}
	
	// fullname: EntityController.Die
	public void Die() {
		if (this.m_huntable != null) {
			this.m_huntable.Die();
		}
	}
	
	// fullname: EntityController.DisableFTUE
	public void DisableFTUE() {
		if (this.m_ftue != null) {
			this.m_ftue.DisableFTUE();
		}
	}
	
	// fullname: EntityController.ForceDisableFTUE
	public void ForceDisableFTUE() {
		if (this.m_ftue != null) {
			this.m_ftue.ForceDisableFTUE();
		}
	}
	
	// fullname: EntityController.DoBuyThrough
	public void DoBuyThrough() {
		// In time-warp mode, free jobs and jobs started while a rail is active finish directly.
		// Any other job advances the clock by its remaining job time instead of spending gems.
		if (GlobalVars.timeWarpMode) {
			if (this.IsFreeUnderFive() || RailsMgr.Instance.IsEnabled()) {
				this._DoBuyThrough();
			} else {
				Main.GetInstance().TimeWarp(this.GetJobTimeLeft());
			}
		} else if (this.pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0 && this.GetJobBuyThroughCost() > 0) {
			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_now");
			string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_task"), NumericFormatter.ToDelimitedString(this.GetJobBuyThroughCost()), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
			// The popup receives one less than the remaining job time, and _DoBuyThrough runs only
			// if the player confirms.
			WinMgr.GetInstance().ShowYesNoPopup(title, message, true, (float)(this.GetJobTimeLeft() - 1), new System.Action(this._DoBuyThrough));
		} else {
			this._DoBuyThrough();
		}
	}
	
	// fullname: EntityController.DoConvert_Defender
	public void DoConvert_Defender(float convertReduction) {
		if (this.m_troop != null) {
			this.m_troop.DoConvert_Defender(convertReduction);
		}
	}
	
	// fullname: EntityController.DoConvert
	public void DoConvert(float convertReduction) {
		if (this.m_troop != null) {
			this.m_troop.DoConvert(convertReduction);
		}
	}
	
	// fullname: EntityController.DoDamageEffect
	public void DoDamageEffect(float damageAmount) {
		if (this.m_harvest != null) {
			this.m_harvest.DoDamageEffect(damageAmount);
		}
	}
	
	// fullname: EntityController.DoDebug
	public void DoDebug() {
		if (this.m_troopFactory != null) {
			this.m_troopFactory.DoDebug();
		}
	}
	
	// fullname: EntityController.DoDoubleTapAction
	public void DoDoubleTapAction() {
		// Taps are ignored while a rail runs, in map editor mode, or when the entity cannot be
		// selected. Only the first matching component handles the tap; for example, an entity with
		// both a vault and a troop factory runs only the vault's action. Troop factories tagged
		// generalDeployBuilding fall through to the later checks.
		if (!RailsMgr.Instance.IsEnabled() && !GlobalVars.inMapEditorMode && this.CanBeSelected()) {
			if (this.m_expandSelection != null) {
				this.m_expandSelection.DoDoubleTapAction();
			} else if (this.m_vault != null) {
				this.m_vault.DoDoubleTapAction();
			} else if (this.m_troopFactory != null && !Tag.HasTag(this, TagEnum.generalDeployBuilding)) {
				this.m_troopFactory.DoDoubleTapAction();
			} else if (this.m_spellFactory != null) {
				this.m_spellFactory.DoDoubleTapAction();
			} else if (this.m_library != null) {
				this.m_library.DoDoubleTapAction();
			} else if (this.m_armory != null) {
				this.m_armory.DoDoubleTapAction();
			} else if (this.m_trade != null) {
				this.m_trade.DoDoubleTapAction();
			} else if (this.m_allianceGate != null && this.IsConstructed()) {
				this.m_allianceGate.DoDoubleTapAction();
			} else if (this.m_worldWarPlan != null && !this.IsUpgrading()) {
				this.m_worldWarPlan.DoDoubleTapAction();
			} else if (this.m_description != null) {
				this.m_description.DoDoubleTapAction();
			}

		}
	}
	
	// fullname: EntityController.DoFreeBuyThrough
	public void DoFreeBuyThrough() {
		AudioMgr.Play(TagEnum.buy_through);
		// The sound plays in both branches. An upgrading entity finishes its upgrade or expansion;
		// otherwise any of the one-off components below is completed, and more than one may run.
		if (this.IsUpgrading()) {
			if (this.m_upgrade != null) {
				this.m_upgrade.DoFreeBuyThrough();
			}
			if (this.m_expansion != null) {
				this.m_expansion.DoFreeBuyThrough();
			}
		} else {
			if (this.m_debris != null) {
				this.m_debris.DoFreeBuyThrough();
			}
			if (this.m_goldMine != null) {
				this.m_goldMine.DoFreeBuyThrough();
			}
			if (this.m_goodyHut != null) {
				this.m_goodyHut.DoFreeBuyThrough();
			}
			if (this.m_huntable != null) {
				this.m_huntable.DoFreeBuyThrough();
			}
			if (this.m_gatherable != null) {
				this.m_gatherable.DoFreeBuyThrough();
			}
		}
	}
	
	// fullname: EntityController.DoHarvest
	public void DoHarvest() {
		// When the FTUE component can harvest, it takes over: the selection is cleared and the
		// FTUE step runs, and none of the normal collection below happens.
		if (this.m_ftue != null && this.m_ftue.CanHarvest()) {
			Main.GetInstance().inputHandler.DoUnselect(false);
			this.m_ftue.Go();
		} else {
			if (this.m_emissary != null) {
				this.m_emissary.DoHarvest();
			}
			if (this.m_harvest != null) {
				this.m_harvest.DoHarvest();
			}
			if (this.m_tollCollector != null) {
				this.m_tollCollector.DoHarvest();
			}
			if (this.m_wonder != null) {
				// A constructed wonder collects all three reward kinds. Otherwise a finished
				// upgrade opens the upgrade window, and the completion window opens only if
				// building placement is allowed for this entity.
				if (this.m_wonder.IsConstructed()) {
					this.m_wonder.CollectWonderPowerSpell();
					this.m_wonder.CollectWonderPowerResourceGeneration();
					this.m_wonder.CollectWonderHireTroop();
				} else if (this.m_wonder.IsUpgradeCompleted()) {
					WinMgr.GetInstance().ShowWonderUpgrade(this);
				} else if (Util.BuildingPlacementAllowed(this, null)) {
					WinMgr.GetInstance().ShowWonderComplete(this);
				}
			}
			if (this.m_freeMercenaries != null && this.m_freeMercenaries.IsConstructed()) {
				this.m_freeMercenaries.CollectWonderHireTroop();
			}
			// The age research window is shown only for the town hall, not for other entities with
			// an upgrade component.
			if (this.m_upgrade != null && this.GetTagComponent().HasTag(TagEnum.town_hall)) {
				WinMgr.GetInstance().ShowResearchCompleteAge(this);
			}
			if (this.m_library != null) {
				WinMgr.GetInstance().ShowResearchCompleteTech(this);
			}
			if (this.m_expansion != null) {
				this.m_expansion.FinishClear();
			}
			if (this.m_armory != null) {
				this.m_armory.ShowResearchComplete();
			}
			if (this.m_technology != null) {
				this.m_technology.ShowResearchComplete();
			}
			if (this.m_leagueBoat != null) {
				this.m_leagueBoat.DoHarvest();
			}
			if (this.m_vault != null) {
				this.m_vault.DoHarvest();
			}
			if (this.m_eventGeneralBuilding != null) {
				this.m_eventGeneralBuilding.CollectGeneralPowerSpell();
			}
			if (this.m_eventPresentWorkshop != null) {
				this.m_eventPresentWorkshop.CollectPresent();
			}
			if (this.m_eventSpellFactory != null) {
				this.m_eventSpellFactory.CollectSpell();
			}
		}
	}
	
	// fullname: EntityController.DoInteruptingAnimation
	public void DoInteruptingAnimation(TagEnum action, float time) {
		this.display.DoInteruptingAnimation(action, time);
	}
	
	// fullname: EntityController.DoInteruptingAnimation_FreezeAtEnd
	public void DoInteruptingAnimation_FreezeAtEnd(TagEnum action, float time) {
		this.display.DoInteruptingAnimation_FreezeAtEnd(action, time);
	}
	
	// fullname: EntityController.DoRebate
	private void DoRebate(EntityController ec, ref TagEnum key, ref int total_value, bool isUpdate = true, int numPreviousAdded = 0) {
		// The rebate comes from ec's upgrade component, so ec must have one. Analytics receive the
		// stat and max stat read before SimAdd raises the stat.
		KeyValuePair<TagEnum, int> rebate = ec.m_upgrade.GetRebate(isUpdate, numPreviousAdded);
		int totalStat = this.pm.GetTotalStat(rebate.Key);
		int totalMaxStat = this.pm.GetTotalMaxStat(rebate.Key);
		Analytics.GetEvent<EarnEvent>().Rebate(this, rebate.Key, rebate.Value, totalStat, totalMaxStat);
		this.pm.SimAdd(rebate.Key, rebate.Value);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(rebate.Key, rebate.Value, BgAnalysis.ChangeReason.BUILD_BONUS);
		// The key is overwritten and the value accumulated, so repeated calls build one total for
		// a single message. For example, rebates of 50 and 30 give total_value 80 under the second
		// rebate's key.
		key = rebate.Key;
		total_value += rebate.Value;
	}
	
	// fullname: EntityController.DoRebateMessage
	private void DoRebateMessage(TagEnum rebate_key, int rebate_value, bool isUpdate = true) {
		// Level 0 or below, or any non-update call, uses the construction text. Level 2 with
		// isUpdate true uses the upgrade text.
		string messageKey = (this.GetLevel() <= 0 || !isUpdate) ? "construction_complete_rebate" : "upgrade_complete_rebate";
		GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(messageKey), NumericFormatter.ToDelimitedString(rebate_value), UIMarkup.GetResourceTextIcon(rebate_key), this.GetDisplayName()));
	}
	
	// fullname: EntityController.DoResearchBuyThrough
	public void DoResearchBuyThrough() {
		if (this.m_spellResearch != null) {
			this.m_spellResearch.DoResearchBuyThrough();
		}
	}
	
	// fullname: EntityController.DoResearchBuyThrough
	public void DoResearchBuyThrough(int buyoutCost, System.Action noCallback = null) {
		// A positive cost asks for gem confirmation before _DoResearchBuyThrough runs. A zero or
		// negative cost goes straight to the armory, so this path relies on the entity having an
		// armory component.
		if (buyoutCost > 0) {
			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_now");
			string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_task"), NumericFormatter.ToDelimitedString(buyoutCost), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
			WinMgr.GetInstance().ShowYesNoPopup(title, message, true, this.GetResearchTimeLeft() - 1f, new System.Action(this._DoResearchBuyThrough));
		} else {
			this.m_armory.DoBuyThrough();
		}
	}
	
	// fullname: EntityController.DoTownHallLevelUp
	private void DoTownHallLevelUp() {
		// The age_up sound takes a callback that fades the music back in once the sound finishes.
		AudioMgr.FadeOutMusic();
		AudioMgr.Play(TagEnum.age_up, new System.Action(this.FadeInMusicAfterAgeUp));
		string ageText = this.m_upgrade.level.ToString();
		(Main.GetInstance().pm.attribs.attribs)["AGE"] = ageText;
		GlobalMessage.AgeUp(this.m_upgrade.level);
		Main.GetInstance().RefreshNationSpecificDisplays();
		// Every simulated object drops its caches so that values derived before the age change are
		// rebuilt.
		foreach (EntityController simulated in Main.GetInstance().GetObjectsInSimulation()) {
			simulated.InvalidateCaches();
		} foreach (EntityController citizen in Main.GetInstance().tagQuery.Get(TagEnum.citizen)) {
			// Each citizen celebrates for 5 and triggers its own celebrate sound, so the sound is
			// requested once per citizen.
			citizen.DoInteruptingAnimation(TagEnum.celebrate, 5f);
			AudioMgr.Play(TagEnum.citizen, AudioClipAction.Celebrate);
		}
		ParticleEffectsMgr.instance.Play(TagEnum.ageUp, this);
		ParticleEffectsMgr.instance.Play(TagEnum.fireworks, this);
		AudioMgr.Play(TagEnum.fireworks);
		foreach (EntityController home in Main.GetInstance().tagQuery.Get(TagEnum.citizen_home)) {
			ParticleEffectsMgr.instance.Play(TagEnum.ageUp, home);
			ParticleEffectsMgr.instance.Play(TagEnum.fireworks, home);
		}
		// Reaching level 3 grants the new-player treaty. The shield ends at the current unwarped
		// time plus the treaty length, and that end time is written to the status model, the
		// server query and the HUD.
		if (this.m_upgrade.level == 3) {
			PlayerStatusModel statusModel = Main.GetInstance().player.GetPlayerStatusModel();
			double treatyLength = PeaceTreatyConfig.Get(TagEnum.treaty_new_player).GetTreatyLength(this.pm, true);
			double shieldEndTime = Main.getUnwarpedTime() + treatyLength;
			statusModel.shieldEndTime = shieldEndTime;
			PlayerStatusQuery.Update(statusModel);
			Analytics.Platform.ShieldEvent("on", "initial", treatyLength);
			Main.GetInstance().ResetLeagueSprite();
			HudWinController hudWin = WinMgr.GetInstance().hudWin;
			hudWin.SetShieldEndTime(statusModel.shieldEndTime);
			hudWin.UpdateButtons();
			// The peace treaty rail starts only when no rail is active. The map editor FTUE is
			// scheduled through a static flag whether or not the rail started.
			if (RailsMgr.Instance.RailId == null) {
				RailsMgr.Instance.Go("peace_treaty");
			}
			EntityController.m_scheduleMapEditorFTUE = true;
			Main.GetInstance().EnsureIndustrialBlessing();
		}
		if (this.m_upgrade.level == 4) {
			WinMgr.GetInstance().hudWin.UpdateButtons();
		}
		// At the nation-change age the revolution rail starts at once when no rail is active;
		// otherwise a static flag schedules it for later.
		if (this.m_upgrade.level == GlobalVars.NATION_CHANGE_AGE) {
			if (RailsMgr.Instance.RailId == null) {
				RailsMgr.Instance.Go("revolution_button");
			} else {
				EntityController.m_scheduleRevolutionFTUE = true;
			}
		}
		Main.GetInstance().pm.EnableAllStoreNotifications();
		QuestMgr.SetLifetimeStat(TagEnum.age_up, this.GetLevel());
		Analytics.Platform.UserEvent(TagEnum.event_ageup);
		if (GlobalVars.CTW_EVENTS_ENABLED && GlobalVars.CTW_EVENT_ACTIVE) {
			CTWEventMgr ctwEventMgr = Main.GetInstance().campaignMgr.GetCTWEventMgr();
			// Unseen battle notifications rise only when the count is zero or below, so this path
			// never raises it past one.
			if (ctwEventMgr.DoesPlayerMeetAgeRequirement(this.pm) && Main.GetInstance().pm.GetUnseenBattleNotifs() <= 0) {
				Main.GetInstance().pm.IncrementUnseenBattleNotifs();
			}
		}
		// The rerate prompt is triggered only for ages above 4.
		if (this.m_upgrade.level > 4) {
			Main.GetInstance().RerateApp();
		}
		Main.GetInstance().GetServer().PlayerAgeAverageTime();
		// The market badge shows the total from the market window while any tab notification is
		// active and is hidden otherwise.
		if (Main.GetInstance().pm.AnyTabNotificationActive()) {
			if (!WinMgr.GetInstance().hudWin.marketNotifPanel.activeSelf) {
				WinMgr.GetInstance().hudWin.marketNotifPanel.SetActive(true);
			}
			WinMgr.GetInstance().hudWin.marketNotifLabel.text = WinMgr.GetInstance().marketWin.GetNotifPanelTotal().ToString();
		} else {
			WinMgr.GetInstance().hudWin.marketNotifPanel.SetActive(false);
		}
	}

	// fullname: EntityController.DoTrainingBuyThrough
	public void DoTrainingBuyThrough(int buyoutCost) {
		// Same pattern as research buy-through: a positive cost needs confirmation, while zero or
		// less calls the troop factory directly with an empty string.
		if (buyoutCost > 0) {
			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_now");
			string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_task"), NumericFormatter.ToDelimitedString(buyoutCost), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
			WinMgr.GetInstance().ShowYesNoPopup(title, message, true, this.GetResearchTimeLeft() - 1f, new System.Action(this._DoTrainingBuyThrough));
		} else {
			this.m_troopFactory.DoBuyThrough(string.Empty);
		}
	}
	
	// fullname: EntityController.DoTroopDonation
	public void DoTroopDonation(TagEnum troopType) {
		// Both steps can run: the troop leaves the container, and a camp also records the
		// donation.
		if (this.m_troopContainer != null) {
			this.m_troopContainer.RemoveTroop(troopType);
		}
		if (this.m_troopCamp != null) {
			this.m_troopCamp.DonateTroop(troopType);
		}
	}
	
	// fullname: EntityController.DoWave
	public void DoWave() {
		if (this.m_citizen != null) {
			this.m_citizen.DoWave();
		}
	}
	
	// fullname: EntityController.DropLoot
	public EntityController DropLoot()  {
		if (this.m_caravan != null) {
			return this.m_caravan.DropLoot();
		}
		return null;
	}
	
	// fullname: EntityController.EndPurchaseMode
	public void EndPurchaseMode() {
		if (this.m_multidrop != null) {
			this.m_multidrop.EndPurchaseMode();
		}
		if (this.m_draggablePurchase != null) {
			this.m_draggablePurchase.EndPurchaseMode();
		}
	}
	
	// fullname: EntityController.EndRoadBuffMode
	public void EndRoadBuffMode() {
		// Roads are matched by entityId and use m_road directly. Other entities go to their
		// building component, and a gatherable component is always notified as well.
		if (this.entityId == TagEnum.road) {
			this.m_road.EndRoadBuffMode();
		} else if (this.m_building != null) {
			this.m_building.EndRoadBuffMode();
		}
		if (this.m_gatherable != null) {
			this.m_gatherable.EndRoadBuffMode();
		}
	}
	
	// fullname: EntityController.EnqueueSpell
	public void EnqueueSpell(TagEnum spellType) {
		if (this.m_spellFactory != null) {
			this.m_spellFactory.EnqueueSpell(spellType);
		}
	}
	
	// fullname: EntityController.EnqueueTroopProduction
	public void EnqueueTroopProduction(TagEnum troopType) {
		if (this.m_troopFactory != null) {
			this.m_troopFactory.EnqueueTroopProduction(troopType);
		}
	}
	
	// fullname: EntityController.EveryoneReadyToAttack
	public bool EveryoneReadyToAttack() {
		// Non-huntable entities always report false.
		return this.m_huntable != null && this.m_huntable.EveryoneReadyToAttack();
	}
	
	// fullname: EntityController.ExitDraggablePlacementMode
	public void ExitDraggablePlacementMode() {
		if (this.m_draggablePlacement != null) {
			this.m_draggablePlacement.ExitDraggablePlacementMode();
		}
	}
	
	// fullname: EntityController.FillUIStyleData
	public void FillUIStyleData(UIStyleData uiStyleData) {
		if (this.m_uiStyleHelper != null) {
			this.m_uiStyleHelper.FillUIStyleData(uiStyleData);
		}
	}

}
