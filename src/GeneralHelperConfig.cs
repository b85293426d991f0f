/// <summary>
/// Loads a helper's initial delay, aggro range, target type, deploy count and isAttackbuild flag
/// from an XML node. The three numeric values live in FuzzedInt and FuzzedLong fields and are
/// reached only through properties that pass the shared static generalDefenderCoefficients by ref
/// to Get and Set. The static constructor sets those coefficients before the first instance is
/// built.
/// </summary>
public class GeneralHelperConfig
{
	private const int FAKE_RANDOM = 123456789;
	
	private const uint XOR1 = 1379131299u;
	private const uint XOR2 = 3022498810u;

	public GeneralHelperConfig(BXmlNode config)
	{
		// The fuzzed fields are created first because the assignments below go through property
		// setters that write into them.
		this.fuzzedAggroRange = FuzzedInt.Create(ref GeneralHelperConfig.generalDefenderCoefficients, 0);
		this.fuzzedInitialDelay = FuzzedLong.Create(ref GeneralHelperConfig.generalDefenderCoefficients, 0L);
		this.fuzzedCanDeploy = FuzzedInt.Create(ref GeneralHelperConfig.generalDefenderCoefficients, 0);
		this.initialDelay = Util.XmlDouble(config, "initialDelay", 0.0);
		this.aggroRange = Util.XmlInt(config, "aggroRange", 0);
		this.targetType = Util.XmlTagEnum(config, "targetType", TagEnum.ground_unit);
		this.canDeployCount = Util.XmlInt(config, "canDeployCount", 0);
		this.isAttackbuild = Util.XmlBool(config, "isAttackbuild", false);
	}

	public int canDeployCount
	{
		get 
		{
			return this.fuzzedCanDeploy.Get(ref generalDefenderCoefficients);
		}
		set 
		{
			this.fuzzedCanDeploy.Set(ref generalDefenderCoefficients, value);
		}
	}

	public int aggroRange
	{
		get 
		{
			return this.fuzzedAggroRange.Get(ref generalDefenderCoefficients);
		}
		set 
		{
			this.fuzzedAggroRange.Set(ref generalDefenderCoefficients, value);
		}
	}

	public double initialDelay
	{
		get 
		{
			return this.fuzzedInitialDelay.Get(ref generalDefenderCoefficients);
		}
		set 
		{
			// The cast to long drops any fraction, so setting 2.75 stores 2 and the getter then
			// returns 2.0.
			this.fuzzedInitialDelay.Set(ref generalDefenderCoefficients, (long)value);
		}
	}

	public static FuzzingCoefficients generalDefenderCoefficients;

	static GeneralHelperConfig()
	{
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 1379131299u;
		fuzzingCoefficients.xor2 = 3022498810u;
		GeneralHelperConfig.generalDefenderCoefficients = fuzzingCoefficients;
	}

	private FuzzedInt fuzzedAggroRange;

	private FuzzedLong fuzzedInitialDelay;

	private FuzzedInt fuzzedCanDeploy;

	public bool isAttackbuild;

	public TagEnum targetType;
}
