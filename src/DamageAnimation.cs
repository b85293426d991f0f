/*
 * Shows a pooled "damage" sprite at a random spot on its host for one second, then returns the
 * sprite to the pool and removes itself.
 */
using Holoville.HOTween;
using UnityEngine;

public class DamageAnimation : MonoBehaviour
{
	private GameObject m_animation;

	private void Awake()
	{
		m_animation = GameObjectFactory.createSpriteByConfig("damage");
		TweenHandles th = ((!(m_animation.GetComponent<TweenHandles>() != null)) ? m_animation.AddComponent<TweenHandles>() : m_animation.GetComponent<TweenHandles>());
		m_animation.SetActive(true);
		Util.Parent(m_animation, base.gameObject);
		// The offset is a random point inside a unit circle, scaled by 25 times the body's box
		// width. A box width of 2 gives a spread of up to 50 units.
		Vector3 insideUnitSphere = Random.insideUnitSphere;
		insideUnitSphere.z = 0f;
		float x = base.GetComponent<IsoBody>().box.x;
		insideUnitSphere.Scale(new Vector3(x * 25f, x * 25f, 1f));
		m_animation.transform.localPosition = insideUnitSphere;
		m_animation.transform.localScale = Vector3.one;
		m_animation.transform.Translate(Vector3.forward * 300f);
		// The one-second interval only drives this callback, which kills the sprite's tweens
		// before pooling it.
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate
		{
			GameObjectFactory.AddToSpritePool(m_animation.name, m_animation);
			HOTween.Kill(th);
			Object.Destroy(this);
		}));
		sequence.AppendInterval(1f);
		sequence.Play();
	}
}
