/*
 * Plays a single blip on a GameObjectGroup: its scale tweens to 1.1 over 0.1 s and then back to 1
 * over another 0.1 s.
 */
using Holoville.HOTween;

public class BlipScaler
{
	private Sequence m_sequence;

	private GameObjectGroup m_target;

	public void Start(GameObjectGroup target)
	{
		if (m_target != null)
		{
			// Puts the previous target back to scale 1 first, so an interrupted blip doesn't leave
			// it enlarged.
			m_target.scale = 1f;
		}
		m_target = target;
		if (m_sequence != null)
		{
			m_sequence.Kill();
		}
		m_sequence = new Sequence();
		m_sequence.Append(HOTween.To(m_target, 1f / 10f, new TweenParms().Prop("scale", 1.1f)));
		m_sequence.Append(HOTween.To(m_target, 1f / 10f, new TweenParms().Prop("scale", 1f)));
		m_sequence.Play();
	}
}
