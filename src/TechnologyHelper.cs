/*
 * Runs one entity's research, forging and equipment-upgrade timer through a state machine with
 * idle, researching and finished states. A string item key and a progress type choose which
 * technology config, equipment config or equipment record each method reads. A technology or forge
 * key is parsed as a tag, and an upgrade key is parsed as an integer defineID. The machine ticks
 * only at peaceful home and moves to finished when the remaining time reaches zero; the finished
 * state shows a pick icon, and the harvest checks test for that state. Saving rebuilds the key
 * from whatever the equipment system reports as in progress, and loading restores the key and then
 * re-enters the state.
 */
using UnityEngine;
using System.Collections.Generic;
using EquipmentSystem;
using XLua;
using System;

public class TechnologyHelper : IHelper
{
    /// <summary>
    /// Both current and next state start as idle, so the machine has a valid state before
    /// InitOnceOnCreateNew registers any handlers.
    /// </summary>
    public TechnologyHelper(EntityController ec)
    {
        this.ec = ec;

        m_stateMachine = new StateMachine();
        m_stateMachine.profilerId = this.GetType().ToString();
        m_stateMachine.currentState
            = m_stateMachine.nextState = STATE_IDLE;
    }

    [LuaCallCSharp]
    public void FillActionIconDataList( List<ActionIconData> actionIconDataList )
    {
        // The research action is added only when the entity is not upgrading, its level is not 0
        // and it lacks the castle tag. Otherwise the list is left unchanged.
        if ( !ec.IsUpgrading() && ec.GetLevel() != 0
            && !ec.GetTagComponent().HasTag( TagEnum.castle ) )
        {
            ActionIconData actionIconData = new ActionIconData();
            actionIconData.id = "action_research";
            actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc( "bag_text_tag_equip" );
            actionIconData.icon = "anvil";
            // The delegate runs when the icon is tapped, not now. It opens the technology tab, and
            // while the tutorial stat is below 1 it also disables the entity's tutorial, routes to
            // the blacksmith UI and adds 1 to the stat, so later taps skip that branch.
            actionIconData.action = delegate () {
                WinMgr.GetInstance().ShowEqumentWin( TabType.Tab_Technology , null , null );

                if ( Main.GetInstance().pm.GetTotalStat( TagEnum.ftue_research_aromory_stat ) < 1 )
                {
                    this.ec.ForceDisableFTUE();
                    RailsMgr.Instance.Go( "blacksmith_ui" , true );
                    Main.GetInstance().pm.SimAdd( TagEnum.ftue_research_aromory_stat , 1 );
                }
            };
            actionIconDataList.Add( actionIconData );
        }
    }


