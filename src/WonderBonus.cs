
/// <summary>
/// 
/// Refund vs Rewards
///
/// Refunds are money put into your account when you demolish a building
/// YOU GET A FULL AMOUNT BACK
///
/// Rewards are what you get when you flip a wonder
///
///
/// </summary>
public class WonderBonus {
	
	public static FuzzingCoefficients wbCoefficients;
	
	private const int FAKE_RANDOM = 123456789;
	private const uint XOR1 = 598594369u;
	private const uint XOR2 = 2783962177u;
	
    public TagEnum bonusType;
    FuzzedInt fuzzedAmount;
	/// <summary>
	/// Flat bonus rewards for all ages and all levels
	/// </summary>
	public FuzzedInt[] amountsByAge;
	/// <summary>
	/// Corresponds to how much you get for different ages (interacts with amountsByLevel)
	/// </summary>
	public FuzzedInt[] amountsByAgeOutSize;
	/// <summary>
	/// Corresponds to how much you are multiplying your outsized rewards by (interacts with amountsByAge)
	/// </summary>
	public float[] amountsByLevel;
    public TagEnum rewardType;
	public TagEnum key;
	public int descriptionID;
	public bool isMax, isPercent;
	
	static WonderBonus(){
		wbCoefficients = new FuzzingCoefficients(){ random=FAKE_RANDOM,xor1=XOR1,xor2=XOR2 };
	}
	
    /// <summary>
    /// Reads one bonus from config. Age entries use 1-based "age" and level entries use 1-based
    /// "level"; values outside 1..NUM_AGES and 1..5 overflow the arrays.
    /// </summary>
    public WonderBonus(BXmlNode bonusConfig)
    {
		// Must come before "amount" is assigned, because that property writes into fuzzedAmount.
		fuzzedAmount = FuzzedInt.Create(ref wbCoefficients, 0);
		
        bonusType = Util.XmlTagEnumNoEdit(bonusConfig, "bonusType");
        key = Util.XmlTagEnum(bonusConfig, "key", TagEnum.NULL);
        amount = Util.XmlInt(bonusConfig, "amount", 0);
        rewardType = Util.XmlTagEnum(bonusConfig, "rewardType", TagEnum.NULL);
		descriptionID = Util.XmlInt(bonusConfig, "descriptionID", 0);
        isMax = Util.XmlBool(bonusConfig, "isMax", false);
        isPercent = Util.XmlBool(bonusConfig, "isPercent", true);
		
		amountsByAge = new FuzzedInt[GlobalVars.NUM_AGES];
		amountsByAgeOutSize = new FuzzedInt[GlobalVars.NUM_AGES];
		for (int i = 0; i < GlobalVars.NUM_AGES; i++) {
			amountsByAge[i] = FuzzedInt.Create(ref wbCoefficients, 0);
			amountsByAgeOutSize[i] = FuzzedInt.Create(ref wbCoefficients, 0);
		}

		foreach (BXmlNode curNode in bonusConfig.FindChild("amountsByAge").FindChildren("config"))
		{
			amountsByAge[Util.XmlInt(curNode, "age")-1].Set(ref wbCoefficients,Util.XmlInt(curNode, "amount"));
			// Both arrays start equal. SetAmountsAge rescales only the out-size copy, using
			// amountsByAge as the base.
			amountsByAgeOutSize[Util.XmlInt(curNode, "age")-1].Set(ref wbCoefficients,Util.XmlInt(curNode, "amount"));
		}
		
		//Add levels
		amountsByLevel = new float[5]; //stays at 5 for now
		for(int ii=0; ii<5; ii++){
			amountsByLevel[ii] = 0;
		}
		int count = 0;
		foreach (BXmlNode curNode in bonusConfig.FindChild("amountsByLevel").FindChildren("config"))
		{
			amountsByLevel[Util.XmlInt(curNode, "level")-1] = Util.XmlFloat(curNode, "amount");
			count++;
		}
		// Without level entries, every level uses the flat "amount", for example amount 10 gives
		// {10,10,10,10,10}.
		if(count == 0) { //none at all, let's replace with non-outsize amounts
			for(int ii=0; ii<5; ii++){
				amountsByLevel[ii] = amount;
			}
		}
    }
    
	/// <summary>
	/// Levels below 1 are clamped to 1. Levels above 5 are not clamped and overflow the array.
	/// </summary>
	public float GetAmountByLevel(int level) { //multiplies what you get for that level
		//Clamp for minimum, ones above 5 don't exist
		if (level < 1)
			level = 1;
		
		return amountsByLevel[level - 1]; //-1 because indices start at 0, but levels start at 1
	}
	
	public int GetAmount(int age) { //simply gets the amount based on what you are getting for your age
		return amountsByAgeOutSize[age - 1].Get(ref wbCoefficients);
	}
	
	/// <summary>
	/// Rescales from the unscaled base each time, so calls don't stack. Base 200 with a factor of
	/// 1.5 gives 300, and 0.33 gives 66 because the cast truncates.
	/// </summary>
	public void SetAmountsAge(float amount){
		for(int i=0; i<amountsByAge.Length; i++){
			amountsByAgeOutSize[i].Set(ref wbCoefficients, (int)(amountsByAge[i].Get(ref wbCoefficients)*amount));
		}
	}
	
	public int amount {
		get { return fuzzedAmount.Get(ref wbCoefficients); }
		set { fuzzedAmount.Set(ref wbCoefficients,value); }
	}
}
