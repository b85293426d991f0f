#define PATHLOGGING
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using JsonFx.Json;
#if UNITY_IPHONE
#else
#endif
using UnityEngine;

public partial class Main : MonoBehaviour
{
	private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_StartWorldWarPlayerAttack;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StopEverything;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StopSequence;
	private static XLua.__Gen_Hotfix_Delegate169 __Hitfix0_TimeWarp;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ToggleGodMode;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ToggleReplayMode;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ReSetChargeData;
	private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_UpdateEntitiesOfPlayer;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_UpdateEntity;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_updateHud;
	private static XLua.__Gen_Hotfix_Delegate94 __Hitfix0_RefreshRedistributeResources;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_updateHudResourceValues;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_UpdatePathingGraphs;
	private static XLua.__Gen_Hotfix_Delegate1251 __Hitfix1_UpdatePathingGraphs;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_dirty;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_set_dirty;
	private static XLua.__Gen_Hotfix_Delegate1252 __Hitfix0_get_GameInput;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_set_GameInput;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_GodMode;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_InCombatTest;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_set_InCombatTest;
	private static XLua.__Gen_Hotfix_Delegate1252 __Hitfix0_get_inputHandler;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_LAN;
	private static XLua.__Gen_Hotfix_Delegate398 __Hitfix0_get_MAIN_THREAD_NAME;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_set_MAIN_THREAD_NAME;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_get_OTA;
	private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_get_pid;
	private static XLua.__Gen_Hotfix_Delegate1253 __Hitfix0_get_splashTexture;
	private static XLua.__Gen_Hotfix_Delegate1254 __Hitfix0_get_splashTween;
	private static XLua.__Gen_Hotfix_Delegate954 __Hitfix0_get_State;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CopyAssetToSD;
	private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_ReadCurrentAccount;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_DebugCacheCleanup;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_DelayFindGameobject;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DelayDownLoad;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_ExitApp;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FinishLogInCallback;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetAssetsError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetAssetsFinish;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetDataError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetDataOnce;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_GetGameObjectByName;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetLocalMapEditData;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetLocalMapEditDataError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetLocalTutorialData;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetLocalTutorialDataProgress;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetNoticeData;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetNoticeDataError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetNoticeDataProgress;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetNoticeDataSuccessCB;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_GetRankingDataSuccessCB;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetServerDataError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetServerDataFinish;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_GetServerDataProgress;
	private static XLua.__Gen_Hotfix_Delegate330 __Hitfix0_GetServerDataValueError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_InitAssetsValue;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_InitParam;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitPlayerModels;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_LoadLoginScene;
	private static XLua.__Gen_Hotfix_Delegate90 __Hitfix0_LoadMainGame;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_LogInRankingContinue;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_LoginWithGoogle;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_LogOffCallback;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_MaintenanceConfirm;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_MoveClickHandler;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnApplicationResumeBattleError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnApplicationResumeConnectionError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnApplicationResumeFinish;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnApplicationResumeValueError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnDropCompleted;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnInitComplete;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnRankingFinish;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_PopulateLeagueRatingsError;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_QueuedPersistenceFinished;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_QueuedPersistenceModelSentAccepted;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SoftReset;
	public void StartWorldWarPlayerAttack(PlayerID playerId, PlayerStatusModel psm = null)
	{
		if (__Hitfix0_StartWorldWarPlayerAttack != null)
		{
			__Hitfix0_StartWorldWarPlayerAttack.Invoke(this, playerId, psm);
			return;
		}

		if (!GlobalVars.inStartPlayerAttack)
		{
			GlobalVars.inStartPlayerAttack = true;
			//save the state of the model BEFORE the battle
			FlushPersistenceQueues();	// Ensure other changes persist first
			m_currentBattleConfig = new BattleConfig();
			m_currentBattleConfig.startingRandomSeed = (int)getTime();

			m_currentBattleConfig.isAttackingRealPerson = true;
			m_currentBattleConfig.gatherHomeTroops = true;
			m_currentBattleConfig.saveReplay = true;
			m_currentBattleConfig.timedDecision = true;
			m_currentBattleConfig.playerId = playerId;
			m_currentBattleConfig.attackerModel = pm;
			m_currentBattleConfig.gameState = GamePlayState.Attack_Multi_Player;
			m_currentBattleConfig.isWorldWar = true;

			GlobalVars.useWorldWarLayout = true;

			battleMgr.Start(m_currentBattleConfig, psm, null);

			battleMgr.SetPlayerStartAttack();
		}
	}

	/* 
	 * collective stop call
	 */
	private void StopEverything()
	{
		if (__Hitfix0_StopEverything != null)
		{
			__Hitfix0_StopEverything.Invoke(this);
			return;
		}

		gemModifier = 0;

		Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
		base.StopAllCoroutines();
		DBG.Log("SYNCTEST stopeverything");
		DBG.Log("SYNCTEST stopeverything", DBG.LogSeverity.WARN);
	}

