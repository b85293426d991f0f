/// <summary>
/// Purchases the game settles on the player's own saved state.
/// </summary>
public class RemoteServices
{
    /// <summary>
    /// The xor pair that WinMgr.ShowResourceBuyPopup fuzzes the bought amount with.
    /// </summary>
    static FuzzingCoefficients s_amountCoefficients = new FuzzingCoefficients
    {
        xor1 = 2762319527u,
        xor2 = 3284394722u
    };

    /// <summary>
    /// Takes gemCost gems and gives the amount of the resource, count times; save stores the
    /// player model afterwards. Without the gems it shows the not-enough-crowns window instead.
    /// </summary>
    public void BuyResourcesWithGems(int gemCost, FuzzedInt amount, TagEnum type, int count, bool save)
    {
        PlayerModel pm = Main.GetInstance().pm;
        if (pm.GetTotalStat(TagEnum.GEMS) < gemCost * count)
        {
            WinMgr.GetInstance().NotEnoughCrowns();
            return;
        }
        pm.SimSubtract(TagEnum.GEMS, gemCost * count);
        pm.SimAdd(type, amount.Get(ref s_amountCoefficients) * count);
        if (save)
        {
            Main.GetInstance().SavePlayerModel();
        }
    }
}
