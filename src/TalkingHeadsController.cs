using UnityEngine;

/// <summary>
/// A counselor that talks during the tutorial rails. Its continue button reports the click to the
/// rails manager, which moves on when the step waits for it.
/// </summary>
public class TalkingHeadsController : MonoBehaviour
{
    public UILabel textLabel;
    public GameObject continueButton;
    public UITweener slideTween;

    private bool m_initialized;

    /// <summary>
    /// slideIn plays the entry tween again, as when the counselor changes sides.
    /// </summary>
    public void Show(string text, bool slideIn)
    {
        if (!m_initialized)
        {
            m_initialized = true;
            UIEventListener.Get(continueButton).onClick += delegate(GameObject go)
            {
                RailsMgr.Instance.OnUIClick(go);
            };
        }
        textLabel.text = text;
        bool wasShown = gameObject.activeSelf;
        gameObject.SetActive(true);
        if (slideIn || !wasShown)
        {
            slideTween.ResetToBeginning();
            slideTween.PlayForward();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowContinueButton()
    {
        continueButton.SetActive(true);
    }

    public void HideContinueButton()
    {
        continueButton.SetActive(false);
    }
}
