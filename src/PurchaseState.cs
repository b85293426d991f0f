/// <summary>
/// Purchase states; None is declared last, so default(PurchaseState) is Purchasing, not None.
/// </summary>
public enum PurchaseState
{
	Purchasing,
	Purchased,
	PurchaseFail,
	None
}
