/// <summary>
/// Plain record for a defender entry: tag type, level and amount.
/// </summary>
public class GeneralDefenderData
{
	public TagEnum type;

	public int level;

	public int amount;
}
