/// <summary>
/// A bag of items as the equipment manager refers to it; the items themselves are kept by
/// KnapsackGoodsDataManager.
/// </summary>
public class Bag
{
}
