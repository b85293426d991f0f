using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using BgAnalysis;

public partial class Main : MonoBehaviour
{
    private static XLua.__Gen_Hotfix_Delegate18 eqj, eqn, eqr, eqt;
    private static XLua.__Gen_Hotfix_Delegate0 eql, eqm;
    private static XLua.__Gen_Hotfix_Delegate90 eqk, eqp, eqq;
    private static XLua.__Gen_Hotfix_Delegate50 eqo;
    private static XLua.__Gen_Hotfix_Delegate27 equ;
    private static XLua.__Gen_Hotfix_Delegate331 eqv;

            private static void DoNothing() { if (eqr != null) { eqr(); } }
            private static void DoNothingAlt() { if (eqt != null) { eqt(); } }
            /// <summary>
            /// Clears the soft-reset and maintenance flags before SoftReset, so the reset runs with
            /// a clean state after logout.
            /// </summary>
            private void HardResetStep1(int success) { if (equ != null) { equ(this, success);; return; }  GlobalVars.isInSoftReset = false; isMaintenanceViewDisplayed = false; SoftReset(); }
            private void PreLoadNoticCallback(int noticeCode, int servercode, List<SystemNoticeMsg> list) { if (eqv != null) { eqv(this, noticeCode, servercode, list);; return; } PrintProfiler.EndSample("RequestNoticeData");
		// A server code of 1 or any negative value continues the load. A code of 0 means the
		// server is closed and loading stops here. Any other positive code is ignored.
		if (servercode == 1)
		{
			PreLoad();
		}
		else if (servercode < 0)
		{
			PreLoad();
		}
		else if (servercode == 0)
		{
			//close
			Debug.Log("server is close");
		}

		// The notice window is decided separately from the server code, so a notice can still be
		// shown when the server is closed.
		if (noticeCode == 1)
		{
			WinMgr.GetInstance().ShowSystemNoticelWin(list);
		}
		else
		{
			Debug.Log("notice is disable");
		} }

    #region PreLoad
    
    static void Quit()
    {
        if(eqj != null) { eqj(); return; }

		Application.Quit();
	}

	static void QuitApplication()
	{
		if (eqn != null) { eqn(); return; }

		Application.Quit();
	}

	void PingSystemNotice(string str, bool yesNo) { if (eqp != null) { eqp(this, str, yesNo);; return; }
		PrintProfiler.EndSample("PingSystemNotice");
        if (yesNo)
		{
			PrintProfiler.BeginSample("RequestNoticeData");
			GetServer().RequestNoticeData(PreLoadNoticCallback);
		}
        else
        {
			// Retries the notice ping until maxPingCount is reached, and only then shows the
			// failure screen.
			if(currentPingCount < maxPingCount) {
            	PingSystemNotice();
            	return;
			}
			ShowFail();
        } }

    void StartPreLoadInitGame() { if (eql != null) { eql(this); return; } 
        StartRepeatInitGame();
    }

	void HardReset() { if (eqm != null) { eqm(this); return; }
		GetServer().LogoutAccountNoSession(HardResetStep1);
	}

	void StartRepeatInit(string str, bool yesNo) { if (eqq != null) { eqq(this, str, yesNo);; return; }
		PrintProfiler.EndSample("StartRepeatInit-HasInternetConnection");
		if (yesNo)
		{
			StartCoroutine(RepeatInit());
		}
		else
		{
            string msg = miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + miscMessagesMgr.GetWithLoc("settings_win_player_id") + userId;

			// The retry button calls StartRepeatInit again, so the player can keep retrying until
			// a connection is found.
			WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_connection_title"), msg, StartRepeatInit, miscMessagesMgr.GetWithLoc("action_try_again"), null);
			Analytics.GetEvent<ErrorEvent>().Error("network_connection_error", "StartRepeatInit", "No internet on hard reset");
			// Marks a persistence error so that other code can hold off on saves while offline.
			GlobalVars.inPersistenceError = true;
		} }

