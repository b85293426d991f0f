/// <summary>
/// Distinguishes fixed sprites from animated ones; Fixed is 0 and therefore the default.
/// </summary>
public enum SpriteType
{
	Fixed,
	Animated
}
