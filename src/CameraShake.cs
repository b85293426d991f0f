/*
 * Jitters the object's position in its x-y plane each frame while a shake's intensity stays
 * positive. Each frame undoes the previous offset before applying a new one, so the position does
 * not drift during a shake. Shake starts or restarts a shake, and Update applies and decays it.
 */
using System;
using UnityEngine;
using XLua;

public class CameraShake : MonoBehaviour
{
	private const float DEFAULT_SHAKE_INTENSITY = 2f;

	private const float DEFAULT_SHAKE_DECAY = 12f;

	private Vector3 originalPosition;

	private float decay;

	private float intensity;

	private Vector3 m_lastShakeOffset;

	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Shake;

	private static XLua.__Gen_Hotfix_Delegate212 __Hitfix1_Shake;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;

	public CameraShake()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this);
			return;
		}
	}

	public void Shake()
	{
		if (__Hitfix0_Shake != null)
		{
			__Hitfix0_Shake(this);
			return;
		}
		// Removes the offset left by the last shaken frame, which stays applied after intensity
		// runs out. It then starts a default shake lasting about 2 / 12 ≈ 0.17 seconds.
		base.transform.position = base.transform.position - m_lastShakeOffset;
		m_lastShakeOffset = Vector3.zero;
		Shake(2f, 12f);
	}

	public void Shake(float intensity, float decay)
	{
		if (__Hitfix1_Shake != null)
		{
			__Hitfix1_Shake(this, intensity, decay);
			return;
		}
		// Unlike Shake(), this keeps the current offset in place; Update subtracts it on the next
		// shaken frame.
		this.intensity = intensity;
		this.decay = decay;
	}

	private void Update()
	{
        if (__Hitfix0_Update != null)
        {
            __Hitfix0_Update(this);
            return;
        }
        if (intensity > 0f && !GlobalVars.isInReplayPausedState)
        {
            Vector3 vector = UnityEngine.Random.insideUnitSphere * intensity;
            vector.z = 0f;
            base.transform.position = base.transform.position - m_lastShakeOffset + vector;
            m_lastShakeOffset = vector;
            // Intensity falls by decay per second, and the shake stops once it reaches zero or
            // below. A replay pause freezes both the offset and the decay.
            intensity -= decay * Time.deltaTime;
        }
    }
}
