/// <summary>
/// Configuration class with no settings; it has only an empty constructor.
/// </summary>
public class DraggablePurchaseHelperConfig : object
{
    public DraggablePurchaseHelperConfig() : base()
    {
        return;
    }
}
