/// <summary>
/// An analytics backend: the events the game reports and the queue that sends them.
/// </summary>
public interface IAnalyticsPlatform
{
    string UserCode { get; }

    string GetAPIKey();

    void AllianceEvent(int alliance_id, bool clean_language, string description, string invite_rules, string language, string min_trophies, string name, int rank, int member_count);

    void BattleFunnelPveEvent(string step, string name = "");

    /// <summary>
    /// Callers that leave out isWorldWar report false; BattleStatsEvent and PVPBattleEvent take the
    /// same flag with the same default.
    /// </summary>
    void BattleFunnelPvpEvent(string step, int defenderId, bool isWorldWar = false);

    /// <summary>
    /// elapsed_time is passed as a string, not a number, and sequence is -1 when a caller gives
    /// none.
    /// </summary>
    void BattleLoadEvent(string step, string elapsed_time, string defender_uid, int sequence = -1);

    void BattleStatsEvent(double ts, bool worldWar = false);

    void DefenderBattleStatsEvent(double ts);

    /// <summary>
    /// max is -1 when a caller gives none.
    /// </summary>
    void DispatchAnalyticsEvents(int max = -1);

    /// <summary>
    /// Fourteen parameters in a fixed order, several of them adjacent ints, so swapping two amounts
    /// at a call site still compiles.
    /// </summary>
    void EarnEvent(string action, string category, string classification, TagEnum currency, int free_amount, int base_amount, int tech_amount, int boost_amount, string objectName, int objectLevel, int paid_amount, int quantity, int wallet_size, int cap);

    void FTUEEvent(string ftue_step);

    void Flush();

    void GiftEvent(TagEnum currency, int free_amount, int wallet_size);

    void LoadAnalyticsEventsFromDisk();

    void MemoryEvent(string device, int total_pages, int free_pages);

    void PVEBattleEvent(double ts);

    void PVPBattleEvent(double ts, bool worldWar = false);

    void RevenueEvent(int crown_wallet_size, string currency_code, string name, int sale_id, TagEnum sku, double total, int crowns_purchased, string transaction_id);

    /// <summary>
    /// duration defaults to 0 and alternatePlayer to null, so a caller may pass only state and
    /// action.
    /// </summary>
    void ShieldEvent(string state, string action, double duration = 0, PlayerModel alternatePlayer = null);

    void SpecialDealGiftEvent(int index);

    /// <summary>
    /// cap is optional here and defaults to 0, while EarnEvent requires it.
    /// </summary>
    void SpendEvent(string action, string category, string classification, TagEnum currency, int cost, string objectName, int objectLevel, int quantity, int wallet_size, int cap = 0, PlayerModel alternatePlayer = null);

    void UidAssignedEvent();

    void UserEvent(TagEnum eventType);
}