    public void FixedUpdate()
    {
        // Research timing advances only at peaceful home. Elsewhere the machine does not tick, so
        // a finish is detected on the first tick back home.
        if ( Main.GetInstance().IsAtPeacefulHome() )
        {
            m_stateMachine.Tick();
        }
    }
    /// <summary>
    /// This must run before the machine ticks, so that each state has its handlers. The idle enter
    /// handler is deliberately empty.
    /// </summary>
    public void InitOnceOnCreateNew()
    {
        // on state idle
        m_stateMachine.register( STATE_IDLE , StateMachine.ON_ENTER , () => {
        } );

        // on state researching
        m_stateMachine.register( STATE_RESEARCHING , StateMachine.ON_ENTER , () => {
            // Castle-tagged entities get no progress bar and no citizen job when research starts.
            if ( !ec.GetTagComponent().HasTag( TagEnum.castle ) )
            {
                ec.GetOverlayComponent().SetProgressBarActive( true , TagEnum.progress_bar_research );
                ec.GetOverlayComponent().SetProgressBarIcon( GetImage() , "isSpriteLarge" );
                WorkerContinueJob();
            }
        } );

        m_stateMachine.register( STATE_RESEARCHING , StateMachine.ON_TICK , () => {
            double timeLeft = GetTimeLeft();
            double allTime = GetAllTime();

            // GetTimeLeft also returns 0 when the progress type is none or the key is empty, so
            // such a state moves straight to finished.
            if ( timeLeft <= 0.0f )
            {
                m_stateMachine.nextState = STATE_FINISHED_RESEARCHING;
                ec.GetOverlayComponent().SetProgressBarActive( false , TagEnum.progress_bar_research );
            }
            else if ( !ec.GetTagComponent().HasTag( TagEnum.castle ) && allTime > 0 )
            {
                // The check allTime > 0 above protects the division below, and castle entities
                // never get their bar updated.
                Overlay o = ec.GetOverlayComponent();
                // The bar is recreated if it is absent, so the slider and label writes below have
                // a target.
                if ( o.progressBar == null )
                {
                    o.SetProgressBarActive( true , TagEnum.progress_bar_research );
                }

                // This is the fraction done. For example, with 30 left of 120 the slider shows 1 -
                // 30/120 = 0.75.
                o.progressBar.GetComponent<UISlider>().value = 1.0f - ( float )( ( timeLeft ) / allTime );
                // The remaining time is rounded before formatting, so 30.4 is shown as 30.
                o.progressBar.transform.FindChild( "Label" ).GetComponent<UILabel>().text = UIMarkup.GetTimeString( System.Math.Round( timeLeft ) );
            }
        } );

        m_stateMachine.register( STATE_FINISHED_RESEARCHING , StateMachine.ON_ENTER , () => {
            // Away from peaceful home, entering finished shows no pick and skips the reach update.
            if ( Main.GetInstance().IsAtPeacefulHome() )
            {
                EnsureGuitarPick();
                Util.EnableGameObject( m_guitarPick.gameObject );
                // The reach update runs once for each entry into the finished state, after the
                // pick is shown.
                UpdateProressFinish();
            }
        } );

        // Leaving finished hides the pick and refreshes the entity. The pick is expected to exist
        // from the enter handler or from Reset.
        m_stateMachine.register( STATE_FINISHED_RESEARCHING , StateMachine.ON_EXIT , () => {
            DBG.Assert( m_guitarPick != null , String.Empty );
            Util.DisableGameObject( m_guitarPick.gameObject );
            Main.GetInstance().UpdateEntity( ec );
        } );
    }
    public bool IsResearching()
    {
        // This tests nextState rather than currentState, so it reports true as soon as research
        // has been requested.
        return ( m_stateMachine.nextState == STATE_RESEARCHING );
    }

    /// <summary>
    /// These strings are both the keys that handlers are registered under and the values written to
    /// and read from the save dictionary.
    /// </summary>
    public static string STATE_IDLE = "idle";
    public static string STATE_RESEARCHING = "researching";
    public static string STATE_FINISHED_RESEARCHING = "finished_researching";

    void EnsureGuitarPick()
    {
        // The pick is created once and reused on later calls.
        if ( m_guitarPick == null )
            m_guitarPick = Util.AttachGuitarpickToGameObject( ec , GuitarPick.Icon.Armory );
    }

    public void Reset()
    {
        m_reminderInterval = GlobalVars.ReminderTime;
        m_reminderStartTime = Main.getTime();

        // Both states are set together, so no other state is pending after a reset.
        m_stateMachine.currentState = m_stateMachine.nextState
            = STATE_IDLE;

        // The overlay is checked for null before the research bar is hidden.
        if ( ec.GetOverlayComponent() != null )
            ec.GetOverlayComponent().SetProgressBarActive( false , TagEnum.progress_bar_research );
        // The pick is created if needed and then hidden, so the finished-state exit handler can
        // find it.
        EnsureGuitarPick();
        Util.DisableGameObject( m_guitarPick.gameObject );
    }

    public bool ShouldHarvestOnTap()
    {
        // This uses currentState, so harvesting is offered only once the machine is actually in
        // finished, not when finished is merely requested.
        return m_stateMachine.currentState == STATE_FINISHED_RESEARCHING;
    }

    public bool CanHarvest()
    {
        return m_stateMachine.currentState == STATE_FINISHED_RESEARCHING;
    }

