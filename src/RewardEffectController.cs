/*
 * Flies an object along a quadratic Bezier curve through path[0], path[1] and path[2] over 1.35
 * seconds, with two particle objects turned on for the flight. It then turns them off and pushes
 * the object back into the pool under its name. Init sets up all shared state and starts the
 * flight, so path needs at least three points.
 */
using UnityEngine;
using System.Collections;

public class RewardEffectController : MonoBehaviour
{
    public GameObject endParticle;

    public GameObject hangoverParticle;

    float timer = 1.35f;

    Vector3[] path;

    GameObject m_obj;


    public void Init(Vector3[] path,GameObject obj)
    {
        this.path = path;
        m_obj = obj;
        obj.SetActive(true);
        hangoverParticle.SetActive(true);
        endParticle.SetActive(true);
        StartCoroutine(DelayAdd(obj));
    }

    IEnumerator DelayHideParticle(float time)
    {
        yield return new WaitForSeconds(time);
        hangoverParticle.SetActive(false);
    }


    IEnumerator DelayAdd(GameObject obj)
    {
        float t = 0;
        float value;
        while (t <= timer)
        {
            t += Time.deltaTime;
            // Yielding before moving means each step's position is applied one frame after t
            // advances.
            yield return 1;
            if (t >= 1)
            {
                hangoverParticle.SetActive(false);
            }
            value = t / timer;
            // Weights sum to 1. At t 0.675, value 0.5 gives 0.25*p0 + 0.5*p1 + 0.25*p2.
            obj.transform.position = (1 - value) * (1 - value) * path[0] + 2 * value * (1 - value) * path[1] + value * value * path[2];
        }
        DestroyObj();
    }

    private void DestroyObj()
    {
        hangoverParticle.SetActive(false);
        endParticle.SetActive(false);
        StopAllCoroutines();
        m_obj.gameObject.SetActive(false);
        GameObjectFactory.PushGameObjectToPool(m_obj.name, m_obj);
    }
}
