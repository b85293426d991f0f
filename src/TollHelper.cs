/*
 * Lets a road entity offer toll-gold collection in the UI. It builds the collect action icon and
 * the info-bar rows for current and next-level stats, and it moves gold from the TollMgr singleton
 * into the entity's player model. TollMgr works out every toll amount from stored collect times. A
 * harvest asks it for a share of the available gold sized to the free storage, and CollectToll
 * then moves those times forward. Each harvest records statistics and possibly an analytics event,
 * then saves the player state.
 */
using System.Collections.Generic;

public class TollHelper : IHelper
{
    private const TagEnum m_resourceKey = TagEnum.GOLD;

    /// <summary>
    /// The road entity this helper serves; its player model receives harvested gold and supplies
    /// the bonus and health stats shown in the info bar.
    /// </summary>
    private EntityController ec;

    public TollHelper(EntityController ec)
    {
        this.ec = ec;
    }

    /// <summary>
    /// True only when TollMgr reports at least 1 gold and the entity's player model can still hold
    /// more gold; the collect action uses this to choose between the storage-limit message and a
    /// harvest.
    /// </summary>
    private bool CanHarvest()
    {
        var goldAvailable = TollMgr.instance.GetResourceAvailable(TagEnum.GOLD);
        return goldAvailable > 0 && ec.pm.CanHoldMoreResource(TagEnum.GOLD);
    }

    /// <summary>
    /// Collects as much available toll gold as free storage allows, credits it to the entity,
    /// records it and saves player state.
    /// </summary>
    private void DoHarvest()
    {
        var amount = 0;
        var percentage = 1f;
        var goldAvailable = TollMgr.instance.GetResourceAvailable(TagEnum.GOLD);
        var goldStat = Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD);
        // Free space is read from the main player model, while the collected gold is added to the
        // entity's player model below.
        var spaceLeft = Main.GetInstance().pm.GetMaxResourceQuantity(TagEnum.GOLD) - goldStat;
        // Captured before collecting so the analytics event reports the balance and capacity as
        // they were before the harvest.
        var preHarvestResource = ec.pm.GetTotalStat(TagEnum.GOLD);
        var currentMaxResource = ec.pm.GetTotalMaxStat(TagEnum.GOLD);
        // Shrinks the share when storage cannot take everything: 500 available and 200 space give
        // 0.4, and CollectToll floors 500 × 0.4 to 200. Negative space gives a negative share,
        // which CollectToll turns into 0.
        if (spaceLeft < goldAvailable)
        {
            percentage = (float)spaceLeft / (float)goldAvailable;
        }
        amount = TollMgr.instance.CollectToll(percentage);
        ec.pm.SimAdd(TagEnum.GOLD, amount);

