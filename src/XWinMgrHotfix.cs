/*
 * Displays bag items in grid cells and a detail panel, and holds the item data behind them.
 * ItemBase builds an item from a dictionary of string values and can write the same keys back out.
 * CompareTo orders items by quality, then by the subclass's compareItem. InitCellsShow keeps one
 * item per cell: InitCells must store it before ShowCellsMassage or ShowDetailedMassage read it,
 * and InitClear resets the cell. The detail view also switches buttons on the CellsControl of the
 * bag window held by WinMgr. The [Hotfix] types are marked for XLua hotfix patching.
 */
using UnityEngine;
using System.Xml.XPath;
using System.Collections.Generic;
using System;
using XLua;

[Hotfix]
public  class  InitCellsShow: MonoBehaviour
{
    private const int m_length_old = 76;
    private const int m_length_new = 490;

    /// <summary>
    /// -1 means the cell shows no item; ShowCellsMassage copies item.defineID here and InitClear
    /// puts -1 back.
    /// </summary>
    public int defineID = -1;

    public int cellsNum;

    public UISprite icon;

    public UILabel count;

    public UISprite equipmentLevel;

    public UILabel equipmentLevelLabel;

    //物品是否已经装备
    public UISprite isEquip;
    public UISprite iconLight;

    public UILabel isEquipMent;

    public UISprite rightEquipBackground;

    public UISprite rightCornerMark;

    public UISprite leftEquipBackground;

    public UISprite leftCornerMark;

    public GameObject NotifSprite;

    //text
    public UISprite leftCell;

    public UISprite leftIcon;

    public UILabel goodsName;

    public UILabel numOrGrade;

    public UILabel introduce;

    public ItemBase item;

    //清除图标显示信息
    public void InitClear()
    {
        // Drops the item reference and hides the icon, badges and notify marker, so
        // ShowCellsMassage must not run again until InitCells gives a new item, because it reads
        // item without a null check.
        defineID = -1;
        icon.spriteName = null;
        icon.gameObject.SetActive(false);
        count.text = string.Empty;
        equipmentLevel.gameObject.SetActive(false);
        item = null;
        isEquip.gameObject.SetActive(false);
        rightEquipBackground.gameObject.SetActive(false);
        rightCornerMark.gameObject.SetActive(false);
        NotifSprite.SetActive(false);
    }

    /// <summary>
    /// Only stores the item; nothing is redrawn until a Show method runs. A null argument throws on
    /// .type, and a cast throws InvalidCastException if the object's class does not match its type
    /// tag, e.g. type bagEquip on an object that is not an Equipment.
    /// </summary>
    public void InitCells(ItemBase itemBase)
    {
        switch (itemBase.type)
        {
            case TagEnum.bagMaterial:
                item = (TradeGoods)itemBase;
                break;
            case TagEnum.bagEquip:
                item = (Equipment)itemBase;
                break;
            case TagEnum.bagGift:
                item = (Gift)itemBase;
                break;
            case TagEnum.bagCultural:
                item = (ItemBaseText)itemBase;
                item = itemBase;
                break;
            default:
                // Every tag not listed falls through to an ItemBaseText cast.
                item = (ItemBaseText)itemBase;
                break;
        }
    }

    /// <summary>
    /// 显示格子信息
    /// </summary>
    public void ShowCellsMassage()
    {
        icon.gameObject.SetActive(true);
        defineID = item.defineID;
        icon.SetUISpriteNameUsingXmlId((item.IconName()));
        // The cell's own UISprite on this GameObject is the size reference for the icon.
        icon.SetBasedWidthHeightSize(this.gameObject.GetComponent<UISprite>());
        icon.enabled = true;
        // The level badge shows only when EquipmentLevelLabel is non-empty; only bagEquip items
        // change its colour, so other items keep the colour it last had.
        if (item.EquipmentLevelLabel() != string.Empty) { equipmentLevel.gameObject.SetActive(true);if (item.type == TagEnum.bagEquip) { equipmentLevel.color = ((Equipment)item).GetRGB(); }  equipmentLevelLabel.text = item.EquipmentLevelLabel(); }
        else { equipmentLevel.gameObject.SetActive(false); equipmentLevelLabel.text = string.Empty; }
        count.text = item.num.ToString();
        // The same IsEquip text both switches the marker (shown when non-empty) and becomes its
        // label.
        isEquip.gameObject.SetActive(!(item.IsEquip() == string.Empty));
        isEquipMent.text = item.IsEquip();
        // Equipment hides the count label; every other type shows item.num.
        if (item.type == TagEnum.bagEquip) { count.gameObject.SetActive(false); }
        else { count.gameObject.SetActive(true); }

        // EquipmentBackgroundIsNull returns true only for a bagEquip item with a non-empty
        // background name, so true here means show it; any other item type always hides it.
        if (item.EquipmentBackgroundIsNull()) { rightEquipBackground.gameObject.SetActive(true); rightEquipBackground.SetUISpriteNameUsingXmlId((item.EquipmentBackground())); }
        else { rightEquipBackground.gameObject.SetActive(false); }

        if (item.EquipmentCornerMarkIsNull()) { rightCornerMark.gameObject.SetActive(true); rightCornerMark.SetUISpriteNameUsingXmlId((item.EquipmentCornerMark())); }
        else { rightCornerMark.gameObject.SetActive(false); }
        // A notifyState of 0 hides the marker; any other value shows it.
        NotifSprite.SetActive(!(item.notifyState == 0));
    }

