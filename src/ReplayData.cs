/*
 * Records a battle as player and knapsack snapshots, a set of initial entities, a starting random
 * seed, a start time and a timed list of commands, and rebuilds that state from JSON for playback.
 * During recording, callers fill it through the Set methods and AddCommand, then GetSaveObject or
 * GetJson turn it into a dictionary or JSON text. For playback, DeserializeJsonString parses the
 * text and picks the old or the current layout by whether a "v" key is present. Either layout then
 * loads both player models, creates the entities and rebuilds the command objects. Commands and
 * their times are kept in two parallel lists that share indexes.
 */
using System;
using System.Collections.Generic;

public class ReplayData
{
	/// <summary>
	/// GetSaveObject writes this as "v"; on load, only data whose "v" equals this value is read,
	/// through Deserialize_v2.
	/// </summary>
	public const int VERSION = 2;

	string						blobId;
	/// <summary>
	/// Live entities, filled by SetInitialWorldObjects while recording or created from saved
	/// configs while loading; as a HashSet, adding the same controller twice keeps one entry.
	/// </summary>
	ICollection<EntityController>		m_worldObjects;
	/// <summary>
	/// Saved form of the entities; only the old-layout loader and SetInitialWorldObjects assign it,
	/// so it is null after construction until one of them runs.
	/// </summary>
	List<object>				m_savedWorldObjects;
	List<IReplayCommand>		m_commands;
	double						m_replayStartTime;
	/// <summary>
	/// Parallel to m_commands: the time at index i belongs to the command at index i.
	/// </summary>
	List<int>					m_commandTimes;
	
	object						m_serializableAttackerModel;
	object						m_serializableDefenderModel;

    object                      m_serializableAttackerknapsack;
    object                      m_serializableDefenderknapsack;

	int							m_startingRandomSeed;

    public PlayerModel attackerModel;
    public PlayerModel defenderModel;

    /// <summary>
    /// Initial entities as a JSON string that is nested as a string value inside the outer replay
    /// JSON, so Deserialize_v2 has to parse it a second time.
    /// </summary>
    string                      m_serializedInitialWorldObjects;

	public ReplayData()
	{
		m_worldObjects = new HashSet<EntityController>();
		m_commands = new List<IReplayCommand>();
		m_commandTimes = new List<int>();

		attackerModel = new PlayerModel();
		defenderModel = new PlayerModel();
	}
	
	/// <summary>
	/// Appends to both lists together so their indexes stay matched; nothing here sorts by time, so
	/// commands play back in the order they were added.
	/// </summary>
	public void AddCommand( IReplayCommand replayCommand, int commandTime )
	{
		m_commands.Add( replayCommand );
		m_commandTimes.Add( commandTime );
	}
	
