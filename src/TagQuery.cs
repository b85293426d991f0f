/*
 * Keeps an index from tag values to the entities that carry them, so other code can look up
 * entities by tag without scanning every entity. AddTag files an entity under each of its tags
 * that is in the whitelist set, and RemoveTag takes it back out. Get, GetAlive, GetOne,
 * GetByEntityId, GetByString and FindClosest all read the same dictionary of per-tag lists. A tag
 * missing from the whitelist is dropped when entities are added, so any query for it returns an
 * empty list. Per-tag lists are created on first add and never deleted, and Get returns the stored
 * list itself, so a caller holding it sees later adds and removes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One instance holds one independent index; entities must be registered through AddTag before any
/// query can find them.
/// </summary>
public class TagQuery
{
    /// <summary>
    /// Maps each whitelisted tag to every entity registered under it; an entity appears in one list
    /// per whitelisted tag it carries, and can appear more than once in the same list if it is
    /// added repeatedly.
    /// </summary>
    private readonly Dictionary<TagEnum, List<EntityController>> m_tagListings;
    /// <summary>
    /// Shared by every instance and returned by Get for tags that have no list, so no allocation is
    /// made for misses; it must stay empty for that to hold.
    /// </summary>
    private static readonly List<EntityController> m_emptyList = new List<EntityController>();

    /// <summary>
    /// WhiteListed Tags are stored in a HashSet so checking for a tag is O(1) in place of List.Contains();
    /// Only tags in this set are tracked by the TagQuery.
    /// </summary>
    public HashSet<TagEnum> whiteListTagsHashSet = new HashSet<TagEnum> {
        TagEnum.emissary,
        TagEnum.citizen,
        TagEnum.citizen_f,
        TagEnum.peasant_workable,
        TagEnum.building,
        TagEnum.barracks,
        TagEnum.oil_barracks,
        TagEnum.air_barracks,
        TagEnum.tower_air,
        TagEnum.house,
        TagEnum.troop_camp,
        TagEnum.troop_camp_ground,
        TagEnum.troop_camp_air,
        TagEnum.merc_camp,
        TagEnum.mercenary_camp,
        TagEnum.caravan,
        TagEnum.market,
        TagEnum.town_hall,
        TagEnum.alliance_gate,
        TagEnum.gate_base,
        TagEnum.road,
        TagEnum.temple,
        TagEnum.power_plant,
        TagEnum.citizen_home,
        TagEnum.food_mine,
        TagEnum.oil_mine,
        TagEnum.library,
        TagEnum.armory,
        TagEnum.spell_factory,
        TagEnum.fort,
        TagEnum.road_loot_container,
        TagEnum.world_war_loot_container,
        TagEnum.castle,
        TagEnum.war_academy,
        TagEnum.goody_hut,
        TagEnum.mine,
        TagEnum.economic_building,
        TagEnum.military_building,
        TagEnum.research_building,
        TagEnum.starter_house,
        TagEnum.ur_town_hall,
        TagEnum.acropolis_town_hall,
        TagEnum.pyramid_town_hall,
        TagEnum.CTW_Plague_House,
        TagEnum.defender_tower_siege,
        TagEnum.CTW_Medieval_Castle,
        TagEnum.air_defense,
        TagEnum.has_retrain_army_button,
        TagEnum.world_war_select_node,
        TagEnum.event_thanksgiving_tier2,
        TagEnum.defender_tower_rangedcav,
        TagEnum.mongol_gold_storage,
        TagEnum.mongol_camp,
        TagEnum.mongol_tent,
        TagEnum.mongol_food_storage,
        TagEnum.mongol_tradegood_storage,
        TagEnum.debris_3x3,
        TagEnum.debris_2x2,
        TagEnum.buildingslot_3x3,
        TagEnum.mongol_campslot_3x3,
        TagEnum.buildingslot_2x2,
        TagEnum.trap_area,
        TagEnum.hiddenObject,
        TagEnum.khan_building,
        TagEnum.trade_good_container,
        TagEnum.general,
        TagEnum.general_alexander,
        TagEnum.general_cleopatra,
        TagEnum.general_napoleon,
        TagEnum.general_nobunaga,
        TagEnum.general_joanofarc,
        TagEnum.general_mongol,
        TagEnum.general_mongol_genghiskhan,
        TagEnum.supplywagon,
        TagEnum.heals_players,
        TagEnum.heals_defenders,
        TagEnum.player_troop,
        TagEnum.troop,
        TagEnum.mercenary,
        TagEnum.rangedcav,
        TagEnum.soldier,
        TagEnum.archer,
        TagEnum.cavalry,
        TagEnum.rangedsiege,
        TagEnum.machinegun,
        TagEnum.commando,
        TagEnum.heavytank,
        TagEnum.fighter,
        TagEnum.bomber,
        TagEnum.ground_unit,
        TagEnum.air_unit,
        TagEnum.event_ninja,
        TagEnum.event_ninja_camp,
        TagEnum.event_elephant_archer,
        TagEnum.event_diamond_mine,
        TagEnum.event_tomahawk,
        TagEnum.event_pathfinder,
        TagEnum.event_turkey,
        TagEnum.event_boost_turkey,
        TagEnum.event_boost_tactics,
        TagEnum.event_genghiskhan,
        TagEnum.event_genghiskhan_building,
        TagEnum.event_mystery_present,
        TagEnum.event_present_workshop,
        TagEnum.event_voltigeur,
        TagEnum.event_french_consulate,
        TagEnum.event_elephant_stable,
        TagEnum.boost,
        TagEnum.attack_lootable,
        TagEnum.attack_goal_civic,
        TagEnum.attack_goal_food,
        TagEnum.attack_goal_gold,
        TagEnum.attack_goal_oil,
        TagEnum.attack_goal_defensive,
        TagEnum.resource_container,
        TagEnum.attackable,
        TagEnum.troop_factory,
        TagEnum.air_factory,
        TagEnum.ground_factory,
        TagEnum.donated_troops_marker,
        TagEnum.mercenary_army_marker,
        TagEnum.can_rally,
        TagEnum.batteringram,
        TagEnum.ignores_attackers,
        TagEnum.disabled_by_blitzkrieg,
        TagEnum.scan_for_defenders,
        TagEnum.trap,
        TagEnum.trap_spike_pit,
        TagEnum.defender_tower_soldier,
        TagEnum.defender_tower_elite,
        TagEnum.trap_caltrops,
        TagEnum.tilesetter,
        TagEnum.selectable,
        TagEnum.shipment_provider,
        TagEnum.defender_tower_archer,
        TagEnum.defender_tower_heavy,
        TagEnum.defender_tower_cavalry,
        TagEnum.defender_tower_redoubt,
        TagEnum.defender_tower_elephant,
        TagEnum.trap_ambush,
        TagEnum.tower_redoubt,
        TagEnum.trap_slow,
        TagEnum.tower_troop,
        TagEnum.defender,
        TagEnum.cannon,
        TagEnum.wall,
        TagEnum.defender_infantry,
        TagEnum.defensive,
        TagEnum.defensive_building,
        TagEnum.barracks_troop,
        TagEnum.bonus_troop,
        TagEnum.tower_aoe,
        TagEnum.fruit_tree,
        TagEnum.debris,
        TagEnum.expansion,
        TagEnum.huntable,
        TagEnum.huntable_spawner,
        TagEnum.huntableSpawner,
        /* huntables */
        TagEnum.deer,
        TagEnum.boar,
        TagEnum.rabbit,
        TagEnum.fox,
        TagEnum.stag,
        TagEnum.bear,
        TagEnum.bear_easy,
        TagEnum.event_turkey,
        /* gatherables */
        TagEnum.tree,
        TagEnum.gatherable,
        TagEnum.spawn_goody,
        TagEnum.boost_hitpoints,
        TagEnum.boost_hunting_gathering,
        TagEnum.boost_oil_harvest_time,
        TagEnum.boost_attack_damage,
        TagEnum.boost_storage_guard,
        TagEnum.boost_storage_refund,
        TagEnum.boost_defensive,
        TagEnum.boost_harvest_time,
        TagEnum.boost_unit_training_time,
        TagEnum.boost_attack_bonus,
        TagEnum.boost_attack_resources,
        TagEnum.boost_attack_hitpoints,
        TagEnum.boost_storage_hitpoints,
        TagEnum.boost_defense_hitpoints,
        TagEnum.boost_wall_hitpoints,
        TagEnum.boost_freeunderfifteen,
        TagEnum.boost_more_animals,
        TagEnum.boost_forest_defenders,
        TagEnum.event_boost_tactics,
        TagEnum.event_boost_turkey,
        TagEnum.player_boost,
        TagEnum.freeunderfiveperage,
        TagEnum.attack_blessing,
        TagEnum.defense_blessing,
        TagEnum.boost_air_defense,
        TagEnum.boost_oil,
        TagEnum.boost_industrial,
        TagEnum.boost_harvest_food,
        TagEnum.boost_harvest_gold,
        TagEnum.boost_toll_bonus,
        TagEnum.boost_league_rewards,
        TagEnum.treaty_store_small,
        TagEnum.treaty_store_medium,
        TagEnum.treaty_store_large,
        TagEnum.FTUE_fruit_tree,
        TagEnum.FTUE_deer,
        TagEnum.ftue_house,
        TagEnum.ftue_house_select,
        TagEnum.ftue_forest,
        TagEnum.ftue_first_achievement,
        TagEnum.home_attacker,
        TagEnum.Tileset01_TreeLarge1,
        TagEnum.Tileset01_TreeMed1,
        TagEnum.Tileset01_TreeMed2,
        TagEnum.Tileset01_TreeSm1,
        TagEnum.Tileset01_TreeSm2,
        TagEnum.OilSpill,
        TagEnum.food_storage,
        TagEnum.food_store,
        TagEnum.oil_storage,
        TagEnum.oil_store,
        TagEnum.gold_mine,
        TagEnum.gold_store,
        TagEnum.gold_storage_2,
        TagEnum.storage,
        TagEnum.storage_building,
        TagEnum.debug_storage,
        TagEnum.trade_good_storage,
        TagEnum.purchased_crowns_starter,
        TagEnum.purchased_crowns_xsmalltest,
        TagEnum.purchased_crowns_smalltest,
        TagEnum.purchased_crowns_mediumtest,
        TagEnum.purchased_crowns_largetest,
        TagEnum.purchased_crowns_xlargetest,
        TagEnum.purchased_gold,
        TagEnum.purchased_gold_half,
        TagEnum.purchased_gold_tenth,
        TagEnum.purchased_food,
        TagEnum.purchased_food_half,
        TagEnum.purchased_food_tenth,
        TagEnum.purchased_oil,
        TagEnum.purchased_oil_half,
        TagEnum.purchased_oil_tenth,
        TagEnum.wonder,
        TagEnum.wonder_pyramid,
        TagEnum.wonder_stonehenge,
        TagEnum.wonder_acropolis,
        TagEnum.wonder_hanging_gardens,
        TagEnum.wonder_colosseum,
        TagEnum.wonder_terra_cotta_army,
        TagEnum.wonder_notre_dame,
        TagEnum.wonder_forbidden_city,
        TagEnum.wonder_temple_of_tikal,
        TagEnum.wonder_versailles,
        TagEnum.wonder_angkor_wat,
        TagEnum.wonder_taj_mahal,
        TagEnum.wonder_brandenberg_gate,
        TagEnum.wonder_kremlin,
        TagEnum.wonder_statue_of_liberty,
        TagEnum.wonder_eiffel_tower,
        TagEnum.wonder_harvest,
        TagEnum.toll_generator,
        TagEnum.toll_collector,
        TagEnum.object_tap_listener,
        TagEnum.shipment,
        TagEnum.player_area,
        TagEnum.gravestone,
        TagEnum.emissary_spawn_point,
        TagEnum.hide_overlay_during_map_edit,
        TagEnum.resource,
        TagEnum.away_selectable,
        TagEnum.blessing,
        TagEnum.drag_placeable,
        TagEnum.ur,
        TagEnum.giza,
        TagEnum.CTW_China_Palace,
        TagEnum.CTW_Tunnel,
        TagEnum.CTW_fort,
        TagEnum.has_min_range,
        TagEnum.invisible,
        TagEnum.message,
        TagEnum.moveable,
        TagEnum.no_target,
        TagEnum.no_troops_zone,
        TagEnum.path_blocker,
        TagEnum.place_anywhere,
        TagEnum.place_on_road,
        TagEnum.place_on_trap,
        TagEnum.rally_speed_low,
        TagEnum.retarget_to_attacking_defender,
        TagEnum.road_buffable,
        TagEnum.salutes,
        TagEnum.spawn_area,
        TagEnum.tree_stump,
        TagEnum.troop_zone_placer,
        TagEnum.troop_zone_remover,
        TagEnum.forest_template,
        TagEnum.Forest01,
        TagEnum.Forest02,
        TagEnum.Forest03,
        TagEnum.Forest04,
        TagEnum.Forest05,
        TagEnum.Forest06,
        TagEnum.Forest07,
        TagEnum.Forest08,
        TagEnum.ForestOuter01,
        TagEnum.ForestOuter02,
        TagEnum.ForestOuter03,
        TagEnum.ForestOuter04,
        TagEnum.Wonder_Terracotta_Center_shrine,
        TagEnum.Castle_Flag,
        TagEnum.CTW_FTUE_TownCenter,
        TagEnum.CTW_01_TownCenter,
        TagEnum.CTW_01_House01,
        TagEnum.CTW_01_House02,
        TagEnum.CTW_01_GoldBin,
        TagEnum.CTW_01_FoodBin,
        TagEnum.CTW_01_SplatLarge,
        TagEnum.CTW_01_SplatSmall,
        TagEnum.CTW_01_Flag,
        TagEnum.CTW_Acrop_Column01,
        TagEnum.CTW_Acrop_Column02,
        TagEnum.CTW_Acrop_Corner,
        TagEnum.CTW_Acrop_Garden,
        TagEnum.CTW_Acrop_House01,
        TagEnum.CTW_Acrop_House02,
        TagEnum.CTW_Acrop_House03,
        TagEnum.CTW_Acrop_Statue01,
        TagEnum.CTW_Acrop_Statue02,
        TagEnum.CTW_Egypt_Column01,
        TagEnum.CTW_Egypt_Column02,
        TagEnum.CTW_Egypt_Column03,
        TagEnum.CTW_Egypt_Hut,
        TagEnum.CTW_Egypt_Obelisk,
        TagEnum.CTW_Egypt_Obelisk_Decoration,
        TagEnum.CTW_Egypt_Shrine,
        TagEnum.CTW_Egypt_Splat01,
        TagEnum.CTW_Egypt_Splat01m,
        TagEnum.CTW_Egypt_Statue01,
        TagEnum.CTW_Egypt_Statue02,
        TagEnum.CTW_Egypt_Zig,
        TagEnum.CTW_Egypt_Zig2,
        TagEnum.Splat4x4_3a,
        TagEnum.Splat6x6_3a,
        TagEnum.Splat4x4_5a,
        TagEnum.Splat6x6_5a,
        TagEnum.Splat4x4_3ne,
        TagEnum.Splat6x6_3ne,
        TagEnum.Splat4x4_5ne,
        TagEnum.Splat6x6_5ne,
        TagEnum.Splat6x6_3m,
        TagEnum.Splat3x3_3m,
        TagEnum.Splat3x3_Military_1m,
        TagEnum.Splat3x3_Military_5m,
        TagEnum.Splat3x3_1m,
        TagEnum.gold_storage,
        TagEnum.town_hall_barbarian,
        TagEnum.colosseum_town_hall,
        TagEnum.siegeworks,
        TagEnum.fort_elephant,
        TagEnum.food_mine_fake,
        TagEnum.academy,
        TagEnum.barbarian_melee_attacker,
        TagEnum.barbarian_ranged_attacker,
        TagEnum.caravan_fake,
        TagEnum.ftue_barbarian_melee,
        TagEnum.barbarian_melee,
        TagEnum.barbarian_ranged,
        TagEnum.merc_defender_hittite,
        TagEnum.merc_defender_nubian,
        TagEnum.defender_soldier,
        TagEnum.defender_archer,
        TagEnum.defender_cavalry,
        TagEnum.defender_rangedcav,
        TagEnum.defender_siege,
        TagEnum.defender_elephant,
        TagEnum.defender_heavytank,
        TagEnum.defender_unique_soldier,
        TagEnum.defender_unique_archer,
        TagEnum.defender_unique_cavalry,
        TagEnum.defender_tower_archer_camp,
        TagEnum.defender_tower_warrior_camp,
        TagEnum.defender_tower_mercenary_hittite,
        TagEnum.defender_tower_mercenary_nubian,
        TagEnum.defender_tower_barbarian,
        TagEnum.defender_tower_barbarian_archer,
        TagEnum.defender_tower_barbarian_lookout,
        TagEnum.defender_tower_ftue,
        TagEnum.defender_tower_cavalry_flag,
        TagEnum.defender_tower_cavalry_flag_small,
        TagEnum.defender_tower_siege,
        TagEnum.merc_bronze_soldier,
        TagEnum.merc_bronze_archer,
        TagEnum.merc_bronze_rangedcav,
        TagEnum.merc_iron_archer,
        TagEnum.merc_iron_cavalry,
        TagEnum.merc_classical_soldier,
        TagEnum.merc_classical_rangedcav,
        TagEnum.merc_classical_warelephant,
        TagEnum.merc_medieval_archer,
        TagEnum.merc_medieval_cavalry,
        TagEnum.merc_gunpowder_soldier,
        TagEnum.merc_gunpowder_rangedcav,
        TagEnum.merc_gunpowder_warelephant,
        TagEnum.merc_enlightenment_archer,
        TagEnum.merc_enlightenment_cavalry,
        TagEnum.merc_industrial_soldier,
        TagEnum.merc_industrial_rangedcav,
        TagEnum.merc_industrial_heavytank,
        TagEnum.general_genghiskhan,
        TagEnum.Shipment_Food01,
        TagEnum.Shipment_Food02,
        TagEnum.Shipment_Food03,
        TagEnum.Shipment_Food04,
        TagEnum.Shipment_Food05,
        TagEnum.Shipment_Food06,
        TagEnum.Shipment_Food07,
        TagEnum.Shipment_Gold01,
        TagEnum.Shipment_Gold02,
        TagEnum.Shipment_Gold03,
        TagEnum.Shipment_Gold04,
        TagEnum.Shipment_Gold05,
        TagEnum.Shipment_Gold06,
        TagEnum.Shipment_Gold07,
        TagEnum.Shipment_Oil01,
        TagEnum.Shipment_Oil02,
        TagEnum.Shipment_Oil03,
        TagEnum.Shipment_Oil04,
        TagEnum.Shipment_Oil05,
        TagEnum.Shipment_Oil06,
        TagEnum.Shipment_Oil07,
        TagEnum.Shipment_TradeGood01,
        TagEnum.Shipment_TradeGood02,
        TagEnum.Shipment_TradeGood03,
        TagEnum.Shipment_TradeGood04,
        TagEnum.Shipment_TradeGood05,
        TagEnum.Shipment_TradeGood06,
        TagEnum.MercCampSmall,
        TagEnum.CampSmallHittite,
        TagEnum.CampSmallNubian,
        TagEnum.CampLargeHittite,
        TagEnum.CampLargeNubian,
        TagEnum.CampSmallAssyrian,
        TagEnum.CampLargeAssyrian,
        TagEnum.CampSmallPersian,
        TagEnum.CampSmallGreek,
        TagEnum.CampLargePersian,
        TagEnum.CampLargeGreek,
        TagEnum.CampSmallSteppe,
        TagEnum.CampSmallElephant,
        TagEnum.CampSmallCrusaders,
        TagEnum.CampLargeSteppe,
        TagEnum.CampSmallChinese,
        TagEnum.CampLargeCrusaders,
        TagEnum.CampLargeChinese,
        TagEnum.CampSmallRonin,
        TagEnum.CampSmallCondottieri,
        TagEnum.Tileset01_Tree01,
        TagEnum.Tileset01_Tree02,
        TagEnum.Tileset01_RockSmall,
        TagEnum.Tileset01_RockLarge,
        TagEnum.Tileset01_RockMed,
        TagEnum.Tileset01_TreePineMed,
        TagEnum.Tileset01_TreePineSmall,
        TagEnum.Tileset01_Grass01,
        TagEnum.Tileset01_GrassRoad,
        TagEnum.GoodyRuins,
        TagEnum.GoodyRuins2,
        TagEnum.GoodyRuins3,
        TagEnum.GoodyRuins4,
        TagEnum.GoodyRuins5,
        TagEnum.GoodyRuins6,
        TagEnum.GoodyObelisk,
        TagEnum.GoodyPottery,
        TagEnum.GoodyPottery2,
        TagEnum.GoodyPottery3,
        TagEnum.GoodyPottery4,
        TagEnum.GoodyPottery5,
        TagEnum.GoodyPottery6,
        TagEnum.GoodyPottery7,
        TagEnum.GoodyChest,
        TagEnum.GoodyChest2,
        TagEnum.GoodyChest3,
        TagEnum.GoodyChest4,
        TagEnum.GoodyChest5,
        TagEnum.GoodyChest6,
        TagEnum.GoodyChest7,
        TagEnum.GoldMine,
        TagEnum.GoldMineMedium,
        TagEnum.GoldMineLarge,
        TagEnum.GoldMineVast,
        TagEnum.GoldMineColossal,
        TagEnum.GoldDeposit,
        TagEnum.GoldDepositMedium,
        TagEnum.GoldDepositLarge,
        TagEnum.GoldDepositVast,
        TagEnum.GoldDepositColossal,
        TagEnum.Tileset01_Background_Forest01,
        TagEnum.Tileset01_Background_Forest02,
        TagEnum.Tileset01_Background_Forest03,
        TagEnum.Tileset01_Background_Forest04,
        TagEnum.Tileset01_Background_Forest04m,
        TagEnum.Tileset01_Background_ForestFill,
        TagEnum.Tileset01_Background_Grass,
        TagEnum.Tileset01_Background_Grass_m,
        TagEnum.Tileset01_Large_Forest01,
        TagEnum.Tileset01_Large_Forest02,
        TagEnum.Tileset01_Large_Forest03,
        TagEnum.Tileset01_Large_Forest04,
        TagEnum.Tileset01_Large_Forest01m,
        TagEnum.Tileset01_Large_Forest02m,
        TagEnum.Tileset01_Large_Forest03m,
        TagEnum.Tileset01_Large_Forest04m,
        TagEnum.Tileset01_ForestEdge,
        TagEnum.Desert_Forest01,
        TagEnum.Desert_Forest02,
        TagEnum.Desert_Forest03,
        TagEnum.Desert_Forest04,
        TagEnum.Desert_Forest05,
        TagEnum.Desert_Forest01m,
        TagEnum.Desert_Forest02m,
        TagEnum.Desert_Forest03m,
        TagEnum.Desert_Forest04m,
        TagEnum.Desert_Forest05m,
        TagEnum.Desert_Tree01,
        TagEnum.Desert_Cliff01,
        TagEnum.Desert_Cliff01m,
        TagEnum.Desert_Cliff02,
        TagEnum.Desert_Cliff02m,
        TagEnum.Tileset01_Large_Grass01,
        TagEnum.leagueBoat,
        TagEnum.leagueDock,
        TagEnum.command_post,
        TagEnum.generalDeployBuilding,
        TagEnum.donated_defender_chooser,
        TagEnum.NUM_SOLDIER_DEFENDERS,
        TagEnum.NUM_ARCHER_DEFENDERS,
        TagEnum.NUM_CAVALRY_DEFENDERS,
        TagEnum.NUM_UNIQUE_SOLDIER_DEFENDERS,
        TagEnum.NUM_UNIQUE_ARCHER_DEFENDERS,
        TagEnum.NUM_UNIQUE_CAVALRY_DEFENDERS,
        TagEnum.SOLDIER_DEFENDERS,
        TagEnum.ARCHER_DEFENDERS,
        TagEnum.CAVALRY_SPAWN_INTERVAL_REDUCTION,
        TagEnum.FTUE_deer1,
        TagEnum.hero_plaza,
        TagEnum.boost_strong_wall,
        TagEnum.boost_def_hero_hp,
        TagEnum.tech_diamond_mine,
        TagEnum.GoldMine_tech
    };


    /// <summary>
    /// Starts with no listings; lists are created per tag only when the first entity with that tag
    /// is added.
    /// </summary>
    public TagQuery()
    {
        // Keys are compared through TagEnumComparer.Instance rather than the dictionary's default
        // comparer.
        m_tagListings = new Dictionary<TagEnum, List<EntityController>>(TagEnumComparer.Instance);
    }

    /// <summary>
    /// Files the tag's owning entity under every whitelisted value in tag.tags and skips the rest;
    /// nothing stops the same entity being added twice, so calling this twice for one Tag lists its
    /// entity twice under each tag.
    /// </summary>
    public void AddTag(Tag tag)
    {
        // Tag values are stored as ushort and are cast to TagEnum to act as dictionary keys.
        foreach (ushort tagShort in tag.tags)
        {
            var tagEnum = (TagEnum)tagShort;
            // Filtering here is the only point where the whitelist applies, so a non-whitelisted
            // tag never gets a list and Get returns the shared empty list for it.
            if (TagIsOnWhiteListHashSet(tagEnum))
            {
                // Creates the list lazily the first time a tag is seen; later adds for the same
                // tag append to that list.
                if (!m_tagListings.ContainsKey(tagEnum))
                {
                    m_tagListings[tagEnum] = new List<EntityController>();
                }
                // If tag.tags holds the same value twice, the entity is appended twice to that
                // list, and RemoveTag removes only one of those copies.
                m_tagListings[tagEnum].Add(tag.GetEntity());
            }
        }
    }

    /// <summary>
    /// Registers a whitelisted tag with a null placeholder instead of an entity, so the tag gets a
    /// list and a count without any entity attached.
    /// </summary>
    public void AddSingleTag(TagEnum tag)
    {
        if (TagIsOnWhiteListHashSet(tag))
        {
            if (!m_tagListings.ContainsKey(tag))
            {
                m_tagListings[tag] = new List<EntityController>();
            }
            // The null entry raises Count and GetTotalTags by one; FindClosest, GetAlive and
            // GetByEntityId skip it, but GetOne returns null if the placeholder is first in the
            // list.
            m_tagListings[tag].Add(null);
        }
    }

    /// <summary>
    /// Returns the entity with the given tag whose base-bounds center lies nearest to position, or
    /// null when the tag has no list, the list is empty or every entry is null.
    /// </summary>
    public EntityController FindClosest(Vector3 position, TagEnum tagValue)
    {
        // Starting at float.MaxValue lets the first non-null entity always win the first
        // comparison.
        float minimumDistanceSq = float.MaxValue;

        EntityController result = null;

        // Get returns the shared empty list for untracked tags, so the loop simply runs zero times
        // and the method returns null.
        foreach (EntityController entity in Get(tagValue))
        {
            // Skips placeholders added by AddSingleTag, which have no body to measure.
            if (entity == null)
            {
                continue;
            }

            // Distance is measured from the center of the entity's base bounds, not from its
            // transform position.
            Vector3 displacement = entity.isobody.GetBaseBounds().center - position;

            // The Euclidean length of the offset is used as the comparison value; for example, an
            // offset of (3, 0, 4) gives 5.
            float distanceSq = displacement.magnitude;

            // Strict less-than means that on equal distances the entity that comes first in the
            // list is kept; with entities at distances 5, 3 and 3, the first entity at distance 3
            // is returned.
            if (distanceSq < minimumDistanceSq)
            {
                result = entity;
                minimumDistanceSq = distanceSq;
            }
        }

        // The returned entity may be dead, because only nulls are filtered, not dead entities.
        return result;
    }

    /// <summary>
    /// Get a list of all entities that have the specified tag. If no entity has the tag, an empty list is returned.
    /// </summary>
    /// <param name="tagValue">The tag value to search for</param>
    public List<EntityController> Get(TagEnum tagValue)
    {
        // TryGetValue does one lookup instead of ContainsKey followed by the indexer.
        List<EntityController> list;
        if (!m_tagListings.TryGetValue(tagValue, out list))
        {
            // Guards against a caller having added to the shared empty list, which would make
            // every missing tag appear to have entities.
            DBG.Assert(m_emptyList.Count == 0, string.Empty);
            // Callers must not add to this list, since the same instance is returned for every tag
            // that has no entities, across all TagQuery instances.
            return m_emptyList;
        }
        // The internal list is returned directly, so adding to or removing from it changes the
        // index, and it may contain nulls and dead entities.
        return list;
    }

    /// <summary>
    /// Get a list of all entities that are alive and have the specified tag. If no entity has the tag, an empty list is returned.
    /// </summary>
    /// <param name="tagValue">The tag value to search for</param>
    public List<EntityController> GetAlive(TagEnum tagValue)
    {
        // A new list is built on every call, so the caller may change it freely without touching
        // the index.
        List<EntityController> returnResults = new List<EntityController>();

        // Reuses Get, so untracked tags produce an empty result without any special case.
        List<EntityController> tagList = Get(tagValue);
        foreach (EntityController entity in tagList)
        {
            // Drops both null placeholders and entities whose IsDead reports true; for example, a
            // list of [alive A, null, dead B] gives [A].
            if (entity != null && entity.IsDead() == false)
            {
                returnResults.Add(entity);
            }
        }

        return returnResults;
    }

    /// <summary>
    /// Returns the entities filed under tagValue whose entityId equals that same value, in a new
    /// list; for a tag with no list the result is empty.
    /// </summary>
    public List<EntityController> GetByEntityId(TagEnum tagValue)
    {
        List<EntityController> returnResults = new List<EntityController>();

        // Checks for the key first so a missing tag yields an empty list instead of a
        // KeyNotFoundException from the indexer.
        if (m_tagListings.ContainsKey(tagValue))
        {
            List<EntityController> tagList = m_tagListings[tagValue];
            foreach (EntityController entity in tagList)
            {
                // The tag value doubles as the id to match, so entities that only carry the tag
                // but have a different entityId are left out.
                if (entity != null && entity.entityId == tagValue)
                {
                    returnResults.Add(entity);
                }
            }
        }

        return returnResults;
    }

    /// <summary>
    /// String form of Get; the returned object is the same live internal list, or the shared empty
    /// list, exposed as IList.
    /// </summary>
    public IList<EntityController> GetByString(string tagValue)
    {
        // The string is turned into a TagEnum by Tag.GetTagFromString, and the result then goes
        // through the whitelist-filtered index like any other lookup.
        return Get(Tag.GetTagFromString(tagValue));
    }

    /// <summary>
    /// Returns the first entry filed under the tag, which is the earliest one added that has not
    /// been removed, or null when the list is missing or empty.
    /// </summary>
    public EntityController GetOne(TagEnum tagValue)
    {
        List<EntityController> list = Get(tagValue);

        // Get never returns null, so only the empty case needs handling here.
        if (list.Count == 0)
        {
            return null;
        }
        else
        {
            // No null or death check is made, so this can return a dead entity or a null
            // placeholder from AddSingleTag.
            return list[0];
        }
    }

    /// <summary>
    /// This is NOT the number of registered tag types, but the number of entities registered to the manager.
    /// </summary>
    public int GetTotalTags()
    {
        // Sums every per-tag list; an entity filed under three whitelisted tags adds 3, and each
        // null placeholder adds 1.
        var totalTags = 0;
        foreach (var tag in m_tagListings.Values)
        {
            // Lists emptied by RemoveTag stay in the dictionary and simply add 0.
            totalTags += tag.Count;
        }

        return totalTags;
    }

    /// <summary>
    /// Removes the tag's entity from the list of every tracked tag that appears in tag.tags; tags
    /// that were never whitelisted have no key and are skipped.
    /// </summary>
    public void RemoveTag(Tag tag)
    {
        // Iterating the keys while changing the list values is allowed, because the dictionary
        // itself is not modified, only the lists it holds.
        foreach (var tagEnum in m_tagListings.Keys)
        {
            // Tests membership by casting the key back to ushort, the form in which Tag stores its
            // values.
            if (tag.tags.Contains((ushort)tagEnum))
            {
                // List.Remove deletes only the first matching occurrence, so an entity added twice
                // under this tag stays listed once; an entity that is not in the list leaves it
                // unchanged.
                m_tagListings[tagEnum].Remove(tag.GetEntity());
            }
        }
    }

    /// <summary>
    /// Tags in the whiteListTagsHashSet are being kept track of by the TagQuery. This is a fast O(1) check to see if the tag in question is tracked.
    /// </summary>
    /// <param name="tag">Tag to check against the HSet</param>
    /// <returns>True == Is In WhiteList, False == Ignore this tag</returns>
    private bool TagIsOnWhiteListHashSet(TagEnum tag)
    {
        // The set is a public, mutable field, so changing it affects only later AddTag and
        // AddSingleTag calls and leaves entities already filed as they are. Values listed twice in
        // its initializer cause no error, because HashSet.Add ignores duplicates.
        return this.whiteListTagsHashSet.Contains(tag);
    }
}
