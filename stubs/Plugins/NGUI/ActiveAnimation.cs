// Stands in for NGUI's ActiveAnimation: plays an Animation and runs its finished delegates once it stops (at once here, where animations do not run).
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private Animation mAnim;

    private void Update()
    {
        if (mAnim != null && mAnim.isPlaying)
        {
            return;
        }
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    /// <summary>Plays the animation; the returned component reports its end. A plain Animation has no direction to play in.</summary>
    public static ActiveAnimation Play(Animation anim, Direction playDirection)
    {
        if (anim == null)
        {
            return null;
        }
        ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null)
        {
            aa = anim.gameObject.AddComponent<ActiveAnimation>();
        }
        aa.mAnim = anim;
        aa.enabled = true;
        anim.Play();
        return aa;
    }
}
