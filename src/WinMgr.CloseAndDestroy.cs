/*
 * Hides, closes and destroys the game's UI windows, and frees their memory once they are no longer
 * shown. Three lists are shared across these methods: registered windows, registered controllers,
 * and opened windows paired with the action that removes them. DestroyAll tears down everything in
 * the first two lists, and the Destroy*IfInactive helpers take single entries out early. Most Hide
 * methods check the window's field first and then call SetActiveAnimated. The Free* methods
 * destroy a window only when it is already inactive, then unload unused assets and force a garbage
 * collection. GetInstance returns the instance that Awake stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class WinMgr : MonoBehaviour
{
	//-------------------------------------------------------------------------
	//	Constructor //

	public WinMgr()
	{
		// All three lists are created here, so DestroyAll, the registration calls and the
		// opened-window helpers never see a null list.
		m_registeredControllers = new List<MonoBehaviour>();
		m_registeredWindows = new List<GameObject>();
		m_openedWindows = new List<KeyValuePair<GameObject, Action>>();
	}

	//use this to add a window to the closable list
	public void AddOpenedWindow(GameObject pWindow)
    {
		// The close action removes the entry for this window by its key, whatever action is
		// stored with it, since the entry holds the lambda itself as its action.
		AddOpenedWindowWithAction (pWindow, () => {
			// RemoveAll matches by reference, so every entry for this exact window object is
			// dropped. Running the action a second time does nothing because nothing matches.
			m_openedWindows.RemoveAll(kv => kv.Key == pWindow);
		});
    }

	/// <summary>
	/// A null window is ignored, so nothing is stored and no analytics event is sent.
	/// RemoveOpenedWindow runs before Add, and the new pair is then appended at the end of the
	/// list.
	/// </summary>
	public void AddOpenedWindowWithAction(GameObject pWindow, Action removeAction) {
		if(pWindow != null) {
			RemoveOpenedWindow(pWindow);
			m_openedWindows.Add(new KeyValuePair<GameObject, Action>(pWindow, removeAction));

			// The open event is looked up for this window object and reported under the window's
			// name, with an empty second argument.
			if(pWindow.name != null) {
				Analytics.GetEvent<DialogEvent>(pWindow).Open(pWindow.name, string.Empty);
			}
		}
	}

	/// <summary>
	/// Shows the trade item, writes the amount into its label and sets its sprite. It then plays
	/// the item and chest animations, and OnTradeEncounterComplete runs when the chest animation
	/// finishes.
	/// </summary>
	public void AnimateTradeGoodIntoInventory(string spriteId, int amount)
    {
        m_tradeGoodMessagePlaying = true;

        // activate the trade gui object
        this.hudWin.tradeItemAnimation.gameObject.SetActive(true);
        // Looks up the child by its exact name, so if "TradeItemLabel" is missing this line
        // throws. An amount of 25 is shown as "25".
        this.hudWin.tradeItemAnimation.gameObject.transform.FindChild("TradeItemLabel").GetComponent<UILabel>().text = amount.ToString();

        // update the amount displayed
        this.hudWin.tradeItemAnimation.gameObject.GetComponent<UISprite>().SetUISpriteNameUsingXmlId(spriteId, false);
        // Scales the sprite to 75 percent of its pixel-perfect size; a 64 by 64 sprite ends up 48
        // by 48.
        MakePixelPerfectTimesPercent(this.hudWin.tradeItemAnimation.gameObject.GetComponent<UISprite>(), 0.75f);

        // play the animation
        ActiveAnimation.Play(this.hudWin.tradeItemAnimation, AnimationOrTween.Direction.Forward);
        ActiveAnimation activeAnim = ActiveAnimation.Play(this.hudWin.tradeItemChestAnimation, AnimationOrTween.Direction.Forward);

        // register the animation complete function on the chest
        if (activeAnim != null)
        {
            // The final true makes the callback one-shot, so repeated calls don't stack several
            // completion handlers on the chest animation.
            EventDelegate.Add(activeAnim.onFinished, new EventDelegate.Callback(this.OnTradeEncounterComplete), true);
        }
        else
        {
            // If the chest animation didn't start, no completion callback can fire, so the item
            // object is hidden right away.
            this.hudWin.tradeItemAnimation.gameObject.SetActive(false);
        }
    }

	void Awake()
	{
		// GetInstance returns whatever was stored here, so it is null until Awake has run.
		m_instance = this;
	}


	//because childs might have their own collider, we need to have an exact collision map
	public static void BlockInput(GameObject winController)
	{
		// An existing BoxCollider is reused, and one is added only when none is present.
		BoxCollider bc = winController.GetComponent<BoxCollider>();
		
		if (bc == null)
			bc = winController.AddComponent<BoxCollider>();

		// Requires a UIRoot among the parents. Its pixelSizeAdjustment turns screen pixels into UI
		// units, so a 1920 by 1080 screen with an adjustment of 0.5 gives a 960 by 540 collider.
		float one = NGUITools.FindInParents<UIRoot>(winController).pixelSizeAdjustment;

		// Shifting the center by the negative local y keeps the collider over the whole screen
		// when the window sits off center; a window at y 200 gets a center of y -200.
		float offset = -winController.transform.localPosition.y;
		bc.center = new Vector3(0f, offset, 0f);
		bc.size = new Vector3(Screen.width * one, Screen.height * one, 1f);
	}

	/// <summary>
	/// Each window's initialization is cancelled only if that window exists, and the health bar
	/// manager is checked the same way.
	/// </summary>
	public void CancelAllCoroutineInit()
	{
		if (m_marketWin != null) m_marketWin.CancelInitializing();
		
		if (m_achievementWin != null) m_achievementWin.CancelInitializing();

		if (m_herosWin != null) m_herosWin.CancelInitializing();
		
		if (m_battleWin != null) m_battleWin.CancelInitializing();
		
		if (m_combatSelectWin != null) m_combatSelectWin.CancelInitializing();
		
		if (m_combatTestWin != null) m_combatTestWin.CancelInitializing();
		
		if (laypWin != null) laypWin.CancelInitializing();
		
		if (m_questWin != null) m_questWin.CancelInitializing();
		
		if (m_trainSpellsWin != null) m_trainSpellsWin.CancelInitializing();
		
		if (m_trainTroopsWin != null) m_trainTroopsWin.CancelInitializing();

		if (Main.GetInstance().healthBarMgr != null) Main.GetInstance().healthBarMgr.CancelInitializing();
	}

	public void CloseAllianceManagerWin()
	{
		//enable main camera
		Main.GetInstance().SetMainCameraRender(true);
		// The main camera render is turned back on even when the alliance window was never
		// created.
		if(m_allianceWin != null)
        {
            // Donated troops are hidden only while the alliance window is actually active.
            if(this.AllianceWin.gameObject.activeSelf)
            {
                HideDonatedTroopsWin();
            }
			SetActiveAnimated(AllianceWin.gameObject, false);
        }
	}

	/// <summary>
	/// Hides every known window in one pass. The equipment window goes through a 0.1 second Invoke,
	/// so it closes after the others. The alliance and combat select hides also turn the main
	/// camera render back on.
	/// </summary>
	public void CloseUIs()
	{
		HideTrainTroops();		
		HideMarketAndCancelPurchases();
		HideTradeWin();
		HideQuestWin();
		HideAchievementWin();		
		HideInfoWin();
		HideInfoWinTradeItem();
		HideUpgradeWin();
		HideUseWin();
		HideResearchTroopsWin();		
		HideLibraryWin();
		HideTrainGeneral();
		HideTrainSpells();
		HideChatWin();
		HideCombatSelectWin();
        HideAttackHistoryWin();
        HideAttackHistoryLoginWin();
        HideLeaderboard();
		HideWorldWar();
        HideWorldWarReport();
        HideWorldWarPostScreen();
		HideWorldWarInfo();
		HideWorldWarPlans();
		HideWorldWarDonateTroopsWin();
		HideBattlePrepWin();
		HideCreditsWin();
		HideLoginWin();
		HideVaultWin();

        HidePopupWins();
        HideFTUEDropTroops();
        HideFTUEDropTroopsOnePoint();
        HideFTUEDeployHeroWin();

		HideBattleWin();

		HideReplayHud();
		HideReplayResultWin();

        HideDonatedTroopsWin();

		HideSettingsWin();
		HideSpecialDeal();
        HideResearchComplete();

		CloseAllianceManagerWin();

        HidePlayerInfoWin();
        HideLinkDeviceWin();
        HideTrainNavWin();
        HideMercWin();
		HideWonderReplaceWin ();
		HideRetrainArmyWin ();
		HidePickNameWin ();
		HideEventWin ();
        HideActivityWin();
        HideBlackMarketWin();
        HideEqumentWinDelay();
        HideBagWin();
        HideHerosWin();
    }

    //colects all fonts in use and also puts in the generic loading font in its place
    public static void CollectAndResetFonts(GameObject obj, Font replacement, HashSet<Font> fonts)
    {
        // Walks the hierarchy depth first. Every UILabel gets the replacement font, and its
        // previous font is added to the set so the caller keeps a record of the originals.
        UILabel myLabel = obj.GetComponent<UILabel>();
        if (myLabel != null)
        {
            if (fonts.Contains(myLabel.trueTypeFont) == false)
            { 
                fonts.Add(myLabel.trueTypeFont);
            }

            myLabel.trueTypeFont = replacement;
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            CollectAndResetFonts(obj.transform.GetChild(i).gameObject, replacement, fonts);
        }
    }

	public void DestroyAll()
	{
		// Windows are destroyed immediately rather than at the end of the frame. Null entries,
		// including objects already destroyed, are skipped.
		for (int i = 0; i < m_registeredWindows.Count; i++)
		{
			GameObject go = m_registeredWindows[i];
			if (go != null)
			{
				NGUITools.DestroyImmediate(go);
				go = null;
			}
		}
		// Clearing the lists afterwards means later registrations start from an empty list.
		m_registeredWindows.Clear();

		for (int i = 0; i < m_registeredControllers.Count; i++)
		{
			MonoBehaviour mono = m_registeredControllers[i];
			if (mono != null)
			{
                // Destroys the controller's whole GameObject, not just the component.
                NGUITools.DestroyImmediate(mono.gameObject);
				mono = null;
			}
		}
		m_registeredControllers.Clear();
	}

	//this destroy the chatwin after it has reszied (clicked from the msg Win (envelope))
	public void DestroyChatWinIfOpen()
	{
		if(HasChatWinBeenOpened())
		{
			// The chat window is destroyed only when its panel's local x is not zero; at x equal
			// to 0 it is kept. HideChatWin calls this one second after ClosePanel.
			if(m_chatWin.panelAnimation.transform.localPosition.x != 0)
			{
				UnityEngine.Object.Destroy(m_chatWin.gameObject);
				m_chatWin = null;
				isChatShown = false;
			}
		}
	}

	public void DestroyGameObjectIfInactive(ref GameObject go)
	{
		// Checks activeSelf, so only an object that was itself deactivated counts; an inactive
		// parent is not enough. The ref parameter also clears the caller's field.
		if (go != null && go.activeSelf != true)
		{
			UnityEngine.Object.Destroy(go);
			go = null;
		}
	}

    /// <summary>
    /// A value that isn't a MonoBehaviour is left alone. Removing the controller from the
    /// registered list keeps DestroyAll from touching it again.
    /// </summary>
    public void DestroyMonobehaviorIfInactive<T>(ref T myT)
    {
      MonoBehaviour mb = myT as MonoBehaviour;        

      if (mb!=null && !mb.gameObject.activeSelf)
        {
            if (m_registeredControllers.Contains(mb))
            {
               m_registeredControllers.Remove(mb);
            }

            UnityEngine.Object.Destroy(mb.gameObject);

            myT = default(T);           
        }
    }

    /// <summary>
    /// Releases only if the object is not active
    /// </summary>
    public void FreeMemoryIfClose<T>(ref T myT)
    {
        
        DestroyMonobehaviorIfInactive(ref myT);

        // Unloading unused assets and collecting garbage happen on every call, even when nothing
        // was destroyed.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public void FreeBagWinIfClose()
    {
        DestroyGameObjectIfInactive(ref this.m_bagWin);
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public void FreeSettingWInIfClose()
    {
        DestroyMonobehaviorIfInactive(ref this.m_settingsWin);
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public void FreeLoadingGlobalWin()
    {
        DestroyMonobehaviorIfInactive(ref m_loadingGlobeWin);
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

	/// <summary>
	/// Runs only when the world war window is missing or inactive. The maps, HUD, window and report
	/// are each destroyed only if they are inactive themselves.
	/// </summary>
	void DestroyWorldWarMapStuffIfInactive()
	{
		// destroy if we're not going to use it
		if(m_worldWarWin == null || m_worldWarWin.gameObject.activeSelf == false)
		{
			WorldWarDotController.ClearMaterialCache();
	
			DestroyGameObjectIfInactive(ref m_worldWarMap100);
			DestroyGameObjectIfInactive(ref m_worldWarMap24);
			DestroyGameObjectIfInactive(ref m_worldWarMap50);
			
			DestroyWWDotWInfoPoolIfInactive();
			
			DestroyMonobehaviorIfInactive(ref m_worldWarHud);
			DestroyMonobehaviorIfInactive(ref m_worldWarWin);
			DestroyMonobehaviorIfInactive(ref m_worldWarReport);
		}
	}

	void DestroyWWDotWInfoPoolIfInactive()
	{
		// Every pooled dot-info object is destroyed, whatever its active state.
		foreach (GameObject go in WorldWarWinController.dotInfoPool)
        {
            UnityEngine.Object.Destroy(go.gameObject);
        }

        WorldWarWinController.dotInfoPool.Clear();
        // TrimExcess also releases the pool list's spare capacity.
        WorldWarWinController.dotInfoPool.TrimExcess();
	}

    public bool DoesExist_Hudwin()
    {
        // A missing HUD is logged as a warning and reported as false rather than throwing.
        if (m_hudWin == null)
        {
            DBG.Log("HudWin is NULL. We don't expect it to be.", DBG.LogSeverity.WARN);
            return false;
        }
        return true;
    }

    public void EnterSparseMemoryMode()
    {
        // The loading window is taken off the registered list for the release call. Afterwards,
        // m_loadingWin is added back with whatever value that ref call left in it.
        m_registeredControllers.Remove(m_loadingWin);
        ReleasePrefabAndImpareWindow(ref m_loadingWin);
        ReleasePrefabAndImpareWindow(ref m_loadingGlobeWin);
        m_registeredControllers.Add(m_loadingWin);
    }

	void ExitGame()
	{
		Application.Quit();
	}

	public void FindNextMatch()
	{
		combatSelectWin.FindNextMatch(false);
	}

	public void FindNextMatchButtonPress()
	{
		combatSelectWin.FindNextMatchButtonCallback();
	}
 
	public void FinishLoadingBarStep(string step)
	{
		loadingWin.FinishLoadingStep(step);
        // Each finished step is also logged through the stopwatch, under the step's name.
        Util.StopWatchLog(step, 1);
	}

	public DeployTroopsWinController GetDeployTroopsWinController()
	{
		// The controller is looked up once, cached and registered so that DestroyAll removes it.
		// Once destroyed, it compares as null and is looked up and registered again.
		if(m_deployTroopsWinController == null)
		{
			m_deployTroopsWinController = battleWin.deployTroopsWin.GetComponent<DeployTroopsWinController>();
			m_registeredControllers.Add(m_deployTroopsWinController);
		}

		return m_deployTroopsWinController;
	}

	public static WinMgr GetInstance()
	{
		return m_instance;
	}

	public string GetMoreInfoKey()
	{
		return infoWin.GetMoreInfoKey();
	}

	public GameObject GetOneFromPrefab(string name, bool uiroot = true, bool cache = false)
	{
		using(new PrintProfileScope(string.Format("GetPrefab:{0}", name)))
		{
			// The profile scope times the whole load, instantiate and parenting sequence under the
			// prefab's name.
			GameObject tmp = UIAssetMgr.LoadPrefab(name, cache);
			GameObject go = GameObject.Instantiate(tmp) as GameObject;

			// Copying the prefab's name drops the "(Clone)" suffix that Instantiate adds.
			go.name = tmp.name;

			// The copy starts inactive, so the caller decides when it is shown.
			go.SetActive(false);

			// Prefabs on the UIPrefabs layer, or calls with uiroot set to false, are left without
			// a UIRoot parent.
			if (uiroot && tmp.layer != LayerMask.NameToLayer("UIPrefabs"))
				Util.Parent(go, UIRoot);

			tmp = null;

			return go;
		}
	}

	public SelectedTroopWinController GetSelectedTroopWinController()
	{
		if(m_selectedTroopsWinController == null)
		{
			// Goes through GetDeployTroopsWinController, so that controller is cached and
			// registered first.
			m_selectedTroopsWinController = GetDeployTroopsWinController().selectedTroopWin.GetComponent<SelectedTroopWinController>();
			m_registeredControllers.Add(m_selectedTroopsWinController);
		}

		return m_selectedTroopsWinController;
	}

	public bool HasChatWinBeenOpened()
	{
		return m_chatWin != null;
	}

	public bool HasMarketWinBeenOpened()
	{
		return m_hasMarketWinBeenOpened;
	}	

	public bool HasQuestWinBeenOpen()
	{
		return m_questWin != null;
	}

	public void HideAccountSyncWin()
	{
		if(m_accountSyncWin != null)
		{
			SetActiveAnimated(accountSyncWin.gameObject, false);
			accountSyncWin.ResetSlots();
		}
	}

	public void HideAchievementWin()
	{
		if(m_achievementWin != null)
		{
      // The quest entry on laypWin is shown again when achievements close.
      laypWin.HideQuestEntry = false;
			SetActiveAnimated(achievementWin.gameObject, false);
		}
	}

	public void HideHerosWin()
	{
		if(m_herosWin != null)
		{
			// The heroes window closes through its own OnClose rather than SetActiveAnimated.
			herosWin.OnClose(null);
		}
	}
    public void HideAfkWin()
	{

        if (m_afkWin != null)
        {
            SetActiveAnimated(afkWin.gameObject, false);
        }
	}

	public void HideAndResetUnseenClanChatNotifcation()
	{
		if(m_laypWin != null)
		{
			laypWin.HideAndResetUnseenClanChatNotifcation();
		}
		
		if(m_worldWarHud != null)
		{
			worldWarHud.HideAndResetUnseenClanChatNotifcation();
		}
	}

    public void HideAttackHistoryLoginWin()
    {
        if (m_attackHistoryLoginWin != null)
        {
            SetActiveAnimated(attackHistoryLoginWin.gameObject, false);
        }
    }

    public void HideAttackHistoryWin()
    {
        if (m_attackHistoryWin != null)
        {
            SetActiveAnimated(attackHistoryWin.gameObject, false);
        }
    }

	public void HideBattlePrepWin()
	{
		if(m_battlePrep != null)
		{
			SetActiveAnimated(battlePrep.gameObject, false);
		}
	}

	public void HideBattleWin()
	{
		if(m_battleWin != null)
		{
			// Popups are hidden first, and the result panel is switched off along with the battle
			// window.
			HidePopups();
			SetActiveAnimated(battleWin.gameObject, false);
			battleWin.battleResultWin.SetActive(false);

			// With fast fight disabled, the speed button and label are hidden, and so is the
			// replay pause button when a replay HUD exists.
			if (!GlobalVars.isFightFastEnabled)
            {             
                battleWin.transform.FindChild("playspeedButton").gameObject.SetActive(false);
                battleWin.speedUpLabel.gameObject.SetActive(false);

                if(m_replayHud != null)
                {
                    replayHud.transform.FindChild("pauseButton").gameObject.SetActive(false);
                }
            }  	
		}
	}

	public void HideBottomRightAndLeftAnchors()
	{
		HudWinController hud = hudWin;
		// No null check is made here, so this throws if the HUD is missing.
		hud.attackButton.SetActive(false);
        hud.attackButtonBackground.SetActive(false);
        hud.shieldWin.SetActive(false);
		hud.marketButton.SetActive(false);
        hud.marketButtonBackground.SetActive(false);
		hud.settingsButton.SetActive(false);
		hud.leaderboardButton.SetActive(false);
		hud.worldWarButton.SetActive(false);	
		hud.editorButton.SetActive(false);
		hud.messagesButton.SetActive(false);
        hud.inventoryButton.SetActive(false);
        hud.specialDealButton.SetActive(false);
	}

	public void HideBuildersWin()
	{
		hudWin.buildersWin.SetActive(false);
	}

	public void HideChatWin()
	{
		if(m_chatWin != null)
		{
			HideDonatedTroopsWin();
			isChatShown = false;
			chatWin.ClosePanel();
			// The shown flag drops at once. Destroying the window waits one second so the closing
			// panel can move away from x 0 first.
			Util.WaitSeconds(1, delegate() {
				DestroyChatWinIfOpen();
			});
		}
	}

	public void HideFriendChatWin()
	{
		if(m_friendChatWin != null)
		{
			HideDonatedTroopsWin();
			isFriendChatShown = false;
			friendChatWin.ClosePanel();
			Util.WaitSeconds(1, delegate() {
				// After the same one-second wait, the friend chat is destroyed only if it has
				// become inactive.
				DestroyMonobehaviorIfInactive(ref m_friendChatWin);
			});
		}
	}

	public void HideCombatSelectWin()
	{
		//enable main camera
		Main.GetInstance().SetMainCameraRender(true);
		if(m_combatSelectWin != null)
		{
			SetActiveAnimated(combatSelectWin.gameObject, false);

		}
	}
	
	public void HideCombatTestArmyConfigWin()
	{
		SetActiveAnimated(combatTestArmyConfigWin.gameObject, false);
	}
	
	public void HideCombatTestDeployTroopWin()
	{
		SetActiveAnimated(combatTestDeployTroopWin.gameObject, false);
	}	
	
	public void HideCreditsWin()
	{
		if(m_creditsWin != null)
		{
			SetActiveAnimated(creditsWin, false);
		}
	}

	public void HideLoginWin()
	{
		if(m_loginByEmail != null)
		{
			SetActiveAnimated(m_loginByEmail, false);
		}
		//ajust main camera at login win
		if (RailsMgr.Instance.IsEnabled() && Camera.main.gameObject.GetComponent<UIFollowTarget>() != null)
		{
			Util.UnlockCameraPan();
		}
		if (RailsMgr.Instance.IsEnabled())
		{
			Main.GetInstance().GameInput.SetTapOnClick(false);
		}
	}

	public void HideSystemNoticeWin()
	{
		if(m_systemNotice != null)
		{
			SetActiveAnimated(m_systemNotice, false);
		}
	}

    public void HideActivityWin()
    {
        if (m_activityWin != null)
        {
            SetActiveAnimated(m_activityWin, false);
        }
        // The flag is reset even when the window was never created.
        isActivityShow = false;
    }

    public void HideBlackMarketWin()
    {
        if (m_blackMarketWin != null)
        {
            SetActiveAnimated(m_blackMarketWin, false);
        }
        isBlackMarketShow = false;
    }

    public void HideEqumentWinDelay()
    {
        // Invoke finds the method by its string name, so renaming HideEqumentWin makes this call
        // do nothing.
        Invoke("HideEqumentWin", 0.1f);
    }

    public void HideEqumentWin()
    {
        if (m_equmentWin != null)
        {
            SetActiveAnimated(m_equmentWin, false);
        }
    }

    public void HideBagWin()
    {
        if (m_bagWin != null)
        {
            SetActiveAnimated(m_bagWin.gameObject, false);
        }
    }

	public void HideDebugWin()
	{
	}

	public void HideDonatedTroopsWin()
	{
        if (m_donateTroopsWin != null)
        {
            // The donate window is closed through its own Close method.
            donateTroopsWin.Close();
        }
	}
}
