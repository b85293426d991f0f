/*
 * Supplies an entity's donate amount for info bars, plus two config holders whose integer amounts
 * are stored in FuzzedInt values instead of plain ints. EventDonateBuildingHelper reads its config
 * through the EntityController it was built with and adds one InfoBarData that shows the amount
 * with a plus sign. EventDonateBuildingHelperConfig reads an amount attribute at construction, and
 * EventGeneralBonus reads a single amount and a per-age table from XML. Each class passes its own
 * static coefficient set to every Create, Set and Get on its FuzzedInts.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[Hotfix]
public class EventDonateBuildingHelper : IHelper
{
	public EventDonateBuildingHelper(EntityController ec)
	{
		m_ec = ec;
	}

	public EventDonateBuildingHelperConfig Config()
	{
		return m_ec.c.eventDonateBuildingHelperConfig;
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		// The title is a plus sign followed by the amount, so an amount of 25 shows as +25; the
		// subtitle is looked up by key through miscMessagesMgr.
		InfoBarData ibd = new InfoBarData
		{
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_donate_capacity"),
			title = "+" + GetAmount().ToString(),
			spriteId = "icon_action_donate_capacity"
		};
		infoBarDataList.Add(ibd);
	}

	public int GetAmount()
	{
		return Config().amount;
	}

	private EntityController m_ec;
}

[Hotfix]
public class EventDonateBuildingHelperConfig
{
	public EventDonateBuildingHelperConfig(BXmlNode config)
	{
		// The value is created at 0 and then set to the XML amount, with 0 passed as the fallback.
		fuzzedAmount = FuzzedInt.Create(ref edbCoefficients, 0);
		fuzzedAmount.Set(ref edbCoefficients, Util.XmlInt(config, "amount", 0));
	}

	private const int FAKE_RANDOM = 123456789;
	private const uint XOR1 = 3333004899;
	private const uint XOR2 = 681600559;
	/// <summary>
	/// A static set shared by all instances, passed by ref to every Create, Set and Get in this
	/// class.
	/// </summary>
	public static FuzzingCoefficients edbCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = XOR1,
		xor2 = XOR2
	};
	
	private FuzzedInt fuzzedAmount;
		public int amount { get { return fuzzedAmount.Get(ref edbCoefficients); } }
	
}

[Hotfix]
public class EventGeneralBonus
{
	public int amount {  get { return fuzzedAmount.Get(ref egCoefficients); } set { fuzzedAmount.Set(ref egCoefficients, value); } }
	private FuzzedInt fuzzedAmount;

	/// <summary>
	/// Age is 1-based: age 1 reads slot 0, and an age outside 1 to NUM_AGES throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int GetAmount(int age) { return amountsByAge[age-1].Get(ref egCoefficients); }
	public FuzzedInt[] amountsByAge;
	public TagEnum bonusType;
	public TagEnum key;
	public TagEnum rewardType;
	public string description;
	public int descriptionID;
	public bool isMax;
	public bool isPercent;

	/// <summary>
	/// Read as a WonderBonus is: its attributes and the "config" children of amountsByAge.
	/// </summary>
	public EventGeneralBonus(BXmlNode config)
	{
		fuzzedAmount = FuzzedInt.Create(ref egCoefficients, Util.XmlInt(config, "amount", 0));
		bonusType = Util.XmlTagEnumNoEdit(config, "bonusType");
		key = Util.XmlTagEnum(config, "key", TagEnum.NULL);
		rewardType = Util.XmlTagEnum(config, "rewardType", TagEnum.NULL);
		description = Util.XmlString(config, "description", string.Empty);
		descriptionID = Util.XmlInt(config, "descriptionID", 0);
		isMax = Util.XmlBool(config, "isMax", false);
		isPercent = Util.XmlBool(config, "isPercent", true);
		// Every age slot is filled with 0 first, so GetAmount has a value for ages that the XML
		// omits.
		amountsByAge = new FuzzedInt[GlobalVars.NUM_AGES];
		for (int i = 0; i < GlobalVars.NUM_AGES; i++)
		{
			amountsByAge[i] = FuzzedInt.Create(ref egCoefficients, 0);
		}
		// Each config child's age attribute picks the slot, so age 3 writes index 2, and a later
		// duplicate age overwrites the earlier one.
		foreach (BXmlNode node in config.FindChild("amountsByAge").FindChildren("config"))
		{
			amountsByAge[Util.XmlInt(node, "age", 0) - 1].Set(ref egCoefficients, Util.XmlInt(node, "amount", 0));
		}
	}

	private const int FAKE_RANDOM = 123456789;
	private const uint XOR1 = 598594369;
	private const uint XOR2 = 2783962177;
	public static FuzzingCoefficients egCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = XOR1,
		xor2 = XOR2
	};
}
