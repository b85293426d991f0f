/*
 * Replays the selection of a deployed troop: Execute looks the troop up in the battle manager by
 * the stored deployedTroopCount and passes it to the input handler's select. Only that integer and
 * the type tag are saved.
 */
using UnityEngine;
using System.Collections.Generic;


public class SelectObjectReplayCommand : IReplayCommand
{
	public const string TYPE = "SelectObjectReplayCommand";
	
	public int deployedTroopCount;
	
	public void Execute()
	{
		// The troop is resolved from the count at execution time, so the command carries no object
		// reference across save and load.
		Main.GetInstance().inputHandler.DoSelect(Main.GetInstance().battleMgr.GetDeployedTroopByCount(deployedTroopCount), false);
	}
	
    public object GetSaveObject()
    {
		 Dictionary<string, object> saveData = new Dictionary<string, object>();
		 saveData["deployedTroopCount"] = deployedTroopCount;
		 saveData["type"] = TYPE;
		return saveData;
		
	}
	
    public void LoadObject(object _data)
    {
		Dictionary<string, object> data = _data as Dictionary<string, object>;
		deployedTroopCount = (int)data["deployedTroopCount"];
    }

    public void SetPlayerModel(PlayerModel pm)
    {
        //not needed
    }
}
