using UnityEngine;
using System.Collections.Generic;

public class SelectedObjectMoveReplayCommand : IReplayCommand
{
	public const string TYPE = "SelectedObjectMoveReplayCommand";
	
	/// <summary>
	/// Only x and y are saved; z is always zero after loading.
	/// </summary>
	public Vector3 movePosition;
	
	public void Execute()
	{
		Main.GetInstance().inputHandler.MoveSelected(movePosition);
	}
	
    public object GetSaveObject()
    {
		 Dictionary<string, object> saveData = new Dictionary<string, object>();
		 saveData["movePositionX"] = movePosition.x;
		 saveData["movePositionY"] = movePosition.y;
		 saveData["type"] = TYPE;
		return saveData;
		
	}
	
    public void LoadObject(object _data)
    {
		Dictionary<string, object> data = _data as Dictionary<string, object>;
		// Expects the coordinates boxed as double, as after a round trip through a number-based
		// serialiser; a boxed float would make these casts throw.
		movePosition = new Vector3((float)((double)data["movePositionX"]), (float)((double)data["movePositionY"]), 0);
    }

    public void SetPlayerModel(PlayerModel pm)
    {
        //not needed
    }
}
