/*
 * Opens the game's windows and popups on demand. Most Show methods follow the same order:
 * optionally close other UIs with CloseUIs, activate the window's GameObject through
 * SetActiveAnimated, then pass data to the window's controller. Some also tell GameInput that a
 * window opened, lock camera panning or turn taps into clicks while a rails sequence runs, or turn
 * off main-camera rendering for full-screen windows. Flags such as isActivityShow, isMarketShown
 * and revolutionWindowActive are set here for other WinMgr code to read. The popup helpers look up
 * localized button labels and forward to shared popup controllers, and CheckCost runs an action at
 * once or first offers to cover a missing resource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EquipmentSystem;


public partial class WinMgr : MonoBehaviour
{
	public void ShowConfirmPopupWithUpdate(string title, Action<PopupWinController> onUpdate, Action okCallback, string okLabel, Action closeCallback = null)
	{
		// Uses the update-callback form of Popup instead of a body string, and passes an empty
		// cancel label.
		confirmWin.Popup(title, onUpdate, okCallback, okLabel, closeCallback, string.Empty);
	}  
   
   public void ShowCreditsWin()
   {
       // Other UIs are closed first so the credits window opens on its own.
       CloseUIs();
       SetActiveAnimated(creditsWin, true);
   }
   public void ShowLoginByEmailWin(Action cancelCallBack=null)
   {
       // Input is told a window is opening before CloseUIs runs.
       Main.GetInstance().GameInput.OnOpenWindow();
       CloseUIs();
       SetActiveAnimated(loginByEmail, true);
       // The cancel callback is only replaced when one is given; with null, LoginByEmail keeps
       // whatever callback it already has.
       if (cancelCallBack!= null)
       {
        loginByEmail.GetComponent<LoginByEmail>().SetCallBack(cancelCallBack);
       }
       // While rails mode is enabled, camera panning is locked unless the main camera carries a
       // UIFollowTarget component.
       if(RailsMgr.Instance.IsEnabled())
       {
		   if(Camera.main.gameObject.GetComponent<UIFollowTarget>() == null)
			   Util.LockCameraPan();
       }
       if(RailsMgr.Instance.IsEnabled())
       {
           // Under rails mode, taps are also set to count as clicks while this window is open.
           Main.GetInstance().GameInput.SetTapOnClick(true);
       }

   }
    public void ShowSystemNoticelWin (List<SystemNoticeMsg> list)
    {
        CloseUIs();
        // Unlike most methods here, no SetActiveAnimated call is made; the notice window only gets
        // the list and ShowSystemNotice through Init.
        SystemNotice.GetComponent<SystemNoticeWin>().Init(list,ShowSystemNotice);
    }
    public void ShowActivityWin(List<ActivityConfig> list,int specialDealID)
    {
        // A window that is already open is left as it is: no re-init, and isActivityShow is not
        // set on this path.
        if (activityWin.activeSelf)
        {
            return;
        }
       // The window is not activated here; Init receives the list, the deal id and ShowActivityWin
       // as its callback, and the flag is set afterwards.
       activityWin.GetComponent<ActivityWinController>().Init(list,specialDealID,ShowActivityWin);
       isActivityShow = true;
    }
    public void ShowBlackMarketWin(List<BlackMarketConfig> list)
   {
       // Same guard as the activity window: an open black market window is not re-initialized and
       // isBlackMarketShow stays unchanged.
       if (balckMarketWin.activeSelf)
       {
           return;
       }
       balckMarketWin.GetComponent<BlackMarketWinController>().Init(list,ShowBalckMarketWin);
       isBlackMarketShow = true;
    } 
    public void ShowEqumentWin(EquipmentSystem.TabType type, Equipment cf = null, Action callBack=null)
    {
        // The profile scope times the whole open under the label "EqumentWin".
        using (PrintProfileScope pps = new PrintProfileScope("EqumentWin"))
        {
			// The equipment is marked Locate before the active check, so it is marked even when
			// the window is already open and the call returns early.
			if(cf != null)
			{
				cf.locateState = LocateState.Locate;
			}
			if (equmentWin.activeSelf)
            {
                return;
            }
            // The window is activated before Init receives the tab, the equipment and the
            // callback.
            SetActiveAnimated(equmentWin, true);
            equmentWin.GetComponent<EquipmentSystem.EquipmentWinController>().Init(type,cf,callBack);
        }
    }
    public void ShowDebugWin()
    {
    }
	public void ShowEditorButton()
    {
        // Only activates the HUD editor button; it never hides it.
        hudWin.editorButton.SetActive(true);

    }
    
    public void ShowEventWin()
    {
        CloseUIs();
        Main.GetInstance().GameInput.OnOpenWindow();
        SetActiveAnimated(eventWin.gameObject, true);

        // The event-progress tutorial runs only when no rails script is active and the progress
        // stat is still below 1.
        if (RailsMgr.Instance.RailId == null
            && Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_EVENT_SYSTEM_PROGRESS) < 1)
        {
            bool unlocked = Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_EVENT_SYSTEM) > 0;
            // The current time is epochStart plus the unwarped seconds, compared against the
            // configured event start date.
            bool eventStarted = Main.epochStart.AddSeconds(Main.getUnwarpedTime()) >= Main.gameConfig.eventConfig.startDate;
            if (unlocked && eventStarted)
            {
                // Starts the rails script, then raises the progress stat to 1 so this block is
                // skipped on later opens. The change is reported to analytics and saved so it
                // persists.
                RailsMgr.Instance.Go("event_system_progress", true);
                Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_EVENT_SYSTEM_PROGRESS, 1);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_EVENT_SYSTEM_PROGRESS, 1, BgAnalysis.GETRESON.NONE);

                Main.GetInstance().SavePlayerModel();
            }
        }
    }
    public void ShowExitPrompt()
    {
        // With the SDK enabled, the SDK's quit flow handles exiting; otherwise the in-game yes/no
        // prompt is used.
        if (PackageConfig.instance.openSDK)
        {
            SingletonMono<SDK>.Instance.quit();
        }
        else
        {
            customExitPrompt();
        }
    }
    public void customExitPrompt()
    {
        string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("exit_prompt_title");
        string body = Main.GetInstance().miscMessagesMgr.GetWithLoc("exit_prompt_body");
        // ExitGame runs only when the player confirms the prompt.
        GetInstance().ShowYesNoPopup(title,body,ExitGame);
    }
    public void ShowFakeLoadingBar(float time, Action OnComplete)
    {
        // The loading window is activated before the fake bar starts, so it is visible for the
        // whole run of time seconds before OnComplete fires.
        SetActiveAnimated(loadingWin.gameObject, true);
        loadingWin.ShowFakeLoadingBar(time,OnComplete);
    }
    public void ShowFTUEDropTroops()
    {
        SetActiveAnimated(ftueHandWin, true);
    }
    public void ShowFTUEDropTroopsOnePoint()
    {
        SetActiveAnimated(ftueHandWinOnePoint, true);
    }
    public void ShowFTUEDeployHeroWin()
    {
        // The deploy hint starts only after the open animation completes.
        SetActiveAnimated(ftueDeployHeroWin, true, () =>
        {
            ShowFTUEDeployWin();
        });
    }
    public void ShowGenericPopup(string title, string body, Action confirmCallback, string confirmLabel, Action cancelCallback, string cancelLabel)
    {
        // Passes both labels through unchanged; callers supply localized text.
        okCancelWin.Popup(title, body, confirmCallback, confirmLabel, cancelCallback, cancelLabel);
    }
    public void ShowHelpShift()
    {
    }
    public void ShowHudWin()
    {
        // Plain SetActive with no animation, unlike most windows here.
        hudWin.gameObject.SetActive(true);
    }
    public void ShowInfoWin(EntityController go)
    {
        // go must be non-null, because its display name is read to build the profile label before
        // the window opens.
        using (PrintProfileScope pps = new PrintProfileScope(string.Format("Building Info : {0}", go.GetDisplayName())))
        {
            SetActiveAnimated(infoWin.gameObject, true);
            infoWin.SetGameObject(go);
        }
    }
    public void ShowInfoWinSimple(TagEnum tag)
    {
        SetActiveAnimated(infoWin.gameObject, true);
        infoWin.SetGameObjectSimple(tag);
    }

	public void ShowInfoWinFullLevel(TagEnum tag)
	{
		SetActiveAnimated(infoWin.gameObject, true);
		infoWin.ShowInfoWinFullLevel(tag);
	}
	public void ShowInfoWinTradeItem(TagEnum collectibleName)
	{
		SetActiveAnimated(infoWinTradeItem.gameObject,true);
		infoWinTradeItem.SetTradeItem(collectibleName);
	}
    public void ShowInputPopup(string title, string body, Action<string> okCallback)
    {
        // Convenience overload with no cancel callback.
        ShowInputPopup(title, body, okCallback, null);
    }
    public void ShowInputPopup(string title, string body, Action<string> okCallback, Action cancelCallback)
    {
        // Uses the "popup_send" and "popup_cancel" labels, and always passes false as the final
        // PopupInput argument.
        string okLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_send");
        string cancelLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
        inputWin.PopupInput(title, body, okCallback, okLabel, cancelCallback, cancelLabel, false);
    }
    public void ShowInventoryButton()
    {
        hudWin.inventoryButton.SetActive(true);
    }
    public void ShowLAYPWin()
    {
        SetActiveAnimated(laypWin.gameObject, true);
        laypWin.UpdateUI();
    }
    public void ShowLeaderboard()
    {
        CloseUIs();
        SetActiveAnimated(leaderboardWin.gameObject, true);
        leaderboardWin.UpdateUI();
    }
    public void ShowLeaderboardButton()
    {
        // The button is only shown from age 3 on; below that, nothing is changed, so an already
        // visible button is not hidden.
        if (Main.GetInstance().pm.GetAge() >= 3)
        {
            hudWin.leaderboardButton.SetActive(true);
        }
    }
    public void ShowLeagueBonusWin()
    {
        CloseUIs();
        SetActiveAnimated(LeagueBonusWin.gameObject, true);
        LeagueBonusWin.UpdateUI();
    }
    public void ShowLeagueBonusWin(Action<int> OnComplete, List<KeyValuePair<TagEnum, int>> rewards)
    {
        // This overload skips CloseUIs and passes the result callback and the reward list to the
        // window.
        SetActiveAnimated(LeagueBonusWin.gameObject, true);
        LeagueBonusWin.UpdateUI(OnComplete, rewards);
    }
    public void ShowLeagueBonusWinDebugInLeague()
    {
        SetActiveAnimated(LeagueBonusWin.gameObject, true);
        // Debug helper: joins a league with fixed arguments and shows 300 food, 4000 gold, 5
        // collectibles, plus 50 oil when oil is shown.
        LeagueMgr.instance.JoinLeagueOld(3, 2, 0);
        List<KeyValuePair<TagEnum, int>> rewards = new List<KeyValuePair<TagEnum, int>>() { 
            new KeyValuePair<TagEnum, int>(TagEnum.FOOD, 300), 
            new KeyValuePair<TagEnum, int>(TagEnum.GOLD, 4000) };
        if (Util.ShouldShowOil())
        {
            rewards.Add(new KeyValuePair<TagEnum, int>(TagEnum.OIL, 50));
        }
        rewards.Add(new KeyValuePair<TagEnum, int>(TagEnum.COLLECTIBLE, 5));
        LeagueBonusWin.UpdateUI((int type) =>
        {
            if (LeagueBonusTourneyStage.useExperiment)
            {
                LeagueBonusTourneyStage.ExperimentPayload payload = new LeagueBonusTourneyStage.ExperimentPayload();
                payload.league_bonus_message = "debug message!!";
                payload.stage_number_completed = 0;
                payload.tournament_number_completed = 0;
            }
        }, rewards);
    }
    public void ShowLeagueBonusWinDebugNotInLeague()
    {
        SetActiveAnimated(LeagueBonusWin.gameObject, true);
        // Debug helper: resets the league state, then shows the window in its default form.
        LeagueMgr.instance.ResetLeagueOld();
        LeagueBonusWin.UpdateUI();
    }
    public void ShowLevelUpWin(string message, string rewardMessage)
    {
        // The level-up window gets its text before it is made active, with plain SetActive and no
        // animation.
        levelUpWin.Init(message, rewardMessage);
        levelUpWin.gameObject.SetActive(true);
    }
    public void ShowLibraryWin(EntityController library)
    {
        using (PrintProfileScope pps = new PrintProfileScope("LibraryWin"))
        {
            CloseUIs();
            SetActiveAnimated(libraryWin.gameObject, true);
            libraryWin.SetLibrary(library);
            // The library is full-screen, so main-camera rendering is switched off while it is
            // open.
            Main.GetInstance().SetMainCameraRender(false);
        }
    }
    public void ShowLinkDeviceWin()
    {
        SetActiveAnimated(linkDeviceWin.gameObject, true);
		linkDeviceWin.ShowBeginning();
    }
    public void ShowMarket()
    {
        // Records that the market has been opened at least once; nothing here sets it back to
        // false.
        m_hasMarketWinBeenOpened = true;
        CloseUIs();
        Main.GetInstance().GameInput.OnOpenWindow();
        SetActiveAnimated(marketWin.gameObject, true);
        Main.GetInstance().SetMainCameraRender(false);
        isMarketShown = true;
    }
    public void ShowMarketCategory(string category)
    {
        marketWin.SetCategory(category);
        // The stored store-tab string is parsed into MarketTabType; Enum.Parse throws if the
        // string names no member.
        marketWin.GetMarketItemsList((Main.MarketTabType)Enum.Parse(typeof(Main.MarketTabType), Main.GetInstance().pm.GetCurrentStoreTab()));
        GetInstance().marketWin.Refresh();
        // If the market is already open, only its slots are shown; otherwise other UIs are closed
        // and the market is opened. The category and list are set before either branch.
        if (marketWin.gameObject.activeSelf)
            marketWin.ShowSlots(true);
        else
        {
            CloseUIs();
            SetActiveAnimated(marketWin.gameObject, true);
        }
    }
    public void ShowMercInfoWin(TroopConfig node, int troopAmount, int levelOverride = 0, TagEnum nationOverride = TagEnum.NULL)
    {
        SetActiveAnimated(infoWin.gameObject, true);
        // Level and nation overrides default to 0 and TagEnum.NULL and go straight to the info
        // window.
        infoWin.SetTroopNode(node, levelOverride, nationOverride);
        infoWin.SetMercTroopAmount(troopAmount);
    }
    public void ShowMercWin(EntityController mercFactory, bool cycle = false)
    {
        // When cycle is true, selection is not unlocked or cleared, and other UIs are not closed
        // when the callback runs.
        if (!cycle)
        {
            Main.GetInstance().GameInput.UnlockSelection(false);
            Main.GetInstance().GameInput.DoUnselect(false);
        }
        // Once mercWin calls back, the train navigation window opens for the same factory.
        mercWin.Show(mercFactory, () =>
        {
            if (!cycle)
                CloseUIs();
            ShowTrainNavWin(mercFactory);
        });
    }
	public void ShowSpecialDealButton()
	{
		hudWin.ShowSpecialDealButton();
	}
	public void ShowMessagesButton()
    {
        hudWin.messagesButton.SetActive(true);
    }
    public void ShowOkPopUpWithNoEnghoughResources(string tittle, string body, TagEnum key, int amount, Action Operate, Action CancelOperate)
    {
        // OK runs Operate only after CheckCost confirms the cost or the shortfall is covered;
        // cancel goes straight to CancelOperate.
        Action ConfirmOperate = delegate ()
        {
            CheckCost(amount, key, () =>
            {
                Operate();
            });
        };
        GetInstance().ShowOkCancelPopup(tittle, body, ConfirmOperate, CancelOperate);
    }
    public void CheckCost(int needAmount, TagEnum resourceKey, Action DoAction)
    {
        // Enough stock (need less than or equal to current) runs the action directly with nothing
        // subtracted here.
        int curAmount = Main.GetInstance().pm.GetTotalStat(resourceKey);

        if (needAmount <= curAmount)
        {
            DoAction();
        }
        else
        {
            // Keys whose names contain "warBook" or "experience_book" take the gem-exchange
            // branch; every other resource goes through ShowResourceBuyPopup.
            if (!resourceKey.ToString().Contains("warBook") && !resourceKey.ToString().Contains("experience_book"))
            {
                int needResourceAmount = needAmount - curAmount;
                int cost = BuyoutCalculator.ConvertResourcesToGems(needResourceAmount, resourceKey);
                // The shortfall is offered for purchase; for example, needing 500 with 320 held
                // offers 180, and DoAction runs from the popup's callback.
                GetInstance().ShowResourceBuyPopup(needResourceAmount, resourceKey, "building", "", 0, () =>
                {
                    DoAction();
                });
            }
            else   //instead of click the Buy to buyout the lack Resource, switches to the purchase the equaling amount of gems to confirm the exchange equal to a increased amount of resource.
            {
                int needResourceAmount = needAmount - curAmount;
                // Gem price is crown value times shortfall; for example, a crown value of 2 and a
                // shortfall of 3 gives 6 gems.
                int numGems = Collectible.GetCrownValue(resourceKey) * needResourceAmount;
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_resource_more");
                string body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_resource_buy"), NumericFormatter.ToDelimitedString(needResourceAmount), UIMarkup.GetResourceTextIcon(resourceKey));
                string label = string.Format("{0}{1}", NumericFormatter.ToDelimitedString(numGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                GetInstance().ShowOkClosePopup(title, body, () =>
                {
                    // Gems are checked when OK is pressed, not when the popup opens. On success
                    // the action runs first, then the gems are subtracted and logged against
                    // resourceKey.
                    if (Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS) >= numGems)
                    {
                        DoAction();
                        Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, numGems);
                        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, numGems, resourceKey); //resource to exchange gems
                    }
                    else
                    {
                        GetInstance().NotEnoughCrowns();
                    }
                }, label);
            }
        }
    }
    public void ShowNationInfoWin(TagEnum nation, Action<TagEnum> callback)
    {
        // The nation and callback are set before the window becomes active.
        nationInfoWin.SetNation(nation, callback);
        SetActiveAnimated(nationInfoWin.gameObject, true);
    }
    public void ShowNationSelect(bool isRevolution, Action<TagEnum> callback = null)
    {
        // An existing callback is only overridden when a new one is given.
        if(callback != null)
            nationSelectWin.OverrideCallback(callback);

        nationSelectWin.SetRevolution(isRevolution);
        // The flag is set whether or not isRevolution is true.
        revolutionWindowActive = true;
        SetActiveAnimated(nationSelectWin.gameObject, true);
       
    }
    public void ShowNationSelectInfo()
    {
        SetActiveAnimated(nationSelectWin.gameObject, true);
        nationSelectWin.ShowAsInfo();
    }
    public void ShowNativePopup(string title, string body, Action okCallback, string okLabel, Action closeCallback = null)
    {
        // Same shape as ShowOkClosePopup, but routed to nativeWin with an empty cancel label.
        nativeWin.Popup(title, body, okCallback, okLabel, closeCallback, string.Empty);
    }
    public void ShowOkCancelPopup(string title, string body, Action okCallback, Action cancelCallback = null)
    {
        // OK and cancel labels come from the "popup_ok" and "popup_cancel" entries.
        string okLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
        string cancelLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
        okCancelWin.Popup(title, body, okCallback, okLabel, cancelCallback, cancelLabel);
    }
    public void ShowOkClosePopup(string title, string body, Action okCallback, string okLabel, Action closeCallback = null)
    {
        okCloseWin.Popup(title, body, okCallback, okLabel, closeCallback, string.Empty);
    }
    public void ShowOkClosePopupWithUpdate(string title, Action<PopupWinController> onUpdate, Action okCallback, string okLabel, Action closeCallback = null)
    {
        // The localized cancel text is used as the close button's label.
        string closeLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");

        okCloseWin.Popup(title, onUpdate, okCallback, okLabel, closeCallback, closeLabel);
    }
    public void ShowPickNameWin(bool isPurchased)
    {
        pickNameWin.Show(isPurchased);
    }
    public void ShowPlayerInfoWin(PlayerInfoData pid)
    {
        // Player info is only shown when rails mode is off; otherwise the call does nothing.
        if (RailsMgr.Instance.IsEnabled() == false)
        {
            SetActiveAnimated(playerInfoWin.gameObject, true);
            playerInfoWin.ShowPlayer(pid);
        }
    }
    public void ShowProfileWin()
    {
        SetActiveAnimated(ProfileWin.gameObject, true);
        ProfileWin.Init();
    }

    public void ShowPurchaseCrowns(MarketItemCategory category, bool isCloseUIs = true, Action BuSuccess = null)
    {
        // When the window is already open, the saving animation, closing and activation are
        // skipped, but data and UI are still refreshed below.
        if (!purchaseCrownWin.gameObject.activeSelf)
        {
            ShowSavingAnimation();
            // World-war state is read before CloseUIs, so the ShowWorldWar(false) call that
            // follows depends on the state from before closing.
            bool worldWarActive = IsWorldWarActive();
            if (isCloseUIs)
            {
                CloseUIs();
            }
			if (worldWarActive)
			{
				ShowWorldWar(false);
			}
            SetActiveAnimated(purchaseCrownWin.gameObject, true);
        }
        purchaseCrownWin.InitData(category, BuSuccess);
        purchaseCrownWin.UpdateUI();
        Analytics.GetEvent<PaymentEvent>().Step("view_packages");
        // Called on every path, including when the window was already open and no saving animation
        // was started here.
        HideSavingAnimation();
    }
    public void ShowPurchasePopup(string title, string body, Action purchaseCallback, string purchaseLabel, Action instantPurchaseCallback, string instantPurchaseLabel, string researchTime, string instantTime)
    {
        // The close button is turned on each time, before the popup content is set.
        okPurchaseWin.SetCloseButtonActive(true);
        okPurchaseWin.Popup(title, body, purchaseCallback, purchaseLabel, instantPurchaseCallback, instantPurchaseLabel, researchTime, instantTime);
    }
    public void ShowPurchaseResources(int amount, TagEnum resource, Action onComplete)
    {
        // Repeat calls on an open window only replace the amount, resource and OnComplete, then
        // refresh the UI.
        if (!resourcePurchaseWin.gameObject.activeSelf)
        {
            SetActiveAnimated(resourcePurchaseWin.gameObject, true);
        }
        resourcePurchaseWin.SetBuyRemaining(amount, resource);
        resourcePurchaseWin.OnComplete = onComplete;
        resourcePurchaseWin.UpdateUI();
    }
    public void ShowQuestWin()
    {
        // Hides the quest entry in laypWin while the quest window opens.
        GetInstance().laypWin.HideQuestEntry = true;
        SetActiveAnimated(questWin.gameObject, true);
        questWin.UpdateUI();
    }
    public void ShowRecipeInfoWin(RecipeConfig recipe)
    {
        SetActiveAnimated(infoWin.gameObject, true);
        infoWin.SetRecipe(recipe);
    }
    public void ShowRecipeUpgradeWin(string recipeName, EntityController temple)
    {
        // The recipe and temple are set before the upgrade window becomes active.
        upgradeWin.SetRecipe(recipeName, temple);
        SetActiveAnimated(upgradeWin.gameObject, true);
    }
    public void ShowResearchCompleteAge(EntityController ec)
    {
        CloseUIs();
        // Age-up completion closes other UIs first; tech completion below opens eventCompleteWin
        // without closing anything.
        SetActiveAnimated(researchCompleteWin.gameObject, true);
        researchCompleteWin.SetAgeUp(ec);
    }
    public void ShowResearchCompleteTech(EntityController ec)
    {
        SetActiveAnimated(eventCompleteWin.gameObject, true);
        eventCompleteWin.SetTech(ec);
    }
    public void ShowResearchTroopsWin(EntityController armory)
    {
        using (PrintProfileScope pps = new PrintProfileScope("ResearchTroopsWin"))
        {
            SetActiveAnimated(researchWin.gameObject, true);
            researchWin.SetArmory(armory);
            // The armory is set before OnShow, then main-camera rendering is turned off for the
            // full-screen window.
            researchWin.OnShow();
            Main.GetInstance().SetMainCameraRender(false);
        }
    }
    public void ShowResourceBuyAndWorkerFinishPopup(int workersNeeded, int resourceAmount, TagEnum resourceKey, Action callback)
    {
        // Forwards with two empty strings and 0 to the longer overload.
        ShowResourceBuyAndWorkerFinishPopup(workersNeeded, resourceAmount, resourceKey, string.Empty, string.Empty, 0, callback);
    }
}
