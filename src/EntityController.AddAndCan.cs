/*
 * Routes calls from one game entity to whichever optional components it carries (upgrade, armory,
 * troop, gold mine, wonder and others), each checked for null before use. Action methods such as
 * buy-through, cancel or add usually forward to every component present. Query methods such as
 * CanBuyThrough, CanBeSelected and CanCollect usually return at the first component found, so the
 * order of the checks sets their priority. ApplyAttackDamage links the health and loot helpers: it
 * takes resources in proportion to damage, then handles death audio and trade goods once. Static
 * state holds a per-type entity count, kept as FuzzedInt values built from one shared coefficient
 * set.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class EntityController : MonoBehaviour
{
    /// <summary>
    /// Unity creates MonoBehaviour instances itself, so field defaults are set in this
    /// parameterless constructor: unique id -1, tower troop level 1, nation override DEFAULT and
    /// age override 1.
    /// </summary>
    public EntityController()
    {
        this.m_uniqueId = -1;
        this.m_towerTroopLevel = 1;
        this.m_nationOverride = TagEnum.DEFAULT;
        this.m_ageOverride = 1;
    }

    static EntityController()
    {
        // One coefficient set is built here and passed by ref to every FuzzedInt in countByType,
        // so all counts are created and updated with the same values.
        FuzzingCoefficients coefficients = new FuzzingCoefficients();
        coefficients.random = FAKE_RANDOM;
        coefficients.xor1 = XOR1;
        coefficients.xor2 = XOR2;
        countCoefficients = coefficients;
        // The away unique id counter starts at 50000, and both FTUE schedule flags start cleared.
        m_awayUniqueId = 50000;
        count = 0;
        m_scheduleMapEditorFTUE = false;
        m_scheduleRevolutionFTUE = false;
    }

    /// <summary>
    /// Editor-only helper run from the component's context menu. It writes every tag name, each
    /// followed by ';', into one log line. LogError is used as the logging call.
    /// </summary>
    [ContextMenu("Print controller tags")]
    public void TestEntity()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("Tags are : ");
        foreach (ushort tagId in this.GetTagComponent().tags)
        {
            builder.Append(Tag.GetStringFromTag((TagEnum) tagId));
            builder.Append(";");
        }
        UnityEngine.Debug.LogError(builder.ToString());
    }
    /// <summary>
    /// Completes the current job instantly. Unlike CanBuyThrough, which stops at the first matching
    /// component, this calls DoBuyThrough on every component present in the chosen branch.
    /// </summary>
    private void _DoBuyThrough()
    {
        AudioMgr.Play(TagEnum.buy_through);
        // While upgrading, only the upgrade and expansion jobs are finished, and the research,
        // training and resource jobs below are left alone.
        if (this.IsUpgrading())
        {
            if (this.m_upgrade != null)
            {
                this.m_upgrade.DoJobBuyThrough();
            }
            if (this.m_expansion != null)
            {
                this.m_expansion.DoJobBuyThrough();
            }
        }
        else
        {
            // The armory is only finished while it is researching, but the library and the
            // factories below are called whenever they exist.
            if ((this.m_armory != null) && this.m_armory.IsResearching())
            {
                this.m_armory.DoBuyThrough();
            }
            if (this.m_library != null)
            {
                this.m_library.DoBuyThrough();
            }
            if (this.m_troopFactory != null)
            {
                // Both factories are given an empty string as their argument.
                this.m_troopFactory.DoBuyThrough(string.Empty);
            }
            if (this.m_spellFactory != null)
            {
                this.m_spellFactory.DoBuyThrough(string.Empty);
            }
            if (this.m_fauna != null)
            {
                this.m_fauna.DoBuyThrough();
            }
            if (this.m_debris != null)
            {
                this.m_debris.DoJobBuyThrough();
            }
            if (this.m_goldMine != null)
            {
                this.m_goldMine.DoJobBuyThrough();
            }
            if (this.m_goodyHut != null)
            {
                this.m_goodyHut.DoJobBuyThrough();
            }
            if (this.m_goodyCamp != null)
            {
                this.m_goodyCamp.DoJobBuyThrough();
            }
            if (this.m_huntable != null)
            {
                this.m_huntable.DoJobBuyThrough();
            }
            if (this.m_gatherable != null)
            {
                this.m_gatherable.DoJobBuyThrough();
            }
            if (this.m_eventSpellFactory != null)
            {
                this.m_eventSpellFactory.DoJobBuyThrough();
            }
        }
    }

    /// <summary>
    /// Requires an armory, because m_armory is used without a null check. The general UI is
    /// refreshed after the job finishes.
    /// </summary>
    private void _DoResearchBuyThrough()
    {
        this.m_armory.DoBuyThrough();
        WinMgr.GetInstance().UpdateGeneralUI();
    }

    /// <summary>
    /// Requires a troop factory, because m_troopFactory is used without a null check. The general
    /// UI is refreshed afterward.
    /// </summary>
    private void _DoTrainingBuyThrough()
    {
        this.m_troopFactory.DoBuyThrough(string.Empty);
        WinMgr.GetInstance().UpdateGeneralUI();
    }

    /// <summary>
    /// Unlike AddCitizen, this does not check m_citizenHome for null, so only call it on entities
    /// that have a citizen home.
    /// </summary>
    public void AcceptCitizenTransfer(List<EntityController> citizens)
    {
        this.m_citizenHome.AcceptCitizenTransfer(citizens);
    }

    public void AddBlips(ref GameObjectGroup gog)
    {
        if (this.m_group != null)
        {
            this.m_group.AddBlips(ref gog);
        }
    }

    /// <summary>
    /// Adds one message to the pending bubble text and sets the flag to show it. Each message is
    /// followed by "[-]", and messages after the first are placed on a new line: adding "A" then
    /// "B" gives "A[-]\nB[-]".
    /// </summary>
    public void AddBubbleText(string message)
    {
        this.m_fireBubbleText = true;
        if (!string.IsNullOrEmpty(this.m_bubbleTextMessage))
        {
            this.m_bubbleTextMessage = this.m_bubbleTextMessage + "\n";
        }
        this.m_bubbleTextMessage = this.m_bubbleTextMessage + message + "[-]";
    }

    public void AddCitizen(EntityController citizen)
    {
        if (this.m_citizenHome != null)
        {
            this.m_citizenHome.AddCitizen(citizen);
        }
    }

    /// <summary>
    /// Adds one to the shared count for an entity type. The dictionary is created on first use with
    /// TagEnumComparer. A type seen for the first time gets a new FuzzedInt starting at 1; a type
    /// seen before gets 1 added through the shared coefficients.
    /// </summary>
    public static void AddCountByType(TagEnum type)
    {
        if (countByType == null)
        {
            countByType = new Dictionary<TagEnum, FuzzedInt>(TagEnumComparer.Instance);
        }
        if (countByType.ContainsKey(type))
        {
            countByType[type].Add(ref countCoefficients, 1);
        }
        else
        {
            countByType.Add(type, FuzzedInt.Create(ref countCoefficients, 1));
        }
    }

    /// <summary>
    /// A donated troop goes to both the town hall and the alliance gate components if the entity
    /// has both.
    /// </summary>
    public void AddDonatedTroop(TroopModel model)
    {
        if (this.m_townHall != null)
        {
            this.m_townHall.AddDonatedTroop(model);
        }
        if (this.m_allianceGate != null)
        {
            this.m_allianceGate.AddDonatedTroop(model);
        }
    }

    public void AddEventStats(int uses, double duration)
    {
        if (this.m_boost != null)
        {
            this.m_boost.AddEventStats(uses, duration);
        }
    }

    /// <summary>
    /// m_gateControlHelper is used without a null check, so it must already exist.
    /// </summary>
    public void AddGatesForPath(List<EntityController> gates)
    {
        this.m_gateControlHelper.AddGatesForPath(gates);
    }

    public void AddLoot(TagEnum key, int amount)
    {
        if (this.m_worldWarLoot != null)
        {
            this.m_worldWarLoot.AddLoot(key, amount);
        }
    }

    public void AddResource(TagEnum type, int amount)
    {
        this.m_stats.Add(type, amount);
    }

    public void AddTend()
    {
        if (this.m_tend != null)
        {
            this.m_tend.AddTend();
        }
    }

    /// <summary>
    /// Returns false when the entity has no terracotta camp; otherwise it returns the camp's own
    /// result.
    /// </summary>
    public bool AddTerraCottaArmy()
    {
        if (this.m_terraCottaCamp != null)
        {
            return this.m_terraCottaCamp.AddTerraCottaArmy();
        }
        return false;
    }

    public void AddTroop(TagEnum type)
    {
        if (this.m_troopContainer != null)
        {
            this.m_troopContainer.AddTroop(type);
        }
    }

    /// <summary>
    /// Convenience overload that sets autoMove to true. A null troop or a missing camp is ignored.
    /// </summary>
    public void AddTroopToCamp(EntityController troop)
    {
        this.AddTroopToCamp(troop, true);
    }

    public void AddTroopToCamp(EntityController troop, bool autoMove)
    {
        if ((troop != null) && (this.m_troopCamp != null))
        {
            this.m_troopCamp.AddTroopToCamp(troop, autoMove);
        }
    }

    /// <summary>
    /// Only applies while upgrading. It takes a fixed share of the total time of job 0 off the
    /// remaining time. For example, a percentage of 0.1 on a 3600-second job removes 360 seconds.
    /// </summary>
    public void ApplyAllianceHelpSpeedup()
    {
        if (this.IsUpgrading())
        {
            double speedup = GlobalVars.AllianceSpeedUpPercentage * this.GetJobTimeTotal(0);
            this.UpdateJobTime(-speedup);
        }
    }

    public void ApplyAttack_Defender(float delta)
    {
        this.UpdateHealth(-delta);
    }

    /// <summary>
    /// Applies a hit and takes loot in proportion to it, then returns how much clamped health the
    /// hit removed. Loot is taken before health is reduced, and the death handling runs only once
    /// because of m_killedAudioFlag.
    /// </summary>
    public float ApplyAttackDamage(float delta, PlayerModel playerDoingDamage)
    {
        // The fraction is the damage divided by max health. The last of building, goody hut and
        // caravan loot that is present gives the max health. An entity with none of these yields
        // no loot.
        float damageFraction = 0f;
        if (this.m_building != null)
        {
            damageFraction = delta / this.m_building.GetMaxHealth();
        }
        if (this.m_goodyHut != null)
        {
            damageFraction = delta / this.m_goodyHut.GetMaxHealth();
        }
        if (this.m_caravanLoot != null)
        {
            damageFraction = delta / this.m_caravanLoot.GetMaxHealth();
        }
        // Each share is rounded up from the initial battle amount. For example, 100 damage on 1000
        // max health gives 0.1, and 0.1 of 555 initial food rounds up to 56.
        int foodLoot = (int) Mathf.Ceil(damageFraction * this.GetInitialBattleResourcesAvailable(TagEnum.FOOD));
        int goldLoot = (int) Mathf.Ceil(damageFraction * this.GetInitialBattleResourcesAvailable(TagEnum.GOLD));
        int roadGoldLoot = (int) Mathf.Ceil(damageFraction * this.GetInitialBattleRoadResourcesAvailable(TagEnum.GOLD));
        int oilLoot = (int) Mathf.Ceil(damageFraction * this.GetInitialBattleResourcesAvailable(TagEnum.OIL));
        // Rounding up can ask for more than is left, so each share is capped at what is still
        // available. Stealing then only runs for positive amounts.
        foodLoot = Mathf.Min(foodLoot, this.GetAvailableBattleResources(TagEnum.FOOD));
        goldLoot = Mathf.Min(goldLoot, this.GetAvailableBattleResources(TagEnum.GOLD));
        roadGoldLoot = Mathf.Min(roadGoldLoot, this.GetAvailableBattleRoadResources(TagEnum.GOLD));
        oilLoot = Mathf.Min(oilLoot, this.GetAvailableBattleResources(TagEnum.OIL));
        if (foodLoot > 0)
        {
            this.StealResource(TagEnum.FOOD, foodLoot, playerDoingDamage);
        }
        if (goldLoot > 0)
        {
            this.StealResource(TagEnum.GOLD, goldLoot, playerDoingDamage);
        }
        if (roadGoldLoot > 0)
        {
            this.StealRoadResource(TagEnum.GOLD, roadGoldLoot, playerDoingDamage);
        }
        if (oilLoot > 0)
        {
            this.StealResource(TagEnum.OIL, oilLoot, playerDoingDamage);
        }
        // The clamped health is read before the health change so the return value is the drop this
        // hit caused.
        float clampedHealth = this.GetClampedHealth();
        this.UpdateHealth(-delta);
        // The entity is pushed to Main only for buildings in a live, non-replay attack on a real
        // player outside world war.
        if ((!Main.GetInstance().battleMgr.IsWorldWar() && (this.m_building != null)) && (Main.GetInstance().IsAttackingRealPerson() && !Main.GetInstance().IsInReplay()))
        {
            Main.GetInstance().UpdateEntity(this);
        }
        // On the first hit that brings health to zero or below, the death sound plays and trade
        // goods are handed out. The flag set below keeps later hits from repeating this.
        if ((this.GetHealth() <= 0f) && !this.m_killedAudioFlag)
        {
            if (this.m_building != null)
            {
                AudioMgr.Play(TagEnum.building, AudioClipAction.Die);
            }
            else
            {
                AudioMgr.Play(this, AudioClipAction.Die);
            }
            // Each trade good except the NULL key is stolen once at its full remaining amount.
            // This only happens when storehouses are enabled and the building started the battle
            // with trade goods.
            if (((this.m_tradeGoodContainer != null) && GlobalVars.STOREHOUSE_ENABLED) && (this.m_tradeGoodContainer.GetInitialBattleTradeGoodsAvailable() > 0))
            {
                Dictionary<TagEnum, int> tradeGoods = this.m_tradeGoodContainer.GetAvailableBattleTradeGoodDictionary();
                Dictionary<TagEnum, int>.Enumerator enumerator = tradeGoods.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    KeyValuePair<TagEnum, int> entry = enumerator.Current;
                    if (entry.Key != TagEnum.NULL)
                    {
                        this.StealTradeGoodOnce(entry.Key, playerDoingDamage, entry.Value);
                    }
                }
                // The dictionary is cleared after the loop because clearing it while the
                // enumerator is still running would break the iteration.
                this.m_tradeGoodContainer.GetAvailableBattleTradeGoodDictionary().Clear();
            }
            this.m_killedAudioFlag = true;
        }
        else if (this.m_building != null)
        {
            AudioMgr.Play(TagEnum.building, AudioClipAction.Hurt);
        }
        else
        {
            AudioMgr.Play(this, AudioClipAction.Hurt);
        }
        // A positive value is the health lost to this hit, measured on the clamped scale.
        return (clampedHealth - this.GetClampedHealth());
    }

    public void ApplyLibraryDependentStats()
    {
        if (this.m_boost != null)
        {
            this.m_boost.TryToApplyBoost();
        }
        if (this.m_general != null)
        {
            this.m_general.ApplyLibraryDependentStats();
        }
    }

    public void ApplyPlayerBoost()
    {
        if (this.m_boost != null)
        {
            this.m_boost.ApplyPlayerBoost();
        }
    }

    /// <summary>
    /// Estimates path cost as the grid (Manhattan) distance times BASE_MOVE_COST, doubled when the
    /// node is on an expansion. Battering rams always get 0.
    /// </summary>
    public int ApproximateCostToTarget(FloodNode node, int endX, int endY)
    {
        if (this.entityId == TagEnum.batteringram)
        {
            return 0;
        }
        int worldX = node.worldX;
        int worldY = node.worldY;
        // For example, a node at (2,3) heading to (5,1) has distance 3 + 2 = 5, so the cost is 5 ×
        // BASE_MOVE_COST, or 10 × BASE_MOVE_COST on an expansion node.
        int distance = (endX > worldX) ? (endX - worldX) : (worldX - endX);
        distance += (endY > worldY) ? (endY - worldY) : (worldY - endY);
        int cost = GlobalVars.BASE_MOVE_COST * distance;
        if (node.expansion)
        {
            cost *= 2;
        }
        return cost;
    }

    public bool AtMaxUpgrades()
    {
        return ((this.m_upgrade != null) && this.m_upgrade.AtMaxUpgrades());
    }

    public void AttackType(TagEnum pref)
    {
        if (this.m_troop != null)
        {
            this.m_troop.AttackType(pref);
        }
    }

    public float BerserkAttackSpeedBonus()
    {
        if (this.m_troop != null)
        {
            return this.m_troop.BerserkAttackSpeedBonus();
        }
        return 0f;
    }

    public float BerserkDamageBonus()
    {
        if (this.m_troop != null)
        {
            return this.m_troop.BerserkDamageBonus();
        }
        return 0f;
    }

    public bool BoostCountCheck(string recipeName)
    {
        return ((this.m_trade != null) && this.m_trade.BoostCountCheck(recipeName));
    }

    /// <summary>
    /// An entity without the attackable tag can never be attacked. After the attacker check, a
    /// building or troop component decides. Otherwise the attack_lootable tag decides.
    /// </summary>
    public bool CanBeAttacked(EntityController attacker = null)
    {
        if (!this.m_tag.HasTag(TagEnum.attackable))
        {
            return false;
        }
        // Here this entity is already known to be attackable, so the XOR is true only when the
        // attacker lacks the tag. An attacker that carries attackable is refused.
        if ((attacker != null) && !(Tag.HasTag(attacker, TagEnum.attackable) ^ this.m_tag.HasTag(TagEnum.attackable)))
        {
            return false;
        }
        if (this.m_building != null)
        {
            return this.m_building.CanBeAttacked();
        }
        if (this.m_troop != null)
        {
            return this.m_troop.CanBeAttacked();
        }
        return this.HasTag(TagEnum.attack_lootable);
    }

    public bool CanBeLockDowned()
    {
        // True if the entity has any of these components: cannon, AoE damage, defender factory,
        // general, Mongol general or donated defenders.
        return (((this.m_cannon != null) || (this.m_doDamageAoE != null)) || ((this.m_defenderFactory != null) || (this.m_general != null)) || (this.m_mongolGeneral != null)) || (this.m_donatedDefenders != null);
    }

    /// <summary>
    /// Checks components in a fixed order, and the first one present decides. A troop-camp entity
    /// that also has a building component is therefore decided by the camp helper, not by the
    /// building.
    /// </summary>
    public bool CanBeSelected()
    {
        if (this.m_cannon != null)
        {
            return this.m_cannon.CanBeSelected();
        }
        if (this.m_doDamageAoE != null)
        {
            return this.m_doDamageAoE.CanBeSelected();
        }
        if (this.m_citizen != null)
        {
            return this.m_citizen.CanBeSelected();
        }
        if (this.m_goldMine != null)
        {
            return this.m_goldMine.CanBeSelected();
        }
        if (this.m_goodyHut != null)
        {
            return this.m_goodyHut.CanBeSelected();
        }
        if (this.m_summonBox != null)
        {
            return this.m_summonBox.CanBeSelected();
        }
        if (this.m_trap != null)
        {
            return this.m_trap.CanBeSelected();
        }
        if (this.m_troop != null)
        {
            return this.m_troop.CanBeSelected();
        }
        if (this.m_troopCamp != null)
        {
            // The camp answer comes from a static helper, so it does not depend on this particular
            // camp.
            return TroopCampHelper.CanBeSelected();
        }
        if (this.m_gatherable != null)
        {
            return this.m_gatherable.CanBeSelected();
        }
        if (this.m_huntable != null)
        {
            return this.m_huntable.CanBeSelected();
        }
        if (this.m_building != null)
        {
            return this.m_building.CanBeSelected();
        }
        if (this.m_expansion != null)
        {
            return true;
        }
        if (this.m_boost != null)
        {
            return true;
        }
        if (this.m_gravestone != null)
        {
            return this.m_gravestone.CanBeSelected();
        }
        if (this.m_debris != null)
        {
            return true;
        }
        if (this.m_goodyCamp != null)
        {
            return true;
        }
        if (this.m_allianceGate != null)
        {
            // The alliance gate can be selected only when the rails are off or on the
            // alliance_gate rail, the map editor is off, and the initial FTUE stat is above zero.
            return ((!RailsMgr.Instance.IsEnabled() || (RailsMgr.Instance.RailId == "alliance_gate")) && (!GlobalVars.inMapEditorMode && (pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0)));
        }
        if (this.m_heal != null)
        {
            return true;
        }
        if (this.m_replaceOnBuilt != null)
        {
            return true;
        }
        if (this.m_leagueDock != null)
        {
            return !GlobalVars.inMapEditorMode;
        }
        // An entity with none of the listed components can be selected only in god mode.
        return Main.godMode;
    }

    /// <summary>
    /// A cannon decides on its own. Otherwise only a troop can be taunted.
    /// </summary>
    public bool CanBeTaunted()
    {
        if (this.m_cannon != null)
        {
            return this.m_cannon.CanBeTaunted();
        }
        return ((this.m_troop != null) && this.m_troop.CanBeTaunted());
    }

    /// <summary>
    /// Mirrors the branches of _DoBuyThrough, but it returns at the first matching component.
    /// Entities with none of these components return false.
    /// </summary>
    public bool CanBuyThrough()
    {
        // In time-warp mode the answer is true except for an idle troop factory, which gives its
        // own answer.
        if (GlobalVars.timeWarpMode)
        {
            if (!this.IsUpgrading() && (this.m_troopFactory != null))
            {
                return this.m_troopFactory.CanBuyThrough();
            }
            return true;
        }
        if (this.IsUpgrading())
        {
            // An upgrading wonder can be bought through if the wonder allows it, or else if its
            // upgrade does.
            if (this.m_wonder != null)
            {
                if (this.m_wonder.CanBuyThrough())
                {
                    return true;
                }
                if (this.m_upgrade != null)
                {
                    return this.m_upgrade.CanBuyThrough();
                }
                return false;
            }
            if (this.m_upgrade != null)
            {
                return this.m_upgrade.CanBuyThrough();
            }
            if (this.m_expansion != null)
            {
                return this.m_expansion.CanBuyThrough();
            }
        }
        else
        {
            // A researching armory decides first. Otherwise the library decides, then the
            // factories, and so on.
            if ((this.m_armory != null) && this.m_armory.IsResearching())
            {
                return this.m_armory.CanBuyThrough();
            }
            if (this.m_library != null)
            {
                return this.m_library.CanBuyThrough();
            }
            if (this.m_troopFactory != null)
            {
                return this.m_troopFactory.CanBuyThrough();
            }
            if (this.m_spellFactory != null)
            {
                return this.m_spellFactory.CanBuyThrough();
            }
            if (this.m_eventSpellFactory != null)
            {
                return this.m_eventSpellFactory.CanBuyThrough();
            }
            if (this.m_debris != null)
            {
                return this.m_debris.CanBuyThrough();
            }
            if (this.m_goldMine != null)
            {
                return this.m_goldMine.CanBuyThrough();
            }
            if (this.m_goodyHut != null)
            {
                return this.m_goodyHut.CanBuyThrough();
            }
            if (this.m_goodyCamp != null)
            {
                return this.m_goodyCamp.CanBuyThrough();
            }
            if (this.m_huntable != null)
            {
                return this.m_huntable.CanBuyThrough();
            }
            if (this.m_gatherable != null)
            {
                return this.m_gatherable.CanBuyThrough();
            }
        }
        return false;
    }

    public void CancelConversation()
    {
        if (this.m_citizen != null)
        {
            this.m_citizen.CancelConversation();
        }
    }

    public void CancelCurrentSpeedUpRequest()
    {
        if (this.m_tend != null)
        {
            this.m_tend.CancelCurrentSpeedUpRequest();
        }
    }

    /// <summary>
    /// Stops mining on a gold mine and exploring on goody huts and camps, whichever are present.
    /// </summary>
    public void CancelExplore()
    {
        if (this.m_goldMine != null)
        {
            this.m_goldMine.CancelMine();
        }
        if (this.m_goodyHut != null)
        {
            this.m_goodyHut.CancelExplore();
        }
        if (this.m_goodyCamp != null)
        {
            this.m_goodyCamp.CancelExplore();
        }
    }

    public void CancelInterruptingAnimation_EndWithCurrentAction()
    {
        this.display.CancelInterruptingAnimation_EndWithCurrentAction();
    }

    public void CancelPathing()
    {
        if (this.m_troop != null)
        {
            this.m_troop.CancelPathing();
        }
    }

    public void CancelPurchase()
    {
        if (this.m_multidrop != null)
        {
            this.m_multidrop.CancelPurchase();
        }
        if (this.m_draggablePurchase != null)
        {
            this.m_draggablePurchase.CancelPurchase();
        }
        if (this.m_gate != null)
        {
            this.m_gate.CancelPurchase();
        }
    }

    public void CancelResearch()
    {
        if (this.m_library != null)
        {
            this.m_library.CancelResearch();
        }
        if (this.m_armory != null)
        {
            this.m_armory.CancelResearch();
        }
    }

    public void CancelShipment()
    {
        if (this.m_shipment != null)
        {
            this.m_shipment.CancelShipment();
        }
        if (this.m_trade != null)
        {
            this.m_trade.CancelShipment();
        }
    }

    /// <summary>
    /// Cancels the entity's own upgrade and also the garrisoned defender's upgrade.
    /// </summary>
    public void CancelUpgrade()
    {
        if (this.m_upgrade != null)
        {
            this.m_upgrade.CancelUpgrade();
        }
        if (this.m_garrisonedDefender != null)
        {
            this.m_garrisonedDefender.CancelUpgrade();
        }
    }

    public bool CanClear()
    {
        return ((this.m_expansion != null) && this.m_expansion.CanClear());
    }

    public bool CanCollect()
    {
        if (this.m_goldMine != null)
        {
            return this.m_goldMine.CanCollect();
        }
        if (this.m_goodyHut != null)
        {
            return this.m_goodyHut.CanCollect();
        }
        return ((this.m_goodyCamp != null) && this.m_goodyCamp.CanCollect());
    }

    public bool CanContribute()
    {
        return ((this.m_wonder != null) && this.m_wonder.CanContribute());
    }

    public bool CanCreateRecipe(string recipeName)
    {
        return ((this.m_trade != null) && this.m_trade.CanCreateRecipe(recipeName));
    }

    public bool CanDepositFoodGold()
    {
        return ((this.m_vault != null) && this.m_vault.CanDepositFoodGold());
    }

    public bool CanDepositOil()
    {
        return ((this.m_vault != null) && this.m_vault.CanDepositOil());
    }

    /// <summary>
    /// An FTUE component can force true. Entities with an upgrade and no wonder answer only when
    /// not upgrading. Other entities use the toll collector, wonder, expansion, emissary and league
    /// boat checks.
    /// </summary>
    public bool CanHarvest()
    {
        bool canHarvest = false;
        if ((this.m_ftue != null) && this.m_ftue.CanHarvest())
        {
            return true;
        }
        // Each present component overwrites canHarvest, so when several are present the last one
        // checked gives the answer. While upgrading, the result stays false.
        if ((this.m_upgrade != null) && (this.m_wonder == null))
        {
            if (!this.m_upgrade.IsUpgrading())
            {
                if (this.m_harvest != null)
                {
                    canHarvest = this.m_harvest.CanHarvest();
                }
                if (this.m_library != null)
                {
                    canHarvest = this.m_library.CanHarvest();
                }
                if (this.m_armory != null)
                {
                    canHarvest = this.m_armory.CanHarvest();
                }
                if (this.m_technology != null)
                {
                    canHarvest = this.m_technology.CanHarvest();
                }
                // Town halls are found by tag rather than by a component, and the upgrade
                // component decides for them.
                if (this.GetTagComponent().HasTag(TagEnum.town_hall))
                {
                    canHarvest = this.m_upgrade.CanHarvest();
                }
                if (this.m_vault != null)
                {
                    canHarvest = this.m_vault.CanHarvest();
                }
                if (this.m_trap != null)
                {
                    canHarvest = this.m_trap.CanHarvest();
                }
                if (this.m_freeMercenaries != null)
                {
                    canHarvest = this.m_freeMercenaries.CanHarvest();
                }
                if (this.m_worldWarLoot != null)
                {
                    canHarvest = this.m_worldWarLoot.CanHarvest();
                }
                if (this.m_eventGeneralBuilding != null)
                {
                    canHarvest = this.m_eventGeneralBuilding.CanHarvest();
                }
                if (this.m_eventPresentWorkshop != null)
                {
                    canHarvest = this.m_eventPresentWorkshop.CanHarvest();
                }
                if (this.m_eventSpellFactory != null)
                {
                    canHarvest = this.m_eventSpellFactory.CanHarvest();
                }
            }
            return canHarvest;
        }
        if (this.m_tollCollector != null)
        {
            canHarvest = this.m_tollCollector.CanHarvest();
        }
        if (this.m_wonder != null)
        {
            canHarvest = this.m_wonder.CanHarvest();
        }
        if (this.m_expansion != null)
        {
            canHarvest = this.m_expansion.CanHarvest();
        }
        if (this.m_emissary != null)
        {
            canHarvest = this.m_emissary.CanHarvest();
        }
        if (this.m_leagueBoat != null)
        {
            canHarvest = this.m_leagueBoat.CanHarvest();
        }
        return canHarvest;
    }

    public bool CanHoldTroop(TagEnum type)
    {
        return ((this.m_troopFactory != null) && this.m_troopFactory.CanHoldTroop(type));
    }

    public bool CanHunt()
    {
        return ((this.m_huntable != null) && this.m_huntable.CanHunt());
    }

    /// <summary>
    /// Returns null when the entity has no draggable-purchase component. Otherwise it returns the
    /// component's string for the overlay.
    /// </summary>
    public string CanMakeDraggablePurchase(ConfirmationOverlay overlay)
    {
        if (this.m_draggablePurchase != null)
        {
            return this.m_draggablePurchase.CanMakeDraggablePurchase(overlay);
        }
        return null;
    }

    public bool CanPlaceSelection()
    {
        return ((this.m_expandSelection != null) && this.m_expandSelection.CanPlaceSelection());
    }

    public bool CanResearchBuyThrough()
    {
        return ((this.m_spellResearch != null) && this.m_spellResearch.CanResearchBuyThrough());
    }

    public bool CanSalute()
    {
        return ((this.m_troop != null) && this.m_troop.CanSalute());
    }

    public bool CanStartLibraryResearch(TechConfig tech)
    {
        return ((this.m_library != null) && this.m_library.CanStartLibraryResearch(tech));
    }

    /// <summary>
    /// If an armory exists, its answer is final even when false, and spell research is not
    /// consulted.
    /// </summary>
    public bool CanStartResearch(TagEnum troopType)
    {
        if (this.m_armory != null)
        {
            return this.m_armory.CanStartResearch(troopType);
        }
        return ((this.m_spellResearch != null) && this.m_spellResearch.CanStartResearch(troopType));
    }

    public bool CanSurvive()
    {
        return ((this.m_troop != null) && this.m_troop.CanSurvive());
    }

    public bool CanUpgrade()
    {
        return ((this.m_upgrade != null) && this.m_upgrade.CanUpgrade());
    }

    public bool CanUpgradeSelection()
    {
        return ((this.m_expandSelection != null) && this.m_expandSelection.CanUpgradeSelection());
    }

    /// <summary>
    /// Returns the troop factory config's capStat, or TagEnum.NULL when there is no factory.
    /// </summary>
    public TagEnum CapStat()
    {
        if (this.m_troopFactory != null)
        {
            return this.m_troopFactory.Config().capStat;
        }
        return TagEnum.NULL;
    }

    /// <summary>
    /// Stores the action and refreshes the display. For rotating shooters the action and rotation
    /// are also forwarded, so the rotation argument only matters for them.
    /// </summary>
    public void ChangeDisplayState(TagEnum action, TagEnum rotation = TagEnum.n)
    {
        this.currentDisplayAction = action;
        this.UpdateDisplayState();
        if (this.m_rotatingShooter != null)
        {
            this.display.ChangeRotatingShooterDisplayState(action, rotation);
        }
    }

    public void ChangeGateDisplaysToClose()
    {
        if (this.m_group != null)
        {
            this.m_group.ChangeGateDisplaysToClose();
        }
    }

    public void ChangeGateDisplaysToOpen()
    {
        if (this.m_group != null)
        {
            this.m_group.ChangeGateDisplaysToOpen();
        }
    }

    /// <summary>
    /// ChargeBattleUse and ChargeUse both forward to the activation component and do nothing
    /// without one.
    /// </summary>
    public void ChargeBattleUse()
    {
        if (this.m_activation != null)
        {
            this.m_activation.ChargeBattleUse();
        }
    }

    public void ChargeUse()
    {
        if (this.m_activation != null)
        {
            this.m_activation.ChargeUse();
        }
    }
}
