/*
 * Runs the per-physics-step game loop of the partial Main class. Once simulation, world
 * population, assets and localization are all ready, FixedUpdate ticks every simulated entity,
 * applies deferred removals, handles pending flags (display refresh, level-up rewards, a queued
 * spell, a two-step save), records or replays troop deployments against the fixed update counter,
 * and then ticks a series of managers. Coroutine methods flush persistence queues, analytics
 * batches and resource analysis on timers, and they stop once ForceReload sets m_restartFlag. The
 * rest of the file derives server-aligned time from login offsets, builds save data from filtered
 * persistent entities, and exposes getters over shared state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

public partial class Main : MonoBehaviour
{
    private void FixedUpdate()
    {
        BundleSyncTick();

		// Nothing runs, not even the frame counter, until all four readiness flags are true, so
		// replay tick numbers count only fully initialised steps.
		if (this.initSimulationComplete && (GlobalVars.isWorldFinishedPopulating && initAssetsComplete && initLocComplete))
		{
			// This condition assumes that m_fixedUpdateCount is not being updated while we are technically not playing a game.
			if (ShouldFixedUpdateEntities())
			{
				// When the game logic switch is off, entities are not ticked at all; they only get
				// their animations paused during an FTUE step tagged for it.
				foreach (EntityController c in m_entitiesInSimulation)
				{
					if (GlobalVars.gameLogicSwitchOn == true)
					{
						c.SimTick();
						
						if ( RailsMgr.Instance != null && RailsMgr.Instance.CurrentStep() != null && RailsMgr.Instance.CurrentStep().config.tags.Contains(TagEnum.resume_all_animations_ftue))
						{
							c.display.ResumeAnimations();
						}
					}
					else
					{
						//FTUE Talking Step
						if (RailsMgr.Instance != null && RailsMgr.Instance.CurrentStep() != null && RailsMgr.Instance.CurrentStep().config.tags.Contains(TagEnum.pause_all_animations_ftue))
						{
							c.display.PauseAnimations();
						}
					}
				}
			}
			
			// Removals are collected during the tick and applied here, after iteration, so the
			// HashSet is never modified while it is being enumerated.
			foreach (EntityController e in m_entitiesToRemove)
			{
				m_entitiesInSimulation.Remove(e);
			}
			
			m_entitiesToRemove.Clear();
			
			// The harvest save countdown only advances at a peaceful home while objects are
			// waiting, and ProcessOnHarvestSave runs once it reaches zero or below.
			if (IsAtPeacefulHome())
			{
				if (m_onHarvestSaveObjects.Count > 0)
				{
					m_lastHarvestTime -= Time.fixedDeltaTime;
					if (m_lastHarvestTime <= 0)
					{
						ProcessOnHarvestSave();
					}
				}
			}
			
			if (m_needsNationDisplayRefresh == true)
			{
				m_needsNationDisplayRefresh = false;
				RefreshAllDisplays();
			}
			
			if (m_scheduledPlayerLevelUpRewards == true)
			{
				m_scheduledPlayerLevelUpRewards = false;
				pm.DoPlayerLevelUpRewards();
			}
			
			if (m_hasQueuedSpellCast == true)
			{
				m_hasQueuedSpellCast = false;
				InternalCastQueuedSpellNow(m_queuedSpellToCast);
			}
			
			//update aoe effects & damage in received
			aoeManager.Tick();
			healthBarMgr.FixedUpdate();
			QuestMgr.instance.Update();
			ParticleEffectsMgr.instance.FixedUpdate();
			// Saving takes two ticks. The first tick that sees dirty only arms m_saveObjectsFlag,
			// and the next dirty tick saves the player and world and clears both flags.
			if (dirty == true)
			{
				if (m_saveObjectsFlag == true)
				{
					m_saveObjectsFlag = false;
					SavePlayerState();
					SaveWorld();
					dirty = false;
				}
				else
				{
					m_saveObjectsFlag = true;
				}
			}
			
			inputHandler.Tick();
			
			// Handle renderQueue Replay
			System.Action actionAfterSimulation = null;
			// In replay the recorded commands for the current m_fixedUpdateCount are played back
			// and no live troop requests are handled. Outside replay and away from a peaceful
			// home, queued troop requests are deployed.
			if (m_currentPlayState == Main.GamePlayState.Replay && !GlobalVars.isInReplayInitialization && !GlobalVars.isInBattleCompletion)
			{
				m_replay.Tick(m_fixedUpdateCount);
				if (GlobalVars.isInReplayTestMode == true)
				{
					replayTester.Tick();
				}
				GlobalVars.lastInputTime = GetLocalTime();
			}
			else if (!IsAtPeacefulHome())
			{
				if ( GlobalVars.isInReplayTestMode == true && GlobalVars.isWorldFinishedPopulating &&
				    !GlobalVars.isInBattleCompletion && !GlobalVars.isInReplayInitialization )
				{
					replayTester.Tick();
				}
				// Every request in m_troopRequests is consumed this tick. Requests skipped by the
				// no_summon_troops tag are still dropped by the Clear below.
				foreach (TroopRequest tr in m_troopRequests)
				{
					var req = tr;
					if ( RailsMgr.Instance != null && RailsMgr.Instance.CurrentStep() != null 
					    && RailsMgr.Instance.CurrentStep().config.tags.Contains(TagEnum.no_summon_troops))
					{
						UnityEngine.Debug.Log(" Cant summon troops because the currentStep tags contain tag no_summom_troops");
						continue;
					}
					// The command is stored with the counter value from before this tick's
					// increment, which is the same value m_replay.Tick receives when the battle is
					// replayed.
					if (m_replay != null)
					{
						var replayCmd = new TroopRequestReplayCommand {troopModel = req.model, position = req.position};
						m_replay.data.AddCommand(replayCmd, m_fixedUpdateCount);
					}

					noTroopsZoneManager.GetComponent< NoTroopsZoneManager >().Hide();                    

					EntityController troop = DeployTroopByModel(req.model, req.position, pm);

					// Only a non-donated troop that no entity summoned, and that is neither a general
					// nor a mercenary, can survive the battle.
					bool canSurvive = !req.isDonated && req.summoningEntity == TagEnum.NULL  && !troop.IsGeneral() && !troop.IsMercenary();
					troop.SetCanSurvive(canSurvive);
					RailsMgr.Instance.OnSummonTroops(troop.entityId, 1);
					battleMgr.OnTroopDeployed(troop, req.isDonated, req.summoningEntity);

					if (troop.IsGeneral())
					{
						Main.GetInstance().battleMgr.castPassiveSpell(troop.entityId, true, true, troop.isobody.position);
					}

					// Each request with a target or rally location overwrites
					// actionAfterSimulation, so only the last such request's action runs. It runs
					// after the battle manager, sequences and simulation queue have been processed
					// this tick.
					if (req.target != null)
					{
						actionAfterSimulation = () =>
						{
							troop.SetAttackTarget(req.target);
						};

					}
					else if (req.moveLocation)
					{
						actionAfterSimulation = () =>
						{
							troop.RallyToLocation(req.targetLocation);
						};
					}
				}
				m_troopRequests.Clear();
			}

			// The counter advances only on ready ticks. Replay recording and playback both key off
			// it.
			m_fixedUpdateCount++;
			
			if (m_needsMeshRebuild)
			{
				noTroopsZoneManager.GetComponent< NoTroopsZoneManager >().RebuildMesh();

				
				m_needsMeshRebuild = false;
			}
			
			battleMgr.FixedUpdate();
			
			if (m_currentSequence != null)
			{
				m_currentSequence.Update();
			}

			if (GlobalVars.isWorldFinishedPopulating == true)
			{
				ProcessAddToSimulationQueueNow();
			}
			
			if (m_delayedNavGridUpdates.Count > 0)
			{
				DoDelayedGridUpdates();
			}
			
			if (actionAfterSimulation != null)
			{
				actionAfterSimulation();
			}
			
			TollMgr.instance.FixedUpdate();
			SpecialDealMgr.instance.FixedUpdate();
			LeagueMgr.instance.FixedUpdate();
			campaignMgr.GetCTWEventMgr().FixedUpdate();
			TextureUnloadManager.getInstance().FixedUpdate();
			FloodSearchManager.FixedUpdate();
			worldWarMgr.FixedUpdate();
			
			// A deferred player-state save must never still be pending when a fixed step ends.
			DBG.Assert(!m_doDeferSavePlayerState, string.Empty);
		}
    }
	
	/// <summary>
	/// Slow persistence loop that flushes the queues every SAVE_INTERVAL seconds until a restart is
	/// flagged.
	/// </summary>
	private IEnumerator FlushPersistenceBatchTick()
	{
		yield return null;
		
		// ForceReload sets m_restartFlag, which ends this loop and the other timed loops in this
		// file.
		while(m_restartFlag == false)
		{
			FlushPersistenceQueues();
			yield return new WaitForSeconds(SAVE_INTERVAL);
		}
		
		yield return null;
	}
	
	private IEnumerator FlushPersistenceBatchTickFast()
	{
		yield return null;
		
		while(m_restartFlag == false)
		{
			FlushPersistenceQueues();
			
			// should be bigger than the webplayer parameter in AssetBundleManager. (unit: millisecond)
			yield return new WaitForSeconds(SAVE_INTERVAL_FAST);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Pushes queued entity updates, the player model blob and the campaign blob to the server. The
	/// player and campaign blobs are sent only when their flag is set and the world has finished
	/// populating. The server completion callbacks are empty.
	/// </summary>
	public void FlushPersistenceQueues()
	{
		if (m_updateEntityQueue.Count > 0)
		{
			DBG.Log("Persisting " + m_updateEntityQueue.Count.ToString() + " queued objects");
			// The queue is copied so it can be cleared right after the call. The player id is
			// taken from the first queued entity, which the Count check guarantees exists.
			var entitiesToUpdate = new List<EntityController>(m_updateEntityQueue);
			
			PlayerID id =  new PlayerID();
			id = entitiesToUpdate[0].pm.id;
			m_server.UpdateGameObjectsOfPlayer( id, entitiesToUpdate,
			                                   () =>
			                                   {
			}
			);
			m_updateEntityQueue.Clear();
		}
		
		// After the model blob is sent, the player model's cloud chunk is cleared and the flag is
		// reset so the next flush skips it until it is set again.
		if (m_savePlayerModelFlag == true && GlobalVars.isWorldFinishedPopulating )
		{
			m_server.UpdatePlayerBlob(player.id,Player.PlayerBlobType.Model,
			                          pm.GetSaveData(true, false), () =>
			                          {
			});
			pm.ClearCloudChunk();
			
			m_savePlayerModelFlag = false;
		}
		
		if (m_saveCampaignDataFlag == true && GlobalVars.isWorldFinishedPopulating )
		{
			DBG.Log("Persisting campaign data");
			m_server.UpdatePlayerCampaignBlob(GetInstance().pm.id, ()=>
			                                  {
			});
			
			m_saveCampaignDataFlag = false;
		}
	}
	
	/// <summary>
	/// After one frame and a 0.2 second wait, this yields once per frame until the coroutine is
	/// stopped.
	/// </summary>
	private IEnumerator FlushPlayerAttribute()
	{
		yield return null;
		
		yield return new WaitForSeconds(0.2f);
		while(true) 
		{
	        yield return 0;
		}
	}

    /// <summary>
    /// Sends the batched analytics log every 5 seconds until a restart is flagged.
    /// </summary>
    private IEnumerator FlushSplunkBatchTick()
    {
        yield return null;

        while (m_restartFlag == false)
        {
            DBG.ProcessSplunkBatch(false);

            yield return new WaitForSeconds(5);
        }
    }

	/// <summary>
	/// Processes the background resource-analysis queue once per frame until a restart is flagged.
	/// </summary>
	private IEnumerator FlushResourceAnalysisTick()
    {
        yield return null;
        while (m_restartFlag == false)
        {
            BgAnalysis.BackgroundAnalysis.ProcessUpdatePlayerResourcesQueue();
            yield return null;
        }
    }

#region RailsCommands
	/// <summary>
	/// Closes the application only on a real mobile device. Elsewhere this does nothing.
	/// </summary>
	private void ForceQuitApplication()
	{
		// the force restart will work on Android, and it will also work on iOS with FAMI only.
		if (Util.IsReallyMobileDevice())
		{
			CloseApplication();
		}
	}

	/// <summary>
	/// The normal path tears down play, stops battle coroutines, raises the restart and resetting
	/// flags, and resets quest, rails and deal state. The debug-interrupted path only reloads the
	/// local profile and clears the interrupt flag.
	/// </summary>
	public void ForceReload()
	{
		// the normal case, switch game back to lobby7, and then reload content with language select.
		if (!hasBeenDebugInterrupted)
		{
			this.StopEverything();
			battleCoroutines.StopAllCoroutines();
			
			m_restartFlag = true;
			GlobalVars.isResetting = true;
			QuestMgr.instance.StartUpdates();
			RailsMgr.Instance.Reset();
			SpecialDealMgr.instance.ResetDeal(false);
		}
		// the special case for testing performance. start from loading, don't stop early load coroutine ...
		else
		{
			// A userId of -1 means there is no user, so no local profile is loaded.
			if (userId != -1)
			{
				IOUtil.CreateOrLoadLocalProfile(userId.ToString());
			}
			
			hasBeenDebugInterrupted = false;
		}
	}
	/// <summary>
	/// Returns false and does nothing unless the FRUIT_TREE_VERTEX_BREAK flag is set. Otherwise it
	/// shows an out-of-sync popup whose retry button calls SoftReset, and reports the error.
	/// </summary>
	private bool FruitTreeVertexCheck()
	{
		if (!GlobalVars.FRUIT_TREE_VERTEX_BREAK)
			return false;

		UnityEngine.Debug.LogWarning("FruitTreeVertexCheck print game DisConnected Error: error_oos!");
		string str = GetInstance().miscMessagesMgr.GetWithLoc("error_oos")+"\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid;
		WinMgr.GetInstance().ShowConfirmPopup(GetInstance().miscMessagesMgr.GetWithLoc("error_oos_title"), 
		                                      str, GetInstance().SoftReset, 
		                                      GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"),
		                                      null);
		// Setting inPersistenceError after the popup blocks saves while the user chooses to retry.
		Analytics.GetEvent< ErrorEvent >().Error("oos", "fruit tree vertex error", String.Empty);

		// Prevent race where save operations are applied to the inactive worldmap, by electing to not save player in this case.
		GlobalVars.inPersistenceError = true;

		// Log server-side.
		try
		{
			// The server-side log is wrapped so that an exception there is only logged, and the
			// method still returns true.
			Util.ForceSplunkLog("OOS error\" message= fruit tree vertex error" , false);
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogException(ex);
		}
		return true;
	}

	/// <summary>
	/// Fire a Player goes home event, used to trigger some ftue steps. 
	/// </summary>
	private void FTUEOnGoHome()
	{
		RailsMgr.Instance.OnPlayerWentHome();
	}
#endregion

	/// <summary>
	/// Hides the loading window at once on the Windows player. After 15 seconds it hides the window
	/// if it is still up. If the scene is ready by then, it starts FPS benchmarking. The quest
	/// event fires whether or not the scene is ready.
	/// </summary>
	private IEnumerator GameBehindDetectionTick()
	{
		#region Hide loading screen if too long
		DBG.Log("Detect game behide.");
		
		if(Application.platform == RuntimePlatform.WindowsPlayer )
		{
			if(WinMgr.GetInstance().IsLoadingWinActive())
			{
				WinMgr.GetInstance().SetLoadingWinActive(false);
				GlobalVars.isSceneReady = true;
			}
		}
		
		// Hiding the loading window here also marks the scene ready, which decides whether
		// benchmarking starts below.
		yield return new WaitForSeconds(15f);
		
		if (WinMgr.GetInstance().IsLoadingWinActive())
		{
			DBG.Log("seems like the game is behind.. the script will hide the loading popup.");
			WinMgr.GetInstance().SetLoadingWinActive(false);
			GlobalVars.isSceneReady = true;
		}
		#endregion
		UnityEngine.Debug.LogWarning("GlobalVars.isSceneReady = " + GlobalVars.isSceneReady);
		if(GlobalVars.isSceneReady)
		{
			#region BenchMarking
			// The game recorder is initialised at most once, even if this coroutine runs again.
			if (wiseHasInited == false)
			{
				wiseHasInited = true;
				InitGameRecorder();
			}
			m_fpsIntervalCounter.Start();
			m_collectFPSDataHandle = CollectFPSData;
			// InvokeRepeating looks the method up by name, so "InvogingDetect" must match an
			// existing method exactly. It first runs immediately and then every second.
			InvokeRepeating("InvogingDetect", 0, 1f);

			#endregion
		}//if(GlobalVars.isSceneReady)

		QuestMgr.instance.TriggerNamedEvent(QuestMgr.EVENT_FPS_DATA_COLLECT_ENTER);
	}


    /// <summary>
    /// Each of the GCFor* methods runs _GCINternal unless its own GlobalVars disable flag is set.
    /// </summary>
    public static void GCForAllLoadScreens()
    {   
        // RE-enable GC since the underlying (?) libraries suppress this to conserve memory.
		if (!GlobalVars.DisableGCForAllLoadScreens)
		{
        	_GCINternal();
		}
    }

    public static void GCForAssets()
    {
        // RE-enable GC since the underlying (?) libraries suppress this to conserve memory.
		if (!GlobalVars.DisableGCForAssets)
		{
        	_GCINternal();
		}
    }

    public static void GCForFtueBattleLoadScreen()
    {
		if (!GlobalVars.DisableGCForFtueBattleLoadScreen)
		{
			_GCINternal();
		}
    }

    public static void GCForLowMemory()
    {
		if (!GlobalVars.DisableGCForLowMemory)
		{
        	_GCINternal();
		}
    }
	
    /// <summary>
    /// Produces a seed and an MD5 hash over the buffer seed, config file, seed. A missing config
    /// file gives seed 0 and an empty hash. Non-ship builds off mobile, or with config download
    /// disabled outside automated builds, get seed 12345 and an empty hash.
    /// </summary>
    private void GenerateLocalFileHash(out string hash, out long seed)
    {
        // The seed is the current UTC tick count, and its decimal text is what gets hashed.
        seed = DateTime.UtcNow.Ticks;

        string xmlFilePath = IOUtil.GetLocalFilePath(SAVE_CONFIG_NAME, "Configs");

        if (File.Exists(xmlFilePath) == false)
        {
            seed = 0;
            hash = String.Empty;
            return;
        }
        // These early returns skip both the hashing and the GC threshold changes below.
        if (!GlobalVars.isShipBuild && (!Util.IsMobileDevice() || (disableXMLConfigDownload && !GlobalVars.isAutomatedBuild)))
		{
		    seed = 12345L;
		    hash = String.Empty;
            return;
		}
		SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);
        byte[] configBytes = IOUtil.ReadFileBytes(xmlFilePath);

        // Example layout: for seed text "42" and a 3-byte config, rBuffer holds 7 bytes: '4','2',
        // the three config bytes, then '4','2'.
        byte[] seedBytes = Encoding.UTF8.GetBytes(seed.ToString());
        byte[] rBuffer = new byte[configBytes.Length + seedBytes.Length * 2];

        seedBytes.CopyTo(rBuffer, 0);
        configBytes.CopyTo(rBuffer, seedBytes.Length);
        seedBytes.CopyTo(rBuffer, seedBytes.Length + configBytes.Length);
		
        MD5 md5 = MD5.Create();
        byte[] hashBytes = md5.ComputeHash(rBuffer);

        // Get Hash value from computed hash
        hash = String.Empty;
        // Each hash byte is appended as its decimal text with no separator or padding, so the
        // bytes 7 and 200 give "7200". The result length therefore varies.
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hash += hashBytes[i].ToString();
        }
		
		SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
		
        // cleanup
        configBytes = null;
        seedBytes = null;
        rBuffer = null;
        hashBytes = null;
        NativeGC();
    }

	private object GetBatchedBlobObject(Dictionary<string, object> data, Player.PlayerBlobType type)
	{
		return GetBatchedBlobObject(data, ServerDataTransferNXMREST.BlobTypeToServerString(type));
	}
	
	/// <summary>
	/// Returns null when data is null, when the key is absent, or when the value is null. Otherwise
	/// it casts the value to a JSON string and deserializes it, so a value that is not a string
	/// throws.
	/// </summary>
	private object GetBatchedBlobObject(Dictionary<string, object> data, string type)
	{
		if (data == null)
		{
			return null;
		}
		if (!data.ContainsKey(type))
		{
			return null;
		}
		var obj = data[type];
		if (obj == null) return null;
		string json = (string)obj;
		return JsonFx.Json.JsonReader.Deserialize(json);
	}
	
	public CameraHelper GetCameraInputHandler()
	{
		return inputHandler.GetCameraHelper();
	}
	
	/// <summary>
	/// During replay the attacker's model from the replay data is returned instead of the local
	/// player model.
	/// </summary>
	public PlayerModel GetCurrentPlayerModel()
	{
		if (m_currentPlayState == GamePlayState.Replay)
		{
			return m_replay.data.attackerModel;
		}
		return pm;
	}
	
	public GamePlayState GetCurrentPlayState()
	{
		return m_currentPlayState;
	}
	
	public int GetCurrentReplayId()
	{
		if (m_replay != null)
		{
			return m_replay.GetUniqueId();
		}
		
		return -1;
	}
	
	/// <summary>
	/// The full version combines the build's major number with the data's minor number, so major 3
	/// and minor 17 give "3.17".
	/// </summary>
	public string GetDataVersion(bool minorVersionOnly = false)
	{
		if (minorVersionOnly) return dataVersion.VersionMinor.ToString();
		return buildVersion.VersionMajor.ToString() + "." + dataVersion.VersionMinor.ToString();
	}
	/// <summary>
	/// Setting this raises BoundAccountEvents on every assignment, even when the value does not
	/// change.
	/// </summary>
	public bool IsBoundAccount
	{
		set
		{
			m_boundAccount = value;
			if (BoundAccountEvents != null)
			{
				BoundAccountEvents(m_boundAccount);
			}
		}
		get { return m_boundAccount; }
	}
	/// <summary>
	/// CurrentAccountEvents fires only when the value changes, and it fires before the field is
	/// stored, so handlers that read CurrentAccount still see the old value.
	/// </summary>
	public string CurrentAccount
	{
		set
		{
			if (m_currentAccount != value)
			{
				if (CurrentAccountEvents != null)
					CurrentAccountEvents(value);
			}
			m_currentAccount = value;
		}
		get { return m_currentAccount; }
	}
	public string GetDeviceId()
	{
		return m_uniqueDeviceId;
	}
	
	public string GetDownloadedTextContents(string assetname, string subdir)
	{
		string path = UnityEngine.Application.persistentDataPath + "/" + Util.EnsureSubdirFormat(subdir) + assetname;
		if (!File.Exists(path))
		{
			return string.Empty;
		}
		using (StreamReader sr = new StreamReader(path))
		{
			return sr.ReadToEnd();
		}
	}
	
	/// <summary>
	/// Returns the tilesetter entity only when exactly one exists. Zero or several give null.
	/// </summary>
	public EntityController GetExtraMapDataController()
	{
		var outMapData = tagQuery.Get(TagEnum.tilesetter);
		if (outMapData.Count == 0 || outMapData.Count > 1)
		{
			return null;
		}
		
		return outMapData[0];
	}
	
	public int GetFixedUpdateCount()
	{
		return m_fixedUpdateCount;
	}
	public static Main GetInstance()
	{
		return m_instance;
	}
	
	/// <summary>
	/// Local wall-clock time in seconds since epochStart, from UTC.
	/// </summary>
	public static double GetLocalTime()
	{
		return GetLocalTimeMiliseconds() / 1000d;
	}
	
	public static double GetLocalTimeMiliseconds()
	{
		return (DateTime.UtcNow - epochStart).TotalMilliseconds;
	}
	
	public EntityController GetObjectByUniqueId(int id)
	{
		if (m_entitiesByUniqueId.ContainsKey(id))
		{
			return m_entitiesByUniqueId[id];
		}
		return null;
	}
	public HashSet<EntityController> GetObjectsInSimulation()
	{
		return m_entitiesInSimulation;
	}
	
	public ICollection<EntityController> GetObjectsUsingTagFromList(ICollection<EntityController> gameObjects, TagEnum tagLookup)
	{
		ICollection<EntityController> filteredObjects = new HashSet<EntityController>();

		foreach (EntityController c in gameObjects)
		{
			if (c.HasTag(tagLookup))
			{
				filteredObjects.Add(c);
			}
		}
		return filteredObjects;
	}
	
	/// <summary>
	/// An entity is persisted only if it is active and not a group child, and it carries none of
	/// the excluded transient tags. Troops and defenders are kept only in godMode.
	/// </summary>
	public ICollection<EntityController> GetPersistentObjectsFromList(ICollection<EntityController> gameObjects)
	{
		ICollection<EntityController> filteredObjects = new HashSet<EntityController>();
		
		foreach (EntityController c in gameObjects)
		{
			if (c.gameObject.activeSelf &&
			    !c.HasTag(TagEnum.play_area) &&
			    !c.HasTag(TagEnum.fixed_background) &&
			    !c.HasTag(TagEnum.citizen) &&
			    !c.HasTag(TagEnum.peasant) &&
			    (!c.HasTag(TagEnum.troop) || godMode) &&
			    (!c.HasTag(TagEnum.defender) || godMode) &&
			    !c.HasTag(TagEnum.gravestone) &&
			    !c.HasTag(TagEnum.toll_collector) &&
			    !c.HasTag(TagEnum.leagueDock) &&
			    !c.HasTag(TagEnum.emissary_guard) &&
			    !c.GetGroupChild().isChild)
			{
				filteredObjects.Add(c);
			}
		}
		return filteredObjects;
	}
	
	/// <summary>
	/// The array is sized to the whole simulation set but filled only with play-area and background
	/// entities, so slots past the last match stay null.
	/// </summary>
	public object GetPlayAreaSaveData()
	{
		Dictionary<string, object> playAreaData = new Dictionary<string, object>();
		Dictionary<string, object>[] playAreaObjects = new  Dictionary<string, object>[m_entitiesInSimulation.Count];
		playAreaData["entities"] = playAreaObjects;
		int i = 0;
		foreach (EntityController c in m_entitiesInSimulation)
		{
			if (c.HasTag(TagEnum.play_area) || c.HasTag(TagEnum.fixed_background))
			{
				playAreaObjects[i] = Util.GameObjectToDictionary(c);
				i++;
			}
		}
		return playAreaData;
	}
	
	// SETTING RELATED FUNCTIONS
	public List<AttackHistoryData> getPlayerAttackHistory()
	{
		return m_filteredAttackHistory;
	}
	public List<AttackHistoryData> getPlayerDefenseHistory()
	{
		return m_filteredDefenseHistory;
	}
	
	/// <summary>
	/// Collects each unrevenged attacker's id once, but calls RevengeAttackHistory on the server
	/// for every unrevenged entry, including repeats of the same attacker.
	/// </summary>
	public List<string> GetPlayersCanRevenge()
	{
		List<string> allowedPlayers = new List<string>();
		List<AttackHistoryData> defenseList = getPlayerDefenseHistory();
		for (int i = 0; i < defenseList.Count; i++)
		{
			if (!defenseList[i].revenged)
			{
				string name = defenseList[i].attacker.id.ToString();
				if (!allowedPlayers.Contains(name))
				{
					allowedPlayers.Add(name);
				}
				//This is needed beacuse setting attackers of a player as revenged does not override attacks against that player as revenged
				GetInstance().GetServer().RevengeAttackHistory(GetInstance().player.id, defenseList[i].attacker.id, defenseList[i].attackee.id, defenseList[i].timestamp);
			}
		}
		return allowedPlayers;
	}
	
    /// <summary>
    /// Builds the version "2" save dictionary from the player, campaign, achievements, knapsack,
    /// quest data and persistent entities. It then invokes OnComplete synchronously, and both
    /// platform branches do the same.
    /// </summary>
    public void GetSaveData( System.Action<System.Object> OnComplete , bool savePlayerId = true)
    {
		Dictionary<string, object> playerData = new Dictionary<string, object>();
		playerData["version"] = "2";
        // Saves the player data.
        playerData["player"] = pm.GetSaveData(savePlayerId);

        playerData["campaign"] = campaignMgr.GetSaveObject();

        playerData["achievements"] = AchievementMgr.instance.GetSaveObject();

        playerData["Knapsack"] = KnapsackGoodsDataManager.Instance.GetSaveObject(false);

		ICollection<EntityController> persistentObjects = GetPersistentObjectsFromList(m_entitiesInSimulation);
		
		Dictionary<String, object>[] gameObjectsData = new Dictionary<String, object>[persistentObjects.Count];
        // Save quest events
        playerData[QuestMgr.instance.GetType().ToString()] = QuestMgr.instance.GetSaveData();

		int i = 0;
		foreach (EntityController c in persistentObjects)
		{
			{
	            // Saves game object data.
	            gameObjectsData[i] = Util.GameObjectToDictionary(c);
	            i++;
			}
		}
		playerData["entities"] = gameObjectsData;
	    if(Util.IsMobileDevice())
	    {
		OnComplete(playerData);
	    }
	    else
	    {
		    OnComplete(playerData);
	    }
    }
	
	public ServerNXMREST GetServer()
	{
		return m_server;
	}

	/// <summary>
	/// Returns 0 outside ship builds. Otherwise it sums the byte values produced from the device
	/// id, so the bytes 65 and 66 give 131.
	/// </summary>
	public int GetShaderMaxValue()
	{
		int maxValue = 0;
		// Only do this for real game environment
		if (GlobalVars.isShipBuild == true)
		{
			var bytes = m_uniqueDeviceId.ToBytes();
			foreach (byte b in bytes)
			{
				maxValue += b;
			}	
		}
		
		return maxValue;
	}
	
	private List<EntityController> GetSimEntitiesCopy()
	{
		List<EntityController> list = new List<EntityController>();
		foreach (EntityController entity in m_entitiesInSimulation)
		{
			list.Add(entity);
		}
		return list;
	}
	
	public ICollection<EntityController> GetSimulationObjectsUsingTag(TagEnum tagLookup)
	{
		return GetObjectsUsingTagFromList(m_entitiesInSimulation, tagLookup);
	}
	
	/// <summary>
	/// Server-aligned time in seconds. The debug offset is ignored in ship builds, and during
	/// replay m_timeSinceReplay is subtracted to give time within the battle.
	/// </summary>
	public static double getTime()
	{
		//because we use server time the field will be hect on the global map you will get HOURS DAYS of upkeep apart with magic boxes.
		double debugOffset = timeOffset;
		if (GlobalVars.isShipBuild == true)
		{
			debugOffset = 0.0d;
		}
		
		// If this is a replay, then we need to get the current time within a
		// replay. This is the time within a battle replay and not the fast
		// forwarded time.
		if (Main.GetInstance().IsInReplay())
		{
			return getUnwarpedTime() + debugOffset - m_timeSinceReplay;
		}

		return getUnwarpedTime() + debugOffset;
	}
	
	public static double getUnwarpedTime()
	{
		return GetUnwarpedTimeMilliseconds() / 1000d;
	}
	
	/// <summary>
	/// Returns local time until a server time is known (-1). After that it advances server login
	/// time at the local clock's pace, under TimeLock.
	/// </summary>
	public static double GetUnwarpedTimeMilliseconds()
	{
		lock (TimeLock)
		{
			// If we don't yet have a server time, just return local time.
			if (serverTimeAtLogin == -1)
			{
				return GetLocalTimeMiliseconds();
			}

			// Take local time and adjust it by the server time offset.  We will
			// always reliably increase time at the same pace as local time
			// (which is synced with world time).
			//
			// Take the difference between the local time at login and current
			// local time to find a relative offset from login.
			double localOffset = GetLocalTimeMiliseconds() - localTimeAtLogin;
			// Example: server login time 1,000,000 ms, local login time 500,000 ms and local now
			// 503,000 ms give 1,003,000 ms.
			double time = serverTimeAtLogin + localOffset;
			return time;
		}
	}
	
	public World GetWorld()
	{
		return m_world;
	}
	
	/// <summary>
	/// From Home_Defense this only switches state, stops the sequence and completes. Otherwise it
	/// restores the home tileset, UI and world, then either re-logins or restores home objects.
	/// </summary>
	private void GoBackHome(System.Action OnComplete)
	{
		if (m_currentPlayState == GamePlayState.Home_Defense)
		{
			// no need to go back since we're already home
			this.SetCurrentPlayState(GamePlayState.Home);
			StopSequence();
			OnComplete();
			return;
		}
		ChangeTileset(GetNationTerrain(pm.GetNation()));

		WinMgr.GetInstance().PrepareUIForDefaultPlay();

		var previousState = m_currentPlayState;
		m_currentPlayState =  GamePlayState.Home;
		citizenManager.Reset();
		ResetWorld();
		LoadAttackAndDefenseHistory(delegate()
		                            {
			DoDelayedGridUpdates();
		});

		GlobalVars.useWorldWarLayout = false;

		// On the resetting path SingleLogin runs, and OnComplete is not invoked within this
		// method.
		if ( GlobalVars.isResetting  )
		{
			SingleLogin();
		}
		else
		{
			RestoreHomeObjects(delegate(List<EntityController> restored)
			                   {
				// re-hook all the smithy and training screen stuff
				if (restored != null)
				{
					foreach (EntityController ent in restored)
					{
						OnEntityCreated(true, ent);						
					}
					
					InitializeNewWorld(pm, restored, delegate()
					{
						pm.ProcessBattleConsumptionHistory();
						if (previousState != GamePlayState.Home_WarPreview)
						{
							FocusOnBuildingSimple();
						}
					});
				}
				//call back to go hoem from battle always do _FtueWent_Home, which will set up if didwin and tell callback to server done, 
				// which will move player to the next step 
				FTUEOnGoHome();
				OnComplete();
			});
		}
	}
	
	public void GoHomeFromBattle()
	{
		GoHomeFromBattle(delegate()
		                 {
		});
	}
}
