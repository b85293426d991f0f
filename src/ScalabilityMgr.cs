/*
 * Sorts the device into capability flags (low fill rate, low CPU, low memory, Kindle, Tegra, meets
 * minimum spec) using Unity's SystemInfo, picks a texture compression type, and keeps a batched
 * frame-rate sample. Init must run first. It stores the caller's minimum memory sizes and runs
 * checks in which later vendor rules can raise or clear flags set earlier. It then logs the device
 * details and chooses compression. Before Init, every flag getter returns false and the
 * compression is ETC. Update collects frame times into 30-frame batches, and GetFPS reports the
 * result.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public static class ScalabilityMgr
{
	public enum CompressionType
	{
		ETC,
		PVRTC,
		ATC,
		DXT,
		IPHONE
	}

	/// <summary>
	/// Batch size for the frame-rate average; Update closes a batch at 30 sampled frames.
	/// </summary>
	private const int FRAMES_TO_AVERAGE = 30;

	/// <summary>
	/// Written only by SetDeviceCompressionInternal at the end of Init; until then it holds ETC,
	/// the enum's first value.
	/// </summary>
	private static ScalabilityMgr.CompressionType m_compressionType;

	private static float m_curTime;

	/// <summary>
	/// -1 marks that no batch has finished yet, and GetFPS reports 60 in that case.
	/// </summary>
	private static float m_fps = -1f;

	private static bool m_isKindle;

	private static bool m_isTegra;

	private static bool m_lowCPUDevice;

	private static bool m_lowFillDevice;

	private static bool m_lowMemDevice;

	private static bool m_meetsMinspec;

	private static int m_minspecGPUMem;

	private static int m_minspecSysMem;

	private static int m_numFrames;

	[DllImport("sncandroidshim")]
	public static extern int GetCompressionType();

	/// <summary>
	/// Returns the test quality held by the Main instance; it is not derived from the device flags
	/// here.
	/// </summary>
	public static AssetQuality GetAssetQuality()
	{
		return Main.GetInstance().testQuality;
	}

	public static ScalabilityMgr.CompressionType GetDeviceCompression()
	{
		return ScalabilityMgr.m_compressionType;
	}

	public static float GetFPS()
	{
		if (ScalabilityMgr.m_fps == -1f)
		{
			return 60f;
		}
		return ScalabilityMgr.m_fps;
	}

	/// <summary>
	/// The minimum sizes are compared with SystemInfo's system and graphics memory, which Unity
	/// reports in megabytes. Only m_meetsMinspec and m_isTegra are reset here, so low-fill,
	/// low-CPU, low-memory and Kindle flags from an earlier call stay set.
	/// </summary>
	public static void Init(int minSysMem, int minGPUMem)
	{
		ScalabilityMgr.m_minspecSysMem = minSysMem;
		ScalabilityMgr.m_minspecGPUMem = minGPUMem;
		ScalabilityMgr.m_meetsMinspec = true;
		ScalabilityMgr.m_isTegra = false;
		if (Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel.Contains("iPhone3"))
		{
			ScalabilityMgr.m_lowFillDevice = true;
			ScalabilityMgr.m_lowCPUDevice = true;
		}
		if (Application.platform == RuntimePlatform.Android && SystemInfo.deviceModel.Contains("Amazon"))
		{
			ScalabilityMgr.m_isKindle = true;
			ScalabilityMgr.m_lowMemDevice = true;
		}
		// Both tests must hold; integer division makes the system-memory test true up to 1607 MB
		// (1607/8 = 200, while 1608/8 = 201).
		if (SystemInfo.graphicsMemorySize <= 200 && SystemInfo.systemMemorySize / 8 <= 200)
		{
			ScalabilityMgr.m_lowFillDevice = true;
		}
		if (SystemInfo.graphicsMemorySize < ScalabilityMgr.m_minspecGPUMem)
		{
			ScalabilityMgr.m_meetsMinspec = false;
		}
		if (SystemInfo.systemMemorySize <= 1000)
		{
			ScalabilityMgr.m_lowMemDevice = true;
		}
		if (SystemInfo.systemMemorySize < ScalabilityMgr.m_minspecSysMem)
		{
			ScalabilityMgr.m_meetsMinspec = false;
		}
		if (SystemInfo.processorCount == 1)
		{
			ScalabilityMgr.m_lowCPUDevice = true;
		}
		if (SystemInfo.graphicsDeviceVendor.Contains("Qualcomm"))
		{
			bool knownLowFillModel = false;
			// These named Qualcomm models set both low fill rate and low memory; the HTC One match
			// also needs less than 250 MB of graphics memory.
			if (SystemInfo.deviceModel.Contains("HTC One") && SystemInfo.graphicsMemorySize < 250)
			{
				knownLowFillModel = true;
			}
			if (SystemInfo.deviceModel.Contains("C6903") || SystemInfo.deviceModel.Contains("C6603"))
			{
				knownLowFillModel = true;
			}
			if (knownLowFillModel)
			{
				ScalabilityMgr.m_lowFillDevice = true;
				ScalabilityMgr.m_lowMemDevice = true;
			}
			string graphicsDeviceName = SystemInfo.graphicsDeviceName;
			string adrenoPrefix = "Adreno (TM)";
			if (graphicsDeviceName.Contains(adrenoPrefix))
			{
				int adrenoModel = -1;
				// Parses the text after the "Adreno (TM)" prefix; a failed parse leaves 0 in adrenoModel,
				// not -1, so an unparsable suffix counts as below 300.
				int.TryParse(graphicsDeviceName.Substring(adrenoPrefix.Length), out adrenoModel);
				// With a name such as "Adreno (TM) 330", the parsed text is " 330"; TryParse
				// accepts the leading space and gives 330, so the device is not flagged.
				if (adrenoModel != -1 && adrenoModel < 300)
				{
					ScalabilityMgr.m_lowFillDevice = true;
				}
			}
		}
		if (SystemInfo.graphicsDeviceVendor.Contains("NVIDIA"))
		{
			string graphicsDeviceName = SystemInfo.graphicsDeviceName;
			string tegraPrefix = "NVIDIA Tegra";
			if (graphicsDeviceName.Contains(tegraPrefix))
			{
				ScalabilityMgr.m_isTegra = true;
				int tegraVersion = -1;
				// A failed parse leaves 0, which is below 3 and flags low fill rate; "NVIDIA Tegra
				// 3" parses to 3.
				int.TryParse(graphicsDeviceName.Substring(tegraPrefix.Length), out tegraVersion);
				if (tegraVersion != -1)
				{
					if (tegraVersion < 3)
					{
						ScalabilityMgr.m_lowFillDevice = true;
					}
					else
					{
						// Tegra 3 and later sets meetsMinspec back to true, even when a memory
						// check above had cleared it.
						ScalabilityMgr.m_meetsMinspec = true;
					}
				}
			}
		}
		if (SystemInfo.graphicsDeviceVendor.Contains("Imagination"))
		{
			string graphicsDeviceName = SystemInfo.graphicsDeviceName;
			string powerVRPrefix = "PowerVR SGX";
			if (graphicsDeviceName.Contains(powerVRPrefix))
			{
				int sgxModel = -1;
				int.TryParse(graphicsDeviceName.Substring(powerVRPrefix.Length), out sgxModel);
				if (sgxModel != -1)
				{
					// "PowerVR SGX 544" gives 544 and clears the flag, while an unparsable suffix
					// gives 0 and sets it; the else branch also clears low fill rate raised by any
					// earlier check.
					if (sgxModel <= 540)
					{
						ScalabilityMgr.m_lowFillDevice = true;
					}
					else
					{
						ScalabilityMgr.m_lowFillDevice = false;
					}
				}
			}
		}
		if (ScalabilityMgr.m_lowFillDevice)
		{
			DBG.Log("Found Low Fillrate device", DBG.LogSeverity.INFO, DBG.Category.System);
		}
		if (ScalabilityMgr.m_lowCPUDevice)
		{
			DBG.Log("Found Low CPU device", DBG.LogSeverity.INFO, DBG.Category.System);
		}
		if (ScalabilityMgr.m_lowMemDevice)
		{
			DBG.Log("Found Low Mem device", DBG.LogSeverity.INFO, DBG.Category.System);
		}
		if (ScalabilityMgr.m_isKindle)
		{
			DBG.Log("Found Kindle device", DBG.LogSeverity.INFO, DBG.Category.System);
		}
		DBG.Log("DeviceModel=" + SystemInfo.deviceModel, DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("DeviceName=" + SystemInfo.deviceName, DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("DeviceType=" + SystemInfo.deviceType.ToString(), DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("SysMem=" + SystemInfo.systemMemorySize.ToString(), DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("GPUDeviceID=" + SystemInfo.graphicsDeviceID.ToString(), DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("GPUName=" + SystemInfo.graphicsDeviceName, DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("GPUVendor=" + SystemInfo.graphicsDeviceVendor, DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("GPUVersion=" + SystemInfo.graphicsDeviceVersion, DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("GPUMem=" + SystemInfo.graphicsMemorySize.ToString(), DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("GPUFillRate=" + SystemInfo.graphicsPixelFillrate.ToString(), DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("GPUShaderLevel=" + SystemInfo.graphicsShaderLevel.ToString(), DBG.LogSeverity.INFO, DBG.Category.System);
		DBG.Log("GPUMaxTex=" + SystemInfo.maxTextureSize.ToString(), DBG.LogSeverity.INFO, DBG.Category.System);
		// Compression is chosen last and reads only the platform and GPU vendor, not the flags set
		// above.
		ScalabilityMgr.SetDeviceCompressionInternal();
	}

	public static bool IsKindle()
	{
		return ScalabilityMgr.m_isKindle;
	}

	public static bool IsLowCPU()
	{
		return ScalabilityMgr.m_lowCPUDevice;
	}

	public static bool IsLowFillRate()
	{
		return ScalabilityMgr.m_lowFillDevice;
	}

	public static bool IsLowMem()
	{
		return ScalabilityMgr.m_lowMemDevice;
	}

	public static bool IsTegra()
	{
		return ScalabilityMgr.m_isTegra;
	}

	public static bool MeetsMinspec()
	{
		return ScalabilityMgr.m_meetsMinspec;
	}

	private static void SetDeviceCompressionInternal()
	{
		// Android, and every platform other than iPhone player or macOS editor, gets ETC; the
		// Intel vendor test leads to the same value.
		if (Application.platform == RuntimePlatform.Android)
		{
			if (SystemInfo.graphicsDeviceVendor.Contains("Intel"))
			{
				ScalabilityMgr.m_compressionType = ScalabilityMgr.CompressionType.ETC;
			}
			else
			{
				ScalabilityMgr.m_compressionType = ScalabilityMgr.CompressionType.ETC;
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
		{
			ScalabilityMgr.m_compressionType = ScalabilityMgr.CompressionType.IPHONE;
		}
		else
		{
			ScalabilityMgr.m_compressionType = ScalabilityMgr.CompressionType.ETC;
		}
	}

	/// <summary>
	/// Each sampled call adds one frame and its deltaTime. At 30 frames, the batch average replaces
	/// m_fps and both counters restart; for example, 30 frames totalling 0.6 s give 50 fps.
	/// </summary>
	public static void Update()
	{
		bool loadingWinActive = WinMgr.GetInstance().IsLoadingWinActive();
		bool loadingGlobeWinActive = WinMgr.GetInstance().IsLoadingGlobeWinActive();
		// Samples only while the world is populated and neither loading window is active; the
		// deltaTime comparison is true for any positive deltaTime.
		if (GlobalVars.isWorldFinishedPopulating && !loadingWinActive && !loadingGlobeWinActive && Time.deltaTime < Time.deltaTime * 4f)
		{
			ScalabilityMgr.m_numFrames++;
			ScalabilityMgr.m_curTime += Time.deltaTime;
			if (ScalabilityMgr.m_numFrames >= 30)
			{
				ScalabilityMgr.m_fps = (float)ScalabilityMgr.m_numFrames / ScalabilityMgr.m_curTime;
				ScalabilityMgr.m_curTime = 0f;
				ScalabilityMgr.m_numFrames = 0;
			}
		}
	}
}
