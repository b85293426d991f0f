public partial class WinMgr : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Each IsWorldWar…Active check reads the backing field, not the property. Casting to
    /// UnityEngine.Object makes the comparison use Unity's equality, which also treats a destroyed
    /// window as null. A window that was never created, or was destroyed, reports false rather than
    /// being touched.
    /// </summary>
    public bool IsWorldWarActive() {
        if ((UnityEngine.Object)m_worldWarWin != (UnityEngine.Object)null) {
            return ((UnityEngine.Component)m_worldWarWin).gameObject.activeSelf;
        }
        return false;
    }
    public bool IsWorldWarDonateTroopsWinActive() {
        if ((UnityEngine.Object)m_worldWarDonateTroopsWin != (UnityEngine.Object)null) {
            return ((UnityEngine.Component)m_worldWarDonateTroopsWin).gameObject.activeSelf;
        }
        return false;
    }
    public bool IsWorldWarInfoActive() {
        if ((UnityEngine.Object)m_worldWarInfo != (UnityEngine.Object)null) {
            return ((UnityEngine.Component)m_worldWarInfo).gameObject.activeSelf;
        }
        return false;
    }
    /// <summary>
    /// Unlike the Active checks, this only tests that the world war window exists. It stays true
    /// while that window is hidden.
    /// </summary>
    public bool IsWorldWarLoaded() {
        return (UnityEngine.Object)m_worldWarWin != (UnityEngine.Object)null;
    }
    public bool IsWorldWarPostScreenActive() {
        if ((UnityEngine.Object)m_worldWarPostScreen != (UnityEngine.Object)null) {
            return ((UnityEngine.Component)m_worldWarPostScreen).gameObject.activeSelf;
        }
        return false;
    }
    public bool IsWorldWarReportScreenActive() {
        if ((UnityEngine.Object)m_worldWarReport != (UnityEngine.Object)null) {
            return ((UnityEngine.Component)m_worldWarReport).gameObject.activeSelf;
        }
        return false;
    }
    public void LoadToolTip() {
        loadingWin.LoadToolTip();
    }
    /// <summary>
    /// MakePixelPerfect first resets the sprite to its native size, then the scale is multiplied.
    /// For example, a percent of 0.5 on a sprite with scale (1,1,1) leaves it at (0.5,0.5,0.5),
    /// which is half its pixel-perfect size.
    /// </summary>
    public static void MakePixelPerfectTimesPercent(UISprite sprite, float percent) {
        sprite.MakePixelPerfect();
        UnityEngine.Vector3 localScale = sprite.transform.localScale * percent;
        sprite.transform.localScale = localScale;
    }
    /// <summary>
    /// The current height is read before MakePixelPerfect changes it. The scale is then multiplied
    /// by old height divided by native height, so the on-screen height stays the same and the width
    /// keeps the native aspect ratio. For example, a height of 50 with a native height of 100 gives
    /// a factor of 0.5.
    /// </summary>
    public static void MakePixelPerfectKeepHight(UISprite sprite) {
        int height = sprite.height;
        sprite.MakePixelPerfect();
        float num = (float)height / (float)sprite.height;
        UnityEngine.Vector3 localScale = sprite.transform.localScale * num;
        sprite.transform.localScale = localScale;
    }
    public static void ModalInitHelper(UnityEngine.GameObject winController, UnityEngine.GameObject closeButton, System.Action onClose = null) {
        // The close button is wired before input is blocked, so the modal has a way out as soon as
        // it starts swallowing input.
        WireUpCloseButton(winController, closeButton, onClose);
        BlockInput(winController);
    }
    /// <summary>
    /// In the attack state, the method passes itself as the callback to GoHomeFromBattle. When that
    /// callback runs outside the attack state, the else branch opens the crown purchase window.
    /// </summary>
    private void NotEnoughCrownHelper() {
        if (Main.GetInstance().IsInAttackState()) {
            Main.GetInstance().GoHomeFromBattle((System.Action)NotEnoughCrownHelper);
        } else {
            GetInstance().ShowPurchaseCrowns(MarketItemCategory.crowns);
        }
    }
    public void NotEnoughCrowns() {
        // Nothing is shown until the initial FTUE stat is above zero, so a player still in the
        // first-time flow gets no prompt and no funnel event.
        if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0) {
            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_crown_title");
            string body = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_buy_crowns");
            Analytics.GetEvent<PaymentEvent>().EnterFunnel("need_resources", "view_not_enough_crowns");
            // The funnel entered above records a "no_thanks" step only through "no"; "yes" defers
            // to the purchase flow.
            ShowYesNoPopup(title, body, delegate() {
                NotEnoughCrownHelper();
            }, delegate {
                Analytics.GetEvent<PaymentEvent>().Step("no_thanks");
            });
        }
    }
    public void OnChatChatClosedExternally() {
        // The flag is cleared before the delayed despawn, so a ShowChatWin call during that second
        // treats chat as hidden and reopens it.
        isChatShown = false;
        // The window is hidden one second later, unless it has been shown again by then.
        Util.WaitSeconds(1f, DespawnChatWin_Map);
    }
    public void OnFriendChatClosedExternally() {
        // This follows the same delayed pattern as OnChatChatClosedExternally, but for the friend
        // chat flag and window.
        isFriendChatShown = false;
        Util.WaitSeconds(1f, DespawnFriendChatWin_Map);
    }
    public void OnHomeTap() {
        // The backing fields are checked first, so a tap on home leaves alone any window that was
        // never created.
        if ((UnityEngine.Object)m_questWin != (UnityEngine.Object)null && ((UnityEngine.Component)questWin).gameObject.activeSelf) {
            GetInstance().HideQuestWin();
        }
        if ((UnityEngine.Object)m_achievementWin != (UnityEngine.Object)null && ((UnityEngine.Component)achievementWin).gameObject.activeSelf) {
            // The quest entry flag is reset before the achievement window is deactivated.
            laypWin.HideQuestEntry = false;
            ((UnityEngine.Component)achievementWin).gameObject.SetActive(false);
        }
    }
    public void OnSoftReset() {
        // This registers a ten-second estimate, which also shows the loading window through
        // SetActiveAnimated. The next line then switches that window to the game-start variant
        // with its background content hidden.
        GetInstance().RegisterLoadingBar(10f);
        GetInstance().SetLoadingWinActiveGameStart(true);
        GetInstance().SetLoadingGlobeWinActive(true);
        GetInstance().HideWifiAnimation();
        // Each optional window is reset only if its backing field is set. The library window must
        // also agree through CanBeSoftReset.
        if ((UnityEngine.Object)m_battlePrep != (UnityEngine.Object)null) {
            battlePrep.Reset();
        }
        if ((UnityEngine.Object)m_loadingGlobeWin != (UnityEngine.Object)null) {
            GetInstance().loadinGlobeWin.OnSoftReset();
        }
        if ((UnityEngine.Object)m_libraryWin != (UnityEngine.Object)null && GetInstance().libraryWin.CanBeSoftReset()) {
            GetInstance().libraryWin.OnSoftReset();
        }
        HideAfkWin();
    }
    public void OnTroopBuy(TagEnum troopKey, TagEnum resourceKey, int costAmount) {
        trainTroopsWin.OnTroopBuy(troopKey, resourceKey, costAmount);
    }
    public void OnTroopSell(TagEnum troopKey, TagEnum resourceKey, int costAmount) {
        trainTroopsWin.OnTroopSell(troopKey, resourceKey, costAmount);
    }
    public void OpenBattleWin(bool fromSearch) {
        BattleMgr battleMgr = Main.GetInstance().battleMgr;
        // The next-match button appears only for a searched opponent outside a world war. Attacks
        // opened with fromSearch false get neither this button nor the start timer.
        battleWin.nextMatchButton.SetActive(fromSearch && !battleMgr.IsWorldWar());
        battleWin.battleStartTimerWin.SetActive(fromSearch);
        battleWin.timerLabel.text = UIMarkup.GetTimeString(GlobalVars.MAX_SEARCH_TIME);
        // OnOpen runs on the damage panel before it is hidden, so the panel is reset while it
        // stays out of view.
        battleWin.damagePercentWin.GetComponent<DamagePercentWinController>().OnOpen();
        battleWin.damagePercentWin.SetActive(value: false);
        battleWin.defenderWin.SetActive(value: true);
        battleWin.deployTroopsWin.SetActive(value: true);
        battleWin.deployTroopsWin.GetComponent<DeployTroopsWinController>().OnOpen();
        battleWin.battleTimeRemainingWin.SetActive(value: false);
        ((UnityEngine.Component)battleWin.battleSpellPointWin).gameObject.SetActive(false);
        battleMgr.isSearching = fromSearch;
        // Local wall-clock time is used as the start of the battle.
        battleMgr.battleStartTime = System.DateTime.Now;
    }
    public void OpenVisitWinForVisit() {
        battleWin.Reset();
        battleWin.PrepVisit();
    }
    /// <summary>
    /// Assigning transform.parent keeps the world transform, which would change the map's local
    /// values. Scale and position are therefore reset against the world war window, and the local
    /// rotation read beforehand is put back.
    /// </summary>
    private void ParentWWMap(UnityEngine.GameObject wwmap) {
        UnityEngine.Quaternion localRotation = wwmap.transform.localRotation;
        wwmap.transform.parent = ((UnityEngine.Component)m_worldWarWin).transform;
        wwmap.transform.localScale = UnityEngine.Vector3.one;
        wwmap.transform.localPosition = UnityEngine.Vector3.zero;
        wwmap.transform.localRotation = localRotation;
    }
    public static void Popup(string message) {
        Util.GenericPopup("error", message, null, null);
    }
    public void PrepareUIForCTWAttack() {
        // All the PrepareUIFor methods close open UIs first and then set up the HUD. The attack
        // and visit variants also turn on the battle window.
        CloseUIs();
        ((UnityEngine.Component)battleWin).gameObject.SetActive(value: true);
        hudWin.PrepareUIForCTWAttack();
        OpenBattleWin(fromSearch: false);
    }
    public void PrepareUIForDefaultPlay() {
        CloseUIs();
        hudWin.PrepareUIForDefaultPlay();
        // The world war screen is restored when the battle config says world war or the
        // m_inWorldWar flag is set. Even then it opens only when both the good and the bad
        // alliance are known.
        if ((Main.GetInstance().battleMgr.HasBattleConfig() && Main.GetInstance().battleMgr.IsWorldWar()) || m_inWorldWar) {
            if (Main.GetInstance().worldWarMgr.GetGoodAlliance() != null && Main.GetInstance().worldWarMgr.GetBadAlliance() != null) {
                GetInstance().ShowWorldWar();
            }
        }
        // Exists and Find use the same predicate, so Find returns the current activity here. Its
        // window opens only when State() returns true.
        if (Main.gameConfig.activityConfig.Exists(IsCurrentActivity)) {
            ActivityConfig activityConfig = Main.gameConfig.activityConfig.Find(IsCurrentActivity);
            if (activityConfig.State()) {
                GetInstance().ShowActivityWin(Main.gameConfig.activityConfig, GlobalVars.activityId);
            }
        }
    }
    public void PrepareUIForInitialLogin() {
        // During a world war the default HUD setup is skipped at login.
        if (!m_inWorldWar) {
            hudWin.PrepareUIForDefaultPlay();
        }
    }
    public void PrepareUIForPVPAttack() {
        CloseUIs();
        ((UnityEngine.Component)battleWin).gameObject.SetActive(value: true);
        hudWin.PrepareUIForPVPAttack();
        OpenBattleWin(fromSearch: true);
    }
    public void PrepareUIForReplay(BattleConfig battleConfig) {
        CloseUIs();
        hudWin.PrepareUIForReplay();
        replayHud.Show(battleConfig);
        replayHud.Reset();
        replayHud.endBattleButton.SetActive(value: true);
        ((UnityEngine.Component)((UnityEngine.Component)replayHud).transform.FindChild("playspeedButton")).gameObject.SetActive(value: true);
        ((UnityEngine.Component)((UnityEngine.Component)replayHud).transform.FindChild("pauseButton")).gameObject.SetActive(GlobalVars.EnableReplayPause);
        ((UnityEngine.Component)replayHud.speedUpLabel).gameObject.SetActive(value: true);
        // This sets a global flag, not a field of the replay HUD.
        GlobalVars.FIGHT_SPEEDUP_ENABLED = true;
    }
    public void PrepareUIForVisiting() {
        CloseUIs();
        ((UnityEngine.Component)battleWin).gameObject.SetActive(value: true);
        hudWin.PrepareUIForVisit();
        OpenVisitWinForVisit();
    }
    public void QueueTradeGoodIntoInventory(string spriteId, int amount) {
        // The queue is created on first use. Entries are appended in arrival order as sprite id
        // and amount pairs.
        if (m_tradeGoodMessageQueue == null) {
            m_tradeGoodMessageQueue = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>>();
        }
        m_tradeGoodMessageQueue.Add(new System.Collections.Generic.KeyValuePair<string, int>(spriteId, amount));
        // A new animation is started only when none is playing. Otherwise the entry waits in the
        // list.
        if (!m_tradeGoodMessagePlaying) {
            TryTradeGoodAnimation();
        }
    }
    public void RefreshMarketSlots() {
        marketWin.RefreshSlots();
    }
    public void RefreshNationSelect() {
        nationSelectWin.NationLabelsUpdate();
    }
    public void RefreshUpgradeUI() {
        upgradeWin.UpdateUI();
    }
    public void RefreshWorldEditor() {
        worldEditorWin.UpdateUI();
    }
    public void RegisterLoadingBar(float totalEstimatedTime) {
        // The loading window is made visible before the bar is registered on it.
        SetActiveAnimated(((UnityEngine.Component)loadingWin).gameObject, active: true);
        loadingWin.RegisterLoadingBar(totalEstimatedTime);
    }
    /// <summary>
    /// Any existing window object is destroyed, and the caller's field is then replaced through ref
    /// by a fresh component on a new empty GameObject. The field is therefore never left null.
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    private void ReleasePrefabAndImpareWindow<T>(ref T controller) where T : UnityEngine.MonoBehaviour {
        if ((UnityEngine.Object)controller != (UnityEngine.Object)null) {
            UnityEngine.Object.Destroy(((UnityEngine.Component)controller).gameObject);
        }
        controller = (T)new UnityEngine.GameObject().AddComponent(typeof(T));
    }
    public void RemoveOpenedWindow(UnityEngine.GameObject pWindow) {
        if ((UnityEngine.Object)pWindow != (UnityEngine.Object)null && m_openedWindows != null) {
            // Matching is by object name, not by reference. The scan runs from the end and stops
            // at the first match, so only the most recently added entry with that name is removed.
            for (int num = m_openedWindows.Count - 1; num >= 0; num--) {
                System.Collections.Generic.KeyValuePair<UnityEngine.GameObject, System.Action> keyValuePair = m_openedWindows[num];
                if ((UnityEngine.Object)keyValuePair.Key != (UnityEngine.Object)null && ((UnityEngine.Object)keyValuePair.Key).name.Equals(((UnityEngine.Object)pWindow).name)) {
                    m_openedWindows.RemoveAt(num);
                    break;
                }
            }
            // Any dialog analytics event still in progress for this window is closed, whether or
            // not a list entry was found.
            if (((UnityEngine.Object)pWindow).name != null && Analytics.IsInProgress<DialogEvent>(pWindow)) {
                Analytics.GetEvent<DialogEvent>(pWindow).Close();
            }
        }
    }
    public void Reset() {
        // Only the chat and settings shown-flags are cleared. No window is hidden here.
        isChatShown = false;
        isSettingsShown = false;
    }
    public void RetryLoadingDependencies() {
        // Dependencies are refreshed only for the market and combat select windows that already
        // exist. The market window also reloads its images.
        if ((UnityEngine.Object)m_marketWin != (UnityEngine.Object)null) {
            UIAssetMgr.RefreshDependencies(((UnityEngine.Component)m_marketWin).gameObject);
            m_marketWin.RefreshImages();
        }
        if ((UnityEngine.Object)m_combatSelectWin != (UnityEngine.Object)null) {
            UIAssetMgr.RefreshDependencies(((UnityEngine.Component)m_combatSelectWin).gameObject);
        }
    }
    /// <summary>
    /// No animation runs here: the object is switched at once and onFinished is called straight
    /// after, in both branches. Showing any other window first closes the quest and achievement
    /// windows. The recursive calls pass false, so they close nothing further.
    /// </summary>
    public void SetActiveAnimated(UnityEngine.GameObject go, bool active, System.Action onFinished = null) {
        if (active && (UnityEngine.Object)m_questWin != (UnityEngine.Object)null && (UnityEngine.Object)go != (UnityEngine.Object)((UnityEngine.Component)m_questWin).gameObject && ((UnityEngine.Component)m_questWin).gameObject.activeSelf) {
            // The quest window is closed directly only when it allows it and the player is not in
            // FTUE. Otherwise the quest window is asked to close itself.
            if (m_questWin.CanClose() && !Main.GetInstance().pm.IsInFTUE()) {
                SetActiveAnimated(((UnityEngine.Component)m_questWin).gameObject, false);
            } else {
                m_questWin.RequestClose();
            }
        }
        if (active && (UnityEngine.Object)m_achievementWin != (UnityEngine.Object)null && (UnityEngine.Object)go != (UnityEngine.Object)((UnityEngine.Component)m_achievementWin).gameObject && ((UnityEngine.Component)m_achievementWin).gameObject.activeSelf) {
            SetActiveAnimated(((UnityEngine.Component)m_achievementWin).gameObject, false);
        }
        if (active) {
            go.SetActive(value: true);
            if (onFinished != null) {
                onFinished();
            }
        } else {
            go.SetActive(value: false);
            if (onFinished != null) {
                onFinished();
            }
        }
    }
    public void SetBarracksScrollLock(bool onoff) {
        trainTroopsWin.SetScrollLock(onoff);
    }
    public void SetInfoWinCloseOverride(EntityController ec) {
        infoWin.SetInfoWinCloseOverride(TagEnum.NULL, ec);
    }
    public void SetInfoWinCloseOverride(TagEnum tag) {
        infoWin.SetInfoWinCloseOverride(tag, null);
    }
    public static void SetInstance(WinMgr instance) {
        m_instance = instance;
    }
    public void SetLoadingGlobeWinActive(bool active) {
        // When hiding a loading globe window whose field is null, the call is skipped.
        if (active || (UnityEngine.Object)m_loadingGlobeWin != (UnityEngine.Object)null) {
            ((UnityEngine.Component)loadinGlobeWin).gameObject.SetActive(active);
        }
    }
    public void SetLoadingWinActive(bool active) {
        // Before the loading window is toggled, its background and progress bar are switched on.
        // The quest window is then refreshed.
        if ((UnityEngine.Object)m_loadingWin != (UnityEngine.Object)null || active) {
            loadingWin.ShowBackgroundContent(true);
            loadingWin.ShowProgBar(true);
            ((UnityEngine.Component)loadingWin).gameObject.SetActive(active);
            GetInstance().questWin.UpdateUI();
        }
    }
    public void SetLoadingWinActiveGameStart(bool active) {
        // This is the game-start variant. It toggles the loading window and then hides its
        // background content, leaving only the other loading elements.
        if ((UnityEngine.Object)m_loadingGlobeWin != (UnityEngine.Object)null || active) {
            ((UnityEngine.Component)loadingWin).gameObject.SetActive(active);
            loadingWin.ShowBackgroundContent(false);
        }
    }
    public void SetLowerHUDActive(bool onoff) {
        // The local named anchorBottomLeft holds the whole HUD. All three bottom anchors are
        // switched together.
        HudWinController anchorBottomLeft = hudWin;
        anchorBottomLeft.anchorBottomLeft.SetActive(onoff);
        anchorBottomLeft.anchorBottomRight.SetActive(onoff);
        anchorBottomLeft.anchorBottom.SetActive(onoff);
    }
    public void SetMarketCategory(string category) {
        marketWin.SetCategory(category);
    }
    public void SetMarketScrollLock(bool onoff) {
        marketWin.SetScrollLock(onoff);
    }
    public void SetOkCancelPopupCloseButton(bool active) {
        okCancelWin.SetCloseButtonActive(active);
    }
    public void ShowAccountSyncWin() {
        SetActiveAnimated(((UnityEngine.Component)accountSyncWin).gameObject, active: true);
    }
    public void ShowAFKPopup(string title, string body, System.Action<string> okCallback) {
        // Input is told a window is opening before the popup appears. The OK label is localized
        // from the popup_ok key.
        Main.GetInstance().inputHandler.OnOpenWindow();
        afkWin.PopupInput(title, body, okCallback, Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null, string.Empty, true);
    }
    public void ShowAllianceButton() {
    }
    public void ShowAllianceManagerWin() {
        // The whole opening is timed inside a profiling scope.
        using (new PrintProfileScope("AllianceGate")) {
            // CloseUIs is skipped while the world war window is visible, so the alliance window
            // opens over it.
            if (!IsWorldWarActive()) {
                CloseUIs();
            }
            Main.GetInstance().GameInput.OnOpenWindow();
            SetActiveAnimated(((UnityEngine.Component)AllianceWin).gameObject, active: true);
            // Main camera rendering is turned off while the alliance window is shown.
            Main.GetInstance().SetMainCameraRender(false);
        }
    }
    public void ShowAllianceManagerWin(int clanId) {
        // The clan is set before the window opens, so the shared opening path shows that clan.
        AllianceWin.setClanToView(clanId);
        ShowAllianceManagerWin();
    }
    public void ShowArmyMarkerInfoWin(TagEnum markerType) {
        SetActiveAnimated(((UnityEngine.Component)infoWin).gameObject, active: true);
        infoWin.SetArmyMarker(markerType);
    }
    public void ShowBanPopup(string title, string body, System.Action okCallback, string okLabel, System.Action closeCallback = null) {
        banWin.Popup(title, body, okCallback, okLabel, closeCallback, string.Empty);
    }
    public void ShowBattlePrepWin(WorldWarDotController selectedDotController) {
        // The window is activated first, then given the attack node. UpdateUI runs last so it
        // draws that node.
        SetActiveAnimated(((UnityEngine.Component)battlePrep).gameObject, active: true);
        battlePrep.SetAttackNode(selectedDotController);
        battlePrep.UpdateUI();
    }
    public void ShowBlessingInfoWin(TagEnum blessing) {
        SetActiveAnimated(((UnityEngine.Component)infoWin).gameObject, active: true);
        infoWin.SetBlessing(blessing);
    }
    public void ShowBottomLeftAnchor() {
        HudWinController hudWinController = hudWin;
        // Both the button and its background are activated before the fade, so the fade starts on
        // visible objects.
        hudWinController.attackButton.SetActive(value: true);
        hudWinController.attackButtonBackground.SetActive(value: true);
        Util.FadeIn(hudWinController.attackButton.GetComponent<UIPanel>(), 1f);
        Util.FadeIn(hudWinController.attackButtonBackground.GetComponent<UISprite>(), 1f);
    }
    public void ShowBottomRightAnchor() {
        HudWinController hudWinController = hudWin;
        // This does the same as ShowBottomLeftAnchor for the market button and its background.
        hudWinController.marketButton.SetActive(value: true);
        hudWinController.marketButtonBackground.SetActive(value: true);
        Util.FadeIn(hudWinController.marketButton.GetComponent<UIPanel>(), 1f);
        Util.FadeIn(hudWinController.marketButtonBackground.GetComponent<UISprite>(), 1f);
    }
    public void ShowBuildersWin() {
        hudWin.buildersWin.SetActive(value: true);
    }
    public void ShowChatWin(bool closeUIs = true) {
        // Other UIs are closed only when requested and chat is not already showing, so repeat
        // calls keep the current layout.
        if (closeUIs && !isChatShown) {
            CloseUIs();
        }
        Main.GetInstance().GameInput.OnOpenWindow();
        // Messages are loaded when the backing field is still null or the window reports that it
        // needs init.
        if ((UnityEngine.Object)m_chatWin == (UnityEngine.Object)null || chatWin.NeedsInit()) {
            chatWin.InitMessages(Main.GetInstance().pm.chatMessages);
        }
        // The first-show path activates the window, processes queued messages and sets the flag.
        // Going through SetActiveAnimated also closes the quest and achievement windows.
        if (!isChatShown) {
            ((UnityEngine.Component)chatWin).gameObject.SetActive(value: true);
            Main.GetInstance().pm.ProcessAllMessagesQueue();
            SetActiveAnimated(((UnityEngine.Component)chatWin).gameObject, active: true);
            chatWin.UpdateUI();
            isChatShown = true;
        }
        // This refresh runs on every call, so an already open chat also updates.
        chatWin.UpdateUI();
    }
    public void ShowFriendChatWin(bool closeUIs = true) {
        if (closeUIs && !isFriendChatShown) {
            CloseUIs();
        }
        Main.GetInstance().GameInput.OnOpenWindow();
        // The friend chat follows the same first-show pattern as ShowChatWin, tracked by
        // isFriendChatShown.
        if (!isFriendChatShown) {
            ((UnityEngine.Component)friendChatWin).gameObject.SetActive(value: true);
            SetActiveAnimated(((UnityEngine.Component)friendChatWin).gameObject, active: true);
            friendChatWin.InitMessage();
            friendChatWin.UpdateUI();
            isFriendChatShown = true;
        }
        m_friendChatWin.UpdateUI();
        // The friend list is requested on every call. The window is refreshed again only if the
        // request reports success.
        Main.GetInstance().GetServer().GetFriendList(delegate (bool result) {
            if (result) {
                m_friendChatWin.UpdateUI();
            }
        });
    }
    public void ShowChatSettingWin() {
        ((UnityEngine.Component)chatSettingWin).gameObject.SetActive(value: true);
    }
    public void ShowClearExpansionWin(EntityController ec) {
        // The expansion is set before the upgrade window opens, so it appears with that entity.
        upgradeWin.SetExpansion(ec);
        SetActiveAnimated(((UnityEngine.Component)upgradeWin).gameObject, active: true);
    }
    public void ShowCombatTestArmyConfigWin(int age, CombatTestSlotController ctsc) {
        combatTestArmyConfigWin.Show(age, ctsc);
    }
    public void ShowComingSoonAgeWin(int age) {
        // The window is made active first, then filled for the given age.
        SetActiveAnimated(((UnityEngine.Component)comingSoonAgeWin).gameObject, active: true);
        comingSoonAgeWin.Show(age);
    }
    public void ShowConfirmPopup(string title, string body, System.Action okCallback, string okLabel, System.Action closeCallback = null) {
        // The confirm popup passes an empty string as its last argument, as ShowBanPopup does.
        confirmWin.Popup(title, body, okCallback, okLabel, closeCallback, string.Empty);
    }
}
