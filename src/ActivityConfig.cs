/*
 * Holds one activity parsed from an XML node, together with its nested Content entries.
 * PassCondition picks the activities to show by checking state, age window, troop capacity, entity
 * and tech rules, purchase status and, for timed activities, the start and end window. It then
 * drops any activity whose relevanceID names another activity that also passed. RefreshTime sets
 * the start and end flags that State() reads, so State() for a timed activity reflects the last
 * PassCondition run.
 */
using System.Collections.Generic;
using System;

public class ActivityConfig
{
    public string activityId;
    public TagEnum packageKey;
    public string hudIcon;
    public string bgImage;
    public string tabImage;
    public string perImage;
    private int nameID;
    public int priority;
    private bool expression;
    public ACTIVTY_TYPE type;
    private int buffLabID;
    private int mainTitleID;
    private int halftitleID;
    public int state;
    private string startTime;
    private string endTime;
    private double durTime;
    private double leaveTime;
    public bool isStart;
    public bool isEnd;
    /// <summary>
    /// Set only by RefreshTime; the cell's countdown reads it.
    /// </summary>
    public DateTime endDateTime;
    public List<Content> content;
    public bool isTimeAct;
    public COST_TYPE costType;
    public SEALE_TYPE tagtype;
    public int ageReq;
    private int priceDesID;
    private int discountID;
    public string discountIcon;
    public int endAge;
    public int relevanceID;
    public bool flag;
    private TagEnum hasEntityReq;
    private string[] notHasTech;
    private int troopCapReq;
    private TagEnum entityKeyReq;
    private int entityLessThanReq;

    public ActivityConfig(BXmlNode node)
    {
        activityId = Util.XmlString(node,"id",string.Empty);
        relevanceID = Util.XmlInt(node, "relevanceID", 0);
        tagtype = (SEALE_TYPE)Util.XmlInt(node, "tagtype", 0);
        packageKey = Util.XmlTagEnum(node, "packageKey", TagEnum.NULL);
        hudIcon = Util.XmlString(node, "hudIcon", string.Empty);
        priority = Util.XmlInt(node, "priority", 0);
        type = (ACTIVTY_TYPE)Util.XmlInt(node, "type", 0);
        isTimeAct = Util.XmlBool(node, "haveTime", false);
        costType = (COST_TYPE)Util.XmlInt(node, "costType", 0);
        state = Util.XmlInt(node, "state", 0);
        halftitleID = Util.XmlInt(node,"bodyLabelID",0);
        mainTitleID = Util.XmlInt(node,"titleID",0);
        nameID = Util.XmlInt(node, "tabNameID", 0);
        buffLabID = Util.XmlInt(node,"buffLableID",0);
        tabImage = Util.XmlString(node, "tabImage", string.Empty);
        bgImage = Util.XmlString(node, "bgImage", string.Empty);
        perImage = Util.XmlString(node, "perImage", string.Empty);
        startTime = Util.XmlString(node, "startTime", string.Empty);
        endTime = Util.XmlString(node, "endTime", string.Empty);
        ageReq = Util.XmlInt(node, "ageReq", 1);
        endAge = Util.XmlInt(node, "endAge", 99);
        troopCapReq = Util.XmlInt(node, "troopCapReq", 0);
        entityKeyReq = Util.XmlTagEnum(node, "entityKeyReq", TagEnum.NULL);
        entityLessThanReq = Util.XmlInt(node, "entityLessThanReq", 0);
        hasEntityReq = Util.XmlTagEnum(node, "hasEntityReq", TagEnum.NULL);
        priceDesID = Util.XmlInt(node,"price_replaceID",0);
        discountID = Util.XmlInt(node, "discountID", 0);
        discountIcon = Util.XmlString(node, "discountIcon", string.Empty);
        // Splitting an empty string yields one empty element, so an absent attribute gives a
        // one-item array whose first entry is empty; the tech checks test for this.
        notHasTech = Util.XmlString(node, "notHasTech", string.Empty).Split(',');
        BXmlNodeIterator iter = node.FindChildren("content");
        BXmlNodeIterator _iter = iter.GetEnumerator();
        content = new List<Content>();
        while (_iter.MoveNext())
        {
            BXmlNode _node = _iter.Current;
            Content target = new Content(_node);
            content.Add(target);
        }
    }

    /// <summary>
    /// The current time is the epoch plus Main.getTime() plus 28800 seconds, which is eight hours.
    /// startTime and endTime must parse with DateTime.Parse, or the call throws.
    /// </summary>
    private void RefreshTime()
    {
        DateTime currentTime = Main.epochStart.AddSeconds(Main.getTime() + 28800f);
        DateTime startTimeDate = DateTime.Parse(startTime);
        endDateTime = DateTime.Parse(endTime);
        TimeSpan ts1 = endDateTime - startTimeDate;
        TimeSpan ts2 = endDateTime - currentTime;
        TimeSpan startsp = currentTime - startTimeDate;
        durTime = ts1.TotalSeconds;
        leaveTime = ts2.TotalSeconds;
        isStart = startsp.TotalSeconds >= 0;
        isEnd = ts2.TotalSeconds < 0;
    }