	public void StopSequence()
	{
		if (__Hitfix0_StopSequence != null)
		{
			__Hitfix0_StopSequence.Invoke(this);
			return;
		}

		m_currentSequence = null;
	}

	public void TimeWarp(double time)
	{
		if (__Hitfix0_TimeWarp != null)
		{
			__Hitfix0_TimeWarp.Invoke(this, time);
			return;
		}

		timeOffset += time;
		pm.UpdateTimeWarpTime(time);
	}

	public void ToggleGodMode()
	{
		if (__Hitfix0_ToggleGodMode != null)
		{
			__Hitfix0_ToggleGodMode.Invoke(this);
			return;
		}

		godMode = !godMode;
		if (godMode)
		{
			Debug.Log("God Mod Running!!!");
		}
		else
		{
			Debug.Log("God Mod Close!!!");
		}
	}


	public void ToggleReplayMode()
	{
		if (__Hitfix0_ToggleReplayMode != null)
		{
			__Hitfix0_ToggleReplayMode.Invoke(this);
			return;
		}
	}

	private void Update()
	{
		if (__Hitfix0_Update != null)
		{
			__Hitfix0_Update.Invoke(this);
			return;
		}

		ScalabilityMgr.Update();

		m_server.Update();

		if (m_triggerApplicationResumeLogic)
		{
			m_triggerApplicationResumeLogic = false;
			OnApplicationResume();
		}

		if (Time.realtimeSinceStartup - m_lastIdleCheckTime > GlobalVars.IDLE_CHECK_HEARTBEAT_SECONDS)
		{
			CheckForIdle();
			m_lastIdleCheckTime = Time.realtimeSinceStartup;
		}

		foreach (EntityController currentEntity in m_entitiesInSimulation)
		{
			currentEntity.RenderTick();
		}

		if (pm != null && !string.IsNullOrEmpty(pm.GetSendSdkQuest()) && pm.GetSendSdkQuest().ToLower().Equals("true") && PackageConfig.instance.openSDK)
		{      
			if (getTime() - double.Parse(pm.GetSdkStartTime()) >= GlobalVars.maxWaitSdkCallBackTime)
			{

				ReSetChargeData();
			} 
		}
	}

	//统计相关统计数据重置
	public void ReSetChargeData ()
	{
		if (__Hitfix0_ReSetChargeData != null)
		{
			__Hitfix0_ReSetChargeData.Invoke(this);
			return;
		}

		ClearBuyGoodState(pm.GetCurrentPurchaseItem());
		pm.SetSdkStartTime(getTime().ToString());
		pm.SetSendSdkQuest("false");
		pm.SetCurrentPurchaseItem("null");
		pm.SetCurrentPurchaseState("None");
		if (WinMgr.GetInstance().IsMarketOpen() && pm.GetSdkStoreTab() != "null" && pm.GetSdkStoreTab() == pm.GetCurrentStoreTab())
		{
			WinMgr.GetInstance().marketWin.GetMarketItemsList((Main.MarketTabType)Enum.Parse(typeof(Main.MarketTabType),pm.GetCurrentStoreTab()));
			WinMgr.GetInstance().marketWin.Refresh();
		}
		else if (WinMgr.GetInstance().purchaseCrownWin.gameObject.activeSelf)
		{
			WinMgr.GetInstance().purchaseCrownWin.UpdateUI();
		}
		else if (WinMgr.GetInstance().IsBlackMarketOpen())
		{ 
			BlackMarketWinController.GetInstance().RefreshAllItems();
		}
		pm.SetSdkStoreTab("null");
	}


	public void UpdateEntitiesOfPlayer(PlayerID id, IList<EntityController> gos)
	{
		if (__Hitfix0_UpdateEntitiesOfPlayer != null)
		{
			__Hitfix0_UpdateEntitiesOfPlayer.Invoke(this, id, gos);
			return;
		}

		if (ShouldPersist(false))
		{
			// Should probably never happen
			for (int i = 0; i < gos.Count; i++)
			{
				if (gos[i].HasTag(TagEnum.defender))
				{
					throw new Exception("Tried to save gameObject that has a defender tag!");
				}
			}

			if (m_currentPlayState == GamePlayState.Attack_Multi_Player && m_currentBattleConfig.isAttackingRealPerson)
			{
				// Needed client side during a multiplayer battle, queue rather than immediately send to server
				for (int i = 0; i < gos.Count; i++)
				{
					QueueEntityUpdate(gos[i]);
				}
			}
			else
			{
				m_server.UpdateGameObjectsOfPlayer(id, gos, UpdateGameObjectsOfPlayerAccepted);
			}
		}
	}

