/// <summary>
/// State of a BonusBar, returned for saving and coerced back on load.
/// </summary>
public class BonusBarData
{
	public TagEnum type;

	public double startTime;

	public int numComboCompletes;

	public int totalAmount;

	public int currentComboProgress;

    public BonusBarData()
    {
    }
}
