/*
 * Runs session checks and setup for the game's central MonoBehaviour. It detects idle players and
 * ends the session, creates subsystems at startup, deploys troops from a model, and sends entity
 * changes to the server when ShouldPersist allows. It also saves and restores map-editor drafts in
 * the local profile and grants special-deal purchase contents. Most methods share the singleton
 * from GetInstance(), the player model pm, tagQuery and GlobalVars flags. tagQuery, battleMgr,
 * m_world and the other managers that later methods use are assigned in CreateOtherGameSystems.
 */
using BgAnalysis;
using EquipmentSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Main : MonoBehaviour
{
    #region

    /// <summary>
    /// Shows the disconnect prompt only when every condition holds: idling is not force-disabled, a
    /// player model exists, the input handler reports idle, no idle prompt is already pending, the
    /// player is not in FTUE and no rail is running.
    /// </summary>
    public void CheckForIdle()
    {
        if (!GlobalVars.ForceDisableIdle && GetInstance().pm != null && inputHandler.HasBeenIdle() && !GlobalVars.isPossiblyIdle && !GetInstance().pm.IsInFTUE() && !RailsMgr.Instance.IsEnabled())
        {
            Debug.Log("检测长时间待机  弹出掉线提示 CheckForIdle");
            // The flag is set before the popup so that later calls skip this block until
            // isPossiblyIdle is cleared elsewhere, which keeps the prompt from stacking.
            GlobalVars.isPossiblyIdle = true;
            GlobalVars.lastInputTime = GetLocalTime();
            m_inputArbitrator.OnOpenWindow();
            ShowIdleConfirmPopup();
        }
    }

    /// <summary>
    /// The popup button only records a local flag. The real exit happens in the SendLeave callback,
    /// which reads that flag when the server replies. If the button was pressed by then, the game
    /// soft-resets; otherwise it calls DoGob with an empty table. The flag is captured by the
    /// closure, so a reply that arrives before the press takes the DoGob path.
    /// </summary>
    private void ShowIdleConfirmPopup()
    {
        bool idleDialogOkPressed = false;
        WinMgr.GetInstance().ShowConfirmPopup(GetInstance().miscMessagesMgr.GetWithLoc("disconnection_with_your_country"), GetInstance().miscMessagesMgr.GetWithLoc("go_back_to_your_country"), delegate ()
        {
            idleDialogOkPressed = true;
        }, GetInstance().miscMessagesMgr.GetWithLoc("go_home"), null);
        GetInstance().GetServer().SendLeave(PlatformInterface.Instance.GetDeviceID(), delegate (Dictionary<string, object> data)
        {
            if (idleDialogOkPressed)
            {
                GetInstance().SoftReset();
            }
            else
            {
                GetInstance().DoGob(new Hashtable());
            }
        });
        // The error flag is set and the session is stopped at once, without waiting for the leave
        // reply; the callback above runs later.
        GlobalVars.inPersistenceError = true;
        GetInstance().StopEverything();
    }

    /// <summary>
    /// Converts a world position to a grid cell by adding worldOffset and casting to int, which
    /// truncates toward zero, so -0.5 maps to cell 0, not -1. It then tests the cell's code bits
    /// against the requested mask. For example, codes 0b0110 with mask 0b0100 gives 4 &gt; 0, so
    /// true. A mask with several bits returns true if any one of them is set.
    /// </summary>
    public bool CheckWorldCode(Vector3 pos, World.GridCode codeToCheckFor)
    {
        int codes = m_world.GetCodes((int)(pos.x + worldOffset.x), (int)(pos.y + worldOffset.y));
        return (codes & (int)codeToCheckFor) > 0;
    }

    /// <summary>
    /// Quits only on a real mobile device; on other platforms the call does nothing.
    /// </summary>
    public void CloseApplication()
    {
        if (Util.IsReallyMobileDevice())
        {
            Application.Quit();
        }
    }

    private void contentCheck()
    {
        bool flag = false;
        try
        {
            flag = true;
        }
        catch (Exception ex)
        {
            DBG.Log("fruit tree vertex error " + ex.Message, DBG.LogSeverity.SEVERE);
        }
        if (!flag)
        {
            GlobalVars.FRUIT_TREE_VERTEX_BREAK = true;
        }
    }

    /// <summary>
    /// Shutdown sequence: logs, closes the local profile, removes the debug log callback, then
    /// prints the profiler log.
    /// </summary>
    public void CoreClose()
    {
        DBG.Log("CoreClose", DBG.LogSeverity.INFO);
        IOUtil.CloseLocalProfile();
        DBG.UnRegisterCallback();
        PrintProfiler.PrintProfileLog();
    }

    /// <summary>
    /// Serializes each entity to JSON through its dictionary form and wraps it as an "objects" blob
    /// keyed by the entity's uniqueId, under the current player's id and name. The list is built
    /// eagerly, so empty input gives an empty list. Entities that share a uniqueId produce blobs
    /// with the same key, because nothing removes duplicates.
    /// </summary>
    private IEnumerable<BlobDesc> CreateBulkSaveItemsFromTags(IEnumerable<EntityController> tags)
    {
        List<BlobDesc> blobs = new List<BlobDesc>();
        foreach (EntityController entityController in tags)
        {
            string data = JsonFx.Json.JsonWriter.Serialize(Util.GameObjectToDictionary(entityController));
            BlobDesc blob = new BlobDesc
            {
                PlayerId = player.id.id,
                PlayerName = player.id.name,
                BlobType = "objects",
                BlobKey = entityController.uniqueId,
                Data = data
            };
            blobs.Add(blob);
        }
        return blobs;
    }

    /// <summary>
    /// Builds the managers and helpers used by the rest of this class. When isInLoginKeep is set,
    /// the existing world and simulation set are kept instead of being replaced.
    /// </summary>
    private void CreateOtherGameSystems()
    {
        ParticleEffectsMgr.instance = new ParticleEffectsMgr();
        AchievementMgr.instance = new AchievementMgr();
        replayTester = new ReplayTester();
        aoeManager = new AoeManager();
        Camera.main.gameObject.AddComponent<LineDebugRenderer>();
        citizenManager = base.gameObject.AddComponent<CitizenManager>();
        m_troopRequests = new List<TroopRequest>();
        m_delayedNavGridUpdates = new List<Bounds>();
        tagQuery = new TagQuery();
        if (!isInLoginKeep)
        {
            m_world = new World();
            m_entitiesInSimulation = new HashSet<EntityController>();
        }
        // FindObjectOfType returns null when no tk2DAnimMgr is in the scene, so tk2DSpriteAnimMgr
        // can be null after this.
        tk2DSpriteAnimMgr = (tk2DAnimMgr)FindObjectOfType(typeof(tk2DAnimMgr));
        // One dirty flag per value of the BlobType enum; all start as not dirty.
        int length = Enum.GetValues(typeof(BlobType)).GetLength(0);
        m_saveBlobsDirty = new bool[length];
        for (int i = 0; i < length; i++)
        {
            m_saveBlobsDirty[i] = false;
        }
        // Camera handlers come from the input arbitrator, so m_inputArbitrator must already be set
        // when this runs.
        m_cameraInputHandler = m_inputArbitrator.GetCameraHelper();
        m_wwCameraInputHandler = m_inputArbitrator.GetWWCameraHelper();
        troopMgr = new TroopMgr();
        campaignMgr = new CampaignMgr();
        SpellMgr.instance = new SpellMgr();
        TimedQuestMgr.instance = new TimedQuestMgr();
        battleMgr = new BattleMgr();
        worldWarMgr = new WorldWarMgr();
        healthBarMgr = new HealthBarMgr();
        m_updateEntityQueue = new HashSet<EntityController>();
    }

    public void DebugSavePlayerState()
    {
        m_debugSavePlayerState = true;
    }

    /// <summary>
    /// Sends every persistent object in the simulation set to the server for a full
    /// delete-and-reinsert, only when ShouldPersist(false) allows it. The empty callback means the
    /// server's reply is ignored.
    /// </summary>
    public void DeleteAndInsertEverything()
    {
        if (ShouldPersist(false))
            m_server.DeleteAndInsertEverything(player.id, pm, GetPersistentObjectsFromList(m_entitiesInSimulation), delegate { });
    }

    /// <summary>
    /// Removes one entity on the server under the same persistence gate; the reply is ignored.
    /// </summary>
    public void DeleteGameObject(EntityController go)
    {
        if (ShouldPersist(false))
            m_server.DeleteGameObject(go, delegate { });
    }

    /// <summary>
    /// Creates a troop entity from the model's type, applies its level, stage, equipment and
    /// nation, sets attack mode and idle display, and tags it as a player troop. A hero troop also
    /// receives its spell tags. Air units start at a plane destination and fly to the target;
    /// ground units are placed directly. The entity is added to simulation last, after all its
    /// state is set.
    /// </summary>
    public EntityController DeployTroopByModel(TroopModel troopModel, Vector3 position, PlayerModel pm)
    {
        EntityController entityController = GameObjectFactory.CreateEntityByConfig(troopModel.troopType, pm);
        entityController.SetLevel(troopModel.level);
        entityController.SetStage(troopModel.stage);
        entityController.SetEquipMent(troopModel.Eqs);
        entityController.OverrideNation(troopModel.nation);
        entityController.SetLevel(troopModel.level);
        entityController.SetAttackMode(true);
        entityController.ChangeDisplayState(TagEnum.idle);
        entityController.GetTagComponent().AddTag(TagEnum.player_troop);

        List<Equipment> listEquipments = new List<Equipment>();
        foreach (ItemBase itemBase in KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip, !(GetInstance().pm.id.id == pm.id.id)))
        {
            Equipment equipment = (Equipment)itemBase;
            listEquipments.Add(equipment);
        }

        // Only troop types that appear in the player's hero dictionary get spell handling. Each
        // spell adds the tags for its current level, and a passive of type strategy_4 also
        // registers teaching for all levels up to that level.
        if (pm.GetHero().GetHerosDic().ContainsKey(troopModel.troopType))
        {
            HeroData heroData = pm.GetHero().GetHerosDic()[troopModel.troopType];
            foreach (KeyValuePair<TagEnum, HeroSpellData> spell in heroData.Spells)
            {
                SpellConfig spellConfig = SpellConfig.Get(spell.Key);
                List<TagEnum> tagAdd = spellConfig.GetTagAdd(spell.Value.Level);
                for (int i = 0; i < tagAdd.Count; i++)
                {
                    entityController.GetTagComponent().AddTag(tagAdd[i]);
                }

                if (spellConfig.passiveConfig != null && spellConfig.passiveConfig.type == TagEnum.passiveSpell_enable_strategy_4)
                {
                    pm.AddAllLevelTeach(spell.Key, spell.Value.Level);
                }
            }

            //根据装备判断 添加装备技能
            EquipmentManger.GetInstance.CheckSkillIsActive(heroData.equipsID, TagEnum.passiveSpell_enable_strategy_4, false, pm);

        }
        // Air units start at the position returned by GetPlaneDestination, move toward the
        // requested position and fade in without the deploy speech.
        if (entityController.HasTag(TagEnum.air_unit))
        {
            Vector3 planeDestination = Util.GetPlaneDestination(position, false);
            entityController.ForcePosition(planeDestination);
            entityController.SetTargetLocation(position);
            entityController.ForceDirection(-planeDestination);
            entityController.display.FadeIn();
        }
        else
        {
            // Ground units play a random deploy line at their local position from the fade-in
            // callback, then are placed at the requested position.
            entityController.display.FadeIn(delegate ()
            {
                Util.PlayRandomSpeech(TagEnum.deploy_speech, entityController.transform.localPosition, AudioMgr.SoundType.FX);
            }, 0.5f);
            entityController.ForcePosition(position);
            entityController.ForceDirection(-position);
        }
        entityController.UpdateDisplayState();
        GetInstance().AddToSimulation(entityController);
        return entityController;
    }

    /// <summary>
    /// Returns immediately; the entities are built in a coroutine, and results are available only
    /// through OnComplete.
    /// </summary>
    public void DeserializeEntityJSONObjects(PlayerModel pm, object[] entityArray, Action<List<EntityController>> OnComplete)
    {
        StartCoroutine(_DeserializeEntityJSONObjects(pm, entityArray, OnComplete));
    }

    /// <summary>
    /// Destroys every tracked bubble-text object, then clears the list so it keeps no references to
    /// destroyed objects.
    /// </summary>
    private void DestroyBubbleTexts()
    {
        BubbleText.controllers.ForEach(delegate (GameObject go)
        {
            UnityEngine.Object.Destroy(go);
        });
        BubbleText.controllers.Clear();
    }

    /// <summary>
    /// Does nothing once m_splashSprite is null. It drops the splash tween, the textures and the
    /// sprite together, so repeat calls have no effect.
    /// </summary>
    public void DestroySplashSprite()
    {
        if (m_splashSprite != null)
        {
            softSplash = null;
            hardSplash = null;
            m_splashTween = null;
            m_splashTexture = null;
            UnityEngine.Object.Destroy(m_splashSprite);
            m_splashSprite = null;
        }
    }

    /// <summary>
    /// Detects a player at peaceful home with FTUE unfinished, no rail running, no houses and god
    /// mode off. That state has no way forward, so the login_reset rail is started to rebuild it.
    /// </summary>
    private void DetectAndRecoverBrokenFTUE()
    {
        if (pm != null && IsAtPeacefulHome() && pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) == 0 && RailsMgr.Instance.RailId == null && tagQuery.Get(TagEnum.house).Count == 0 && !godMode)
        {
            RailsMgr.Instance.Go("login_reset", true);
            DBG.Log("Loaded a player with zero houses and no rails!", DBG.LogSeverity.ERROR);
        }
    }

    /// <summary>
    /// Two exits from the blackout. After a soft reset, once the splash tween is idle, the flag is
    /// cleared and the splash plays from hard. Otherwise, when the loading window is up or the
    /// world has finished populating, an active blackout is hidden and the jingle plays. Hiding the
    /// blackout makes later calls skip that branch, so the jingle plays once.
    /// </summary>
    public void DisableBlackout()
    {
        if (m_softReset && !splashTween.enabled)
        {
            m_softReset = false;
            PlaySplashFromHard();
        }
        else if (WinMgr.GetInstance().IsLoadingWinActive() || GlobalVars.isWorldFinishedPopulating)
        {
            if (blackout.activeSelf && !splashTween.enabled)
            {
                blackout.gameObject.SetActive(false);
                splashTexture.enabled = false;
                PlayDominationsJingle();
            }
        }
    }

    /// <summary>
    /// Marks the player as not loaded.
    /// </summary>
    public void DisablePersistence()
    {
        m_isPlayerLoaded = false;
    }

    /// <summary>
    /// Skipped on low-end CPUs or when the prompt is disabled. Each call at home after a
    /// multiplayer victory uses up one return counter. If the prompt has never been shown and
    /// lifetime victories are at least 2, it is shown once; if it was already shown, RerateApp runs
    /// instead. For example, the first return after the first win only uses up the counter, and the
    /// return after the second win shows the prompt.
    /// </summary>
    private void DisplayGameReviewRatingPrompt()
    {
        if (ScalabilityMgr.IsLowCPU() || !GlobalVars.ENABLE_GAME_REVIEW_RATING_PROMPT)
        {
            return;
        }
        if (GetInstance().IsAtPeacefulHome() && GetInstance().pm.GetTotalStat(TagEnum.return_from_multiplayer_victory) > 0 && !WinMgr.GetInstance().IsWorldWarActive())
        {
            // The counter is reduced before the later checks, so each qualifying return is used up
            // even when no prompt appears.
            GetInstance().pm.SubtractNonPersistent(TagEnum.return_from_multiplayer_victory, 1);
            if (GetInstance().pm.GetTotalStat(TagEnum.STAT_GAME_RATING_PROMPT) < 1)
            {
                if (GetInstance().pm.GetLifetimeQuestStat(TagEnum.multiplayer_victory) >= 2)
                {
                    GetInstance().pm.SimAdd(TagEnum.STAT_GAME_RATING_PROMPT, 1);
                    BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_GAME_RATING_PROMPT, 1, GETRESON.NONE);
                    // Stores the major build version under which the prompt was shown, next to the
                    // shown flag.
                    GetInstance().pm.DebugSetResource(TagEnum.STAT_GAME_RATING_VERSION, GetInstance().buildVersion.VersionMajor);
                    GetInstance().SavePlayerModel();
                    GameReviewRatingMgr.instance.ShowGameReviewRatingPrompt();
                }
                return;
            }
            RerateApp();
        }
    }

    /// <summary>
    /// One-time rail: runs only when a command post exists with world-war loot, the loot FTUE stat
    /// is still below 1 and no rail is active. The stat is then raised and saved so the rail does
    /// not start again.
    /// </summary>
    public void DoCommandPostFtue()
    {
        EntityController one = GetInstance().tagQuery.GetOne(TagEnum.command_post);
        if (one != null && pm.GetTotalStat(TagEnum.STAT_FTUE_WORLD_WAR_COMMAND_POST_LOOT) < 1 && one.HasWorldWarLoot() && RailsMgr.Instance.RailId == null)
        {
            RailsMgr.Instance.Go("command_post_war_loot", true);
            pm.SimAdd(TagEnum.STAT_FTUE_WORLD_WAR_COMMAND_POST_LOOT, 1);
            BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_WORLD_WAR_COMMAND_POST_LOOT, 1, GETRESON.NONE);
            GetInstance().SavePlayerModel();
        }
    }

    /// <summary>
    /// Applies every queued navigation-grid bounds update in one pass, then empties the queue so
    /// each update runs only once.
    /// </summary>
    private void DoDelayedGridUpdates()
    {
        foreach (Bounds bounds in m_delayedNavGridUpdates)
        {
            UpdatePathingGraphs(bounds);
        }
        m_delayedNavGridUpdates.Clear();
    }

    /// <summary>
    /// When the map editor is closed with unsaved changes outside layout selection, the draft is
    /// written as JSON to a local file and the resume flag is set to 1. The editor is then reset
    /// and cancelled whether or not anything was saved.
    /// </summary>
    private void DoMapEditorOnCloseRoutine()
    {
        if (GlobalVars.inMapEditorMode)
        {
            MapEditorWinController mapEditor = WinMgr.GetInstance().mapEditorWin.GetComponent<MapEditorWinController>();
            if (mapEditor.HasModifiedMap() && !mapEditor.IsInLayoutSelection())
            {
                MapEditorData saveObject = mapEditor.GetSaveObject();
                IOUtil.WriteIntValueToLocalProfile(GlobalVars.MAP_EDIT_KEY, 1);
                IOUtil.WriteTextFile(IOUtil.GetLocalFilePath(GlobalVars.MAP_EDIT_KEY, GlobalVars.MAP_EDIT_KEY), JsonFx.Json.JsonWriter.Serialize(saveObject));
            }
            WinMgr.GetInstance().mapEditorWin.GetComponent<MapEditorWinController>().ResetMovedBuildings();
            WinMgr.GetInstance().mapEditorWin.GetComponent<MapEditorWinController>().Cancel();
        }
    }

    /// <summary>
    /// Same draft save as on close, but the editor stays open, so the draft survives while the app
    /// is suspended.
    /// </summary>
    private void DoMapEditorOnSleepRoutine()
    {
        if (GlobalVars.inMapEditorMode)
        {
            MapEditorWinController mapEditor = WinMgr.GetInstance().mapEditorWin.GetComponent<MapEditorWinController>();
            if (mapEditor.HasModifiedMap() && !mapEditor.IsInLayoutSelection())
            {
                MapEditorData saveObject = mapEditor.GetSaveObject();
                IOUtil.WriteIntValueToLocalProfile(GlobalVars.MAP_EDIT_KEY, 1);
                IOUtil.WriteTextFile(IOUtil.GetLocalFilePath(GlobalVars.MAP_EDIT_KEY, GlobalVars.MAP_EDIT_KEY), JsonFx.Json.JsonWriter.Serialize(saveObject));
            }
        }
    }

    /// <summary>
    /// A resume flag above 0 means a draft was saved. Accepting loads it through
    /// __Hotfix_GetLocalMapEditData; cancelling sets the flag back to 0 so the prompt does not
    /// return. The draft file itself is left on disk.
    /// </summary>
    private void DoMapEditResumeCheck()
    {
        if (IOUtil.ReadIntValueFromLocalProfile(GlobalVars.MAP_EDIT_KEY, 0) > 0)
        {
            WinMgr.GetInstance().ShowOkCancelPopup(miscMessagesMgr.GetWithLoc("map_editor_continue_title"), miscMessagesMgr.GetWithLoc("map_editor_continue_body"), delegate ()
            {
                __Hotfix_GetLocalMapEditData();
            }, delegate ()
            {
                IOUtil.WriteIntValueToLocalProfile(GlobalVars.MAP_EDIT_KEY, 0);
            });
        }
    }

    /// <summary>
    /// Must follow a matching begin-defer call, as the assert checks. Any number of saves requested
    /// during the deferral collapse into a single SavePlayerState; for example, three requests lead
    /// to one save. With no requests, nothing is saved.
    /// </summary>
    public void EndDeferSavePlayerState()
    {
        DBG.Assert(m_doDeferSavePlayerState, string.Empty);
        m_doDeferSavePlayerState = false;
        if (m_deferSavePlayerStateCount > 0)
        {
            SavePlayerState();
            m_deferSavePlayerStateCount = 0;
        }
    }

    /// <summary>
    /// The end frame is the current fixed-update count. When post-battle time is included, that
    /// duration is converted to frames and subtracted. For example, 3 seconds at a fixedDeltaTime
    /// of 0.02 is 150 frames, so a count of 5000 gives frame 4850. The int cast truncates any
    /// fractional frame.
    /// </summary>
    public void EndReplayRecording(bool includesPostBattleDuration)
    {
        int endFrame = m_fixedUpdateCount;
        if (includesPostBattleDuration)
        {
            endFrame = m_fixedUpdateCount - (int)(GlobalVars.POST_BATTLE_DURATION / Time.fixedDeltaTime);
        }
        m_replay.data.AddCommand(new EndBattleCommand(), endFrame);
        battleMgr.FillInReplaySummary(m_replay.summary);
    }

    /// <summary>
    /// Grants the industrial boost once, only while the event is active, to players of age 3 or
    /// higher whose grant stat is still 0. The stat is raised first, which marks the grant. The
    /// entity is placed near the origin, marked safe to persist, added to simulation and inserted,
    /// and the player model is saved.
    /// </summary>
    public void EnsureIndustrialBlessing()
    {
        if (GlobalVars.BlessingEventActive)
        {
            bool notGrantedYet = GetInstance().pm.GetTotalStat(TagEnum.STAT_INDUSTRIAL_BLESSING) == 0;
            if (GetInstance().pm.GetAge() >= 3 && notGrantedYet)
            {
                GetInstance().pm.SimAdd(TagEnum.STAT_INDUSTRIAL_BLESSING, 1);
                BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_INDUSTRIAL_BLESSING, 1, GETRESON.NONE);
                Vector3 position;
                EntityController entityController = GameObjectFactory.CreateEntityByConfig(TagEnum.boost_industrial, GetInstance().pm);
                Util.FindCanPlaceSpot(entityController, out position, Vector3.zero);
                entityController.ForcePosition(position);
                entityController.isobody.MarkPositionSafeForPersistence();
                GetInstance().AddToSimulation(entityController);
                GetInstance().InsertEntity(entityController);
                entityController.ReadyFTUE();
                GetInstance().SavePlayerModel();
            }
        }
    }

    /// <summary>
    /// Runs only at peaceful home, after the world has populated, with persistence allowed, no
    /// reset in progress and the player model loaded. Every deal whose kill stat is exactly 1 is
    /// checked on every call. Only missing contents are granted: stat shortfalls, entities whose
    /// tag is absent and unresearched techs. Repeat calls therefore add nothing once these are all
    /// satisfied.
    /// </summary>
    public void EnsurePurchases()
    {
        DBG.Log("确认购买礼包成功", DBG.LogSeverity.WARN);
        if (IsAtPeacefulHome() && GlobalVars.isWorldFinishedPopulating && ShouldPersist(false) && !GlobalVars.isResetting && pm.HasBeenLoaded())
        {
            foreach (SpecialDealConfig specialDealConfig in gameConfig.specialDeals)
            {
                if (pm.GetTotalStat(specialDealConfig.killStat) == 1)
                {
                    DBG.Log("确认购买礼包成功,下发奖励  礼包ID: " + specialDealConfig.packageKey.ToString(), DBG.LogSeverity.WARN);
                    SpecialDealHelperConfig specialDealHelperConfig = EntityConfig.Get(specialDealConfig.packageKey).specialDealHelperConfig;
                    bool flag = false;
                    foreach (KeyValuePair<TagEnum, FuzzedInt> keyValuePair in specialDealHelperConfig.stats)
                    {
                        int totalStat = pm.GetTotalStat(keyValuePair.Key);
                        // The shortfall is the configured target minus the current stat; only
                        // positive values are granted. For example, a target level of 5 against a
                        // current level of 3 gives 2.
                        int num = keyValuePair.Value.Get(ref SpecialDealHelperConfig.specialDealCoefficients) - totalStat;
                        if (num > 0)
                        {
                            flag = true;
                            string stringFromTag = Tag.GetStringFromTag(keyValuePair.Key);
                            EntityController one = GetInstance().tagQuery.GetOne(TagEnum.armory);
                            if (stringFromTag.Contains("_level"))
                            {
                                TagEnum tagFromString = Tag.GetTagFromString(stringFromTag.Replace("_level", string.Empty));
                                // If the armory is researching this troop, finishing that research
                                // counts as one level. With a shortfall of 2, one level comes from
                                // the research and one from the loop below.
                                if (one != null && one.GetTroopBeingResearched() == tagFromString)
                                {
                                    one.CompleteResearch(true);
                                    num--;
                                }
                                // Each level upgrade awards its upgrade XP for the new level, and
                                // a bubble appears on the armory when one exists.
                                for (int i = 0; i < num; i++)
                                {
                                    pm.UpgradeTroopLevel(tagFromString);
                                    int troopLevel = pm.GetTroopLevel(tagFromString);
                                    TagEnum nation = pm.GetNation();
                                    int upgradeXP = TroopConfig.GetUpgradeXP(tagFromString, troopLevel, nation, 0);
                                    if (upgradeXP > 0)
                                    {
                                        pm.SimAdd(TagEnum.XP, upgradeXP);
                                        BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.XP, upgradeXP, GETRESON.NONE);
                                        if (one != null)
                                        {
                                            string text = upgradeXP.ToString() + UIMarkup.xpIcon;
                                            one.AddBubbleText(text);
                                        }
                                    }
                                }
                                Analytics.Platform.SpendEvent("buy", "troop_upgrade", "special_deal", TagEnum.CASH, 0, tagFromString.ToString(), keyValuePair.Value.Get(ref SpecialDealHelperConfig.specialDealCoefficients), 1, 0, 0, null);
                            }
                            else if (stringFromTag.Contains("_unlocked"))
                            {
                                // An unlock stat grants a single unlock, whatever the shortfall:
                                // either by finishing the armory's current research on that troop,
                                // or by unlocking it directly and awarding XP.
                                TagEnum tagFromString2 = Tag.GetTagFromString(stringFromTag.Replace("_unlocked", string.Empty));
                                if (one != null && one.GetTroopBeingResearched() == tagFromString2)
                                {
                                    one.CompleteResearch(true);
                                }
                                else
                                {
                                    pm.UnlockTroop(tagFromString2);
                                    int troopLevel2 = pm.GetTroopLevel(tagFromString2);
                                    TagEnum nation2 = pm.GetNation();
                                    int upgradeXP2 = TroopConfig.GetUpgradeXP(tagFromString2, troopLevel2, nation2, 0);
                                    if (upgradeXP2 > 0)
                                    {
                                        pm.SimAdd(TagEnum.XP, upgradeXP2);
                                        BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.XP, upgradeXP2, GETRESON.NONE);
                                        if (one != null)
                                        {
                                            string text2 = upgradeXP2.ToString() + UIMarkup.xpIcon;
                                            one.AddBubbleText(text2);
                                        }
                                    }
                                }
                                Analytics.Platform.SpendEvent("buy", "troop_upgrade", "special_deal", TagEnum.CASH, 0, tagFromString2.ToString(), keyValuePair.Value.Get(ref SpecialDealHelperConfig.specialDealCoefficients), 1, 0, 0, null);
                            }
                            else
                            {
                                // Any other stat is topped up by its shortfall.
                                pm.SimAdd(keyValuePair.Key, num);
                                BackgroundAnalysis.StatisticsResourcesAdd(keyValuePair.Key, num, ChangeReason.Mall);
                            }
                        }
                    }
                    if (specialDealHelperConfig.entities.Count > 0)
                    {
                        foreach (KeyValuePair<TagEnum, FuzzedInt> keyValuePair2 in specialDealHelperConfig.entities)
                        {
                            // An entity is created only when none with that tag exists. It is
                            // placed at a special spot and the camera is moved to it; otherwise it
                            // goes to a normal spot near the camera and a placement failure is
                            // reported.
                            if (tagQuery.Get(keyValuePair2.Key).Count == 0)
                            {
                                flag = true;
                                Vector3 position;
                                EntityController entityController = GameObjectFactory.CreateEntityByConfig(keyValuePair2.Key, pm);
                                if (Util.FindCanPlaceSpotSpecial(entityController, out position))
                                {
                                    Util.LookAt(entityController);
                                }
                                else
                                {
                                    Util.FindCanPlaceSpot(entityController, out position, Util.GetCameraIsoPosition());
                                    Analytics.GetEvent<ErrorEvent>(null).Error("building_placement_failure", "special_deal", entityController.name);
                                }
                                entityController.ForcePosition(position);
                                DBG.Log("下发活动礼包奖励物品: " + keyValuePair2.Key, DBG.LogSeverity.WARN);
                                entityController.OnCompletePurchase(true, 0, true, 0, true);
                                if (!entityController.HasTag(TagEnum.starter_house))
                                {
                                    entityController.ReadyFTUE();
                                }
                                entityController.DoFreeBuyThrough();
                                InsertEntity(entityController);
                                Analytics.Platform.SpendEvent("buy", "building", "special_deal", TagEnum.CASH, 0, keyValuePair2.Key.ToString(), 1, 1, 0, 0, null);
                            }
                        }
                    }
                    if (specialDealHelperConfig.techs.Count > 0)
                    {
                        // Techs need a library; without one they are skipped. The library is
                        // updated once, after all missing techs have been researched.
                        EntityController one3 = tagQuery.GetOne(TagEnum.library);
                        if (one3 != null)
                        {
                            bool flag2 = false;
                            foreach (string text3 in specialDealHelperConfig.techs)
                            {
                                TechConfig techConfig = gameConfig.techs[text3];
                                if (!one3.HasResearchedTech(techConfig))
                                {
                                    flag = true;
                                    flag2 = true;
                                    one3.InstantResearch(techConfig);
                                    Analytics.Platform.SpendEvent("buy", "tech_track", "special_deal", TagEnum.CASH, 0, text3.ToString(), 1, 1, 0, 0, null);
                                }
                            }
                            if (flag2)
                            {
                                UpdateEntity(one3);
                            }
                        }
                    }
                    // Troops, spells, the FTUE rail, the save and the message apply only when
                    // something above was actually granted, so they are not repeated on later
                    // calls.
                    if (flag)
                    {
                        if (specialDealHelperConfig.troops.Count > 0)
                        {
                            EntityController one4 = tagQuery.GetOne(TagEnum.barracks);
                            EntityController one5 = tagQuery.GetOne(TagEnum.emissary_spawn_point);
                            foreach (KeyValuePair<TagEnum, FuzzedInt> keyValuePair3 in specialDealHelperConfig.troops)
                            {
                                for (int i = 0; i < keyValuePair3.Value.Get(ref SpecialDealHelperConfig.specialDealCoefficients); i++)
                                {
                                    Util.AddTroopToSimulation(one4, keyValuePair3.Key, TroopCampHelper.MethodToFormation.MOVE, true, one5);
                                }
                                Analytics.Platform.SpendEvent("buy", "troop", "special_deal", TagEnum.CASH, 0, keyValuePair3.Key.ToString(), 1, keyValuePair3.Value.Get(ref SpecialDealHelperConfig.specialDealCoefficients), 0, 0, null);
                            }
                            UpdateEntity(one4);
                        }
                        if (specialDealHelperConfig.spells.Count > 0)
                        {
                            foreach (KeyValuePair<TagEnum, FuzzedInt> keyValuePair4 in specialDealHelperConfig.spells)
                            {
                                for (int i = 0; i < keyValuePair4.Value.Get(ref SpecialDealHelperConfig.specialDealCoefficients); i++)
                                {
                                    SpellMgr.instance.AddToSpellInventory(keyValuePair4.Key);
                                }
                                Analytics.Platform.SpendEvent("buy", "spells", "special_deal", TagEnum.CASH, 0, keyValuePair4.Key.ToString(), 1, keyValuePair4.Value.Get(ref SpecialDealHelperConfig.specialDealCoefficients), 0, 0, null);
                            }
                        }
                        if (!string.IsNullOrEmpty(specialDealHelperConfig.ftue))
                        {
                            RailsMgr.Instance.Go(specialDealHelperConfig.ftue, true);
                        }
                        if (GlobalVars.isWorldFinishedPopulating)
                        {
                            SavePlayerState();
                        }
                        GlobalMessage.Add(specialDealConfig.GetMessage());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives the starter house once: only when the starter pack stat is exactly 1 and no starter
    /// house exists. It is placed near the camera, inserted, completed as a purchase, announced,
    /// and the world is saved.
    /// </summary>
    public void EnsureStarterHouse()
    {
        if (pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) == 1 && tagQuery.Get(TagEnum.starter_house).Count == 0)
        {
            Vector3 position;
            EntityController entityController = GameObjectFactory.CreateEntityByConfig(TagEnum.starter_house, pm);
            Util.FindCanPlaceSpot(entityController, out position, Util.GetCameraIsoPosition());
            entityController.ForcePosition(position);
            GetInstance().InsertEntity(entityController);
            entityController.OnCompletePurchase(false, 0, true, 0, false);
            GlobalMessage.Add(string.Format(GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_building"), entityController.GetDisplayName()));
            SaveWorld();
        }
    }

    /// <summary>
    /// Loads a small grass texture into every tileset, then hides every renderer under the default
    /// tileset except child 0. Resources.UnloadUnusedAssets then lets Unity release the textures
    /// nothing references any more.
    /// </summary>
    public void EnterSparseMemoryMode()
    {
        GlobalVars.SparseMemoryMode = true;
        WinMgr.GetInstance().EnterSparseMemoryMode();
        AudioMgr.EnterSparseMemoryMode();
        Texture texture = UIAssetMgr.LoadImage("terrain_grass_small");
        GameObject tilesets = GameObject.Find("tilesets");
        GameObject defaultTileset = tilesets.transform.FindChild("default").gameObject;
        ReplaceTextures(tilesets, texture);
        int i = 0;
        int childCount = defaultTileset.transform.childCount;
        while (i < childCount)
        {
            if (i != 0)
            {
                defaultTileset.transform.GetChild(i).renderer.enabled = false;
            }
            i++;
        }
        Resources.UnloadUnusedAssets();
    }

    public static void ExpandHeap(int bytes)
    {
    }

    /// <summary>
    /// Does nothing unless a load is being tracked. The elapsed time is the current unwarped time
    /// minus the start; for example, 15400 minus 12000 gives 3400 ms. Only PvP loads are reported,
    /// with the defender's id, or -1 when no battle manager or defender exists. Tracking is cleared
    /// either way, so a second call does nothing.
    /// </summary>
    public void FinishTrackingLoadTime()
    {
        if (currentLoadTimeStat != null)
        {
            int loadMilliseconds = (int)(GetUnwarpedTimeMilliseconds() - currentLoadTimeStart);
            if (trackingPvpLoadTime)
            {
                int defenderId = battleMgr == null || battleMgr.GetDefenderModel() == null ? -1 : battleMgr.GetDefenderModel().GetPlayerID().id;
                Analytics.Platform.BattleLoadEvent(currentLoadTimeStat, loadMilliseconds.ToString(), defenderId.ToString(), currentLoadSequence);
            }
            currentLoadTimeStat = null;
            trackingPvpLoadTime = false;
        }
    }
    #endregion
}
