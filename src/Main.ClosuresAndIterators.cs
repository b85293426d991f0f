/*
 * Holds the per-call state objects and step-by-step coroutine state machines behind Main's world
 * loading, localization, player loading, start-up and restart handling. Each iterator class keeps
 * a PC or state field: MoveNext reads it, sets it to -1 before doing any work, runs the code for
 * that step, and stores the next step before returning true. When one of them runs as a Unity
 * coroutine, yielding 0 or null waits one frame. The closure classes capture a Main parent plus
 * call arguments, and they run as callbacks once asynchronous work finishes. They share state
 * through Main fields and GlobalVars flags: LoadPlayer waits until initAssetsComplete,
 * stuffNeedsHomeReady and initLocComplete are all true, InitLocalization sets initLocComplete, and
 * the InitializeNewWorld completion clears isLoadingPlayer and isInWorldInitialization, which
 * LoadPlayer checks before starting a load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using com.adjust.sdk;
using BgAnalysis;
using UnityEngine;
using Debug = UnityEngine.Debug;

public partial class Main : MonoBehaviour
{
    private sealed partial class InitializeNewWorld_c__AnonStoreyD4
    {
        /// <summary>
        /// Static slots that each hold one fixed callback, created on first use and then shared by
        /// every instance. Most hold empty callbacks for calls that require a completion action;
        /// f__am_cache5 hides the loading window, and f__am_cache6 starts the zoom and hides it.
        /// </summary>
        private static Action f__am_cache3, f__am_cache4, f__am_cache5, f__am_cache6, f__am_cache7, f__am_cache8;

        /// <summary>
        /// Main instance whose fields and methods the completion handler reads and updates.
        /// </summary>
        internal Main parent;

        /// <summary>
        /// Model of the world that was just built. It may be a different object from
        /// Main.GetInstance().pm, and the battle consumption step runs only when the two are the
        /// same object.
        /// </summary>
        internal PlayerModel worldPM;

        /// <summary>
        /// Caller's callback, invoked after UI preparation and loading-window scheduling but before
        /// load-time tracking, FTUE recovery and the final save.
        /// </summary>
        internal Action OnComplete;

        /// <summary>
        /// Runs when the new world has been populated with entities. The steps go in a fixed order:
        /// global loading flags are cleared first, entities are woken against worldPM before health
        /// and stats are recomputed, UI is prepared for the current mode, the loading window is
        /// dismissed on a mode-specific delay, and isInWorldInitialization is cleared last.
        /// </summary>
        internal void m__17E(PlayerModel pm)
        {
            // Times the whole completion under the label InitNewWorldComplete; the using block
            // disposes the scope even if a step throws.
            using (PrintProfileScope scope = new PrintProfileScope("InitNewWorldComplete"))
            {
                // Clearing these flags marks attack start, match finding, player loading and soft
                // reset as over; LoadPlayer refuses to start while isLoadingPlayer is still true.
                GlobalVars.inStartPlayerAttack = false;
                GlobalVars.isWorldFinishedPopulating = true;
                GlobalVars.inFindingNextMatch = false;
                GlobalVars.isLoadingPlayer = false;
                GlobalVars.isInSoftReset = false;
                // The forced low-memory request is one-shot: the flag is reset before the
                // low-memory handler runs, so a later reset repeats it only if something sets the
                // flag again.
                if (Util.Is_SD_Device() || GlobalVars.forceLowMemoryModeOnSoftReset)
                {
                    GlobalVars.forceLowMemoryModeOnSoftReset = false;
                    Util.OnLowMemoryNotification();
                }
                // The extra map data controller is created only at the peaceful home and only when
                // none exists yet; a controller that already exists is kept.
                if (Main.GetInstance().IsAtPeacefulHome() && this.parent.GetExtraMapDataController() == null)
                {
                    this.parent.InitExtraMapDataController();
                }
                // Every simulated entity is woken against worldPM first. The hero's spell data and
                // the health and library-dependent stats below are computed only after all
                // wakeups.
                foreach (EntityController entityController in this.parent.m_entitiesInSimulation)
                {
                    entityController.OnNewWorldWakeup(this.worldPM);
                }
                this.worldPM.GetHero().UpdataHeroSpellNonPersistentData();
                // A second pass, so regeneration and stat application work on entities that have
                // all been woken.
                foreach (EntityController entityController2 in this.parent.m_entitiesInSimulation)
                {
                    entityController2.RegenerateHealth();
                    entityController2.ApplyLibraryDependentStats();
                }
                GlobalVars.returningFromBattle = false;
                // Sets the physics step back to the game's fixed update interval.
                UnityEngine.Time.fixedDeltaTime = Main.FIXED_UPDATE_TIME;
                // Pathing graphs are rebuilt after the entities are in place, so routes match the
                // new world.
                Main.UpdatePathingGraphs();
                // Stores the current player's age as an int in the local profile under the key
                // age.
                IOUtil.WriteIntValueToLocalProfile("age", (int)Main.GetInstance().pm.GetAge());
                // Battle consumption history is applied only when the world being built belongs to
                // Main's own player model.
                if (Main.GetInstance().pm == this.worldPM)
                {
                    // The bypass flag skips processing for exactly one world load and is cleared
                    // as it is consumed.
                    if (this.parent.m_byPassBattleConsumptionHistory)
                    {
                        this.parent.m_byPassBattleConsumptionHistory = false;
                    }
                    else
                    {
                        this.worldPM.ProcessBattleConsumptionHistory();
                    }
                }
                // newPlayer, set by PrepareNewPlayer, triggers the first-time server insert and
                // save. Clearing it first keeps later world loads from repeating them.
                if (this.parent.newPlayer && this.parent.IsLoggedIn())
                {
                    this.parent.newPlayer = false;
                    if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache3 == null)
                    {
                        InitializeNewWorld_c__AnonStoreyD4.f__am_cache3 = delegate()
                        {
                        };
                    }
                    // Sends the new player's blobs to the server with an empty completion
                    // callback, then saves the world locally.
                    this.parent.m_server.InsertPlayerBlobs(this.parent.player.id, InitializeNewWorld_c__AnonStoreyD4.f__am_cache3);
                    this.parent.SaveWorld();
                    // Reports two tracking events through the Adjust manager using fixed event
                    // tokens; the log lines that follow are written at error level.
                    AdjustManager.TrackEvent("wf98is");
                    AdjustManager.TrackEvent("vkwmtw");
                    Debug.LogError("Adjust check ====>" + parent.player.id.id + "\t" + AdjustManager.GetAdId());
                    Debug.LogError("Adjust check guide start ====>" + parent.player.id.id + "\t" + AdjustManager.GetAdId());
                }
                // Runs on every world load, not only for new players. Once the Adjust SDK supplies
                // the Google advertising id, both ids are sent to the game server.
                Adjust.getGoogleAdId(delegate (string googleAdId)
                {
                    Debug.LogError("Adjust send id : " + AdjustManager.GetAdId() + "\t" + googleAdId);
                    Main.GetInstance().GetServer().SendAdjustRequest(AdjustManager.GetAdId(), googleAdId);
                });
                // Building count validation runs only when enabled, at home and past age 1. Repair
                // happens only if repair is also enabled and validation reported a mismatch, and
                // it uses the counts that validation returned.
                if (GlobalVars.validate_building_counts && Main.GetInstance().IsAtPeacefulHome() && (int)Main.GetInstance().pm.GetAge() > 1)
                {
                    Dictionary<TagEnum, int> dictionary;
                    bool flag = Util.ValidateBuildingCounts(out dictionary);
                    if (GlobalVars.repair_building_counts && !flag)
                    {
                        Util.RepairBuildingCounts(dictionary);
                    }
                }
                // The persistent XP check runs only at home, and only when its global switch is
                // on.
                if (GlobalVars.ValidatePersistentXP && Main.GetInstance().IsAtPeacefulHome())
                {
                    Main.GetInstance().pm.ValidatePersistentXP();
                }
                // Chooses the UI setup by mode, checked in this order: PvP attack, single-player
                // attack, replay, visiting, else default. In world war mode none of them runs.
                if (!WinMgr.GetInstance().IsInWorldWar())
                {
                    if (Main.GetInstance().IsInMultiplayerPlayerAttack())
                    {
                        WinMgr.GetInstance().PrepareUIForPVPAttack();
                    }
                    else if (Main.GetInstance().IsInSinglePlayerAttack())
                    {
                        WinMgr.GetInstance().PrepareUIForCTWAttack();
                    }
                    else if (Main.GetInstance().IsInReplay())
                    {
                        WinMgr.GetInstance().PrepareUIForReplay(this.parent.m_currentBattleConfig);
                    }
                    else if (Main.GetInstance().IsVisiting())
                    {
                        WinMgr.GetInstance().PrepareUIForVisiting();
                    }
                    else
                    {
                        WinMgr.GetInstance().PrepareUIForDefaultPlay();
                    }
                }
                // Loading screens are dismissed here only once assets are initialized and no
                // bundle download requires a pause. Otherwise the loading windows are left as they
                // are, and the rest of the handler still runs.
                if (this.parent.initAssetsComplete && !this.parent.ShouldPauseForBundleDownload())
                {
                    // Real multiplayer attacks and replays hide the loading window at once; the
                    // globe enter step runs only outside world war.
                    if (Main.GetInstance().IsInRealMultiplayerPlayerAttack() || Main.GetInstance().IsInReplay())
                    {
                        WinMgr.GetInstance().SetLoadingWinActive(false);
                        if (!Main.GetInstance().battleMgr.IsWorldWar())
                        {
                            if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache4 == null)
                            {
                                InitializeNewWorld_c__AnonStoreyD4.f__am_cache4 = delegate()
                                {
                                };
                            }
                            WinMgr.GetInstance().loadinGlobeWin.EnterWorld(InitializeNewWorld_c__AnonStoreyD4.f__am_cache4);
                        }
                    }
                    else if (Main.GetInstance().IsVisiting() && Main.GetInstance().battleMgr.IsWorldWar())
                    {
                        // Visiting during world war: the loading window is hidden one frame later.
                        if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache5 == null)
                        {
                            InitializeNewWorld_c__AnonStoreyD4.f__am_cache5 = delegate()
                            {
                                WinMgr.GetInstance().SetLoadingWinActive(false);
                            };
                        }
                        Util.WaitForNextFrame(InitializeNewWorld_c__AnonStoreyD4.f__am_cache5);
                    }
                    else if (Main.GetInstance().IsInSinglePlayerAttack())
                    {
                        // Single-player attack: after 1.5 seconds the enter-world zoom starts and
                        // the loading window is hidden.
                        if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache6 == null)
                        {
                            InitializeNewWorld_c__AnonStoreyD4.f__am_cache6 = delegate()
                            {
                                if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache7 == null)
                                {
                                    InitializeNewWorld_c__AnonStoreyD4.f__am_cache7 = delegate()
                                    {
                                    };
                                }
                                Util.DoEnterWorldZoomIn(InitializeNewWorld_c__AnonStoreyD4.f__am_cache7);
                                WinMgr.GetInstance().SetLoadingWinActive(false);
                            };
                        }
                        Util.WaitSeconds(1.5f, InitializeNewWorld_c__AnonStoreyD4.f__am_cache6);
                    }
                    else
                    {
                        // The default path waits 1 second, then takes one of three exits. Sparse
                        // memory mode hides both loading windows at once. An active HiddenPanel
                        // adds a further 1.5-second wait before the zoom, the hiding and the
                        // review prompt. Otherwise a loading bar step runs before the enter
                        // animation, which re-enables ProgPanel and shows the review prompt.
                        Util.WaitSeconds(1f, delegate()
                        {
                            if (GlobalVars.SparseMemoryMode)
                            {
                                WinMgr.GetInstance().SetLoadingWinActive(false);
                                WinMgr.GetInstance().SetLoadingGlobeWinActive(false);
                            }
                            else if (WinMgr.GetInstance().loadingWin.transform.Find("HiddenPanel").gameObject.activeInHierarchy)
                            {
                                Util.WaitSeconds(1.5f, delegate()
                                {
                                    if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache8 == null)
                                    {
                                        InitializeNewWorld_c__AnonStoreyD4.f__am_cache8 = delegate()
                                        {
                                        };
                                    }
                                    Util.DoEnterWorldZoomIn(InitializeNewWorld_c__AnonStoreyD4.f__am_cache8);
                                    WinMgr.GetInstance().SetLoadingWinActive(false);
                                    WinMgr.GetInstance().SetLoadingGlobeWinActive(false);
                                    this.parent.DisplayGameReviewRatingPrompt();
                                });
                            }
                            else
                            {
                                // The loading bar is called with 0.5 and a callback; the loading
                                // window is hidden only when that callback fires.
                                WinMgr.GetInstance().loadingWin.ShowFruadLoadingBar(0.5f, delegate()
                                {
                                    WinMgr.GetInstance().SetLoadingWinActive(false);
                                    WinMgr.GetInstance().loadinGlobeWin.OnAppEnterAnimation(delegate()
                                    {
                                        WinMgr.GetInstance().loadingWin.transform.Find("ProgPanel").gameObject.SetActive(true);
                                        this.parent.DisplayGameReviewRatingPrompt();
                                    });
                                });
                            }
                        });
                    }
                }
                // Called after the UI steps are scheduled. Loading-window steps queued through
                // WaitSeconds or WaitForNextFrame above may still run after it.
                OnComplete();
                this.parent.FinishTrackingLoadTime();
                if (GlobalVars.recover_broken_ftue)
                {
                    this.parent.DetectAndRecoverBrokenFTUE();
                }
                // Regenerates player info from Main's pm after the callback, so it reflects the
                // finished world.
                Main.GetInstance().pm.GetPID().GeneratePlayerInfo();
                // Replays never save the player model here.
                if (!this.parent.IsInReplay())
                {
                    Main.GetInstance().SavePlayerModel();
                }
                // Cleared last. LoadPlayer checks this flag together with isLoadingPlayer before
                // starting a load.
                GlobalVars.isInWorldInitialization = false;
            }
        }

        /// <summary>
        /// Empty callback body.
        /// </summary>
        private static void m__193()
        {
        }

        private static void m__194()
        {
        }

        /// <summary>
        /// Hides the loading window; same steps as the cached delegate used for visiting in world
        /// war.
        /// </summary>
        private static void m__195()
        {
            WinMgr.GetInstance().SetLoadingWinActive(false);
        }

        /// <summary>
        /// Starts the enter-world zoom with an empty completion callback, then hides the loading
        /// window; this matches the delegate used for single-player attacks.
        /// </summary>
        private static void m__196()
        {
            if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache7 == null)
            {
                InitializeNewWorld_c__AnonStoreyD4.f__am_cache7 = delegate()
                {
                };
            }
            Util.DoEnterWorldZoomIn(InitializeNewWorld_c__AnonStoreyD4.f__am_cache7);
            WinMgr.GetInstance().SetLoadingWinActive(false);
        }

        /// <summary>
        /// Makes the same three-way choice as the one-second default callback, except in the last
        /// branch. That branch hides ProgPanel first and runs the enter animation directly, without
        /// the loading bar step. Inside the animation callback the loading window is hidden and
        /// ProgPanel is shown again.
        /// </summary>
        internal void m__197()
        {
            if (GlobalVars.SparseMemoryMode)
            {
                WinMgr.GetInstance().SetLoadingWinActive(false);
                WinMgr.GetInstance().SetLoadingGlobeWinActive(false);
            }
            else if (WinMgr.GetInstance().loadingWin.transform.Find("HiddenPanel").gameObject.activeInHierarchy)
            {
                Util.WaitSeconds(1.5f, delegate()
                {
                    if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache8 == null)
                    {
                        InitializeNewWorld_c__AnonStoreyD4.f__am_cache8 = delegate()
                        {
                        };
                    }
                    Util.DoEnterWorldZoomIn(InitializeNewWorld_c__AnonStoreyD4.f__am_cache8);
                    WinMgr.GetInstance().SetLoadingWinActive(false);
                    WinMgr.GetInstance().SetLoadingGlobeWinActive(false);
                    this.parent.DisplayGameReviewRatingPrompt();
                });
            }
            else
            {
                WinMgr.GetInstance().loadingWin.transform.Find("ProgPanel").gameObject.SetActive(false);
                WinMgr.GetInstance().loadinGlobeWin.OnAppEnterAnimation(delegate()
                {
                    WinMgr.GetInstance().SetLoadingWinActive(false);
                    WinMgr.GetInstance().loadingWin.transform.Find("ProgPanel").gameObject.SetActive(true);
                    this.parent.DisplayGameReviewRatingPrompt();
                });
            }
        }

        private static void m__198()
        {
        }

        /// <summary>
        /// Zooms into the world, hides both loading windows and shows the review prompt; this
        /// matches the HiddenPanel branch.
        /// </summary>
        internal void m__199()
        {
            if (InitializeNewWorld_c__AnonStoreyD4.f__am_cache8 == null)
            {
                InitializeNewWorld_c__AnonStoreyD4.f__am_cache8 = delegate()
                {
                };
            }
            Util.DoEnterWorldZoomIn(InitializeNewWorld_c__AnonStoreyD4.f__am_cache8);
            WinMgr.GetInstance().SetLoadingWinActive(false);
            WinMgr.GetInstance().SetLoadingGlobeWinActive(false);
            this.parent.DisplayGameReviewRatingPrompt();
        }

        /// <summary>
        /// Hides the loading window, shows ProgPanel again and shows the review prompt.
        /// </summary>
        internal void m__19A()
        {
            WinMgr.GetInstance().SetLoadingWinActive(false);
            WinMgr.GetInstance().loadingWin.transform.Find("ProgPanel").gameObject.SetActive(true);
            this.parent.DisplayGameReviewRatingPrompt();
        }

        private static void m__19B()
        {
        }
    }

    /// <summary>
    /// Single-step coroutine that loads localization for Main. It does all its work on the first
    /// MoveNext, yields 0 once, and ends on the next call.
    /// </summary>
    private sealed class InitLocalization_c__Iterator23 : IDisposable, IEnumerator, IEnumerator<object>
    {
        internal object current;

        /// <summary>
        /// Step counter: 0 starts the work, 1 means the single yield has happened, and -1 means
        /// finished or disposed.
        /// </summary>
        internal int PC;

        internal string parent_filename;

        internal bool parent_resetForConfig;

        internal Main parent;

        /// <summary>
        /// When null, the code loads or downloads the default localization. When set, that
        /// load-and-download block is skipped, and during a restart a reset for changes is
        /// requested.
        /// </summary>
        internal string filename;

        internal bool resetForConfig;

        /// <summary>
        /// Result of the latest LocMgr.Load call. When LocMgr already reports loaded, Load is not
        /// called and this keeps its prior value.
        /// </summary>
        internal bool isLoadComplete;

        internal bool isDownLoadComplete;

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        [DebuggerHidden]
        public void Dispose()
        {
            // Setting the step to -1 makes the next MoveNext return false.
            this.PC = -1;
        }

        /// <summary>
        /// Case 0 does everything: it tries a local load, falls back to a download, resets to the
        /// default language when both fail, loads again, optionally resets Main for changes, and
        /// then publishes the result in initLocComplete.
        /// </summary>
        public bool MoveNext()
        {
            // PC is read and then set to -1 before any work, so an exception or a call after the
            // end leads to a false return.
            uint pc = (uint)this.PC;
            this.PC = -1;
            switch (pc)
            {
                case 0u:
                    {
                        // Profiling covers only the load and download attempt; the finally block
                        // disposes the scope even if loading throws.
                        PrintProfileScope scope = new PrintProfileScope("InitLocalization");
                        bool alreadyLoaded = false;
                        try
                        {
                            if (this.filename == null)
                            {
                                if (!LocMgr.instance.IsLoaded())
                                {
                                    this.isLoadComplete = LocMgr.instance.Load(this.parent.buildVersion.LocWithID);
                                }
                                // Example: with filename null and Load returning false,
                                // alreadyLoaded is false and a download is tried. If that also
                                // returns false, the language is reset to default before the load
                                // below.
                                alreadyLoaded = this.isLoadComplete;
                                if (!alreadyLoaded)
                                {
                                    this.isDownLoadComplete = this.parent.DownLoadLanguageFile();
                                }
                            }
                            if (this.filename == null && !alreadyLoaded && !this.isDownLoadComplete)
                            {
                                LocMgr.instance.ResetToDefault();
                                DBG.Log("Change Language Fail,recover to default language");
                            }
                        }
                        finally
                        {
                            scope.Dispose();
                        }
                        // Loads again after a download or a reset. It also always loads when a
                        // filename was given, since alreadyLoaded stays false on that path.
                        if (!alreadyLoaded)
                        {
                            this.isLoadComplete = LocMgr.instance.Load(this.parent.buildVersion.LocWithID);
                        }
                        // Main is reset for changes only while restarting, and only if the
                        // language changed, a config reset was asked for, or a file was named.
                        if (this.parent.m_isRestarting && (this.parent.m_languageChange || this.resetForConfig || this.filename != null))
                        {
                            this.parent.ResetForChanges();
                        }
                        // The language change flag is consumed here whether or not a reset ran.
                        this.parent.m_languageChange = false;
                        // LoadPlayer waits on initLocComplete, so a failed load here keeps it
                        // waiting.
                        this.parent.initLocComplete = this.isLoadComplete;
                        this.current = 0;
                        this.PC = 1;
                        return true;
                    }
                // Resumed after the single yield: nothing is left to do.
                case 1u:
                    this.PC = -1;
                    break;
            }
            return false;
        }

        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Wraps a callback so it can be passed where an Action is needed; m__17F just invokes it.
    /// </summary>
    private sealed class InsertNewPlayerState_c__AnonStoreyD5
    {
        internal Action callback;

        internal void m__17F()
        {
            this.callback();
        }
    }

    /// <summary>
    /// Completion state for loading attack history. It splits the server's records into the
    /// player's own attacks and defenses and sorts both lists newest first.
    /// </summary>
    private sealed class LoadAttackAndDefenseHistory_c__AnonStoreyC7
    {
        /// <summary>
        /// Cached comparisons, created on first use; both order records by attackTime, descending.
        /// </summary>
        private static Comparison<AttackHistoryData> f__am_cache2;

        private static Comparison<AttackHistoryData> f__am_cache3;

        internal Main parent;

        internal Action OnComplete;

        /// <summary>
        /// Records are matched on the current player id. A record where the player is the attacker
        /// goes only into the attack list, even if the player is also the attackee, and records
        /// naming neither are dropped. Matches are appended to whatever the lists already hold
        /// before sorting.
        /// </summary>
        internal void m__15B(List<AttackHistoryData> attackHistoryDatas)
        {
            foreach (AttackHistoryData current in attackHistoryDatas)
            {
                if (current.attacker.id == Main.GetInstance().pm.id.id)
                {
                    this.parent.m_filteredAttackHistory.Add(current);
                }
                else if (current.attackee.id == Main.GetInstance().pm.id.id)
                {
                    this.parent.m_filteredDefenseHistory.Add(current);
                }
            }
            if (LoadAttackAndDefenseHistory_c__AnonStoreyC7.f__am_cache2 == null)
            {
                LoadAttackAndDefenseHistory_c__AnonStoreyC7.f__am_cache2 = delegate(AttackHistoryData a, AttackHistoryData b)
                {
                    // Comparing b to a gives descending order: attack times 10, 30, 20 sort to 30,
                    // 20, 10.
                    return b.attackTime.CompareTo(a.attackTime);
                };
            }
            this.parent.m_filteredAttackHistory.Sort(LoadAttackAndDefenseHistory_c__AnonStoreyC7.f__am_cache2);
            if (LoadAttackAndDefenseHistory_c__AnonStoreyC7.f__am_cache3 == null)
            {
                LoadAttackAndDefenseHistory_c__AnonStoreyC7.f__am_cache3 = delegate(AttackHistoryData a, AttackHistoryData b)
                {
                    return b.attackTime.CompareTo(a.attackTime);
                };
            }
            this.parent.m_filteredDefenseHistory.Sort(LoadAttackAndDefenseHistory_c__AnonStoreyC7.f__am_cache3);
            // Called only after both lists are sorted.
            this.OnComplete();
        }

        /// <summary>
        /// Same descending attackTime comparison as the cached delegates.
        /// </summary>
        private static int m__18A(AttackHistoryData a, AttackHistoryData b)
        {
            return b.attackTime.CompareTo(a.attackTime);
        }

        private static int m__18B(AttackHistoryData a, AttackHistoryData b)
        {
            return b.attackTime.CompareTo(a.attackTime);
        }
    }

    /// <summary>
    /// Completion state for loading a whole game state from a map file. It receives the built
    /// entities, optionally renumbers them, and then builds the world for Main's pm.
    /// </summary>
    private sealed class LoadEntireGameStateByFile_c__AnonStoreyCC
    {
        internal Main parent;

        internal Action OnComplete;

        /// <summary>
        /// When true, every loaded entity gets a fresh unique id from Main's pm, so the ids stored
        /// in the file are replaced before the world is built.
        /// </summary>
        internal bool reassignAllUniqueIds;

        /// <summary>
        /// Runs with the deserialized entities. The caller's OnComplete runs only after
        /// InitializeNewWorld has finished its own completion.
        /// </summary>
        internal void m__162(List<EntityController> entities)
        {
            if (this.reassignAllUniqueIds)
            {
                foreach (EntityController current in entities)
                {
                    current.uniqueId = this.parent.pm.GetNewUniqueId();
                }
            }
            this.parent.InitializeNewWorld(this.parent.pm, entities, delegate
            {
                this.OnComplete();
            });
        }

        /// <summary>
        /// Invokes the caller's completion callback.
        /// </summary>
        internal void m__18C()
        {
            this.OnComplete();
        }
    }

    /// <summary>
    /// Completion state for loading only a world for a given player model, with no follow-up
    /// callback.
    /// </summary>
    private sealed class LoadJustWorldByFile_c__AnonStoreyCD
    {
        private static Action f__am_cache2;

        internal Main parent;

        internal PlayerModel pm;

        /// <summary>
        /// Builds the world for the captured pm, not Main's own pm, and passes a cached empty
        /// completion.
        /// </summary>
        internal void m__163(List<EntityController> entities)
        {
            if (LoadJustWorldByFile_c__AnonStoreyCD.f__am_cache2 == null)
            {
                LoadJustWorldByFile_c__AnonStoreyCD.f__am_cache2 = delegate
                {
                };
            }
            this.parent.InitializeNewWorld(this.pm, entities, LoadJustWorldByFile_c__AnonStoreyCD.f__am_cache2);
        }

        private static void m__18D()
        {
        }
    }

    /// <summary>
    /// Coroutine that loads the player. It reads the FTUE stat from the login data, waits frame by
    /// frame until assets, home prerequisites and localization are ready, and then initializes the
    /// player and prepares the world.
    /// </summary>
    private sealed class LoadPlayer_c__Iterator26 : IDisposable, IEnumerator, IEnumerator<object>
    {
        /// <summary>
        /// Cached empty callback passed when loading attack history.
        /// </summary>
        private static Action f__am_cacheF;

        internal object current;

        /// <summary>
        /// Step counter: 0 is the first run, 1 is waiting on readiness flags, 2 is after the final
        /// yield, and -1 means finished.
        /// </summary>
        internal int PC;

        internal Dictionary<string, object> parent_data;

        internal int parent_id;

        internal bool parent_newUser;

        internal Main parent;

        internal Dictionary<string, object> blobs;

        internal object blobsObj;

        internal Dictionary<string, object> modelBlob;

        internal bool pastFtue;

        internal Dictionary<string, object> statsObj;

        /// <summary>
        /// Value of STAT_FTUE_INITIAL_FINISHED; any value above 0 counts as past the FTUE.
        /// </summary>
        internal int ftueValue;

        /// <summary>
        /// Login data. Its blobs entry, when present and a dictionary, supplies the model blob and
        /// is passed to world preparation.
        /// </summary>
        internal Dictionary<string, object> data;

        internal int id;

        internal bool newUser;

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        private static void m__189()
        {
        }

        [DebuggerHidden]
        public void Dispose()
        {
            this.PC = -1;
        }

        public bool MoveNext()
        {
            uint pc = (uint)this.PC;
            this.PC = -1;
            switch (pc)
            {
                // First run. pastFtue becomes true only if the data has a blobs dictionary whose
                // model blob has a stats dictionary with STAT_FTUE_INITIAL_FINISHED above 0.
                // Example: a stat of 1 gives true; 0 or a missing key gives false.
                case 0u:
                    this.blobs = null;
                    if (this.data.TryGetValue("blobs", out this.blobsObj))
                    {
                        this.blobs = (this.blobsObj as Dictionary<string, object>);
                    }
                    this.pastFtue = false;
                    if (this.blobs != null)
                    {
                        this.modelBlob = (this.parent.GetBatchedBlobObject(this.blobs, Player.PlayerBlobType.Model) as Dictionary<string, object>);
                        if (this.modelBlob != null && this.modelBlob.ContainsKey("stats"))
                        {
                            this.statsObj = (this.modelBlob["stats"] as Dictionary<string, object>);
                        }
                        else
                        {
                            this.statsObj = null;
                        }
                        if (this.statsObj != null && this.statsObj.ContainsKey("STAT_FTUE_INITIAL_FINISHED"))
                        {
                            this.ftueValue = (int)this.statsObj["STAT_FTUE_INITIAL_FINISHED"];
                            this.pastFtue = (this.ftueValue > 0);
                        }
                    }
                    // Set before the wait on the readiness flags below.
                    this.parent.PostFTUEAssetsRequired = this.pastFtue;
                    break;
                case 1u:
                    break;
                default:
                    return false;
            }
            // Acts as a wait. While any of the three flags is false, it yields 0 with PC 1, and
            // the resumed call checks again from here.
            while (!this.parent.initAssetsComplete || !this.parent.stuffNeedsHomeReady || !this.parent.initLocComplete)
            {
                this.current = 0;
                this.PC = 1;
                return true;
            }
            DBG.Log("tick:" + DateTime.Now.ToString() + " Step7_8 Start load player ", DBG.LogSeverity.WARN);
            this.parent.StatisticsEnterRate("4");
            // Main is reset before the load-in-progress check below.
            this.parent.ResetEverything();
            // A load already running, or a world still initializing, ends the coroutine without
            // loading. The InitializeNewWorld completion clears both flags.
            if (!GlobalVars.isLoadingPlayer && !GlobalVars.isInWorldInitialization)
            {
                // Set before loading, so a second LoadPlayer run stops at the check above.
                GlobalVars.isLoadingPlayer = true;
                // Marks load step 4 only if a load step event is already in progress.
                if (Analytics.IsInProgress<LoadStepEvent>(null))
                {
                    Analytics.GetEvent<LoadStepEvent>(null).PassStep(4);
                }
                // The player is initialized from the id and data, and Main's pm then takes the
                // player's id.
                this.parent.player.Init(this.id, this.data);
                this.parent.initPlayerComplete = true;
                this.parent.m_isPlayerLoaded = true;
                this.parent.pm.id = this.parent.player.id;
                IOUtil.WriteValueToLocalProfile("starting_map", this.parent.player.id.name);
                // When this check returns true, everything is stopped and the coroutine ends
                // without preparing a world.
                if (this.parent.FruitTreeVertexCheck())
                {
                    this.parent.StopEverything();
                }
                else
                {
                    // World setup takes one of three forms: a world from the blobs, a specific age
                    // and nation when a nation was requested, or the existing world when staying
                    // logged in.
                    if (!this.parent.isInLoginKeep)
                    {
                        if (this.parent.m_specificNation == null)
                        {
                            this.parent.PreparePlayerWorld(this.blobs, this.newUser);
                        }
                        else
                        {
                            this.parent.PreparePlayerAtSpecificAge(this.parent.m_specificAge, this.parent.m_specificNation);
                        }
                    }
                    else
                    {
                        this.parent.PreparePlayerWithExistingWorld();
                    }
                    this.parent.pm.SaveTreatyTimes();
                    if (LoadPlayer_c__Iterator26.f__am_cacheF == null)
                    {
                        LoadPlayer_c__Iterator26.f__am_cacheF = delegate
                        {
                        };
                    }
                    this.parent.LoadAttackAndDefenseHistory(LoadPlayer_c__Iterator26.f__am_cacheF);
                    // The requested nation is cleared, so the next load uses normal preparation
                    // unless a nation is requested again.
                    this.parent.m_specificNation = null;
                    // Player sync is skipped while under attack.
                    if (!GlobalVars.isUnderAttack)
                    {
                        this.parent.player.PlayerSyncCallback(this.data);
                    }
                    // A clan id of -1 means no alliance, and the world war manager leaves it;
                    // otherwise world war data is loaded.
                    if (this.parent.pm.GetClanId2() != -1)
                    {
                        this.parent.worldWarMgr.ServerLoadData(null);
                    }
                    else
                    {
                        this.parent.worldWarMgr.LeaveAlliance();
                    }
                    // Puts the UI back to default play if it is still in world war mode.
                    if (WinMgr.GetInstance().IsInWorldWar())
                    {
                        WinMgr.GetInstance().PrepareUIForDefaultPlay();
                    }
                    // Final yield; the next MoveNext reaches the default case and returns false.
                    this.current = 0;
                    this.PC = 2;
                    return true;
                }
            }
            return false;
        }

        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Completion state for starting a new player. Once the status model arrives, it sets up
    /// heartbeats, resets the model and loads the starting map, then tops up gems and starts quests
    /// and campaigns.
    /// </summary>
    private sealed class PrepareNewPlayer_c__AnonStoreyCE
    {
        internal Main parent;

        internal string mapname;

        /// <summary>
        /// When true, the login_reset rails step, its save and the FTUE home step are skipped.
        /// </summary>
        internal bool skipFtue;

        /// <summary>
        /// Sets newPlayer, which the InitializeNewWorld completion uses to insert the player's
        /// blobs on the server.
        /// </summary>
        internal void m__164(PlayerStatusModel psm)
        {
            this.parent.player.SetPlayerStatusModel(psm);
            this.parent.player.StartPlayerStatusModelHeartbeat(psm);
            // The world war heartbeat starts only when world war is on and its config is not in
            // debug mode.
            if (GlobalVars.worldWarEnabled && !this.parent.worldWarMgr.GetConfig().debugMode)
            {
                this.parent.worldWarMgr.StartWorldWarHeartbeat();
            }
            // Toggles god mode when the static godMode flag is set.
            if (Main.godMode)
            {
                this.parent.ToggleGodMode();
            }
            this.parent.newPlayer = true;
            this.parent.pm.PlayerModelReset();
            // Loads the map with true as the second argument; the gem and FTUE steps run inside
            // the completion.
            this.parent.LoadEntireGameStateByFile(this.mapname, true, delegate
            {
                // Gems are set to exactly STARTING_GEMS. With 500 starting gems and 350 held, num
                // is 150 and 150 are added; with 600 held, num is -100 and 100 are subtracted;
                // equal totals change nothing.
                int num = GlobalVars.STARTING_GEMS - this.parent.pm.GetTotalStat(TagEnum.GEMS);
                if (num > 0)
                {
                    this.parent.pm.SimAdd(TagEnum.GEMS, num);
                }
                else if (num < 0)
                {
                    this.parent.pm.SimSubtract(TagEnum.GEMS, -num);
                }
                this.parent.pm.InitStartTime();
                if (!this.skipFtue)
                {
                    RailsMgr.Instance.Go("login_reset", true);
                    Main.GetInstance().SavePlayerModel();
                }
                // Quests start and campaigns reset for every new player, even when the FTUE is
                // skipped.
                QuestMgr.instance.Start();
                this.parent.campaignMgr.ResetCampaigns();
                if (!this.skipFtue)
                {
                    this.parent.FTUEOnGoHome();
                }
                // Login is reported as an install, followed by login stats, new-player stats and
                // the new_player loading bar step.
                Analytics.GetEvent<LoginEvent>(null).LoginType("install");
                this.parent.SendLoginStats();
                this.parent.SendNewPlayerStats();
                WinMgr.GetInstance().FinishLoadingBarStep("new_player");
            });
        }

        /// <summary>
        /// Same steps as the inline completion above, except that each gem change is also reported
        /// to BackgroundAnalysis as a resource add or subtract.
        /// </summary>
        internal void m__18E()
        {
            int num = GlobalVars.STARTING_GEMS - this.parent.pm.GetTotalStat(TagEnum.GEMS);
            if (num > 0)
            {
                this.parent.pm.SimAdd(TagEnum.GEMS, num);
                BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GEMS, num, GETRESON.NONE);
            }
            else if (num < 0)
            {
                this.parent.pm.SimSubtract(TagEnum.GEMS, -num);
                BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, -num, TagEnum.none);
            }
            this.parent.pm.InitStartTime();
            if (!this.skipFtue)
            {
                RailsMgr.Instance.Go("login_reset", true);
                Main.GetInstance().SavePlayerModel();
            }
            QuestMgr.instance.Start();
            this.parent.campaignMgr.ResetCampaigns();
            if (!this.skipFtue)
            {
                this.parent.FTUEOnGoHome();
            }
            Analytics.GetEvent<LoginEvent>(null).LoginType("install");
            this.parent.SendLoginStats();
            this.parent.SendNewPlayerStats();
            WinMgr.GetInstance().FinishLoadingBarStep("new_player");
        }
    }

    /// <summary>
    /// Start-up coroutine. It begins load tracking, may wait for a terminal command, then starts
    /// Main's init and tick coroutines on initCoroutines and ends.
    /// </summary>
    private sealed class RepeatInit_c__Iterator14 : IDisposable, IEnumerator, IEnumerator<object>
    {
        internal object current;

        /// <summary>
        /// Step counter: 0 is the first run, 1 resumes after a debug interrupt, 2 is waiting for a
        /// terminal command, and 3 is after the final yield.
        /// </summary>
        internal int PC;

        internal Main parent;

        /// <summary>
        /// Reset to 0 on non-ship builds when the coroutine starts.
        /// </summary>
        internal float debugInterruptTime;

        internal InitCoroutines coroutines;

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        [DebuggerHidden]
        public void Dispose()
        {
            this.PC = -1;
        }

        public bool MoveNext()
        {
            uint pc = (uint)this.PC;
            this.PC = -1;
            // Case 0 goes straight to starting the coroutines; cases 1 and 2 may first wait for a
            // terminal command.
            switch (pc)
            {
                case 0u:
                    Analytics.GetEvent<LoadStepEvent>(null).BeginLoading();
                    NativeServices.StartTrackingNotifications();
                    if (!GlobalVars.isShipBuild)
                    {
                        this.debugInterruptTime = 0f;
                    }
                    break;
                case 1u:
                case 2u:
                    // Resuming as step 1 ends the debug interrupt.
                    if (pc == 1u)
                    {
                        this.parent.isInDebugInterrupt = false;
                    }
                    // The wait applies on step 2, or after any debug interrupt. It repeats each
                    // frame, re-entering as step 2, until isWaitingTerminalCommand turns false.
                    bool waitForTerminal = pc == 2u || this.parent.hasBeenDebugInterrupted;
                    if (waitForTerminal && this.parent.isWaitingTerminalCommand)
                    {
                        this.current = 0;
                        this.PC = 2;
                        return true;
                    }
                    // The loading bar is registered with 13 only on this resume path, not on the
                    // first run.
                    WinMgr.GetInstance().RegisterLoadingBar(13f);
                    break;
                default:
                    return false;
            }
            // Enables the colliders on both loading windows and shows a loading bar over 120
            // before any system starts.
            WinMgr.GetInstance().loadinGlobeWin.GetComponent<BoxCollider>().enabled = true;
            WinMgr.GetInstance().loadingWin.GetComponent<BoxCollider>().enabled = true;
            WinMgr.GetInstance().ShowFakeLoadingBar(120f, null);
            // Each coroutine is started on initCoroutines and runs independently of this iterator,
            // in the order listed.
            this.coroutines = this.parent.initCoroutines;
            this.coroutines.StartCoroutine(this.parent.InitChat());
            this.coroutines.StartCoroutine(this.parent.DoInitOtherGameSystems());
            this.coroutines.StartCoroutine(this.parent.DoInitWinControllerPrefabs());
            this.coroutines.StartCoroutine(this.parent.DoDevStartingMapLogin());
            this.coroutines.StartCoroutine(this.parent.initWinMgr());
            this.coroutines.StartCoroutine(this.parent.DoInitSimulation());
            this.coroutines.StartCoroutine(this.parent.DoInitPurchasing());
            this.coroutines.StartCoroutine(this.parent.MiscTick());
            this.coroutines.StartCoroutine(this.parent.RestartDetectionTick());
            this.coroutines.StartCoroutine(this.parent.FlushPersistenceBatchTickFast());
            this.coroutines.StartCoroutine(this.parent.FlushPersistenceBatchTick());
            this.coroutines.StartCoroutine(this.parent.GameBehindDetectionTick());
            this.coroutines.StartCoroutine(this.parent.MemoryUsageTrackingTick());
            this.coroutines.StartCoroutine(this.parent.FlushSplunkBatchTick());
            this.coroutines.StartCoroutine(this.parent.FlushResourceAnalysisTick());
            // Final yield; the next call returns false.
            this.current = 0;
            this.PC = 3;
            return true;
        }

        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Endless coroutine that checks each frame for a restart request. It runs at most one restart
    /// at a time, either going home from battle or doing a single login.
    /// </summary>
    private sealed class RestartDetectionTick_c__Iterator2C : IDisposable, IEnumerator, IEnumerator<object>
    {
        internal object current;

        internal int PC;

        internal Main parent;

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        /// <summary>
        /// Callback after going home from battle. It ends the restart so a later request can be
        /// served.
        /// </summary>
        internal void m__19C()
        {
            this.parent.m_isRestarting = false;
            GlobalVars.isResetting = false;
        }

        [DebuggerHidden]
        public void Dispose()
        {
            this.PC = -1;
        }

        /// <summary>
        /// Cases 0 and 1 share one body and always yield with PC 1. The loop ends only once PC is
        /// -1, as Dispose sets it.
        /// </summary>
        public bool MoveNext()
        {
            uint pc = (uint)this.PC;
            this.PC = -1;
            switch (pc)
            {
                case 0u:
                case 1u:
                    // m_isRestarting prevents overlap: a new request waits until the previous
                    // restart has cleared it. Queued entity additions are dropped before
                    // restarting.
                    if (this.parent.m_restartFlag && !this.parent.m_isRestarting)
                    {
                        this.parent.m_entitiesToAddQueue.Clear();
                        this.parent.m_restartFlag = false;
                        this.parent.m_isRestarting = true;
                        // Away from home, the restart goes home first and clears the restart flags
                        // in the callback. At home, SingleLogin runs, and the flags are not
                        // cleared here.
                        if (!this.parent.IsAtPeacefulHome())
                        {
                            this.parent.GoHomeFromBattle(new Action(this.m__19C));
                        }
                        else
                        {
                            this.parent.SingleLogin();
                        }
                    }
                    this.current = 0;
                    this.PC = 1;
                    return true;
            }
            return false;
        }

        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Holds two hash strings as text and has no logic of its own.
    /// </summary>
    public sealed class FileHash
    {
        internal string md5String;

        internal string sha1String;
    }

    /// <summary>
    /// Coroutine that turns an array of entity config dictionaries into entities for pm, a few at a
    /// time, then hands the list to OnComplete.
    /// </summary>
    private sealed class nh : IDisposable, IEnumerator, IEnumerator<object>
    {
        /// <summary>
        /// Entities built so far; passed to OnComplete when the array is used up.
        /// </summary>
        internal List<EntityController> entities;

        internal object[] entityArray;

        internal Dictionary<string, object>[] entityConfigs;

        /// <summary>
        /// Position in entityConfigs. It advances on resume after a yield, or at the end of a pass
        /// that did not yield.
        /// </summary>
        internal int index;

        internal Dictionary<string, object> entityConfig;

        internal PlayerModel pm;

        internal EntityController entity;

        /// <summary>
        /// Both hold the most recent deserialization failure.
        /// </summary>
        internal Exception exception;

        internal Exception error;

        /// <summary>
        /// Called once with every entity that was created; configs that failed are left out.
        /// </summary>
        internal Action<List<EntityController>> OnComplete;

        /// <summary>
        /// Step counter: 0 is the first run, 1 is resuming after a batch yield, 2 is after
        /// OnComplete, and -1 means finished.
        /// </summary>
        internal int state;

        internal object current;

        internal object[] euq;

        internal PlayerModel eur;

        internal Action<List<EntityController>> eus;

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        public bool MoveNext()
        {
            uint num = (uint)this.state;
            this.state = -1;
            bool hasEntities = true;
            switch (num)
            {
                case 0u:
                    this.entities = new List<EntityController>();
                    // An empty array skips the loop, so OnComplete gets an empty list at once.
                    if (this.entityArray.Length == 0)
                    {
                        hasEntities = false;
                    }
                    else
                    {
                        this.entityConfigs = (this.entityArray as Dictionary<string, object>[]);
                        this.index = 0;
                    }
                    break;
                case 1u:
                    // Resuming after a yield moves past the entity built just before it.
                    this.index++;
                    break;
                default:
                    return false;
            }
            while (hasEntities && this.index < this.entityConfigs.Length)
            {
                this.entityConfig = this.entityConfigs[this.index];
                try
                {
                    // The entity type comes from the entityId string, and the whole config is also
                    // passed to the factory.
                    this.entity = GameObjectFactory.CreateEntityByConfig(Tag.GetTagFromString((string)this.entityConfig["entityId"]), this.pm, this.entityConfig);
                    this.entities.Add(this.entity);
                }
                catch (Exception ex)
                {
                    // A failing config is logged with its entityId and skipped, and loading
                    // carries on with the next one.
                    this.exception = ex;
                    this.error = this.exception;
                    DBG.Log(string.Concat(new object[]
                    {
                        "Unable to deserialized object ",
                        this.entityConfig["entityId"],
                        " : ",
                        this.error
                    }), DBG.LogSeverity.ERROR);
                }
                // The post-increment compares the old counter value. With InitSpeed 5 and the
                // counter at 0, the first entity yields and then every fifth one does; with
                // InitSpeed 1, every entity yields. The counter is a shared global, so where
                // batches break depends on earlier use.
                if (GlobalVars.initCounter++ % GlobalVars.InitSpeed == 0)
                {
                    this.current = null;
                    this.state = 1;
                    return true;
                }
                this.index++;
            }
            // OnComplete runs inside MoveNext, before the final yield; the next call returns
            // false.
            this.OnComplete(this.entities);
            this.current = null;
            this.state = 2;
            return true;
        }

        [DebuggerHidden]
        public void Dispose()
        {
            this.state = -1;
        }

        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    private sealed partial class ni : IDisposable, IEnumerator, IEnumerator<object>
    {
        /// <summary>
        /// State field; MoveNext and Dispose both set it to -1.
        /// </summary>
        internal int eut;

        internal object euu;

        object IEnumerator<object>.Current { get { return this.euu; } }

        object IEnumerator.Current { get { return this.euu; } }

        /// <summary>
        /// Yields nothing: the first call ends the sequence and returns false.
        /// </summary>
        public bool MoveNext()
        {
            this.eut = -1;
            return false;
        }

        public void Dispose()
        {
            this.eut = -1;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
