/// <summary>
/// Configuration type for RoadUpgradeHelper; it declares no members.
/// </summary>
public class RoadUpgradeHelperConfig {
}
