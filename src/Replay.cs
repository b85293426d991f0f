/*
 * Holds a recorded battle: the two players, when it was made, a loot summary, and the command data
 * fetched from the server, and plays those commands back in step with the simulation. LoadObject
 * restores the metadata, and LoadDataBlob or InitializeForPlayback then fetches the command data
 * asynchronously. StartPlayback reads that data, so it belongs after the callback. Tick is then
 * called once per fixed update with the current count and runs each command stamped with that
 * count. Command times are counts of fixed updates, converted to seconds with the physics
 * timestep.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Replay {

    /// <summary>
    /// Saved as "VER"; LoadObject compares the stored value against 1 and 2 to decide which later
    /// fields exist.
    /// </summary>
    public static int REPLAY_VERSION = 4; //4 added startingRandomSeed
    
    private int m_replayId;
    public double timeCreated;
    public PlayerID attacker;
    public PlayerID defender;
	public int startingRandomSeed;
    public ReplaySummary summary;
    public ReplayData data;
    public string m_replayUrl;
    public string error;

    /// <summary>
    /// Parallel to m_playbackCommands: entry i is the fixed-update count at which command i runs,
    /// read in ascending order by Tick.
    /// </summary>
    private List<int> m_playbackCommandTimes;
    private List<IReplayCommand> m_playbackCommands;
    private Action<IReplayCommand> m_ExecuteCommand;

    private bool m_isInPlayback;
    /// <summary>
    /// Index where the next Tick resumes scanning, so commands already passed are not checked
    /// again.
    /// </summary>
    private int m_lastIdx;
    private int m_version;

    private bool m_hasAttackStarted;

    private int m_firstCommandTime;
    private int m_lastCommandTime;

	/// <summary>
	/// Set by StartPlayback when the recording holds at most one command.
	/// </summary>
	private bool m_battleHasNoCommands = false;
	
    public Replay()
    {
        attacker = new PlayerID();
        defender = new PlayerID();
        summary = new ReplaySummary();
        data = new ReplayData();
        m_version = REPLAY_VERSION - 1; //guarantee a version check
    }

    public void CreateUniqueId()
    {
        //Since we don't have access to the replay id that the server will assign us later on, we have to compute a unique one.
        //That at least has a decent chance of being unique.  We're including the names of the players, the time the replay was made
        //and a random float component
        m_replayId = (attacker.name + defender.name + timeCreated.ToString() + Util.RandomFloatBetween(0, 1).ToString()).GetHashCode();
    }

    public int GetUniqueId()
    {
        // Zero is the unset value, so reading the id before CreateUniqueId or LoadObject has set
        // it throws.
        if (m_replayId == 0)
        {
            throw new Exception("Trying to get before create or load");
        }
        return m_replayId;
    }

    public bool HasAttackStarted()
    {
        return m_hasAttackStarted;
    }

    public double GetCommandTimeInSeconds(int commandTime)
    {
        // Example: with a 0.02 s timestep, a command at count 150 is 3.0 s into the battle.
        return (double)commandTime * Time.fixedDeltaTime;
    }

    public double GetFirstCommandTimeInSeconds()
    {
        return GetCommandTimeInSeconds(m_firstCommandTime);
    }

    public double GetLastCommandTimeInSeconds()
    {
        return GetCommandTimeInSeconds(m_lastCommandTime);
    }

    public void InitializeForPlayback(Action OnComplete)
    {
        LoadDataBlob(() => { OnComplete(); });
    }
    public void LoadDataBlob(Action OnComplete)
    {
        // data is replaced only when the server calls back, so anything reading it must wait for
        // OnComplete.
        Main.GetInstance().GetServer().GetReplayDataBlob(this,(ReplayData dataBlob) =>
        {
            this.data = dataBlob;
            OnComplete();
        });
    }

    public object GetSaveObject()
    {
        Dictionary<string, object> saveData = new Dictionary<string, object>();

        saveData["m_replayId"] = m_replayId;
        saveData["attackerName"] = this.attacker.name;
        saveData["defenderName"] = this.defender.name;
        saveData["timeCreated"] = timeCreated;
        saveData["summary"] = summary.GetSaveObject();
        saveData["VER"] = REPLAY_VERSION;
        saveData["attackerId"] = attacker.id;
        saveData["defenderId"] = defender.id;
        saveData["replayUrl"] = m_replayUrl;
        saveData["startingRandomSeed"] = startingRandomSeed;

        return saveData;
    }

    public void LoadObject(Dictionary<string, object> data)
    {
        // The direct casts need exactly a boxed int or double in the dictionary; the seed below
        // goes through Convert and accepts other numeric types.
        m_replayId = (int)data["m_replayId"];
        attacker.name = data["attackerName"] as string;
        defender.name = data["defenderName"] as string;
        timeCreated = (double)data["timeCreated"];
		
		// Saves written before version 4 have no seed, and the field keeps its current value.
		if (data.ContainsKey("startingRandomSeed"))
			startingRandomSeed = Convert.ToInt32(data["startingRandomSeed"]);
		
        summary.LoadObject(data["summary"] as Dictionary<string, object>);
        // Example: VER 2 restores both player ids but not m_replayUrl; VER 3 or higher restores
        // the url too. With no VER, neither is read.
        if (data.ContainsKey("VER"))
        {
            m_version = (int)data["VER"];
            if (m_version > 1)
            {
                attacker.id = (int)data["attackerId"];
                defender.id = (int)data["defenderId"];
            }
            if (m_version > 2)
            {
                m_replayUrl = (string)data["replayUrl"];
            }

        }
    }

    public void StartPlayback()
    {
        this.m_playbackCommands = this.data.GetCommands();
        this.m_playbackCommandTimes = this.data.GetCommandTimes();

        this.m_isInPlayback = true;
        // Throws on an empty time list; the last time is what the end check in Tick compares
        // against.
        this.m_firstCommandTime = this.m_playbackCommandTimes[0];
        this.m_lastCommandTime = this.m_playbackCommandTimes[this.m_playbackCommandTimes.Count - 1];
        this.m_lastIdx = 0;

        Main.GetInstance().SetReplayStartTime(data.GetReplayStartTime());

        // A recording with a single command is treated the same as one with none.
        if (this.m_playbackCommands.Count <= 1)
        {
            this.m_battleHasNoCommands = true;
        }
    }

    public void Tick(int fixedUpdateCount)
    {
        bool hasCommandForThisTick = false;
        if (this.m_isInPlayback)
        {
            // Example with times [0, 5, 5, 9]: tick 0 runs index 0 and stops at index 1. Tick 5
            // runs indexes 1 and 2 and stops at 3. A time already passed without a matching tick
            // is skipped, not run late.
            for (int i = this.m_lastIdx; i < this.m_playbackCommandTimes.Count; i++)
            {
                if (this.m_playbackCommandTimes[i] > fixedUpdateCount)
                {
                    this.m_lastIdx = i;
                    break;
                }
                else if (this.m_playbackCommandTimes[i] == fixedUpdateCount)
                {
                    this.m_playbackCommands[i].Execute();
                    m_hasAttackStarted = true;
                    hasCommandForThisTick = true;
                }
            }
        }

		// This is checked on every call, so GoHomeFromBattle is requested again each tick while
		// the flag stays set.
		if (m_battleHasNoCommands)
		{
			Main.GetInstance().GoHomeFromBattle();
		}
		
        // Example: with a last time of 9, tick 10 has no command and is past it, so playback stops
        // and the replay ends.
        if (hasCommandForThisTick == false && fixedUpdateCount > this.m_lastCommandTime) //If there is no longer a command for this tick, then... 
        {
            this.m_isInPlayback = false;
            Main.GetInstance().battleMgr.EndReplay();
        }
    }
}


public class ReplaySummary
{
    public int goldAmount;
    public int elixirAmount;
    public int darkElixirAmount;
    public int trophiesAmount;
    public int starCount;
    public int percentDamage;
    public string attackerName;
    public string defenderName;

    public object GetSaveObject()
    {
        Dictionary<string, object> saveData = new Dictionary<string, object>();

        saveData["goldAmount"] = goldAmount;
        saveData["elixirAmount"] = elixirAmount;
        saveData["darkElixirAmount"] = darkElixirAmount;
        saveData["trophiesAmount"] = trophiesAmount;
        saveData["starCount"] = starCount;
        saveData["attackerName"] = attackerName;
        saveData["defenderName"] = defenderName;

        return saveData;
    }

    public void LoadObject(Dictionary<string, object> data)
    {
        // Each amount must be stored as a boxed int; the direct casts throw on any other numeric
        // type.
        goldAmount = (int)data["goldAmount"];
        elixirAmount = (int)data["elixirAmount"];
        darkElixirAmount = (int)data["darkElixirAmount"];
        trophiesAmount = (int)data["trophiesAmount"];
        starCount = (int)data["starCount"];
        attackerName = data["attackerName"] as string;
        defenderName = data["defenderName"] as string;
    }
}
//Interface for commands executed during battle
public interface IReplayCommand
{
    void Execute();
    /// <summary>
    /// Commands that act for a player, such as a mercenary drop, need this set before Execute is
    /// called.
    /// </summary>
    void SetPlayerModel(PlayerModel pm);
    object GetSaveObject();
    void LoadObject(object data);
}

public class ReplayCommand
{
    public ReplayCommandType type;

    public static List<object> GetSaveObjectList(List<IReplayCommand> commands)
    {
        List<object> commandList = new List<object>();
        foreach (IReplayCommand command in commands)
        {
            // Keeps the input order, one save object per command.
            commandList.Add(command.GetSaveObject());
        }
        return commandList;
    }

    public object GetSaveObject()
    {
        return this;
    }
}
