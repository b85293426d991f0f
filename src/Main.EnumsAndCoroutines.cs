using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Collections;

public partial class Main : MonoBehaviour {

	public enum GamePlayState{
		Home,
		Attack_Multi_Player,
		Attack_Single_Player,
		Home_Defense,
		Visit,
		Replay,
		Init,
		Home_WarPreview
	};

	public enum PostCustom{
		None,
		MarketStore,
		BlackMarket,
		ActivityMarket
	}

	public enum MarketTabType {
		None,
		treasure,
		economy,
		defenses,
		army,
		treaty,
		resource_package,
		wonders,
	}
	
	public enum AssetSource {
		Config,
		Latest,
		Skip,
		Uknown
	}

	private IEnumerator initWinMgr()
	{
		this.initWinMgrComplete = false;
		m_initWinMgrRunning = true;

		// Wait a frame at a time until configs, controller prefabs, assets and localization have
		// all finished, because WinMgr.Init depends on every one of them.
		while(
			!this.initConfigsComplete 
			|| !this.controllerPrefabsReady 
			|| !this.initAssetsComplete 
			|| !this.initLocComplete)
			yield return 0;

		WinMgr.GetInstance().Init();
		this.initWinMgrComplete = true;
		m_initWinMgrRunning = false;	
	}

	private IEnumerator ShowSpellName(EntityController gen, TagEnum spell)
	{
		if (gen != null) {
			UILabel spellLabel = gen.display.generalLevel.transform.FindChild("SpellName").GetComponent<UILabel>();
			spellLabel.text = SpellConfig.Get(spell).GetDisplayName() + "!";
			yield return new WaitForSeconds(2f);
			spellLabel.text = string.Empty;
		}
	}