	public void UpdateEntity(EntityController go)
	{
		if (__Hitfix0_UpdateEntity != null)
		{
			__Hitfix0_UpdateEntity.Invoke(this, go);
			return;
		}

		if (go == null)
		{
			return;
		}

		if (ShouldPersist(false))
		{
			if (go.pm.id.id <= 0)
			{
				DBG.Log("PM server id invalid, invalidId=" + go.pm.id.id + " goName=" + go.name + " goUniqueId=" + go.uniqueId + " ", DBG.LogSeverity.SEVERE);
			}

			// Should probably never happen
			if (go.HasTag(TagEnum.defender))
			{
				throw new Exception("Tried to save gameObject that has a defender tag!");
			}

			if (ShouldQueuePersist())
			{
				QueueEntityUpdate(go);
			}
			else
			{
				m_server.UpdateGameObject(go,UpdateGameObjectAccepted);
			}
		}
	}

	#region HUD Updates
	
	public void updateHud(PlayerModel playerModel)
	{
		if (__Hitfix0_updateHud != null)
		{
			__Hitfix0_updateHud.Invoke(this, playerModel);
			return;
		}

		WinMgr wm = WinMgr.GetInstance();

		string errorOverlay = string.Empty;
		if (wm.ShowAddButtons == false)
		{
			errorOverlay = string.Empty;
		}
		
		HudWinController hud = wm.hudWin;

		if(GlobalVars.isShipBuild)
		{
			hud.usernameLabel.text = string.Format("{0}{1}", playerModel.GetAllianceCrestIcon(), Util.TotallyUnEscape(playerModel.id.name));
		} else
		{
			hud.usernameLabel.text = string.Format("{0}", Util.TotallyUnEscape(playerModel.id.name));
		}

		Util.ClearStringBuilder(stringBuilder);

		string age = Age.GetAgeName(playerModel.GetAge());
		string nation = NationConfig.Get(playerModel.GetNation()).GetDisplayName();
		if (playerModel.GetNation() != TagEnum.DEFAULT)
		{
			stringBuilder.Append(nation);
			stringBuilder.Append(" - ");
		}
		stringBuilder.Append(age);
		hud.nationLabel.text = stringBuilder.ToString();

		int totalGems = playerModel.GetTotalStat(TagEnum.GEMS);
		int trophies = (int)psm.rating;

		int loggedInCount = GetInstance().pm.GetLifetimeQuestStat(TagEnum.trophy_count);
		if (trophies != loggedInCount)
		{
			QuestMgr.SetLifetimeStat(TagEnum.trophy_count, trophies);
		}

		int tempgo = GetInstance().pm.GetLifetimeQuestStat(TagEnum.tq_trophy_gain);
		int diff = trophies - tempgo;
		if (diff > 0)
		{
			QuestMgr.AddLifetimeStat(TagEnum.tq_trophy_gain, diff);
		}

		int currentXP = playerModel.GetXPTowardsNextLevel();

		Util.ClearStringBuilder(stringBuilder);
		stringBuilder.Append(citizenManager.GetNumCitizensAvailable());
		stringBuilder.Append("/");
		stringBuilder.Append(citizenManager.GetTotalCitizens());
		stringBuilder.Append(errorOverlay);
		hud.buildersAmount.text = stringBuilder.ToString();

		hud.xpAmount.text = currentXP.ToString();
		hud.xpProgressBar.value = ((float)currentXP / (float)playerModel.GetXPForNextLevel());

		hud.levelAmount.text = playerModel.GetLevel().ToString();

		Util.ClearStringBuilder(stringBuilder);
		stringBuilder.Append(NumericFormatter.ToDelimitedString(totalGems - gemModifier));
		stringBuilder.Append(errorOverlay);
		hud.curGemAmount.text = stringBuilder.ToString();

		Util.ClearStringBuilder(stringBuilder);
		stringBuilder.Append(NumericFormatter.ToDelimitedString(trophies));
		stringBuilder.Append("[trophy]");

		hud.curTrophiesAmount.text = stringBuilder.ToString();
		//league icon
		string leaguespritename = string.Empty;

		if (LeagueMgr.instance.IsInLeagueOld())
		{
			Util.ClearStringBuilder(stringBuilder);

			int leaguetype = GetInstance().pm.GetLeague().oldId;
			int leaguelevel = GetInstance().pm.GetLeague().oldDivision;
			stringBuilder.Append("League_");
			stringBuilder.Append(leaguetype.ToString());
			stringBuilder.Append("_");
			stringBuilder.Append(leaguelevel.ToString());

			leaguespritename = stringBuilder.ToString();
		}
		else
		{
			leaguespritename = "League_Empty";
		}

		if (m_lastLeagueSpriteName != leaguespritename)
		{
			m_lastLeagueSpriteName = leaguespritename;

			hud.leagueSprite.SetUISpriteNameUsingXmlId(leaguespritename, false);
			// Normally we would casll hud.leagueSprite.MakePixelPerfect(), but since a hacked sprite uses scale to increase size, an adjustment is needed.
			WinMgr.MakePixelPerfectTimesPercent(hud.leagueSprite, 1);
		}

		// Resources
		updateHudResourceValues(playerModel);

		if (!player.GetPlayerStatusModel().shieldHidden)
		{
			hud.SetShieldEndTime(player.GetPlayerStatusModel().shieldEndTime);
		}
		else
		{
			hud.SetShieldEndTime(0);
		}

		if (UpdateResourcesChange != null)
		{
			UpdateResourcesChange();
		}
	}

