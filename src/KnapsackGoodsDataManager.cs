using System;
using System.Collections;
using System.Collections.Generic;
using EquipmentSystem;

/// <summary>
/// Holds the bag: the player's items (bagData) and, in a battle or replay, the other player's
/// (otherBagData). The Knapsack blob is the item records keyed by list index ("0", "1" ...).
/// </summary>
public class KnapsackGoodsDataManager
{
    private static KnapsackGoodsDataManager s_instance;

    public static KnapsackGoodsDataManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                CreateKnapsackGoodsDataManagerObj();
            }
            return s_instance;
        }
    }

    public List<ItemBase> bagData = new List<ItemBase>();

    public List<ItemBase> otherBagData = new List<ItemBase>();

    public Action<BagState, ItemBase> UpdateBagDataEvents;

    /// <summary>
    /// Creates the manager and subscribes the equipment and trade goods managers to its changes.
    /// </summary>
    public static void CreateKnapsackGoodsDataManagerObj()
    {
        s_instance = new KnapsackGoodsDataManager();
        EquipmentManger equipmentManger = EquipmentManger.GetInstance;
        if (equipmentManger != null)
        {
            s_instance.UpdateBagDataEvents += equipmentManger.UpdateEquipments;
        }
        s_instance.UpdateBagDataEvents += TradeGoodsManager.Instance.UpdateTradeGoodData;
    }

    /// <summary>
    /// A new player starts with an empty bag.
    /// </summary>
    public void Init()
    {
        bagData.Clear();
        otherBagData.Clear();
    }

    /// <summary>
    /// Replaces the player's bag, or the other player's, with the items of a Knapsack blob; null
    /// or an unreadable blob gives an empty bag.
    /// </summary>
    public void ReadObject(object obj, bool isDefender)
    {
        List<ItemBase> bag = isDefender ? otherBagData : bagData;
        bag.Clear();
        IDictionary<string, object> records = obj as IDictionary<string, object>;
        if (records != null)
        {
            List<string> keys = new List<string>(records.Keys);
            keys.Sort(delegate (string a, string b)
            {
                int x, y;
                if (int.TryParse(a, out x) && int.TryParse(b, out y))
                {
                    return x.CompareTo(y);
                }
                return string.CompareOrdinal(a, b);
            });
            foreach (string key in keys)
            {
                AddRecord(bag, records[key]);
            }
        }
        else if (obj is IEnumerable && !(obj is string))
        {
            foreach (object record in (IEnumerable)obj)
            {
                AddRecord(bag, record);
            }
        }
    }

    private void AddRecord(List<ItemBase> bag, object record)
    {
        Dictionary<string, object> data = record as Dictionary<string, object>;
        if (data != null)
        {
            bag.Add(CreateItem(data));
        }
    }

    /// <summary>
    /// Builds the item of the record's type: materials are TradeGoods, equipment Equipment, gifts
    /// Gift, anything else ItemBaseText.
    /// </summary>
    private ItemBase CreateItem(Dictionary<string, object> data)
    {
        TagEnum type = (TagEnum)Enum.Parse(typeof(TagEnum), data["type"].ToString());
        switch (type)
        {
        case TagEnum.bagMaterial:
            return new TradeGoods(data);
        case TagEnum.bagEquip:
            return new Equipment(data);
        case TagEnum.bagGift:
            return new Gift(data);
        default:
            return new ItemBaseText(data);
        }
    }

    public object GetSaveObject(bool isDefender = false)
    {
        List<ItemBase> bag = isDefender ? otherBagData : bagData;
        Dictionary<string, object> records = new Dictionary<string, object>();
        for (int i = 0; i < bag.Count; i++)
        {
            records.Add(i.ToString(), bag[i].writeData());
        }
        return records;
    }
}
