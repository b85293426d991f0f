/*
 * Exposes one scene label through static members, so any code can show, hide, toggle or set debug
 * text, and bubble text fires only while the display is shown. Start must run before any static
 * call, because the static methods use the label it stores.
 */
using UnityEngine;

public class DebugTextDisplay : MonoBehaviour
{
    public UILabel DebugLabel;

    private static bool m_shown;
    public static UILabel staticDebugLabel;

    // Use this for initialization
    void Start()
    {
        m_shown = false;
        this.DebugLabel.enabled = false;
        // Every Start overwrites this, so the static methods use the instance that started last.
        staticDebugLabel = this.DebugLabel;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static void FireBubbleText(string message, EntityController ec)
    {
        if (m_shown)
        {
            BubbleText.Fire(message, ec);
        }
    }

    public static void Show(bool onOff)
    {
        m_shown = onOff;
        // Show sets both the GameObject's active state and the label's enabled flag, whereas
        // Toggle flips only the enabled flag.
        staticDebugLabel.gameObject.SetActive(onOff);
        staticDebugLabel.enabled = m_shown;
    }

    public static void SetText(string text)
    {
        staticDebugLabel.text = text;
    }

    public static void Toggle()
    {
        m_shown = !m_shown;
        staticDebugLabel.enabled = m_shown;
    }
}
