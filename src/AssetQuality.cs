/// <summary>
/// Texture quality of the asset bundles; the name is a folder in the bundle paths.
/// </summary>
public enum AssetQuality
{
	SD,
	HD,
}
