/*
 * Codes for logging player resource changes: item kinds, reasons for a change, which attribute or
 * resource is meant, and a struct that carries one change record. The reason enums put NONE at 100
 * and then restart counting at an explicit low value, so their other members stay below 100.
 */
namespace BgAnalysis
{
    public enum AnalysisItemType
    {
        ITEM_GIFT = 1,
        ITEM_MATERIAL = 2,
        ITEM_EQUIPMENT = 3,
    }

    public enum ChangeReason
    {
        NONE = 100,
        /// <summary>
        /// The explicit 0 restarts numbering after NONE = 100; without it MAP_OUTPUT would be 101.
        /// Each later member adds one, so MAIL is 2 and ACADEMY_CITY is 76, still clear of NONE.
        /// </summary>
        MAP_OUTPUT = 0,
        MAP_CONSUME,
        MAIL,
        ACTIVITY,
        MISSION,
        ACHIEVEMENT,
        WONDER_OUTPUT,
        PVE,
        SPORT,
        EX_GOOD,
        EX_FOOD,
        EX_OIL,
        BUY_WONDER,
        UP_WONDER,
        RE_WONDER,
        BUY_PEACE,
        BUY_TIME,
        BUY_CITIZEN,
        BUY_EXP,
        EX_COLLECTIBLE,
        BUY_CHIP,
        CHANGE_NAME,
        REVOLUTION,
        Mall,
        RETRAIN,
        CARAVAN,
        LEAGUE_REWARD,
        PVP_PLUNDER,
        PVP_PLUNDERED,
        ROAD_BONUS,
        CHARGE,
        CROWN_BUY,
        VAULT_GETOUT,
        BUY_BUILD,
        UPGRADE_BUILD,
        CLEAR_FOREST,
        PVP_MATCH,
        CREATE_ALLIANCE,
        OPEN_FORGE,
        FORGE_EQUIPMENT,
        UPGRADE_EQUIPMENT,
        VAULT_PUTIN,
        LIBRARY_TECHNOLOGY,
        FARM,
        FRUIT_TREE,
        TRAIN_SOLDIER,
        TRAIN_NINJA,
        HERO_SKILL,
        ALLIANCE_GATE,
        OIL_WELL,
        FACTORY_TRAIN,
        AIRPORT_TRAIN,
        TROOP_RESEARCH,
        FORTRESS_SUPPLEMENT,
        WAR_GIVE,
        HERO_CD,
        TRAP_CD,
        SOILDER_CD,
        GIFT_FACTORY,
        BUY_METERIAL,
        DESTORY_EQUIPMENT,
        CANCEL,
        GUIDE,
        COMMANDPOST,
        DEFEND_BONUS,
        BUILD_BONUS,
        OPEN_GIFT,
        WAR_BONUS,
        BUILD_EQUIP,
        UNLOCK_HERO,
        UP_HERO,
        PRO_HERO,
        PVE_VICTORY,
        IMMSITU_BUILD,
        IMMSITU_UPGRADE,
        LIBRARY_CITY,
        ACADEMY_CITY,
    }

    public enum CostReason
    {
        NONE = 100,
        /// <summary>
        /// Runs 0 to 8, from SY_BUYGOLD to SY_COLLDOWN, so these values overlap ChangeReason's
        /// range.
        /// </summary>
        SY_BUYGOLD = 0,
        SY_BUYFOOD,
        SY_BUYOIL,
        SY_BUYTIME,
        SY_REVOLUTION,
        SY_BUYTRUCE,
        SY_SWITCHWONDER,
        SY_RETRAIN,
        SY_COLLDOWN,
    }

    public enum GETRESON
    {
        NONE = 100,
        /// <summary>
        /// Starts at 9, one past CostReason's last value, so SY_BLACKMARKET is 18 and no value here
        /// repeats one from CostReason.
        /// </summary>
        SY_MALLBUY = 9,
        SY_EMAIL,
        SY_MISSION,
        SY_ACHIEVE,
        SY_PVE,
        SY_RELIC,
        SY_MAP_PERSISTANT,
        SY_DEFENCE_WIN,
        SY_EXCHANGECODE,
        SY_BLACKMARKET,
    }

    public enum PlayerAttributeAnalysis
    {
        DO_RESOURCES_DATA_CROWN = 1,
        DO_RESOURCES_DATA_GOLD = 2,
        DO_RESOURCES_DATA_FOOD = 3,
        DO_RESOURCES_DATA_OIL = 4,
        DO_RESOURCES_DATA_EXP = 5,
        DO_RESOURCES_DATA_LEVEL = 10,
        DO_RESOURCES_DATA_AGE = 11,
        DO_RESOURCES_DATA_NAME = 12,
        DO_RESOURCES_DATA_NATION = 13,
    }

    public enum PlayerResourcesAnalysis
    {
        DO_RESOURCES_DATA_CROWN = 1,
        DO_RESOURCES_DATA_GOLD = 2,
        DO_RESOURCES_DATA_FOOD = 3,
        DO_RESOURCES_DATA_OIL = 4,
        DO_RESOURCES_DATA_EXP = 5,
        /// <summary>
        /// Values 1 to 5 equal those in PlayerAttributeAnalysis, while NONE takes 6, a value
        /// PlayerAttributeAnalysis leaves unused.
        /// </summary>
        NONE = 6,
    }

    public struct ResourcesAnalysisData
    {
        public int playerId;
        public PlayerResourcesAnalysis operateType;
        public int amount;
        /// <summary>
        /// A plain int, so a value from any reason enum must be cast in, and the number alone
        /// doesn't say which enum it came from.
        /// </summary>
        public int reason;
    }
}
