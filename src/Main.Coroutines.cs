/*
 * Unity coroutines on Main that run startup in stages and then keep background loops going.
 * Startup coroutines poll shared flags once a frame: prefab and system setup wait for configs,
 * assets and localization, simulation waits for world population and purchasing, and chat waits
 * for login and a clan id. Flags such as stuffNeedsHomeReady and initAutoLoginDetectComplete are
 * set by one coroutine and polled by another, so their order matters. The endless loops flush
 * persistence batches, tick chat, watch server lag to raise network error popups, and drain
 * analytics queues.
 */
using BgAnalysis;
using Cyletix.Chat;
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

public partial class Main : MonoBehaviour
{
	public IEnumerator DoInitWinControllerPrefabs()
	{
		// Both flags are set before the wait, so other code sees the not-ready, in-progress state
		// for the whole wait.
		controllerPrefabsReady = false;
		m_initWinControllerPrefabsRunning = true;
		while (!initConfigsComplete || !initAssetsComplete || !initLocComplete)
		{
			yield return 0;
		}
		WinMgr.GetInstance().addCitizenButton = WinMgr.GetInstance().hudWin.addCitizensButton;
		WinMgr.GetInstance().addGemButton = WinMgr.GetInstance().hudWin.addCrownsButton;
		DebugTextDisplay.staticDebugLabel = WinMgr.GetInstance().hudWin.debugTextLabel;
		WinMgr.GetInstance().hudWin.gameObject.SetActive(true);
		controllerPrefabsReady = true;
		m_initWinControllerPrefabsRunning = false;
		yield return 0;
	}

	public IEnumerator DoInitPurchasing()
	{
		m_purchaseMgr = new PurchaseMgr();
		// Setup reports back through the two callbacks, and this coroutine does not wait for
		// either. DoInitSimulation polls initPurchasingComplete instead.
		m_purchaseMgr.Init(OnPurchasingInitSuccess, OnPurchasingInitFailure);
		yield return 0;
	}

	public IEnumerator DoInitSimulation()
	{
		while (!GlobalVars.isWorldFinishedPopulating)
		{
			yield return 0;
		}
		while (!initPurchasingComplete)
		{
			yield return 0;
		}
		// If none of these holds, the coroutine ends without setting initSimulationComplete.
		// StartOtherStuffAfterLogin needs that flag before chat can start.
		if (hasBeenDebugInterrupted || initAutoLoginDetectComplete || devLoginMode)
		{
			Application.targetFrameRate = GlobalVars.ApplicationTargetFramerate;
			ResetScreenTimeout();
			initSimulationComplete = true;
			GlobalVars.lastInputTime = GetLocalTime();
			if (WinMgr.GetInstance().HasMarketWinBeenOpened())
			{
				WinMgr.GetInstance().marketWin.gameObject.SetActive(false);
			}
			// This closes the load steps that DoDevStartingMapLogin opens with PassStep(1).
			Analytics.GetEvent<LoadStepEvent>(null).PassStep(5);
			Analytics.GetEvent<LoadStepEvent>(null).FinishLoading();
			Analytics.Platform.LoadAnalyticsEventsFromDisk();
		}
	}

	public IEnumerator DoDevStartingMapLogin()
	{
		// Leaving here skips setting initAutoLoginDetectComplete, so DoInitSimulation then goes on
		// through hasBeenDebugInterrupted alone.
		if (hasBeenDebugInterrupted)
		{
			yield break;
		}
		Analytics.GetEvent<LoadStepEvent>(null).PassStep(1);
		if (loadDevStartingMap)
		{
			WinMgr.GetInstance().StartLoadingBarStep("login", 1f);
			// A status of 200 is fed straight to the login callback, so no server login is made.
			// The dev map loads only after DoInitOtherGameSystems has set stuffNeedsHomeReady,
			// checked every quarter second.
			SingleLoginCallback(200, null);
			while (!stuffNeedsHomeReady)
			{
				yield return new WaitForSeconds(0.25f);
			}
			LoadEntireGameStateByFile("devStartingMap");
			player.SetPlayerStatusModel(new PlayerStatusModel());
			devLoginMode = true;
		}
		else
		{
			SingleLogin();
		}
		// Set in both branches. In the else branch it follows the SingleLogin call at once,
		// without waiting for the login result.
		initAutoLoginDetectComplete = true;
	}

