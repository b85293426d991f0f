/*
 * Builds the game's static configuration from a parsed binary-XML document and serves lookups from
 * it. GameConfig.Initialize walks the root node, passes each section to a config type's GetByXml
 * or GetManyByXml parser, and stores the result in a public field. A few fields are derived after
 * parsing: a DEFAULT nation is appended, wonders are collected from market items, and combat
 * tactics are filtered out of spells. PopulateLeagueRatings reads gc.leagues, so it needs
 * Initialize to have run first. ImageConfig.Get and TechConfig.Get read from Main.gameConfig, and
 * TechConfig scales costs and research times by player stat percentages.
 */
using System;
using System.Collections.Generic;
using Random = System.Random;
using UnityEngine;
using System.Linq;
using XLua;


/// <summary>
/// Holds every parsed configuration section; the reference-typed fields stay null until Initialize
/// assigns them.
/// </summary>
public class GameConfig
{
    public List<CampaignFolderConfig> campaignFolderNames;
    public List<CampaignConfig> campaigns;
    public List<CTWEventConfig> ctwEvents;
    public List<CampaignLevelConfig> campaignLevels;
    public List<CTWEventLevelConfig> ctwEventLevels;
    /// <summary>
    /// Keyed by entity tag; TechConfig.GetBlessAmount reads the boost_library entry from this
    /// dictionary.
    /// </summary>
    public Dictionary<TagEnum, EntityConfig> entities;
    public Dictionary<string, UIImageConfig> uiImages;
    public Dictionary<string, LocStringConfig> miscMessages;
    public Dictionary<string, LocStringConfig> flavorTexts;
    public Dictionary<TagEnum, LocStringConfig> tagDescriptions;
    public AudioConfig audio;
    public ExpansionsConfig expansions;
    public List<RailConfig> rails;
    public List<CreditConfig> credits;
    public List<AchievementConfig> achievements;
    public List<CollectibleConfig> collectibles;
    public List<TradeGoodDropConfig> tradeGoodDrops;
    public List<LeagueIconDropConfig> leagueIconDrops;
    public List<PeaceTreatyConfig> peaceTreaties;
    public List<SpecialDealConfig> specialDeals;
    public List<SpellConfig> spells;
    /// <summary>
    /// Not read from XML: Initialize fills it with the spells whose combatTactic flag is set.
    /// </summary>
    public List<SpellConfig> combatTactics;
    public Dictionary<TagEnum, ParticleConfig> particles;
    public Dictionary<TagEnum, QuestConfig> quests;
    public Dictionary<TagEnum, QuestConfig> timedQuests;
    public Dictionary<TagEnum, QuestConfig> eventQuests;
    public EventConfig eventConfig;
    public List<MarketItemConfig> marketItems;
    public List<NationConfig> nations;
    public List<ProjectileConfig> projectiles;
    public Dictionary<TagEnum, TroopConfig> troops;
    public List<LoadingTipConfig> loadingTips;
    /// <summary>
    /// Derived from marketItems rather than parsed, so it is only valid after the market section
    /// has been read.
    /// </summary>
    public List<TagEnum> wonders;
    public Dictionary<string, ImageConfig> images;
    public Dictionary<string, TechConfig> techs;
    public List<LeagueConfig> leagues;
    public List<LeagueDivisionNewRewardConfig> leagueRewards;
    public List<GameReviewRatingConfig> gameReviewRatings;
    public Dictionary<string, UIAssetConfig> uiBundles;
    public RandomLevelBuilderConfig randomLevelBuilder;
    public List<AnalyticsFilterConfig> analyticsFilterConfigs;
    public WorldWarConfig worldWarConfig;
    public List<WorldWarPlanConfig> worldWarPlanConfigs;
    public List<NotificationConfig> notificationConfigs;
    public List<BlackMarketConfig> blackMarketConfigs;
    public List<ActivityConfig> activityConfig;
    public List<MarketRefreshConfig> marketRefreshConfig;
    public List<EquipmentSystem.EquipmentConfig> equipmentConfig;
    public List<EquipmentSystem.TechnologyConfig> technologyConfig;
    public List<EquipmentSystem.EquipmentOptionsConfig> equipmentOptionsConfig;
    public List<EquipmentSystem.EquipmentGroupsConfig> equipmentGroupsConfig;
    public List<EquipmentImageConfig> equipmentImageConfig;
    public List<SummonAnimalsConfig> summonAnimalConfig;
    public List<ShareQuestConfig> shareQuestConfig;
    public List<PveLootConfig> pveLootConfig;
    public List<ChargeConfig> chargeIdConfig;
    public List<BufferConfig> bufferConfig;
    public List<MarketTabConfig> marketTabs;

    
    /// <summary>
    /// Parses each section in the order listed. Each PrintProfileScope using block covers only the
    /// single statement after it, so the parse is timed under that label. Some steps depend on
    /// earlier ones: the default nation is appended only after nations is parsed, wonders need
    /// marketItems, and combatTactics needs spells.
    /// </summary>
    [GenCodeIgnore]
    public static void Initialize(GameConfig gc, BXmlDocument bxmlDoc)
    {
        var rootNode = bxmlDoc.Root;
        using (new PrintProfileScope("images/image"))
            gc.images = ImageConfig.GetManyByXml(rootNode.FindChild("images").FindChildren("image"));
        using (new PrintProfileScope("campaigns/campaignLevels/campaignLevel"))
            gc.campaignLevels = CampaignLevelConfig.GetManyByXml(rootNode.FindChild("campaigns").FindChild("campaignLevels").FindChildren("campaignLevel"));
        using (new PrintProfileScope("campaigns/ctwEventLevels/ctwEventLevel"))
            gc.ctwEventLevels = CTWEventLevelConfig.GetManyByXml(rootNode.FindChild("campaigns").FindChild("ctwEventLevels").FindChildren("ctwEventLevel"));
        using (new PrintProfileScope("campaigns/campaign"))
            gc.campaigns = CampaignConfig.GetManyByXml(rootNode.FindChild("campaigns").FindChildren("campaign"));
        using (new PrintProfileScope("ampaigns/ctwEvent"))
            gc.ctwEvents = CTWEventConfig.GetManyByXml(rootNode.FindChild("campaigns").FindChildren("ctwEvent"));
        using (new PrintProfileScope("Audio"))
            gc.audio = AudioConfig.GetByXml(rootNode.FindChild("Audio"));
        using (new PrintProfileScope("rails/rail"))
            gc.rails = RailConfig.GetManyByXml(rootNode.FindChild("rails").FindChildren("rail"));
        using (new PrintProfileScope("expansions"))
            gc.expansions = ExpansionsConfig.GetByXml(rootNode.FindChild("expansions"));
        using (new PrintProfileScope("uiimages/image"))
            gc.uiImages = UIImageConfig.GetManyByXml(rootNode.FindChild("uiimages").FindChildren("image"));
        using (new PrintProfileScope("miscMessages/message"))
            gc.miscMessages = LocStringConfig.GetManyMiscByXml(rootNode.FindChild("miscMessages").FindChildren("message"));
        using (new PrintProfileScope("flavorText/text"))
            gc.flavorTexts = LocStringConfig.GetManyFlavorByXml(rootNode.FindChild("flavorText").FindChildren("text"));
        using (new PrintProfileScope("credits/credit"))
            gc.credits = CreditConfig.GetManyByXml(rootNode.FindChild("credits").FindChildren("credit"));
        using (new PrintProfileScope("collectibles"))
        gc.collectibles = CollectibleConfig.GetManyByXml(rootNode.FindChild("collectibles"));
        using (new PrintProfileScope("collectibles/tradeGoodDropTable/config"))
            gc.tradeGoodDrops = TradeGoodDropConfig.GetManyByXml(rootNode.FindChild("collectibles").FindChild("tradeGoodDropTable").FindChildren("config"));
        using (new PrintProfileScope("collectibles/leagueIconDropTable/config"))
            gc.leagueIconDrops = LeagueIconDropConfig.GetManyByXml(rootNode.FindChild("collectibles").FindChild("leagueIconDropTable").FindChildren("config"));
        using (new PrintProfileScope("peaceTreaties/peaceTreaty"))
            gc.peaceTreaties = PeaceTreatyConfig.GetManyByXml(rootNode.FindChild("peaceTreaties").FindChildren("peaceTreaty"));
        using (new PrintProfileScope("specialDeals/specialDeal"))
            gc.specialDeals = SpecialDealConfig.GetManyByXml(rootNode.FindChild("specialDeals").FindChildren("specialDeal"));
        using (new PrintProfileScope("nations/nation"))
            gc.nations = NationConfig.GetManyByXml(rootNode.FindChild("nations").FindChildren("nation"));
        // Added after the XML nations, so it ends up last in the list. Its
        // nonPersistentPlayerDeltas is an empty list rather than null, so code that iterates the
        // deltas of any nation can iterate it too.
        var defaultNation = new NationConfig {id = TagEnum.DEFAULT, nonPersistentPlayerDeltas = new List<DeltaConfig>()};
        gc.nations.Add(defaultNation);
        using (new PrintProfileScope("projectiles/projectile"))
            gc.projectiles = ProjectileConfig.GetManyByXml(rootNode.FindChild("projectiles").FindChildren("projectile"));
        using (new PrintProfileScope("tagDescriptions/tagDescription"))
            gc.tagDescriptions = LocStringConfig.GetManyTagDescriptionsByXml(rootNode.FindChild("tagDescriptions").FindChildren("tagDescription"));
        using (new PrintProfileScope("particleEffects/effect"))
        gc.particles = ParticleConfig.GetManyByXml(rootNode.FindChild("particleEffects").FindChildren("effect"));
        using (new PrintProfileScope("quests/quest"))
        gc.quests = QuestConfig.GetManyByXml(rootNode.FindChild("quests").FindChildren("quest"));
        // From here to the techs line, the assignments have no profile scope around them, so none
        // of these sections is timed separately.
        gc.timedQuests = QuestConfig.GetManyByXml(rootNode.FindChild("timedQuests").FindChildren("quest"));
        gc.marketItems = MarketItemConfig.GetManyByXml(rootNode.FindChild("market").FindChildren("marketItem"));
        gc.troops = TroopConfig.GetManyByXml(rootNode.FindChild("troops").FindChildren("troop"));
        gc.loadingTips = LoadingTipConfig.GetManyByXml(rootNode.FindChild("tips").FindChildren("tip"));
        gc.achievements = AchievementConfig.GetManyByXml(rootNode.FindChild("achievements").FindChildren("achievement"));
        gc.gameReviewRatings = GameReviewRatingConfig.GetManyByXml(rootNode.FindChild("gameReviewRating").FindChildren("node")); 
        gc.techs = TechConfig.GetManyByXml(rootNode.FindChild("techs").FindChildren("tech"));
         
        gc.leagues = LeagueConfig.GetManyByXml(rootNode.FindChild("leagues").FindChildren("league"));
        gc.leagueRewards = LeagueDivisionNewRewardConfig.GetManyByXml(rootNode.FindChild("conf_league_reward").FindChildren("leagueReward"));
        // Rebuilt from scratch on each call. It holds one tag per market item whose purchaseType
        // is exactly "wonder", in market order, so two such items with the same tag give that tag
        // twice.
        gc.wonders = new List<TagEnum>();
        foreach (var config in gc.marketItems)
        {
            if (config.purchaseType == "wonder")
            {
                gc.wonders.Add(config.tag);
            }
        }
        gc.spells = SpellConfig.GetManyByXml(rootNode.FindChild("spells").FindChildren("spell"));
        // Holds the same SpellConfig entries as spells, in the same order, limited to those with
        // combatTactic set.
        gc.combatTactics = new List<SpellConfig>();
        foreach (var spellConfig in gc.spells)
        {
            if (spellConfig.combatTactic)
            {
                gc.combatTactics.Add(spellConfig);
            }
        }

        using (new PrintProfileScope("analysis entities"))
            gc.entities = EntityConfig.GetManyByXml(rootNode.FindChild("entities").FindChildren("entity"));
        // Unlike the other sections, this one receives the whole root node and locates its own
        // data.
        gc.randomLevelBuilder = new RandomLevelBuilderConfig(rootNode);
        using (new PrintProfileScope("analytics/filter"))
            gc.analyticsFilterConfigs = AnalyticsFilterConfig.GetManyByXml(rootNode.FindChild("analytics").FindChildren("filter"));
        using (new PrintProfileScope("worldWar"))
            gc.worldWarConfig = WorldWarConfig.GetByXml(rootNode.FindChild("worldWar"));
        using (new PrintProfileScope("worldWarPlans/warPlan"))
            gc.worldWarPlanConfigs = WorldWarPlanConfig.GetManyByXml(rootNode.FindChild("worldWarPlans").FindChildren("warPlan"));
        using (new PrintProfileScope("uibundles/asset"))
            gc.uiBundles = UIAssetConfig.GetManyByXml(rootNode.FindChild("uibundles").FindChildren("asset"));
        using (new PrintProfileScope("notifications"))
            gc.notificationConfigs = NotificationConfig.GetManyByXml(rootNode.FindChild("notifications"));
        using (new PrintProfileScope("blackMarket"))
            gc.blackMarketConfigs = BlackMarketConfig.GetManyByXml(rootNode.FindChild("conf_black_market"));
        using (new PrintProfileScope("activityConfig"))
            gc.activityConfig = ActivityConfig.GetManyByXml(rootNode.FindChild("conf_activity"));
        using (new PrintProfileScope("conf_daily_refresh"))
            gc.marketRefreshConfig = MarketRefreshConfig.GetManyByXml(rootNode.FindChild("conf_daily_refresh"));
        using (new PrintProfileScope("conf_hero_equipment/equipments"))
            gc.equipmentConfig = EquipmentSystem.EquipmentConfig.GetManyByXml( rootNode.FindChild("conf_hero_equipment").FindChild("equipments"));
        using (new PrintProfileScope("conf_hero_equipment/technologys"))
            gc.technologyConfig = EquipmentSystem.TechnologyConfig.GetManyByXml(rootNode.FindChild("conf_hero_equipment").FindChild("technologys"));
        using (new PrintProfileScope("conf_hero_equipment/equipmentOptions"))
            gc.equipmentOptionsConfig = EquipmentSystem.EquipmentOptionsConfig.GetManyByXml(rootNode.FindChild("conf_hero_equipment").FindChild("equipmentOptions"));
        using (new PrintProfileScope("conf_hero_equipment/equipmentGroups"))
            gc.equipmentGroupsConfig = EquipmentSystem.EquipmentGroupsConfig.GetManyByXml(rootNode.FindChild("conf_hero_equipment").FindChild("equipmentGroups"));
        using (new PrintProfileScope("conf_hero_equipment/equipmentImages"))
            gc.equipmentImageConfig = EquipmentImageConfig.GetManyByXml(rootNode.FindChild("conf_hero_equipment").FindChild("equipmentImages"));
        using (new PrintProfileScope("summonAnimals/age"))
            gc.summonAnimalConfig = SummonAnimalsConfig.GetManyByXml(rootNode.FindChild("summonAnimals").FindChildren("age"));
        using (new PrintProfileScope("shareQuestConfigs/shareQuestConfig"))
            gc.shareQuestConfig = ShareQuestConfig.GetManyByXml(rootNode.FindChild("shareQuestConfigs").FindChildren("shareQuestConfig"));
        using (new PrintProfileScope("pveLootConfigs/pveLootData"))
            gc.pveLootConfig = PveLootConfig.GetManyByXml(rootNode.FindChild("pveLootConfigs").FindChildren("pveLootConfig"));
        using (new PrintProfileScope("ChargeConfig/data"))
            gc.chargeIdConfig = ChargeConfig.GetManyByXml(rootNode.FindChild("ChargeConfig").FindChildren("data"));
        // The result is not stored on gc; the sprite data is loaded into the SpriteConfigMgr
        // singleton.
        using (new PrintProfileScope("unitsprites/unitsprite"))
            SpriteConfigMgr.Instance.GetManyByXml(rootNode.FindChild("unitsprites").FindChildren("unitsprite"));
        using (new PrintProfileScope("bufferhelpconfigs"))
            gc.bufferConfig = BufferConfig.GetManyByXml(rootNode.FindChild("bufferhelpconfigs"));
        using (new PrintProfileScope("pveChapterFolderConfig"))
            gc.campaignFolderNames = CampaignFolderConfig.GetManyByXml(rootNode.FindChild("pveChapterFolderConfig").FindChildren("config"));
        using (new PrintProfileScope("marketTabConfig"))
            gc.marketTabs = MarketTabConfig.GetManyByXml(rootNode.FindChild("marketTabConfig").FindChildren("config"));
    }

