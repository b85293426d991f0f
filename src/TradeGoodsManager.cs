/*
 * Keeps lists of bag-material goods rebuilt from the knapsack bag and caps goods to a capacity
 * before adding them to the bag. Each query calls LoadTradeGoods first, which clears both lists
 * and refills one of them: the player list by default, or the defender list when asked. Saving
 * merges an incoming amount with any bag entry that has the same defineID and then clamps it.
 * Material goods are capped by the collectibles stat total, or by 4 when there is no town hall.
 * Other goods are capped by their configured capacity, unless that capacity is -1.
 */
using UnityEngine;
using System.Collections.Generic;
public class TradeGoodsManager{
    List<TradeGoods> m_TradeGoods;
    /// <summary>
    /// Defender-side goods, filled only by LoadTradeGoods(true).
    /// </summary>
    List<TradeGoods> d_TradeGoods;
    /// <summary>
    /// Scratch cap shared by SaveTradeGoodsObject and IsReachMaxCap; it is recomputed before each
    /// use.
    /// </summary>
    int totalMaxStat;
    public TradeGoodsManager()
    {
        m_TradeGoods = new List<TradeGoods>() ;
        d_TradeGoods = new List<TradeGoods>();
    }

    /// <summary>
    /// Created lazily on first get; the setter can replace it.
    /// </summary>
    static TradeGoodsManager instance =null;
    public static TradeGoodsManager Instance
    {
        get
        {
            if(instance==null)
            {
                instance = new TradeGoodsManager();
            }
            return instance;
        }
        set { instance = value; }
    }
    
    /// <summary>
    /// 是否是第一次添加
    /// </summary>
    /// <returns></returns>
    public  bool isFirstAdd(TagEnum realID)
    {
        LoadTradeGoods();
        // Returns false only when an entry with this tag exists and its num is above zero, so a
        // zero-count entry still counts as a first add.
        if (m_TradeGoods != null && m_TradeGoods.Count > 0 && m_TradeGoods.Find(x => x.tag == realID) != null && m_TradeGoods.Find(x => x.tag == realID).num > 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 返回总数
    /// </summary>
    /// <returns></returns>
    public int GetTotalCount(TagEnum realID)
    {
        LoadTradeGoods();

        if (m_TradeGoods != null && m_TradeGoods.Count > 0 )
        {
            TradeGoods good = m_TradeGoods.Find(x => x.tag == realID);
            if (good != null)
            {
                return good.num;
            }
        }
        return 0;
    }

    /// <summary>
    /// 保存
    /// </summary>
    public void SaveTradeGoodsObject(TradeGoods tg)
    {
        if (KnapsackGoodsDataManager.Instance.bagData.Exists(x => x.defineID == tg.defineID))
        {
            if (CollectibleConfig.GetMarterials(tg.tag) != null)
            {
                if (Main.GetInstance().tagQuery.Get(TagEnum.town_hall).Count > 0)
                    totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);
                else
                    totalMaxStat = 4;
                // tg.num becomes the merged total, not an increment. For example, with a cap of 10
                // and 7 already in the bag, adding 5 gives 12, which is clamped to 10, while
                // adding 2 gives 9.
                if (KnapsackGoodsDataManager.Instance.bagData.Find(x => x.defineID == tg.defineID).num + tg.num > totalMaxStat)
                    tg.num = totalMaxStat;
                else
                    tg.num += KnapsackGoodsDataManager.Instance.bagData.Find(x => x.defineID == tg.defineID).num;
            }
            else if (KnapsackGoodsDataManager.Instance.bagData.Find(x => x.defineID == tg.defineID).num + tg.num > CollectibleConfig.GetCapacity(tg.tag) && CollectibleConfig.GetCapacity(tg.tag) != -1)
            { // 宝石袋,战士袋
                tg.num = CollectibleConfig.GetCapacity(tg.tag);
            }
            else
            {
                tg.num += KnapsackGoodsDataManager.Instance.bagData.Find(x => x.defineID == tg.defineID).num;
            }
        }
        else
        {
            if (CollectibleConfig.GetMarterials(tg.tag) != null)
            {
                if (Main.GetInstance().tagQuery.Get(TagEnum.town_hall).Count > 0)
                    totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);
                else
                    totalMaxStat = 4;
                // 材料袋
                if (tg.num > totalMaxStat)
                    tg.num = totalMaxStat;
            }
            else if (tg.num > CollectibleConfig.GetCapacity(tg.tag) && CollectibleConfig.GetCapacity(tg.tag) != -1)
            { // 宝石袋,战士袋
                tg.num = CollectibleConfig.GetCapacity(tg.tag);
            }
        }
        // When an entry already existed, tg.num now holds the combined amount rather than the
        // newly added amount.
        KnapsackAPI.Instance.AddBagGoods(tg);
    }
    /// <summary>
    /// 根据ID返回goodsCount
    /// </summary>
    public int GetTradeGoodCountByTag(TagEnum realID)
    {
        LoadTradeGoods();
        if (m_TradeGoods != null && m_TradeGoods.Count > 0)
        {
            TradeGoods good = m_TradeGoods.Find(x => x.tag == realID);
            if (good != null)
            {
                return good.num;
            }
        }
        return 0;
    }