	// Redistribute resources when player redistribute resources
	public void RefreshRedistributeResources(TagEnum chargeTag, TagEnum statName)
	{
		if (__Hitfix0_RefreshRedistributeResources != null)
		{
			__Hitfix0_RefreshRedistributeResources.Invoke(this, chargeTag, statName);
			return;
		}

		int currentStat = GetInstance().pm.GetTotalStat(statName);
		int currentChargeStat = GetInstance().pm.GetTotalStat(chargeTag);

        if (currentStat >= GetInstance().pm.GetTotalMaxStat(statName) - currentChargeStat)
		{
            Util.RedistributeResources(statName, GetInstance().pm.GetTotalMaxStat(statName) - currentChargeStat);

            GetInstance().pm.SetM_stats(chargeTag, currentStat - GetInstance().pm.GetTotalMaxStat(statName) + currentChargeStat);
        }
        else
        {
            Util.RedistributeResources(statName, GetInstance().pm.GetTotalStat(statName));

            GetInstance().pm.SetM_stats(chargeTag, 0);
        }
	}
	
	/// <summary>
	/// Updates the amounts of resources
	/// </summary>
	/// <param name="playerModel">Player model.</param>
	private void updateHudResourceValues(PlayerModel playerModel)
	{
		if (__Hitfix0_updateHudResourceValues != null)
		{
			__Hitfix0_updateHudResourceValues.Invoke(this, playerModel);
			return;
		}

		HudWinController hud = WinMgr.GetInstance().hudWin;

		int gold = playerModel.GetTotalStat(TagEnum.GOLD);
		int maxGold = playerModel.GetTotalMaxStat(TagEnum.GOLD);
		int displayGold = Mathf.Min(gold, maxGold);

		int food = playerModel.GetTotalStat(TagEnum.FOOD);
		int maxFood = playerModel.GetTotalMaxStat(TagEnum.FOOD);
		int displayFood = Mathf.Min(food, maxFood);

		int oil = playerModel.GetTotalStat(TagEnum.OIL);

		int maxOil = playerModel.GetTotalMaxStat(TagEnum.OIL);
		int displayOil = Mathf.Min(oil, maxOil);

		int charged_gold = playerModel.GetTotalStat(TagEnum.charge_gold);
        
		hud.SetTargetGold(displayGold);
		hud.SetMaxGold(maxGold);

		if (charged_gold > 0)
		{
			hud.maxGoldAmount.text = miscMessagesMgr.GetWithLoc("hud_max") + " " + NumericFormatter.ToDelimitedString(maxGold - charged_gold);
		}
		else
		{
			hud.maxGoldAmount.text = miscMessagesMgr.GetWithLoc("hud_max") + " " + NumericFormatter.ToDelimitedString(maxGold);
		}

		int charged_food = playerModel.GetTotalStat(TagEnum.charge_food);
		hud.SetTargetFood(displayFood);
		hud.SetMaxFood(maxFood);
		if (charged_food > 0)
		{
			hud.maxFoodAmount.text = miscMessagesMgr.GetWithLoc("hud_max") + " " + NumericFormatter.ToDelimitedString(maxFood - charged_food);
		}
		else
		{
			hud.maxFoodAmount.text = miscMessagesMgr.GetWithLoc("hud_max") + " " + NumericFormatter.ToDelimitedString(maxFood);
		}
		
		int charged_oil = playerModel.GetTotalStat(TagEnum.charge_oil);
		hud.SetTargetOil(displayOil);
		hud.SetMaxOil(maxOil);

		if (charged_oil > 0)
		{
			hud.maxOilAmount.text = miscMessagesMgr.GetWithLoc("hud_max") + " " + NumericFormatter.ToDelimitedString(maxOil - charged_oil);
		}
		else
		{
			hud.maxOilAmount.text = miscMessagesMgr.GetWithLoc("hud_max") + " " + NumericFormatter.ToDelimitedString(maxOil);
		}

		if (WinMgr.GetInstance().IsTrainNavWinActive())
		{
			TrainNavWinController trainNav = WinMgr.GetInstance().trainNavWin;

			trainNav.SetTargetFood(displayFood);
			trainNav.SetMaxFood(maxFood);
			trainNav.SetTargetOil(displayOil);
			trainNav.SetMaxOil(maxOil);
			trainNav.UpdateResources();
		}


	}
	#endregion // HUD Updates
	