    void PreLoad(string str, bool yesNo) { if (eqk != null) { eqk(this, str, yesNo);; return; } PrintProfiler.EndSample("PreLoad");
        if (yesNo)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // If the reply is null or has no "data" key, the loginUrl found earlier is kept and
            // used for Init.
            data = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(str);

            if (data != null && data.ContainsKey("data"))
            {
                GlobalVars.loginUrl = data["data"].ToString();
            }

            // The server is re-initialised with the base URLs before PreLogin, so the login
            // request goes to the current loginUrl.
            m_server.Init(SetBaseAndWwUrl(m_server.GetInitValues(), GlobalVars.loginUrl));
            GetServer().PreLogin(PreLoadSuccess, PreLoadFail);
        }
        else
        {
            string msg = miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + miscMessagesMgr.GetWithLoc("settings_win_player_id") + userId;

            // Retrying calls PreLoad itself, and this failure path sets no error flag.
            WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_connection_title"), msg, PreLoad, miscMessagesMgr.GetWithLoc("action_try_again"), null);
        } }
    #endregion PreLoad

    /// <summary>
    /// Sorts so the larger footprints come first: a returns -1 when it is larger, 1 when b is
    /// larger, and 0 on a tie.
    /// </summary>
    static int SortBySize(EntityController bA, EntityController bB) { if (eqo != null) { return eqo(bA, bB); }
        if (bA.GetFootprintSize() > bB.GetFootprintSize())
        {
            return -1;
        }
        else if (bB.GetFootprintSize() > bA.GetFootprintSize())
        {
            return 1;
        }
        return 0;
    }

#region InitGame
        private IEnumerator _AddToSimulation(List<EntityController> ecs, Action OnComplete) {
			int count = 0;
			foreach (EntityController ec in ecs) {
				Debug.Log ("---------------------------0");
				count += 1;
				// Entities are added one by one; after every 50th the coroutine yields a frame, so
				// 120 entities span three frames (50, 50, 20) before OnComplete runs.
				AddToSimulation (ec);
				if (count % 50 == 0) {
					Debug.Log ("---------------------------1");
					yield return 0;
				}
			}

		Debug.Log ("---------------------------2");
			OnComplete();
			yield return 0;
		}

    private IEnumerator _ProcessAddToSimulationQueue(Action<PlayerModel> OnComplete, bool timeslice, PlayerModel playerModel)
    {
        //Wait for asset bundel downloads before adding objects to simulation.
        while (ShouldPauseForBundleDownload())
        {
            yield return 0;
        }

        // Every queued entity gets OnPreAddedToSimulation before any of them is processed, so the
        // pre-add pass sees the full set.
        foreach (EntityController ec in m_entitiesToAddQueue)
        {
            ec.OnPreAddedToSimulation();
        }

        while (m_entitiesToAddQueue.Count > 0)
        {
            ProcessElementFromEntityQueue();
            // InitializeNewWorld passes false here, so that path drains the whole queue in one
            // frame once bundle downloads allow it.
            if (timeslice)
            {
                // Yields once every InitSpeed entities, counted by the shared
                // GlobalVars.initCounter, so the cadence carries over between calls instead of
                // restarting at zero. With InitSpeed 10 and a counter starting at 0, the frame
                // yields after entities 1, 11, 21 and so on.
                if (GlobalVars.initCounter++ % GlobalVars.InitSpeed == 0)
                {
                    yield return 0;
                }
            }
        }

        OnComplete(playerModel);
        yield return 0;
    }
#endregion


#if KEPT_OUT
    #region GoHome
    public void GoHomeFromBattle(Action OnComplete)
    {
        battleMgr.Reset();

        // The outer completion callback takes a list and starts a second InitializeNewWorld. Only
        // the second one calls OnComplete.
        InitializeNewWorld(pm, GetWorldObjects(),
                (List<EntityController> worldObjects) =>
                {
                    InitializeNewWorld(pm, worldObjects, () =>
                    {
                        WinMgr.GetInstance().FinishLoadingBarStep("populate_world_from_visit");
                        GetInstance().worldWarMgr.GoHomeFromWar();
                    });
                },
                () =>
                {
                    WinMgr.GetInstance().FinishLoadingBarStep("go_home_from_battle");
                    GetInstance().worldWarMgr.GoHomeFromWar();
                    OnComplete();
                });

    }
    #endregion

    void CheckForIdle() { if (isMaintenanceViewDisplayed) return;
        bool idleDialogOkPressed = false;
        // The AFK limit is checked before the shorter idle warning, so a long absence resets at
        // once without showing the warning popup.
        if (HasBeenAfkForTooLong())
        {
            ChillaxMgr.instance.EnterBreakMode("NotPlaying");
            // Idle for a long period
            if (!GlobalVars.isShipBuild)
            {
                DBG.Log("Idle force quit", DBG.LogSeverity.WARN );
            }
            SoftReset();
        }
        else if (HasBeenIdleForTooLong())
        {
            // Idle for the warning period
            ChillaxMgr.instance.EnterBreakMode("Idle");
            WarningPopup.DisplayConfirmPopup("", "main_win_chillaxing", "OK", () =>
            {
                idleDialogOkPressed = true;
                if (!GlobalVars.isShipBuild)
                {
                    DBG.Log("Idle force quit", DBG.LogSeverity.WARN );
                }
                SoftReset();
            });
            // After three minutes the game stops, unless the OK button of the idle popup was
            // pressed first.
            StartCoroutine(
                WaitFor(3*60, () =>
                {
                    if (!idleDialogOkPressed)
                    {
                        StopEverything();
                    }
                }));
        }
    }
