/*
 * Describes one special deal offer read from XML and looks deals up in
 * Main.gameConfig.specialDeals. GetManyByXml turns each node into a config through GetByXml,
 * keeping node order; absent attributes fall back to 0, TagEnum.NULL or an empty string. The two
 * static Get overloads scan the shared list and return the first match, so list order decides
 * ties. The instance getters turn stored label ids into text through LocMgr.instance, except
 * GetSpecialDealHUDIcon, which returns the stored sprite name as is. Every method runs its static
 * hotfix delegate in place of its body when one is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using XLua;

public class SpecialDealConfig
{
	public int id;

	/// <summary>
	/// Get(string) matches this as a prefix of the requested product id, not by equality.
	/// </summary>
	public string productId;

	public TagEnum packageKey;

	public TagEnum killStat;

	/// <summary>
	/// A LocMgr label id, like the other int fields ending in ID; GetBuyButtonLabel resolves it to
	/// text.
	/// </summary>
	public int buyButtonLabelID;

	public string hudIcon;

	/// <summary>
	/// Read from the attributes altNation1 to altNation3, whose names differ from the field names.
	/// </summary>
	public TagEnum altNationOne;

	public TagEnum altNationTwo;

	public TagEnum altNationThree;

	public int titleLabelID;

	public int bodyLabelID;

	public int bodyLabelAltOneID;

	public int bodyLabelAltTwoID;

	public int bodyLabelAltThreeID;

	public int ageReq;

	public int endAge;

	/// <summary>
	/// Both dates come from Util.XmlDateTime, which is given no default here.
	/// </summary>
	public DateTime startDate;

	public DateTime endDate;

	/// <summary>
	/// Read as doubles, defaulting to 0 when the attribute is absent.
	/// </summary>
	public double durationInSeconds;

	public double cooldownInSeconds;

	public int troopCapReq;

	public TagEnum entityKeyReq;

	public int entityLessThanReq;

	public TagEnum hasEntityReq;

	/// <summary>
	/// Split on commas with empty pieces kept, so a missing attribute yields one empty string and
	/// "a,,b" yields three entries; the TagEnum lists below drop empty pieces instead.
	/// </summary>
	public string[] notHasTech;

	/// <summary>
	/// Filled from a comma-separated attribute with empty pieces dropped, so "a,,b" gives two tags.
	/// </summary>
	public List<TagEnum> resourceCapKeyReq;

	/// <summary>
	/// Parsed with Convert.ToInt32 after dropping empty pieces, so "100,,250" gives [100, 250]. A
	/// piece that is not an integer throws FormatException, which stops the whole parse.
	/// </summary>
	public List<int> resourceCapAmountReq;

	public int numSlots;

	public int slotOneTitleID;

	public int slotOneAmountID;

	public List<TagEnum> slotOneResourceKey;

	public string slotOneSprite;

	public int slotOneDescID;

	public int slotOneTitleAltOneID;

	public int slotOneTitleAltTwoID;

	public int slotOneTitleAltThreeID;

	public string slotOneSpriteAltOne;

	public string slotOneSpriteAltTwo;

	public string slotOneSpriteAltThree;

	public int slotTwoTitleID;

	/// <summary>
	/// Kept as raw text, unlike slotOneAmountID, which is a label id that GetSlotOneAmount resolves
	/// through LocMgr.
	/// </summary>
	public string slotTwoAmount;

	public List<TagEnum> slotTwoResourceKey;

	public string slotTwoSprite;

	public int slotTwoDescID;

	public int messageID;

	/// <summary>
	/// GetByXml's object initializer assigns fields only after this constructor, and its hotfix,
	/// have run.
	/// </summary>
	public SpecialDealConfig()
	{
		if (SpecialDealConfig._c__Hitfix0_ctor != null)
		{
			SpecialDealConfig._c__Hitfix0_ctor(this);
		}
	}

	/// <summary>
	/// Linear scan returning the first entry whose id equals the argument, or null when none does;
	/// entries parsed without an id all have 0, so Get(0) returns the first of them.
	/// </summary>
	public static SpecialDealConfig Get(int id)
	{
		if (SpecialDealConfig.__Hitfix0_Get != null)
		{
			return SpecialDealConfig.__Hitfix0_Get(id);
		}
		// The shared list is read on each call, and the using block disposes the enumerator even
		// on the early return.
		List<SpecialDealConfig> specialDeals = Main.gameConfig.specialDeals;
		using (List<SpecialDealConfig>.Enumerator enumerator = specialDeals.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SpecialDealConfig current = enumerator.Current;
				if (current.id == id)
				{
					return current;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first entry whose productId is a prefix of the argument. With entries "deal_a"
	/// and "deal_a_big" in that order, the argument "deal_a_big" matches "deal_a" first. An entry
	/// with an empty productId matches every argument, and a null argument throws
	/// NullReferenceException on StartsWith once the list is non-empty.
	/// </summary>
	public static SpecialDealConfig Get(string productId)
	{
		if (SpecialDealConfig.__Hitfix1_Get != null)
		{
			return SpecialDealConfig.__Hitfix1_Get(productId);
		}
		List<SpecialDealConfig> specialDeals = Main.gameConfig.specialDeals;
		using (List<SpecialDealConfig>.Enumerator enumerator = specialDeals.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SpecialDealConfig current = enumerator.Current;
				if (productId.StartsWith(current.productId))
				{
					return current;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Resolves bodyLabelID through LocMgr; the three Alt variants below do the same with their own
	/// ids.
	/// </summary>
	public string GetBodyLabel()
	{
		if (SpecialDealConfig.__Hitfix0_GetBodyLabel != null)
		{
			return SpecialDealConfig.__Hitfix0_GetBodyLabel(this);
		}
		return LocMgr.instance.Get(this.bodyLabelID);
	}

	public string GetBodyLabelAltOne()
	{
		if (SpecialDealConfig.__Hitfix0_GetBodyLabelAltOne != null)
		{
			return SpecialDealConfig.__Hitfix0_GetBodyLabelAltOne(this);
		}
		return LocMgr.instance.Get(this.bodyLabelAltOneID);
	}

	public string GetBodyLabelAltThree()
	{
		if (SpecialDealConfig.__Hitfix0_GetBodyLabelAltThree != null)
		{
			return SpecialDealConfig.__Hitfix0_GetBodyLabelAltThree(this);
		}
		return LocMgr.instance.Get(this.bodyLabelAltThreeID);
	}

	public string GetBodyLabelAltTwo()
	{
		if (SpecialDealConfig.__Hitfix0_GetBodyLabelAltTwo != null)
		{
			return SpecialDealConfig.__Hitfix0_GetBodyLabelAltTwo(this);
		}
		return LocMgr.instance.Get(this.bodyLabelAltTwoID);
	}

	public string GetBuyButtonLabel()
	{
		if (SpecialDealConfig.__Hitfix0_GetBuyButtonLabel != null)
		{
			return SpecialDealConfig.__Hitfix0_GetBuyButtonLabel(this);
		}
		return LocMgr.instance.Get(this.buyButtonLabelID);
	}

	/// <summary>
	/// Builds one config from a node's attributes; each Util.Xml call receives the default used
	/// when the attribute is absent.
	/// </summary>
	public static SpecialDealConfig GetByXml(BXmlNode node)
	{
		if (SpecialDealConfig.__Hitfix0_GetByXml != null)
		{
			return SpecialDealConfig.__Hitfix0_GetByXml(node);
		}
		SpecialDealConfig specialDealConfig = new SpecialDealConfig
		{
			id = Util.XmlInt(node, "id", 0),
			packageKey = Util.XmlTagEnum(node, "packageKey", TagEnum.NULL),
			killStat = Util.XmlTagEnum(node, "killStat", TagEnum.NULL),
			buyButtonLabelID = Util.XmlInt(node, "buyButtonLabelID", 0),
			titleLabelID = Util.XmlInt(node, "titleLabelID", 0),
			hudIcon = Util.XmlString(node, "hudIcon", string.Empty),
			altNationOne = Util.XmlTagEnum(node, "altNation1", TagEnum.NULL),
			altNationTwo = Util.XmlTagEnum(node, "altNation2", TagEnum.NULL),
			altNationThree = Util.XmlTagEnum(node, "altNation3", TagEnum.NULL),
			bodyLabelID = Util.XmlInt(node, "bodyLabelID", 0),
			bodyLabelAltOneID = Util.XmlInt(node, "bodyLabelAlt1ID", 0),
			bodyLabelAltTwoID = Util.XmlInt(node, "bodyLabelAlt2ID", 0),
			bodyLabelAltThreeID = Util.XmlInt(node, "bodyLabelAlt3ID", 0),
			ageReq = Util.XmlInt(node, "ageReq", 0),
			endAge = Util.XmlInt(node, "endAge", 0),
			productId = Util.XmlString(node, "productId", string.Empty),
			startDate = Util.XmlDateTime(node, "startDate"),
			endDate = Util.XmlDateTime(node, "endDate"),
			durationInSeconds = Util.XmlDouble(node, "durationInSeconds", 0.0),
			cooldownInSeconds = Util.XmlDouble(node, "cooldownInSeconds", 0.0),
			troopCapReq = Util.XmlInt(node, "troopCapReq", 0),
			entityKeyReq = Util.XmlTagEnum(node, "entityKeyReq", TagEnum.NULL),
			entityLessThanReq = Util.XmlInt(node, "entityLessThanReq", 0),
			hasEntityReq = Util.XmlTagEnum(node, "hasEntityReq", TagEnum.NULL),
			notHasTech = Util.XmlString(node, "notHasTech", string.Empty).Split(new char[]
			{
				','
			})
		};
		string[] resourceCapKeys = Util.XmlString(node, "resourceCapKeyReq", string.Empty).Split(new char[]
		{
			','
		});
		specialDealConfig.resourceCapKeyReq = new List<TagEnum>();
		// The loop skips empty pieces, which appear for a missing attribute, doubled commas or a
		// trailing comma.
		foreach (string text in resourceCapKeys)
		{
			if (!string.IsNullOrEmpty(text))
			{
				specialDealConfig.resourceCapKeyReq.Add(Tag.GetTagFromString(text));
			}
		}
		string[] resourceCapAmounts = Util.XmlString(node, "resourceCapAmountReq", string.Empty).Split(new char[]
		{
			','
		});
		specialDealConfig.resourceCapAmountReq = new List<int>();
		foreach (string amountText in resourceCapAmounts)
		{
			if (!string.IsNullOrEmpty(amountText))
			{
				specialDealConfig.resourceCapAmountReq.Add(Convert.ToInt32(amountText));
			}
		}
		// numSlots is stored on its own; both slots' fields are parsed whatever its value.
		specialDealConfig.numSlots = Util.XmlInt(node, "numSlots", 0);
		specialDealConfig.slotOneTitleID = Util.XmlInt(node, "slotOneTitleID", 0);
		specialDealConfig.slotOneTitleAltOneID = Util.XmlInt(node, "slotOneTitleAlt1ID", 0);
		specialDealConfig.slotOneTitleAltTwoID = Util.XmlInt(node, "slotOneTitleAlt2ID", 0);
		specialDealConfig.slotOneTitleAltThreeID = Util.XmlInt(node, "slotOneTitleAlt3ID", 0);
		specialDealConfig.slotOneAmountID = Util.XmlInt(node, "slotOneAmountID", 0);
		// Slot one's resource keys use the same split-and-drop-empty parsing as resourceCapKeyReq.
		string[] slotOneKeys = Util.XmlString(node, "slotOneResourceKey", string.Empty).Split(new char[]
		{
			','
		});
		specialDealConfig.slotOneResourceKey = new List<TagEnum>();
		foreach (string slotOneKey in slotOneKeys)
		{
			if (!string.IsNullOrEmpty(slotOneKey))
			{
				specialDealConfig.slotOneResourceKey.Add(Tag.GetTagFromString(slotOneKey));
			}
		}
		specialDealConfig.slotOneSprite = Util.XmlString(node, "slotOneSprite", string.Empty);
		specialDealConfig.slotOneSpriteAltOne = Util.XmlString(node, "slotOneSpriteAlt1", string.Empty);
		specialDealConfig.slotOneSpriteAltTwo = Util.XmlString(node, "slotOneSpriteAlt2", string.Empty);
		specialDealConfig.slotOneSpriteAltThree = Util.XmlString(node, "slotOneSpriteAlt3", string.Empty);
		specialDealConfig.slotOneDescID = Util.XmlInt(node, "slotOneDescID", 0);
		specialDealConfig.slotTwoTitleID = Util.XmlInt(node, "slotTwoTitleID", 0);
		specialDealConfig.slotTwoAmount = Util.XmlString(node, "slotTwoAmount", string.Empty);
		string[] slotTwoKeys = Util.XmlString(node, "slotTwoResourceKey", string.Empty).Split(new char[]
		{
			','
		});
		// Slot two's keys are parsed the same way, with empty pieces dropped.
		specialDealConfig.slotTwoResourceKey = new List<TagEnum>();
		foreach (string slotTwoKey in slotTwoKeys)
		{
			if (!string.IsNullOrEmpty(slotTwoKey))
			{
				specialDealConfig.slotTwoResourceKey.Add(Tag.GetTagFromString(slotTwoKey));
			}
		}
		specialDealConfig.slotTwoSprite = Util.XmlString(node, "slotTwoSprite", string.Empty);
		specialDealConfig.slotTwoDescID = Util.XmlInt(node, "slotTwoDescID", 0);
		specialDealConfig.messageID = Util.XmlInt(node, "messageID", 0);
		return specialDealConfig;
	}

	/// <summary>
	/// An empty iterator gives an empty list, not null; output order follows node order.
	/// </summary>
	public static List<SpecialDealConfig> GetManyByXml(BXmlNodeIterator nodes)
	{
		if (SpecialDealConfig.__Hitfix0_GetManyByXml != null)
		{
			return SpecialDealConfig.__Hitfix0_GetManyByXml(nodes);
		}
		List<SpecialDealConfig> list = new List<SpecialDealConfig>();
		foreach (BXmlNode current in nodes)
		{
			// Each node is parsed independently, but an exception from GetByXml for any one node
			// aborts the whole list.
			list.Add(SpecialDealConfig.GetByXml(current));
		}
		return list;
	}

	/// <summary>
	/// Resolves messageID through LocMgr; the slot getters below resolve their own label ids the
	/// same way.
	/// </summary>
	public string GetMessage()
	{
		if (SpecialDealConfig.__Hitfix0_GetMessage != null)
		{
			return SpecialDealConfig.__Hitfix0_GetMessage(this);
		}
		return LocMgr.instance.Get(this.messageID);
	}

	/// <summary>
	/// Resolves slotOneAmountID through LocMgr, while slot two's amount has no getter here and
	/// stays raw text in slotTwoAmount.
	/// </summary>
	public string GetSlotOneAmount()
	{
		if (SpecialDealConfig.__Hitfix0_GetSlotOneAmount != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSlotOneAmount(this);
		}
		return LocMgr.instance.Get(this.slotOneAmountID);
	}

	public string GetSlotOneDesc()
	{
		if (SpecialDealConfig.__Hitfix0_GetSlotOneDesc != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSlotOneDesc(this);
		}
		return LocMgr.instance.Get(this.slotOneDescID);
	}

	public string GetSlotOneTitle()
	{
		if (SpecialDealConfig.__Hitfix0_GetSlotOneTitle != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSlotOneTitle(this);
		}
		return LocMgr.instance.Get(this.slotOneTitleID);
	}

	public string GetSlotOneTitleAltOne()
	{
		if (SpecialDealConfig.__Hitfix0_GetSlotOneTitleAltOne != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSlotOneTitleAltOne(this);
		}
		return LocMgr.instance.Get(this.slotOneTitleAltOneID);
	}

	public string GetSlotOneTitleAltThree()
	{
		if (SpecialDealConfig.__Hitfix0_GetSlotOneTitleAltThree != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSlotOneTitleAltThree(this);
		}
		return LocMgr.instance.Get(this.slotOneTitleAltThreeID);
	}

	public string GetSlotOneTitleAltTwo()
	{
		if (SpecialDealConfig.__Hitfix0_GetSlotOneTitleAltTwo != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSlotOneTitleAltTwo(this);
		}
		return LocMgr.instance.Get(this.slotOneTitleAltTwoID);
	}

	public string GetSlotTwoDesc()
	{
		if (SpecialDealConfig.__Hitfix0_GetSlotTwoDesc != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSlotTwoDesc(this);
		}
		return LocMgr.instance.Get(this.slotTwoDescID);
	}

	public string GetSlotTwoTitle()
	{
		if (SpecialDealConfig.__Hitfix0_GetSlotTwoTitle != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSlotTwoTitle(this);
		}
		return LocMgr.instance.Get(this.slotTwoTitleID);
	}

	/// <summary>
	/// Returns the stored sprite name without localization.
	/// </summary>
	public string GetSpecialDealHUDIcon()
	{
		if (SpecialDealConfig.__Hitfix0_GetSpecialDealHUDIcon != null)
		{
			return SpecialDealConfig.__Hitfix0_GetSpecialDealHUDIcon(this);
		}
		return this.hudIcon;
	}

	public string GetTitleLabel()
	{
		if (SpecialDealConfig.__Hitfix0_GetTitleLabel != null)
		{
			return SpecialDealConfig.__Hitfix0_GetTitleLabel(this);
		}
		return LocMgr.instance.Get(this.titleLabelID);
	}

	// Hotfix delegates

	private static __Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static __Gen_Hotfix_Delegate322 __Hitfix0_Get;

	private static __Gen_Hotfix_Delegate323 __Hitfix1_Get;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetBodyLabel;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetBodyLabelAltOne;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetBodyLabelAltThree;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetBodyLabelAltTwo;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetBuyButtonLabel;

	private static __Gen_Hotfix_Delegate324 __Hitfix0_GetByXml;

	private static __Gen_Hotfix_Delegate325 __Hitfix0_GetManyByXml;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetMessage;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSlotOneAmount;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSlotOneDesc;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSlotOneTitle;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSlotOneTitleAltOne;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSlotOneTitleAltThree;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSlotOneTitleAltTwo;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSlotTwoDesc;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSlotTwoTitle;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetSpecialDealHUDIcon;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetTitleLabel;
}
