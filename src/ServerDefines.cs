/// <summary>
/// Maps each listed BlobType value to a fixed lowercase name string, with any other value mapped to
/// an empty string.
/// </summary>
public class ServerDefines
{
    public static string BlobTypeToString(BlobType blobType)
    {
        switch (blobType)
        {
            case BlobType.WORLD:
                return "world";
            case BlobType.INVENTORY:
                return "inventory";
            case BlobType.CAMPAIGN:
                return "campaign";
            case BlobType.NATION:
                return "nation";
            case BlobType.ACHIEVEMENTS:
                return "achievements";
            case BlobType.ENTITIES:
                return "entities";
            case BlobType.COMPONENTS:
                return "components";
            // Any value outside the seven cases above, such as an integer cast to BlobType, yields
            // an empty string rather than an exception.
            default:
                return string.Empty;
        }
    }
}