#endif

    public void CheckForAFK() { if (isMaintenanceViewDisplayed) return;
        var everythingStopped = false;
        var afkDialogSucceeded = false;
        // isInSoftReset blocks a second check while a reset is already running.
        if (!GlobalVars.isPossiblyAFK && !GlobalVars.isInSoftReset && HasBeenAfkForTooLong() && GlobalVars.IsIdleTimerEnabled)
        {
            var captcha = "";
            // The captcha is only shown outside the main menu flow, and only once any tutorial has
            // been kindled, so new players are never challenged mid-tutorial.
            if (FTUE_MainMenuFlow() == null && (FTUE_TutorialExists() == false || FTUE_TutorialManager.instance.HasBeenKindled))
            { 
                StopEverything();
                everythingStopped = true;
                // Setting isPossiblyAFK makes later calls skip this block until the captcha is
                // answered correctly.
                GlobalVars.isPossiblyAFK = true;
                GlobalVars.firstConnectedLoginTime = -1;

                captcha = CaptchaMgr.GetCaptcha();

                WinMgr.GetInstance().ShowAFKPopup(miscMessagesMgr.GetWithLoc("idle_timeout_check_title"), String.Format(miscMessagesMgr.GetWithLoc("idle_timeout_check_body"), captcha), delegate(string entry) {
                    // Trims the entry and strips newlines before comparing, so a trailing return
                    // from the input field still matches. The comparison itself is exact and
                    // case-sensitive.
                    entry = entry.Trim().Replace("\n", string.Empty);
                    if (entry == captcha)
                    {
                        GlobalVars.isPossiblyAFK = false;
                        GlobalVars.firstConnectedLoginTime = (long)GetUnwarpedTimeMilliseconds();
                        WinMgr.GetInstance().HideAfkWin();
                        afkDialogSucceeded = true;
                        if (everythingStopped)
                        {
                            SoftReset();
                        }
                    }
                    else
                    {
                        GlobalMessage.Add(UIMarkup.errorColor + miscMessagesMgr.GetWithLoc("idle_timeout_check_failed") + UIMarkup.endMarkup);
                    }
                });
            }

            // The timeout only starts when the dialog was actually shown. If the player has not
            // answered after two minutes and the AFK window is still up, everything is stopped
            // again.
            if (everythingStopped)
            {
                StartCoroutine(DelayedInvoke(2*60, () => {
                    if (!afkDialogSucceeded)
                    {
                        if (WinMgr.GetInstance().IsAFKWinActive())
                        {
                            everythingStopped = true;
                            StopEverything();
                        }
                    }
                }));
            }
        }
    }


    IEnumerator InitAssets()
    {
        PrintProfiler.BeginSample("InitAssets");

        GlobalVars.isInAssetBundleFailure = false;

        // Bundles are preloaded only when the install allows it and the device is low on memory or
        // CPU; in every other case preloading is turned off again.
        if (GlobalVars.Install_ShouldSDPreloadBundles && (ScalabilityMgr.IsLowMem() || ScalabilityMgr.IsLowCPU()))
        {
            GlobalVars.Install_ShouldPreloadBundles = true;
        }
        else
        {
            GlobalVars.Install_ShouldPreloadBundles = false;
        }

        // Deletes the whole local bundle folder on request. A failed delete is only logged, and
        // the update still runs with what is left.
        if (NukeAssetBundles)
        {
            if (Directory.Exists(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_PATH))
            {
                try
                {
                    Directory.Delete(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_PATH, true);
                }
                catch (Exception e)
                {
                    DBG.Log("Unable to nuke asset bundles\n\n" + e, DBG.LogSeverity.WARN );
                }
            }
        }

        StartCoroutine(HandleAssetsDepressAndUpdate());
        yield return 0;
    }

