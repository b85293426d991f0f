/*
 * Replays moving the current selection: Execute hands the stored position to the input handler,
 * which moves whatever is selected at that moment. Only x and y are saved, as plain numbers rather
 * than strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectedObjectMoveReplayCommand : IReplayCommand
{
	public const string TYPE = "SelectedObjectMoveReplayCommand";
	
	public Vector3 movePosition;
	
	public void Execute()
	{
		Main.GetInstance().inputHandler.MoveSelected(movePosition);
	}
	
    public object GetSaveObject()
    {
		 Dictionary<string, object> saveData = new Dictionary<string, object>();
		 // Stored as floats, not strings. A whole value such as 3 can come back as an int, which
		 // Convert.ToSingle in LoadObject accepts.
		 saveData["movePositionX"] = movePosition.x;
		 saveData["movePositionY"] = movePosition.y;
		 saveData["type"] = TYPE;
		return saveData;
		
	}
	
    public void LoadObject(object _data)
    {
		Dictionary<string, object> data = _data as Dictionary<string, object>;
		// The JSON gives a whole number back as an int, any other as a double.
		movePosition = new Vector3(System.Convert.ToSingle(data["movePositionX"]), System.Convert.ToSingle(data["movePositionY"]), 0);
    }

    public void SetPlayerModel(PlayerModel pm)
    {
        //not needed
    }
}
