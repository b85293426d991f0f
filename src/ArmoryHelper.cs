/*
 * Tracks one building's research of a troop, spell, general, factory unit or aircraft: it charges
 * the cost, waits out a timed state, then applies the upgrade, grants XP and refreshes the UI. A
 * StateMachine moves through idle, researching and finished_researching, and its handlers drive
 * the progress bar and the finished marker. StartResearch, CancelResearch, DoBuyThrough and
 * FinishResearch set nextState and change the stored item, and GetSaveObject and LoadObject carry
 * that item, the start time and nextState across sessions. The start time is kept in a FuzzedLong
 * that uses coefficients shared by every instance. FixedUpdate ticks the machine and, at home, now
 * and then shows a reminder to research when something is affordable.
 */
using System.Collections.Generic;
using System;

public class ArmoryHelper : IHelper {

/// <summary>
/// Inputs for armoryCoefficients, which the static constructor builds once; every instance's start
/// time is read and written with these same coefficients.
/// </summary>
private const int FAKE_RANDOM = 0x75BCD15;
    private const uint XOR1 = 304157114u;
    private const uint XOR2 = 2720185275u;
    /// <summary>
    /// Static and shared, and passed by ref to each FuzzedLong Get and Set call for the research
    /// start time.
    /// </summary>
    public static FuzzingCoefficients armoryCoefficients;

    /// <summary>
    /// The item being researched, or TagEnum.NULL when there is none; FinishResearch and
    /// CancelResearch clear it, and StartResearch sets it only on the timed path.
    /// </summary>
    private TagEnum m_itemBeingResearched;
    /// <summary>
    /// Holds the value behind m_researchStartTime, starting at 0.
    /// </summary>
    private FuzzedLong fuzzedResearchStartTime = FuzzedLong.Create(ref armoryCoefficients, 0);
    public static string STATE_IDLE = "idle";
		public static string STATE_RESEARCHING = "researching";
    public static string STATE_FINISHED_RESEARCHING = "finished_researching";

    /// <summary>
    /// nextState holds a requested transition and currentState the active one; the query methods
    /// read one or the other on purpose.
    /// </summary>
    StateMachine m_stateMachine;
    /// <summary>
    /// TagEnum.troop, TagEnum.spell or TagEnum.NULL; it picks which config supplies cost, duration
    /// and level, and generals, factory units and aircraft count as troop.
    /// </summary>
    TagEnum m_researchType;
    EntityController ec;
    /// <summary>
    /// The reminder fires once Main.getTime() minus this start exceeds m_reminderInterval.
    /// </summary>
    double m_reminderStartTime;
    double m_reminderInterval;
    /// <summary>
    /// Set when a reminder roll misses, so the next due reminder is shown without a roll.
    /// </summary>
    bool m_force;
    GuitarPickController m_guitarPick;
    /// <summary>
    /// New helpers start idle, and no state handlers exist until InitOnceOnCreateNew registers
    /// them.
    /// </summary>
    public ArmoryHelper (EntityController ec) {
       
        this.ec = ec;
        this.m_stateMachine = new StateMachine();
        this.m_stateMachine.profilerId = this.GetType().ToString();
        this.m_stateMachine.currentState = this.m_stateMachine.nextState = STATE_IDLE;
    }

    static ArmoryHelper()
    {
     	armoryCoefficients = new FuzzingCoefficients(){
            random = FAKE_RANDOM,
            xor1 = XOR1,
            xor2= XOR2
        };   
    }

    /// <summary>
    /// Reads and writes go through the shared coefficients; the setter casts to long, so fractional
    /// seconds are lost, for example 1234.9 is stored as 1234.
    /// </summary>
    private double m_researchStartTime
    {
        get
        {
            return fuzzedResearchStartTime.Get(ref armoryCoefficients);
        }
        set
        {
            fuzzedResearchStartTime.Set(ref armoryCoefficients, (long)value);
        }
    }

    // STATES
    public void InitOnceOnCreateNew()
    {
     	// The researching enter handler shows the progress bar with the item's sprite, except on
     	// castle entities. For a troop the sprite level is the config upgrade level, plus one if
     	// the troop is already unlocked, so a troop at level 3 shows its level 4 sprite.
     	this.m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, delegate () {
        });
        