    //显示详细信息
    public void ShowDetailedMassage()
    {
        NotifSprite.SetActive(!(item.notifyState == 0));
        // The use button is enabled only for gifts, and the wear and remove buttons only for
        // equipment.
        if (item.type == TagEnum.bagGift) { WinMgr.GetInstance().bagWin.GetComponent<CellsControl>().goodsUseButton.SetActive(true); }
        else { WinMgr.GetInstance().bagWin.GetComponent<CellsControl>().goodsUseButton.SetActive(false); }
        if (item.type == TagEnum.bagEquip) { WinMgr.GetInstance().bagWin.GetComponent<CellsControl>().equipmentWears.SetActive(true); WinMgr.GetInstance().bagWin.GetComponent<CellsControl>().equipmentRemove.SetActive(true); }
        else { WinMgr.GetInstance().bagWin.GetComponent<CellsControl>().equipmentWears.SetActive(false); WinMgr.GetInstance().bagWin.GetComponent<CellsControl>().equipmentRemove.SetActive(false); }

        goodsName.text = item.GetName();
        numOrGrade.text = item.SpellNumOrGrade();

        leftIcon.SetUISpriteNameUsingXmlId((item.IconName()));
        leftIcon.SetBasedWidthHeightSize(leftCell);
        leftIcon.enabled = true;
        // The base DescriptionToInfoBar returns null, so items that do not override it get the
        // plain Description string; an override returning a list goes to the info bar instead.
        if (item.DescriptionToInfoBar() == null) { WinMgr.GetInstance().bagWin.GetComponent<CellsControl>().showDescriptionStr((item.Description())); }
        else { WinMgr.GetInstance().bagWin.GetComponent<CellsControl>().showDescriptionInfobar((item.DescriptionToInfoBar())); }

        if (item.EquipmentBackgroundIsNull()) { leftEquipBackground.gameObject.SetActive(true); leftEquipBackground.SetUISpriteNameUsingXmlId((item.EquipmentBackground())); }
        else { leftEquipBackground.gameObject.SetActive(false); }

        if (item.EquipmentCornerMarkIsNull()) { leftCornerMark.gameObject.SetActive(true); leftCornerMark.SetUISpriteNameUsingXmlId((item.EquipmentCornerMark())); }
        else { leftCornerMark.gameObject.SetActive(false); }
    }
}
[Hotfix]
public class InfoBarSortNum : MonoBehaviour
{
    public int sortNum;
}
/// <summary>
/// Scalar fields are read from and written to strings so that writeData output has the format the
/// constructor parses.
/// </summary>
public abstract class ItemBase : IBagItem, IComparable<ItemBase>
{
    public int defineID;

    public TagEnum type;

    public TagEnum tag;

    public int num;

    /// <summary>
    /// Filled by the constructor, but writeData and GetReplayData write GetExtraMsg() rather than
    /// this field.
    /// </summary>
    public Dictionary<string, object> extraMsg;

    //额外信息属性
    public abstract Dictionary<string, object> GetExtraMsg();

    //道具名字
    public abstract string GetName();

    //图片名字
    public abstract string IconName();

    //是否装备
    public abstract string IsEquip();

    //物品描述
    public abstract string Description();

    //数量或等级
    public abstract string NumOrGrade();

    //显示道具信息窗口
    public abstract void ShowInforWin();

    //显示道具品质等级
    public abstract int GetQuality();

    //显示道具排序
    public abstract int compareItem(ItemBase otherItem);

    // 没有读到数据时发送提示用 用来判断是否是新物品
    public int notifyState = 1;

    public ItemBase()
    {

    }
    /// <summary>
    /// 构造函数把返回的数据存放在对象中
    /// </summary>
    /// <param name="data">dictionary后的数据</param>
    public ItemBase(Dictionary<string, object> data)
    {
        // A missing key throws KeyNotFoundException, and a value that is not a string reaches
        // int.Parse as null and throws.
        defineID = int.Parse(data["defineID"] as string);
        // Enum.Parse here matches names case-sensitively and throws ArgumentException on an
        // unknown name.
        type = (TagEnum)(Enum.Parse(typeof(TagEnum), data["type"].ToString()));
        tag = (TagEnum)(Enum.Parse(typeof(TagEnum), data["tag"].ToString()));
        num = int.Parse(data["num"] as string);
        // Data without this key gets 0, so such items show no notify marker; writeData always
        // writes the key, so it survives a round trip.
        if (data.ContainsKey("notifyState")) { notifyState = int.Parse(data["notifyState"] as string); }
        else { notifyState = 0; }
        // A value that is not a Dictionary<string, object> becomes null through the as cast.
        if (data.ContainsKey("extraMsg")) { extraMsg = data["extraMsg"] as Dictionary<string, object>; }
        else { extraMsg = new Dictionary<string, object>(); }
    }

