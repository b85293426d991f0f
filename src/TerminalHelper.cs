/*
 * Connects a Terminal to the game. InitTerminal stores the terminal, runs its Init, activates its
 * GameObject, sets up the TaskHelper found on that same object, and fills a table of device
 * resolutions. OpenTerminal, CloseTerminal, IsTerminalOpen and the two execute methods only
 * forward to the terminal, so InitTerminal has to run before any of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TerminalHelper : MonoBehaviour
{
	public const float Q_X_SPEED = -100;
	public const float Q_Y_SPEED = 100;
	public const float Q_ZOOM_SPEED = 0;
	
	public const float W_X_SPEED = 0;
	public const float W_Y_SPEED = 100;
	public const float W_ZOOM_SPEED = 0;
	
	public const float E_X_SPEED = 100;
	public const float E_Y_SPEED = 100;
	public const float E_ZOOM_SPEED = 0;
	
	public const float A_X_SPEED = -100;
	public const float A_Y_SPEED = 0;
	public const float A_ZOOM_SPEED = 0;
	
	public const float D_X_SPEED = 100;
	public const float D_Y_SPEED = 0;
	public const float D_ZOOM_SPEED = 0;
	
	public const float Z_X_SPEED = -100;
	public const float Z_Y_SPEED = -100;
	public const float Z_ZOOM_SPEED = 0;
	
	public const float X_X_SPEED = 0;
	public const float X_Y_SPEED = -100;
	public const float X_ZOOM_SPEED = 0;
	
	public const float C_X_SPEED = 100;
	public const float C_Y_SPEED = -100;
	public const float C_ZOOM_SPEED = 0;

	/// <summary>
	/// Maps a device name to a width and height pair, for example "iphone5" to 1136 by 640; it is
	/// filled only in InitTerminal.
	/// </summary>
	private Dictionary<string, KeyValuePair<int,int>> m_deviceResolutions;
	
	/// <summary>
	/// Static lists shared by every instance; MemFlood appends each entity it creates to
	/// memFloodList.
	/// </summary>
	public static List<EntityController> memFloodList = new List<EntityController>();
	public static List<int> memSpikeList = new List<int>();
	
	public Main main;
	
	public Terminal terminal;

	private GameObject m_pathObject;
	
	private bool m_playAreaShow;
	
	private TaskHelper m_taskHelper;

	private RandomLevelBuilder m_randomLevelBuilder;

	private int BattleCount = 0;

	public bool wwArtMode;

	public void InitTerminal(Terminal terminal)
	{
		this.terminal = terminal;
		// Init builds the command list and finds the labels, which AddCommand and Refresh use, so
		// it runs before anything else touches the terminal.
		terminal.Init();

		main = Main.GetInstance();
		
		terminal.gameObject.SetActive(true);
		
		// The TaskHelper has to be a component on the terminal's own GameObject, because the
		// result of GetComponent is used without a null check.
		m_taskHelper = terminal.gameObject.GetComponent<TaskHelper>();
		m_taskHelper.InitTaskHelper(this);
		
		m_deviceResolutions = new Dictionary<string, KeyValuePair<int, int>>();
		
		m_deviceResolutions.Add("ipad", new KeyValuePair<int, int>(1024, 768));
		m_deviceResolutions.Add("ipad2", new KeyValuePair<int, int>(1024, 768));
		m_deviceResolutions.Add("ipad3", new KeyValuePair<int, int>(2048, 1536));
		m_deviceResolutions.Add("iphone4", new KeyValuePair<int, int>(960, 640));
		m_deviceResolutions.Add("iphone5", new KeyValuePair<int, int>(1136, 640));
	}
	
	void Start ()
	{
		
	}

	/// <summary>
	/// Coroutine, so it must be started with StartCoroutine. It creates num gold mines for the
	/// player and pauses half a second whenever i is a multiple of 500, so the first pause comes
	/// right after the first mine; with num 1200 it pauses at 0, 500 and 1000 and then posts "Flood
	/// done".
	/// </summary>
	IEnumerator MemFlood(int num)
	{
		for(int i=0;i<num;i++)
		{
			TerminalHelper.memFloodList.Add(GameObjectFactory.CreateEntityByConfig(TagEnum.gold_mine,Main.GetInstance().pm));
			if(i % 500 == 0)
				yield return new WaitForSeconds(0.5f); 
		}
		GlobalMessage.Add("Flood done");
	}

	public void OpenTerminal()
	{
		terminal.Open();
	}
	
	public void CloseTerminal()
	{
		terminal.Close();
	}
	
	public bool IsTerminalOpen()
	{
		return terminal.IsOpen();
	}
	
	/// <summary>
	/// Goes through the terminal path that runs a matching command without adding it to the history
	/// or echoing it.
	/// </summary>
	public void DebugBridgeCommandExecute(string command)
	{
		terminal.DebugBridgeCommandExecute(command);
	}
	
	public void ExecuteTerminalCommand(string command)
	{
		terminal.ExecuteCommand(command);
	}
}