	/// <summary>
	///  Updates the path based on the entire map pathing grid
	/// </summary>
	private static void UpdatePathingGraphs()
	{
		if (__Hitfix0_UpdatePathingGraphs != null)
		{
			__Hitfix0_UpdatePathingGraphs.Invoke();
			return;
		}

		UpdatePathingGraphs(new Bounds(Vector3.zero, Vector3.one * 60));
	}

	/// <summary>
	/// Tell the system to rebuild its pathfinding grid
	/// </summary>
	public static void UpdatePathingGraphs(Bounds bounds)
	{
		if (__Hitfix1_UpdatePathingGraphs != null)
		{
			__Hitfix1_UpdatePathingGraphs.Invoke(bounds);
			return;
		}

		m_needsMeshRebuild = true;
	}

	#region Properties

	private bool dirty
	{
		get
		{
			if (__Hitfix0_get_dirty != null)
			{
				return __Hitfix0_get_dirty.Invoke(this);
			}
			return m_dirty;
		}
		set
		{
			if (__Hitfix0_set_dirty != null)
			{
				__Hitfix0_set_dirty.Invoke(this, value);
				return;
			}
			m_dirty = value;
		}
	}

	public GameInputArbitrator GameInput
	{
		get
		{
			if (__Hitfix0_get_GameInput != null)
			{
				return __Hitfix0_get_GameInput.Invoke(this);
			}
			return m_inputArbitrator;
		}
		private set
		{
			if (__Hitfix0_set_GameInput != null)
			{
				__Hitfix0_set_GameInput.Invoke(this, value);
				return;
			}
		}
	}

	public bool GodMode
	{
		get
		{
			if (__Hitfix0_get_GodMode != null)
			{
				return __Hitfix0_get_GodMode.Invoke(this);
			}
			return godMode;
		}
	}

	public bool InCombatTest
	{
		get
		{
			if (__Hitfix0_get_InCombatTest != null)
			{
				return __Hitfix0_get_InCombatTest.Invoke(this);
			}
			return m_inCombatTest;
		}
		set
		{
			if (__Hitfix0_set_InCombatTest != null)
			{
				__Hitfix0_set_InCombatTest.Invoke(this, value);
				return;
			}
			m_inCombatTest = value;
		}
	}

	public GameInputArbitrator inputHandler
	{
		get
		{
			if (__Hitfix0_get_inputHandler != null)
			{
				return __Hitfix0_get_inputHandler.Invoke(this);
			}
			return m_inputArbitrator;
		}
	}

	public bool LAN
	{
		get
		{
			if (__Hitfix0_get_LAN != null)
			{
				return __Hitfix0_get_LAN.Invoke(this);
			}
			if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
				return false;
			return true;
		}
	}

	public static string MAIN_THREAD_NAME
	{
		get
		{
			if (__Hitfix0_get_MAIN_THREAD_NAME != null)
			{
				return __Hitfix0_get_MAIN_THREAD_NAME.Invoke();
			}
			return s_mainThreadName;
		}
		private set
		{
			if (__Hitfix0_set_MAIN_THREAD_NAME != null)
			{
				__Hitfix0_set_MAIN_THREAD_NAME.Invoke(value);
				return;
			}
			s_mainThreadName = value;
		}
	}

	public bool OTA
	{
		get
		{
			if (__Hitfix0_get_OTA != null)
			{
				return __Hitfix0_get_OTA.Invoke(this);
			}
			if (Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork)
				return false;
			return true;
		}
	}

	public string pid
	{
		get
		{
			if (__Hitfix0_get_pid != null)
			{
				return __Hitfix0_get_pid.Invoke(this);
			}
			return userId.ToString();
		}
	}

	public UITexture splashTexture
	{
		get
		{
			if (__Hitfix0_get_splashTexture != null)
			{
				return __Hitfix0_get_splashTexture.Invoke(this);
			}
			if (m_splashSprite == null) InitSplashSprite();
			return m_splashTexture;
		}
	}

	public TweenAlpha splashTween
	{
		get
		{
			if (__Hitfix0_get_splashTween != null)
			{
				return __Hitfix0_get_splashTween.Invoke(this);
			}
			if (m_splashSprite == null) InitSplashSprite();
			return m_splashTween;
		}
	}

	public GamePlayState State
	{
		get
		{
			if (__Hitfix0_get_State != null)
			{
				return __Hitfix0_get_State.Invoke(this);
			}
			return m_currentPlayState;
		}
	}
	#endregion Properties

