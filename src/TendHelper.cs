/*
 * Holds tend state for one EntityController in a single Data instance: a tend count, the time of
 * the last speed-up request and the id of the request currently posted. ResetTends clears all
 * three. CancelCurrentSpeedUpRequest asks the server to delete the posted request but leaves the
 * stored id and time in place. GetSaveObject and LoadObject round-trip the state as strings in a
 * dictionary.
 */
using System;
using System.Collections.Generic;

public class TendHelper : IHelper
{
	public class Data
	{
		public int m_numTends;

		public double m_lastSpeedUpRequestTime;

		public string m_currentmessageId;
	}

	private EntityController ec;

	private Data m_data;

	public TendHelper(EntityController ec)
	{
		this.ec = ec;
		m_data = new Data();
	}

	public int GetNumTends()
	{
		return m_data.m_numTends;
	}

	public void AddTend()
	{
		m_data.m_numTends++;
	}

	public void ResetTends()
	{
		m_data.m_numTends = 0;
		m_data.m_lastSpeedUpRequestTime = 0.0;
		m_data.m_currentmessageId = null;
	}

	public double GetLastSpeedupRequestTime()
	{
		return m_data.m_lastSpeedUpRequestTime;
	}

	public void SetLastSpeedupRequestTime(double time)
	{
		m_data.m_lastSpeedUpRequestTime = time;
	}

	public string GetCurrentSpeedUpRequest()
	{
		return m_data.m_currentmessageId;
	}

	public void SetCurrentSpeedUpRequest(string messageId)
	{
		m_data.m_currentmessageId = messageId;
	}

	public void CancelCurrentSpeedUpRequest()
	{
		if (m_data.m_currentmessageId != null)
		{
			// The delete message is rebuilt from the stored id and time, with the room from
			// ec.pm.GetClanId2(). The completion callback does nothing.
			SpeedUpRequestMessage request = new SpeedUpRequestMessage { message = new CoreMessage() };
			request.message.id = m_data.m_currentmessageId;
			request.message.time = m_data.m_lastSpeedUpRequestTime;
			request.message.type = CoreMessage.Type.SPEED_UP_REQUEST;
			request.message.roomId = ec.pm.GetClanId2();
			Main.GetInstance().GetServer().DeleteMessage(request, () => { });
		}
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> saveObject = new Dictionary<string, object>();
		// Numbers are written as strings, and the id key is left out when there is no request.
		saveObject["m_numTends"] = m_data.m_numTends.ToString();
		saveObject["m_lastSpeedUpRequestTime"] = m_data.m_lastSpeedUpRequestTime.ToString();
		if (m_data.m_currentmessageId != null)
		{
			saveObject["m_currentmessageId"] = m_data.m_currentmessageId.ToString();
		}
		return saveObject;
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveObject = obj as Dictionary<string, object>;
		// Starts from fresh defaults, so earlier state is dropped. If m_numTends is not a string,
		// everything stays 0, 0 and null; a missing m_numTends key throws from the indexer.
		m_data = new Data();
		if (saveObject["m_numTends"] is string)
		{
			m_data.m_numTends = int.Parse((string)saveObject["m_numTends"]);
			m_data.m_lastSpeedUpRequestTime = double.Parse((string)saveObject["m_lastSpeedUpRequestTime"]);
			object messageIdValue;
			if (saveObject.TryGetValue("m_currentmessageId", out messageIdValue))
			{
				string messageId = (string)messageIdValue;
				// A stored id of "0" counts as no request.
				if (messageId != "0")
				{
					m_data.m_currentmessageId = messageId;
				}
			}
		}
	}
}
