/*
 * Renders a texture to disk as a JPG file. The first overload draws the source through a material
 * built from the given shader into a temporary ARGB32 render texture of the same size, then hands
 * it to the second overload, which reads the pixels back from the active render target, encodes
 * them as JPG and writes "<contents>/<jpgName>.jpg", creating the folder if needed.
 */
using UnityEngine;
using System.IO;

public class SaveTextureToJpg
{
    public Shader outShader=null;
    public Texture inputTex = null;

    public bool SaveRenderTextureToJPG(Texture inputTex, Shader outputShader, string contents, string jpgName)
    {
        RenderTexture temp = RenderTexture.GetTemporary(inputTex.width, inputTex.height, 0, RenderTextureFormat.ARGB32);

        Material efshaderMaterial = new Material(outputShader);
        Graphics.Blit(inputTex, temp, efshaderMaterial);
        // The temporary texture must stay allocated until the pixels are read and written, so it
        // is released only after this call.
        bool b= SaveRenderTextureToJPG(temp, contents, jpgName);

        RenderTexture.ReleaseTemporary(temp);

        return b;
        
    }

    public bool SaveRenderTextureToJPG(RenderTexture rt, string contents, string jpgName)
    {
        RenderTexture prev = RenderTexture.active;
        // ReadPixels reads from the active render texture, so rt is made active here and the
        // previous one is restored at the end.
        RenderTexture.active = rt;
        Texture2D png = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        png.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        byte[] bytes = png.EncodeToJPG();

        if (!Directory.Exists(contents))
        {
            Directory.CreateDirectory(contents);
        }

        // FileMode.Create replaces any existing file with the same name.
        FileStream file = File.Open(contents + "/" + jpgName + ".jpg", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(bytes);
        file.Close();

        Object.DestroyImmediate(png);
        png = null;
        RenderTexture.active = prev;

        return true;
    }

}
