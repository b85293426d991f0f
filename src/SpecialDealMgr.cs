/*
 * Turns a special-deal XML definition into reward lists and store pricing, and picks which
 * activity deal the HUD shows. SpecialDealHelperConfig reads resource, troop, spell, stat and
 * entity entries into tag/amount pairs, with each amount stored as a FuzzedInt built from one
 * shared static coefficient set. Its charge id links the deal to the purchase manager and to price
 * lookups by product id. SpecialDealMgr is a lazily created singleton that filters the configured
 * activities, sorts those that pass and starts the first one on the HUD. Both of its refresh
 * methods return early before player age 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialDealHelperConfig
{
    private const int FAKE_RANDOM = 12345678 * 10 + 9;
    private const uint DELTA_XOR1 = 2915259307u;
    private const uint DELTA_XOR2 = 312719444u;
    /// <summary>
    /// Every FuzzedInt in this class is created and read with this one static coefficient set,
    /// passed by ref, so an amount should only be read back through the same set.
    /// </summary>
    public static FuzzingCoefficients       specialDealCoefficients = new FuzzingCoefficients
            {
                random = FAKE_RANDOM,
                xor1 = DELTA_XOR1,
                xor2 = DELTA_XOR2
            };

    public List<KeyValuePair<TagEnum, FuzzedInt>>	resources;
    public List<KeyValuePair<TagEnum, FuzzedInt>>	troops;
    public List<KeyValuePair<TagEnum, FuzzedInt>>	spells;
    public List<KeyValuePair<TagEnum, FuzzedInt>>	stats;
    public List<KeyValuePair<TagEnum, FuzzedInt>>	entities;
    public List<string>								techs;
    public string                                   ftue;

    public double                                   costAmount;
    public string                                   chargeId;

    /// <summary>
    /// Each list starts empty and stays empty when its child elements are missing. A child with no
    /// key gets TagEnum.NULL and a missing amount becomes 0, and the pair is still added. Repeated
    /// keys are kept as separate pairs.
    /// </summary>
    public SpecialDealHelperConfig(BXmlNode config)
    {
        resources = new List<KeyValuePair<TagEnum, FuzzedInt>>();
        troops = new List<KeyValuePair<TagEnum, FuzzedInt>>();
        spells = new List<KeyValuePair<TagEnum, FuzzedInt>>();
        stats = new List<KeyValuePair<TagEnum, FuzzedInt>>();
        entities = new List<KeyValuePair<TagEnum, FuzzedInt>>();
        techs = new List<string>();

        BXmlNodeIterator children = config.FindChildren("resource");
        if (children.IsValid)
        {
            foreach(BXmlNode item in children)
            {
                var key = Util.XmlTagEnum(item,"resourceKey", TagEnum.NULL);
                var amount = Util.XmlInt(item,"resourceAmount", 0);
                var pair = new KeyValuePair<TagEnum, FuzzedInt>(key, FuzzedInt.Create(ref specialDealCoefficients, amount));
                resources.Add(pair);
            }
        }
        children = config.FindChildren("troops");
        if (children.IsValid)
        {
            foreach (BXmlNode item in children)
            {
                var key = Util.XmlTagEnum(item, "troopKey", TagEnum.NULL);
                var amount = Util.XmlInt(item, "troopAmount", 0);
                var pair = new KeyValuePair<TagEnum, FuzzedInt>(key, FuzzedInt.Create(ref specialDealCoefficients, amount));
                troops.Add(pair);
            }
        }
        children = config.FindChildren("spell");
        if (children.IsValid)
        {
            foreach (BXmlNode item in children)
            {
                var key = Util.XmlTagEnum(item, "spellKey", TagEnum.NULL);
                var amount = Util.XmlInt(item, "spellAmount", 0);
                var pair = new KeyValuePair<TagEnum, FuzzedInt>(key, FuzzedInt.Create(ref specialDealCoefficients, amount));
                spells.Add(pair);
            }
        }
        children = config.FindChildren("stat");
        if (children.IsValid)
        {
            foreach (BXmlNode item in children)
            {
                var key = Util.XmlTagEnum(item, "statKey", TagEnum.NULL);
                var amount = Util.XmlInt(item, "statAmount", 0);
                var pair = new KeyValuePair<TagEnum, FuzzedInt>(key, FuzzedInt.Create(ref specialDealCoefficients, amount));
                stats.Add(pair);
            }
        }
        children = config.FindChildren("entity");
        if (children.IsValid)
        {
            foreach (BXmlNode item in children)
            {
                var key = Util.XmlTagEnum(item, "entityKey", TagEnum.NULL);
                var amount = Util.XmlInt(item, "entityAmount", 0);
                var pair = new KeyValuePair<TagEnum, FuzzedInt>(key,  FuzzedInt.Create(ref specialDealCoefficients, amount));
                entities.Add(pair);
            }
        }
        children = config.FindChildren("tech");
        if (children.IsValid)
        {
            foreach (BXmlNode item in children)
            {
                // A tech element with no techKey adds an empty string rather than being skipped.
                techs.Add(Util.XmlString(item, "techKey", string.Empty));
            }
        }

        // After construction ftue is never null: it falls back to an empty string when there is no
        // ftue child.
        if (config.FindChild("ftue").IsValid)
        {
            ftue = Util.XmlString(config.FindChild("ftue"), "id", string.Empty);
        }
        else
        {
            ftue = string.Empty;
        }

        // Without a store child, costAmount stays 0 and chargeId stays null, so GetStoreId and
        // GetPrice both return -1.
        BXmlNode store = config.FindChild("store");
        if (store.IsValid)
        {
            this.costAmount = Util.XmlDouble(store, "costAmount",0);
            this.chargeId = Util.XmlString(store, "chargeId",string.Empty);
        }
    }

    /// <summary>
    /// Adds up every stats entry tagged heroExperence, decoding each with the shared coefficients.
    /// For example, entries of 50 and 25 give 75, and no matching entry gives 0.
    /// </summary>
    public int GetHeroBookExperence()
    {
        var experence = 0;

    	for (int i = 0; stats != null && i < stats.Count; i++)
    	{
    		if (stats[i].Key == TagEnum.heroExperence)
    		{
                experence += stats[i].Value.Get(ref specialDealCoefficients);
    		}
    	}
        return experence;
    }

    /// <summary>
    /// Each call builds a new PurchaseItemInit carrying the charge id and returns whatever id the
    /// purchase manager gives back for it. A missing charge id gives -1.
    /// </summary>
    public int GetStoreId()
    {
        if(!string.IsNullOrEmpty(chargeId))
        {
            PurchaseItemInit purchase = new PurchaseItemInit();
            purchase.chargeId = chargeId;
            return Main.GetInstance().m_purchaseMgr.AddPurchasableItem(purchase);
        }
        return -1;
    }

    /// <summary>
    /// The channel argument is not used. A matching product returns costAmount truncated toward
    /// zero, so 4.99 gives 4; any other product returns -1.
    /// </summary>
    public int GetPrice(string channel, string productID)
    {
        if(!string.IsNullOrEmpty(chargeId) && chargeId == productID)
        {
            return (int)costAmount;
        }
        return -1;
    }
}
/// <summary>
/// The constructor is private, so the class is reached only through the instance property, which
/// creates it on first access and clears the refresh flag that the constructor set.
/// </summary>
public class SpecialDealMgr
{
	private static SpecialDealMgr	m_instance;

	private bool	refreshSpecialDealsFlag;
	private static int m_currentDealID = -1;
	private static bool m_waitingForSync = true;

	private  List<ActivityConfig> m_activityData;
	public List<ActivityConfig> ActivityData
	{
		get{return m_activityData;}
		set{m_activityData = value;}
	}

	private SpecialDealMgr()
	{
		refreshSpecialDealsFlag = true;
		m_activityData = new List<ActivityConfig>();
	}
	public bool RefreshSpecialDealsFlag
	{
		get{return refreshSpecialDealsFlag;}
		set{refreshSpecialDealsFlag = value;}
	}

	public void FixedUpdate()
	{
	}
	private void UpdateActivity()
	{
		// Sets the current deal id to 0 and clears the flag before calling RefreshSpecialDeals,
		// which sets the flag again based on whether any activity passes.
		m_currentDealID = 0;
		refreshSpecialDealsFlag = false;
		RefreshSpecialDeals();
	}

	//------------------------------------------------------
	public bool HasEntity(TagEnum key)
	{
		List<EntityController> listEntity;
		
		listEntity = Main.GetInstance().tagQuery.Get(key);
		foreach (EntityController controller in listEntity)
		{
			if (controller.IsConstructed())
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Free capacity is total troop capacity minus troops present minus troops queued in every
	/// ground factory. For example, capacity 100 with 60 present and 15 queued leaves 25, so a
	/// requiredCap of 25 passes and 26 fails.
	/// </summary>
	public bool HasRequiredCap (int requiredCap)
	{		
		int formationTroopsNum = 0;
		
		List<EntityController> gfs = Main.GetInstance().tagQuery.Get(TagEnum.ground_factory);
		foreach (EntityController gf in gfs)
		{
			formationTroopsNum += gf.GetEnqueuedTroopPopulation();
		}
		
		int currentCap = formationTroopsNum + Main.GetInstance().troopMgr.GetTotalTroopPopulation(TagEnum.TROOPS);
		
		return requiredCap <= Main.GetInstance().troopMgr.GetTroopCapacity(TagEnum.TROOPS) - currentCap;
	}
	/// <summary>
	/// A tech counts when the library has finished it or is researching it now. Each key is looked
	/// up through the gameConfig.techs indexer. With no library the result is false.
	/// </summary>
	public bool HasResearchedAnyOfTechs(string[] techKeys)
	{
		EntityController libStation = Main.GetInstance().tagQuery.GetOne(TagEnum.library);
		if (libStation != null)
		{	
			for (int i = 0; i < techKeys.Length; i++)
			{
				var techConfig = Main.gameConfig.techs[techKeys[i]];
				if (libStation.HasResearchedTech(techConfig) ||
				    (libStation.GetTechBeingResearched() != null && libStation.GetTechBeingResearched().id == techConfig.id))
				{
					return true;
				}
			}	
		}
		return false;
	}
	public bool LessThanReqEntities(TagEnum key, int amount)
	{
		List<EntityController> listEntity;
		listEntity = Main.GetInstance().tagQuery.Get(key);
		// Uses a strict comparison and counts every tagged entity whatever its construction state,
		// so an amount of 2 with 2 present returns false.
		return listEntity.Count < amount;
	}

    /// <summary>
    /// Hides the button first, then shows it if any passing config has a minAge at or below the
    /// player's age. MinAge() is called before minAge is read.
    /// </summary>
    public void RefreshBlackMarket() {
        if (Main.GetInstance().pm.GetAge() < 3)
            return;

        var win = WinMgr.GetInstance().hudWin ;
        var configs = Main.gameConfig.blackMarketConfigs;
        var passMarkets = BlackMarketConfig.PassCondition(configs);
        var iter = passMarkets.GetEnumerator();
        win.blackMarketBtn.SetActive(false);
        while (iter.MoveNext()){
            var map = iter.Current;
            map.MinAge();
            if (map.minAge <= Main.GetInstance().pm.GetAge()){
                win.blackMarketBtn.SetActive(true);
                break;
            }
        }

    }

	public void RefreshSpecialDeals()
	{
		if (Main.GetInstance().pm.GetAge() < 3)
			return;

		HudWinController win = WinMgr.GetInstance().hudWin;
		List<ActivityConfig> passActivity = ActivityConfig.PassCondition(Main.gameConfig.activityConfig);
		
		// The flag is true exactly when at least one activity passes its conditions.
		this.RefreshSpecialDealsFlag = passActivity.Count == 0? false : true;
		if(passActivity.Count == 0)
		{
			win.HideSpecialDealButton();
			return;
		}
		//排序
		List<ActivityConfig> passedActivity = passActivity;
		// Sorts the list returned by PassCondition in place using ActivityCompare. The first entry
		// after sorting is the deal that gets started.
		passedActivity.Sort(new ActivityCompare());
		if (passedActivity.Count == 0)
		{
			win.ShowSpecialDealButton();
			return;
		}
		win.StartSpecialDeal(passedActivity[0]);
		// The activityId must parse as an int, otherwise int.Parse throws after the deal has
		// already started on the HUD.
		m_currentDealID = int.Parse(passedActivity[0].activityId);
	}
	/// <summary>
	/// A value of -1 marks that no deal is current. Passing isHide also stops the deal shown on the
	/// HUD.
	/// </summary>
	public void ResetDeal(bool isHide = false)
	{
		m_currentDealID = -1;
		if (isHide)
			WinMgr.GetInstance().StopSpecialDeal();
	}

	public void ResetWaitingForSync()
	{
		m_waitingForSync = false;
	}

	public void SetWaitingForSync()
	{
		m_waitingForSync = true;
	}

	/// <summary>
	/// Any caller can use this to reach the single shared manager.
	/// </summary>
	public static SpecialDealMgr instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new SpecialDealMgr();
				m_instance.RefreshSpecialDealsFlag =false;
			}
			return m_instance;
		}
	}
}
