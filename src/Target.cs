/*
 * Shows a pooled marker sprite under this object, sized from its base bounds, holds it for one
 * second, fades its alpha to zero over 0.25 seconds, then returns it to the pool and removes this
 * component.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// 目标点，用于地图上指定点
/// </summary>
public class Target : MonoBehaviour
{
    private GameObject circle; 

    private void Awake()
    {
        circle = GameObjectFactory.createSpriteByConfig("moveToImage");

        TweenHandles th = circle.GetComponent<TweenHandles>() != null ? circle.GetComponent<TweenHandles>() : circle.AddComponent<TweenHandles>();
        // The fade ends at alpha 0 before pooling, so a reused sprite must be reset to visible.
        th.alpha = 1.0f;
        circle.SetActive(true);

        Util.Parent(circle, gameObject);
        circle.transform.localPosition = Vector3.zero;

        Bounds b = gameObject.GetComponent<IsoBody>().GetBaseBounds();
        circle.transform.Translate(Vector3.forward * 300f);
        // Scale is half the base extents, e.g. extents.x of 40 gives 20 on x and y.
        circle.transform.localScale = new Vector3(b.extents.x * 0.5f, b.extents.x * 0.5f, 1);

        Sequence s = new Sequence(new SequenceParms().OnComplete((TweenDelegate.TweenCallback)delegate
        {
            GameObjectFactory.AddToSpritePool(circle.name, circle);
            // Clearing the field stops OnDestroy from pooling the sprite a second time.
            circle = null;
            HOTween.Kill(th);
            UnityEngine.Object.Destroy(this);
        }));

        s.AppendInterval(1.0f);
        s.Append(HOTween.To(th, 0.25f, new TweenParms().Prop("alpha", 0f)));
        s.Play();
    }

    private void OnDestroy()
    {
        // Only pools the sprite when this component is destroyed before the fade finishes.
        if (circle != null)
            GameObjectFactory.AddToSpritePool(circle.name, circle);
    }
}
