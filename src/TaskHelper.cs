/*
 * Debug tooling that rewrites a fixed list of campaign save files in turn. For each file it loads
 * the file, waits, sets a resource amount through main.pm, saves the player state and writes the
 * file back with hash fields added. SetCampaignResources and SetRandomTradeGood start coroutines
 * that share currentFileName with LoadFile and SaveFile, so running two batches at once would
 * interleave their writes to that field. Steps are sequenced by fixed waits rather than completion
 * signals. InitTaskHelper must run before either entry point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class TaskHelper : MonoBehaviour
{
	public Main main;

	public Terminal terminal;

	public TerminalHelper terminalHelper;

	/// <summary>
	/// Campaign file names in processing order, filled by InitCampaignFileList.
	/// </summary>
	private List<string> campaignFileList;

	/// <summary>
	/// Name of the file being processed. LoadFile and SaveFile read it here rather than taking it
	/// as a parameter.
	/// </summary>
	private string currentFileName;

	public TaskHelper()
	{
	}

	/// <summary>
	/// Adds 48 names: stone 001 to 011, bronze and iron 002 to 013, and classical 002 to 014. Order
	/// matters to SetTradeGoods, which avoids giving neighbouring entries the same trade good.
	/// </summary>
	private void InitCampaignFileList()
	{
		campaignFileList.Add("stoneCampaign_001");
		campaignFileList.Add("stoneCampaign_002");
		campaignFileList.Add("stoneCampaign_003");
		campaignFileList.Add("stoneCampaign_004");
		campaignFileList.Add("stoneCampaign_005");
		campaignFileList.Add("stoneCampaign_006");
		campaignFileList.Add("stoneCampaign_007");
		campaignFileList.Add("stoneCampaign_008");
		campaignFileList.Add("stoneCampaign_009");
		campaignFileList.Add("stoneCampaign_010");
		campaignFileList.Add("stoneCampaign_011");
		campaignFileList.Add("bronzeCampaign_002");
		campaignFileList.Add("bronzeCampaign_003");
		campaignFileList.Add("bronzeCampaign_004");
		campaignFileList.Add("bronzeCampaign_005");
		campaignFileList.Add("bronzeCampaign_006");
		campaignFileList.Add("bronzeCampaign_007");
		campaignFileList.Add("bronzeCampaign_008");
		campaignFileList.Add("bronzeCampaign_009");
		campaignFileList.Add("bronzeCampaign_010");
		campaignFileList.Add("bronzeCampaign_011");
		campaignFileList.Add("bronzeCampaign_012");
		campaignFileList.Add("bronzeCampaign_013");
		campaignFileList.Add("ironCampaign_002");
		campaignFileList.Add("ironCampaign_003");
		campaignFileList.Add("ironCampaign_004");
		campaignFileList.Add("ironCampaign_005");
		campaignFileList.Add("ironCampaign_006");
		campaignFileList.Add("ironCampaign_007");
		campaignFileList.Add("ironCampaign_008");
		campaignFileList.Add("ironCampaign_009");
		campaignFileList.Add("ironCampaign_010");
		campaignFileList.Add("ironCampaign_011");
		campaignFileList.Add("ironCampaign_012");
		campaignFileList.Add("ironCampaign_013");
		campaignFileList.Add("classicalCampaign_002");
		campaignFileList.Add("classicalCampaign_003");
		campaignFileList.Add("classicalCampaign_004");
		campaignFileList.Add("classicalCampaign_005");
		campaignFileList.Add("classicalCampaign_006");
		campaignFileList.Add("classicalCampaign_007");
		campaignFileList.Add("classicalCampaign_008");
		campaignFileList.Add("classicalCampaign_009");
		campaignFileList.Add("classicalCampaign_010");
		campaignFileList.Add("classicalCampaign_011");
		campaignFileList.Add("classicalCampaign_012");
		campaignFileList.Add("classicalCampaign_013");
		campaignFileList.Add("classicalCampaign_014");
	}

	public void InitTaskHelper(TerminalHelper _terminalHelper)
	{
		terminalHelper = _terminalHelper;
		main = Main.GetInstance();
		// The list is created here, so this must happen before InitCampaignFileList fills it and
		// before any batch reads it.
		campaignFileList = new List<string>();
		currentFileName = string.Empty;
		InitCampaignFileList();
	}

	[DebuggerHidden]
	private IEnumerator SetResources(Terminal terminal, string[] args)
	{
		// args[1] and args[2] are read before the length check, so fewer than three arguments
		// throw instead of reaching the error message.
		string campaignName = args[1];
		string resourceName = args[2];
		if (args.Length == 4)
		{
			// Only "all" does anything; any other campaign name just logs.
			switch (campaignName)
			{
			case "all":
				{
					// int.Parse throws on non-numeric text, and a negative amount skips the loop
					// without any message.
					int amount = int.Parse(args[3]);
					if (amount >= 0)
					{
						for (int i = 0; i < campaignFileList.Count; i++)
						{
							currentFileName = campaignFileList[i];
							base.StartCoroutine(LoadFile());
							// LoadFile waits 15 seconds after starting the load. Waiting 16 here
							// lets that coroutine end before the resource is changed, so each file
							// takes about 17 seconds.
							yield return new WaitForSeconds(16f);
							main.pm.DebugSetResource(Tag.GetTagFromString(resourceName), amount);
							Main.GetInstance().SavePlayerState();
							yield return new WaitForSeconds(1f);
							SaveFile();
						}
					}
					break;
				}
			default:
				UnityEngine.Debug.Log("Didn't do anything to the files");
				break;
			}
		}
		else
		{
			terminal.AddString("Incorrect params passed to add", "FF0000");
		}
	}

	[DebuggerHidden]
	private IEnumerator SetTradeGoods(Terminal terminal, string[] args)
	{
		string campaignName = args[1];
		int amount = 0;
		// Starts at 3, which the reroll already excludes, so the first file may get any of 1, 4, 5
		// or 6.
		int lastTradeGood = 3;
		if (args.Length == 3)
		{
			amount = int.Parse(args[2]);
			switch (campaignName)
			{
			case "all":
				if (amount >= 0)
				{
					for (int i = 0; i < campaignFileList.Count; i++)
					{
						currentFileName = campaignFileList[i];
						base.StartCoroutine(LoadFile());
						yield return new WaitForSeconds(16f);
						// Random.Range with int bounds excludes the upper one, giving 1 to 6. The
						// reroll drops 2, 3 and the previous pick, so after a 5 the choice is
						// among 1, 4 and 6.
						int tradeGood = UnityEngine.Random.Range(1, 7);
						while (tradeGood == 2 || tradeGood == 3 || tradeGood == lastTradeGood)
						{
							tradeGood = UnityEngine.Random.Range(1, 7);
						}
						// These four files always get type 3. Since lastTradeGood then becomes 3,
						// the next file has no extra exclusion.
						if (campaignFileList[i] == "stoneCampaign_011" || campaignFileList[i] == "bronzeCampaign_011" || campaignFileList[i] == "ironCampaign_012" || campaignFileList[i] == "classicalCampaign_014")
						{
							tradeGood = 3;
						}
						lastTradeGood = tradeGood;
						// Builds a tag name such as collectible_type4 from the chosen number.
						string tradeGoodName = "collectible_type" + tradeGood.ToString();
						UnityEngine.Debug.Log(currentFileName + " Gets " + amount + " of " + tradeGoodName);
						main.pm.DebugSetResource(Tag.GetTagFromString(tradeGoodName), amount);
						Main.GetInstance().SavePlayerState();
						yield return new WaitForSeconds(1f);
						SaveFile();
					}
				}
				break;
			default:
				UnityEngine.Debug.Log("Didn't provide the right campaign name parameter");
				break;
			}
		}
		else
		{
			terminal.AddString("Incorrect params passed to add", "FF0000");
			UnityEngine.Debug.Log("Finished setting random trade good");
		}
	}

	/// <summary>
	/// Loads the current file, refreshes the world editor and then waits 15 seconds. Callers do not
	/// yield on this coroutine; they wait on their own longer delay.
	/// </summary>
	private IEnumerator LoadFile()
	{
		if (currentFileName != null)
		{
			Main.GetInstance().LoadEntireGameStateByFile(currentFileName);
		}
		WinMgr.GetInstance().RefreshWorldEditor();
		yield return new WaitForSeconds(15f);
	}

	/// <summary>
	/// Asks main for the save data. In the callback it adds hash and value fields for the entities
	/// and player sections under keys a to d, serializes the dictionary with JsonFx and writes it
	/// under currentFileName. Null and empty names are refused with a log.
	/// </summary>
	private void SaveFile()
	{
		if (currentFileName != null && currentFileName != string.Empty)
		{
			if (currentFileName == "startingmap")
			{
				Main.forceLevelZeroToOneOnSave = true;
				UnityEngine.Debug.Log("FORCING ZERO TO ONE");
			}
			main.GetSaveData(delegate(object saveData)
			{
				Dictionary<string, object> data = saveData as Dictionary<string, object>;
				// The data must contain entities and player keys, as the dictionary indexer throws
				// otherwise. The ToString text of each section is what gets hashed.
				object entities = data["entities"];
				object player = data["player"];
				string entitiesHash;
				int entitiesValue;
				string playerHash;
				int playerValue;
				Util.GetHashForFile(entities.ToString(), out entitiesHash, out entitiesValue);
				Util.GetHashForFile(player.ToString(), out playerHash, out playerValue);
				data["a"] = entitiesHash;
				data["b"] = entitiesValue;
				data["c"] = playerHash;
				data["d"] = playerValue;
				Util.saveToFile(JsonFx.Json.JsonWriter.Serialize(data), currentFileName);
			}, true);
		}
		else
		{
			UnityEngine.Debug.Log("Didn't have a proper file name");
		}
	}

	/// <summary>
	/// Expects args as command, campaign name, resource tag and amount; args[0] is not read.
	/// </summary>
	public void SetCampaignResources(Terminal terminal, string[] args)
	{
		base.StartCoroutine(SetResources(terminal, args));
	}

	/// <summary>
	/// Expects args as command, campaign name and amount.
	/// </summary>
	public void SetRandomTradeGood(Terminal terminal, string[] args)
	{
		base.StartCoroutine(SetTradeGoods(terminal, args));
	}

	private void Start()
	{
	}

	/// <summary>
	/// Overload taking an already running Coroutine. It starts a wrapper that yields on it, so the
	/// wrapper ends when that coroutine does.
	/// </summary>
	public void StartCoroutine(Coroutine coroutine)
	{
		base.StartCoroutine(WaitForCoroutine(coroutine));
	}

	private IEnumerator WaitForCoroutine(Coroutine coroutine)
	{
		yield return coroutine;
	}
}
