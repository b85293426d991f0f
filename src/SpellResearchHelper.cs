/*
 * Runs the research of one spell on an entity through a state machine with an idle and a
 * researching state. StartResearch records the start time and the spell, then charges the upgrade
 * cost. FixedUpdate ticks the machine, and while it is researching the tick handler finishes the
 * research once no time is left. DoResearchBuyThrough pays gems to finish early.
 * InitOnceOnCreateNew or deserialized data must provide m_stateMachine before any other call, and
 * GetSaveObject and LoadObject keep the spell, start time and next state as strings.
 */
using System;
using System.Collections.Generic;
using BgAnalysis;

[Serializable]
public class SpellResearchHelper : IHelper
{
    /// <summary>
    /// These names are written to the save data as nextState and compared against it after loading.
    /// </summary>
    const string STATE_IDLE = "idle";
    const string STATE_RESEARCHING = "researching";

    [UnityEngine.SerializeField]
    StateMachine m_stateMachine;

    EntityController ec;

    public SpellResearchHelper(EntityController containerController)
    {
        this.ec = containerController;
    }

    public void InitOnceOnCreateNew()
    {
        m_stateMachine = new StateMachine();
        m_stateMachine.register(STATE_IDLE);
        // The tick handler belongs to the researching state and calls FinishResearch as soon as
        // the time left reaches zero or less.
        m_stateMachine.register(STATE_RESEARCHING, StateMachine.ON_TICK, delegate()
        {
            if (GetResearchTimeLeft() <= 0)
            {
                FinishResearch();
            }
        });
    }

    public void FixedUpdate()
    {
        m_stateMachine.Tick();
    }

    public bool CanStartResearch(TagEnum spellType)
    {
        // Looks at nextState, so a start that has been requested but not yet entered already
        // blocks another start.
        return m_stateMachine.nextState == STATE_IDLE;
    }

    public void StartResearch(TagEnum spellType)
    {
        m_stateMachine.nextState = STATE_RESEARCHING;
        // Time left is start time plus upgrade time minus now: with start 100, upgrade time 60 and
        // now 130, 30 is left.
        m_startTime = Main.getTime();
        m_spellBeingResearched = spellType;
        Main.GetInstance().UpdateEntity(ec);

        TagEnum resourceType = SpellMgr.instance.GetUpgradeCostKey(spellType);
        int price = SpellMgr.instance.GetUpgradeCostAmount(spellType);
        int before = ec.pm.GetTotalStat(resourceType);
        int max = ec.pm.GetTotalMaxStat(resourceType);

        // The level reported is the current level plus one, which is the level this research
        // reaches.
        Analytics.Platform.SpendEvent("start", "spell_research", string.Empty, resourceType, price,
                                      Tag.GetStringFromTag(spellType), SpellMgr.instance.GetSpellLevel(spellType) + 1, 1, before, max);
        ec.pm.SimSubtract(resourceType, price);
        BackgroundAnalysis.StatisticsResourcesSub(resourceType, price, TagEnum.none);
        Main.GetInstance().SavePlayerState();
    }

    public bool CanResearchBuyThrough()
    {
        // A buy-through is allowed only while time is left and the gem balance covers the current
        // cost.
        return (GetResearchTimeLeft() > 0)
               && (GetResearchBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS));
    }

    public void DoResearchBuyThrough()
    {
        int before = ec.pm.GetTotalStat(TagEnum.GEMS);

        Analytics.Platform.SpendEvent("finish", "spell_research", string.Empty, TagEnum.GEMS, GetResearchBuyThroughCost(),
                                      Tag.GetStringFromTag(m_spellBeingResearched), SpellMgr.instance.GetSpellLevel(m_spellBeingResearched) + 1, 1, before, 0);
        ec.pm.SimSubtract(TagEnum.GEMS, GetResearchBuyThroughCost());
        BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, GetResearchBuyThroughCost(), TagEnum.time);

        FinishResearch();
    }

    public void FinishResearch()
    {


        // The upgrade and the message both use m_spellBeingResearched, so it is cleared only at
        // the end.
        SpellMgr.instance.UpgradeSpell(m_spellBeingResearched);
        m_stateMachine.nextState = STATE_IDLE;

        Main.GetInstance().UpdateEntity(ec);
        Main.GetInstance().SavePlayerState();
        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("spell_research_finished"),
                                        SpellMgr.instance.GetDisplayName(m_spellBeingResearched)));

        m_spellBeingResearched = TagEnum.NULL;
    }

    public bool IsResearching()
    {
        // Both states must be researching, so a start that has only set nextState still reads as
        // not researching.
        return m_stateMachine.currentState == STATE_RESEARCHING && m_stateMachine.nextState == STATE_RESEARCHING;
    }

    //This may be the spell that research has completed for, so ensure OK to read it before spell research completes.
    public TagEnum GetSpellBeingResearched()
    {
        return m_spellBeingResearched;
    }

    #region CanAdd/GetCost/GetTimeLeft

    public int GetSpellLevelAllowed(TagEnum spellType)
    {
        // Builds the stat tag from the spell name: a spell named "fireball" gives
        // "LEVEL_FIREBALL", which is looked up in the entity's max stats.
        TagEnum spellTag = Tag.GetTagFromString("LEVEL_" + Tag.GetStringFromTag(spellType).ToUpper());
        return ec.GetMaxStats().Get(spellTag);
    }

    public double GetResearchTime()
    {
        return SpellMgr.instance.GetUpgradeTime(m_spellBeingResearched);
    }

    #endregion

    #region Buy Through

    public float GetResearchTimeLeft()
    {
        // The result turns negative once the research time has passed, which the tick handler
        // treats as finished.
        return (float)(m_startTime + GetResearchTime() - Main.getTime());
    }

    public int GetResearchBuyThroughCost()
    {
        return BuyoutCalculator.ConvertTimeToGems(GetResearchTimeLeft());
    }

    #endregion

    #region Member Vars

    /// <summary>
    /// NULL whenever no research is running, both after FinishResearch and after Reset.
    /// </summary>
    TagEnum m_spellBeingResearched = TagEnum.NULL;

    double m_startTime = 0;

    #endregion

    public void OnRemovedFromSimulation()
    {
        Reset();
    }

    public object GetSaveObject()
    {
        Dictionary<string, object> o = new Dictionary<string, object>();
        o["m_spellBeingResearched"] = Tag.GetStringFromTag(m_spellBeingResearched);
        // Saved as text and read back with double.Parse in LoadObject.
        o["m_startTime"] = m_startTime.ToString();
        o["nextState"] = m_stateMachine.nextState;
        return o;
    }

    public void LoadObject(object obj)
    {
        Dictionary<string, object> o = obj as Dictionary<string, object>;
        // Input that is not a dictionary leaves the current state as it is.
        if (o != null)
        {
            m_spellBeingResearched = Tag.GetTagFromString((string)o["m_spellBeingResearched"]);
            m_startTime = double.Parse((string)o["m_startTime"]);
            m_stateMachine.nextState = (string)o["nextState"];
            // A saved "empty" state is treated as idle.
            if (m_stateMachine.nextState == "empty")
            {
                m_stateMachine.nextState = STATE_IDLE;
            }
            // Re-enters the state after nextState is restored, so the loaded state takes effect.
            m_stateMachine.ReenterCurrentState();
        }
    }

    public void Reset()
    {
        m_spellBeingResearched = TagEnum.NULL;
        m_startTime = 0;
        // Both states are set directly, so the machine is idle at once without waiting for a tick.
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
    }
}
