/*
 * Moves an emissary entity through a string-keyed state machine. On entering idle it picks a
 * destination below its spawn point, spawns three guards and fades in. It then walks its waypoints
 * and waits in the working state with a pick icon shown until harvested, when it drops its
 * configured rewards and removes itself. InitOnceOnCreateNew builds the state machine, so it must
 * run before FixedUpdate, LoadObject, Reset, DoHarvest or the harvest checks use it.
 * GlobalVars.emissaryCounter is raised on entering idle and lowered on the first harvest, and
 * GetSaveObject and LoadObject persist the pending state, reward list, cooldown and destination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmissaryHelper : IHelper
{
    private const float UNPACK_RATE = 0.375f;
    private EntityController ec;
    private WaypointHelper m_waypointer;
    private StateMachine m_stateMachine;
    private Vector3 m_targetLoc;

    private string m_shipmentName;
    private double m_unpackCooldown;
    private List<TagEnum> m_rewardList;
    private bool m_droppingRewards;

    public static string STATE_IDLE = "state_idle";
    public static string STATE_MOVING = "state_moving";
    public static string STATE_WORKING = "state_working";
    public static string STATE_FINISHED = "state_finished";

    /// <summary>
    /// Depth below the spawn position where the destination search starts; the first cell checked
    /// is one unit further down, so a spawn y of 100 is first tested at 80.
    /// </summary>
    private static int EMISSARY_PREFERRED_OFFSET = 19;

    private GuitarPickController m_finishPick;

    /// <summary>
    /// Three guard slots, filled on entering idle and faded out and removed once rewards are
    /// dropped; slot i pairs with guardOffsets[i].
    /// </summary>
    private EntityController[] m_guards;
    /// <summary>
    /// Offsets above, left and right, applied both to each guard's start point and to its
    /// destination, so the guards keep the same formation around the emissary.
    /// </summary>
    private Vector3[] guardOffsets = { new Vector3(0, 1, 0), new Vector3(-1, 0, 0), new Vector3(1, 0, 0) };
    /// <summary>
    /// Walk target found on entering idle; only its x and y are saved.
    /// </summary>
    private Vector3 m_finalDestination;

    public EmissaryHelper(EntityController ec)
    {
        m_guards = new EntityController[3];
        this.ec = ec;
        m_waypointer = new WaypointHelper(ec);
    }

    /// <summary>
    /// Expands the configured rewards into one tag per unit, so a reward with amount 3 adds three
    /// entries, then spawns each as an entity near the emissary, one per fixed update.
    /// </summary>
    private IEnumerator _DropRewards(Action OnComplete)
    {
        m_rewardList = new List<TagEnum>();
        foreach (DeltaConfig reward in ec.c.emissaryHelperConfig.rewards)
        {
            for (int i = 0; i < reward.GetAmount(); i++)
            {
                m_rewardList.Add(reward.tag);
            }
        }

        List<EntityController> rewards = new List<EntityController>();

        foreach (TagEnum reward in m_rewardList)
        {
            EntityController bonusObj = GameObjectFactory.CreateEntityByConfig(reward, ec.pm);
            Main.GetInstance().AddToSimulation(bonusObj);
            Vector3 randomLocation;

            // Searches around the emissary with building, shipment and wall tags and an empty
            // second tag list; if no spot is found the reward falls back to the emissary's own
            // position.
            bool foundSpot = Util.FindSpotAround(ec, out randomLocation,
                                                new List<TagEnum>() { TagEnum.building, TagEnum.shipment, TagEnum.wall },
                                                new List<TagEnum>());

            if (!foundSpot)
            {
                randomLocation = ec.isobody.position;
            }
            bonusObj.isobody.position = randomLocation;
            rewards.Add(bonusObj);
            yield return new WaitForFixedUpdate();
        }

        // Rewards are inserted only after every one has been placed, each with its position marked
        // safe for persistence first.
        foreach (EntityController reward in rewards)
        {
            reward.isobody.MarkPositionSafeForPersistence();
            Main.GetInstance().InsertEntity(reward);
        }
        // The emissary's game object is deleted before the guards and the emissary fade out;
        // OnComplete runs only when the emissary's own fade ends.
        Main.GetInstance().DeleteGameObject(ec);

        foreach (EntityController guard in m_guards)
        {
            if (guard != null)
            {
                EntityController tempController = guard;
                guard.display.FadeOut(
                    delegate
                    {
                        Main.GetInstance().RemoveFromSimulation(tempController);
                    });
            }
        }

        ec.display.FadeOut(delegate { OnComplete(); });
    }
    /// <summary>
    /// Runs the drop as a coroutine on the entity, so it spreads over several fixed updates instead
    /// of finishing within this call.
    /// </summary>
    private void DropRewards(Action OnComplete)
    {
        ec.StartCoroutine(_DropRewards(OnComplete));
    }

    public void DoHarvest()
    {
        // The flag makes harvesting one-shot: later calls do nothing until Reset clears it, so the
        // counter is lowered and rewards dropped only once.
        if (!m_droppingRewards)
        {
            // Balances the increment made on entering idle.
            GlobalVars.emissaryCounter--;
            Util.DisableGameObject(m_finishPick.gameObject);
            RailsMgr.Instance.OnReplaced(ec.entityId, 1);
            m_droppingRewards = true;
            // The finished state, which removes the entity and saves the player, is requested only
            // after the drop coroutine ends.
            DropRewards(() => m_stateMachine.nextState = STATE_FINISHED);
        }
    }

    /// <summary>
    /// Tapping and CanHarvest agree: both are true only while the emissary waits in the working
    /// state.
    /// </summary>
    public bool ShouldHarvestOnTap()
    {
        return m_stateMachine.currentState == STATE_WORKING;
    }

    public bool CanHarvest()
    {
        return m_stateMachine.currentState == STATE_WORKING;
    }

    public void InitOnceOnCreateNew()
    {
        m_stateMachine = new StateMachine();

        m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, delegate
        {
            GlobalVars.emissaryCounter++;
            m_finalDestination = ec.isobody.position - new Vector3(0, EMISSARY_PREFERRED_OFFSET, 0);

            int buildingsNearby;
            Vector3 worldPos;
            // 找到下面的建筑物个数为０时候的位置
            do
            {
                buildingsNearby = 0;
                // Each pass moves one unit further down before checking.
                m_finalDestination.y -= 1;

                worldPos = Util.GetWorldCoordinatesOfPosition(m_finalDestination);
                // A negative world y ends the search: continue jumps to the loop condition, which
                // is then false, so that point stays as the destination.
                if (worldPos.y < 0) continue;

                // Counts buildings at the world cell; the count is read before ReleaseLastList is
                // called.
                buildingsNearby = Main.GetInstance().GetWorld().GetBuildsOfType((int)worldPos.x, (int)worldPos.y, TagEnum.building).Count;
                Main.GetInstance().GetWorld().ReleaseLastList();
            } while (worldPos.y >= 0 && buildingsNearby > 0);

            Main.GetInstance().UpdateEntity(ec);

            // 寻找到这个位置之间的所有路径
            m_waypointer.AddAllWaypointsForPath(new List<Vector3>()
            {
                ec.isobody.position, m_finalDestination
            });

            // Each guard starts at the emissary's position plus its offset and is sent to the
            // destination plus the same offset, then fades in.
            for (int i = 0; i < 3; i++)
            {
                m_guards[i] = GameObjectFactory.CreateEntityByConfig(TagEnum.emissary_guard, Main.GetInstance().pm);
                Main.GetInstance().AddToSimulation(m_guards[i]);
                m_guards[i].ForcePosition(ec.isobody.position + guardOffsets[i]);
                m_guards[i].SetEmissaryGuardWaypointDestination(m_finalDestination + guardOffsets[i]);
                m_guards[i].display.FadeIn();
            }

            // Moving begins only after the emissary's own fade-in finishes.
            ec.display.FadeIn(delegate { m_stateMachine.nextState = STATE_MOVING; }, 1f);
        });

        m_stateMachine.register(STATE_MOVING, StateMachine.ON_ENTER, delegate
        {
            ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
        });

        // This tick runs only through FixedUpdate, so arrival is detected only at the peaceful
        // home; the position is marked safe before switching to working.
        m_stateMachine.register(STATE_MOVING, StateMachine.ON_TICK, delegate
        {
            if (m_waypointer.IsFinalDestinationReached())
            {
                ec.isobody.MarkPositionSafeForPersistence();
                m_stateMachine.nextState = STATE_WORKING;
            }
        });

        m_stateMachine.register(STATE_WORKING, StateMachine.ON_ENTER, delegate
        {
            ec.ChangeDisplayState(TagEnum.idle, TagEnum.n);
            // The pick is created once and reused; DoHarvest disables it again.
            EnsureFinishPick();
            Util.EnableGameObject(m_finishPick.gameObject);
            Util.WaitForNextFrame(() => ec.isobody.MarkPositionSafeForPersistence());
        });

        m_stateMachine.register(STATE_FINISHED, StateMachine.ON_ENTER, delegate
        {
            DestroyMe();
            Main.GetInstance().SavePlayerState();
        });
    }

    public void OnAddedToSimulation()
    {
        // At the peaceful home the info window is shown, while visiting it is hidden, and in any
        // other mode the whole display is hidden.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            ec.GetOverlayComponent().ShowSelectedInfoWin(ec);
        }
        else if (Main.GetInstance().IsVisiting())
        {
            ec.GetOverlayComponent().HideSelectedInfoWin();
        }
        else
        {
            ec.display.Hide();
        }
    }

    public void SetShipmentName(string shipmentName)
    {
        m_shipmentName = shipmentName;
    }

    public string GetShipmentName()
    {
        return m_shipmentName;
    }

    public void DestroyMe()
    {
        Main.GetInstance().RemoveFromSimulation(ec);
    }

    public void FixedUpdate()
    {
        // Outside the peaceful home the state machine is frozen, so no state changes or walking
        // happen.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            m_stateMachine.Tick();
            if (m_stateMachine.currentState == STATE_MOVING)
            {
                // While moving, the waypointer advances by the body's speed and the walk animation
                // is reapplied every tick.
                m_waypointer.Update(ec, ec.isobody.speed);
                ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
            }
        }
    }

    public void LoadObject(object obj)
    {
        // Anything other than a string-keyed dictionary is ignored and leaves the state unchanged.
        Dictionary<string, object> dict = obj as Dictionary<string, object>;
        if (dict != null)
        {
            m_rewardList = new List<TagEnum>();
            // Reward tags are read only when stored as a string array; otherwise the list stays
            // empty.
            if (dict.ContainsKey("m_rewardList") && dict["m_rewardList"] is string[])
            {
                foreach (string reward in dict["m_rewardList"] as string[])
                {
                    m_rewardList.Add(Tag.GetTagFromString(reward));
                }
            }

            m_stateMachine.nextState = (string)dict["nextState"];
            // A saved next state of "empty" maps to idle.
            if (m_stateMachine.nextState == "empty")
            {
                m_stateMachine.nextState = STATE_IDLE;
            }

            m_stateMachine.ReenterCurrentState();

            // The cooldown is expected as a string, matching how GetSaveObject writes it.
            m_unpackCooldown = Convert.ToDouble((string)dict["m_unpackCooldown"]);

            // For an envoy saved while moving, the walk is treated as done: it is placed at the saved
            // destination and goes straight to working.
            if (dict.ContainsKey("m_finalDestinationX"))
            {
                // Only x and y are stored, so the loaded destination has a z of 0.
                m_finalDestination = new Vector3(
                    (float) Convert.ToDouble(dict["m_finalDestinationX"]),
                    (float) Convert.ToDouble(dict["m_finalDestinationY"])
                );
                if (m_stateMachine.nextState == STATE_MOVING)
                {
                    ec.isobody.position = m_finalDestination;
                    m_stateMachine.nextState = STATE_WORKING;
                }
            }
        }
    }

    public object GetSaveObject()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict["m_rewardList"] = m_rewardList;
        // The pending next state is saved rather than the current one, and LoadObject restores it
        // into nextState.
        dict["nextState"] = m_stateMachine.nextState;
        dict["m_unpackCooldown"] = m_unpackCooldown.ToString();
        dict["m_finalDestinationX"] = m_finalDestination.x;
        dict["m_finalDestinationY"] = m_finalDestination.y;
        return dict;
    }

    public void Reset()
    {
        // Both states are forced to idle before ReenterCurrentState, and the harvest flag is
        // cleared so DoHarvest can run again.
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        m_stateMachine.ReenterCurrentState();
        m_droppingRewards = false;
    }

    /// <summary>
    /// Creates the pick icon lazily on first need and keeps it for later entries into working.
    /// </summary>
    private void EnsureFinishPick()
    {
        if (m_finishPick == null)
        {
            m_finishPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Emissary);
        }
    }
}
