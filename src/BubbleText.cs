/*
 * Spawns floating text from the bubbleText UI prefab, colours and sizes its label, animates it
 * with HOTween, and then destroys it. Every instance that gets a label is added to controllers,
 * and its sequence's completion callback removes it again, so the list holds only bubbles still
 * animating. The public overloads fill in default colour and size and hand off to two private
 * workers: one for world or entity positions and one for UI layers.
 */
using UnityEngine;

using System.Collections.Generic;
using Holoville.HOTween;


public static class BubbleText
{
	private const float DEFAULT_SIZE = 50;
	/// <summary>
	/// Added to the screen y of the given location before the world bubble is placed.
	/// </summary>
	private const int Y_OFFSET = 200;
	/// <summary>
	/// How far the world bubble's handle y is tweened upward over three seconds.
	/// </summary>
	private const int Y_ANIM_DISTANCE = 100;
	private static Color DEFAULT_COLOR = Color.white;
	public static List<GameObject> controllers = new List<GameObject>();

	public static void Fire(string text, EntityController obj)
	{
		Fire(text, obj, DEFAULT_COLOR, DEFAULT_SIZE);
	}

	public static void Fire(string text, Vector3 location)
	{
		Fire(text, location, DEFAULT_COLOR, DEFAULT_SIZE);
	}

	public static void Fire(string text, EntityController obj, Color color)
	{
		Fire(text, obj, color, DEFAULT_SIZE);
	}

	/// <summary>
	/// Converts the entity's isometric body position to screen coordinates; the shared worker then
	/// applies Y_OFFSET.
	/// </summary>
	static void Fire(string text, EntityController obj, Color color, float size)
	{
		Vector3 location = IsoTransform.iso2Screen(obj.isobody.position);
		Fire(text, location, color, size);
	}

	public static void UIFire(string text, Vector3 location, string layerName)
	{
		UIFire(text, location, Color.red, 65, layerName);
	}

	/// <summary>
	/// The UI variant uses only location.y, as a rise added to the bubble's local position. The
	/// bubble moves there over 0.5 s and then the label fades over 1 s. For any layer other than
	/// UIPrefabs, the bubble is parented under the scene's UIRoot with unit scale, no rotation and
	/// zero local position.
	/// </summary>
	static void UIFire(string text, Vector3 location, Color color, float size, string layerName = "UIPrefabs")
	{
		GameObject bubbleText = WinMgr.GetInstance().uiPrefabs.bubbleText;
		bubbleText = Object.Instantiate (bubbleText) as GameObject;
		bubbleText.transform.position = Vector3.one;
		if (bubbleText != null)
		{
			int layer = LayerMask.NameToLayer(layerName);
			// Only direct children get the layer; deeper descendants keep their own.
			for (int i = 0; i < bubbleText.transform.childCount; i++)
			{
				bubbleText.transform.GetChild(i).gameObject.layer = layer;
			}
			bubbleText.layer = layer;

			if (layerName != "UIPrefabs")
			{
				bubbleText.transform.parent = Object.FindObjectOfType<UIRoot>().transform;

				bubbleText.transform.localScale = Vector3.one;

				bubbleText.transform.localEulerAngles = Vector3.zero;

				bubbleText.transform.localPosition = Vector3.zero;
			}

			bubbleText.SetActive(true);
			BubbleTextController controller = bubbleText.GetComponent<BubbleTextController>();
			// Without a controller or label there is nothing to show, so the instance is destroyed
			// before it is ever added to controllers.
			if (controller == null)
			{
				Object.Destroy(bubbleText);
				return;
			}

			UILabel l = controller.Label;
			if (l == null)
			{
				Object.Destroy(bubbleText);
				return;
			}

			l.color = color;
			l.text = text;
			l.fontSize = (int)size;

			controllers.Add(bubbleText);

			Vector3 pos = bubbleText.transform.localPosition;
			pos.y += location.y;

			TweenHandles handles = l.gameObject.AddComponent<TweenHandles>();
			// On completion the entry leaves controllers, the handle tweens are killed and the
			// bubble is destroyed.
			Sequence s = new Sequence(new SequenceParms().OnComplete(delegate {
				BubbleText.controllers.Remove(bubbleText);
				HOTween.Kill(handles);
				GameObject.Destroy(bubbleText);
			}));

			s.Append(HOTween.To (bubbleText.transform, 0.5f, new TweenParms().Prop ("localPosition", pos)));

			s.Append (HOTween.To (handles, 1.0f, new TweenParms().Prop("alpha_UILabel", 0.0f)));

			s.Play();
		}
	}

	static void Fire(string text, Vector3 location, Color color, float size)
	{
		// y is raised by Y_OFFSET and z is forced to 100, so a screen point (300, 400, 0) becomes
		// (300, 600, 100).
		location = new Vector3(location.x, location.y + Y_OFFSET, 100);	// 自定义偏移

		GameObject bubbleText = WinMgr.GetInstance().uiPrefabs.bubbleText;
		bubbleText = Object.Instantiate (bubbleText) as GameObject;
		if (bubbleText != null)
		{
			bubbleText.SetActive(true);

			bubbleText.transform.position = location; 
			BubbleTextController controller = bubbleText.GetComponent<BubbleTextController>();
			if (controller == null)
			{
				Object.Destroy(bubbleText);
				return;
			}

			UILabel l = controller.Label;
			if (l == null)
			{
				Object.Destroy(bubbleText);
				return;
			}

			l.color = color;
			l.text = text;
			l.fontSize = (int)size;

			controllers.Add(bubbleText);

			// Runs alongside the sequence below: over 3 s, the y of a new TweenHandles on the
			// bubble is tweened to the start y plus Y_ANIM_DISTANCE.
			HOTween.To (bubbleText.AddComponent<TweenHandles>(), 3, new TweenParms().Prop ("y", (bubbleText.transform.position.y + Y_ANIM_DISTANCE)));

			TweenHandles handles = l.gameObject.AddComponent<TweenHandles>();
			Sequence s = new Sequence(new SequenceParms().OnComplete(delegate {
				BubbleText.controllers.Remove(bubbleText);
				HOTween.Kill(handles);
				GameObject.Destroy(bubbleText);
			}));
			// A 2 s hold plus a 1 s fade makes the sequence last 3 s, the same length as the rise
			// tween above.
			s.AppendInterval(2.0f);
			s.Append(HOTween.To (handles, 1.0f, new TweenParms().Prop("alpha_UILabel", 0.0f)));

			s.Play();
		}
	}
}
