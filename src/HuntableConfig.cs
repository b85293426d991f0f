/// <summary>
/// Holds one huntable entry's settings loaded from an XML node: citizens consumed, hunt and harvest
/// times, resource key, reward amount and health. The citizen count and reward amount are not
/// stored as plain ints but in FuzzedInt fields, read and written through the static
/// huntCoefficients shared by all instances, which the static constructor seeds before any instance
/// exists. The constructor, the factory and each property accessor first check their own static
/// XLua hotfix delegate, and when one is set it runs instead of the built-in body.
/// </summary>
public class HuntableConfig
{
	public HuntableConfig()
	{
		// The fuzzed fields are created before the hotfix delegate runs, so a delegate sees them
		// initialized.
		this.fuzzedCitizens = FuzzedInt.Create(ref HuntableConfig.huntCoefficients, 0);
		this.fuzzedAmount = FuzzedInt.Create(ref HuntableConfig.huntCoefficients, 0);
		if (HuntableConfig._c__Hitfix0_ctor != null)
		{
			HuntableConfig._c__Hitfix0_ctor.Invoke(this);
		}
	}

	static HuntableConfig()
	{
		// Seeds the shared coefficients with the same values as the private constants below.
		HuntableConfig.huntCoefficients.random = 123456789;
		HuntableConfig.huntCoefficients.xor1 = 2470826925u;
		HuntableConfig.huntCoefficients.xor2 = 4260971738u;
	}

	public static HuntableConfig GetByXml(BXmlNode xml)
	{
		if (HuntableConfig.__Hitfix0_GetByXml != null)
		{
			return HuntableConfig.__Hitfix0_GetByXml.Invoke(xml);
		}
		// Each Util call names an XML key and a fallback value; the two fuzzed properties go
		// through their setters into the FuzzedInt fields.
		return new HuntableConfig
		{
			numCitizensConsumed = Util.XmlInt(xml, "numCitizens", 0),
			totalHuntTime = Util.XmlFloat(xml, "totalTime", 0f),
			totalHarvestTime = Util.XmlFloat(xml, "harvestTime", 0f),
			resourceKey = Util.XmlTagEnum(xml, "resourceKey", TagEnum.NULL),
			rewardAmount = Util.XmlInt(xml, "amount", 0),
			maxHealth = Util.XmlInt(xml, "health", 0)
		};
	}

	public int numCitizensConsumed
	{
		get
		{
			if (HuntableConfig.__Hitfix0_get_numCitizensConsumed != null)
			{
				return HuntableConfig.__Hitfix0_get_numCitizensConsumed.Invoke(this);
			}
			return this.fuzzedCitizens.Get(ref HuntableConfig.huntCoefficients);
		}
		set
		{
			if (HuntableConfig.__Hitfix0_set_numCitizensConsumed != null)
			{
				HuntableConfig.__Hitfix0_set_numCitizensConsumed.Invoke(this, value);
				return;
			}
			this.fuzzedCitizens.Set(ref HuntableConfig.huntCoefficients, value);
		}
	}

	public int rewardAmount
	{
		get
		{
			if (HuntableConfig.__Hitfix0_get_rewardAmount != null)
			{
				return HuntableConfig.__Hitfix0_get_rewardAmount.Invoke(this);
			}
			return this.fuzzedAmount.Get(ref HuntableConfig.huntCoefficients);
		}
		set
		{
			if (HuntableConfig.__Hitfix0_set_rewardAmount != null)
			{
				HuntableConfig.__Hitfix0_set_rewardAmount.Invoke(this, value);
				return;
			}
			this.fuzzedAmount.Set(ref HuntableConfig.huntCoefficients, value);
		}
	}

	/// <summary>
	/// Shared by every instance and passed by ref to every FuzzedInt call here.
	/// </summary>
	public static FuzzingCoefficients huntCoefficients;

	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 2470826925u;

	private const uint XOR2 = 4260971738u;

	public float totalHuntTime;

	public float totalHarvestTime;

	public TagEnum resourceKey;

	public int maxHealth;

	private FuzzedInt fuzzedCitizens;

	private FuzzedInt fuzzedAmount;

	/// <summary>
	/// Hotfix hooks: null means the built-in code runs.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate252 __Hitfix0_GetByXml;

	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_numCitizensConsumed;

	private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_numCitizensConsumed;

	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_rewardAmount;

	private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_rewardAmount;
}