    /// <summary>
    /// 原版本回放，保留这个兼容版本之前的数据，要不原来的回放就不可用了
    /// </summary>
    /// <param name="data"></param>
	void Deserialize_v0( Dictionary<string, object> data )
	{
		//设置回放的时候单位对应的科技
		if ( data.ContainsKey( "m_serializableAttackerknapsack" ) )
		{
			m_serializableAttackerknapsack = data[ "m_serializableAttackerknapsack" ];
			// Knapsack data is read before the player models; the second argument is false for the
			// attacker and true for the defender.
			KnapsackGoodsDataManager.Instance.ReadObject( m_serializableAttackerknapsack, false );
		}
        if (data.ContainsKey("m_serializableDefenderknapsack"))
        {
            m_serializableDefenderknapsack = data["m_serializableDefenderknapsack"];
            KnapsackGoodsDataManager.Instance.ReadObject(m_serializableDefenderknapsack, true);
        }

		m_serializableDefenderModel = data[ "m_serializableDefenderModel" ];
		// The defender model is loaded before any entity is created, because every entity below is
		// built with it.
		defenderModel.LoadData( m_serializableDefenderModel );
		
		m_serializableAttackerModel = data[ "m_serializableAttackerModel" ];
		attackerModel.LoadData( m_serializableAttackerModel );
        // Reset runs only after LoadData, so it receives the attacker model already filled from
        // the replay.
        SpellMgr.instance.Reset(attackerModel);

		// Replaces the set, so entities from an earlier load are no longer returned by
		// GetWorldObjects.
		m_worldObjects = new HashSet<EntityController>();
		
		// 保存当时回放的实体
		object savedWorldObjects = data[ "worldObjects" ];
		// The old layout keeps entities as an object array under "worldObjects"; if the value is
		// not an object[], this list stays empty.
		m_savedWorldObjects = new List<object>();
		if( savedWorldObjects is object[] )
		{
			object[] objects = savedWorldObjects as object[];
			foreach( object o in objects )
			{
				m_savedWorldObjects.Add( o );
			}
		}

		// 实例化回放的实体
		foreach( Dictionary<string, object> saveObj in data[ "worldObjects" ] as Dictionary<string, object>[] )
		{
			// Each saved entry gives its tag through "entityId" and also serves as the full config
			// for the new entity.
			EntityController worldObject = GameObjectFactory.CreateEntityByConfig( Tag.GetTagFromString( saveObj[ "entityId" ] as string), defenderModel, saveObj );
			m_worldObjects.Add( worldObject );
		}
				
		// 读入各个action及其时间的log
		IReplayCommand replayCommand = null;
		// The old layout reads no start time and no random seed, so both keep their default of 0.
		if( data[ "commands" ] != null && data[ "commandTimes" ] != null )
		{
			object[] commands = data[ "commands" ] as object[];
			if ( commands != null && commands.Length > 0 )//如果战斗过程中没有指令，就不会写 commands 这字段
			{
				foreach( Dictionary<string, object> command in commands as Dictionary<string, object>[] )
				{
					// EndBattleCommand carries no data, so LoadObject is not called for it; every
					// other type loads its fields from the same dictionary.
					switch( command[ "type" ] as string )
					{
					case "SpellCastReplayCommand":
						replayCommand = new SpellCastReplayCommand();
						replayCommand.LoadObject( command );
						break;
					case "TroopRequestReplayCommand":
						replayCommand = new TroopRequestReplayCommand();
						replayCommand.LoadObject( command );
						break;
					case "EndBattleCommand":
						replayCommand = new EndBattleCommand();
						break;
					case "SelectObjectReplayCommand":
						replayCommand = new SelectObjectReplayCommand();
						replayCommand.LoadObject( command );
						break;
					case "SelectedObjectMoveReplayCommand":
						replayCommand = new SelectedObjectMoveReplayCommand();
						replayCommand.LoadObject( command );
						break;
					}
                    // Every rebuilt command is bound to the attacker model, since the replayed
                    // commands belong to the attacker.
                    replayCommand.SetPlayerModel(attackerModel);
					m_commands.Add( replayCommand );
				}

				// Times are appended only when at least one command was read; for example, an
				// empty "commands" array leaves both lists empty.
				foreach( int a in data[ "commandTimes" ] as int[] )
				{
					m_commandTimes.Add( a );
				}
			}
		}
	}

