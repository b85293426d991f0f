using System.Collections;
using UnityEngine;

public class LoadingSnakeController:MonoBehaviour
{     
    public void Hide()
    {
        transform.gameObject.GetComponent<TweenAlpha>().PlayReverse();
    }

    public void Show()
    {
        transform.gameObject.GetComponent<TweenAlpha>().PlayForward();
    }

    public void SetDuration(float ts)
    {
        // Stopping by name only affects a coroutine started by name, so this one is started by
        // name too.
        StopCoroutine("AutoCloseView");
        StartCoroutine("AutoCloseView", ts);
    }

    /// <summary>
    /// Counts whole seconds, so a duration of 2.5 closes after 3 s and zero or negative closes
    /// after 1 s.
    /// </summary>
    IEnumerator AutoCloseView(float ts)
    {
        float time  = 0;
        while (true)
        {
            yield return new WaitForSeconds(1);
            time = time + 1;
            if (time >= ts)
            {
                break;
            }
        }   
        gameObject.SetActive(false);
        StopCoroutine("AutoCloseView");
    }
}
