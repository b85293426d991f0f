/*
 * Exposes alpha, scale and world y of the GameObject as properties; the three string constants
 * equal the names of the alpha_UILabel, y and alpha_UISprite properties.
 */
using UnityEngine;

public class TweenHandles : MonoBehaviour
{
	public static string ALPHA_UILABEL = "alpha_UILabel";

	public static string Y = "y";

	public static string ALPHA_UISPRITE = "alpha_UISprite";

	private UISprite m_sprite;

	/// <summary>
	/// Reads and writes the alpha of the tk2dSprite colour; the setter does nothing when no
	/// tk2dSprite is attached.
	/// </summary>
	public float alpha
	{
		get
		{
			return base.GetComponent<tk2dSprite>().color.a;
		}
		set
		{
			if (base.GetComponent<tk2dSprite>() != null)
			{
				Color color = base.GetComponent<tk2dSprite>().color;
				color.a = value;
				base.GetComponent<tk2dSprite>().color = color;
			}
		}
	}

	public float alpha_UILabel
	{
		get
		{
			return base.GetComponent<UILabel>().alpha;
		}
		set
		{
			base.GetComponent<UILabel>().alpha = value;
		}
	}

	/// <summary>
	/// Looks up the UISprite on first use and reuses it afterwards.
	/// </summary>
	public float alpha_UISprite
	{
		get
		{
			if (this.m_sprite == null)
			{
				this.m_sprite = base.GetComponent<UISprite>();
			}
			return this.m_sprite.alpha;
		}
		set
		{
			if (this.m_sprite == null)
			{
				this.m_sprite = base.GetComponent<UISprite>();
			}
			this.m_sprite.alpha = value;
		}
	}

	public Vector3 scale
	{
		get
		{
			return base.transform.localScale;
		}
		set
		{
			Vector3 localScale = base.transform.localScale;
			localScale = value;
			base.transform.localScale = localScale;
		}
	}

	public float y
	{
		get
		{
			return base.transform.position.y;
		}
		set
		{
			// Reads and writes world position; BubbleText tweens it to a world y.
			Vector3 position = base.transform.position;
			position.y = value;
			base.transform.position = position;
		}
	}
}
