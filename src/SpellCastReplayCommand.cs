using System.Collections.Generic;

//When a Spell is cast the actual Cast action is queued to happen at the end of the simulation
//In some cases, 'pause' modes can leave simulation ticks stalled, such that the cast action is queued, but never makes it into action
//For this reason we have to save the casting of Spells as distinct replay events

public class SpellCastReplayCommand : IReplayCommand
{
    public const string TYPE = "SpellCastReplayCommand";

    private SpellMgr.CastSpellConfig m_castSpellConfig;

    public SpellCastReplayCommand()
    { //needed by loadobject
    }

    public SpellCastReplayCommand(SpellMgr.CastSpellConfig castSpellConfig)
    {
        m_castSpellConfig = castSpellConfig;
    }

    public void Execute()
    {
	    // Casts immediately instead of queueing, so the replay does not depend on the
	    // end-of-simulation queue that pause modes can stall.
	    Main.GetInstance().InternalCastQueuedSpellNow(m_castSpellConfig);	    
    }

    public object GetSaveObject()
    {
        System.Collections.Generic.Dictionary<string, object> saveData = new System.Collections.Generic.Dictionary<string, object>();
        saveData["type"] = TYPE;
        saveData["posX"] = m_castSpellConfig.posX.ToString(System.Globalization.CultureInfo.InvariantCulture);
        saveData["posY"] = m_castSpellConfig.posY.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // Every field is stored as a string and parsed back in LoadObject, so these keys and
        // formats must stay in step with it.
        saveData["spell"] = m_castSpellConfig.spellToCast.ToString();
        saveData["attacker"] = m_castSpellConfig.attacker.ToString();
        saveData["spellFromGeneral"] = m_castSpellConfig.spellFromGeneral.ToString();
        saveData["ignoreCooldown"] = m_castSpellConfig.ignoreCooldown.ToString();
        saveData["ignoreSpellPoint"] = m_castSpellConfig.ignoreSpellPoint.ToString();
        saveData["passive"] = m_castSpellConfig.passive.ToString();

        return saveData;
    }

    public void LoadObject(object _data)
    {
        Dictionary<string, object> data = _data as Dictionary<string, object>;

        // The spell tags are rebuilt from their names through Tag.GetTagFromString; float.Parse
        // and bool.Parse throw on a missing or malformed value.
        SpellMgr.CastSpellConfig castSpellConfig = new SpellMgr.CastSpellConfig
        {
            spellToCast = Tag.GetTagFromString(data["spell"] as string),
            posX = float.Parse(data["posX"] as string, System.Globalization.CultureInfo.InvariantCulture),
            posY = float.Parse(data["posY"] as string, System.Globalization.CultureInfo.InvariantCulture),
            attacker = bool.Parse(data["attacker"] as string),
            spellFromGeneral = Tag.GetTagFromString(data["spellFromGeneral"] as string),
            ignoreCooldown = bool.Parse(data["ignoreCooldown"] as string),
            ignoreSpellPoint = bool.Parse(data["ignoreSpellPoint"] as string),
            passive = bool.Parse(data["passive"] as string)
        };
        
        m_castSpellConfig = castSpellConfig;
    }

    public void SetPlayerModel(PlayerModel pm)
    {
        //not needed
    }
}
