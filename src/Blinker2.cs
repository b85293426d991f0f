/*
 * Pulses the brightness of every node under each direct child of this object, using a triangle
 * wave between m_minRange and m_maxRange. Each node's UILabel and tk2dSprite are cached, so the
 * component lookups run only on the first visit to a node. Disable and destroy set every node back
 * to brightness 1, and disable also clears the cache so nodes are looked up again after
 * re-enabling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Blinker2 : MonoBehaviour
{
	public const float RESOLUTION = 512f;

	private float m_speed = 1.25f;

	private float m_minRange = 0.66f;

	private float m_maxRange = 1f;

	private tk2dSprite m_sprite;
    //记录需要更新的节点的UILabel和tk2dSprite
	private Dictionary<Transform, KeyValuePair<UILabel, tk2dSprite>> cacheCompoments = new Dictionary<Transform, KeyValuePair<UILabel, tk2dSprite>>();

	private void Start()
	{
	}

	/// <summary>
	/// Walks the whole hierarchy under each direct child and sets every node's brightness to 1.
	/// </summary>
	private void ClearBrightness()
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Util.ApplyToHierarchy(base.transform.GetChild(i), delegate(Transform nodeTransform)
			{
				Util.ChangeBrightness(nodeTransform.gameObject, 1f);
			});
		}
	}

	private void OnDestroy()
	{
		ClearBrightness();
	}

	private void OnDisable()
	{
		ClearBrightness();
		cacheCompoments.Clear();
	}

	public void SetRange(float min, float max)
	{
		m_minRange = min;
		m_maxRange = max;
	}

	public void SetSpeed(float speed)
	{
		m_speed = speed;
	}

	private void Update()
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform child = base.transform.GetChild(i);
			UpdateChild(child.gameObject);
		}
	}

	private void UpdateChild(GameObject child)
	{
		// This is recomputed per child from the same Time.time, so all children pulse in step.
		// With the default range it moves between 0.66 and 1.
		float brightness = 2f * (Time.time * 512f * m_speed % 512f) / 512f;
		if (brightness > 1f)
		{
			brightness = 2f - brightness;
		}
		brightness = m_minRange + (m_maxRange - m_minRange) * brightness;
		// An exception while walking a child is logged with that child's name; the loop in Update
		// then goes on to the remaining children.
		try
		{
			Util.ApplyToHierarchy(child.transform, delegate(Transform transform)
			{
				UILabel label;
				tk2dSprite sprite;
				// Components that are absent are cached as null too, so such a node is not looked
				// up again until OnDisable clears the cache.
				if (cacheCompoments.ContainsKey(transform))
				{
					KeyValuePair<UILabel, tk2dSprite> cached = cacheCompoments[transform];
					label = cached.Key;
					sprite = cached.Value;
				}
				else
				{
					label = transform.GetComponent<UILabel>();
					sprite = transform.GetComponent<tk2dSprite>();
					cacheCompoments.Add(transform, new KeyValuePair<UILabel, tk2dSprite>(label, sprite));
				}
				Util.ChangeBrightness(label, sprite, brightness);
			});
		}
		catch (Exception ex)
		{
			DBG.Log(ex.ToString() + " unhandled_exception\" brightness_error=" + child.name, DBG.LogSeverity.ERROR);
		}
	}
}
