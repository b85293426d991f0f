/*
 * Keeps a material for drawing colored lines, built from inline shader source with alpha blending
 * and no depth writes, culling or fog when none is assigned; on start it calls a log routine.
 */
using UnityEngine;

public class WorldDebug : MonoBehaviour
{
    public Material m_lineMaterial;
    
    #region OpenGL Drawing
    void CreateLineMaterial()
    {
        // Only builds when no material is assigned, so a material set in the Inspector is kept.
        if( !m_lineMaterial )
        {
            m_lineMaterial = new Material( "Shader \"Lines/Colored Blended\" {" +
                "SubShader { Pass { " +
                "    Blend SrcAlpha OneMinusSrcAlpha " +
                "    ZWrite Off Cull Off Fog { Mode Off } " +
                "    BindChannels {" +
                "      Bind \"vertex\", vertex Bind \"color\", color }" +
                "} } }" );
            // HideAndDontSave keeps the generated material and shader out of the hierarchy and out
            // of saved scenes.
            m_lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            m_lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }
    #endregion
    #region Log Window
    void Start()
    {
        PrintLog();
    }

    void Update()
    {
      
    }

    void PrintLog()
    {
       
    }
    #endregion
}