    public void WorkerContinueJob()
    {
        // Only forging and upgrading start a citizen job, sized by the in-progress item's build
        // cost. Types none and technology start no job, and a missing in-progress item is skipped.
        if ( progressType == ProgressType.none )
            return;

        if ( progressType == ProgressType.technology )
        {
            return;
        }
        else if ( progressType == ProgressType.Forge )
        {
            EquipmentSystem.EquipmentConfig equipmentConfig = EquipmentSystem.EquipmentConfig.GetStudyingEquipmen();
            if ( equipmentConfig != null )
            {
                Main.GetInstance().citizenManager.StartCitizenJob( equipmentConfig.forgeDesData.buildCostAmount );
            }
        }
        else if ( progressType == ProgressType.Upgrade )
        {
            Equipment equipment = EquipmentSystem.EquipmentManger.GetInstance.GetEquipmentUpgraing();
            if ( equipment != null )
            {
                Main.GetInstance().citizenManager.StartCitizenJob( equipment.BuildCostAmount() );
            }
        }
    }

    public void ShowResearchComplete()
    {
        // With type none, nothing is shown and FinishResearch is not called. For the other types,
        // the window and the localized message come first, and then the helper returns to idle.
        if ( progressType == ProgressType.none )
            return;

        if ( progressType == ProgressType.technology )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            EquipmentSystem.TechnologyConfig technologyConfig = EquipmentSystem.TechnologyConfig.GetSingleForifyData( tag );
            WinMgr.GetInstance().ShowFortifyUpgradeWin( technologyConfig , true );
            GlobalMessage.Add( string.Format( Main.GetInstance().miscMessagesMgr.GetWithLoc( "spell_research_finished" ) , technologyConfig.GetName() ) );

        }
        else if ( progressType == ProgressType.Forge )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            EquipmentSystem.EquipmentConfig equipmentConfig = EquipmentSystem.EquipmentConfig.GetSingleEquipment( tag );
            WinMgr.GetInstance().ShowForgeInfoWin( equipmentConfig );
            GlobalMessage.Add( string.Format( Main.GetInstance().miscMessagesMgr.GetWithLoc( "equipment_create" ) , equipmentConfig.forgeDesData.GetName() ) );
        }
        else if ( progressType == ProgressType.Upgrade )
        {
            // Upgrade keys hold the defineID as a decimal string, so the key is converted back and
            // matched against the equipment list.
            int id = Convert.ToInt32( m_itemBeingResearched );
            Equipment equipment = EquipmentSystem.EquipmentManger.GetInstance.EquipmentsList.Find( x => x.defineID == id );
            equipment.ShowInforWin();
            GlobalMessage.Add( string.Format( Main.GetInstance().miscMessagesMgr.GetWithLoc( "equipment_levelup" ) , equipment.GetName() , equipment.level ) );
        }
        FinishResearch();
    }

    public void FinishResearch()
    {
        // The item key is set to the literal "null" that LoadObject treats as idle. The player
        // model is saved last. progressType is not changed here.
        ec.GetOverlayComponent().SetProgressBarActive( false , TagEnum.progress_bar_research );
        m_stateMachine.nextState = STATE_IDLE;
        m_itemBeingResearched = "null";
        m_reminderStartTime = Main.getTime();
        Main.GetInstance().UpdateEntity( ec );
        Main.GetInstance().pm.GetPID().GeneratePlayerInfo();
        Main.GetInstance().SavePlayerModel();
    }

    public bool CanBuyThrough()
    {
        // This returns false when nothing remains; for example, a time left of 0 gives false
        // however many gems there are. Otherwise the gem cost must not exceed the gem total.
        return GetTimeLeft() > 0 && ( GetBuyThroughCost() <= ec.pm.GetTotalStat( TagEnum.GEMS ) );
    }
    public int GetBuyThroughCost()
    {
        // The gem cost is computed by BuyoutCalculator from the remaining time alone.
        return BuyoutCalculator.ConvertTimeToGems( GetTimeLeft() , true );
    }

    private string GetImage()
    {
        // The image name is empty for type none. Otherwise it comes from the technology config,
        // the forge data or the equipment's own icon name.
        string image = string.Empty;
        if ( progressType == ProgressType.none )
            return image;

        if ( progressType == ProgressType.technology )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            image = EquipmentSystem.TechnologyConfig.GetSingleForifyData( tag ).icon;
        }
        else if ( progressType == ProgressType.Forge )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            image = EquipmentSystem.EquipmentConfig.GetSingleEquipment( tag ).forgeDesData.GetIcon();
        }
        else if ( progressType == ProgressType.Upgrade )
        {
            int id = Convert.ToInt32( m_itemBeingResearched );
            Equipment equipment = EquipmentSystem.EquipmentManger.GetInstance.EquipmentsList.Find( x => x.defineID == id );
            image = equipment.IconName();
        }
        return image;
    }

    /// <summary>
    /// 科技研究完成，更新到达状态（完成就到达，否则会重新计算）
    /// </summary>
    private void UpdateProressFinish()
    {
        // An empty tag or a negative upgrade id returns without any update. Otherwise the matching
        // record is passed to the equipment manager.
        if ( progressType == ProgressType.none )
            return;

        if ( progressType == ProgressType.technology )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            if ( tag == TagEnum.empty )
                return;
            EquipmentSystem.EquipmentManger.GetInstance.UpdateTechnologyReach( EquipmentSystem.TechnologyConfig.GetSingleForifyData( tag ) );
        }
        else if ( progressType == ProgressType.Forge )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            if ( tag == TagEnum.empty )
                return;
            EquipmentSystem.EquipmentManger.GetInstance.UpdateEquipmentReach( EquipmentSystem.EquipmentConfig.GetSingleEquipment( tag ) );
        }
        else if ( progressType == ProgressType.Upgrade )
        {
            int id = Convert.ToInt32( m_itemBeingResearched );
            if ( id < 0 )
                return;
            Equipment equipment = EquipmentSystem.EquipmentManger.GetInstance.EquipmentsList.Find( x => x.defineID == id );
            EquipmentSystem.EquipmentManger.GetInstance.UpdateEquipment( equipment );
        }
    }

    /// <summary>
    /// 获取当前所添加队列的所需的时间
    /// </summary>
    private double GetAllTime()
    {
        // The total comes from the item's configured time and is 0 when nothing is selected. With
        // a total of 0, the tick handler skips the bar update.
        double time = 0;
        if ( progressType == ProgressType.none )
            return time;

        if ( progressType == ProgressType.technology )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            if ( tag == TagEnum.empty )
                return 0;

            time = EquipmentSystem.TechnologyConfig.GetSingleForifyData( tag ).time;
        }
        else if ( progressType == ProgressType.Forge )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            if ( tag == TagEnum.empty )
                return 0;

            time = EquipmentSystem.EquipmentConfig.GetSingleEquipment( tag ).forgeDesData.time;
        }
        else if ( progressType == ProgressType.Upgrade )
        {
            int id = Convert.ToInt32( m_itemBeingResearched );
            if ( id < 0 )
                return 0;

            Equipment equipment = EquipmentSystem.EquipmentManger.GetInstance.EquipmentsList.Find( x => x.defineID == id );
            time = equipment.GetTime();
        }
        return time;
    }
    /// <summary>
    /// 获取当前所添加队列的剩余时间时间
    /// </summary>
    private double GetTimeLeft()
    {
        // The remaining time is asked of the equipment manager for the matching record. Every
        // early exit returns 0, which the tick handler treats as finished.
        double timeLeft = 0;
        if ( progressType == ProgressType.none )
            return timeLeft;

        if ( progressType == ProgressType.technology )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            if ( tag == TagEnum.empty )
                return 0;

            timeLeft = EquipmentSystem.EquipmentManger.GetInstance.GetResearchTimeLeft( EquipmentSystem.TechnologyConfig.GetSingleForifyData( tag ) );
        }
        else if ( progressType == ProgressType.Forge )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            if ( tag == TagEnum.empty )
                return 0;

            timeLeft = EquipmentSystem.EquipmentManger.GetInstance.GetResearchTimeLeft( EquipmentSystem.EquipmentConfig.GetSingleEquipment( tag ) );
        }
        else if ( progressType == ProgressType.Upgrade )
        {
            int id = Convert.ToInt32( m_itemBeingResearched );
            if ( id < 0 )
                return 0;

            Equipment equipment = EquipmentSystem.EquipmentManger.GetInstance.EquipmentsList.Find( x => x.defineID == id );
            timeLeft = EquipmentSystem.EquipmentManger.GetInstance.GetResearchTimeLeft( equipment );
        }

        return timeLeft;
    }
    /// <summary>
    /// This writes m_researchStartTime back into the matching config or equipment record, which is
    /// the reverse of the read that UpdateData does.
    /// </summary>
    private void SetResearchTimeLeft()
    {
        if ( progressType == ProgressType.none )
            return;

        if ( progressType == ProgressType.technology )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            if ( tag == TagEnum.empty )
                return;

            EquipmentSystem.TechnologyConfig.GetSingleForifyData( tag ).researchStartTime = m_researchStartTime;
        }
        else if ( progressType == ProgressType.Forge )
        {
            TagEnum tag = Tag.GetTagFromString( m_itemBeingResearched );
            if ( tag == TagEnum.empty )
                return;

            EquipmentSystem.EquipmentConfig.GetSingleEquipment( tag ).forgeDesData.researchStartTime = m_researchStartTime;
        }
        else if ( progressType == ProgressType.Upgrade )
        {
            int id = Convert.ToInt32( m_itemBeingResearched );
            if ( id < 0 )
                return;
            Equipment equipment = EquipmentSystem.EquipmentManger.GetInstance.EquipmentsList.Find( x => x.defineID == id );
            equipment.researchStartTime = m_researchStartTime;
        }
    }
    /// <summary>
    /// 这个是进入科技研究流程的方法
    /// </summary>
    /// <param name="config"></param>
    private void UpdateData( TechnologyConfig config )
    {
        // The item key becomes the config id's text, and the start time is copied from the config.
        // Researching is requested and the state is re-entered before progressType is set.
        m_itemBeingResearched = config.id.ToString();
        m_researchStartTime = config.researchStartTime;
        m_stateMachine.nextState = STATE_RESEARCHING;
        m_stateMachine.ReenterCurrentState();
        progressType = ProgressType.technology;
    }
    /// <summary>
    /// 装备研究
    /// </summary>
    /// <param name="config"></param>
    private void UpdateData( EquipmentConfig config )
    {
        // Forge items use the config id's text as key and read the start time from the forge data.
        m_itemBeingResearched = config.id.ToString();
        m_researchStartTime = config.forgeDesData.researchStartTime;
        m_stateMachine.nextState = STATE_RESEARCHING;
        m_stateMachine.ReenterCurrentState();
        progressType = ProgressType.Forge;
    }
    /// <summary>
    /// 装备升级
    /// </summary>
    /// <param name="config"></param>
    private void UpdateData( Equipment config )
    {
        // Upgrades use the numeric defineID as their key, which the lookup methods convert back
        // with Convert.ToInt32.
        m_itemBeingResearched = config.defineID.ToString();
        m_researchStartTime = config.researchStartTime;
        m_stateMachine.nextState = STATE_RESEARCHING;
        m_stateMachine.ReenterCurrentState();
        progressType = ProgressType.Upgrade;
    }
    /// <summary>
    /// 取消任务
    /// </summary>
    private void EndResearch()
    {
        // This returns to the "null" key and type none, sets the start time to now and hides the
        // research bar.
        m_itemBeingResearched = "null";
        m_researchStartTime = Main.getTime();
        m_stateMachine.nextState = STATE_IDLE;
        progressType = ProgressType.none;
        ec.GetOverlayComponent().SetProgressBarActive( false , TagEnum.progress_bar_research );
    }

    public object GetSaveObject()
    {
        // Building the save also changes this helper. The first in-progress item found is passed
        // to UpdateData, or EndResearch runs if none is found. Technology is checked before
        // forging, and forging before upgrading.
        System.Collections.Generic.Dictionary<string , object> saveObj = new System.Collections.Generic.Dictionary<string , object>();

        #region 研究的排序
        //获取科技当中正在研究的内容，只能研究一个
        List<TechnologyConfig> technologyStudyingList
            = TechnologyConfig.TechnologyAllStudying();
        if ( technologyStudyingList.Count != 0 )
        {
            // When several technologies are studying, TechnologyCompare decides the order, and
            // only the first is saved.
            technologyStudyingList.Sort( new TechnologyCompare() );
            TechnologyConfig technologyConfig = technologyStudyingList[0];
            saveObj["m_itemBeingResearched"] = technologyConfig.id;
            saveObj["m_researchStartTime"] = technologyConfig.researchStartTime;
            saveObj["nextState"] = STATE_RESEARCHING;
            saveObj["ProgressType"] = ProgressType.technology;
            UpdateData( technologyConfig );
        }
        else if ( EquipmentConfig.EquipmentIsStudying() == true )
        {
            EquipmentConfig equipmentConfig = EquipmentConfig.GetStudyingEquipmen();
            saveObj["m_itemBeingResearched"] = equipmentConfig.id;
            saveObj["m_researchStartTime"] = equipmentConfig.forgeDesData.researchStartTime;
            saveObj["nextState"] = STATE_RESEARCHING;
            saveObj["ProgressType"] = ProgressType.Forge;
            UpdateData( equipmentConfig );
        }
        else if ( EquipmentManger.GetInstance.EquipmentIsUpgraing() == true )
        {
            // For upgrades, the defineID is saved as a string, which matches the string cast in
            // LoadObject.
            Equipment equipment = EquipmentManger.GetInstance.GetEquipmentUpgraing();
            saveObj["m_itemBeingResearched"] = equipment.defineID.ToString();
            saveObj["m_researchStartTime"] = equipment.researchStartTime;
            saveObj["nextState"] = STATE_RESEARCHING;
            saveObj["ProgressType"] = ProgressType.Upgrade;
            UpdateData( equipment );
        }
        else
        {
            // The literal "null" key together with the idle state makes LoadObject restore an idle
            // helper.
            saveObj["m_itemBeingResearched"] = "null";
            saveObj["m_researchStartTime"] = Main.getTime();
            saveObj["nextState"] = STATE_IDLE;
            saveObj["ProgressType"] = ProgressType.none;
            EndResearch();
        }
        #endregion
        return saveObj;
    }

    public void LoadObject( object obj )
    {
        Dictionary<string , object> saveObj = obj as Dictionary<string , object>;

        if ( saveObj.ContainsKey( "m_itemBeingResearched" ) )
        {
            // A saved "null" keeps the sentinel, so the idle fallback below can detect it.
            if ( ( string )saveObj["m_itemBeingResearched"] == "null" )
                m_itemBeingResearched = "null";
            else
                m_itemBeingResearched = ( string )saveObj["m_itemBeingResearched"];
        }

        if ( saveObj.ContainsKey( "m_researchStartTime" ) )
        {
            // Only a string start time is parsed. A value of any other type sets the start time to
            // 0.
            if ( saveObj["m_researchStartTime"] is string )
                m_researchStartTime = Double.Parse( ( string )saveObj["m_researchStartTime"] );
            else
                m_researchStartTime = 0;
        }

        if ( saveObj.ContainsKey( "ProgressType" ) )
        {
            // Enum.Parse reads the saved value's text, which works whether it holds the member
            // name or its number.
            progressType = ( ProgressType )( int )Enum.Parse( typeof( ProgressType ) , saveObj["ProgressType"].ToString() );
        }
        else
        {
            progressType = ProgressType.none;
        }

        // A missing nextState becomes "empty". Both that and a "null" key fall back to idle, so
        // research is never restored without an item.
        m_stateMachine.nextState = saveObj.ContainsKey( "nextState" ) ? ( string )saveObj["nextState"] : "empty";

        if ( ( m_stateMachine.nextState == "empty" ) || ( m_itemBeingResearched == "null" ) )
        {
            m_stateMachine.nextState = STATE_IDLE;
        }

        // Re-entry happens last, after the key, start time, type and next state are all in place.
        m_stateMachine.ReenterCurrentState();
    }
    EntityController ec;

    /// <summary>
    /// The reminder start time is reset by Reset and by FinishResearch.
    /// </summary>
    double m_reminderStartTime;
    double m_reminderInterval;

    /// <summary>
    /// The machine holds the handlers registered in InitOnceOnCreateNew and ticks only from
    /// FixedUpdate.
    /// </summary>
    StateMachine m_stateMachine;

    double m_researchStartTime;
    /// <summary>
    /// This holds a tag name for technology and forge items, the defineID text for upgrades, or the
    /// literal "null" when idle.
    /// </summary>
    string m_itemBeingResearched;

    /// <summary>
    /// The pick is created on demand by EnsureGuitarPick and is shown only in the finished state.
    /// </summary>
    GuitarPickController m_guitarPick;

    /// <summary>
    /// This selects the branch in every lookup method. With none, those methods return empty, 0 or
    /// nothing.
    /// </summary>
    ProgressType progressType = ProgressType.none;
}
