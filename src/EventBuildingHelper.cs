/*
 * Tracks how long an event building lives and removes it from the game once that time has passed.
 * Start time and duration are saved and loaded as strings. Duration is kept in a FuzzedLong, and
 * every read and write of it passes the shared eventBuildingCoefficients.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventBuildingHelper : IHelper
{
	private EntityController m_ec;
	
	private double m_startTime;
	private FuzzedLong m_duration;
	private const int FAKE_RANDOM = 123456789;
    private const uint EBH_XOR1 = 3563062517;
    private const uint EBH_XOR2 = 3146633103;
	
	public static FuzzingCoefficients eventBuildingCoefficients;
	
	/// <summary>
	/// Builds the shared coefficients once, before any instance is created, so each Get and Set of
	/// m_duration uses the same values.
	/// </summary>
	static EventBuildingHelper()
	{
		FuzzingCoefficients coefficientsTemp = new FuzzingCoefficients();
		coefficientsTemp.random = FAKE_RANDOM;
		coefficientsTemp.xor1 = EBH_XOR1;
		coefficientsTemp.xor2 = EBH_XOR2;
		eventBuildingCoefficients = coefficientsTemp;
	}
	
	public EventBuildingHelper(EntityController ec)
	{
		m_ec = ec;
		m_startTime = 0;
		m_duration = FuzzedLong.Create(ref eventBuildingCoefficients, 0L);
	}
	
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		InfoBarData duration = new InfoBarData();
		duration.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_duration");
		duration.title = UIMarkup.GetTimeString(m_duration.Get(ref eventBuildingCoefficients) * 60.0);
		duration.spriteId = "icon_action_duration";
		infoBarDataList.Add(duration);
	}
	
	public void FixedUpdate()
	{
		// Expiry alone is not enough: removal waits until the player is at a peaceful home, and
		// any event troops are refunded before the entity is deleted.
		if (GetDuration() <= 0 && Main.GetInstance().IsAtPeacefulHome())
		{
			if (m_ec.GetTroopFactoryHelper() != null)
			{
				m_ec.GetTroopFactoryHelper().RefundEventTroops();
			}
			
			Main.GetInstance().RemoveFromSimulation(m_ec);
			Main.GetInstance().DeleteGameObject(m_ec);
		}
	}
	
	/// <summary>
	/// Remaining time, with the stored duration multiplied by 60; for example, start 1000 and
	/// duration 5 expire at 1300.
	/// </summary>
	public double GetDuration()
	{
        return m_startTime + m_duration.Get(ref eventBuildingCoefficients) * 60.0 - Main.getTime();
	}
	
	public object GetSaveObject()
	{
		Dictionary<string, object> saveObject = new Dictionary<string, object>();
		saveObject["startTime"] = m_startTime.ToString();
		saveObject["duration"] = m_duration.Get(ref eventBuildingCoefficients).ToString();
		return saveObject;
	}
	
	/// <summary>
	/// A key missing from the save leaves the current value in place.
	/// </summary>
	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveObject = obj as Dictionary<string, object>;
		
		if (saveObject.ContainsKey("startTime"))
		{
			m_startTime = double.Parse((string)saveObject["startTime"]);
		}
		
		if (saveObject.ContainsKey("duration"))
		{
			m_duration.Set(ref eventBuildingCoefficients, long.Parse((string)saveObject["duration"]));
		}
	}
	
	public void OnRemovedFromSimulation()
	{
		m_ec.RemoveNonPersistentStats();
	}
	
	public void Reset()
	{
		Debug.Log("EventBuildingHelper------------Reset()");
		m_startTime = Main.getTime();
		m_duration.Set(ref eventBuildingCoefficients, (long)GlobalVars.EVENT_BONUS_PROCESS_TIME);
	}
	
	/// <summary>
	/// The cast to long truncates, so 2.9 is stored as 2.
	/// </summary>
	public void SetDuration(double duration)
	{
		m_duration.Set(ref eventBuildingCoefficients, (long)duration);
	}
}
