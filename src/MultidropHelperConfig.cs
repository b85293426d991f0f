/// <summary>
/// Empty serializable config for the multidrop helper; it holds no settings.
/// </summary>
[System.Serializable]
public class MultidropHelperConfig
{
    public MultidropHelperConfig()
    {
    }
}
