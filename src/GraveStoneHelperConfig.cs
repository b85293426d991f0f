/// <summary>
/// Carries no settings; the constructor leaves the object without state.
/// </summary>
public class GraveStoneHelperConfig {
    public GraveStoneHelperConfig() {
        
    }
}
