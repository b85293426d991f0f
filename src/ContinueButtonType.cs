/// <summary>
/// Side of a rail continue button; the rail arrow points at a LEFT button from a fixed angle.
/// </summary>
public enum ContinueButtonType
{
	none,
	LEFT,
}
