/*
 * Drives one slot in the blessings window. It holds the entity it shows plus that entity's name,
 * tag type and remaining time, and refreshes a sprite, a title and a timer label from them. The
 * window calls Init once, then the setters, then UpdateUI and UpdateSprite. Update re-reads the
 * entity's boost time every frame, and a click on the panel button opens the entity's info window.
 */
using UnityEngine;

public class DisplayBlessingsSlotController : MonoBehaviour
{
    public UISprite m_frontSprite;
    public UILabel m_titleLabel;
    public UILabel m_timerLabel;

    public UISprite m_textBackSprite;
    public GameObject panelButton;
    private string m_name;
    private TagEnum m_type;
    private double m_count;
    private EntityController m_ec;
    private int m_storedAlive;
    
    public bool IsBlessing { get; set; }

    public double GetCount()
    {
        return m_count;
    }

    /// <summary>
    /// A slot counts as enabled only while it has a name; the window clears a slot by setting its
    /// name to null.
    /// </summary>
    public bool GetIsEnabled()
    {
        return m_name != null;
    }

    public string GetName()
    {
        return m_name;
    }

    public TagEnum GetTagType()
    {
        return m_type;
    }

    public void Init()
    {
        if (m_frontSprite == null || m_titleLabel == null || m_timerLabel == null)
        {
            Debug.LogError("The code is looking for a UIElement that it can't find.");
        }

        m_name = null;
        m_ec = null;
        m_type = TagEnum.NULL;
        m_count = 0;

        // The click handler is hooked up only when the button has no InputHandler yet, so calling
        // Init again does not add a second subscription.
        if (panelButton.GetComponent<InputHandler>() == null)
        {
            InputHandler textInput = panelButton.AddComponent("InputHandler") as InputHandler;
            textInput.OnClickEventCallback += HandleOnClick;
        }
    }

    private void OnClick()
    {
        UpdateUI();
    }

    public void SetCount(double count)
    {
        m_count = count;
    }

    public void SetEntity(EntityController ec)
    {
        m_ec = ec;
    }

    public void SetName(string name)
    {
        m_name = name;
    }

    public void SetType(TagEnum type)
    {
        m_type = type;
    }

    private void Update()
    {
        UpdateCount();
    }

    /// <summary>
    /// Copies the entity's remaining boost time into m_count. Below 1 (for example 0.4 seconds
    /// left) it hides the timer and its back sprite; otherwise it shows the timer with the
    /// formatted time. m_ec must be set before this runs.
    /// </summary>
    public void UpdateCount()
    {
        if (m_count != m_ec.GetBoostTimeRemaining())
            m_count = m_ec.GetBoostTimeRemaining();

        if (m_count < 1)
        {
            if (m_timerLabel.gameObject.activeSelf)
            {
                m_timerLabel.gameObject.SetActive(false);
                m_textBackSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!m_timerLabel.gameObject.activeSelf)
            {
                m_timerLabel.gameObject.SetActive(true);
            }

            m_timerLabel.text = UIMarkup.GetTimeString(m_count);
        }
    }

    public void UpdateSprite()
    {
        if (m_name != null)
        {
            m_frontSprite.SetUISpriteNameUsingXmlId(m_name);
            // The sprite is drawn at 80% of its pixel-perfect size.
            WinMgr.MakePixelPerfectTimesPercent(m_frontSprite, 0.8f);
        }
    }

    public void UpdateUI()
    {
        bool enabled = GetIsEnabled();

        m_frontSprite.gameObject.SetActive(enabled);
        // The title label is hidden here, yet its text is still refreshed from the entity's
        // display name below.
        m_titleLabel.gameObject.SetActive(false);
        m_textBackSprite.gameObject.SetActive(false);

        UpdateCount();
        m_titleLabel.text = m_ec.GetDisplayName();

        UpdateSprite();
    }
	
	#region Input

    void HandleOnClick()
    {
        if (m_ec != null)
        {
            WinMgr.GetInstance().ShowInfoWin(m_ec);
        }
    }
	#endregion
}
