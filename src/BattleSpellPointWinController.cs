/*
 * Shows the spell point total as "x" plus the count. When the count rises, one m_prefab instance
 * per gained point runs a HOTween sequence; each one's completion plays the particle effect,
 * refreshes the label and hands the instance back to UIPoolMgr. A count of -1 means nothing has
 * been shown yet. In that case SetSpellPoint sets the value directly, as it does for zero. Reset
 * and OnDisable return the count to -1, so the first value after re-enabling is not animated.
 */
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleSpellPointWinController : MonoBehaviour
{
	public List<UISprite> spellPoints;

	public UILabel m_totals;

	public UILabel m_nowSpell;

	/// <summary>
	/// -1 means no value has been shown yet.
	/// </summary>
	private int count = -1;

	public GameObject m_prefab;

	public GameObject particle;

	public Vector3 m_initPos;

	public Transform m_target;

	public VectorRange vectorRange;

	public float timeScale1;

	public Vector3 scale1;

	public float timeScale2;

	public Vector3 scale2;

	public float timeScale3;

	public Vector3 scale3;

	public float interval1;

	public float timeScale4;

	public Vector3 scale4;

	public float interval2;

	public float timeEnd;

	private void Awake()
	{
		// Calls UIPoolMgr.InitPoor for m_prefab with 5 and false before SetSpellPoint spawns any
		// instances.
		UIPoolMgr.InitPoor(m_prefab, 5, false);
	}

	public void Reset()
	{
		count = -1;
	}

	public void SetSpellPoint(int count)
	{
		if (count == this.count)
		{
			return;
		}
		// A drop to a value other than zero gives a negative loop start, so nothing runs and both
		// count and label stay as they were.
		if (this.count != -1 && count != 0)
		{
			for (int i = count - this.count; i > 0; i--)
			{
				// The count advances as each instance spawns, before its animation ends. Going
				// from 3 to 5 sets count to 5 at once, and both completions show x5.
				this.count++;
				GameObject obj = UIPoolMgr.InstantiateObject(base.transform, m_prefab);
				obj.transform.localScale = Vector3.zero;
				obj.transform.localPosition = m_initPos;
				StartAnimaton(obj);
			}
		}
		else
		{
			this.count = count;
			ShowSpells();
		}
	}

	/// <summary>
	/// Sets count and label at once, with no animation.
	/// </summary>
	public void UpdateSpellPoint(int count)
	{
		this.count = count;
		m_totals.text = "x" + count;
	}

	private void ShowSpells()
	{
		m_totals.text = "x" + count;
	}

	private void Update()
	{
	}

	private void StartAnimaton(GameObject obj)
	{
		// The flight point is random within vectorRange, and pos2 lies 100 units above it.
		float x = UnityEngine.Random.Range(vectorRange.leftWidth, vectorRange.rightWidth);
		float y = UnityEngine.Random.Range(vectorRange.topHeigth, vectorRange.bottomHeight);
		Vector3 vector = new Vector3(x, y);
		Vector3 pos2 = new Vector3(x, y + 100f);
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate
		{
			PlayParticle();
			ShowSpells();
			UIPoolMgr.DestroyObject(obj, m_prefab);
		}));
		sequence.Append(HOTween.To(obj.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(2f, 2f, 2f))));
		// Inserted at time 0, so it moves the instance while it grows to scale 2.
		sequence.Insert(0f, HOTween.To(obj.transform, 0.25f, new TweenParms().Prop("localPosition", vector)));
		sequence.Append(HOTween.To(obj.transform, 0.075f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f))));
		sequence.Append(HOTween.To(obj.transform, 0.075f, new TweenParms().Prop("localScale", new Vector3(2f, 2f, 2f))));
		sequence.AppendInterval(0.75f);
		sequence.Append(HOTween.To(obj.transform, 0.0050000001f, new TweenParms().Prop("localPosition", pos2)));
		sequence.Append(HOTween.To(obj.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(3.5f, 3.5f, 3.5f))));
		sequence.AppendInterval(0.1f);
		sequence.Append(HOTween.To(obj.transform, 0.125f, new TweenParms().Prop("localPosition", m_target.localPosition)));
		sequence.Insert(0f, HOTween.To(obj.transform, 0.125f, new TweenParms().Prop("localScale", Vector3.zero)));
		sequence.Play();
	}

	private void PlayParticle()
	{
		particle.SetActive(true);
		// Passing true includes inactive components on the particle object and its ancestors.
		ParticleSystem[] componentsInParent = particle.transform.GetComponentsInParent<ParticleSystem>(true);
		for (int i = 0; i < componentsInParent.Length; i++)
		{
			componentsInParent[i].Play();
		}
	}

	private void SetSpellPoints()
	{
		for (int i = 0; i < spellPoints.Count; i++)
		{
			// Sprite i is visible only when i is below count, e.g. count 3 shows indices 0 to 2.
			spellPoints[i].SetUIActive(i < count);
		}
	}

	private void OnDisable()
	{
		particle.SetActive(false);
		Reset();
	}
}
/// <summary>
/// Bounds for StartAnimaton's random point: x from leftWidth to rightWidth, y from topHeigth to
/// bottomHeight.
/// </summary>
[Serializable]
public class VectorRange
{
	public float leftWidth;

	public float rightWidth;

	public float topHeigth;

	public float bottomHeight;
}
