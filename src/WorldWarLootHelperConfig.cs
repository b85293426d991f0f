/// <summary>
/// A class with no fields, methods or base type declared.
/// </summary>
public class WorldWarLootHelperConfig {

}
