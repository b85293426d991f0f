/// <summary>
/// Marks an entity as a library; the research it offers comes from the tech configs.
/// </summary>
public class LibraryHelperConfig
{
}