	#region READ LOADED DATA
	public void CopyAssetToSD()
	{
		if (__Hitfix0_CopyAssetToSD != null)
		{
			__Hitfix0_CopyAssetToSD.Invoke(this);
			return;
		}

		Util.unZipFile(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH + ScalabilityMgr.GetAssetQuality().ToString()
			+ System.IO.Path.DirectorySeparatorChar + Thread.CurrentThread.Name + ".zip",
			AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH + ScalabilityMgr.GetAssetQuality().ToString()
				+ System.IO.Path.DirectorySeparatorChar
			+ Thread.CurrentThread.Name, GlobalVars.StarterAssetBundlesFileRealName);
		File.Delete(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH + ScalabilityMgr.GetAssetQuality().ToString()
				+ System.IO.Path.DirectorySeparatorChar + Thread.CurrentThread.Name + ".zip");
		lock (this)
		{
			unzipOver++;
		}
	}

	// 获取当年登录账号
	public string ReadCurrentAccount()
	{
		if (__Hitfix0_ReadCurrentAccount != null)
		{
			return __Hitfix0_ReadCurrentAccount.Invoke(this);
		}

		Dictionary<string,object> data = new Dictionary<string,object>();
		string email = string.Empty;
		string path = Application.persistentDataPath + "/PalyerAccount/account.txt";
		if (File.Exists(path))
		{
			string json = File.ReadAllText(path);
			data = JsonReader.Deserialize(json) as Dictionary<string,object>;
			if (data != null && data.ContainsKey(MAIL_CURRENT))
			{
				email = EncodingUTF8.Decode(data[MAIL_CURRENT].ToString());
			}
		}
		return email;
	}
    #endregion READ LOADED DATA
    #region AutoGenerated
    static void __Hotfix_DebugCacheCleanup() {
    if (__Hitfix0_DebugCacheCleanup != null) {
    __Hitfix0_DebugCacheCleanup.Invoke();
    return;
    }
    UnityEngine.Resources.UnloadUnusedAssets();
    }


    static void __Hotfix_DelayFindGameobject() {
    if (__Hitfix0_DelayFindGameobject != null) {
    __Hitfix0_DelayFindGameobject.Invoke();
    return;
    }
    }


    void __Hotfix_DelayDownLoad() {
    if (__Hitfix0_DelayDownLoad != null) {
    __Hitfix0_DelayDownLoad.Invoke(this);
    return;
    }
    initCoroutines.StartCoroutine(StartDownLoadUnVerfityAssetbundle());
    }


    static void __Hotfix_ExitApp() {
    if (__Hitfix0_ExitApp != null) {
    __Hitfix0_ExitApp.Invoke();
    return;
    }
    Application.Quit();
    }


    static void __Hotfix_FinishLogInCallback(System.Collections.Generic.Dictionary<string, object> data) {
    if (__Hitfix0_FinishLogInCallback != null) {
    __Hitfix0_FinishLogInCallback.Invoke(data);
    return;
    }
    }


    static void __Hotfix_GetAssetsError() {
    if (__Hitfix0_GetAssetsError != null) {
    __Hitfix0_GetAssetsError.Invoke();
    return;
    }
    }


    static void __Hotfix_GetAssetsFinish() {
    if (__Hitfix0_GetAssetsFinish != null) {
    __Hitfix0_GetAssetsFinish.Invoke();
    return;
    }
    }


    static void __Hotfix_GetDataError() {
    if (__Hitfix0_GetDataError != null) {
    __Hitfix0_GetDataError.Invoke();
    return;
    }
    }


    static void __Hotfix_GetDataOnce() {
    if (__Hitfix0_GetDataOnce != null) {
    __Hitfix0_GetDataOnce.Invoke();
    return;
    }
    }


    static void __Hotfix_GetGameObjectByName(UnityEngine.GameObject x) {
    if (__Hitfix0_GetGameObjectByName != null) {
    __Hitfix0_GetGameObjectByName.Invoke(x);
    return;
    }
    UnityEngine.Object.Destroy((UnityEngine.Object)x);
    }


    static void __Hotfix_GetLocalMapEditData() {
    if (__Hitfix0_GetLocalMapEditData != null) {
    __Hitfix0_GetLocalMapEditData.Invoke();
    return;
    }
    System.Collections.Generic.Dictionary<string, object> dictionary = JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(IOUtil.ReadTextFile(IOUtil.GetLocalFilePath(GlobalVars.MAP_EDIT_KEY, GlobalVars.MAP_EDIT_KEY)));
    MapEditorData mapEditorData = new MapEditorData();
    mapEditorData.entityPositions = JsonReader.CoerceType<System.Collections.Generic.List<EntityPosition>>(dictionary["entityPositions"]);
    mapEditorData.entitiesToBePlaced = JsonReader.CoerceType<System.Collections.Generic.List<int>>(dictionary["entitiesToBePlaced"]);
    if (dictionary.ContainsKey("layoutIndex")) {
    mapEditorData.layoutIndex = JsonReader.CoerceType<int>(dictionary["layoutIndex"]);
    }
    if (dictionary.ContainsKey("isWorldWar")) {
    mapEditorData.isWorldWar = JsonReader.CoerceType<bool>(dictionary["isWorldWar"]);
    }
    ((Component)WinMgr.GetInstance().mapEditorWin).GetComponent<MapEditorWinController>().StartMapEditorMode(mapEditorData.isWorldWar, false);
    ((Component)WinMgr.GetInstance().mapEditorWin).GetComponent<MapEditorWinController>().ResumeMapEditing(mapEditorData);
    IOUtil.WriteIntValueToLocalProfile(GlobalVars.MAP_EDIT_KEY, 0);
    }


