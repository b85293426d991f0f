using System.Collections.Generic;
using UnityEngine;

public class TroopRequestReplayCommand : IReplayCommand
{
	public const string TYPE = "TroopRequestReplayCommand";
	
	public TroopModel troopModel;
	public Vector3 position;
	private PlayerModel m_playerModel;
	
	public void Execute()
	{
		// A missing player model is only logged here; the deploy still goes ahead with null.
		if (m_playerModel == null)
		{
			DBG.Log("Null pm: ", DBG.LogSeverity.SEVERE);
		}
		
		EntityController ctrl = Main.GetInstance().DeployTroopByModel(troopModel, position, m_playerModel);
		
		//Track user requested troops as battle events for statistics purposes
		Main.GetInstance().battleMgr.OnTroopDeployed(ctrl, false, TagEnum.NULL);
	}
	
    public object GetSaveObject()
    {
		 Dictionary<string, object> saveData = new Dictionary<string, object>();
		 saveData["troopModel"] = troopModel.GetSaveObject();
		 saveData["posX"] = position.x;
		 saveData["posY"] = position.y;
		 saveData["type"] = TYPE;
		return saveData;
		
	}
	
    public void LoadObject(object _data)
    {
		Dictionary<string, object> data = _data as Dictionary<string, object>;
		troopModel = new TroopModel();
		troopModel.LoadObject(data["troopModel"] as Dictionary<string, object>);
		position = new Vector3();
		// The JSON gives a whole number back as an int, any other as a double; z stays zero.
		position.x = System.Convert.ToSingle(data["posX"]);
		position.y = System.Convert.ToSingle(data["posY"]);
    }

    public void SetPlayerModel(PlayerModel pm)
    {
        m_playerModel = pm;
    }
}
