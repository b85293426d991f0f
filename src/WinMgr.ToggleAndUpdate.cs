/*
 * Opens, toggles and refreshes the game's windows, and each frame turns the Escape key into a back
 * action. Toggle methods read a window's activeSelf and pass the opposite value to
 * SetActiveAnimated, and several open paths call CloseUIs first. Properties such as herosWin,
 * achievementWin and bagWin build their window from a prefab on first read, so a show or toggle
 * call can create the window; update methods that test the backing field first skip windows not
 * yet built. Update runs the close callback of the last entry in m_openedWindows, and
 * TryToFreeUpMemory passes backing fields by ref to destroy helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

public partial class WinMgr
{		
	public void ShowWorldWarChooseParticipants() { 
		// The window is activated before Show runs on it.
		SetActiveAnimated(worldWarChooseParticipants.gameObject, true, null); 
		worldWarChooseParticipants.Show(); 
	} 
} 

public partial class WinMgr
{		
	public void ShowWorldWarDonateTroopsWin(string territoryName) { 
		// The territory name goes only to Open; activation does not depend on it.
		SetActiveAnimated(worldWarDonateTroopsWin.gameObject, true, null); 
		worldWarDonateTroopsWin.Open(territoryName); 
	} 
} 


public partial class WinMgr
{		
	public void ShowHerosWin(EntityController entity, List<Equipment> equipments, List<HeroData> _heros, HerosWinController.HeroTab table, TagEnum startHero = TagEnum.NULL, Action CloseCall = null) {
	// The whole setup runs inside a PrintProfileScope labelled HerosWin, which the using block
	// disposes even if Init or Open throws.
	using (PrintProfileScope profileScope = new PrintProfileScope("HerosWin")) { 
		SetActiveAnimated(herosWin.gameObject, true, null); 
		// m_herosWin is used directly here, and it is non-null only because reading herosWin on
		// the line above builds it from the HerosWin prefab when missing; swapping these two lines
		// would break that.
		m_herosWin.Init(entity, equipments, _heros, table, startHero, CloseCall);
		herosWin.Open(); 
  } 
	} 
} 

public partial class WinMgr
{	
	public void ShowHerosWinWithHero(TagEnum hero = TagEnum.NULL, Action CloseCall = null, HerosWinController.HeroTab table = HerosWinController.HeroTab.LEVELUP) { 
		// The hero window is reached through the entity tagged generalDeployBuilding, so that
		// entity must exist; the as cast gives null if the found object is not an
		// EntityController.
		EntityController GD = Main.GetInstance().tagQuery.GetOne (TagEnum.generalDeployBuilding) as EntityController;
		GD.ShowHero(hero, CloseCall, table); 		
	} 
}

public partial class WinMgr
{		
	public void ShowWorldWarHud() { 
		// With no world-war HUD this method does nothing.
		if (worldWarHud != null) {
			SetActiveAnimated(worldWarHud.gameObject, true, null);
		}
	} 
} 


public partial class WinMgr
{		
	public void ShowWorldWarInfo() { 
		SetActiveAnimated(worldWarInfo.gameObject, true, null); 
		// The refresh runs after activation on every call.
		worldWarInfo.UpdateUI(); 
	} 
} 

public partial class WinMgr
{		
	public void ShowWorldWarInstant() { 
		// Other UIs and the HUD are cleared before the world-war window and its HUD open, and each
		// is refreshed right after it is activated.
		CloseUIs();
		(this as WinMgr).HideHudWin();	
		
		SetActiveAnimated(worldWarWin.gameObject, true, null); 
		worldWarWin.UpdateUI(); 	
		SetActiveAnimated(worldWarHud.gameObject, true, null); 
		worldWarHud.UpdateUI(); 
		
		// Main camera rendering stays off while this view is up; ToggleAllianceManagerWin and the
		// Escape path in Update are the places here that turn it back on.
		Main.GetInstance().SetMainCameraRender(false);
	} 
} 


public partial class WinMgr
{		
	public void ShowWorldWarPlans(WorldWarPlanMgr planMgr) { 
		SetActiveAnimated(worldWarPlansWin.gameObject, true, null); 
		worldWarPlansWin.ShowPlanWin(planMgr); 
	} 
} 


public partial class WinMgr
{		
	public void ShowWorldWarPostScreen() { 
		// If either alliance is missing, the post screen is not shown and nothing else happens.
		if (Main.GetInstance().worldWarMgr.GetGoodAlliance() != null && Main.GetInstance().worldWarMgr.GetBadAlliance() != null) { 
				SetActiveAnimated(worldWarPostScreen.gameObject, true, null); 
				worldWarPostScreen.UpdateUI() ;
		} 
	} 
} 


public partial class WinMgr
{		
	public void ShowWorldWarReport() { 
		SetActiveAnimated(worldWarReport.gameObject, true, null); 
		worldWarReport.UpdateUI() ; 	
	} 
} 


public partial class WinMgr
{		
	public void ShowYesNoPopup(string title, string body, Action okCallback) { 
		// Forwards with autoClose off, zero seconds and no no-callback.
		this.ShowYesNoPopup(title, body, false, 0f, okCallback, null); 
	} 
}

public partial class WinMgr
{		
	/// <summary>
	/// Shows the yes/no popup with an update callback that is passed on to the popup.
	/// </summary>
	public void ShowYesNoPopup(string title, string body, Action<PopupWinController> onUpdate, Action okCallback) { 
		 // The yes and no labels are looked up by localisation key on every call; unlike the other
		 // overloads, no no-callback or auto-close setting reaches the popup.
		 var okLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_yes");
    var noLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_no");
    okCancelWin.Popup(title, body, onUpdate, okCallback, okLabel, noLabel);		
	} 
} 



public partial class WinMgr
{		
	public void ShowYesNoPopup(string title, string body, Action okCallback, Action noCallback) { 
		// Same defaults as the two-argument form, but keeps the no-callback.
		this.ShowYesNoPopup(title, body, false, 0f, okCallback, noCallback); 
	} 
} 



public partial class WinMgr
{		
	public void ShowYesNoPopup(string title, string body, bool autoClose, float secondsToAutoClose, Action okCallback) {
		// Keeps the auto-close settings and passes null for the no-callback.
		this.ShowYesNoPopup(title, body, autoClose, secondsToAutoClose, okCallback, null); 
	} 
} 

public partial class WinMgr
{		

	public void ShowYesNoPopup(string title, string body, bool autoClose, float secondsToAutoClose, Action okCallback, Action noCallback) { 
    // Every other ShowYesNoPopup overload except the onUpdate one ends here, so label lookup lives
    // in one place.
    var okLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_yes");
    var noLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_no");
    okCancelWin.Popup(title, body, autoClose, secondsToAutoClose, okCallback, okLabel, noCallback, noLabel);
	} 
} 


public partial class WinMgr
{		
	public void StartLoadingBarStep(String step, float estimatedTime) { 
		// The step is logged with 0 after the loading step starts.
		loadingWin.StartLoadingStep(step, estimatedTime); 	
		
		// We use this method to help track our time...
		Util.StopWatchLog(step, 0);
	} 
} 


public partial class WinMgr
{		
	public void StopSpecialDeal() { 
		hudWin.StopSpecialDeal(); 
	} 
} 

public partial class WinMgr
{		
	public void TempInitCombatTestStuff(BXmlNode config) { 
		// The flag is set before the window is built, so the window is created and given config
		// once; later calls ignore their config. ToggleCombatTest relies on this having run first.
		if (!m_hasInitCombatTest) {
			m_hasInitCombatTest = true;
			m_combatTestDeployTroopWin = GetOneFromPrefab("CombatTestDeployTroopWin",true,false).GetComponent<CombatTestDeployTroopWinController>();
			m_combatTestDeployTroopWin.Init(config);
		}
		
	} 
} 

public partial class WinMgr
{
		public void ToggleAchievementWin() {
		// The open state is read before CloseUIs runs, so the branch follows the state at the time
		// of the call rather than after closing.
		bool toggle = achievementWin.gameObject.activeSelf;
		// Keep track of windows that are open so closing is simple
		GetInstance().CloseUIs();
		
		// When opening the achievements window, hide the quest button
		if(toggle) 
		{
			laypWin.HideQuestEntry = false;
			SetActiveAnimated(achievementWin.gameObject, false);
			// After closing, the backing field goes by ref to FreeMemoryIfClose; if it ends up
			// null, the achievementWin property rebuilds and re-Inits the window on next read.
			FreeMemoryIfClose<AchievementWinController>(ref m_achievementWin);
		}
		else
		{
			laypWin.HideQuestEntry = true;
			SetActiveAnimated(achievementWin.gameObject, true);
			// Refresh runs only on the opening branch, after activation.
			achievementWin.gameObject.GetComponent<BaseDragMove<Achievement>>().Refresh();
		}
	}	
}	


public partial class WinMgr
{
	public void ShowCdKeyWin() {
			// Other UIs are closed before opening; HideCdKeyWin does not close anything else.
			GetInstance().CloseUIs();
			SetActiveAnimated(cdkeyWin.gameObject, true);
	}
	
	public void HideCdKeyWin() {
			SetActiveAnimated(cdkeyWin.gameObject, false);
	}
}

public partial class WinMgr
{	
	public void CreateBagWin() {
		// The saving animation brackets the tab refresh and the activation below.
		ShowSavingAnimation();

		GetInstance().CloseUIs();
		// Reading bagWin creates the KnapsackPanel and runs init on its CellsControl if needed;
		// tab dots and the refresh hook are set only once isInit is true.
		if(bagWin.GetComponent<CellsControl>().isInit) {
			bagWin.GetComponent<CellsControl>().ClickTagPage(BagTag.all);
			var itemList = new List<ItemBase>();
			itemList.AddRange(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagMaterial));
			// A tab's dot shows when any of its goods has notifyState equal to 1; an empty tab has
			// no dot.
			bagWin.GetComponent<CellsControl>().materialsNotifSprite.SetActive(itemList.Exists(p => p.notifyState==1));
			
			// One list is cleared and reused per category; for example, one gift item with
			// notifyState 1 turns giftNotifSprite on, while no such item turns it off.
			itemList.Clear();
			itemList.AddRange(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip));
			bagWin.GetComponent<CellsControl>().equipNotifSprite.SetActive(itemList.Exists(p => p.notifyState==1));
			
			itemList.Clear();
			itemList.AddRange(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagGift));
			bagWin.GetComponent<CellsControl>().giftNotifSprite.SetActive(itemList.Exists(p => p.notifyState==1));
			
			itemList.Clear();
			itemList.AddRange(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagCultural));
			bagWin.GetComponent<CellsControl>().cultureNotifSprite.SetActive(itemList.Exists(p => p.notifyState==1));
			
			itemList.Clear();
			// A static delegate now points at this window's UpdateGoodsOnKnapsack, so a bag
			// refresh can be triggered without a reference to the window.
			CellsControl.RefreshBagData = bagWin.GetComponent<CellsControl>().UpdateGoodsOnKnapsack;
		}
		
		SetActiveAnimated(bagWin.gameObject, true);
		HideSavingAnimation();
	}
	
	public void CreateUseWin() {
		// Plain flip with no CloseUIs and no refresh.
		bool toggle = !useWin.gameObject.activeSelf;
		SetActiveAnimated(useWin.gameObject, toggle);
	}	
}

public partial class WinMgr
{		
	public void ToggleAllianceManagerWin() {
		// When the window is open and about to close, the donated troops window is hidden first.
		if(AllianceWin.gameObject.activeSelf)
		{
			HideDonatedTroopsWin();
		}
		
		SetActiveAnimated(AllianceWin.gameObject, !AllianceWin.gameObject.activeSelf);
		// activeSelf is read again after SetActiveAnimated, so the camera flag is the inverse of
		// whatever state the window reports at that point.
		Main.GetInstance().SetMainCameraRender(!AllianceWin.gameObject.activeSelf);
	} 
} 


public partial class WinMgr
{
	public void ToggleAttackHistoryLoginWin() { 
		// UpdateUI(true) runs before the flip, on both opening and closing.
		attackHistoryLoginWin.UpdateUI(true);
		SetActiveAnimated(attackHistoryLoginWin.gameObject, !attackHistoryLoginWin.gameObject.activeSelf); 
	}
}

public partial class WinMgr
{		
	/// <summary>
	/// The controller handles its own toggling here.
	/// </summary>
	public void ToggleAttackHistoryWin() {  attackHistoryWin.Toggle(); }
}

public partial class WinMgr
{
	public void ToggleClanInfo() { 
		SetActiveAnimated(clanInfoWin.gameObject, !clanInfoWin.gameObject.activeSelf); 
		// UpdateUI runs in both directions, after the flip.
		clanInfoWin.UpdateUI(); 
	} 
} 

public partial class WinMgr
{		
		/// <summary>
		/// Needs TempInitCombatTestStuff to have run, since only it assigns
		/// m_combatTestDeployTroopWin.
		/// </summary>
		public void ToggleCombatTest() { SetActiveAnimated(m_combatTestDeployTroopWin.gameObject, !m_combatTestDeployTroopWin.gameObject.activeSelf); }
} 

public partial class WinMgr
{
	public void ToggleCustomerSupport() { 
		// The controller itself is passed rather than its gameObject, as with wonderSelectWin.
		SetActiveAnimated(customerSupportWin, !customerSupportWin.gameObject.activeSelf); 
	} 
} 

public partial class WinMgr
{
	public void ToggleLevelBuilder() { 
		SetActiveAnimated(randomLevelBuilderWin.gameObject, !randomLevelBuilderWin.gameObject.activeSelf); 
	} 
} 

public partial class WinMgr
{
	public void ToggleLibrary() { 
		SetActiveAnimated(libraryWin.gameObject, !libraryWin.gameObject.activeSelf); 
	} 
} 

public partial class WinMgr
{		
	public void ToggleObjectViewWin() { 
		SetActiveAnimated(objectViewWin.gameObject, !objectViewWin.gameObject.activeSelf); 
	} 
} 

public partial class WinMgr
{		
	public void ToggleQuestWin() { 
		bool toggle = questWin.gameObject.activeSelf;
		// Keep track of windows that are open so closing is simple
		GetInstance().CloseUIs();
			
		if(toggle) 
		{
			// If CanClose refuses, the window stays open and HideQuestEntry is left true.
			if(questWin.CanClose())
			{
				laypWin.HideQuestEntry = false;
				SetActiveAnimated(questWin.gameObject, false);
			}
		}
		else
		{
			laypWin.HideQuestEntry = true;
			SetActiveAnimated(questWin.gameObject, true);
		}		
		
		
		// UpdateUI runs in every branch, including after a close.
		questWin.UpdateUI();	 
	} 
} 


public partial class WinMgr
{		
	public void ToggleReplays() { 
		SetActiveAnimated(replaysWin.gameObject, !replaysWin.gameObject.activeSelf); 
		replaysWin.UpdateUI(); 
	} 
} 


public partial class WinMgr
{		
	public void ToggleWonderSelect() { 
		SetActiveAnimated(wonderSelectWin, !wonderSelectWin.gameObject.activeSelf); 
	} 
} 


public partial class WinMgr
{
	public void ToggleWorldEditor() { 
		worldEditorWin.UpdateUI(); 
		SetActiveAnimated(worldEditorWin.gameObject, !worldEditorWin.gameObject.activeSelf); 
	} 
} 
public partial class WinMgr
{		
	public void TryToFreeUpMemory() {
		// The loading windows are destroyed only when sparse memory mode is off; the rest are
		// tried in every case.
		if(GlobalVars.SparseMemoryMode == false)
		{
			DestroyMonobehaviorIfInactive<LoadingWinController>(ref m_loadingWin);
			DestroyMonobehaviorIfInactive<LoadingGlobeWinController>(ref m_loadingGlobeWin);
		}
		DestroyWorldWarMapStuffIfInactive();

		DestroyMonobehaviorIfInactive<CombatSelectWinController>(ref m_combatSelectWin);
		DestroyMonobehaviorIfInactive<TrainTroopsWinController>(ref m_trainTroopsWin);
		DestroyMonobehaviorIfInactive<TrainNavWinController>(ref m_trainNavWin);
		DestroyMonobehaviorIfInactive<TrainGeneralWinController>(ref m_trainGeneralWin);
		DestroyMonobehaviorIfInactive<TrainSpellsWinController>(ref m_trainSpellsWin);
		DestroyMonobehaviorIfInactive<MercWinController>(ref m_mercWin);
		DestroyMonobehaviorIfInactive<RetrainArmyWinController>(ref m_retrainArmyWin);
		DestroyMonobehaviorIfInactive<MarketWinController>(ref m_marketWin);
		DestroyMonobehaviorIfInactive<AchievementWinController>(ref m_achievementWin);
		DestroyMonobehaviorIfInactive<HerosWinController>(ref m_herosWin);
		DestroyMonobehaviorIfInactive<AttackHistoryWinController>(ref m_attackHistoryWin);
		DestroyMonobehaviorIfInactive<SpecialDealWinController>(ref m_specialDealWin);
		DestroyMonobehaviorIfInactive<ReplayHudController>(ref m_replayHud);
		DestroyMonobehaviorIfInactive<ReplayResultWinController>(ref m_replayResultWin);
		// The three popup fields share one controller type but are separate instances, so each is
		// handled on its own.
		DestroyMonobehaviorIfInactive<PopupWinController>(ref m_okCancelWin);
		DestroyMonobehaviorIfInactive<PopupWinController>(ref m_okCloseWin);
		DestroyMonobehaviorIfInactive<PopupWinController>(ref m_confirmWin);
		DestroyGameObjectIfInactive(ref m_battleReplayWin);
		DestroyChatWinIfOpen();
		
	}
}	



public partial class WinMgr
{		
	public void TryTradeGoodAnimation() {
		// At most one queued item starts per call, and only while no trade-good animation is
		// flagged as playing; with three queued, one call starts the first and leaves two.
		if (m_tradeGoodMessageQueue != null &&	m_tradeGoodMessageQueue.Count > 0 && !m_tradeGoodMessagePlaying)  
		{
			var c = m_tradeGoodMessageQueue[0];
			AnimateTradeGoodIntoInventory(c.Key, c.Value);
			// The head is removed only after its animation has been started.
			m_tradeGoodMessageQueue.RemoveAt(0);
		}
		
	}
}



public partial class WinMgr
{		
	public void UnlockRemainingPlayers() {
		combatSelectWin.UnlockRemainingPlayers(); 
	} 
}

public partial class WinMgr
{		
	private void Update() {
		// Mirror the backbutton functionality
		if (Input.GetKeyDown (KeyCode.Escape) && Main.GetInstance().IsSimulationRunning() && !GlobalVars.isPossiblyIdle && !GlobalVars.isPossiblyAFK && !GlobalVars.inPersistenceError){
			// In a replay, Escape returns home and does nothing else.
			if (Main.GetInstance().IsInReplay())
			{
				Main.GetInstance().GoHomeFromBattle();
				return;
			}
			
			// The exit prompt shows when no windows are recorded, and also during FTUE or while
			// RailsMgr is enabled even if windows are open.
			if(m_openedWindows.Count == 0 || Main.GetInstance().pm.IsInFTUE() || RailsMgr.Instance.IsEnabled()) {
				ShowExitPrompt();
			}
			else {
				// The last entry is treated as the top window; it is not removed here, so the
				// count check below sees only what the callback itself changed.
				var topWindow = m_openedWindows[m_openedWindows.Count-1];
				var callback = topWindow.Value;
				if (callback != null) {
					callback();
				}
				
				// A new object named android_back_button is created and passed to
				// RailsMgr.OnUIClick, so the back press is reported like a click on that object.
				var go = new GameObject();
				go.name = "android_back_button";
				RailsMgr.Instance.OnUIClick(go);
				
				
				
				// Camera rendering and the lower HUD come back only when the callback has emptied
				// the open-window list.
				if (m_openedWindows.Count == 0) {
					Main.GetInstance().SetMainCameraRender(true);
					
					SetLowerHUDActive(true);
				}
			}
		}
	}
}   


public partial class WinMgr
{		
	/// <summary>
	/// Both the general UI and every slot are refreshed on each call.
	/// </summary>
	public void UpdateGeneralUI() { trainGeneralWin.UpdateUI(); trainGeneralWin.UpdateAllSlotsUI(); } 
} 


public partial class WinMgr
{		
	public void UpdateInventoryWin() { hudWin.UpdateInventoryWin(); } 
} 


public partial class WinMgr
{		
	
	public void UpdateMercWin() { 
		// The backing field is checked so a window that was never built or was freed is skipped,
		// not created just to be updated.
		if (m_mercWin != null && m_mercWin.gameObject.activeSelf) { mercWin.UpdateUI(); }
	} 
} 


public partial class WinMgr
{	
	public void UpdateNavgrid() {
		trainNavWin.UpdateNavgrid(); 
	}
} 


public partial class WinMgr
{
	public void UpdateSettingsWin() { 
		// Refreshes only while isSettingsShown is set.
		if(isSettingsShown) 
			 { settingsWin.UpdateUI(); }
	} 
}

public partial class WinMgr
{		
	public void UpdateSpellQueueWin() { 
		trainSpellsWin.UpdateQueueWin(); 
	} 
}


public partial class WinMgr
{		
	public void UpdateTradeWin() {
		// Same pattern as UpdateMercWin: refresh only an existing, active window.
		if (m_collectionsWin != null && m_collectionsWin.gameObject.activeSelf) { collectionsWin.UpdateUI(); }
	} 
} 


public partial class WinMgr
{		
	public void UpdateWorldWarHudRetrainButton() {
		// The null test uses the field before the property is read, so the HUD is not built just
		// to update its retrain button.
		if (m_worldWarHud != null && worldWarHud.gameObject.activeSelf) { worldWarHud.UpdateRetrainButton(); }
	} 
} 


public partial class WinMgr {
	
    public static void WireUpCloseButton(GameObject winController, GameObject closeButton, Action onClose = null)
    {
       // Each call adds a new InputHandler, so wiring the same button twice closes twice and runs
       // onClose twice; GetInstance is resolved at click time, and onClose runs after the close
       // request.
       closeButton.AddComponent<InputHandler>().OnClickEventCallback += delegate
        {
            GetInstance().SetActiveAnimated(winController, false);
            if (onClose != null)
            {
                onClose();
            }
        };
    }
}