    static void __Hotfix_GetLocalMapEditDataError() {
    if (__Hitfix0_GetLocalMapEditDataError != null) {
    __Hitfix0_GetLocalMapEditDataError.Invoke();
    return;
    }
    IOUtil.WriteIntValueToLocalProfile(GlobalVars.MAP_EDIT_KEY, 0);
    }


    static void __Hotfix_GetLocalTutorialData() {
    if (__Hitfix0_GetLocalTutorialData != null) {
    __Hitfix0_GetLocalTutorialData.Invoke();
    return;
    }
    }


    static void __Hotfix_GetLocalTutorialDataProgress() {
    if (__Hitfix0_GetLocalTutorialDataProgress != null) {
    __Hitfix0_GetLocalTutorialDataProgress.Invoke();
    return;
    }
    }


    static void __Hotfix_GetNoticeData() {
    if (__Hitfix0_GetNoticeData != null) {
    __Hitfix0_GetNoticeData.Invoke();
    return;
    }
    }


    static void __Hotfix_GetNoticeDataError() {
    if (__Hitfix0_GetNoticeDataError != null) {
    __Hitfix0_GetNoticeDataError.Invoke();
    return;
    }
    }


    static void __Hotfix_GetNoticeDataProgress() {
    if (__Hitfix0_GetNoticeDataProgress != null) {
    __Hitfix0_GetNoticeDataProgress.Invoke();
    return;
    }
    }


    static void __Hotfix_GetNoticeDataSuccessCB() {
    if (__Hitfix0_GetNoticeDataSuccessCB != null) {
    __Hitfix0_GetNoticeDataSuccessCB.Invoke();
    return;
    }
    SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
    }


    static void __Hotfix_GetRankingDataSuccessCB(System.Collections.Generic.Dictionary<string, object> rankingData) {
    if (__Hitfix0_GetRankingDataSuccessCB != null) {
    __Hitfix0_GetRankingDataSuccessCB.Invoke(rankingData);
    return;
    }
    if (rankingData != null) {
    GameConfig.PopulateLeagueRatings(gameConfig, rankingData);
    }
    }


    static void __Hotfix_GetServerDataError() {
    if (__Hitfix0_GetServerDataError != null) {
    __Hitfix0_GetServerDataError.Invoke();
    return;
    }
    }


    static void __Hotfix_GetServerDataFinish() {
    if (__Hitfix0_GetServerDataFinish != null) {
    __Hitfix0_GetServerDataFinish.Invoke();
    return;
    }
    }


    static void __Hotfix_GetServerDataProgress() {
    if (__Hitfix0_GetServerDataProgress != null) {
    __Hitfix0_GetServerDataProgress.Invoke();
    return;
    }
    }


    static void __Hotfix_GetServerDataValueError(bool go) {
    if (__Hitfix0_GetServerDataValueError != null) {
    __Hitfix0_GetServerDataValueError.Invoke(go);
    return;
    }
    }


    static void __Hotfix_InitAssetsValue() {
    if (__Hitfix0_InitAssetsValue != null) {
    __Hitfix0_InitAssetsValue.Invoke();
    return;
    }
    GlobalVars.isLoadingFromFile = false;
    }


    static void __Hotfix_InitParam() {
    if (__Hitfix0_InitParam != null) {
    __Hitfix0_InitParam.Invoke();
    return;
    }
    GlobalVars.isLoadingFromFile = false;
    }


    static void __Hotfix_InitPlayerModels(PlayerModel p) {
    if (__Hitfix0_InitPlayerModels != null) {
    __Hitfix0_InitPlayerModels.Invoke(p);
    return;
    }
    }


    static void __Hotfix_LoadLoginScene() {
    if (__Hitfix0_LoadLoginScene != null) {
    __Hitfix0_LoadLoginScene.Invoke();
    return;
    }
    }


