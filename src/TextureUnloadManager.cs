using UnityEngine;

/// <summary>
/// Keeps loaded textures under a memory cap by unloading the ones not in use, except those
/// marked permanent. Nothing is drawn here, so no texture is loaded through it and none ever
/// needs unloading.
/// </summary>
public class TextureUnloadManager
{
    private static TextureUnloadManager s_instance;

    public static TextureUnloadManager getInstance()
    {
        if (s_instance == null)
        {
            s_instance = new TextureUnloadManager();
        }
        return s_instance;
    }

    public void EnableWithCap(long capBytes)
    {
    }

    public void MarkAsPermanent(object owner)
    {
    }

    public void OnCloneMaterial(Material source, Material clone)
    {
    }

    public void OnResetWorld()
    {
    }

    /// <summary>
    /// Unloads the textures over the cap; with no texture loaded through the manager there is
    /// nothing to unload.
    /// </summary>
    public void FixedUpdate()
    {
    }

    /// <summary>
    /// Only textures loaded through the manager have a record, and here there are none.
    /// </summary>
    public TextureUnloadRecord DebugGetTextureUnloadRecord(Texture texture)
    {
        return null;
    }

    /// <summary>
    /// Size in memory, with a third more for the mip chain when the texture has one.
    /// </summary>
    public static int CalculateTextureSizeBytes(Texture texture)
    {
        Texture2D tex2D = texture as Texture2D;
        int bpp = tex2D != null ? GetBitsPerPixel(tex2D.format) : 32;
        long bytes = (long)texture.width * texture.height * bpp / 8;
        if (tex2D != null && tex2D.mipmapCount > 1)
        {
            bytes = bytes * 4 / 3;
        }
        return (int)bytes;
    }

    public static int GetBitsPerPixel(TextureFormat format)
    {
        switch (format)
        {
            case TextureFormat.Alpha8:
                return 8;
            case TextureFormat.ARGB4444:
                return 16;
            case TextureFormat.RGB24:
                return 24;
            default:
                return 32;
        }
    }
}
