/*
 * Parses one purchasable store entry from an XML node, either a set of gift rewards or a single
 * resource purchase, and answers store lookups for it. Numeric fields are held in FuzzedInt and
 * FuzzedLong wrappers and reached only through properties that pass one static coefficient set,
 * built once from the three constants. The constructor creates every wrapper before any setter
 * runs, then fills the fields of whichever branch the XML selects; fields of the other branch keep
 * their defaults or stay null. After parsing, GetStoreId registers the entry's chargeId with the
 * purchase manager, and GetPrice and GetStoreGoodId match it or return it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class PurchasedResourceHelperConfig{
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 2523418794u;
    private const uint XOR2 = 600919820u;
    /// <summary>
    /// Shared by every instance and passed by reference to each wrapper call, so every wrapped
    /// value is written and read with this same set.
    /// </summary>
    public static FuzzingCoefficients purchasedResourceCoefficient;

    public string chargeId;
    /// <summary>
    /// Like the other wrapped properties, the getter and setter go through the wrapper rather than
    /// a plain field; both are blacklisted from Lua and not hotfix-injected.
    /// </summary>
    public int costAmount{
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return (this.fuzzedCostAmount.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedCostAmount.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    public int paidCrownAmount{
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return (this.fuzzedPaidCrownAmount.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedPaidCrownAmount.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    // <summary>
    // building tags
    // <summary>
    public TagEnum building;
    // <summary>
    // spell tags
    // <summary>
    public List<TagEnum> spells;

    /// <summary>
    /// Filled only when the node has no resource child, and null otherwise. The values are amounts,
    /// except in giftBuilding, which holds an equalGem value, and giftEquipment, which holds a
    /// level.
    /// </summary>
    public Dictionary<TagEnum, int> giftResourece;
    public Dictionary<TagEnum, int> giftCollectible;
    public Dictionary<TagEnum, int> giftBuilding;
    public Dictionary<TagEnum, int> giftEquipment;
    public Dictionary<TagEnum, int> giftSpell;
    
    /// <summary>
    /// Set when the resource child has a fillResource attribute; fillPercent then holds its percent
    /// attribute.
    /// </summary>
    public bool fillResource;
    public float fillPercent;


    public TagEnum costType;

    private FuzzedInt fuzzedPaidCrownAmount;
    private FuzzedInt fuzzedCostAmount;
    private FuzzedLong fuzzedStartTime;
    private FuzzedLong fuzzedEndTime; 
    private FuzzedInt fuzzedDiscount;
    private FuzzedInt fuzzedLimit;
    private FuzzedInt fuzzedForever;
    /// <summary>
    /// Read from the resource node's state attribute and kept unwrapped.
    /// </summary>
    public int state;
    /// <summary>
    /// The main resource granted; the purchase window matches its slots on this key. The F, G and O
    /// keys pair with amountF, amountG and amountO.
    /// </summary>
    public TagEnum resourceKey;
    public TagEnum resourceKeyF;
    public TagEnum resourceKeyG;
    public TagEnum resourceKeyO;

    private FuzzedInt fuzzedAmount;
    public int amount{
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return (this.fuzzedAmount.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedAmount.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }
    private FuzzedInt fuzzedAmountF;

    public int amountF{
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return (this.fuzzedAmountF.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedAmountF.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    private FuzzedInt fuzzedAmountG;

    public int amountG
    {
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get
        {
            return (this.fuzzedAmountG.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set
        {
            this.fuzzedAmountG.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    private FuzzedInt fuzzedAmountO;

    public int amountO
    {
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get
        {
            return (this.fuzzedAmountO.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set
        {
            this.fuzzedAmountO.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    /// <summary>
    /// Parsed with XmlInt, so only values in int range arrive here, widened to long.
    /// </summary>
    public long StartTime
    {
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return (this.fuzzedStartTime.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedStartTime.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    public long EndTime
    {
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return (this.fuzzedEndTime.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedEndTime.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    public int DisCount{
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return (int)this.fuzzedDiscount.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient);
        }
        
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedDiscount.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    public int Limit{
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return (int)this.fuzzedLimit.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient);
        }
        
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedLimit.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value);
        }
    }

    /// <summary>
    /// Stored as 1 or 0, and any nonzero stored value reads as true. The constructor never sets it,
    /// so it stays false after parsing.
    /// </summary>
    public bool Forever{
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        get{
            return Convert.ToBoolean(this.fuzzedForever.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient));
        }
        
        [XLua.BlackList, XLua.Hotfix(inject = false)]
        set{
            this.fuzzedForever.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Runs once before the type is first used, so every instance and wrapper shares the same
    /// coefficients.
    /// </summary>
    static PurchasedResourceHelperConfig(){
        FuzzingCoefficients coefficients = new FuzzingCoefficients();
        coefficients.random = FAKE_RANDOM;
        coefficients.xor1 = XOR1;
        coefficients.xor2 = XOR2;
        PurchasedResourceHelperConfig.purchasedResourceCoefficient = coefficients;
    }

    public PurchasedResourceHelperConfig(BXmlNode config, EntityConfig c = null){
        // The wrappers must exist before the property setters below write through them. Each
        // starts at zero, which is the value any field left unparsed keeps.
        this.fuzzedPaidCrownAmount = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
        this.fuzzedCostAmount = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
        this.fuzzedStartTime = FuzzedLong.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0L);
        this.fuzzedEndTime = FuzzedLong.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0L);
        this.fuzzedDiscount = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
        this.fuzzedLimit = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
        this.fuzzedForever = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
        this.fuzzedAmount = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
        this.fuzzedAmountF = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
        this.fuzzedAmountG = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
        this.fuzzedAmountO = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);

        BXmlNode resourceNode = config.FindChild("resource");
        // With no resource child the entry is a gift bundle: spells stays null, and building and
        // costType keep their default values.
        if (resourceNode.IsNull){
            this.giftResourece = new Dictionary<TagEnum, int>();
            BXmlNodeIterator giftResourceNodes = config.FindChildren("giftresource");
            if (giftResourceNodes.IsValid){
                foreach (BXmlNode node in giftResourceNodes){
                    if (node.IsValid){
                        // Dictionary.Add throws on a repeated key, so two gift nodes with the same
                        // tag stop parsing. Several nodes missing the attribute all map to NULL
                        // and fail the same way.
                        this.giftResourece.Add(Util.XmlTagEnum(node, "fillResource", TagEnum.NULL), Util.XmlInt(node, "amount", 0));
                    }
                }
            }

            this.giftCollectible = new Dictionary<TagEnum, int>();
            BXmlNodeIterator giftCollectibleNodes = config.FindChildren("giftcollectible");
            if (giftCollectibleNodes.IsValid){
                foreach (BXmlNode node in giftCollectibleNodes){
                    if (node.IsValid){
                        this.giftCollectible.Add(Util.XmlTagEnum(node, "Resourcetype", TagEnum.NULL), Util.XmlInt(node, "amount", 0));
                    }
                }
            }

            this.giftBuilding = new Dictionary<TagEnum, int>();
            // Only one giftbuilding node is read, since FindChild returns a single child.
            BXmlNode giftBuildingNode = config.FindChild("giftbuilding");
            if (giftBuildingNode.IsValid){
                this.giftBuilding.Add(Util.XmlTagEnum(giftBuildingNode, "Resourcetype", TagEnum.NULL), Util.XmlInt(giftBuildingNode, "equalGem", 0));
            }

            this.giftEquipment = new Dictionary<TagEnum, int>();
            BXmlNodeIterator giftEquipmentNodes = config.FindChildren("giftequipment");
            if (giftEquipmentNodes.IsValid){
                foreach (BXmlNode node in giftEquipmentNodes){
                    if (node.IsValid){
                        this.giftEquipment.Add(Util.XmlTagEnum(node, "Resourcetype", TagEnum.NULL), Util.XmlInt(node, "level", 0));
                    }
                }
            }

            this.giftSpell = new Dictionary<TagEnum, int>();
            BXmlNodeIterator giftSpellNodes = config.FindChildren("giftspell");
            if (giftSpellNodes.IsValid){
                foreach (BXmlNode node in giftSpellNodes){
                    if (node.IsValid){
                        this.giftSpell.Add(Util.XmlTagEnum(node, "Resourcetype", TagEnum.NULL), Util.XmlInt(node, "amount", 0));
                    }
                }
            }
        }
        else{
            // A fill entry sets only the key, the percent and a GEMS cost type; costAmount and the
            // other amounts stay zero.
            if (resourceNode.FindAttribute("fillResource").IsValid){
                this.fillResource = true;
                this.resourceKey = Util.XmlTagEnum(resourceNode, "fillResource", TagEnum.NULL);
                this.fillPercent = Util.XmlFloat(resourceNode, "percent", 0f);
                this.costType = TagEnum.GEMS;
            }
            else{
                this.fillResource = false;
                this.fillPercent = 0f;
                this.costType = Util.XmlTagEnum(resourceNode, "costType", TagEnum.NULL);
                this.costAmount = Util.XmlInt(resourceNode, "costAmount", 0);
                this.resourceKey = Util.XmlTagEnum(resourceNode, "resourceKey", TagEnum.NULL);
                this.amount = Util.XmlInt(resourceNode, "amount", 0);
                this.resourceKeyF = Util.XmlTagEnum(resourceNode, "resourceKeyF", TagEnum.NULL);
                this.amountF = Util.XmlInt(resourceNode, "amountF", 0);
                this.resourceKeyG = Util.XmlTagEnum(resourceNode, "resourceKeyG", TagEnum.NULL);
                this.amountG = Util.XmlInt(resourceNode, "amountG", 0);
                this.resourceKeyO = Util.XmlTagEnum(resourceNode, "resourceKeyO", TagEnum.NULL);
                this.amountO = Util.XmlInt(resourceNode, "amountO", 0);
                this.paidCrownAmount = Util.XmlInt(resourceNode, "paidAmount", 0);
                this.StartTime = Util.XmlInt(resourceNode, "startTime", 0);
                this.EndTime = Util.XmlInt(resourceNode, "endTime", 0);
                this.state = Util.XmlInt(resourceNode, "state", 0);
                this.DisCount = Util.XmlInt(resourceNode, "discount", 0);
                this.Limit = Util.XmlInt(resourceNode, "limit", 0);
                this.chargeId = Util.XmlString(resourceNode, "chargeId", string.Empty);
            }

            // Caches the cost as text for each entity tag. The first config seen for a tag wins,
            // and a fill entry stores "0".
            if (c != null && !EntityConfig.entityCache.ContainsKey(c.tag)){
                EntityConfig.entityCache.Add(c.tag, this.costAmount.ToString());
            }

            BXmlNode buildingNode = config.FindChild("building");
            if (buildingNode.IsValid){
                this.building = Util.XmlTagEnum(buildingNode, "type", TagEnum.NULL);
            }
            else{
                this.building = TagEnum.NULL;
            }

            // Spell nodes are read for both kinds of resource entry. Invalid nodes add NULL so
            // that positions follow the node order.
            this.spells = new List<TagEnum>();
            BXmlNodeIterator spellNodes = config.FindChildren("spell");
            if (spellNodes.IsValid){
                foreach (BXmlNode node in spellNodes){
                    if (node.IsValid){
                        this.spells.Add(Util.XmlTagEnum(node, "type", TagEnum.NULL));
                    }
                    else{
                        this.spells.Add(TagEnum.NULL);
                    }
                }
            }
        }
    }

    [Hotfix]
    public int GetStoreId(){
        if (!string.IsNullOrEmpty(this.chargeId)){
            PurchaseItemInit item = new PurchaseItemInit(){ chargeId = this.chargeId };
            return Main.GetInstance().m_purchaseMgr.AddPurchasableItem(item);
        }
        return -1;
    }

    [Hotfix]
    public int GetPrice(string channel, string productID){
        if (!string.IsNullOrEmpty(this.chargeId) && this.chargeId == productID){
            return this.costAmount;
        }
        return -1;
    }

    [Hotfix]
    public string GetStoreGoodId(){
        if (this.costType == TagEnum.CASH && !string.IsNullOrEmpty(this.chargeId)){
            PurchaseItemInit item = new PurchaseItemInit(){ chargeId = this.chargeId };
            if (!string.IsNullOrEmpty(item.chargeId)){
                return item.chargeId;
            }
        }
        return null;
    }
}
