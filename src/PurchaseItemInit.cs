/*
 * Carries the charge id used to register a purchasable item.
 */
using BgAnalysis;

public class PurchaseItemInit
{
    public string chargeId;
	
}
