/// <summary>
/// Configuration type for RotatingShooterHelper; it declares no members.
/// </summary>
public class RotatingShooterHelperConfig {
}
