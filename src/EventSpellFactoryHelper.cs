/*
 * Keeps one spell in the player's inventory topped up to a configured amount, with a cooldown
 * between collections. CollectSpell fills the count up to amount and starts a regeneration of at
 * least 10 units of Main.getTime. The regeneration ends when the regenerating tick handler sees
 * the time elapse, or at once when gems are spent to finish early. The state name, m_startTime and
 * m_hideDisabledPick together decide what the guitar pick shows and whether harvesting is allowed.
 * InitOnceOnCreateNew must run before any member that uses m_overlay or the registered handlers.
 * Every member first checks its static hotfix delegate and, when it is set, forwards the whole
 * call to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using XLua;

[Hotfix]
public class EventSpellFactoryHelper : IHelper
{
    /// <summary>
    /// Both state names are registered with m_stateMachine and written into the save object as the
    /// string itself, so changing either value changes what LoadObject has to read back.
    /// </summary>
    public const string STATE_READY = "state_ready";
    public const string STATE_REGENERATING = "state_regenerating";
    private EntityController ec;
    private StateMachine m_stateMachine;
    /// <summary>
    /// Main.getTime value at which the current regeneration began; OnCooldown, GetRegenTimeLeft and
    /// the regenerating tick handler all measure elapsed time from it.
    /// </summary>
    private double m_startTime;
    /// <summary>
    /// Set by OnAddedToSimulation; until then FixedUpdate never ticks the state machine.
    /// </summary>
    private bool m_inSimulation;
    private Overlay m_overlay;
    private GuitarPickController m_guitarPick;
    /// <summary>
    /// Set when CollectSpell found no room. While it is set, ProcessGuitarPick keeps the pick
    /// hidden instead of showing a disabled background. It clears once room appears or Reset runs.
    /// </summary>
    private bool m_hideDisabledPick;

    public EventSpellFactoryHelper(EntityController ec)
    {
        // Unlike the other members, the constructor always runs its own body first and only then
        // calls the hotfix delegate with the same entity.
        this.ec = ec;
        m_stateMachine = new StateMachine();
        if (_c__Hitfix0_ctor != null)
            _c__Hitfix0_ctor.Invoke(this, ec);
    }

    public int amount
    {
        get
        {
            if (__Hitfix0_get_amount != null)
                return __Hitfix0_get_amount.Invoke(this);
            return Config().amount;
        }
    }

    public double regenTime
    {
        get
        {
            if (__Hitfix0_get_regenTime != null)
                return __Hitfix0_get_regenTime.Invoke(this);
            return Config().regenTime;
        }
    }

    public TagEnum spell
    {
        get
        {
            if (__Hitfix0_get_spell != null)
                return __Hitfix0_get_spell.Invoke(this);
            // The tag name is the configured spell, an underscore and ec.pm.GetAge() minus 4:
            // spell "s" with GetAge() returning 6 looks up "s_2". The same tag is used for
            // counting, adding and naming the spell.
            return Tag.GetTagFromString(Config().spell + "_" + (ec.pm.GetAge() - 4));
        }
    }


    public bool CanBuyThrough()
    {
        if (__Hitfix0_CanBuyThrough != null)
            return __Hitfix0_CanBuyThrough.Invoke(this);

        // Requires the regenerating state and a cost no higher than the gem total, so a cost equal
        // to the gems (5 and 5) still passes. Unlike OnCooldown, this does not check elapsed time.
        return m_stateMachine.currentState == STATE_REGENERATING && !(ec.GetJobBuyThroughCost() > ec.pm.GetTotalStat(TagEnum.GEMS));
    }

    public bool CanHarvest()
    {
        if (__Hitfix0_CanHarvest != null)
            return __Hitfix0_CanHarvest.Invoke(this);

        // Refused in map editor mode and while the cooldown runs. Once the time has elapsed it is
        // allowed even before the state has switched to ready.
        return !GlobalVars.inMapEditorMode && !OnCooldown();
    }

    public void CollectSpell()
    {
        if (__Hitfix0_CollectSpell != null)
        {
            __Hitfix0_CollectSpell.Invoke(this);
            return;
        }
        bool anyAdded = false;
        // Fills up to amount rather than adding amount: with amount 5 and 2 held, toAdd is 3. If
        // the count already meets or exceeds amount, toAdd is zero or negative and the loop adds
        // nothing.
        int toAdd = amount - SpellMgr.instance.GetSpellCount(spell);
        int i = 0;
        while (i < toAdd)
        {
            SpellMgr.instance.AddToSpellInventory(spell);
            anyAdded = true;
            ++i;
        }
        if (anyAdded)
        {
            // The message reports toAdd, the number actually added, not the configured amount.
            string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_received_bonus"), toAdd, (object) SpellConfig.Get(spell).GetDisplayName());
            ec.AddBubbleText(message);
            // The cooldown restarts from now. The entity is updated and the player model saved
            // only when something was added.
            m_startTime = Main.getTime();
            m_stateMachine.nextState = STATE_REGENERATING;
            m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);

            if (m_guitarPick != null)
                Util.DisableGameObject(m_guitarPick.gameObject);

            Main.GetInstance().UpdateEntity(ec);
            Main.GetInstance().SavePlayerModel();
        }
        else
        {
            // Nothing was added, so the flag keeps ProcessGuitarPick from showing the pick again
            // until there is room. The error message appears only when a pick exists.
            m_hideDisabledPick = true;
            if (m_guitarPick != null)
            {
                Util.DisableGameObject(m_guitarPick.gameObject);
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_spell_cap_error"), SpellConfig.Get(spell).GetDisplayName()));
            }
        }
    }


    public EventSpellFactoryHelperConfig Config()
    {
        if (__Hitfix0_Config != null)
            return __Hitfix0_Config.Invoke(this);

        // amount, regenTime and spell all read through here on every access, so nothing from the
        // config is cached in this helper.
        return ec.c.eventSpellFactoryHelperConfig;
    }

    public void DoJobBuyThrough()
    {
        if (__Hitfix0_DoJobBuyThrough != null)
        {
            __Hitfix0_DoJobBuyThrough.Invoke(this);
            return;
        }

        // Gems are read before the subtraction, so the spend event reports the balance held at
        // purchase time.
        var gems = ec.pm.GetTotalStat(TagEnum.GEMS);
        Analytics.Platform.SpendEvent(
            "finish",
            "gatherable",
            string.Empty,
            TagEnum.GEMS,
            ec.GetJobBuyThroughCost(),
            Tag.GetStringFromTag(ec.entityId), 
            ec.GetLevel(), 
            1,
            gems,
            0,
            null);

        // This method does not check the gem total itself; CanBuyThrough is the check for that.
        // The charge happens before ForceToBeReady ends the cooldown.
        ec.pm.SimSubtract(TagEnum.GEMS, ec.GetJobBuyThroughCost());
        ForceToBeReady();

        GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(ec.GetJobBuyThroughCost());
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, ec.GetJobBuyThroughCost(), TagEnum.time);
    }

    private void EnsureGuitarPick()
    {
        if (__Hitfix0_EnsureGuitarPick != null)
        {
            __Hitfix0_EnsureGuitarPick.Invoke(this);
            return;
        }
        // Created once and reused. ProcessGuitarPick and OnAddedToSimulation both call this, so
        // the pick exists before they enable or hide it.
        if (m_guitarPick == null)
        {
            m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Event_French_Consulate);
        }
    }    

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        if (__Hitfix0_FillActionIconDataList != null)
        {
            __Hitfix0_FillActionIconDataList.Invoke(this, actionIconDataList);
            return;
        }
        // The finish action is offered only while the cooldown runs. Its closure checks
        // affordability again when clicked, since gems can change after the list is built.
        if (OnCooldown())
        {
            ActionIconData finishAction = new ActionIconData()
            {
                id = "action_finish",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish"),
                icon = "finish",
                cost = ec.GetJobBuyThroughCost(),
                costType = TagEnum.GEMS,
                action = () => {
                    if (ec.CanBuyThrough())
                        ec.DoBuyThrough();
                    else
                        WinMgr.GetInstance().NotEnoughCrowns();
                }
            };
            actionIconDataList.Add(finishAction);
        }
    }

    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        if (__Hitfix0_FillInfoBarDataList != null)
        {
            __Hitfix0_FillInfoBarDataList.Invoke(this, infoBarDataList);
            return;
        }
        string subtitle = SpellConfig.Get(spell).GetDisplayName();
        // The title is the configured fill target with a plus sign, not the number the next
        // collect would add.
        string title = "+" + amount.ToDelimitedString();
        InfoBarData infoBarDataItem = new InfoBarData
        {
            subtitle = subtitle,
            title = title,
            spriteId = "icon_action_troop_type_b",
        };
        infoBarDataList.Add(infoBarDataItem);
    }

    private void FinishRegenerate()
    {
        if (__Hitfix0_FinishRegenerate != null)
        {
            __Hitfix0_FinishRegenerate.Invoke(this);
            return;
        }
        // The machine heads to ready, the cooldown bar is hidden, and the pick is refreshed for
        // the current room. Then state is saved and the entity updated.
        m_stateMachine.nextState = STATE_READY;
        m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);

        ProcessGuitarPick();

        Main.GetInstance().SavePlayerState();
        Main.GetInstance().UpdateEntity(ec);
    }

    public void FixedUpdate()
    {
        if (__Hitfix0_FixedUpdate != null)
        {
            __Hitfix0_FixedUpdate.Invoke(this);
            return;
        }
        // This is the only Tick call in this class, so nothing advances outside the simulation or
        // away from peaceful home. Elapsed time still accrues because it is measured from
        // m_startTime.
        if (m_inSimulation && Main.GetInstance().IsAtPeacefulHome())
            m_stateMachine.Tick();
    }

    public void ForceToBeReady()
    {
        if (__Hitfix0_ForceToBeReady != null)
        {
            __Hitfix0_ForceToBeReady.Invoke(this);
            return;
        }
        // FinishRegenerate refreshes the pick and saves. Reset then clears m_hideDisabledPick and
        // sets currentState as well as nextState to ready, so OnCooldown and CanBuyThrough see
        // ready immediately.
        FinishRegenerate();
        Reset();

        m_overlay.SetProgressBarActive(false);
    }

    private double GetRegenTime()
    {
        if (__Hitfix0_GetRegenTime != null)
            return __Hitfix0_GetRegenTime.Invoke(this);

        // Clamped to at least 10: a regenTime of 0, the config default when no time is given,
        // yields 10, while 3600 stays 3600.
        return Mathf.Max(10f, (float)regenTime);
    }

    public double GetRegenTimeLeft()
    {
        if (__Hitfix0_GetRegenTimeLeft != null)
            return __Hitfix0_GetRegenTimeLeft.Invoke(this);

        // Regeneration 60 begun at 100 with the time now 130 leaves 30. The result goes negative
        // after the time passes and before the tick handler finishes the regeneration.
        return GetRegenTime() - (Main.getTime() - m_startTime);
    }

    public object GetSaveObject()
    {
        if (__Hitfix0_GetSaveObject != null)
            return __Hitfix0_GetSaveObject.Invoke(this);

        // Saves nextState rather than currentState, plus the start time as text; LoadObject reads
        // both keys back.
        Dictionary<string, object> state = new Dictionary<string, object>();
        state["nextState"] = m_stateMachine.nextState;
        state["m_startTime"] = m_startTime.ToString();
        return state;
    }

    public void InitOnceOnCreateNew()
    {
        if (__Hitfix0_InitOnceOnCreateNew != null)
        {
            __Hitfix0_InitOnceOnCreateNew.Invoke(this);
            return;
        }
        // The overlay is fetched only here, so every member that uses m_overlay depends on this
        // having run first.
        m_overlay = ec.GetOverlayComponent();
        // Entering ready refreshes the pick. The regenerating tick handler ends the cooldown once
        // elapsed time reaches GetRegenTime: a start of 100 with regeneration 60 finishes at time
        // 160 or later.
        m_stateMachine.register(STATE_READY,
            StateMachine.ON_ENTER, () => { ProcessGuitarPick(); }
        );
        m_stateMachine.register(STATE_REGENERATING,
            StateMachine.ON_TICK, () => {
                    if (Main.getTime() - m_startTime >= GetRegenTime()) 
                        FinishRegenerate();
          }
        );
    }

    public void LoadObject(object saveObject)
    {
        if (__Hitfix0_LoadObject != null)
        {
            __Hitfix0_LoadObject.Invoke(this, saveObject);
            return;
        }
        // The "nextState" key is optional, but "m_startTime" must be present. A saved "empty"
        // state becomes ready before ReenterCurrentState is called.
        Dictionary<string, object> state = saveObject as Dictionary<string, object>;
        if (state.ContainsKey("nextState"))
            m_stateMachine.nextState = (string)state["nextState"];

        m_startTime = double.Parse((string)state["m_startTime"]);
        if (m_stateMachine.nextState == "empty")
            m_stateMachine.nextState = STATE_READY;

        m_stateMachine.ReenterCurrentState();
    }

    public void OnAddedToSimulation()
    {
        if (__Hitfix0_OnAddedToSimulation != null)
        {
            __Hitfix0_OnAddedToSimulation.Invoke(this);
            return;
        }
        m_inSimulation = true;

        EnsureGuitarPick();
        // Away from peaceful home, the pick is hidden right after it is ensured.
        if (!Main.GetInstance().IsAtPeacefulHome() && m_guitarPick != null && m_guitarPick.gameObject.activeSelf)
            Util.DisableGameObject(m_guitarPick.gameObject);
    }

    public bool OnCooldown()
    {
        if (__Hitfix0_OnCooldown != null)
            return __Hitfix0_OnCooldown.Invoke(this);

        // True only while regenerating and still under GetRegenTime: for a start of 100 and
        // regeneration 60, it is true at 159 and false from 160 on.
        return m_stateMachine.currentState == STATE_REGENERATING && Main.getTime() - m_startTime < GetRegenTime();
    }

    public void OnNewWorldWakeup()
    {
        if (__Hitfix0_OnNewWorldWakeup != null)
        {
            __Hitfix0_OnNewWorldWakeup.Invoke(this);
            return;
        }
        if (!Main.GetInstance().IsAtPeacefulHome())
        {
        }
    }

    private void ProcessGuitarPick()
    {
        if (__Hitfix0_ProcessGuitarPick != null)
        {
            __Hitfix0_ProcessGuitarPick.Invoke(this);
            return;
        }
        // Room is how many spells could still be added; with amount 3 and 3 held, room is 0 and
        // hasRoom is false.
        int room = amount - SpellMgr.instance.GetSpellCount(spell);
        bool hasRoom = true;
        if (room < 1)
            hasRoom = false;

        // Normally the pick is shown, with an enabled or disabled background depending on room.
        if (!m_hideDisabledPick)
        {
            EnsureGuitarPick();
            Util.EnableGameObject(m_guitarPick.gameObject);

            if (hasRoom)
                m_guitarPick.ShowEnabledBackground();
            else
                m_guitarPick.ShowDisabledBackground();
        }
        else
        {
            // After a full-inventory collect the pick stays hidden. When room appears, only the
            // flag clears here, and the pick is shown on the next call.
            if (hasRoom)
                m_hideDisabledPick = false;
            else if (m_guitarPick != null)
                Util.DisableGameObject(m_guitarPick.gameObject);
        }
    }
    

    public void Reset()
    {
        if (__Hitfix0_Reset != null)
        {
            __Hitfix0_Reset.Invoke(this);
            return;
        }
        // Puts the machine straight into ready with no cooldown and allows the pick to be shown
        // again.
        m_hideDisabledPick = false;

        m_stateMachine.currentState = m_stateMachine.nextState = STATE_READY;
    }

    public void Select()
    {
        if (__Hitfix0_Select != null)
        {
            __Hitfix0_Select.Invoke(this);
            return;
        }
        // Only the regenerating state shows the cooldown bar on select, and Unselect hides it for
        // the same state.
        switch (m_stateMachine.currentState)
        {
            case STATE_REGENERATING:
                m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
                break;
        }
    }

    public bool ShouldHarvestOnTap()
    {
        if (__Hitfix0_ShouldHarvestOnTap != null)
            return __Hitfix0_ShouldHarvestOnTap.Invoke(this);

        // Taps harvest only while the pick is visible, so hiding it, through m_hideDisabledPick or
        // away from peaceful home, also stops tap harvesting.
        return m_guitarPick != null && m_guitarPick.gameObject.activeSelf;
    }

    public void Unselect()
    {
        if (__Hitfix0_Unselect != null)
        {
            __Hitfix0_Unselect.Invoke(this);
            return;
        }
        switch (m_stateMachine.currentState)
        {
            case STATE_REGENERATING:
                m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
                break;
        }
    }

    public void Update()
    {
        if (__Hitfix0_Update != null)
        {
            __Hitfix0_Update.Invoke(this);
            return;
        }
        // Each frame during the cooldown, the slider shows remaining over total time: 30 left of
        // 60 gives 0.5, so it shrinks toward zero.
        if (OnCooldown())
        {
            m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(GetRegenTimeLeft()));
            m_overlay.UpdateProgressBarSlider((float)(GetRegenTimeLeft() / GetRegenTime()));
        }
    }

    private void UpdateProgressBar()
    {
        if (__Hitfix0_UpdateProgressBar != null)
        {
            __Hitfix0_UpdateProgressBar.Invoke(this);
            return;
        }
        double elapsed = Main.getTime() - m_startTime;
        double duration = GetRegenTime();
        if (duration > 0)
        {
            m_overlay.UpdateProgressBarSlider((float)(Math.Min(elapsed, duration) / duration));
            m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(Math.Round(duration - elapsed)));
        }
    }

    /// <summary>
    /// Per-member hotfix delegates; each stays null unless set at runtime, and then the matching
    /// member forwards to it.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_amount;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_get_regenTime;
    private static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_get_spell;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanBuyThrough;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanHarvest;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CollectSpell;
    private static XLua.__Gen_Hotfix_Delegate1092 __Hitfix0_Config;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DoJobBuyThrough;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_EnsureGuitarPick;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillActionIconDataList;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillInfoBarDataList;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FinishRegenerate;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ForceToBeReady;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_GetRegenTime;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_GetRegenTimeLeft;
    private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitOnceOnCreateNew;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoadObject;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnAddedToSimulation;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_OnCooldown;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnNewWorldWakeup;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ProcessGuitarPick;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Select;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_ShouldHarvestOnTap;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Unselect;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateProgressBar;
}
