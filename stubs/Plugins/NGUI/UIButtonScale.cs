// Stands in for NGUI's UIButtonScale: scales its object up while pressed and back when released.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
    private Vector3 mScale;
    private bool mInitDone;

    private void OnPress(bool isPressed)
    {
        if (!enabled)
        {
            return;
        }
        if (!mInitDone)
        {
            mInitDone = true;
            mScale = transform.localScale;
        }
        TweenScale.Begin(gameObject, 0.2f, isPressed ? mScale * 1.05f : mScale).method = UITweener.Method.EaseInOut;
    }
}
