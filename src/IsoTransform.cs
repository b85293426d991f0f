/*
 * Converts between isometric game coordinates and screen coordinates through a lazily created
 * shared instance. Its matrices are built once from a temporary Unity GameObject that is scaled by
 * 88 and rotated 43° about x and 45° about z. The static wrappers go through getInstance, so the
 * first conversion call creates that object.
 */
using UnityEngine;

public class IsoTransform
{
	const float UNIT_SCALE = 88.0f;

	static IsoTransform	m_instance = null;
	
	public Matrix4x4 transformMatrix;
	public Matrix4x4 inverseTransformMatrix;

	public IsoTransform()
	{
		GameObject gameObject = new GameObject();
		gameObject.transform.localScale = new Vector3(UNIT_SCALE, UNIT_SCALE, UNIT_SCALE);
		gameObject.transform.Rotate(new Vector3(43, 0, 45));
		transformMatrix = gameObject.transform.localToWorldMatrix;
		inverseTransformMatrix = transformMatrix;
		GameObject.Destroy(gameObject);
		// The inverse comes from the forward matrix with its third column set to (0,0,1), so
		// screen z has no effect on the x and y that screenToIso returns.
		inverseTransformMatrix = transformMatrix;
		inverseTransformMatrix.m02 = 0;
		inverseTransformMatrix.m12 = 0;
		inverseTransformMatrix.m22 = 1;
		inverseTransformMatrix = inverseTransformMatrix.inverse;
	}

	public static IsoTransform getInstance()
	{
		if(m_instance == null)
		{
			m_instance = new IsoTransform();
		}
		return m_instance;
	}
	
	public static Vector3 iso2Screen(Vector3 gamePos)
	{
		return getInstance().isoToScreen(gamePos);
	}
	
	public Vector3 isoToScreen(Vector3 gamePos)
	{
		Vector3 worldPos = transformMatrix.MultiplyVector(gamePos);

		// Screen z is 4 × (x + y + z) of the game position, so (1,2,0) gives 12.
		return new Vector3(worldPos.x, worldPos.y, (gamePos.y + gamePos.x + gamePos.z) * 4f);
	}

	public static Vector3 screen2Iso(Vector3 screenPos)
	{
		return getInstance().screenToIso(screenPos);
	}
	
	public Vector3 screenToIso(Vector3 screenPos)
	{
		var isoGlobal = inverseTransformMatrix.MultiplyVector(screenPos);

		return new Vector3(isoGlobal.x, isoGlobal.y, 0);
	}
}
