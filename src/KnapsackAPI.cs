using System.Collections.Generic;

/// <summary>
/// Looks up, adds and spends bag items. Items are told apart by defineID; a new item gets the
/// next free one. isDefender selects the other player's bag, whose changes are not announced.
/// </summary>
public class KnapsackAPI
{
    /// <summary>
    /// Most gifts of one kind that one bag cell holds.
    /// </summary>
    private const int GIFT_STACK_SIZE = 9;

    private static KnapsackAPI s_instance;

    public static KnapsackAPI Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new KnapsackAPI();
            }
            return s_instance;
        }
    }

    private static List<ItemBase> GetBag(bool isDefender)
    {
        return isDefender ? KnapsackGoodsDataManager.Instance.otherBagData : KnapsackGoodsDataManager.Instance.bagData;
    }

    private static int NextDefineID(List<ItemBase> bag)
    {
        int id = 0;
        foreach (ItemBase item in bag)
        {
            if (item.defineID >= id)
            {
                id = item.defineID + 1;
            }
        }
        return id;
    }

    private static void Notify(bool isDefender, BagState state, ItemBase item)
    {
        if (isDefender)
        {
            return;
        }
        if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
        {
            KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(state, item);
        }
        if (CellsControl.RefreshBagData != null)
        {
            CellsControl.RefreshBagData(item, state);
        }
    }

    public List<ItemBase> GetBagGoods(TagEnum type, bool isDefender = false)
    {
        return GetBag(isDefender).FindAll(x => x.type == type);
    }

    public ItemBase GetOneBagGoods(TagEnum tag, bool isDefender = false)
    {
        return GetBag(isDefender).Find(x => x.tag == tag);
    }

    /// <summary>
    /// Items of the type and tag that can be spent; equipment counts only when it is not worn and
    /// has at least the given level.
    /// </summary>
    private static List<ItemBase> FindUsable(TagEnum type, TagEnum tag, int level)
    {
        return GetBag(false).FindAll(x => x.type == type && x.tag == tag
            && (type != TagEnum.bagEquip || (((Equipment)x).state != State.equipped && ((Equipment)x).level >= level)));
    }

    public bool IsExistBagGoods(TagEnum type, TagEnum tag, int num, int level = 0)
    {
        int count = 0;
        foreach (ItemBase item in FindUsable(type, tag, level))
        {
            count += item.num;
        }
        return count >= num;
    }

    /// <summary>
    /// Spends num items of the type and tag from the player's bag, or all there are when fewer.
    /// </summary>
    public void UseBagGoods(TagEnum type, TagEnum tag, int num, int level)
    {
        foreach (ItemBase item in FindUsable(type, tag, level))
        {
            if (num <= 0)
            {
                break;
            }
            int used = System.Math.Min(num, item.num);
            num -= used;
            Reduce(item, used);
        }
    }

    /// <summary>
    /// Spends num of the player's item with this defineID; false when there is no such item or it
    /// holds fewer.
    /// </summary>
    public bool UseBagGoods(int defineID, int num)
    {
        ItemBase item = GetBag(false).Find(x => x.defineID == defineID);
        if (item == null || item.num < num)
        {
            return false;
        }
        Reduce(item, num);
        return true;
    }

    private static void Reduce(ItemBase item, int num)
    {
        item.num -= num;
        if (item.num <= 0)
        {
            GetBag(false).Remove(item);
            Notify(false, BagState.Remove, item);
        }
        else
        {
            Notify(false, BagState.Change, item);
        }
    }

    /// <summary>
    /// Puts the item in the player's bag. An item whose defineID is already there replaces that
    /// entry (its num is the new total; 0 or less removes it); any other item is added with a new
    /// defineID.
    /// </summary>
    public void AddBagGoods(ItemBase item)
    {
        List<ItemBase> bag = GetBag(false);
        int index = item.defineID < 0 ? -1 : bag.FindIndex(x => x.defineID == item.defineID);
        if (index >= 0)
        {
            if (item.num <= 0)
            {
                bag.RemoveAt(index);
                Notify(false, BagState.Remove, item);
                return;
            }
            bag[index] = item;
            Notify(false, BagState.Change, item);
            return;
        }
        if (item.num <= 0)
        {
            return;
        }
        item.defineID = NextDefineID(bag);
        bag.Add(item);
        Notify(false, BagState.Add, item);
    }

    /// <summary>
    /// Adds amount of a material (a negative amount takes it away); false when the tag is no
    /// collectible or the bag holds less than is taken.
    /// </summary>
    public bool AddOrSubMaterialBagGoods(TagEnum tag, int amount, bool isDefender = false)
    {
        List<ItemBase> bag = GetBag(isDefender);
        ItemBase item = bag.Find(x => x.type == TagEnum.bagMaterial && x.tag == tag);
        if (item == null)
        {
            CollectibleConfig config = CollectibleConfig.Get(tag);
            if (amount <= 0 || config == null)
            {
                return amount == 0;
            }
            item = new TradeGoods(config, amount);
            item.defineID = NextDefineID(bag);
            bag.Add(item);
            Notify(isDefender, BagState.Add, item);
            return true;
        }
        if (item.num + amount < 0)
        {
            return false;
        }
        item.num += amount;
        if (item.num == 0)
        {
            bag.Remove(item);
            Notify(isDefender, BagState.Remove, item);
        }
        else
        {
            Notify(isDefender, BagState.Change, item);
        }
        return true;
    }

    /// <summary>
    /// Adds amount gifts of the entity to the player's bag: first filling the cells of that gift
    /// that have room, then new cells of up to GIFT_STACK_SIZE.
    /// </summary>
    public void AddGiftBagGoods(TagEnum tag, int amount)
    {
        List<ItemBase> bag = GetBag(false);
        foreach (ItemBase item in bag.FindAll(x => x.type == TagEnum.bagGift && x.tag == tag && x.num < GIFT_STACK_SIZE))
        {
            if (amount <= 0)
            {
                return;
            }
            int added = System.Math.Min(amount, GIFT_STACK_SIZE - item.num);
            item.num += added;
            amount -= added;
            Notify(false, BagState.Change, item);
        }
        EntityConfig config = EntityConfig.Get(tag);
        while (amount > 0 && config != null)
        {
            Gift gift = new Gift(config, System.Math.Min(amount, GIFT_STACK_SIZE));
            amount -= gift.num;
            gift.defineID = NextDefineID(bag);
            bag.Add(gift);
            Notify(false, BagState.Add, gift);
        }
    }
}
