/// <summary>
/// What the texture unload manager keeps about a texture it loaded from a file.
/// </summary>
public class TextureUnloadRecord
{
    public string m_textureFilepath;
}
