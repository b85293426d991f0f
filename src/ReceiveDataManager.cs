using System.Collections.Generic;

/// <summary>
/// Picks the bag items a bag tab shows (showInBag): those of the tab's type, or all of them by
/// type, each type sorted by quality and its own order.
/// </summary>
public class ReceiveDataManager
{
    private static readonly TagEnum[] ALL_TYPES = { TagEnum.bagMaterial, TagEnum.bagEquip, TagEnum.bagGift, TagEnum.bagCultural };

    private static ReceiveDataManager s_instance;

    public static ReceiveDataManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ReceiveDataManager();
            }
            return s_instance;
        }
    }

    public List<ItemBase> showInBag = new List<ItemBase>();

    public void InitShowInBag(BagTag tag)
    {
        showInBag.Clear();
        foreach (TagEnum type in ALL_TYPES)
        {
            if (tag == BagTag.all || tag == GetBagTag(type))
            {
                List<ItemBase> items = KnapsackAPI.Instance.GetBagGoods(type);
                items.Sort();
                showInBag.AddRange(items);
            }
        }
    }

    private static BagTag GetBagTag(TagEnum type)
    {
        switch (type)
        {
        case TagEnum.bagMaterial:
            return BagTag.materials;
        case TagEnum.bagEquip:
            return BagTag.equip;
        case TagEnum.bagGift:
            return BagTag.gift;
        default:
            return BagTag.culture;
        }
    }
}