    /// <summary>
    /// Sets each division's minRating and maxRating from a table keyed "league_division", for
    /// example "1_2". A division's minimum uses its own key and its maximum uses the key of the
    /// next division. The key scheme fits leagues with three divisions, indices 0 to 2. The
    /// dictionary indexer throws KeyNotFoundException if the table lacks any needed key, so the
    /// table must cover every division.
    /// </summary>
    [GenCodeIgnore]
    public static void PopulateLeagueRatings(GameConfig gc, Dictionary<string, object> leagueRatingData)
    {
        foreach (var league in gc.leagues)
        {
            var currentLeagueIndex = gc.leagues.IndexOf(league);
            // Starts at the current league and moves to the next league once this league's third
            // division has been passed.
            var ratingLeagueIndex = gc.leagues.IndexOf(league);
            var isLastLeague = false;
            // Only the final league has no next league to take a maximum from.
            if (gc.leagues.IndexOf(league) == gc.leagues.Count - 1)
                isLastLeague = true;
            foreach (var division in league.divisions)
            {
                var currentDivisionIndex = league.divisions.IndexOf(division);
                // For example, division 1 gives rating index 2, so with league 0 its maximum key
                // is "0_2".
                var ratingDivisionIndex = league.divisions.IndexOf(division)+1;
                // In league 0, division 2 gives rating index 3, which wraps to "1_0", so its
                // maximum is the first division of league 1.
                if (ratingDivisionIndex > 2 && !isLastLeague)
                {
                    ratingDivisionIndex = 0;
                    ratingLeagueIndex++;
                }
                else if (ratingDivisionIndex > 2 && isLastLeague)
                    ratingDivisionIndex = 2;
                var divisionKey = String.Concat(currentLeagueIndex.ToString(), "_", currentDivisionIndex.ToString());
                var ratingKey = String.Concat(ratingLeagueIndex.ToString(), "_", ratingDivisionIndex.ToString());
                // Convert.ToInt32 accepts the boxed table values whether they are stored as
                // numbers or as numeric strings.
                division.minRating = Convert.ToInt32(leagueRatingData[divisionKey]);
                division.maxRating = Convert.ToInt32(leagueRatingData[ratingKey]);
            }
        }
    }



}

