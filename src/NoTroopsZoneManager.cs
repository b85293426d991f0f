/*
 * Renders all no-troop cells as a single quad mesh and controls how visible it is. RebuildMesh
 * reads the world's no-troop cells and builds one quad per cell. Show keeps the mesh visible at a
 * fixed alpha. Pulse, either direct or started by DelayedPulse through Update, shows it at
 * ALPHA_MAX and fades it out. Hide turns it off and ends the kept-on state.
 */
using System.Collections.Generic;
using UnityEngine;
[XLua.Hotfix]
public class NoTroopsZoneManager : MonoBehaviour
{
	private static bool ENABLED = true;

	private const float ALPHA_DECAY_SPEED = 0.02f;

	private const float ALPHA_MAX = 0.2f;

	public GameObject displayObject;

	private MeshFilter m_filter;

	private MeshRenderer m_renderer;

	private List<Vector3> m_rebuildVerts;

	private List<int> m_rebuildIndices;

	private float m_zValue;

	/// <summary>
	/// Set by Show. While it is true, Pulse does nothing, so a fade cannot override a kept-on
	/// display.
	/// </summary>
	private bool m_keepOn;

	private bool m_pulse;

	private float alpha = ALPHA_MAX;

	private float m_delay;

	private bool m_inDelay;

	private void Awake()
	{
		Vector3 forwardOffset = Vector3.forward * 600f;
		m_zValue = forwardOffset.z;
		m_filter = displayObject.GetComponent<MeshFilter>();
		m_renderer = displayObject.GetComponent<MeshRenderer>();
		m_rebuildVerts = new List<Vector3>();
		m_rebuildIndices = new List<int>();
		displayObject.SetActive(false);
	}

	/// <summary>
	/// The countdown runs in Update. A delay of 0 or less pulses on the next frame.
	/// </summary>
	public void DelayedPulse(float delay)
	{
		m_delay = delay;
		m_inDelay = true;
	}

	public void Hide()
	{
		displayObject.SetActive(false);
		m_keepOn = false;
	}

	private bool IsMarked(float x, float y)
	{
		return Main.GetInstance().m_world.IsNoTroopZoneFloat(x, y);
	}

	public void Pulse()
	{
		if (ENABLED && !m_keepOn)
		{
			m_pulse = true;
			alpha = ALPHA_MAX;
			displayObject.SetActive(true);
		}
	}

	/// <summary>
	/// Clearing the mesh before assigning new vertices keeps old triangles from pointing at
	/// vertices that are no longer there.
	/// </summary>
	public void RebuildMesh()
	{
		if (m_filter.mesh == null)
		{
			m_filter.mesh = new Mesh();
		}
		Mesh mesh = m_filter.mesh;
		mesh.Clear();
		m_rebuildVerts.Clear();
		m_rebuildIndices.Clear();
		World m_world = Main.GetInstance().m_world;
		List<ushort> noTroopCells = m_world.GetNoTroopCells();
		int cellIndex = 0;
		foreach (ushort cell in noTroopCells)
		{
			int x;
			int y;
			int firstVertex;
			m_world.ConvertIndexToXY(cell, out x, out y);
			// Each cell owns four vertices. Cell 3, for example, uses vertices 12 to 15, with
			// triangles (12,13,14) and (12,14,15). This only lines up if each quad adds exactly
			// four corners in order.
			firstVertex = cellIndex * 4;
			m_rebuildIndices.Add(firstVertex);
			m_rebuildIndices.Add(firstVertex + 1);
			m_rebuildIndices.Add(firstVertex + 2);
			m_rebuildIndices.Add(firstVertex);
			m_rebuildIndices.Add(firstVertex + 2);
			m_rebuildIndices.Add(firstVertex + 3);
			Vector3[] quadCorners = m_world.ConvertWorldXYToRenderQuad(x, y, m_zValue);
			m_rebuildVerts.AddRange(quadCorners);
			cellIndex++;
		}
		mesh.vertices = m_rebuildVerts.ToArray();
		mesh.triangles = m_rebuildIndices.ToArray();
	}

	/// <summary>
	/// Leaves the mesh empty without hiding the display object.
	/// </summary>
	public void Reset()
	{
		if (m_filter.mesh == null)
		{
			m_filter.mesh = new Mesh();
		}
		Mesh mesh = m_filter.mesh;
		mesh.Clear();
		m_rebuildVerts.Clear();
		m_rebuildIndices.Clear();
		mesh.vertices = m_rebuildVerts.ToArray();
		mesh.triangles = m_rebuildIndices.ToArray();
	}

	public void Show()
	{
		Color color = m_renderer.material.color;
		color.a = 0.25f;
		m_renderer.material.color = color;
		displayObject.SetActive(true);
		m_keepOn = true;
		// Stops any running fade, so Update cannot later hide the mesh that Show made visible.
		m_pulse = false;
	}

	private void Update()
	{
		// When the countdown reaches 0, Pulse is called in the same frame, and the fade step below
		// runs right after it.
		if (m_inDelay)
		{
			if (m_delay > 0f)
			{
				m_delay -= Time.deltaTime;
			}
			else
			{
				Pulse();
				m_inDelay = false;
			}
		}
		if (m_pulse)
		{
			// The decay is per second, so a fade from 0.2 takes about 10 seconds. Pulse does not
			// set the material alpha itself; the first Update after it writes the value.
			alpha -= Time.deltaTime * ALPHA_DECAY_SPEED;
			if (alpha <= 0f)
			{
				m_pulse = false;
				displayObject.SetActive(false);
				// Returns before writing alpha, because the object is now hidden.
				return;
			}
			float a = Mathf.Clamp(alpha, 0f, 1f);
			Color color = m_renderer.material.color;
			color.a = a;
			m_renderer.material.color = color;
		}
	}
}
