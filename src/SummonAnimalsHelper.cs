/*
 * Runs the paid "summon animals" action. While idle it offers an action icon. Clicking it checks
 * free citizens, the cost stat, the idle state and a cap of fewer than 10 huntable entities, then
 * opens a placement purchase for the age's shipment item. On confirmation, CreateAnimals rolls
 * weighted animal tags, charges the cost, spawns each animal where the item was placed, and enters
 * cooling with a saved start time. The idle/cooling state lives in GlobalVars.summonNextState and
 * the player's SummonObj. Cooling ends when the cool time elapses during a tick at peaceful home,
 * or earlier if the player pays gems to skip it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SummonAnimalsHelper : IHelper
{
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 3957531047u;
    private const uint XOR2 = 1105523249u;
    private EntityController ec;
    public static string STATE_IDLE;
    public static string STATE_COOLING;
    private StateMachine m_stateMachine;
    /// <summary>
    /// Filled by RandomAnimalTag and read right after by CreateAnimals; reused across summons.
    /// </summary>
    List<TagEnum> returnTag = new List<TagEnum>();
    ItemPurchaser m_itemPurchaser;
    /// <summary>
    /// Set through the out parameter of StartPurchase in CreateRecipe; AddAnimalsOnMap reads its
    /// position, so a purchase must have started before animals spawn.
    /// </summary>
    EntityController summonEc;

    public SummonAnimalsHelper(EntityController ec)
    {
        this.ec = ec;
        m_stateMachine = new StateMachine();
        m_stateMachine.profilerId = this.GetType().ToString();
        m_itemPurchaser = new ItemPurchaser();
    }

    static SummonAnimalsHelper()
    {
        STATE_IDLE = "state_idle";
        STATE_COOLING = "state_cooling";
    }

    public bool CanSummonMoreAnimals()
    {
        // All four must hold: enough free citizens, enough of the cost resource, the idle state,
        // and fewer than 10 huntable entities on the map.
        return Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed(Main.GetInstance().pm.GetAge()) && 
        ec.pm.GetTotalStat(GetRampingCostType()) >= GetRampingCostAmount(Main.GetInstance().pm.GetAge()) && 
        m_stateMachine.currentState == STATE_IDLE && Main.GetInstance().tagQuery.Get(TagEnum.huntable).Count < 10;
    }

    private void FinishCoolDown()
    {
        // Both the global state and the saved SummonObj go back to idle, and the model is saved at
        // once so the persisted state matches.
        GlobalVars.summonNextState = STATE_IDLE;
        SummonObj summonObj = Main.GetInstance().pm.GetSummon();
        if (summonObj.nextState != STATE_IDLE)
        {
            summonObj.nextState = STATE_IDLE;
        }
        Main.GetInstance().SavePlayerModelImmediate();
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        // Icons are offered only when no rails step is active.
        if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.CurrentStep() == null)
        {
            // An empty global state counts as idle, and the saved SummonObj is brought in line
            // with it.
            if (GlobalVars.summonNextState == "")
            {
                GlobalVars.summonNextState = STATE_IDLE;
                if(Main.GetInstance().pm.GetSummon().nextState != STATE_IDLE)
                {
                    Main.GetInstance().pm.GetSummon().nextState = STATE_IDLE;
                    Main.GetInstance().SavePlayerModelImmediate();
                }
            }
            // The machine's state is overwritten from the global on every icon refresh, so the
            // global value decides which icon shows.
            m_stateMachine.currentState = GlobalVars.summonNextState;
            if (m_stateMachine.currentState == STATE_IDLE)
            {
                ActionIconData summonIcon = new ActionIconData
                {
                    id = "action_summon",
                    title = Main.GetInstance().miscMessagesMgr.GetWithLoc("summon_animals"),
                    cost = GetRampingCostAmount(Main.GetInstance().pm.GetAge()),
                    costType = GetRampingCostType(),
                    citizensConsumed = NumCitizensConsumed(Main.GetInstance().pm.GetAge()),
                    icon = "scroll",
                    action = () => { StartRandomSummonAnimals(); }
                };
                actionIconDataList.Add(summonIcon);
            }
            if (m_stateMachine.currentState == STATE_COOLING)
            {
                ActionIconData coolingIcon = new ActionIconData
                {
                    id = "action_cooling",
                    title = Main.GetInstance().miscMessagesMgr.GetWithLoc("summon_cooling"),
                    icon = "scroll",
                    time = GetLeftTime(Main.GetInstance().pm.GetAge()),
                    action = () => { EndCoolTime(); }
                };
                actionIconDataList.Add(coolingIcon);
            }
        }
    }

    private void EndCoolTime()
    {
        // This checks the gem balance against the gem price of the skip. The skip price is
        // computed separately and charged in the popup.
        if(ec.pm.GetTotalStat(TagEnum.GEMS) >= BuyoutCalculator.ConvertTimeToGems(GetLeftTime(Main.GetInstance().pm.GetAge())))
        {
            string title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_hint"));
            string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resets_cool_time"),
                BuyoutCalculator.ConvertTimeToGems(GetLeftTime(Main.GetInstance().pm.GetAge())).ToString(), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
            WinMgr.GetInstance().ShowYesNoPopup(title, message, () =>
            {
                // When Yes is pressed, the price is worked out again from the time left at that
                // moment before it is subtracted.
                ec.pm.SimSubtract(TagEnum.GEMS, BuyoutCalculator.ConvertTimeToGems(GetLeftTime(Main.GetInstance().pm.GetAge())));
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, BuyoutCalculator.ConvertTimeToGems(GetLeftTime(Main.GetInstance().pm.GetAge())), TagEnum.time);
                FinishCoolDown();
            });
        }
        else
        {
            WinMgr.GetInstance().NotEnoughCrowns();
        }

    }

    private void CreateAnimals()
    {
        // Tags are rolled before the cost is charged; the spawn loop below reads the rolled list.
        RandomAnimalTag(Main.GetInstance().pm.GetAge());
        ec.pm.SimSubtract(GetRampingCostType(), GetRampingCostAmount(Main.GetInstance().pm.GetAge()));
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(GetRampingCostType(), GetRampingCostAmount(Main.GetInstance().pm.GetAge()), BgAnalysis.ChangeReason.MAP_CONSUME);

        for (int i = 0; i < returnTag.Count; i++)
        {
            // Rolled tags equal to 0 or TagEnum.none spawn nothing.
            if ((int)returnTag[i] != 0 && returnTag[i] != TagEnum.none)
            {
                AddAnimalsOnMap(returnTag[i]);
            }
        }
        
        m_stateMachine.nextState = STATE_COOLING;
        GlobalVars.summonNextState = m_stateMachine.nextState;
        SummonObj summonObj = Main.GetInstance().pm.GetSummon();
        // The cooldown is measured from this start time; GetLeftTime reads it back from the
        // SummonObj.
        summonObj.m_startTime = Main.getTime();
        if (summonObj.nextState != STATE_COOLING)
        {
            summonObj.nextState = STATE_COOLING;
        }
        Main.GetInstance().SavePlayerModelImmediate();
    }

    private void StartRandomSummonAnimals()
    {
        // When the summon is refused, the reason is reported in this order: cost first, then
        // citizens. Any other failed condition, whether the huntable cap or a non-idle state,
        // shows the "animals_count_full" message.
        if(CanSummonMoreAnimals())
        {
            StartRecipeDelivery();
        }
        else if (ec.pm.GetTotalStat(GetRampingCostType()) < GetRampingCostAmount(Main.GetInstance().pm.GetAge()))
        {
            WinMgr.GetInstance().NotEnoughCrowns();
            return;
        }
        else if (Main.GetInstance().citizenManager.GetNumCitizensAvailable() < NumCitizensConsumed(Main.GetInstance().pm.GetAge()))
        {
            WinMgr.GetInstance().ShowWorkerFinishPopup(Main.GetInstance().citizenManager.GetNumCitizensAvailable(), NumCitizensConsumed(Main.GetInstance().pm.GetAge()));
            return;
        }
        else
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("animals_count_full"));
        }
    }

    public void CreateRecipe(int age, Action<TagEnum> okCallback, Action noCallback = null)
    {
        // A null config for this age throws on the next line.
        SummonAnimalsConfig m_summonAnimalConfig = Main.gameConfig.summonAnimalConfig.Find(x => x.age == age);
        TagEnum rewardKey = m_summonAnimalConfig.summonShipMent;
        // Opens placement of the age's shipment item and hands back its entity in summonEc.
        ConfirmationOverlay confirmationOverlay = m_itemPurchaser.StartPurchase(rewardKey, true, out summonEc);
        confirmationOverlay.SetConfirmationAction(() =>
        {
            if (m_itemPurchaser.IsPurchaseAllowed())
            {
                // The callback spawns the animals before CompletePurchase runs, while summonEc
                // still holds the placed item.
                okCallback(rewardKey);
                m_itemPurchaser.CompletePurchase();
            }
            else
            {
                // When placement is not allowed, only a message is shown.
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place"));
            }
        });

        // In a rails step that forbids cancelling, the cancel button is hidden.
        bool isRailMode = RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.NoCancel();
        confirmationOverlay.SetCancelVisibility(!isRailMode);
        confirmationOverlay.SetCancelAction(() =>
        {
            if (noCallback != null)
            {
                noCallback();
            }
            m_itemPurchaser.CancelPurchase();
        });
    }

    public void StartRecipeDelivery()
    {
        int age = Main.GetInstance().pm.GetAge();
        CreateRecipe(age, reward =>
        {
            // Spawning, charging and entering cooling all happen in CreateAnimals; the player
            // state is saved afterwards.
            CreateAnimals();
            Main.GetInstance().SavePlayerState();
        });
    }

    private void AddAnimalsOnMap(TagEnum entity)
    {
        // Every summoned animal starts at the same spot, the position of the placed shipment
        // entity.
        Vector3 startPos = summonEc.isobody.position;
        EntityController entityController = GameObjectFactory.CreateEntityByConfig(entity, Main.GetInstance().pm);
        entityController.ForcePosition(startPos);
        entityController.isobody.MarkPositionSafeForPersistence();
        Main.GetInstance().AddToSimulation(entityController);
        Main.GetInstance().InsertEntity(entityController);
        Main.GetInstance().UpdateEntity(entityController);
    }

    /// <summary>
    /// Expands the weights into a pool with each tag repeated weight times, then draws count tags
    /// from it with replacement. For example, weights a:2 and b:1 give the pool [a, a, b], so each
    /// draw is a with chance 2/3. A weight of zero or less adds nothing. An unconfigured age leaves
    /// the list empty.
    /// </summary>
    private List<TagEnum> RandomAnimalTag(int _age)
    {
        SummonAnimalsConfig summonAnimalsConfig = Main.gameConfig.summonAnimalConfig.Find(x => x.age == _age);
        returnTag.Clear();
        if (summonAnimalsConfig != null)
        {
            List<SummonAnimalsConfig.SummonWeight> weigtList = summonAnimalsConfig.summonWeightList;
            List<TagEnum> pool = new List<TagEnum>();
            int count = Util.RandomRange(summonAnimalsConfig.minAmount, summonAnimalsConfig.maxAmount);
            for (int i = 0; i < weigtList.Count; i++)
            {
                for (int j = 0; j < weigtList[i].weight; j++)
                {
                    pool.Add(weigtList[i].tag);
                }
            }
            for (int pick = 0; pick < count; pick++)
            {
                returnTag.Add(pool[Util.RandomRange(0, pool.Count)]);
            }
            return returnTag;
        }
        return returnTag;
    }

    public void FixedUpdate()
    {
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            m_stateMachine.Tick();
        }
    }

    public int GetRampingCostAmount(int _age)
    {
        // Throws for an age with no config entry.
        return Main.gameConfig.summonAnimalConfig.Find(x => x.age == _age).cost;
    }

    public TagEnum GetRampingCostType()
    {
        // The cost resource always comes from the first config entry, whatever the age.
        return Main.gameConfig.summonAnimalConfig[0].resource;
    }


    public double GetStartTime()
    {
        return Main.GetInstance().pm.GetSummon().m_startTime;
    }

    public double GetLeftTime(int _age)
    {
        // Time left equals start plus coolTime minus now, in the units of Main.getTime. For
        // example, start 1000, coolTime 300 and now 1200 leave 100. The value turns zero or
        // negative once the cooldown has run out.
        return GetStartTime() + (Main.gameConfig.summonAnimalConfig.Find(x => x.age == _age).coolTime) - Main.getTime();
    }

    /// <summary>
    /// Both the tick and the exit handlers of cooling check for expiry; FinishCoolDown runs only at
    /// peaceful home, which is also the only place FixedUpdate ticks the machine.
    /// </summary>
    public void InitOnceOnCreateNew()
    {
        m_stateMachine.register(STATE_IDLE);
        m_stateMachine.register(STATE_COOLING, StateMachine.ON_ENTER, () =>
        {

        });
        m_stateMachine.register(STATE_COOLING, StateMachine.ON_TICK, () =>
        {
            if(GetLeftTime(Main.GetInstance().pm.GetAge()) <= 0)
            {
                m_stateMachine.nextState = STATE_IDLE;
                if (Main.GetInstance().IsAtPeacefulHome())
                {
                    FinishCoolDown();
                }
            }
        });
        m_stateMachine.register(STATE_COOLING, StateMachine.ON_EXIT, () =>
        {
            if (GetLeftTime(Main.GetInstance().pm.GetAge()) <= 0)
            {
                m_stateMachine.nextState = STATE_IDLE;
                if (Main.GetInstance().IsAtPeacefulHome())
                {
                    FinishCoolDown();
                }
            }
        });
    }

    public int NumCitizensConsumed(int _age)
    {
        return Main.gameConfig.summonAnimalConfig.Find(x => x.age == _age).numCitizens;
    }

    public void Reset()
    {
        // GlobalVars.summonNextState is left untouched, so the next FillActionIconDataList call
        // replaces this state with the global one.
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
    }
}
