using UnityEngine;
using XLua;

/// <summary>
/// Builds flat quads centred on their own origin; every call allocates a new Mesh, and
/// createColoredSprite also a new Material.
/// </summary>
public class MeshUtil{
	public static GameObject createColoredSprite(float width, float height, Color color){
		//Create the 'SpriteTilingQuad' gameobject
		GameObject thisSprite = createQuad(width, height, false);

		// Each sprite gets its own Material instance, so changing one sprite's colour never
		// recolours another.
		Material tempMat = new Material(Shader.Find("Transparent/Diffuse"));
		thisSprite.transform.renderer.material = tempMat;
		thisSprite.transform.renderer.material.color = color;

		//return the image to whatever function is calling it
		return thisSprite;
	}


	public static GameObject createQuad(float width, float height, bool selectable = false){
		Mesh m = new Mesh();


		// Half of each size on either side puts the pivot at the centre: width 2, height 1 gives
		// corners at x ±1, y ±0.5.
		float deltaPivot = 0.5f;

		//set the mesh verticies
		//NOTE: defining the quad's center point
		m.vertices =new Vector3[]{new Vector3(width*deltaPivot, height*deltaPivot, 0), new Vector3(width*deltaPivot, -height*deltaPivot, 0), new Vector3(-width*deltaPivot, height*deltaPivot, 0), new Vector3(-width*deltaPivot,-height*deltaPivot, 0)};

		//assign the UV map for the texture(s)
		//NOTE: applies the _MainTex to the quad
		m.uv =new Vector2[]{new Vector2 (1.0f, 1.0f), new Vector2 (1.0f, 0), new Vector2 (0, 1.0f), new Vector2 (0, 0)};
		
		//vertex patterns for face orientation
		//NOTE: defines where to assign the verticies above
		m.triangles = new int[] {0,1,2,2,1,3};
		
		//Create the 'SpriteTilingQuad' gameobject
		GameObject thisSprite = new GameObject();
		thisSprite.AddComponent("MeshRenderer");
		thisSprite.AddComponent("MeshFilter");
		thisSprite.GetComponent<MeshFilter>().mesh = m;
		thisSprite.GetComponent<MeshRenderer>().castShadows = false;
		thisSprite.GetComponent<MeshRenderer>().receiveShadows = false;
		if (selectable) {
			thisSprite.AddComponent("BoxCollider");
			// The collider matches the quad's face and has zero depth.
			thisSprite.GetComponent<BoxCollider>().size = new Vector3(width,height,0);
		}
		
		// Normals depend on both vertices and triangles, so this must run after both are assigned.
		m.RecalculateNormals();

		//return the image to whatever function is calling it
		return thisSprite;
	}
}
