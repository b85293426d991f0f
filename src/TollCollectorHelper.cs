/*
 * Drives a gold toll-collecting entity. It pulls gold from TollMgr into the entity's own store,
 * offers that harvest as an action icon, and keeps a guitar-pick icon shown, hidden or greyed
 * based on two flags and on whether a harvest is possible. InitOnceOnCreateNew must run before
 * OnAddedToSimulation or FixedUpdate, because it creates the state machine and the pick they use.
 * A small idle/working state machine is ticked every fixed step, and the working state times out
 * back to idle.
 */
using UnityEngine;
using System.Collections.Generic;


public class TollCollectorHelper : IHelper
{
    /// <summary>
    /// Measured in fixed-step seconds: the working state leaves once its accumulated time exceeds
    /// this, which is about 100 ticks at a 0.02 s step.
    /// </summary>
    public static float WORK_TIME = 2.0f;
    public static string STATE_IDLE = "state_idle";
    public static string STATE_WORKING = "state_working";

    private StateMachine m_stateMachine = null;
    private float m_timeWorking = 0.0f;

    private EntityController ec;

    private GuitarPickController m_guitarPick;
    private bool m_hideGuitarPick;
    private bool m_hideDisabledPick;

    public TollCollectorHelper(EntityController ec)
    {
        this.ec = ec;
    }

    private void InitStateMachine()
    {
        m_stateMachine = new StateMachine();
        m_stateMachine.profilerId = this.GetType().ToString();

        m_stateMachine.nextState = STATE_IDLE;
        m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, () => {
            ec.display.changeState("level_1");
        });

        m_stateMachine.register(STATE_WORKING, StateMachine.ON_ENTER, () => {
            m_timeWorking = 0;
            ec.display.changeState("level_1");
        });
        m_stateMachine.register(STATE_WORKING, StateMachine.ON_TICK, () => {
            m_timeWorking += Time.fixedDeltaTime;
            if(m_timeWorking > WORK_TIME) {
                m_stateMachine.nextState = STATE_IDLE;
            }
        });
    }

    public void InitOnceOnCreateNew()
    {
        InitStateMachine();
        m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Gold);
    }

    public void OnAddedToSimulation()
    {
        // Both the current and next states are forced to idle and the enter callback is run again,
        // so re-adding the entity drops any working time left over.
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        m_stateMachine.ReenterCurrentState();
        ec.display.changeState("level_1");
        m_timeWorking = 0;
    }


    public void FixedUpdate()
    {
        // Pick logic runs only at the peaceful home and outside replay; anywhere else the entity
        // is hidden and removed from the simulation, though the state machine is still ticked
        // below.
        if (Main.GetInstance().IsAtPeacefulHome()  && !(Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Replay))
        {
            // This flag outranks m_hideGuitarPick. The pick stays hidden while the entity's store
            // is full, and the flag clears itself once gold fits again, so the normal branches
            // take over from the next step.
            if (m_hideDisabledPick)
            {
                if (!ec.pm.CanHoldMoreResource(TagEnum.GOLD))
                {
                    Util.DisableGameObject(m_guitarPick.gameObject);
                }
                else
                {
                    m_hideDisabledPick = false;
                }
            }
            else if (m_hideGuitarPick)
            {
                Util.DisableGameObject(m_guitarPick.gameObject);
            }
            else
            {
                Util.EnableGameObject(m_guitarPick.gameObject);
                if (!CanHarvest())
                {
                    m_guitarPick.ShowDisabledBackground();
                }
                else
                {
                    m_guitarPick.ShowEnabledBackground();
                }
            }
        }
        else
        {
            ec.display.Hide();
            Main.GetInstance().RemoveFromSimulation(ec);
        }
        m_stateMachine.Tick();
    }

    /// <summary>
    /// Returns true only when TollMgr has gold and the entity can hold more. When the pool is zero
    /// or less, the entity is deleted and removed from the simulation and false is returned; this
    /// happens on every visible FixedUpdate step, since CanHarvest is called there.
    /// </summary>
    public bool CanHarvest()
    {

        if (TollMgr.instance.GetResourceAvailable(TagEnum.GOLD) > 0)
        {
            if(ec.pm.CanHoldMoreResource(TagEnum.GOLD))
            {
                return true;
            }
                
        }
        else
        {
            Main.GetInstance().DeleteGameObject(ec);
            Main.GetInstance().RemoveFromSimulation(ec);
        }
        return false;
    }

    public void DoHarvest()
    {
        // check resource avaliable
        int harvestedResource = 0;
        float depositPercentage = 1.0f;

        int remainingResourceAvailable = TollMgr.instance.GetResourceAvailable(TagEnum.GOLD); // 用户外面还有多少钱
        int currentTotalGold = Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD); // 我口袋里现在有多少钱
        int remainingTotalMaxGold = Main.GetInstance().pm.GetMaxResourceQuantity(TagEnum.GOLD) - currentTotalGold; // 我口袋的容量还剩多少空间
        int rdResourceAmountBeforeCollect = ec.pm.GetTotalStat(TagEnum.GOLD);
        int rdResourceMaxBeforeCollect = ec.pm.GetTotalMaxStat(TagEnum.GOLD);
        
        // Collects only the fraction that fits the player's free capacity; for example, 500
        // available with 900 of 1000 held gives 100/500 = 0.2. Otherwise the full amount (1.0) is
        // taken.
        if (remainingTotalMaxGold < remainingResourceAvailable)
            depositPercentage = (float)remainingTotalMaxGold / (float)remainingResourceAvailable;

        harvestedResource = TollMgr.instance.CollectToll(depositPercentage);
        // The gold goes into this entity's own store, while the capacity above was measured on the
        // player's totals.
        ec.pm.SimAdd(TagEnum.GOLD, harvestedResource);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GOLD, harvestedResource, BgAnalysis.ChangeReason.ROAD_BONUS);

        // The analytics event needs a road entity and reports the entity's store figures from
        // before the collection.
        if (harvestedResource > 0)
        {
            EntityController road = Main.GetInstance().tagQuery.GetOne(TagEnum.road);
            if(road != null)
                Analytics.Platform.EarnEvent("harvest", "building", "economy", TagEnum.GOLD, harvestedResource, harvestedResource, 0, 0, Tag.GetStringFromTag(road.entityId), road.GetLevel(), 0, 1, rdResourceAmountBeforeCollect, rdResourceMaxBeforeCollect);
        }

        // The bubble text, particles and save still run when nothing was collected.
        BubbleText.Fire (NumericFormatter.ToDelimitedString(harvestedResource) + UIMarkup.GetResourceTextIcon(TagEnum.GOLD), IsoTransform.iso2Screen (ec.isobody.position));
        Util.fireGoldParticles(ec, harvestedResource);
        Main.GetInstance().SavePlayerState();
    }

    public TagEnum GetHarvestResourceType()
    {
        return TagEnum.GOLD;
    }


    private void actionCollectTolls()
    {
        DoHarvest();
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        // Adds a single entry whose action runs DoHarvest.
        ActionIconData iconData = new ActionIconData()
        {
            id = "action_collect_tolls",
            title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_collect_tolls"),
            icon = "collectcoin",
            action = actionCollectTolls
        };
        actionIconDataList.Add(iconData);
    }

    public bool ShouldHarvestOnTap()
    {
        return true;
    }

    public void SetHideGuitarPick(bool yesno)
    {
        m_hideGuitarPick = yesno;
    }
    public void SetHideDisabledPick(bool active)
    {
        m_hideDisabledPick = active;
    }
}