/// <summary>
/// Image metadata keyed by id; Initialize stores the whole set in GameConfig.images.
/// </summary>
public class ImageConfig
{
    public string id;
    public TagEnum type;
    public string collection;
    public string collectionId;

    
    /// <summary>
    /// Looks the id up in the global images dictionary. A missing id logs the requested id as an
    /// error, and the bare throw rethrows the same exception with its stack intact.
    /// </summary>
    [GenCodeIgnore]
    public static ImageConfig Get(string imageId)
    {
        try
        {
            return Main.gameConfig.images[imageId];
        }
        catch (System.Exception e)
        {
            Debug.LogError(imageId);
            throw;
        }
    }

    /// <summary>
    /// Missing id, collection and collectionId attributes become empty strings. The type attribute
    /// is read with XmlTagEnumNoEdit, which takes no default here.
    /// </summary>
    [GenCodeIgnore]
    public static ImageConfig GetByXml(BXmlNode node) {
        return new ImageConfig() {
           id               = Util.XmlString (node, "id", String.Empty),
            type            = Util.XmlTagEnumNoEdit(node, "type"),
            collection      = Util.XmlString (node, "collection", String.Empty),
            collectionId    = Util.XmlString (node, "collectionId", String.Empty),
        };
    }

    /// <summary>
    /// Keys the entries by id, and a later node with the same id overwrites the earlier one.
    /// </summary>
    [GenCodeIgnore]
    public static Dictionary<string, ImageConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        var dictionary = new Dictionary<string, ImageConfig>();
        foreach (BXmlNode node in nodes)
        {
            var config = ImageConfig.GetByXml(node);
            dictionary[config.id] = config;
        }
        return dictionary;
    }
}

