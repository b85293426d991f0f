// Stands in for NGUI's TweenTransform: moves, turns and scales the object from one transform's placement to another's.
using UnityEngine;

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Without from, nothing moves here. NGUI's TweenTransform instead starts from the object's
        // own placement.
        if (from == null || to == null)
        {
            return;
        }
        Transform t = transform;
        t.position = Vector3.Lerp(from.position, to.position, factor);
        t.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
        t.localScale = Vector3.Lerp(from.localScale, to.localScale, factor);
    }

    public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        TweenTransform comp = UITweener.Begin<TweenTransform>(go, duration);
        comp.from = from;
        comp.to = to;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
