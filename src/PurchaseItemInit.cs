using WELTEREN.Common.Singleton;
using BgAnalysis;

public class PurchaseItemInit
{
    public string chargeId;
	
}