/// <summary>
/// Plain data holder with no behaviour of its own; pos starts as the zero vector.
/// </summary>
public class SpriteConfig
{
    public SpriteType Type;
    public string Path;
    public string Animation;
    public bool ShouldFlipHorizontal;
    public Vector3 pos = new Vector3();
}

/// <summary>
/// A research entry. The requirements are type and value string pairs, costDeltas drives GetCost,
/// and the second entry of nonPersistentDeltas supplies the number shown in the description.
/// </summary>
public class TechConfig {
	public string id;
    int displayNameID;
    string spriteName;
    int descriptionID;
    public int time;
	public bool validateMarbleBags;
    public List<KeyValuePair<string, string>> requirements;
    public List<DeltaConfig> costDeltas;
    public List<DeltaConfig> nonPersistentDeltas;
	public TagEnum troopType;
    string icon;
    public int flavorTextID;

    /// <summary>
    /// Fills the description placeholders from the second delta, npd[1]; with fewer than two deltas
    /// the text is returned unchanged. With a troop set, {0} gets the raw amount and {1} the
    /// troop's display name. Without one, {0} gets the amount passed through
    /// NumericFormatter.ToDelimitedString.
    /// </summary>
    public string FormatDescription(string desc, List<DeltaConfig> npd, TagEnum troop) {
        var formattedDesc = desc;
        if (npd.Count > 1) {
            if (troop != TagEnum.NULL) {
                formattedDesc = string.Format(desc, npd[1].GetAmount(), TroopConfig.GetDisplayName(troop));
            } else {
                formattedDesc = string.Format(desc, NumericFormatter.ToDelimitedString(npd[1].GetAmount()));
            }
        }
        return formattedDesc;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown id, and logs nothing, unlike ImageConfig.Get.
    /// </summary>
    [GenCodeIgnore]
    public static TechConfig Get(string name) {
        return Main.gameConfig.techs [name];
    }

    [GenCodeIgnore]
    public static TechConfig GetByXml(BXmlNode node) {
        var techCfg =  new TechConfig () {
            id                      = Util.XmlString (node, "id", String.Empty),
            spriteName              = Util.XmlString (node, "spriteName", String.Empty),
            displayNameID           = Util.XmlInt (node, "displayNameID", 0),
            descriptionID           = Util.XmlInt (node, "descriptionID", 0),
            time                    = Util.XmlInt(node, "time", 0),
            validateMarbleBags      = Util.XmlBool(node, "validateMarbleBags", false),
			troopType               = Util.XmlTagEnumNoEdit (node, "troopType"),
            requirements            = new List<KeyValuePair<string, string>>()
        };

		// Each requirement child contributes one type and value pair, kept in document order.
		foreach (var reqNode in node.FindChild("requirements").FindChildren("requirement")) {
			techCfg.requirements.Add(new KeyValuePair<string, string>(
				Util.XmlString (reqNode, "type", String.Empty),
				Util.XmlString (reqNode, "value", String.Empty)
			));
		}
        // Costs come from persistentCostDeltas; the effects come from nonPersistentPlayerDeltas.
        techCfg.costDeltas = DeltaConfig.GetManyByXml(node.FindChild("persistentCostDeltas").FindChildren("delta"));
        techCfg.nonPersistentDeltas = DeltaConfig.GetManyByXml(node.FindChild("nonPersistentPlayerDeltas").FindChildren("delta"));
		techCfg.flavorTextID = Util.XmlInt(node, "flavorTextID", 0);

        return techCfg;
    }

	/// <summary>
	/// Uses only the first cost delta. Its amount is scaled by (100 minus the TECH_COST_DISCOUNT
	/// stat) / 100, and the int cast drops the fraction: an amount of 333 with a 15 discount gives
	/// 283.05, returned as 283. An empty costDeltas list throws ArgumentOutOfRangeException.
	/// </summary>
	public KeyValuePair<TagEnum, int> GetCost()
    {
        return new KeyValuePair<TagEnum, int>(costDeltas[0].tag, (int) (costDeltas[0].GetAmount() * ((100 - Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_COST_DISCOUNT))/100f)));
    }

