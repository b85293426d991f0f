/*
 * Log entry fields, repeated in an m_-prefixed set that also adds platform, build and version.
 */
using System;

public struct SplunkData
{
	public string playerId;
	public DateTime timestamp;
	public string log;

	public string m_playerId;
	public string m_platform;
	public string m_build;
	public string m_version;
	public string m_message;
	public DateTime m_date;
}
