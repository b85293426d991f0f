/*
 * Switches a UILabel between an alternate style set in the inspector and its own original style.
 * The original gradient, effect, colour, outline, shadow and spacing are captured once into the
 * hidden real* fields, in Awake or the first SetUIActive, whichever comes first.
 * SetUIActive(false) applies the alternate fields, and SetUIActive(true) restores the captured
 * ones.
 */
using UnityEngine;

public class UILableStyle : MonoBehaviour
{
	public bool IsGrdent;

	public Color gradientTop;

	public Color gradientBottom;

	public UILabel.Effect effectStyle;

	public Color effectColor;

	public Color color;

	public Vector2 outline;

	public Vector2 shadow;

	public int spacingX;

	public int spacingY;

	[HideInInspector]
	public bool realIsGrdent;

	[HideInInspector]
	public Color realGradientTop;

	[HideInInspector]
	public Color realGradientBottom;

	[HideInInspector]
	public UILabel.Effect realEffectStyle;

	[HideInInspector]
	public Color realEffectColor;

	[HideInInspector]
	public Color realColor;

	[HideInInspector]
	public Vector2 realOutline;

	[HideInInspector]
	public Vector2 realShadow;

	[HideInInspector]
	public int realSpacingX;

	[HideInInspector]
	public int realSpacingY;

	private UILabel label;

	/// <summary>
	/// True until the original style is captured; clearing it keeps later calls from overwriting
	/// that capture with the alternate style.
	/// </summary>
	private bool m_lock = true;

	private void Awake()
	{
		this.label = base.GetComponent<UILabel>();
		if (this.label == null)
		{
			return;
		}
		if (this.m_lock)
		{
			this.SetRealLab();
		}
		this.m_lock = false;
	}

	private void SetRealLab()
	{
		this.realIsGrdent = this.label.applyGradient;
		this.realGradientTop = this.label.gradientTop;
		this.realGradientBottom = this.label.gradientBottom;
		this.realEffectStyle = this.label.effectStyle;
		this.realEffectColor = this.label.effectColor;
		this.realColor = this.label.color;
		this.realOutline = this.label.outlineEffectDistance;
		this.realShadow = this.label.shadowEffectDistance;
		this.realSpacingX = this.label.spacingX;
		this.realSpacingY = this.label.spacingY;
	}

	/// <summary>
	/// Captures the original style before writing any style, so a call that comes before Awake
	/// still records the label's own values. Does nothing when no UILabel is attached.
	/// </summary>
	public void SetUIActive(bool active)
	{
		if (this.label == null)
		{
			this.label = base.GetComponent<UILabel>();
		}
		if (this.label == null)
		{
			return;
		}
		if (this.m_lock)
		{
			this.SetRealLab();
		}
		this.m_lock = false;
		if (!active)
		{
			this.label.applyGradient = this.IsGrdent;
			this.label.gradientTop = this.gradientTop;
			this.label.gradientBottom = this.gradientBottom;
			this.label.effectStyle = this.effectStyle;
			this.label.effectColor = this.effectColor;
			this.label.color = this.color;
			this.label.outlineEffectDistance = this.outline;
			this.label.shadowEffectDistance = this.shadow;
			this.label.spacingX = this.spacingX;
			this.label.spacingY = this.spacingY;
		}
		else
		{
			this.label.applyGradient = this.realIsGrdent;
			this.label.gradientTop = this.realGradientTop;
			this.label.gradientBottom = this.realGradientBottom;
			this.label.effectStyle = this.realEffectStyle;
			this.label.effectColor = this.realEffectColor;
			this.label.color = this.realColor;
			this.label.outlineEffectDistance = this.realOutline;
			this.label.shadowEffectDistance = this.realShadow;
			this.label.spacingX = this.realSpacingX;
			this.label.spacingY = this.realSpacingY;
		}
	}
}