    string GetDescription()
    {
        return LocMgr.instance.Get(this.descriptionID);
    }

    [GenCodeIgnore]
    public string GetDisplayName() {
        return LocMgr.instance.Get(this.displayNameID);
    }

	public string GetFlavorText() {
		return LocMgr.instance.Get(flavorTextID);
	}

    public string GetFormattedDescriptionText()
    {
        return FormatDescription(GetDescription(), nonPersistentDeltas, troopType);
    }

    /// <summary>
    /// Returns the same frame sprite name for every tech, whatever its data.
    /// </summary>
    public string GetIcon()
    {
        return "techFrameDisc";
    }

    [GenCodeIgnore]
    public static Dictionary<string, TechConfig> GetManyByXml(BXmlNodeIterator nodes) {
        var dictionary = new Dictionary<string, TechConfig>();
        foreach (BXmlNode node in nodes) {
            TechConfig  config = TechConfig.GetByXml (node);
            dictionary [config.id] = config;
        }
        return dictionary;
    }

    /// <summary>
    /// Returns spriteName, not the id or a display name.
    /// </summary>
    public string GetName()
    {
        return spriteName;
    }

	[GenCodeIgnore]
	public double GetTime()
	{
		if (this.IsBoostInSimulation()) {
			return this.time * ((100 - Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TIME_DISCOUNT) - this.GetBlessAmount()) / 100f);
		} else	{
			return this.time * ((100 - Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TIME_DISCOUNT)) / 100f);
		}
	}

    /// <summary>
    /// Reads the event_boost_wisdom effect amount from the boost_library entity's boost helper
    /// config. The dictionary indexer throws if the entities dictionary has no boost_library entry.
    /// </summary>
    public int GetBlessAmount()
    {
        return Main.gameConfig.entities[TagEnum.boost_library].boostHelperConfig.GetEffect(TagEnum.event_boost_wisdom).amount;
    }

    /// <summary>
    /// Returns true as soon as any entity tagged player_boost reports a positive wisdom boost. It
    /// returns false when no such entity exists or none has the boost.
    /// </summary>
    private bool IsBoostInSimulation()
    {
        foreach (var entity in Main.GetInstance().tagQuery.Get(TagEnum.player_boost))
        {
            if (entity.GetBoostAmount(TagEnum.event_boost_wisdom) > 0)
                return true;
        }
        return false;
    }

}
