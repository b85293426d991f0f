/*
 * Swings a named numeric property of a GameObjectGroup back and forth using HOTween. Each Start
 * builds a looping sequence that tweens the property to m_min and then to m_max, each step taking
 * m_speed seconds. Stop resets the group and kills the sequence.
 */
using Holoville.HOTween;

public class Blinker
{
	private Sequence m_sequence;

	private GameObjectGroup m_goGroup;

	private string m_property;

	private float m_speed;

	private float m_max;

	private float m_min;

	private Blinker()
	{
	}

	public Blinker(string property, float speed, float max, float min)
	{
		init(property, speed, max, min);
	}

	private void init(string property, float speed, float max, float min)
	{
		m_property = property;
		m_speed = speed;
		m_max = max;
		m_min = min;
	}

	public void Start(GameObjectGroup goGroup)
	{
		// Kills any tweens still running on the old group before it is replaced, so they don't
		// keep driving it.
		if (m_goGroup != null)
		{
			HOTween.Kill(m_goGroup);
		}
		m_goGroup = goGroup;
		if (m_sequence != null)
		{
			m_sequence.Kill();
		}
		m_sequence = new Sequence();
		m_sequence.Append(HOTween.To(m_goGroup, m_speed, new TweenParms().Prop(m_property, m_min)));
		m_sequence.Append(HOTween.To(m_goGroup, m_speed, new TweenParms().Prop(m_property, m_max)));
		// A value of -1 makes the sequence loop without end, so it runs until a later Start or
		// Stop kills it.
		m_sequence.loops = -1;
		m_sequence.Play();
	}

	public void Stop()
	{
		if (m_goGroup != null)
		{
			m_goGroup.reset();
		}
		if (m_sequence != null)
		{
			m_sequence.Kill();
		}
	}
}
