using UnityEngine;

public class TweenScrollView : UITweener
{
	/// <summary>
	/// Level value that will be exposed via Tweening functionality. It will be affecting UIScrollView value.
	/// </summary>
	public float value { get {return mScroll.transform.localPosition.x;} set { if(mScroll!=null) {Vector3 oldValue = mScroll.transform.localPosition; float diff = value - oldValue.x; mScroll.MoveRelative(new Vector3(diff,0f,0f));}} }
	
	// Start and end values
	public float from = 0f;
	public float to = 1f;
		

    UIScrollView mScroll;

	void Awake() { mScroll = GetComponent<UIScrollView>(); }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenScrollView Begin(GameObject go, float duration, float pos)
    {
        TweenScrollView comp = UITweener.Begin<TweenScrollView>(go, duration);
        // Both ends are relative to the current position: pos is an offset, so from 120 with pos
        // -50 tweens to 70.
        comp.from = comp.value;
        comp.to = comp.value + pos;

        // A zero or negative duration jumps straight to the end and disables the tweener.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }


	/// <summary>
	/// Tween callback function
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { value = from * (1f-factor) + to * factor; }
}
