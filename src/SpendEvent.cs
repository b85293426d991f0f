/*
 * Sends om_econ_spend events for currency spent or refunded on buildings and for vault deposits.
 * Each public method looks up or computes its figures and then fills Call in three steps. SetType
 * adds action, category, classification and available citizens. SetAmounts adds the free and paid
 * split, currency, wallet and cap, and SetSource adds object, level and quantity. The method then
 * adds player info, sends and ends the event. The building's market category, empty when no market
 * config exists, is sent under classification.
 */
using System;
using System.Linq;


public class SpendEvent : AnalyticsEvent
{
    public void CancelBuilding(EntityController ec, TagEnum currency, int refund, int walletSize, int cap)
    {

        MarketItemConfig marketItem = MarketItemConfig.GetByName(ec.entityId);
        string category = (marketItem == null) ? string.Empty : marketItem.category;

        SetType("start", "building", category);
        // The refund is passed as a negative cost and the quantity as -1. With gems, SetAmounts
        // counts all of it as paid: a refund of 40 gives paid_amount -40 and free_amount 0, since
        // Min(-40, paid gems) is -40 whenever paid gems is 0 or more.
        SetAmounts(currency, -refund, walletSize, cap);
        SetSource(Tag.GetStringFromTag(ec.entityId), ec.GetLevel() + 1, -1);
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }

    public void Deposit(EntityController ec, TagEnum currency, int amount, int walletSize, int cap)
    {
        SetType("deposit", "vault", string.Empty);
        SetAmounts(currency, amount, walletSize, cap);
        // Deposits report the entity's current level, while the building methods add one.
        SetSource(Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 1);
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);  
    }

    public void FinishBuilding(EntityController ec)
    {
        MarketItemConfig marketItem = MarketItemConfig.GetByName(ec.entityId);
        string category = (marketItem == null) ? string.Empty : marketItem.category;

        // Finishing is priced in gems through the job's buy-through cost, with the current gem
        // total as the wallet and a cap of 0.
        int cost = ec.GetJobBuyThroughCost();
        int walletSize = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);

        SetType("finish", "building", category);
        SetAmounts(TagEnum.GEMS, cost, walletSize, 0);
        SetSource(Tag.GetStringFromTag(ec.entityId), ec.GetLevel() + 1, 1);
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this); 
    }

    public void InstantUpgrade(EntityController ec, int totalCost)
    {
        MarketItemConfig marketItem = MarketItemConfig.GetByName(ec.entityId);
        string category = (marketItem == null) ? string.Empty : marketItem.category;

        int walletSize = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);

        SetType("instant_upgrade", "building", category);
        SetAmounts(TagEnum.GEMS, totalCost, walletSize, 0);
        SetSource(Tag.GetStringFromTag(ec.entityId), ec.GetLevel() + 1, 1);
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this); 
    }

    private void SetAmounts(TagEnum currency, int cost, int walletSize, int cap)
    {
        // Non-gem currencies count the whole cost as free. For gems, paid gems are used first: a
        // cost of 50 with 30 paid gems gives paid 30 and free 20, so total_amount always equals
        // cost.
        int freeAmount = cost;
        int paidAmount = 0;
        if (currency == TagEnum.GEMS)
        {
            int paidGems = Main.GetInstance().pm.GetTotalStat(TagEnum.PAID_GEMS);
            paidAmount = System.Math.Min(cost, paidGems);
            freeAmount = cost - paidAmount;
        }

        Call["free_amount"] = freeAmount.ToString();
        Call["paid_amount"] = paidAmount.ToString();
        Call["total_amount"] = (freeAmount + paidAmount).ToString();
        Call["currency"] = Tag.GetStringFromTag(currency);
        Call["wallet_size"] = walletSize.ToString();
        Call["resource_cap"] = cap.ToString();
    }

    private void SetSource(string objectName, int objectLevel, int quantity)
    {
        Call["object"] = objectName;
        Call["object_level"] = objectLevel.ToString(); 
        Call["quantity"] = quantity.ToString();       
    }

    private void SetType(string action, string category, string classification)
    {
        Call["action"] = action;
        Call["category"] = category;
        Call["classification"]  = classification;
        Call["available_citizens"] = Main.GetInstance().citizenManager.GetNumCitizensAvailable().ToString();        
    }

    /// <summary>
    /// quantity and levelDelta default to 1, so by default the reported level is the current level
    /// plus one.
    /// </summary>
    public void StartBuilding(EntityController ec, TagEnum currency, int cost, int walletSize, int cap, int quantity=1, int levelDelta=1)
    {
        MarketItemConfig marketItem = MarketItemConfig.GetByName(ec.entityId);
        string category = (marketItem == null) ? string.Empty : marketItem.category;

        SetType("start", "building", category);
        SetAmounts(currency, cost, walletSize, cap);
        SetSource(Tag.GetStringFromTag(ec.entityId), ec.GetLevel() + levelDelta, quantity);
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this); 
    }

    protected override string CallType
    {
        get { return "om_econ_spend"; }
    }
}
