using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Drop donated troops replay command.
/// This replay command is used to record the timing/position of dropped donations 
/// done by a player during their actual lifetime. (The respawn upon loading
/// should not be recorded as an event.)
/// </summary>
public class DropDonatedTroopsReplayCommand : IReplayCommand 
{
	
	public const string TYPE = "DropDonatedTroopsReplayCommand";
	Vector3 m_pos;
	PlayerModel m_pm;

	public DropDonatedTroopsReplayCommand(){}
	
	public DropDonatedTroopsReplayCommand(Vector3 pos)
	{
		m_pos = pos;
	}

	/// <summary>
	/// Spawns a marker at the recorded position for the player model set through SetPlayerModel. If
	/// no battle is running yet, the drop starts one.
	/// </summary>
	public void Execute() 
	{
		EntityController go = GameObjectFactory.
			CreateEntityByConfig(TagEnum.donated_troops_marker, m_pm);
		
		
		go.SetPosition( m_pos );
		Main.GetInstance().AddToSimulation(go);
		if( !Main.GetInstance().battleMgr.IsBattleRaging() )
		{
			Main.GetInstance().battleMgr.SignalBattleStart();
		}
	}

	public object GetSaveObject()
	{
		// Only x and y are saved. On load z stays 0.
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["type"] = TYPE;
		data["posX"] = m_pos.x.ToString(CultureInfo.InvariantCulture);
		data["posY"] = m_pos.y.ToString(CultureInfo.InvariantCulture);
		return data;
	}
	
	public void LoadObject(object _data)
	{
		Dictionary<string, object> data = _data as Dictionary<string, object>;
	
		m_pos = new Vector3 ();
		// float.Parse uses the invariant culture, the same as the ToString
		// calls that wrote these values.
		m_pos.x = float.Parse(data["posX"]as string, CultureInfo.InvariantCulture);
		m_pos.y = float.Parse(data["posY"]as string, CultureInfo.InvariantCulture);
	}

	public void SetPlayerModel(PlayerModel pm)
	{
		m_pm = pm;
	}
}