    /// <summary>
    /// 新回放
    /// </summary>
    /// <param name="data"></param>
    void Deserialize_v2(Dictionary<string, object> data)
    {
        //设置回放的时候单位对应的科技
        if (data.ContainsKey("m_serializableAttackerknapsack"))
        {
            m_serializableAttackerknapsack = data["m_serializableAttackerknapsack"];
            KnapsackGoodsDataManager.Instance.ReadObject(m_serializableAttackerknapsack, false);
        }
        if (data.ContainsKey("m_serializableDefenderknapsack"))
        {
            m_serializableDefenderknapsack = data["m_serializableDefenderknapsack"];
            KnapsackGoodsDataManager.Instance.ReadObject(m_serializableDefenderknapsack, true);
        }

        m_serializableDefenderModel = data["m_serializableDefenderModel"];
        defenderModel.LoadData(m_serializableDefenderModel);
        m_replayStartTime = Convert.ToDouble( data["m_replayStartTime"] );

        m_serializableAttackerModel = data["m_serializableAttackerModel"];
        attackerModel.LoadData(m_serializableAttackerModel);
        SpellMgr.instance.Reset(attackerModel);

        m_worldObjects = new HashSet<EntityController>();

        // 实例化回放的实体
        foreach (Dictionary<string, object> saveObj in JsonFx.Json.JsonReader.Deserialize( data["m_serializedInitialWorldObjects"] as string ) as Dictionary<string, object>[])
        {
            // Entities come from the nested string; the outer "worldObjects" key, which
            // GetSaveObject writes empty, is ignored in this layout.
            EntityController worldObject = GameObjectFactory.CreateEntityByConfig( Tag.GetTagFromString(saveObj["entityId"] as string), defenderModel, saveObj);
            m_worldObjects.Add(worldObject);
        }

        // 读入各个action及其时间的log
        IReplayCommand replayCommand = null;
        // The seed is optional here; when the key is absent, the field keeps its current value.
        if( data.ContainsKey( "m_startingRandomSeed" ) )
        {
            m_startingRandomSeed = Convert.ToInt32( data[ "m_startingRandomSeed" ] );
        }
        if (data["commands"] != null && data["commandTimes"] != null)
        {
            object[] commands = data["commands"] as object[];
            if (commands != null && commands.Length > 0)//如果战斗过程中没有指令，就不会写 commands 这字段
            {
                foreach (Dictionary<string, object> command in commands as Dictionary<string, object>[])
                {
                    switch (command["type"] as string)
                    {
                        case "SpellCastReplayCommand":
                            replayCommand = new SpellCastReplayCommand();
                            replayCommand.LoadObject(command);
                            break;
                        case "TroopRequestReplayCommand":
                            replayCommand = new TroopRequestReplayCommand();
                            replayCommand.LoadObject(command);
                            break;
                        case "EndBattleCommand":
                            replayCommand = new EndBattleCommand();
                            break;
                        case "SelectObjectReplayCommand":
                            replayCommand = new SelectObjectReplayCommand();
                            replayCommand.LoadObject(command);
                            break;
                        case "SelectedObjectMoveReplayCommand":
                            replayCommand = new SelectedObjectMoveReplayCommand();
                            replayCommand.LoadObject(command);
                            break;
                        // These two command types are recognised only in the current layout, not
                        // by Deserialize_v0.
                        case "DropDonatedTroopsReplayCommand":
                            replayCommand = new DropDonatedTroopsReplayCommand();
                            replayCommand.LoadObject(command);
                            break;
                        case "DropMercenariesReplayCommand":
                            replayCommand = new DropMercenariesReplayCommand();
                            replayCommand.LoadObject(command);
                            break;
                    }
                    replayCommand.SetPlayerModel(attackerModel);
                    m_commands.Add(replayCommand);
                }

                foreach (int a in data["commandTimes"] as int[])
                {
                    m_commandTimes.Add(a);
                }
            }
        }
    }
    
	public void DeserializeJsonString( string jsonString )
	{
		Dictionary<string, object> dictionary = JsonFx.Json.JsonReader.Deserialize(jsonString) as Dictionary<string, object>;
		if ( dictionary.ContainsKey( "v" ) )
		{
			// A "v" of 2 loads through Deserialize_v2; a "v" of 1 or 3 matches neither branch, so
			// nothing is loaded and all fields keep their current values.
			if ( Convert.ToInt32( dictionary["v"] ) == VERSION )
			{
				Deserialize_v2( dictionary );
			}
		}
		else
		{
			// Data with no "v" key at all is read with the old layout.
			Deserialize_v0(dictionary);
		}
	}

	public Dictionary<string, object> GetAttackerModelSnapshot()
	{
		// The as cast gives null when the stored snapshot is not a Dictionary, for example before
		// any snapshot was set or loaded.
		return m_serializableAttackerModel as Dictionary<string, object>;
	}
	public List<IReplayCommand> GetCommands()
	{
		// Returns the stored list itself, so a caller's changes alter this replay's commands.
		return m_commands;
	}
	public List<int> GetCommandTimes()
	{
		return m_commandTimes;
	}
	
