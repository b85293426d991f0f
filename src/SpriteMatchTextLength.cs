/*
 * On every OnGUI call, stretches a sliced sprite's vertical scale to match a label's height.
 */
using UnityEngine;

public class SpriteMatchTextLength : MonoBehaviour
{
	public UILabel textToMatch;

	public UISprite slicedTexture;

	public float yOffset;

	private void OnGUI()
	{
		Vector3 localScale = this.textToMatch.transform.localScale;
		Vector2 relativeSize = this.textToMatch.relativeSize;
		Vector3 localScale2 = this.slicedTexture.transform.localScale;
		// For example, a label scale y of 20, relative height 3 and offset 10 give 70.
		localScale2.y = localScale.y * relativeSize.y + this.yOffset;
		this.slicedTexture.transform.localScale = localScale2;
		Debug.Log(localScale2.y);
	}
}