    void __Hotfix_LoadMainGame(string str, bool hasConnection) {
    if (__Hitfix0_LoadMainGame != null) {
    __Hitfix0_LoadMainGame.Invoke(this, str, hasConnection);
    return;
    }
    if (!hasConnection) {
    object[] objArray = new object[] { miscMessagesMgr.GetWithLoc("error_connection_body"), "\n", miscMessagesMgr.GetWithLoc("settings_win_player_id"), userId };
    WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_connection_title"), string.Concat(objArray), new System.Action(SoftReset), miscMessagesMgr.GetWithLoc("action_try_again"), null);
    }
    }


    void __Hotfix_LogInRankingContinue() {
    if (__Hitfix0_LogInRankingContinue != null) {
    __Hitfix0_LogInRankingContinue.Invoke(this);
    return;
    }
    pm.InitStartTime();
    QuestMgr.instance.Start();
    campaignMgr.ResetCampaigns();
    SavePlayerModel();
    }


    static void __Hotfix_LoginWithGoogle() {
    if (__Hitfix0_LoginWithGoogle != null) {
    __Hitfix0_LoginWithGoogle.Invoke();
    return;
    }
    }


    void __Hotfix_LogOffCallback() {
    if (__Hitfix0_LogOffCallback != null) {
    __Hitfix0_LogOffCallback.Invoke(this);
    return;
    }
    bool persistenceEnabledThisStep = RailsMgr.Instance.persistenceEnabledThisStep;
    RailsMgr.Instance.persistenceEnabledThisStep = true;
    SaveWorld();
    RailsMgr.Instance.persistenceEnabledThisStep = persistenceEnabledThisStep;
    isInLoginKeep = false;
    }


    static void __Hotfix_MaintenanceConfirm() {
    if (__Hitfix0_MaintenanceConfirm != null) {
    __Hitfix0_MaintenanceConfirm.Invoke();
    return;
    }
    WinMgr.GetInstance().confirmWin.CloseAll();
    }


    static void __Hotfix_MoveClickHandler() {
    if (__Hitfix0_MoveClickHandler != null) {
    __Hitfix0_MoveClickHandler.Invoke();
    return;
    }
    }


    static void __Hotfix_OnApplicationResumeBattleError() {
    if (__Hitfix0_OnApplicationResumeBattleError != null) {
    __Hitfix0_OnApplicationResumeBattleError.Invoke();
    return;
    }
    }


    static void __Hotfix_OnApplicationResumeConnectionError() {
    if (__Hitfix0_OnApplicationResumeConnectionError != null) {
    __Hitfix0_OnApplicationResumeConnectionError.Invoke();
    return;
    }
    }


    static void __Hotfix_OnApplicationResumeFinish() {
    if (__Hitfix0_OnApplicationResumeFinish != null) {
    __Hitfix0_OnApplicationResumeFinish.Invoke();
    return;
    }
    }


    static void __Hotfix_OnApplicationResumeValueError() {
    if (__Hitfix0_OnApplicationResumeValueError != null) {
    __Hitfix0_OnApplicationResumeValueError.Invoke();
    return;
    }
    }


    static void __Hotfix_OnDropCompleted() {
    if (__Hitfix0_OnDropCompleted != null) {
    __Hitfix0_OnDropCompleted.Invoke();
    return;
    }
    }


    static void __Hotfix_OnInitComplete() {
    if (__Hitfix0_OnInitComplete != null) {
    __Hitfix0_OnInitComplete.Invoke();
    return;
    }
    }


    void __Hotfix_OnRankingFinish() {
    if (__Hitfix0_OnRankingFinish != null) {
    __Hitfix0_OnRankingFinish.Invoke(this);
    return;
    }
    bool openWindows = GlobalVars.openWindows;
    GlobalVars.openWindows = false;
    Multiplayer.instance.ManuallyCheckBattle(new System.Action<Hashtable>(Multiplayer.instance.HandleIncomingBattleInvitations));
    if (openWindows) {
    WinMgr.GetInstance().ShowHudWin();
    GlobalVars.openWindows = true;
    }
    }


    static void __Hotfix_PopulateLeagueRatingsError() {
    if (__Hitfix0_PopulateLeagueRatingsError != null) {
    __Hitfix0_PopulateLeagueRatingsError.Invoke();
    return;
    }
    }


    static void __Hotfix_QueuedPersistenceFinished() {
    if (__Hitfix0_QueuedPersistenceFinished != null) {
    __Hitfix0_QueuedPersistenceFinished.Invoke();
    return;
    }
    }


    static void __Hotfix_QueuedPersistenceModelSentAccepted() {
    if (__Hitfix0_QueuedPersistenceModelSentAccepted != null) {
    __Hitfix0_QueuedPersistenceModelSentAccepted.Invoke();
    return;
    }
    }


    void __Hotfix_SoftReset() {
    if (__Hitfix0_SoftReset != null) {
    __Hitfix0_SoftReset.Invoke(this);
    return;
    }
    GlobalVars.isInSoftReset = false;
    isMaintenanceViewDisplayed = false;
    SoftReset();
    }
    #endregion

}
