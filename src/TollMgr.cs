/*
 * Keeps one shared TollMgr that works out toll gold from a list of collect times kept in the
 * player model. Gold accrues per time entry at the per-road hourly rate, is multiplied by the toll
 * bonus and is capped at network capacity. CollectToll takes a share of it and moves the stored
 * times forward to match. Rate and capacity come from the first road entity's max stats and are
 * multiplied by the road count. FixedUpdate rebuilds the time list when its count disagrees with
 * the toll generators and spawns one toll collector once the gold waiting reaches a quarter of
 * capacity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TollMgr
{
    private const int FAKE_RANDOM = 123456789;
    private const uint ROADTIME_XOR1 = 318747605;
    private const uint ROADTIME_XOR2 = 3936760613;
    /// <summary>
    /// Share of capacity at which FixedUpdate spawns a toll collector.
    /// </summary>
    private const float spawnPercentage = 0.25f;

    /// <summary>
    /// Every Create, Get, Set and Add on the stored collect times passes these same coefficients by
    /// ref.
    /// </summary>
    public static FuzzingCoefficients roadTimeCoefficients;

    private static TollMgr m_instance;

    /// <summary>
    /// Builds the coefficients once, before the class is first used.
    /// </summary>
    static TollMgr()
    {
        var tempCoefficients = new FuzzingCoefficients();
        tempCoefficients.random = FAKE_RANDOM;
        tempCoefficients.xor1 = ROADTIME_XOR1;
        tempCoefficients.xor2 = ROADTIME_XOR2;
        roadTimeCoefficients = tempCoefficients;
    }

    private TollMgr()
    {
    }

    /// <summary>
    /// Returns the floored share of available gold, or 0 with no side effects when that share is
    /// below 1.
    /// </summary>
    public int CollectToll(float percentage)
    {
        int amount = GetPercentageAmount(percentage);
        if (amount < 1)
        {
            return 0;
        }

        // The bubble text uses the amount worked out before RemovePercentage moves the collect
        // times.
        Main.GetInstance().StartCoroutine(DoRoadBubbleText(amount));
        RemovePercentage(percentage);
        return amount;
    }

    /// <summary>
    /// Shows one bubble per road, one per frame, each with the amount split evenly by integer
    /// division: 100 over 3 roads shows 33 on each.
    /// </summary>
    private IEnumerator DoRoadBubbleText(int amount)
    {
        var roads = new List<EntityController>();
        // Copies the road list so the iteration over frames works on a fixed set.
        roads.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.road));
        foreach (var ec in roads)
        {
            // Stops the remaining bubbles as soon as the player is no longer at the peaceful home.
            if (!Main.GetInstance().IsAtPeacefulHome())
            {
                yield break;
            }
            Vector3 loc = IsoTransform.iso2Screen(ec.isobody.position);
            loc.y -= 200;
            BubbleText.Fire(NumericFormatter.ToDelimitedString(amount / roads.Count) + UIMarkup.GetResourceTextIcon(TagEnum.GOLD), loc);
            yield return 0;
        }
    }

    /// <summary>
    /// Runs only once the world is populated, outside battle, error, editor, reset and load states,
    /// at the peaceful home and not during a replay.
    /// </summary>
    public void FixedUpdate()
    {
        var worldDoneReceiving = GlobalVars.isWorldFinishedPopulating;
        var isInBattle = GlobalVars.isInBattleCompletion || GlobalVars.inPersistenceError || GlobalVars.inMapEditorMode || GlobalVars.isResetting || GlobalVars.isLoadingFromFile;
        if (worldDoneReceiving && !isInBattle && Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Replay)
        {
            var currentAvailable = GetResourceAvailable();
            var currentMax = GetAllMaxTollGold();

            var roads = Main.GetInstance().tagQuery.Get(TagEnum.toll_generator);

            // A count mismatch resets every collect time to now, so all accrued gold restarts from
            // zero.
            if (roads.Count != Main.GetInstance().pm.GetTollCollectTimes().Count)
            {
                DBG.Log("Road mismatch: " + roads.Count + " found but player model has " + Main.GetInstance().pm.GetTollCollectTimes().Count + ", rebuilding road times", DBG.LogSeverity.ERROR);
                RebuildTollTimes();
            }

            if (currentMax > 0)
            {
                if (currentAvailable > 0)
                {
                    var currentCollectors = Main.GetInstance().tagQuery.Get(TagEnum.toll_collector).Count;
                    // With a max of 400, 100 waiting reaches 0.25 and spawns a collector if none
                    // exists yet.
                    if (currentAvailable / (float)currentMax >= spawnPercentage && currentCollectors < 1)
                    {
                        //Spawn a toll collector
                        var checkedIndices = new List<int>();
                        var tollCollector = GameObjectFactory.CreateEntityByConfig(TagEnum.toll_collector, Main.GetInstance().pm);
                        var found = false;
                        var location = Vector3.zero;
                        // Tries random toll generators not yet checked, taking the first that is
                        // unoccupied and not on a wall and marking it occupied; stops after every
                        // index has been checked.
                        while (!found && checkedIndices.Count < roads.Count)
                        {
                            var index = Util.RandomRange(0, roads.Count);
                            if (!checkedIndices.Contains(index))
                            {
                                var baseCenter = roads[index].isobody.GetBaseCenter();
                                var world = Main.GetInstance().GetWorld();
                                var posX = world.GamePosToWorldPosX(baseCenter);
                                var posY = world.GamePosToWorldPosY(baseCenter);
                                if (!roads[index].IsOccupied() && !Main.GetInstance().GetWorld().IsWall(posX, posY))
                                {
                                    location = baseCenter;
                                    roads[index].SetOccupied(true);
                                    found = true;
                                }
                                checkedIndices.Add(index);
                            }
                        }
                        // Falls back to a random point on the town hall's base edge, or else to
                        // any spawnable point.
                        if (!found)
                        {
                            var townhall = Main.GetInstance().tagQuery.Get(TagEnum.town_hall);
                            if (townhall.Count > 0)
                            {
                                location = Util.GetRandomOnBoundsEdge(townhall[0].isobody.GetBaseBounds(), false);
                            }
                            else
                            {
                                location = Util.GetRandomPointInSpawnableArea();
                            }
                        }

                        tollCollector.SetPosition(location);
                        Main.GetInstance().AddToSimulation(tollCollector);

                        // Prepares the first-time tutorial on the collector while the road
                        // tutorial stat is still 0.
                        if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_ROAD) < 1)
                        {
                            tollCollector.ReadyFTUE();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Capacity for the whole network: one road's bonus-scaled max multiplied by the road count.
    /// </summary>
    public int GetAllMaxTollGold()
    {
        int numRoads = Main.GetInstance().tagQuery.Get(TagEnum.road).Count;
        return GetMaxTollGold() * numRoads;
    }

    public int GetAllTollRate()
    {
        int numRoads = Main.GetInstance().tagQuery.Get(TagEnum.road).Count;
        int singleRate = GetTollRate();
        int total = numRoads * singleRate;
        // The bonus is applied after multiplying and then truncated: 3 roads × 50 × 1.2 gives 180.
        return (int)(total * GetTollBonus());
    }

    /// <summary>
    /// Created on first access and shared afterwards.
    /// </summary>
    public static TollMgr instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new TollMgr();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// One road's TOLL_GOLD max times the toll bonus, truncated; 0 when there are no roads.
    /// </summary>
    public int GetMaxTollGold()
    {
        EntityController ec = Main.GetInstance().tagQuery.GetOne(TagEnum.road);
        if (ec == null)
        {
            return 0;
        }
        return (int)(ec.m_maxStats.Get(TagEnum.TOLL_GOLD) * GetTollBonus());
    }

    /// <summary>
    /// Floors available gold × percentage and clamps to 0, so a negative percentage yields nothing.
    /// </summary>
    private int GetPercentageAmount(float percentage)
    {
        int amount = Mathf.FloorToInt(GetResourceAvailable() * percentage);
        return amount > 0 ? amount : 0;
    }

    public int GetResourceAvailable()
    {
        return GetResourceAvailable(TagEnum.GOLD);
    }

    /// <summary>
    /// Returns 0 for anything but gold, when there is no road, or while the network is upgrading.
    /// </summary>
    public int GetResourceAvailable(TagEnum type)
    {
        if (type != TagEnum.GOLD)
        {
            return 0;
        }
        EntityController ec = Main.GetInstance().tagQuery.GetOne(TagEnum.road);
        if (ec == null)
        {
            return 0;
        }

        if (ec.IsRoadNetworkUpgrading())
        {
            return 0;
        }

        float tollRate = GetTollRate();
        float max = GetAllMaxTollGold();
        var pm = ec.pm;
        var amount = 0;
        // Each entry accrues floor(elapsed seconds × hourly rate / 3600): two entries 1800 s old
        // at 60 per hour give 30 + 30 = 60.
        foreach (FuzzedLong collectTime in pm.GetTollCollectTimes())
        {
            double creationTime = collectTime.Get(ref roadTimeCoefficients);
            amount += Mathf.FloorToInt((float)(Main.getTime() - creationTime) * tollRate / 3600);
        }
        // The bonus is applied to the sum, then the result is capped at network capacity: 60 × 1.5
        // = 90, limited to the max.
        amount = (int)(amount * GetTollBonus());
        return Mathf.Max(Mathf.Min((int)Mathf.Floor(amount), (int)max), 0);
    }

    /// <summary>
    /// Returns a multiplier from TOLL_BONUS plus any blessing boost: 20 and 10 give (100 + 30) /
    /// 100 = 1.3.
    /// </summary>
    private float GetTollBonus()
    {
        EntityController commerceBuilding = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
        var blessingBonus = 0;
        if (commerceBuilding != null)
        {
            blessingBonus = commerceBuilding.GetBoostAmount(TagEnum.boost_toll_bonus, TagEnum.NULL);
        }
        return (100 + Main.GetInstance().pm.GetTotalStat(TagEnum.TOLL_BONUS) + blessingBonus) / 100f;
    }

    /// <summary>
    /// The unbonused per-road hourly rate from the first road's max stats, or 0 when there are no
    /// roads.
    /// </summary>
    public int GetTollRate()
    {
        EntityController ec = Main.GetInstance().tagQuery.GetOne(TagEnum.road);
        if (ec == null)
        {
            return 0;
        }
        return ec.m_maxStats.Get(TagEnum.GOLD_RATE);
    }

    /// <summary>
    /// Replaces the list with one entry per road, all set to now, and saves the player model.
    /// </summary>
    private void RebuildTollTimes()
    {
        var roadTimes = Main.GetInstance().pm.GetTollCollectTimes();
        var roads = Main.GetInstance().tagQuery.Get(TagEnum.road);
        roadTimes.Clear();
        for (int i = 0; i < roads.Count; i++)
        {
            roadTimes.Add(FuzzedLong.Create(ref roadTimeCoefficients, (long)Main.getTime()));
        }
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Moves each collect time forward by the given share of its elapsed time; a share of 1 sets it
    /// to now.
    /// </summary>
    public void RemovePercentage(float percentage)
    {
        int tollRate = (int)(GetTollRate() * GetTollBonus());
        // The earliest useful time is one road's fill time before now: rate 100 and max 200 give
        // now − 7200 s.
        double goldOffset = Main.getTime() - (3600f * GetMaxTollGold() / tollRate);
        EntityController ec = Main.GetInstance().tagQuery.GetOne(TagEnum.road);
        for (var i = 0; i < ec.pm.GetTollCollectTimes().Count; i++)
        {
            // Older times are first clamped to that point, so time spent beyond capacity is not
            // counted.
            if (goldOffset > ec.pm.GetTollCollectTimes()[i].Get(ref roadTimeCoefficients))
            {
                ec.pm.GetTollCollectTimes()[i].Set(ref roadTimeCoefficients, (long)goldOffset);
            }
            // An entry 7200 s old with a share of 0.5 moves 3600 s forward, leaving 3600 s of
            // accrual.
            ec.pm.GetTollCollectTimes()[i].Add(ref roadTimeCoefficients, (long)((Main.getTime() - ec.pm.GetTollCollectTimes()[i].Get(ref roadTimeCoefficients)) * percentage));
        }
    }

    /// <summary>
    /// Sets every collect time to now without saving; does nothing when there is no road.
    /// </summary>
    public void ResetHarvestTime()
    {
        EntityController ec = Main.GetInstance().tagQuery.GetOne(TagEnum.road);
        if (ec != null)
        {
            var pm = ec.pm;
            for (var i = 0; i < pm.GetTollCollectTimes().Count; i++)
            {
                pm.GetTollCollectTimes()[i].Set(ref roadTimeCoefficients, (long)Main.getTime());
            }
        }
    }
}