        this.m_stateMachine.register(STATE_RESEARCHING, StateMachine.ON_ENTER, delegate () {
            if (!this.ec.GetTagComponent().HasTag(TagEnum.castle)) {
                this.ec.GetOverlayComponent().SetProgressBarActive(true, TagEnum.progress_bar_research);
                string spriteNameMedium = string.Empty;
                if (this.m_researchType == TagEnum.troop) {
                    int level = TroopConfig.GetUpgradeLevel(this.m_itemBeingResearched);
                    if (ec.pm.IsTroopUnlocked(this.m_itemBeingResearched)) {
                        level = level + 1;
                    }
                    spriteNameMedium = Util.GetUnitSpriteName(this.m_itemBeingResearched, level, string.Empty);
                    if (string.IsNullOrEmpty(spriteNameMedium)) {
                        DBG.Log("Missing unit sprite name: " + this.m_itemBeingResearched + " level: " + level, DBG.LogSeverity.ERROR);
                    }

                }
                else if (this.m_researchType == TagEnum.spell) {
                    spriteNameMedium = (Tag.GetStringFromTag(this.m_itemBeingResearched));
                    if (string.IsNullOrEmpty(spriteNameMedium)) {
                        DBG.Log("Missing research type sprite: " + this.m_itemBeingResearched, DBG.LogSeverity.ERROR);
                    }
                }
                else {
                    DBG.Log("Something very wrong has happened", DBG.LogSeverity.ERROR);
                }
                this.ec.GetOverlayComponent().SetProgressBarIcon(spriteNameMedium, "isSpriteLarge");
            }
        });
        // Each tick compares time left with the full duration. At zero or less it requests
        // finished_researching and hides the bar. Otherwise, for a non-castle entity with a
        // positive duration, it fills the slider to 1 - left/total, for example 150 of 600 seconds
        // left gives 0.75, and writes the rounded seconds into the label.
        this.m_stateMachine.register(STATE_RESEARCHING, StateMachine.ON_TICK, delegate () {
            float curTime = GetResearchTimeLeft();
            float initTime = (float)this.GetResearchTime();
            if (curTime <= 0) {
                this.m_stateMachine.nextState = STATE_FINISHED_RESEARCHING;
                this.ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_research);
                Main.GetInstance().UpdateEntity(this.ec);
            } else if (!ec.GetTagComponent().HasTag(TagEnum.castle) && initTime > 0) {
                Overlay overlay = this.ec.GetOverlayComponent();
                // The bar may be missing, for example after a reload, so it is recreated before
                // its slider is read.
                if (overlay.progressBar == null) {
                    overlay.SetProgressBarActive(true, TagEnum.progress_bar_research);
                }
                overlay.progressBar.GetComponent<UISlider>().value = 1.0f - curTime / initTime;
                UILabel label = overlay.progressBar.transform.FindChild("Label").GetComponent<UILabel>();
                label.text = UIMarkup.GetTimeString(Math.Round(curTime));
            }
        });
        // At peaceful home this shows the finished marker; if the research window is open, the
        // window is closed and the entity harvests straight away.
        this.m_stateMachine.register(STATE_FINISHED_RESEARCHING, StateMachine.ON_ENTER, delegate () {
            if (Main.GetInstance().IsAtPeacefulHome()) {
                EnsureGuitarPick();
                Util.EnableGameObject(this.m_guitarPick.gameObject);
                if (WinMgr.GetInstance().researchWin.gameObject.activeSelf) {
                    WinMgr.GetInstance().HideResearchTroopsWin(); 
                    ec.DoHarvest();
                }
            }
        });
        // The marker is expected to exist already, created by EnsureGuitarPick in Reset or in the
        // enter handler above.
        this.m_stateMachine.register(STATE_FINISHED_RESEARCHING, StateMachine.ON_EXIT, delegate () {
            DBG.Assert(this.m_guitarPick != null, string.Empty);
            Util.DisableGameObject(this.m_guitarPick.gameObject);
            Main.GetInstance().UpdateEntity(this.ec);
        });
    }

    /// <summary>
    /// Returns the reminder timer to its first interval, forces idle in both current and next
    /// state, hides the bar when an overlay exists, and makes sure a hidden marker exists.
    /// m_itemBeingResearched is left as it is.
    /// </summary>
    public void Reset()
    {
        m_reminderInterval = GlobalVars.ReminderTime;
        m_reminderStartTime = Main.getTime();
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        if (ec.GetOverlayComponent() != null) {
            ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_research);
        }
        EnsureGuitarPick();
        Util.DisableGameObject(m_guitarPick.gameObject);
        this.m_researchType = TagEnum.NULL;
    }

    /// <summary>
    /// Accepts two keys for the item; m_itemBeingResearched is read after m_troopBeingResearched,
    /// so it wins when both are present. Each value may be a tag name, the string "null" for none,
    /// or a boxed int cast to TagEnum.
    /// </summary>
    public void LoadObject(object obj)
    {
     	Dictionary<string, object> data = obj as Dictionary<string, object>;
        if (data.ContainsKey("m_troopBeingResearched")) {
            if (data["m_troopBeingResearched"] is string) {
                if ((string) data["m_troopBeingResearched"] == "null")
                {
                    m_itemBeingResearched = TagEnum.NULL;
                } else {
                    m_itemBeingResearched = Tag.GetTagFromString((string) data["m_troopBeingResearched"]);    
                }
                
            } else {
                m_itemBeingResearched = (TagEnum)(int) data["m_troopBeingResearched"];
            }
            // Under the older key only troopTypes count as troop, and any other non-NULL item is
            // treated as a spell.
            if (IsTroop(m_itemBeingResearched)) {
                m_researchType = TagEnum.troop;
            }
            else if (m_itemBeingResearched == TagEnum.NULL)
            {
                m_researchType = TagEnum.NULL;
            }
            else {
                m_researchType = TagEnum.spell;
            }

        }
        if (data.ContainsKey("m_itemBeingResearched")) {
            if (data["m_itemBeingResearched"] is string) {
                if ((string) data["m_itemBeingResearched"] == "null")
                {
                    m_itemBeingResearched = TagEnum.NULL;
                } else {
                    m_itemBeingResearched = Tag.GetTagFromString((string) data["m_itemBeingResearched"]);    
                }
            } else {
                m_itemBeingResearched = (TagEnum)(int) data["m_itemBeingResearched"];
            }
            // Under this key generals, factory units and aircraft are also classed as troop,
            // matching StartResearch.
            if (IsTroop(m_itemBeingResearched) || IsGeneral(m_itemBeingResearched) || IsFactory(m_itemBeingResearched) || IsAircraft(m_itemBeingResearched)) {
                m_researchType = TagEnum.troop;
            }
            else if (m_itemBeingResearched == TagEnum.NULL)
            {
                m_researchType = TagEnum.NULL;
            }
            else {
                m_researchType = TagEnum.spell;
            }

        }
        if (data.ContainsKey("m_researchStartTime")) {
            // GetSaveObject writes the time as a string, so that is the form parsed here; any
            // other form resets the start to 0.
            if (data["m_researchStartTime"] is string )
            {
                m_researchStartTime = double.Parse( (string) data["m_researchStartTime"] );
            } else {
                m_researchStartTime = 0;
            }
        }
        this.m_stateMachine.nextState = (string)data["nextState"];
        // A saved "empty" state, or no item, means the helper loads as idle whatever else was
        // stored.
        if (this.m_stateMachine.nextState == "empty" || this.m_itemBeingResearched == TagEnum.NULL) {
            this.m_stateMachine.nextState = STATE_IDLE;
        }
        this.m_stateMachine.ReenterCurrentState();
    }

    public object GetSaveObject()
    {
     	
        
        // Only the newer item key is written; NULL becomes the string "null", which LoadObject
        // maps back to TagEnum.NULL.
        Dictionary<string, object> data = new Dictionary<string, object>();
        if(m_itemBeingResearched == TagEnum.NULL)
            data["m_itemBeingResearched"] = "null";
        else
            data["m_itemBeingResearched"] = m_itemBeingResearched;
        data["m_researchStartTime"] = m_researchStartTime.ToString();
        data["nextState"] = this.m_stateMachine.nextState;
        return data;
    }

    public void FixedUpdate()
    {
        // Nothing runs away from peaceful home, including the state tick, so research completion
        // is only noticed there.
        if (Main.GetInstance().IsAtPeacefulHome()) {
            this.m_stateMachine.Tick();
            // The reminder is checked only on a built, non-upgrading entity once the interval has
            // passed. The interval grows by ReminderTime after each check, so with a ReminderTime
            // of 60 checks come after 60, 120 and 180 seconds, until a double tap or the action
            // icon resets it.
            if (ec.GetLevel() > 0 && !ec.IsUpgrading() && Main.getTime() - m_reminderStartTime > m_reminderInterval) {
                if (!IsResearching() && CanResearch()) {
                    int i = Util.RandomRange(0, 100);
                    // Roughly 85 percent of due reminders are shown; a miss sets m_force, so two
                    // misses in a row cannot happen.
                    if (m_force || i < 85) {
                        BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_research"), ec, new UnityEngine.Color(1f, 1f, 0.25f, 1f));
                        m_force = false;
                    } else {
                        m_force = true;
                    }
                }
                m_reminderInterval += GlobalVars.ReminderTime;
                m_reminderStartTime = Main.getTime();
            }
        }
    }

    /// <summary>
    /// Returns true at the first item in any group that the player can afford, whose building level
    /// meets its requirement and which is not at max level. Troops are gated by this entity's
    /// level, spells by the war academy, generals by the castle, factory units by the oil barracks
    /// and aircraft by the air barracks. A missing building counts as level 0.
    /// </summary>
    private bool CanResearch()
    {
        foreach (TagEnum troopType in ec.GetTroopTypes()) {
            TagEnum costType = TroopConfig.GetResearchCostType(troopType, ec.GetNation());
            int costAmount = TroopConfig.GetResearchCostAmount(troopType, ec.GetNation());
            int requiredLevel = Util.GetBlacksmithRequirement(troopType);
            if (ec.pm.GetTotalStat(costType) >= costAmount && ec.GetLevel() >= requiredLevel && !TroopConfig.UnitAtMaxLevel(troopType)) {
                return true;
            }
        }

        EntityController academy = Main.GetInstance().tagQuery.GetOne(TagEnum.war_academy);
        int buildingLevel = academy != null ? academy.GetLevel() : 0;
        foreach (TagEnum spellType in Config().spellTypes) {
            TagEnum costType = SpellMgr.instance.GetUpgradeCostKey(spellType);
            int costAmount = SpellMgr.instance.GetUpgradeCostAmount(spellType);
            int requiredLevel = Util.GetTempleRequirement(spellType);
            if (ec.pm.GetTotalStat(costType) >= costAmount && buildingLevel >= requiredLevel && !SpellMgr.instance.IsMaxLevel(spellType)) {
                return true;
            }
        }

        EntityController castle = Main.GetInstance().tagQuery.GetOne(TagEnum.castle);
        buildingLevel = castle != null ? castle.GetLevel() : 0;
        foreach (TagEnum generalType in Config().generalTypes) {
            TagEnum costType = TroopConfig.GetResearchCostType(generalType, ec.GetNation());
            int costAmount = TroopConfig.GetResearchCostAmount(generalType, ec.GetNation());
            int requiredLevel = Util.GetBlacksmithRequirement(generalType);
            if (ec.pm.GetTotalStat(costType) >= costAmount && buildingLevel >= requiredLevel && !TroopConfig.UnitAtMaxLevel(generalType)) {
                return true;
            }
        }

        EntityController factory = Main.GetInstance().tagQuery.GetOne(TagEnum.oil_barracks);
        buildingLevel = factory != null ? factory.GetLevel() : 0;
        foreach (TagEnum factoryType in Config().factoryTypes) {
            TagEnum costType = TroopConfig.GetResearchCostType(factoryType, ec.GetNation());
            int costAmount = TroopConfig.GetResearchCostAmount(factoryType, ec.GetNation());
            int requiredLevel = Util.GetBlacksmithRequirement(factoryType);
            if (ec.pm.GetTotalStat(costType) >= costAmount && buildingLevel >= requiredLevel && !TroopConfig.UnitAtMaxLevel(factoryType)) {
                return true;
            }
        }

        EntityController airfield = Main.GetInstance().tagQuery.GetOne(TagEnum.air_barracks);
        buildingLevel = airfield != null ? airfield.GetLevel() : 0;
        foreach (TagEnum aircraftType in Config().aircraftTypes) {
            TagEnum costType = TroopConfig.GetResearchCostType(aircraftType, ec.GetNation());
            int costAmount = TroopConfig.GetResearchCostAmount(aircraftType, ec.GetNation());
            int requiredLevel = Util.GetBlacksmithRequirement(aircraftType);
            if (ec.pm.GetTotalStat(costType) >= costAmount && buildingLevel >= requiredLevel && !TroopConfig.UnitAtMaxLevel(aircraftType)) {
                return true;
            }
        }
        return false;
    }

    public LocalNotification GetLocalNotification()
    {
        // Remaining seconds are the duration minus the time since the start, rounded; with no item
        // there is no notification.
        if (m_itemBeingResearched != TagEnum.NULL) {
            double elapsed = Main.getTime() - m_researchStartTime;
            double remaining = GetResearchTime() - elapsed;
            string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("troop_or_spell_research_finish"), ec.GetItemBeingResearchedDisplayName());
            return LocalNotificationFactory.Instance.CreateNotification("empty", message, Math.Round(remaining));
        }
        return null;
    }

    /// <summary>
    /// Every type list comes from this entity's armoryHelperConfig, so two armories with different
    /// configs can classify the same tag differently.
    /// </summary>
    private ArmoryHelperConfig Config() { return ec.c.armoryHelperConfig; }
    public List<TagEnum> GetTroopTypes() { return Config().troopTypes; }
    public bool IsTroop(TagEnum type) { return Config().troopTypes.Contains(type); }
    public List<TagEnum> GetSpellTypes() { return Config().spellTypes; }
    public bool IsSpell(TagEnum type) { return Config().spellTypes.Contains(type); }
    public List<TagEnum> GetGeneralTypes() { return Config().generalTypes; }
    public bool IsGeneral(TagEnum type) { return Config().generalTypes.Contains(type); }
    public List<TagEnum> GetFactoryTypes() { return Config().factoryTypes; }
    public bool IsFactory(TagEnum type) { return Config().factoryTypes.Contains(type); }
    public List<TagEnum> GetAircraftTypes() { return Config().aircraftTypes; }
    public bool IsAircraft(TagEnum type) { return Config().aircraftTypes.Contains(type); }


    public string GetItemBeingResearchedDisplayName()
    {
        // A spell shows its SpellMgr name. A troop that is already unlocked shows the name at its
        // next level, current plus one, since that is the level the research yields; a locked
        // troop shows its base name.
        if (m_itemBeingResearched.Equals(TagEnum.NULL)) {
            return string.Empty;
        }
        if (m_researchType == TagEnum.spell) {
            return SpellMgr.instance.GetDisplayName(m_itemBeingResearched);
        }else{
        if (this.ec.pm.IsTroopUnlocked(this.m_itemBeingResearched)) {
            return TroopConfig.GetDisplayName(this.m_itemBeingResearched, this.ec.GetNation(), this.ec.pm.GetTroopLevel(this.m_itemBeingResearched) + 1);
        } else {
            return TroopConfig.GetDisplayName(this.m_itemBeingResearched, this.ec.GetNation());
        }
        }
    }

    public bool IsResearching()
    {
        // Reads nextState, not currentState, so the result changes as soon as a transition is
        // requested.
        return this.m_stateMachine.nextState == STATE_RESEARCHING;
    }

    public bool CanStartResearch(TagEnum troopType)
    {
        // Depends only on whether idle is the pending state.
        return this.m_stateMachine.nextState == STATE_IDLE;
    }

    public TagEnum GetTroopBeingResearched()
    {
        return this.m_itemBeingResearched;
    }

    public bool CanHarvest()
    {
        // Reads currentState, so it turns true only once the machine has actually entered
        // finished_researching.
        return m_stateMachine.currentState == STATE_FINISHED_RESEARCHING;
    }

    public void DoDoubleTapAction()
    {
        // Built, non-upgrading, non-castle entities only; opening the window also puts the
        // reminder timer back to its first interval.
        if(!ec.IsUpgrading() && ec.GetLevel() != 0 && !ec.GetTagComponent().HasTag(TagEnum.castle)){
            WinMgr.GetInstance().ShowResearchTroopsWin(ec);
            m_reminderInterval = GlobalVars.ReminderTime;
            m_reminderStartTime = Main.getTime();
        }
    }
    
    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        // Same conditions and reminder reset as DoDoubleTapAction, run through the action icon's
        // delegate instead.
        if(!this.ec.IsUpgrading() && this.ec.GetLevel() != 0 && !this.ec.GetTagComponent().HasTag(TagEnum.castle)){
            ActionIconData action = new ActionIconData {id = "action_research", title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_research"), icon = "anvil", action = delegate() {
                    WinMgr.GetInstance().ShowResearchTroopsWin(this.ec);
                    this.m_reminderInterval = GlobalVars.ReminderTime;
                    this.m_reminderStartTime = Main.getTime();
                }};
            actionIconDataList.Add(action);
        }
    }
    
    public int GetBuyThroughCost()
    {
        // Gems are derived from the time left as it stands at the moment of the call.
        return BuyoutCalculator.ConvertTimeToGems (this.GetResearchTimeLeft(), true);
    }
    public bool CanBuyThrough()
    {
        // Needs research still running and enough gems for the current cost.
        return this.GetResearchTimeLeft() > 0 && this.GetBuyThroughCost() <= this.ec.pm.GetTotalStat(TagEnum.GEMS);
    }
    public void DoBuyThrough()
    {
        // The gem balance is read before anything is spent, so the analytics event records the
        // amount held before the buyout.
        int previousAmt = ec.pm.GetTotalStat(TagEnum.GEMS);

        string troopUpgrade = string.Empty;
        int troopLevel = 0;
        if(this.m_researchType == TagEnum.troop) {
            troopUpgrade = "troop_upgrade";
            troopLevel = TroopConfig.GetUpgradeLevel(m_itemBeingResearched) + 1;
        }
        else if(this.m_researchType == TagEnum.spell) {
            troopUpgrade = "troop_upgrade";
            troopLevel = SpellMgr.instance.GetSpellLevel(m_itemBeingResearched) + 1;
        }
        Analytics.Platform.SpendEvent("finish", troopUpgrade, "", TagEnum.GEMS, GetBuyThroughCost(), Tag.GetStringFromTag(m_itemBeingResearched), troopLevel, 1, previousAmt, 0);

        ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_research);
        // The cost is recomputed here from the current time left, then FinishResearch applies the
        // upgrade and returns to idle.
        this.ec.pm.SimSubtract(TagEnum.GEMS, this.GetBuyThroughCost());
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, this.GetBuyThroughCost(), TagEnum.time);
        FinishResearch();
    }

    public void CancelResearch()
    {
        // GetRefund reads the item and research type, so all refund values are taken before the
        // item is cleared below.
        int previousAmt = ec.pm.GetTotalStat(this.GetRefund().Key);
        int buoyancyAmt = ec.pm.GetTotalMaxStat(this.GetRefund().Key);
        string action = (this.m_researchType == TagEnum.spell) ? "start" : "upgrade";
        string item_type = (this.m_researchType == TagEnum.spell) ? "spell_research" : "troop_upgrade";

        // The refund is logged as a negative spend with the level the research would have given.
        Analytics.Platform.SpendEvent(action, item_type, string.Empty, this.GetRefund().Key, -this.GetRefund().Value, Tag.GetStringFromTag(this.m_itemBeingResearched), (this.m_researchType == TagEnum.spell ) ? SpellMgr.instance.GetSpellLevel(m_itemBeingResearched)+1 : TroopConfig.GetUpgradeLevel(m_itemBeingResearched)+1, -1, previousAmt, buoyancyAmt);
        ec.pm.SimAdd (this.GetRefund ().Key, this.GetRefund ().Value);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(this.GetRefund().Key, this.GetRefund().Value, BgAnalysis.ChangeReason.CANCEL);
        // Going back to idle also cancels any pending speed-up request and resets tends, then the
        // entity is refreshed and the player state saved.
        this.m_stateMachine.nextState = STATE_IDLE;
        this.m_itemBeingResearched = TagEnum.NULL;
        ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_research);
        this.m_reminderStartTime = Main.getTime();
        ec.CancelCurrentSpeedUpRequest();
        ec.ResetTends();

        Main.GetInstance().UpdateEntity(ec);
        Main.GetInstance().SavePlayerState();
    }

    /// <summary>
    /// Shows the research complete.
    /// </summary>
    public void ShowResearchComplete(){

        // FinishResearch clears m_itemBeingResearched, so the type and item are copied first to
        // pick and fill the info window.
        TagEnum researchTypeCopy = this.m_researchType;
        TagEnum itemBeingResearchedCopy = this.m_itemBeingResearched;

        FinishResearch();

        if (researchTypeCopy == TagEnum.spell) {
			// Read after FinishResearch, so this is the spell's new level.
			int level = SpellMgr.instance.GetSpellLevel(itemBeingResearchedCopy);
			WinMgr.GetInstance().ShowSpellInfoWin(itemBeingResearchedCopy, level);
		} else {
			WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(itemBeingResearchedCopy), 0, TagEnum.NULL, false, 0, null);
		}
    }

    public KeyValuePair<TagEnum, int> GetRefund()
    {
        // Half the cost comes back unless less than FREE_CANCEL_BUFFER seconds have passed, which
        // gives the full cost. Integer division rounds down: 1000 gives 500 and 999 gives 499. If
        // the type is NULL, the result is TagEnum.NULL with 0.
        int denominator = 2;
        TagEnum cost = TagEnum.NULL;
        int amt    = 0;
        if(this.m_researchType == TagEnum.troop) {
            cost = TroopConfig.GetResearchCostType(m_itemBeingResearched, ec.GetNation());
            amt  = TroopConfig.GetResearchCostAmount(m_itemBeingResearched, ec.GetNation());
        }
        else if(this.m_researchType == TagEnum.spell) {
            cost = SpellMgr.instance.GetUpgradeCostKey(m_itemBeingResearched);
            amt  = SpellMgr.instance.GetUpgradeCostAmount(m_itemBeingResearched);
        }
        float curTime = GetResearchTimeLeft();
        float initTimeFloat = (float) this.GetResearchTime ();
        double passed = initTimeFloat - curTime;
        if (passed < GlobalVars.FREE_CANCEL_BUFFER) {
            denominator = 1;
        }
        return new KeyValuePair<TagEnum, int>(
            cost,
            amt / denominator
        );
    }

	public double GetResearchTime()
	{
		// Spells take their duration from SpellMgr; any other type is looked up in TroopConfig.
		if (this.m_researchType == TagEnum.spell) {
			double time = SpellMgr.instance.GetUpgradeTime(m_itemBeingResearched);
			return time;
		}
		else {
			return TroopConfig.GetResearchTime(this.m_itemBeingResearched);
		}
	}
    public float GetResearchTimeLeft()
    {
        // Goes negative once the duration has passed; with a start of 1000, a current time of 1400
        // and a duration of 600 it returns 200.
        double curTime = Main.getTime() - m_researchStartTime;
        double initTime = (double)GetResearchTime ();
        double remainingTime = initTime - curTime;
        return (float)remainingTime;
    }

    /// <summary>
    /// Charges the cost and applies the upgrade at once, with no timed state.
    /// </summary>
    public void StartInstantResearch(TagEnum itemType)
    {
        StartResearch(itemType, true);
    }

    public void StartResearch(TagEnum itemType, bool instantOverride = false)
    {

        TagEnum cost = TagEnum.NULL;
        int amt = 0;
        TagEnum spendType = TagEnum.NULL;

        
        // Generals, factory units and aircraft are charged and finished as troops.
        if (this.IsTroop(itemType) || this.IsGeneral(itemType) || this.IsFactory(itemType) || this.IsAircraft(itemType)){
            spendType = TagEnum.troop;
            cost = TroopConfig.GetResearchCostType(itemType);
            amt =  TroopConfig.GetResearchCostAmount(itemType);
            int previousAmt = ec.pm.GetTotalStat(cost);
            int buoyancyAmt = ec.pm.GetTotalMaxStat(cost);
            Analytics.Platform.SpendEvent("upgrade", "troop_upgrade", string.Empty, cost, amt, Tag.GetStringFromTag(itemType), TroopConfig.GetUpgradeLevel(itemType)+1, 1, previousAmt, buoyancyAmt);
        } else if (Config().spellTypes.Contains(itemType)) {
            spendType = TagEnum.spell;
            cost = SpellMgr.instance.GetUpgradeCostKey(itemType);
            amt = SpellMgr.instance.GetUpgradeCostAmount(itemType);
            int previousAmt = ec.pm.GetTotalStat(cost);
            int buoyancyAmt = ec.pm.GetTotalMaxStat(cost);
            Analytics.Platform.SpendEvent("start", "spell_research", string.Empty, cost, amt, Tag.GetStringFromTag(itemType), SpellMgr.instance.GetSpellLevel(itemType)+1, 1, previousAmt, buoyancyAmt);
        }

        // The cost is taken on both paths before they split, so an instant research is paid for
        // just like a timed one.
        ec.pm.SimSubtract(cost, amt);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(cost, amt, BgAnalysis.ChangeReason.TROOP_RESEARCH);

        // The timed path records the start time, item and type and requests researching; the
        // ON_TICK handler finishes it later.
        if (!instantOverride) {
            this.m_stateMachine.nextState = STATE_RESEARCHING;
            this.m_researchStartTime = Main.getTime();
            this.m_itemBeingResearched = itemType;
            this.m_researchType = spendType;
            Main.GetInstance().UpdateEntity(ec);
            // The logged end time is the current local time plus the rounded duration.
            DBG.Log(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("troop_or_spell_research_finish"), ec.GetItemBeingResearchedDisplayName()) + "  endTime: " + System.DateTime.Now.AddSeconds( Math.Round(this.GetResearchTime()) ).ToString() + " LocalTime = " + System.DateTime.Now.ToString(), DBG.LogSeverity.WARN );
        }
    else
    {
        // The instant path upgrades directly and leaves the state, start time and item unchanged.
        switch (spendType)
        {
            case TagEnum.troop:
                FinishTroopResearch(itemType);
                break;

            case TagEnum.spell:
                FinishSpellResearch(itemType);
                break;
        }
		Main.GetInstance().pm.GetPID().GeneratePlayerInfo();
        if (WinMgr.GetInstance().researchWin.gameObject.activeSelf)
            WinMgr.GetInstance().researchWin.UpdateSlots();

    }
    // Runs on both paths so the window shows resources after the charge.
    WinMgr.GetInstance().researchWin.UpdateResources();
        Main.GetInstance().SavePlayerState();
    }

    public void FinishResearch()
    {

     // With a NULL type no upgrade is applied, but the state is still reset below.
     if (this.m_researchType == TagEnum.troop) {
            FinishTroopResearch(this.m_itemBeingResearched);
        } else if (this.m_researchType == TagEnum.spell) {
            FinishSpellResearch(this.m_itemBeingResearched);
        }


        // Hides the bar, requests idle, clears the item and restarts the reminder timer, then
        // refreshes the entity and player info and saves the model.
        this.ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_research);
            this.m_stateMachine.nextState = STATE_IDLE;
            this.m_itemBeingResearched = TagEnum.NULL;
        this.m_reminderStartTime = Main.getTime();
		Main.GetInstance().UpdateEntity(ec);
		Main.GetInstance().pm.GetPID().GeneratePlayerInfo();
        Main.GetInstance().SavePlayerModel();
    // The slots are refreshed only when the research window is open.
    if (WinMgr.GetInstance().researchWin.gameObject.activeSelf)
    {
      WinMgr.GetInstance().researchWin.UpdateSlots();
			WinMgr.GetInstance().researchWin.UpdateUI();
    }
}

    private void FinishSpellResearch(TagEnum itemType)
    {
        // Upgrades first so the XP is looked up for the level just reached.
        SpellMgr.instance.UpgradeSpell(itemType);
        int xp = SpellConfig.Get(itemType).GetSpellLevel(SpellMgr.instance.GetSpellLevel(itemType)).xp;
        if (xp > 0) {
            ec.pm.SimAdd(TagEnum.XP, xp);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.XP, xp, BgAnalysis.GETRESON.NONE);
            ec.AddBubbleText(xp.ToString() + UIMarkup.xpIcon);
        }
        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("spell_research_finished"), SpellMgr.instance.GetDisplayName(itemType)));
    }

    private void FinishTroopResearch(TagEnum itemType)
    {
        // A troop's first completed research unlocks it; later ones raise its level and refresh
        // how it is shown.
        if (!ec.pm.IsTroopUnlocked(itemType)) {
            ec.pm.UnlockTroop(itemType);
        } else {
            ec.pm.UpgradeTroopLevel(itemType);
            Util.UpdateTroopDisplay(itemType, true);
        }
        // The XP uses the troop's level after the unlock or upgrade.
        int xp = TroopConfig.GetUpgradeXP(itemType, ec.pm.GetTroopLevel(itemType), ec.GetNation(), 0);
        if (xp > 0) {
            ec.pm.SimAdd(TagEnum.XP, xp);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.XP, xp, BgAnalysis.GETRESON.NONE);
            ec.AddBubbleText(xp.ToString() + UIMarkup.xpIcon);
        }
        // Finishing a general updates general levels in every castle, and its message shows the
        // new level instead of the name.
        if (TroopConfig.Get(itemType).type == TagEnum.general) {
            foreach (EntityController castle in Main.GetInstance().tagQuery.Get(TagEnum.castle)) {
                castle.UpdateGeneralLevels();
            }
            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("armory_general"), ec.pm.GetTroopLevel(itemType)));
        } else {
            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("armory_research"), TroopConfig.GetDisplayName(itemType, ec.GetNation())));
        }
        // Counts one troop_upgrade lifetime stat for each finished troop research, timed or
        // instant.
        QuestMgr.AddLifetimeStat(TagEnum.troop_upgrade, 1);
    }

	private void EnsureGuitarPick()
	{
		// The marker is attached only once and reused afterwards; the enter handler shows it and
		// the exit handler hides it.
		if (m_guitarPick == null) {
			m_guitarPick = Util.AttachGuitarpickToGameObject (ec, GuitarPick.Icon.Armory);
		}
	}

  public bool ShouldHarvestOnTap()
  {
    // Same test as CanHarvest: true only while finished_researching is the current state.
    return this.m_stateMachine.currentState == STATE_FINISHED_RESEARCHING;
  }
}
