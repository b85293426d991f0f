/*
 * Draws debug paths as GL lines after the camera renders. Callers register a list of isometric
 * points per key with UpdateVerts, and OnPostRender walks every registered list each frame,
 * converting the points to screen space through IsoTransform.iso2Screen. Each waypoint gets a
 * short vertical tick in the path's colour, and consecutive waypoints are joined by segments
 * coloured white or blue. The blue highlight moves along the path every five rendered frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineDebugRenderer : MonoBehaviour
{
	/// <summary>
	/// Keyed by the caller's object. Both UpdateVerts overloads write the same key into m_colors,
	/// so the colour lookup in OnPostRender finds a colour for each path.
	/// </summary>
	Dictionary<object, List<Vector3>> m_vertsByObject;
	int m_frameCounter;
	Material m_lineMaterial;
	Dictionary<object, Color> m_colors;

	// Use this for initialization
	void Awake()
	{
		m_frameCounter = 0;
		m_vertsByObject = new Dictionary<object, List<Vector3>>();
		m_colors = new Dictionary<object, Color>();
	}

	/// <summary>
	/// Builds the material once, on the first render. The hide flags keep it out of the hierarchy
	/// and out of saved scenes.
	/// </summary>
	void CreateLineMaterial() 
	{
		if( !m_lineMaterial ) 
		{
			// New unlit shader
			// - no culling
			// - no depth writing
			// - Colored vertices
			m_lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" + 
				"SubShader { Pass { " + 
				"    Blend SrcAlpha OneMinusSrcAlpha " +
				"    ZWrite Off Cull Off Fog { Mode Off } " +
				"    BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }} } }");
			m_lineMaterial.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;
			m_lineMaterial.shader.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;
		}
	}

	/// <summary>
	/// Unity calls this after the camera holding this component renders. SetPass must run before
	/// GL.Begin so that the lines use the blended material.
	/// </summary>
	void OnPostRender()
	{
		CreateLineMaterial();

		// Apply the line material
		GL.PushMatrix();

		m_lineMaterial.SetPass( 0 );

        m_frameCounter++;
        foreach (KeyValuePair<object, List<Vector3>> entry in m_vertsByObject)
        {
            Render(entry.Value, m_colors[entry.Key]);
        }
		
		GL.PopMatrix();

	}

	void Render( List<Vector3> verts, Color color)
	{
		if (verts.Count == 0)
		{
			return;
		}

		Color zColor = Color.blue;
		Color wColor = Color.white;
		// The highlight index advances every five rendered frames. For example, a frame counter of
		// 12 with 4 points gives (12/5)%4 = 2, and the i and i+1 checks below then colour verts[1]
		// blue. An index of 0 matches no vertex.
		int rotatingColorIndex = (m_frameCounter / 5) % verts.Count;
		

		GL.Begin(GL.LINES);

		Vector3 one = Vector3.zero;
		Vector3 two = Vector3.zero;

		// GL.LINES takes vertices in pairs. Each step draws a tick up from verts[i-1], then the
		// segment from verts[i-1] to verts[i].
		for (uint i = 1; i < verts.Count; i++ ) {
			// Draw lines (helpful to visualize waypoints)
			// Convert from iso to screen
			float x = 0;
			float y = 0;
			float a = 0;
			float b = 0;

			Vector3 first = verts[(int)i - 1];
			one = new Vector3(first.x + x,first.y + y, 0);
			Vector3 second = verts[(int)i];
			two = new Vector3(second.x + a,second.y + b, 0);
			
			one = IsoTransform.iso2Screen(one);
			two = IsoTransform.iso2Screen(two);
			//Draw one up from each waypoint
			GL.Color(color);
			GL.Vertex(one);
			one.y += 25;
			// Red ticks lean 5 units left and every other colour leans 5 units right. The matching
			// step below returns the point to the waypoint before the segment starts.
			if(color == Color.red)
			{
				one.x -= 5;
			}
			else
			{
				one.x += 5;
			}
			GL.Vertex(one);
            //Draw line back down so we can draw the whole path
            one.y -= 25;
            if(color == Color.red)
			{
				one.x += 5;
			}
			else
			{
				one.x -= 5;
			}

			//Color based on index
			if ( i == rotatingColorIndex )
			{
				GL.Color(zColor );
			}
			else
			{
				GL.Color(wColor );
			}
			GL.Vertex(one);

            //Color based on index
			if ( i + 1 == rotatingColorIndex )
			{
				GL.Color(zColor );
			}
			else
			{
				GL.Color(wColor );
			}
			GL.Vertex(two);             
		}
		
		//Draw last path back down
        GL.Color(color);
        // Adds the tick for the final waypoint, which the loop only reaches as a segment end.
        GL.Vertex(two);
        two.y += 25;
        if(color == Color.red)
		{
			two.x -= 5;
		}
		else
		{
			two.x += 5;
		}
        GL.Vertex(two);
        two.y -= 25;
        if(color == Color.red)
		{
			two.x += 5;
		}
		else
		{
			two.x -= 5;
		}
		
        
		
		
		GL.End();
	}

    /// <summary>
    /// Stores the list itself, so later changes by the caller show up on the next render. A
    /// repeated key replaces the earlier path, and nothing in this class removes entries. Paths
    /// registered through this overload are red.
    /// </summary>
    public void UpdateVerts(object debugObject, List<Vector3> verts)
    {
        m_vertsByObject[debugObject] = verts;
        m_colors[debugObject] = Color.red;
    }


    public void UpdateVerts(object debugObject, List<Vector3> verts, Color color)
    {
        m_vertsByObject[debugObject] = verts;
		m_colors[debugObject] = color;
    }
}
