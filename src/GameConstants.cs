/// <summary>
/// Fixed names the game uses for its files.
/// </summary>
public static class GameConstants
{
    public const string CACHE_BUNDLES_STORAGE_SUB_DIR = "downloadedfiles";
}