	public IEnumerator DoInitOtherGameSystems()
	{
		m_initOtherGameSystemsRunning = true;
		while (!initConfigsComplete || !initAssetsComplete || !initLocComplete)
		{
			yield return 0;
		}
		// Disposing in finally ends the profile scope even if creating the systems throws.
		PrintProfileScope printProfileScope = new PrintProfileScope("InitOtherSystems");
		try
		{
			CreateOtherGameSystems();
			SharedInitOtherGameSystems();
			// When a soft-reset init is running at this point, this path leaves
			// stuffNeedsHomeReady untouched.
			if (!m_initOtherGameSystemsOnSoftResetRunnning)
			{
				stuffNeedsHomeReady = true;
			}
		}
		finally
		{
			((IDisposable)printProfileScope)?.Dispose();
		}
		m_initOtherGameSystemsRunning = false;
	}

	public IEnumerator DoInitOtherGameSystemsOnSoftReset()
	{
		m_initOtherGameSystemsOnSoftResetRunnning = true;
		// Also waiting on m_initOtherGameSystemsRunning keeps SharedInitOtherGameSystems from
		// running while the full init is still in progress.
		while (!initConfigsComplete || !initAssetsComplete || !initLocComplete || m_initOtherGameSystemsRunning)
		{
			yield return 0;
		}
		PrintProfileScope printProfileScope = new PrintProfileScope("InitOtherGameSystemsOnSoftReset");
		try
		{
			SharedInitOtherGameSystems();
		}
		finally
		{
			((IDisposable)printProfileScope)?.Dispose();
		}
	}

