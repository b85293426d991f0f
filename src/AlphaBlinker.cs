/*
 * Pulses the alpha of the first tk2dSprite found under this object as a triangle wave between a
 * minimum and a maximum. The sprite is looked up once in Awake, every frame only the alpha
 * changes, and on destroy the alpha is set back to 1.
 */
using UnityEngine;

public class AlphaBlinker : MonoBehaviour
{
	public const float RESOLUTION = 512f;

	private float m_speed = 1.25f;

	private float m_minRange = 0.4f;

	private float m_maxRange = 0.7f;

	private tk2dSprite m_sprite;

	private void Awake()
	{
		m_sprite = GetComponentInChildren<tk2dSprite>();
	}

	private void OnDestroy()
	{
		if (m_sprite != null)
		{
			m_sprite.color = new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, 1f);
			m_sprite = null;
		}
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
		if (m_sprite != null)
		{
			// The phase runs from 0 to 2 once every 1/m_speed seconds. At speed 1.25 and time 0.6
			// s, 384 mod 512 gives 384, so the phase is 1.5, which folds to 0.5 and gives an alpha
			// of 0.4 + 0.3 × 0.5 = 0.55.
			float num = 2f * (Time.time * 512f * m_speed % 512f) / 512f;
			if (num > 1f)
			{
				num = 2f - num;
			}
			num = m_minRange + (m_maxRange - m_minRange) * num;
			m_sprite.color = new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, num);
		}
	}
}
