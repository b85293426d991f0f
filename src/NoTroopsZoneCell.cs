/*
 * Draws the border of a no-troops zone for one cell. Awake creates four sprites (interior, edge
 * and two corner shapes) under a new display object and hides them. UpdateImage takes four corner
 * flags and shows exactly one of those sprites. Flipping the sprite's scale on x or y mirrors it
 * to point the right way.
 */
using UnityEngine;
[XLua.Hotfix]
public class NoTroopsZoneCell : MonoBehaviour
{
	public GameObject display;

	public GameObject current;

	/// <summary>
	/// Created in Awake and only shown through Activate, which also records the active sprite in
	/// current.
	/// </summary>
	private GameObject m_interior;

	private GameObject m_edge;

	private GameObject m_cornerV;

	private GameObject m_cornerH;

	private void Activate(GameObject go)
	{
		go.SetActive(true);
		current = go;
	}

	private void Awake()
	{
		display = new GameObject("display");
		m_interior = GameObjectFactory.createSpriteByConfig("no_troops_border_interior");
		m_interior.SetActive(false);
		Util.Parent(m_interior, display);
		m_edge = GameObjectFactory.createSpriteByConfig("no_troops_border_edge");
		m_edge.SetActive(false);
		Util.Parent(m_edge, display);
		m_cornerV = GameObjectFactory.createSpriteByConfig("no_troops_border_cornerV");
		m_cornerV.SetActive(false);
		Util.Parent(m_cornerV, display);
		m_cornerH = GameObjectFactory.createSpriteByConfig("no_troops_border_cornerH");
		m_cornerH.SetActive(false);
		Util.Parent(m_cornerH, display);
	}

	private void Reset()
	{
		m_interior.SetActive(false);
		m_edge.SetActive(false);
		m_cornerH.SetActive(false);
		m_cornerV.SetActive(false);
	}

	/// <summary>
	/// The 16 branches cover every combination of the four flags, so each call leaves exactly one
	/// sprite active. For example, ne false with nw, sw and se true shows the edge flipped on y (1,
	/// -1, 1). Diagonal pairs, single flags and no flags all fall to the interior sprite without
	/// setting its scale.
	/// </summary>
	public void UpdateImage(bool ne, bool nw, bool sw, bool se)
	{
		// Hides all four sprites first, so a sprite shown by an earlier call does not stay visible
		// beside the new one.
		Reset();
		if (ne && nw && sw && se)
		{
			Activate(m_interior);
			m_interior.GetComponent<tk2dSprite>().scale = new Vector3(1f, 1f, 1f);
		}
		else if (!ne && nw && sw && se)
		{
			Activate(m_edge);
			m_edge.GetComponent<tk2dSprite>().scale = new Vector3(1f, -1f, 1f);
		}
		else if (ne && !nw && sw && se)
		{
			Activate(m_edge);
			m_edge.GetComponent<tk2dSprite>().scale = new Vector3(-1f, -1f, 1f);
		}
		else if (!ne && !nw && sw && se)
		{
			Activate(m_cornerV);
			m_cornerV.GetComponent<tk2dSprite>().scale = new Vector3(1f, 1f, 1f);
		}
		else if (ne && nw && !sw && se)
		{
			Activate(m_edge);
			m_edge.GetComponent<tk2dSprite>().scale = new Vector3(-1f, 1f, 1f);
		}
		else if (!ne && nw && !sw && se)
		{
			Activate(m_interior);
		}
		else if (ne && !nw && !sw && se)
		{
			Activate(m_cornerH);
			m_cornerH.GetComponent<tk2dSprite>().scale = new Vector3(-1f, 1f, 1f);
		}
		else if (!ne && !nw && !sw && se)
		{
			Activate(m_interior);
		}
		else if (ne && nw && sw && !se)
		{
			Activate(m_edge);
			m_edge.GetComponent<tk2dSprite>().scale = new Vector3(1f, 1f, 1f);
		}
		else if (!ne && nw && sw && !se)
		{
			Activate(m_cornerH);
			m_cornerH.GetComponent<tk2dSprite>().scale = new Vector3(1f, 1f, 1f);
		}
		else if (ne && !nw && sw && !se)
		{
			Activate(m_interior);
		}
		else if (!ne && !nw && sw && !se)
		{
			Activate(m_interior);
		}
		else if (ne && nw && !sw && !se)
		{
			Activate(m_cornerV);
			m_cornerV.GetComponent<tk2dSprite>().scale = new Vector3(1f, -1f, 1f);
		}
		else if (!ne && nw && !sw && !se)
		{
			Activate(m_interior);
		}
		else if (ne && !nw && !sw && !se)
		{
			Activate(m_interior);
		}
		else if (!ne && !nw && !sw && !se)
		{
			Activate(m_interior);
		}
	}
}
