/*
 * Wraps a collectible config as a bag material item, so trade goods can sit in the inventory. One
 * constructor takes a config and a count. The other loads from a dictionary and finds the config
 * by parsing its "tag" string. Name, description, icon, quality and sort priority all come from
 * that config.
 */
using System.Collections.Generic;
using XLua;

[Hotfix]
public class TradeGoods : ItemBase 
{
    private CollectibleConfig m_config;

    public TradeGoods(CollectibleConfig _config, int _num)
    {
        defineID = -1;
        type = TagEnum.bagMaterial;
        tag = _config.tag;
        num = _num;
        m_config = _config;
    }

    public TradeGoods(Dictionary<string, object> data) : base(data)
    {
        // Enum.Parse is case-sensitive and throws if the string does not name a TagEnum member.
        TagEnum tag = (TagEnum)System.Enum.Parse(typeof(TagEnum), data["tag"] as string);
        m_config = CollectibleConfig.Get(tag);
    }

    public override string GetName()
    {
        return m_config.GetDisplayName();
    }

    public override string IconName()
    {
        return m_config.tag.ToString();
    }

    public override string IsEquip()
    {
        return "";
    }

    public override string Description()
    {
        return m_config.GetDescription();
    }

    public override string NumOrGrade()
    {
        return num.ToString();
    }

    public override int GetQuality()
    {
        return m_config.GetpriorityCategory();
    }
    
    /// <summary>
    /// compare priority fields
    /// </summary>
    /// <returns>integer comparison.</returns>
    public override int compareItem(ItemBase otherItem)
    {
        TradeGoods otherTradeGood = otherItem as TradeGoods;
 
        // The other item must be a TradeGoods. With priorities 2 and 5 this returns a negative
        // value, so this item sorts first.
        return m_config.GetPriority().CompareTo(otherTradeGood.m_config.GetPriority());
    }

    public override Dictionary<string, object> GetExtraMsg()
    {
        Dictionary<string, object> msg = new Dictionary<string, object>();

        return msg;
    }

    public override void ShowInforWin()
    {
        WinMgr.GetInstance().ShowTradeGoodInforWin(tag);
    }
}