	public IEnumerator StartOtherStuffAfterLogin()
	{
		// num counts only the checks where pm is missing or the clan id is -1. On the sixth such
		// check, num becomes 6 and the loop gives up. If a clan id exists but the login or home
		// conditions are unmet, the loop keeps retrying every second with no limit.
		int num = 0;
		while (!initChatComplete)
		{
			if (pm != null && pm.GetClanId2() != -1)
			{
				if (IsLoggedIn() && initSimulationComplete && !m_isRestarting && IsAtPeacefulHome() && GlobalVars.isWorldFinishedPopulating)
				{
					PrintProfileScope printProfileScope = new PrintProfileScope("InitChat");
					try
					{
						pm.StartChatUpdates();
						initChatComplete = true;
					}
					finally
					{
						((IDisposable)printProfileScope)?.Dispose();
					}
					break;
				}
			}
			else
			{
				num++;
				if (num > 5)
				{
					break;
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public IEnumerator ChatUpdateLoop()
	{
		while (true)
		{
			CTChat.Update();
			yield return new WaitForSeconds(0.25f);
		}
	}

	public IEnumerator PersistenceAndPlayerAPIUpdate()
	{
		while (true)
		{
			if (m_isPlayerLoaded && stuffNeedsHomeReady)
			{
				FlushPersistenceQueues();
			}
			// The batch is flushed on every pass, even before the player is loaded.
			m_server.FlushBatch(ServerNXMREST.BatchType.NONE);
			// The wait is 3 s unless the last response took longer. A response of 7500 ms gives a
			// 7.5 s wait, and one of 90000 ms is capped at 60 s.
			float seconds = 3f;
			float currTimeBehind = GetServer().GetLastResponseTimeMilliseconds() / 1000f;
			if (currTimeBehind > seconds)
			{
				seconds = Mathf.Min(currTimeBehind, 60f);
			}
			yield return new WaitForSeconds(seconds);
		}
	}

	public IEnumerator PersistenceAndPlayerAPIUpdateOnFixedSchedule()
	{
		while (true)
		{
			// Checked on every physics step, but a flush happens only when nothing is queued and
			// the batch holds something.
			if (GetServer().GetQueueSize() == 0 && GetServer().GetBatchSize() > 0)
			{
				if (m_isPlayerLoaded && stuffNeedsHomeReady)
				{
					FlushPersistenceQueues();
				}
				GetServer().FlushBatch(ServerNXMREST.BatchType.NONE);
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public IEnumerator MonitorNetworkStatus()
	{
		while (true)
		{
			if (m_inAssetBundleDownloadingBufferTime)
			{
				// The 5 subtracted here matches the 5-second wait at the end of each pass.
				m_assetBundleDownloadingBufferTimeLeft -= 5f;
				if (m_assetBundleDownloadingBufferTimeLeft <= 0f)
				{
					m_inAssetBundleDownloadingBufferTime = false;
				}
			}
			// Setting hasShownNetworkErrorPopup below stops this check, so a popup is shown at
			// most once while that flag stays set.
			if (IsLoggedIn() && !GlobalVars.isWaitingForAttackToComplete && !GlobalVars.hasShownNetworkErrorPopup && !GlobalVars.isPossiblyIdle && !GlobalVars.isPossiblyAFK)
			{
				float timeBehind = GetServer().GetCPUTimeBehind();
				if (timeBehind < GlobalVars.TIME_BEHIND_FOR_NOTICE)
				{
					GlobalVars.IsMessageInQueue = false;
					WinMgr.GetInstance().HideWifiAnimation();
				}
				else
				{
					if (ServerTransportBestHTTP.dataNotSend != null)
					{
						Debug.Log("-----queue not send-----:" + ServerTransportBestHTTP.dataNotSend.URL);
						DBG.Log("-----queue not send-----:" + ServerTransportBestHTTP.dataNotSend.URL, DBG.LogSeverity.WARN);
					}
					GlobalVars.IsMessageInQueue = true;
					WinMgr.GetInstance().ShowWifiAnimation();
				}
				// The median latency is in ms, so the allowance is in seconds. With a coefficient
				// of 2 and a median of 300 ms, the allowance is 0.6 s. With a battle error of 5
				// and an error limit of 20, the battle threshold is min(5.6, 20) = 5.6 s.
				double latencyAllowance = GlobalVars.AVG_LATENCY_COEFFICIENT * GetServer().GetMedianLatency() / 1000d;
				double battleErrorTime = Math.Min(latencyAllowance + GlobalVars.TIME_BEHIND_FOR_BATTLE_ERROR, (double)GlobalVars.TIME_BEHIND_FOR_ERROR);
				if (Main.GetInstance().battleMgr.IsBattleRaging() && timeBehind > battleErrorTime)
				{
					Util.ShowNetworkErrorPopup(GetServer().GetErrorType(), GetServer().GetErrorLog());
					GlobalVars.hasShownNetworkErrorPopup = true;
				}
				else if (timeBehind > GlobalVars.TIME_BEHIND_FOR_ERROR || GetServer().GetSyncDelta() > GlobalVars.TIME_BEHIND_FOR_ERROR)
				{
					Util.ShowNetworkErrorPopup(GetServer().GetErrorType(), GetServer().GetErrorLog());
					GlobalVars.hasShownNetworkErrorPopup = true;
				}
			}
			yield return new WaitForSeconds(5f);
		}
	}

	public IEnumerator DoStartBetaUpdateCheck(Action onComplete)
	{
		DBG.Log("Android Beta Check Starting");
		// No check is made here: the callback runs at once.
		onComplete();
		yield return 0;
	}

	public IEnumerator StartDownLoadUnVerfityAssetbundle()
	{
		// After yielding a frame, the download runs on a background thread so it does not block
		// the main thread. Because it is a background thread, it does not keep the process alive
		// on exit.
		AssetBundleDownloader.tipTotalDownloadSize = false;
		yield return null;
		Thread thread = new Thread(new ThreadStart(DownLoadUnVerfityAssetbundle)) { IsBackground = true };
		thread.Name = "DownLoadAssetbundle";
		thread.Start();
	}

	public IEnumerator RepeatNetworkUsageLogger()
	{
		while (true)
		{
			BackgroundAnalysis.ProcessUpdatePlayerResourcesQueue();
			yield return new WaitForSeconds(5f);
		}
	}

	public IEnumerator clearSplunkBatchData()
	{
		while (true)
		{
			DBG.ProcessSplunkBatch(false);
			yield return new WaitForSeconds(3f);
		}
	}

	private IEnumerator DoFirstLoginSendData()
	{
		while (!GlobalVars.isWorldFinishedPopulating)
		{
			yield return null;
		}
		string cashString = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS).ToString();
		string goldString = Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD).ToString();
		string foodString = Main.GetInstance().pm.GetTotalStat(TagEnum.FOOD).ToString();
		string oilString = Main.GetInstance().pm.GetTotalStat(TagEnum.OIL).ToString();
		string xpString = Main.GetInstance().pm.GetTotalStat(TagEnum.XP).ToString();
		string levelString = Main.GetInstance().pm.GetLevel().ToString();
		string ageString = Main.GetInstance().pm.GetAge().ToString();
		// An empty or null player name is sent as "default".
		string kingdomName = (string.IsNullOrEmpty(Main.GetInstance().player.id.name) ? "default" : Main.GetInstance().player.id.name);
		string alignmentString = Main.GetInstance().pm.GetNation().ToString();
		BgAnalysis.BackgroundAnalysis.FirstLoginSendData(cashString, goldString, foodString, oilString, xpString, levelString, ageString, kingdomName, alignmentString);
	}

	public IEnumerator DoResetScreenTimeout()
	{
		yield return new WaitForSeconds(30f);
		// The value -2 is Unity's SleepTimeout.SystemSetting, so after 30 s the device's own sleep
		// setting applies again.
		Screen.sleepTimeout = -2;
	}

	public IEnumerator DelayedInvoke(float time, Action OnComplete)
	{
		// OnComplete runs once, after the given number of scaled seconds.
		yield return new WaitForSeconds(time);
		OnComplete();
	}
}
