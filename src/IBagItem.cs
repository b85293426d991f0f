/// <summary>
/// An item the bag holds.
/// </summary>
public interface IBagItem
{
}