	private IEnumerator MemoryUsageTrackingTick()
	{
		// The loop ends once sparse memory mode is set, so this check can switch the mode on only
		// once per session.
		while (!GlobalVars.SparseMemoryMode) {
			int threshold = 0;
			if (ScalabilityMgr.GetAssetQuality() == AssetQuality.SD) {
				threshold = GlobalVars.SparseMemoryThreshold_Android_SD;
			} else {
				threshold = GlobalVars.SparseMemoryThreshold_Android_HD;
			}
			// A threshold of zero or less turns the memory check off for that asset quality.
			if (threshold > 0) {
				// Allocated bytes are turned into whole megabytes, for example 314572800 / 1048576
				// = 300, so they can be compared with the per-quality threshold.
				uint allocatedMegabytes = Profiler.GetTotalAllocatedMemory() / 1048576u;
				if (allocatedMegabytes > threshold) {
					DBG.Log("Entering sparse memory mode", DBG.LogSeverity.WARN);
					Analytics.GetEvent<ErrorEvent>(null).Error("sparse_memory_mode", "MemoryUsageTrackingTick", allocatedMegabytes.ToString());
					EnterSparseMemoryMode();
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private IEnumerator UpdateLoop()
	{
		while (true) {
			DBG.Update();
			if (m_world != null) {
				m_world.Update();
			}
			// The HUD updates only after the window manager, configs and world population are all
			// ready and a pm instance exists.
			if (initWinMgrComplete && Main.GetInstance().pm != null && initConfigsComplete && GlobalVars.isWorldFinishedPopulating) {
				updateHud(Main.GetInstance().pm);
			}
			yield return 0;
		}
	}

#if KEPT_OUT
	private IEnumerator PauseCameraDampening(float seconds)
	{
		// A second call while a pause is already running does nothing, so overlapping calls never
		// re-enable damping early.
		if (IsSimulationRunning() && !m_isCameraPaused) {
			m_isCameraPaused = true;
			m_inputArbitrator.DisableCameraDampening();
			yield return new WaitForSeconds(seconds);
			m_inputArbitrator.EnableCameraDampening();
			m_isCameraPaused = false;
		}
	}
#endif

	private IEnumerator repeatInit()
	{
		StartCoroutine(trueRepeatInit());
		yield return null;
	}

	private IEnumerator ShowWorldWarIntro()
	{
		yield return new WaitForSeconds(10f);
		// Wait until the world has finished populating before running the timed intro
		// sequence.
		while (!GlobalVars.isWorldFinishedPopulating)
			yield return 0;
		yield return new WaitForSeconds(8f);
		WinMgr.GetInstance().ShowWorldWar(false);
		yield return new WaitForSeconds(4f);
		WinMgr.GetInstance().HideWorldWar();
		yield return new WaitForSeconds(2f);
		// Runs after the intro window is hidden so the assets it freed can be unloaded.
		Resources.UnloadUnusedAssets();
	}

	private IEnumerator HandleAssetsDepressAndUpdate() {
		yield return 1;
        using (PrintProfileScope handleAssetsDepressAndUpdateScope = new PrintProfileScope("HandleAssetsDepressAndUpdate")) {
			string streamingAssetsPath = Application.streamingAssetsPath  + Path.DirectorySeparatorChar;

			GlobalVars.depressUserGlobal = GlobalVars.DepressUser;
			Dictionary<string, AssetBundleModel> configBundles = new Dictionary<string, AssetBundleModel>();
			using (PrintProfileScope loadXmlScope = new PrintProfileScope("LoadXml")) {
				BXmlDocument loadDoc = new BXmlDocument();

				MemoryStream ms = new MemoryStream(Resources.Load<TextAsset>("AssetBundlesDownload").bytes);
				loadDoc.Load(ms);
				BXmlNode root = loadDoc.Root;
				// If the root is invalid, configBundles stays empty and only the cached records
				// are validated.
				if(root.IsValid) {
					BXmlNodeIterator enumer = root.FindChild(Extensions.ToBuildTargetString(Application.platform)).FindChild(ScalabilityMgr.GetDeviceCompression().ToString()).FindChild(ScalabilityMgr.GetAssetQuality().ToString()).FindChildren("AssetBundle").GetEnumerator();
					while (enumer.MoveNext()) {
						BXmlNode cur = enumer.Current;
						AssetBundleModel model = new AssetBundleModel(cur);
						// Dictionary.Add throws when a bundle path repeats within the same
						// platform, compression and quality node.
						configBundles.Add(ScalabilityMgr.GetAssetQuality().ToString() + "/" + model.Path, model);
					}
				}
				loadDoc = null;
			}
			
			using (PrintProfileScope cacheModelScope = new PrintProfileScope("cacheModel")) {
				Dictionary<string, AssetBundleModel> cacheBundles = new Dictionary<string, AssetBundleModel>();
				
				// With no cache on disk, the bundles listed in config are validated instead.
				if (!AssetBundleCache.ExistsAssetbundleCache()) {
					cacheBundles = configBundles;
				} else {
					foreach (AssetBundleCache.CacheRecord record in AssetBundleCache.GetCachedAssetBundleRecords()) {
						AssetBundleModel model = new AssetBundleModel();
						model.Path = record.Path;
						model.Name = record.Name;
						model.ContentChecksum = record.ContentChecksum;
						model.DecompressedChecksum = record.DecompressedChecksum;
						model.FileLength = record.FileLength;
						model.LocalPath = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_QUALITY_PATH + model.Path.Replace('/', Path.DirectorySeparatorChar);
						// Keys use the form "quality/path", matching the config keys built above.
						cacheBundles.Add(ScalabilityMgr.GetAssetQuality().ToString() + "/" + model.Path, model);
					}
				}
				
				using (PrintProfileScope validateScope = new PrintProfileScope("Validate")) {
					foreach (KeyValuePair<string, AssetBundleModel> p in cacheBundles)
						AssetBundleCache.Validate(p.Value);
				}
				
				using (PrintProfileScope saveScope = new PrintProfileScope("Save")) {
					AssetBundleCache.Save();
				}
			}
		}
		// This runs only after validation and saving, so download decisions use the updated cache
		// state.
		AssetBundleDownloader.LoadFromCacheOrDownload(OnAssetBundlesSuccess, OnAssetBundlesFailed);
	}
}