        // Recorded even when amount is 0; only the analytics event below is skipped for empty
        // harvests.
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GOLD, amount, BgAnalysis.ChangeReason.ROAD_BONUS);

        if (amount > 0)
        {
            // A single road entity supplies the id and level reported for the whole network.
            var roadEntity = Main.GetInstance().tagQuery.GetOne(TagEnum.road);
            if (roadEntity != null)
            {
                Analytics.Platform.EarnEvent("harvest", "building", "economy", TagEnum.GOLD, amount, amount, 0, 0, Tag.GetStringFromTag(roadEntity.entityId), roadEntity.GetLevel(), 0, 1, preHarvestResource, currentMaxResource);
            }
        }

        // Persists the new gold balance together with the collect times that CollectToll moved
        // forward.
        Main.GetInstance().SavePlayerState();
    }

    /// <summary>
    /// Adds the collect action only for a built road (level above 0) whose network is not upgrading
    /// and when nothing else is in the expanded selection.
    /// </summary>
    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        if (ec.GetLevel() > 0 && !ec.IsRoadNetworkUpgrading() && ec.GetExpandedSelection().Count < 1)
        {
            ActionIconData aid = new ActionIconData();
            aid.id = "action_collect";
            aid.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_collect");
            aid.icon = "collectcoin";
            // The checks run when the action fires, not when the list is built, so the message
            // matches the state at that moment: nothing to collect, storage full, or a harvest.
            aid.action = delegate
            {
                if (TollMgr.instance.GetResourceAvailable() < 1)
                {
                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("harvest_nothing_collect"), UIMarkup.GetResourceTextIcon(TagEnum.GOLD)));
                }
                else if (!CanHarvest())
                {
                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_limit"), UIMarkup.GetResourceTextIcon(TagEnum.GOLD)));
                }
                else
                {
                    DoHarvest();
                }
            };
            actionIconDataList.Add(aid);
        }
    }

    /// <summary>
    /// Adds rows for the network's hourly rate, the gold waiting against capacity, the network
    /// bonus, and the optional wonder, tech, blessing and health bonus rows.
    /// </summary>
    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        int amount = TollMgr.instance.GetAllTollRate();
        var rateData = new InfoBarData();
        rateData.current = amount;
        // Keeps max at least 1 so a zero rate still gives a bar with a positive maximum; otherwise
        // current equals max and the bar shows full.
        if (rateData.current < 1)
        {
            rateData.max = 1;
        }
        else
        {
            rateData.max = amount;
        }
        rateData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_toll_rate");
        rateData.title = NumericFormatter.ToDelimitedString(amount) + " " + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_per_hour");
        rateData.spriteId = "icon_action_gold";

        var amountData = new InfoBarData();
        amountData.current = TollMgr.instance.GetResourceAvailable();
        amountData.max = TollMgr.instance.GetAllMaxTollGold();
        amountData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_earned");
        amountData.spriteId = "icon_action_gold";
        amountData.title = NumericFormatter.ToDelimitedString(amountData.current) + " / " + NumericFormatter.ToDelimitedString(amountData.max);

        infoBarDataList.Add(rateData);
        infoBarDataList.Add(amountData);

        // The network bonus is the total TOLL_BONUS minus the wonder and tech parts, which get
        // their own rows: 30 total, 10 wonder and 5 tech leave +15%.
        int bonus = ec.pm.GetTotalStat(TagEnum.TOLL_BONUS);
        string desc = Main.GetInstance().miscMessagesMgr.GetWithLoc("road_info_network");
        int wonderRoadBonus = 0;
        EntityController townCenter = Util.GetCurrentWorldTownHall();
        if (townCenter != null)
        {
            wonderRoadBonus = townCenter.GetWonderRoadBonus();
        }
        bonus -= wonderRoadBonus;

        int techRoadBonus = 0;
        EntityController library = Main.GetInstance().tagQuery.GetOne(TagEnum.library);
        if (library != null)
        {
            // The tech bonus counts only if the library has researched this tech; its value is
            // read from that tech's delta list.
            TechConfig tobuy = TechConfig.Get("ep_classical_x_02");
            if (library.HasResearchedTech(tobuy))
            {
                List<DeltaConfig> persitantDeltas = tobuy.nonPersistentDeltas;
                if (persitantDeltas != null)
                {
                    // Only the first TOLL_BONUS delta is used.
                    foreach (DeltaConfig persistentDelta in persitantDeltas)
                    {
                        if (persistentDelta.tag == TagEnum.TOLL_BONUS)
                        {
                            techRoadBonus = persistentDelta.GetAmount();
                            break;
                        }
                    }
                }
            }
        }
        bonus -= techRoadBonus;
        // Clamped so the network row never shows a negative percentage.
        if (bonus < 0)
        {
            bonus = 0;
        }

        var bonusData = new InfoBarData();
        bonusData.subtitle = desc;
        bonusData.title = "+" + NumericFormatter.ToDelimitedString(bonus) + "%";
        bonusData.spriteId = "icon_action_time_bonus";
        infoBarDataList.Add(bonusData);

        if (wonderRoadBonus > 0)
        {
            var wonderBonusData = new InfoBarData();
            wonderBonusData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_bonus");
            wonderBonusData.title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString(wonderRoadBonus) + "%" + UIMarkup.endMarkup;
            wonderBonusData.spriteId = "icon_action_time_bonus";
            infoBarDataList.Add(wonderBonusData);
        }

        if (techRoadBonus > 0)
        {
            var techBonusData = new InfoBarData();
            techBonusData.max = 1;
            techBonusData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("tech_bonus");
            techBonusData.title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString(techRoadBonus) + "%" + UIMarkup.endMarkup;
            techBonusData.spriteId = "icon_action_time_bonus";
            infoBarDataList.Add(techBonusData);
        }

        // Shown as its own row and not subtracted from the network figure; TollMgr.GetTollBonus
        // adds this boost on top of TOLL_BONUS.
        int blessingBonus = 0;
        EntityController industryBuilding = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
        if (industryBuilding != null)
        {
            blessingBonus = industryBuilding.GetBoostAmount(TagEnum.boost_toll_bonus, TagEnum.NULL);
        }
        if (blessingBonus > 0)
        {
            var blessingBonusData = new InfoBarData();
            blessingBonusData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("blessing_bonus");
            blessingBonusData.title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString(blessingBonus) + "%" + UIMarkup.endMarkup;
            blessingBonusData.spriteId = "icon_action_gold";
            infoBarDataList.Add(blessingBonusData);
        }

        int roadHealthBonus = ec.pm.GetTotalMaxStat(TagEnum.ROAD_HEALTH_BONUS);
        int techRoadHealthBonus = ec.pm.GetTotalStat(TagEnum.TECH_ROAD_HEALTH_BONUS);
        if (techRoadHealthBonus > 0)
        {
            // Integer percentage increase: 200 with a 15% tech bonus becomes 200 + 3000 / 100 =
            // 230, and 205 becomes 205 + 3075 / 100 = 235.
            roadHealthBonus += roadHealthBonus * techRoadHealthBonus / 100;
        }
        if (roadHealthBonus > 0)
        {
            var healthBonusData = new InfoBarData();
            healthBonusData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("tc_health_bonus");
            healthBonusData.title = "+" + NumericFormatter.ToDelimitedString(roadHealthBonus);
            healthBonusData.spriteId = "statHealth";
            infoBarDataList.Add(healthBonusData);
        }
   }

    /// <summary>
    /// Adds the rate and capacity rows for the upgrade view, each with its current network total,
    /// the sum over all roads at max level, and the next-level figure when one exists.
    /// </summary>
    public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
    {
        var tollRatedata = new InfoBarData();
        int tollRate = TollMgr.instance.GetAllTollRate();
        tollRatedata.current = tollRate;
        tollRatedata.max = GetAllMaxLevelAmount(TagEnum.GOLD_RATE);
        tollRatedata.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_toll_rate");
        tollRatedata.title = NumericFormatter.ToDelimitedString(tollRate);
        int nextlevel = GetAllNextLevelAmount(TagEnum.GOLD_RATE);
        // A positive next-level rate carries the per-hour suffix in changedAmount; at 0 the suffix
        // goes on the current title instead.
        if (nextlevel > 0)
        {
            tollRatedata.changedAmount = nextlevel.ToString()
                + " " + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_per_hour");
        }
        else
        {
            tollRatedata.title = tollRatedata.title + " " + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_per_hour");
        }
        tollRatedata.spriteId = "icon_action_gold";

        var tollAmounData = new InfoBarData();
        tollAmounData.current = TollMgr.instance.GetAllMaxTollGold();
        tollAmounData.max = GetAllMaxLevelAmount(TagEnum.TOLL_GOLD);
        tollAmounData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_capacity");
        tollAmounData.title = NumericFormatter.ToDelimitedString(tollAmounData.current);
        nextlevel = GetAllNextLevelAmount(TagEnum.TOLL_GOLD);
        if (nextlevel > 0)
        {
            tollAmounData.changedAmount = NumericFormatter.ToDelimitedString(nextlevel);
        }
        tollAmounData.spriteId = "icon_action_gold";

        infoBarDataList.Add(tollRatedata);
        infoBarDataList.Add(tollAmounData);
    }

    /// <summary>
    /// Sums one stat's max-level amount over every road entity.
    /// </summary>
    private int GetAllMaxLevelAmount(TagEnum key)
    {
        int amount = 0;
        // This loop variable hides the ec field, so inside the loop ec is each road in turn and
        // not this helper's entity.
        foreach (EntityController ec in Main.GetInstance().tagQuery.Get(TagEnum.road))
        {
            amount += ec.GetMaxLevelAmount(key);
        }
        return amount;
    }

    private int GetAllNextLevelAmount(TagEnum key)
    {
        // Scales this entity's next-level amount by TOLL_BONUS only, then truncates: 40 with a 25%
        // bonus gives 50, and 3 roads give 150.
        int singleAmount = (int)(ec.GetNextLevelAmount(key) * ((100f + ec.pm.GetTotalStat(TagEnum.TOLL_BONUS)) / 100f));
        return Main.GetInstance().tagQuery.Get(TagEnum.road).Count * singleAmount;
    }

    /// <summary>
    /// Appends the current time as a new collect time, so a new road starts accruing from now, and
    /// saves the player model.
    /// </summary>
    public void SetCreationTime()
    {
        long creationTime = (long)Main.getTime();
        ec.pm.AddTollCollectTime(creationTime);
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Collects the available toll into the entity the same way as DoHarvest, but the free space
    /// comes from the entity's own player model and only the player model is saved.
    /// </summary>
    public void StartUpgrade()
    {
        var amount = 0;

        var percentage = 1f;

        // TollMgr reports 0 while the road network is upgrading, so this collects nothing once
        // that state is set.
        var goldAvailable = TollMgr.instance.GetResourceAvailable(TagEnum.GOLD);
        var goldStat = ec.pm.GetTotalStat(TagEnum.GOLD);
        var spaceLeft = ec.pm.GetMaxResourceQuantity(TagEnum.GOLD) - goldStat;
        var preHarvestResource = ec.pm.GetTotalStat(TagEnum.GOLD);
        var currentMaxResource = ec.pm.GetTotalMaxStat(TagEnum.GOLD);

        if (spaceLeft < goldAvailable)
        {
            percentage = (float)spaceLeft / (float)goldAvailable;
        }

        amount = TollMgr.instance.CollectToll(percentage);
        ec.pm.SimAdd(TagEnum.GOLD, amount);

        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GOLD, amount, BgAnalysis.ChangeReason.ROAD_BONUS);

        if (amount > 0)
        {
            var roadEntity = Main.GetInstance().tagQuery.GetOne(TagEnum.road);
            if (roadEntity != null)
            {
                Analytics.Platform.EarnEvent("harvest", "building", "economy", TagEnum.GOLD, amount, amount, 0, 0, Tag.GetStringFromTag(roadEntity.entityId), roadEntity.GetLevel(), 0, 1, preHarvestResource, currentMaxResource);
            }
        }

        Main.GetInstance().SavePlayerModel();
    }
}
