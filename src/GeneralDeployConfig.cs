/// <summary>
/// Reads a deploy count and an isAttackbuild flag from an XML node, keeping the count inside a
/// FuzzedInt that is read and written through the class-wide generalDeployCoefficients. The static
/// constructor fills those coefficients before any instance exists, and the instance constructor
/// creates the FuzzedInt before assigning the parsed count through canDeployCount.
/// </summary>
public class GeneralDeployConfig
{
	private const int FAKE_RANDOM = 123456789;
	
	private const uint XOR1 = 3136509603u;
	private const uint XOR2 = 3030860543u;
	public static FuzzingCoefficients generalDeployCoefficients;

	public GeneralDeployConfig(BXmlNode config)
	{
		this.fuzzedCanDeploy = FuzzedInt.Create(ref GeneralDeployConfig.generalDeployCoefficients, 0);
		this.canDeployCount = Util.XmlInt(config, "canDeployCount", 0);
		this.isAttackbuild = Util.XmlBool(config, "isAttackbuild", false);
	}
	
	static GeneralDeployConfig()
	{
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 3136509603u;
		fuzzingCoefficients.xor2 = 3030860543u;
		GeneralDeployConfig.generalDeployCoefficients = fuzzingCoefficients;
	}

	public int canDeployCount
	{
		get 
		{
			return this.fuzzedCanDeploy.Get(ref generalDeployCoefficients);
		}
		set 
		{
			this.fuzzedCanDeploy.Set(ref generalDeployCoefficients, value);
		}
	}

	private FuzzedInt fuzzedCanDeploy;

	public bool isAttackbuild;
}