    /// <summary>
    /// Uses the same keys and string forms the constructor parses, e.g. num 5 becomes "5" and type
    /// becomes its enum name.
    /// </summary>
    public Dictionary<string, object> writeData()
    {
        Dictionary<string, object> itemData = new Dictionary<string, object>()
        {
            {"defineID",defineID.ToString()},
            {"type",type.ToString()},
            {"tag",tag.ToString()},
            {"num",num.ToString()},
            {"notifyState",notifyState.ToString()},
            {"extraMsg",GetExtraMsg()}
        };
        return itemData;
    }

    public object GetReplayData()
    {
        // Builds the same content as writeData, returned as object.
        object replayObj = new Dictionary<string, object>()
        {
            { "defineID",defineID.ToString () },
            { "type",type.ToString () },
            { "tag",tag.ToString () },
            { "num",num.ToString () },
            { "notifyState",notifyState.ToString () },
            { "extraMsg",GetExtraMsg () }
        };

        return replayObj;
    }

    public virtual List<InfoBarData> DescriptionToInfoBar()
    {
        return null;
    }

    public virtual string EquipmentBackground()
    {
        return string.Empty;
    }

    public virtual string EquipmentCornerMark()
    {
        return string.Empty;
    }

    public virtual string EquipmentLevelLabel()
    {
        return string.Empty;
    }

    public string SpellNumOrGrade()
    {
        switch (type)
        {
            case TagEnum.bagEquip:
                // For equipment this joins the localized text for key "bag_text_level", a
                // full-width colon and NumOrGrade(), e.g. "<text>：Lv 9" for ItemBaseText; other
                // types use "bag_text_num".
                return Main.GetInstance().miscMessagesMgr.GetWithLoc((TagEnum.bag_text.ToString() + "_level")) + "：" + NumOrGrade().ToString();
            default:
                return Main.GetInstance().miscMessagesMgr.GetWithLoc((TagEnum.bag_text.ToString() + "_num")) + "：" + NumOrGrade().ToString();
        }
    }

    /// <summary>
    /// True means a background should be drawn: the item is bagEquip and EquipmentBackground() is
    /// non-empty.
    /// </summary>
    public bool EquipmentBackgroundIsNull()
    {
        if (type == TagEnum.bagEquip) { if (EquipmentBackground() != string.Empty) { return true; } else { return false; } }
        return false;
    }

    /// <summary>
    /// Same rule as above, applied to the corner mark.
    /// </summary>
    public bool EquipmentCornerMarkIsNull()
    {
        if (type == TagEnum.bagEquip) { if (EquipmentCornerMark() != string.Empty) { return true; } else { return false; } }
        return false;
    }

    public virtual int MaxLevel()
    {
        return 0;
    }

    public int CompareTo(ItemBase other)
    {
        // When qualities differ the result is their difference, e.g. 3 against 5 gives -2, so an
        // ascending sort puts lower quality first; equal quality is left to compareItem. A null
        // other throws.
        if (GetQuality() == other.GetQuality()) { return compareItem(other); }
        else return GetQuality() - other.GetQuality();
    }
}
[Hotfix]
public class ItemBaseText : ItemBase
{
    public int level;
    //构造函数
    public ItemBaseText(Dictionary<string, object> data)
        : base(data)
    {

    }

    public override Dictionary<string, object> GetExtraMsg()
    {
        // Always returns null, so writeData stores null under "extraMsg", and the constructor then
        // sets extraMsg to null from that data.
        Dictionary<string, object> extraMsg = new Dictionary<string, object>();
        extraMsg = null;
        return extraMsg;
    }

    public override string GetName()
    {
        // Returns fixed values regardless of defineID, as do IconName, Description and NumOrGrade
        // below.
        return "青龙偃月刀";
    }

    public override string IconName()
    {
        return "purchased_gold_smalltest";
    }

    public override string IsEquip()
    {
        return string.Empty;
    }

    public override string Description()
    {
        return "123";
    }

    //数量或等级
    public override string NumOrGrade()
    {
        return "Lv 9";
    }

    public override int GetQuality()
    {
        // With quality always 10 and compareItem always 0, any two ItemBaseText items compare
        // equal.
        return 10;
    }

    public override void ShowInforWin()
    {
        
    }

    public override int compareItem(ItemBase otherItem)
    {
        return 0;
    }
}