    public int GetDefenderTradeGoodCountByTag(TagEnum realID)
    {
        // Loading defender goods also clears m_TradeGoods, which stays empty until the next player
        // load.
        LoadTradeGoods(true);
        if (d_TradeGoods != null && d_TradeGoods.Count > 0)
        {
            TradeGoods good = d_TradeGoods.Find(x => x.tag == realID);
            if (good != null)
            {
                return good.num;
            }
        }
        return 0;
    }

    /// <summary>
    /// 根据tag获得实体
    /// </summary>
    /// <returns></returns>
    public TradeGoods GetTradeGoodByTag(TagEnum realID)
    {
        LoadTradeGoods();
        if (m_TradeGoods != null && m_TradeGoods.Count > 0)
        {
            return m_TradeGoods.Find(x => x.tag == realID);
        }
        return null;
    }
    /// <summary>
    /// 所有商品物品
    /// </summary>
    public  void LoadTradeGoods(bool isdefender = false)
    {
        // Both lists are cleared on every load, so only the side just loaded holds data.
        m_TradeGoods.Clear();
        d_TradeGoods.Clear();
        List<ItemBase> all = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagMaterial, isdefender);
        foreach (var item in all)
        {
            // The cast requires every bagMaterial item returned by the bag to be a TradeGoods.
            TradeGoods good = (TradeGoods)item;
            if(isdefender)
                d_TradeGoods.Add(good);
            else
                m_TradeGoods.Add(good);
        }
    }
    /// <summary>
    /// 更新
    /// </summary>
    public  void UpdateTradeGoodData(BagState state, ItemBase _bag)
    {
        // Skips updates for other bag types and for the bagNil state.
        if (_bag.type != TagEnum.bagMaterial || state == BagState.bagNil) return;
        LoadTradeGoods();
    }
    /// <summary>
    /// 初始化商品
    /// </summary>
    public  void InitTradeGoods(TagEnum _tag, int _num)
    {
        CollectibleConfig config = CollectibleConfig.Get(_tag);
        TradeGoods tg = new TradeGoods(config, _num);
        // If the tag already has stock, the new object takes the existing defineID so
        // SaveTradeGoodsObject merges into that entry.
        if (!Instance.isFirstAdd(_tag))
            tg.defineID = Instance.GetTradeGoodByTag(_tag).defineID;
        Instance.SaveTradeGoodsObject(tg);
    }

    public bool IsReachMaxCap(TagEnum _tag, int _num)
    {
        // 材料袋
        if (CollectibleConfig.GetMarterials(_tag) != null)
        {
            if (Main.GetInstance().tagQuery.Get(TagEnum.town_hall).Count > 0)
                totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);
            else
                totalMaxStat = 4;
            // The comparison is strict, so an amount equal to the cap is not over it.
            return _num > totalMaxStat;
        }
        // Goods with a capacity of -1 are never reported as full.
        if (CollectibleConfig.GetCapacity(_tag) != -1)
            return _num > CollectibleConfig.GetCapacity(_tag);
        return false;
    }

}
