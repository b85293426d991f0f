/*
 * Recolours the direct child tk2dSprites of its GameObject, replacing their RGB while keeping each
 * sprite's own alpha; deeper descendants are not touched.
 */
using UnityEngine;

public class ColorTint : MonoBehaviour {
	
	/// <summary>
	/// On destroy, children are set back to white so the tint does not outlive the component.
	/// </summary>
	void OnDestroy()
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			tk2dSprite sprite = transform.GetChild(i).GetComponent<tk2dSprite>();
			Color color = Color.white;
			
			if (sprite != null)
			{
				sprite.color = new Color(color.r, color.g, color.b, sprite.color.a);
			}
		}
	}
	/// <summary>
	/// Does the same as SetTint.
	/// </summary>
	public void ResetTint(Color color)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			tk2dSprite sprite = transform.GetChild(i).GetComponent<tk2dSprite>();
			if (sprite != null)
			{
				sprite.color = new Color(color.r, color.g, color.b, sprite.color.a); 
			}
		}
		
	}
	public void SetTint(Color color)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			tk2dSprite sprite = transform.GetChild(i).GetComponent<tk2dSprite>();
			if (sprite != null)
			{
				sprite.color = new Color(color.r, color.g, color.b, sprite.color.a); 
			}
		}
		
	}
}