	public Dictionary<string, object> GetDefenderModelSnapshot ()
	{
		return m_serializableDefenderModel as Dictionary<string, object>;
	}
	
	public string GetJson()
	{
		// Serialises exactly the dictionary built by GetSaveObject, so the text always carries "v"
		// and is read back with Deserialize_v2.
		return JsonFx.Json.JsonWriter.Serialize( GetSaveObject() );
	}
	
	public double GetReplayStartTime()
	{
		return m_replayStartTime;
	}

    /// <summary>
    /// 描述：获取保存的数据
    /// </summary>
    /// <returns></returns>
	public Dictionary<string, object> GetSaveObject()
	{
        Dictionary<string, object> replayData = new Dictionary<string, object>();
        replayData["v"] = ReplayData.VERSION;

        //!!!在gameObj为null的地方，务必添加空的列表数据，不然在逆序列化的时候会出错!!!	
        replayData["worldObjects"] = new List<Dictionary<string, object>>();
        // The entities travel only in this nested string, which Deserialize_v2 parses again on
        // load.
        replayData["m_serializedInitialWorldObjects"] = m_serializedInitialWorldObjects;
        // Commands are converted through ReplayCommand.GetSaveObjectList while times are written
        // as the raw list; both keep the same order, so indexes still match after loading.
        replayData["commands"] = ReplayCommand.GetSaveObjectList( m_commands );
		replayData["commandTimes"] = m_commandTimes;
		replayData["m_serializableAttackerModel"] = m_serializableAttackerModel;

		replayData["m_serializableDefenderModel"] = m_serializableDefenderModel;
 		replayData["m_replayStartTime"] = (double)m_replayStartTime;
		// Written every time, although the loader also accepts data without it.
		replayData["m_startingRandomSeed"] = m_startingRandomSeed;
		replayData["m_serializableAttackerknapsack"] = m_serializableAttackerknapsack;
        replayData["m_serializableDefenderknapsack"] = m_serializableDefenderknapsack;

		return replayData;
	}
	
	public int GetStartingRandomSeed()
	{
		return m_startingRandomSeed;
	}
	
	public ICollection<EntityController> GetWorldObjects()
	{
		return m_worldObjects;
	}

	public void SetAttackerKnapsackSnapshot ( object serializableData )
	{
		// Snapshots are stored as given and written back unchanged by GetSaveObject; the knapsack
		// ones are handed to KnapsackGoodsDataManager only when loading.
		m_serializableAttackerknapsack = serializableData;
	}

    public void SetDefenderKnapsackSnapshot(object serializableData)
    {
        m_serializableDefenderknapsack = serializableData;
    }

	public void SetAttackerModelSnapshot ( object serializableData )
	{
		m_serializableAttackerModel = serializableData;
	}
	public void SetDefenderModelSnapshot ( object serializableData )
	{
        m_serializableDefenderModel = serializableData;
	}

    /// <summary>
    /// 描述：设置初始的单位，保存这些数据
    /// </summary>
    /// <param name="worldObjects"></param>
	public void SetInitialWorldObjects( ICollection<EntityController> worldObjects )
	{
		// Adds to the existing set instead of replacing it, so earlier entities stay included.
		foreach( var worldObject in worldObjects )
		{
			m_worldObjects.Add( worldObject );
		}
		
		// When the set is empty, m_savedWorldObjects keeps its previous value, which is null on a
		// fresh instance.
		if( m_worldObjects.Count > 0 )
		{
			m_savedWorldObjects = EntityController.GetSaveObjectList( m_worldObjects );
		}

        m_serializedInitialWorldObjects = JsonFx.Json.JsonWriter.Serialize(m_savedWorldObjects);

        // The start time is taken at this call, so calling it marks when the recording began.
        m_replayStartTime = Main.getTime();
	}
	
	public void SetStartingRandomSeed( int randomSeed )
	{
		// Only stored here and written by GetSaveObject; nothing in this class seeds a generator
		// with it.
		m_startingRandomSeed = randomSeed;
	}
}