#if KEPT_OUT
    public void InitializeNewWorld(PlayerModel worldPM, List<EntityController> worldObjects, Action OnComplete) {
        GlobalVars.SetTotalInitGameSteps(worldObjects.Count);
        InitIncompleteBuildings(worldObjects);

        AddPanZoom();

        GlobalVars.noOpponentFound = false;
        QuestGenerator.SetTotalLootForLeagueData(pm);
        // This path applies when no loading bar or loading timer is active: the loader is started
        // here and decides the map's visibility at the end. Otherwise the minimap and HUD input
        // are turned back on.
        if(WinMgr.GetInstance().IsLoadingBarActive() == false && WinMgr.GetInstance().IsLoadingBarTimerActive() == false)
        {
            Action _LoadingOver = delegate ()
            {

                // The current map is hidden unless it is a BattleMap or the game is in a visit.
                if (current.GetComponent<BattleMap>() == null && battleMgr.GetBattleState() != GamePlayState.Visit)
                    current.gameObject.SetActive(false);
                else
                    current.gameObject.SetActive(true);

                OnComplete();
            };

            WinMgr.GetInstance().Init(null, true);

            WinMgr.GetInstance().StartLoadingBarStep("populate_world_from_save");
            int num = 100;
            // Up to 100 objects finish at once. Above that, completion waits on the entity queue
            // coroutine, which runs without timeslicing.
            if (worldObjects.Count > num)
            {
                StartCoroutine(_ProcessAddToSimulationQueue(delegate (PlayerModel obj) { _LoadingOver(); }, false, worldPM));
            }
            else
            {
                _LoadingOver();
            }
        }
        else
        {
            int num = 100;

            if(worldObjects.Count > num)
            {
                StartCoroutine(_ProcessAddToSimulationQueue(delegate (PlayerModel obj)
                {
                    Cinematic.isMiniMapVisible = true;
                    Camera.main.GetComponent<HUD>().EnableInput();
                    OnComplete();
                }, false, worldPM));
            }
            else
            {
                Cinematic.isMiniMapVisible = true;
                Camera.main.GetComponent<HUD>().EnableInput();
                OnComplete();
            }
        }
    }

    public void GoBackHome(GamePlayState previousState, Action OnComplete) {
        battleMgr.Reset();

        InitializeNewWorld(pm, GetWorldObjects(),
                delegate (List<EntityController> worldObjects)
                {
                    InitializeNewWorld(pm, worldObjects,
                    delegate ()
                    {
                        // Replays and visits change no stats and trigger no saves or FTUE prompts.
                        // They only call OnComplete.
                        if ((previousState != GamePlayState.Replay) && (previousState != GamePlayState.Visit))
                        {
                            if(!GlobalVars.noOpponentFound)
                            {
                                if(InCombatTest)
                                {
                                    GetInstance().pm.SimAdd(TagEnum.CAMPAIGN_VICTORIES, 1);
                                    BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.CAMPAIGN_VICTORIES, 1);

                                    QuestMgr.AddLifetimeStat(TagEnum.campaign_victory, 1);

									InCombatTest = false;
                                }
                                else if (battleMgr.GetVictoryCount() <= 0) //If attacking player lost the battel
                                {
                                    if (battleMgr.GetBattleState() == GamePlayState.Attack_Multi_Player)
                                    {
                                        QuestMgr.SetLifetimeStat(TagEnum.current_mp_win_streak, 0);
                                    }

                                    QuestMgr.AddLifetimeStat(TagEnum.current_loss_streak, 1);
                                }
                                else //if attacking player won.
                                {
                                    if (battleMgr.GetBattleState() == GamePlayState.Attack_Multi_Player)
									{
                                        QuestMgr.AddLifetimeStat(TagEnum.multiplayer_victory, 1);
                                        QuestMgr.AddLifetimeStat(TagEnum.event_multiplayer_victory, 1);
										QuestMgr.AddLifetimeStat(TagEnum.mp_star_count, battleMgr.GetVictoryCount());
										GetInstance().pm.AddNonPersistent(TagEnum.return_from_multiplayer_victory, 1);

										if (battleMgr.DidTownHallGetDestroyed())
										{
											QuestMgr.AddLifetimeStat(TagEnum.destroy_townhall, 1);
										}

                                        QuestMgr.AddLifetimeStat(TagEnum.current_mp_win_streak, 1);
                                    }
									else if (battleMgr.GetBattleState() == GamePlayState.Attack_Single_Player)
									{
										// A battle with no lifetime tag counts as a campaign
										// victory. Otherwise the battle's own tag is incremented.
										if (GetInstance().battleMgr.GetBattleLifetimeStat() == TagEnum.none || GetInstance().battleMgr.GetBattleLifetimeStat() == 0)
										{
											GetInstance().pm.SimAdd(TagEnum.CAMPAIGN_VICTORIES, 1);
                                            BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.CAMPAIGN_VICTORIES, 1);

                                            QuestMgr.AddLifetimeStat(TagEnum.campaign_victory, 1);
                                        }
										else
										{
											QuestMgr.AddLifetimeStat(GetInstance().battleMgr.GetBattleLifetimeStat(), 1);
                                        }
									}

                                    // add in any bonus collectibles (e.g. bonus trade goods)
                                    List<KeyValuePair<TagEnum, int>> bonusCollectibles = battleMgr.GetBonusCollectibleList();
                                    for (int i = 0; i < bonusCollectibles.Count; i++)
                                    {
                                        // Entries whose key is 0 are skipped and grant nothing.
                                        if (bonusCollectibles[i].Key != 0)
                                        {
                                            int capacity = CollectibleConfig.GetCapacity(bonusCollectibles[i].Key);
                                            int current = TradeGoodsManager.Instance.GetTradeGoodCountByTag(bonusCollectibles[i].Key);
                                            int x = 0;

                                            // Grants one collectible per loop pass and stops early
                                            // once the stored count reaches capacity. With
                                            // capacity 10, current 8 and a bonus of 5, only 2 are
                                            // given. A capacity of -1 marks an uncapped resource
                                            // and never stops the loop.
                                            while (x < bonusCollectibles[i].Value)
                                            {
                                                //If at capacity, don't add. Does not apply to goo or wood, so if capacity is negative, allow add.
                                                if (current >= capacity && capacity != -1)
                                                    break;

                                                // The source reason is set again before every single
                                                // grant, so each GiveCollectible call is recorded as
                                                // a war bonus.
                                                BgAnalysis.BackgroundAnalysis.recordItemSource = BgAnalysis.ChangeReason.WAR_BONUS;
                                                Collectible.GiveCollectible(bonusCollectibles[i].Key);
                                                current++;
                                                x++;
                                            }
                                        }
                                    }

                                    QuestMgr.SetLifetimeStat(TagEnum.current_loss_streak, 0);
                                }
                            }
                            FTUEOnGoHome();


                            //If player is on a loss streak and is pre second tier army, prompt them to upgrade their army
                            if (!battleMgr.IsWorldWar())
                            {
                                // The upgrade-army prompt fires at most once, because
                                // STAT_FTUE_LOSS_STREAK is raised right after it is shown and the
                                // check requires it to be below 1.
                                if (GetInstance().pm.GetAge() < GlobalVars.FTUEUpgradeArmyAgeThreshold && GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_LOSS_STREAK) < 1)
                                {
                                    if (GetInstance().pm.GetLifetimeQuestStat(TagEnum.current_loss_streak) >= GlobalVars.FTUEUpgradeArmyThreshold)
                                    {
                                        RailsMgr.Instance.Go("upgrade_your_army", true);

                                        GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_LOSS_STREAK, 1);
                                        BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_LOSS_STREAK, 1);
                                    }
                                }
                            }

                            battleMgr.Reset();
                            SpellMgr.instance.Reset(pm);

                            // No save is made while a reset is in progress.
                            if (!GlobalVars.isResetting)
                                SavePlayerState();
                        }

                        OnComplete();
                    });
                });
    }
#endif
}
