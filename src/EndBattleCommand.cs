/// <summary>
/// Replay command with no data of its own: executing it tells the battle manager to end the replay,
/// and its save form holds only the type tag, so loading has nothing to restore.
/// </summary>
public class EndBattleCommand : IReplayCommand 
{
	public const string TYPE = "EndBattleCommand";

    public void Execute()
    {
	   Main.GetInstance().battleMgr.EndReplay();
    }

    public object GetSaveObject()
    {
		System.Collections.Generic.Dictionary<string, object> saveData = new System.Collections.Generic.Dictionary<string, object>();
		saveData["type"] = TYPE;
		return saveData;
    }

    public void LoadObject(object _data)
    {
    }

    public void SetPlayerModel(PlayerModel pm)
    {
        //not needed
    }
}
