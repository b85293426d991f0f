/*
 * Replays a mercenary drop: Execute creates a mercenary army marker entity owned by the player
 * model at the stored position, adds it to the simulation and starts the battle if it is not
 * already raging. SetPlayerModel must run before Execute, because the entity is created with that
 * model. The position is saved as two invariant-culture strings and parsed back the same way, so z
 * always loads as 0.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;

public class DropMercenariesReplayCommand : IReplayCommand
{
	public const string TYPE = "DropMercenariesReplayCommand";
	
	private PlayerModel m_pm;
	private Vector3 m_pos;

	public DropMercenariesReplayCommand()
	{}

	public DropMercenariesReplayCommand(Vector3 pos) 
	{
		m_pos=pos;
	}
	
	public void Execute()
	{
		// m_pm is still null here unless SetPlayerModel was called first; the constructors never
		// set it.
		EntityController army = GameObjectFactory.CreateEntityByConfig(TagEnum.mercenary_army_marker, m_pm);
		army.SetPosition(m_pos);
		Main.GetInstance().AddToSimulation(army);

		if (!Main.GetInstance().battleMgr.IsBattleRaging())
		{ //if battle is not rage, Mercenaries have been dropped before battle is rage; so make battle rage after dropping Mercs
			Main.GetInstance().battleMgr.SignalBattleStart();
		}	
	}
    public object GetSaveObject()
    {
		 Dictionary<string, object> saveData = new Dictionary<string, object>();
		 saveData["type"] = TYPE;
		 // The invariant culture keeps the decimal point as "." on every machine, so a value like
		 // 1.5 never becomes "1,5" and always parses back in LoadObject.
		 saveData["posX"] = m_pos.x.ToString(CultureInfo.InvariantCulture);
		 saveData["posY"] = m_pos.y.ToString(CultureInfo.InvariantCulture);
		return saveData;
		
	}
	
    public void LoadObject(object _data)
    {
		Dictionary<string, object> data = _data as Dictionary<string, object>;
		m_pos = new Vector3();
		m_pos.x = (float)Convert.ToDouble(data["posX"] as string, CultureInfo.InvariantCulture);
		m_pos.y = (float)Convert.ToDouble(data["posY"] as string, CultureInfo.InvariantCulture);
    }

    public void SetPlayerModel(PlayerModel pm)
    {
        m_pm = pm;
    }
}
