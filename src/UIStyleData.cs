/// <summary>
/// Plain data holder: three colour strings and two hide flags.
/// </summary>
public class UIStyleData
{
	public string tittleTextColor;

	public string contentTextColor;

	public string bgColor;

	public bool hideSelf;

	public bool hideCorner;
}