    public static ActivityConfig GetByXml(BXmlNode node)
    {
        ActivityConfig target = new ActivityConfig(node);
        return target;
    }
    public static List<ActivityConfig> GetManyByXml(BXmlNode xmlNode)
    {
        // Only children with the tag "acitivity", spelled as written, are read.
        BXmlNodeIterator iter = xmlNode.FindChildren("acitivity");
        BXmlNodeIterator _iter = iter.GetEnumerator();
        List<ActivityConfig> list = new List<ActivityConfig>();

        while (_iter.MoveNext())
        {
            BXmlNode node = _iter.Current;
            ActivityConfig target = ActivityConfig.GetByXml(node);
            list.Add(target);
        }

        return list;
    }

    /// <summary>
    /// An activity is kept only if its final result is exactly 1. A state other than 1 skips the
    /// requirement checks and is carried through unchanged, so it is still dropped unless it equals
    /// 1.
    /// </summary>
    public static List<ActivityConfig> PassCondition(List<ActivityConfig> list)
    {
        List<ActivityConfig> resultList = new List<ActivityConfig>();
        foreach (ActivityConfig act in list)
        {
            int result = act.state;


            if (result == 1)
            {
                int age = Main.GetInstance().pm.GetAge();

                // The age must fall in the inclusive range ageReq to endAge, which defaults to 1
                // to 99. For example, with ageReq 3 and endAge 5, ages 3, 4 and 5 pass.
                bool overlap = act.ageReq <= age && !(act.endAge < age);
				if(act.troopCapReq>0){
                	overlap = overlap && SpecialDealMgr.instance.HasRequiredCap(act.troopCapReq);
				}
				if(act.entityKeyReq!=0){
                	overlap = overlap && SpecialDealMgr.instance.LessThanReqEntities(act.entityKeyReq,act.entityLessThanReq);
				}
				if(act.hasEntityReq!=0){
					overlap = overlap && SpecialDealMgr.instance.HasEntity(act.hasEntityReq);
				}
				if (act.notHasTech.Length>0 && !string.IsNullOrEmpty(act.notHasTech[0])){
					overlap = overlap && !SpecialDealMgr.instance.HasResearchedAnyOfTechs(act.notHasTech);
				}
                // When buyState tracks the package key, the package must still be purchasable; an
                // untracked key leaves the result as it is.
                int packetResult = GlobalVars.buyState.ContainsKey(act.packageKey.ToString()) ? (Main.GetInstance().PurchaseCanBuy(act.packageKey) ? result : 0) : result;
                result = overlap ? packetResult : 0;

            }
            if (act.isTimeAct)
            {
                // The start and end flags are refreshed here, and State() reads them without
                // refreshing.
                act.RefreshTime();
                result = act.isStart && !act.isEnd ? result : 0;
            }
            if (result == 1)
            {
                resultList.Add(act);
            }
        }
        // If activity B has relevanceID 5 and an activity with id "5" also passed, B is flagged
        // and removed. With the default relevanceID of 0, an entry is removed only if an activity
        // with id "0" passed.
        foreach (ActivityConfig act in resultList)
        {
            if (resultList.Exists(x => x.activityId == act.relevanceID.ToString()))
            {
                act.flag = true;
            }
            else
            {
                act.flag = false;
            }
            
        }
        resultList.RemoveAll(x => x.flag);
        return resultList;
    }

    /// <summary>
    /// Repeats the checks in PassCondition for this one activity, but Convert.ToBoolean returns
    /// true for any nonzero result. A non-timed activity with state 2 therefore returns true here,
    /// although PassCondition would drop it.
    /// </summary>
    public bool State()
    {
        int result = state;
        if (result == 1)
        {
            int age = Main.GetInstance().pm.GetAge();

            bool overlap = ageReq <= age && !(endAge < age);
            if(troopCapReq>0){
                overlap = overlap && SpecialDealMgr.instance.HasRequiredCap(troopCapReq);
            }
            if(entityKeyReq!=0){
                overlap = overlap && SpecialDealMgr.instance.LessThanReqEntities(entityKeyReq,entityLessThanReq);
            }
            if (hasEntityReq!=0){
                overlap = overlap && SpecialDealMgr.instance.HasEntity(hasEntityReq);
            }
            if (notHasTech.Length>0 && !string.IsNullOrEmpty(notHasTech[0])){
                overlap = overlap && !SpecialDealMgr.instance.HasResearchedAnyOfTechs(notHasTech);
            }
            int packetResult = GlobalVars.buyState.ContainsKey(packageKey.ToString()) ? (Main.GetInstance().PurchaseCanBuy(packageKey) ? result : 0) : result;
            result = overlap ? packetResult : 0;

        }
        if (isTimeAct)
        {
            result = isStart && !isEnd ? result : 0;
        }

        return Convert.ToBoolean(result);
    }
    public string GetBuff()
    {
        return LocMgr.instance.Get(buffLabID);
    }
    public string GetName()
    {
        return LocMgr.instance.Get(nameID);
    }
    public string GetHalfTitle()
    {
        return LocMgr.instance.Get(halftitleID);
    }
    public string GetMainTitle()
    {
        return LocMgr.instance.Get(mainTitleID);
    }
    public string GetpriceDes()
    {
        return LocMgr.instance.Get(priceDesID);
    }
    public string GetDiscount()
    {
        return LocMgr.instance.Get(discountID);
    }

}
