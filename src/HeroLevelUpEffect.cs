/*
 * Drives the level-up popup. Set fills the texture and label, Play starts every tween forward and
 * shows the object and its particle, and Reset rewinds the tweens and hides both. Every reference
 * is null-checked, so a prefab may leave any of them unassigned. Call Reset before Play to replay
 * the effect from the start.
 */
using UnityEngine;

public class HeroLevelUpEffect : MonoBehaviour {

    public UITexture sp;
    public UILabel lab;

    //hide Alpha->scale effect
    public TweenAlpha ta1;
    public TweenScale ts1;

    //scale-> alpha effect
    public TweenAlpha ts2;
    public TweenPosition tp2;

    public GameObject particle;

    public void Set(string spriteName, string text)
    {
        if(sp != null)
        {
            sp.SetTexture(spriteName);
        }
        if(lab != null)
        {
            lab.text = text;
        }
    }

    /// <summary>
    /// The tweens are started before the object is activated, and the particle is shown last.
    /// </summary>
    public void Play()
    {
        if(ta1 != null && ta1 != null)
        {
            ta1.PlayForward();
        }

        if(ts1 != null)
        {
            ts1.PlayForward();
        }

        if(ts2 != null)
        {
            ts2.PlayForward();
        }

        if(tp2 != null)
        {
            tp2.PlayForward();
        }
        gameObject.SetActive(true);
        if(particle != null)
        {
            particle.SetActive(true);
        }
    }

    /// <summary>
    /// The tweens are rewound to their start values before the object and particle are hidden, so
    /// the next Play begins from the first frame.
    /// </summary>
    public void Reset()
    {
        if(ta1 != null)
        {
            ta1.ResetToBeginning();
        }

        if(ts1 != null)
        {
            ts1.ResetToBeginning();
        }
        
        if(ts2 != null)
        {
            ts2.ResetToBeginning();
        }
        
        if(tp2 != null)
        {
            tp2.ResetToBeginning();
        }
        gameObject.SetActive(false);
        if(particle != null)
        {
            particle.SetActive(false);
        }
    }

}
