/*
 * Shows one action button. FixedUpdate re-runs UpdateUI every physics step while data is set, so
 * the cost colouring, dimming and enabled state follow live resources. SetData must be called
 * first: it stores the data, wires the click to the action and clears the hiding flag. Setting
 * IsHiding to true freezes the display while the icon fades out.
 */
using UnityEngine;

public class ActionIconController : MonoBehaviour
{
	public UILabel actionLabel;

	public UILabel amountLabel;

	public UISprite icon;

	public UISprite costbackSprite;

	public UIPanel panel;

	public InputHandler inputHandler;

    public Animation appearAnimation;

	private ActionIconData m_data;

	private bool m_isHiding;

	private UIImageButton m_imageButton;

    public ActionIconController()
    {
    }

    void FixedUpdate()
	{
        if (m_data != null)
		{
			UpdateUI();
		}
	}

	public string GetTitle()
	{
        return m_data.title;
	}

	public void SetData(ActionIconData actionIconData, UIImageButton button)
	{
        m_data = actionIconData;
		// The click runs the action. If a rails flag is set, it then clears that flag and sends
		// one "post_rails" tutorial event.
		inputHandler.OnClickAction = delegate
		{
			DBG.AddEventHistory("action: " + actionIconData.title + " " + actionIconData.ent.name);
			actionIconData.action();
			if (RailsMgr.Instance.omniataNextAction)
			{
				RailsMgr.Instance.omniataNextAction = false;
				Analytics.Platform.FTUEEvent("post_rails");
			}
		};
		m_isHiding = false;
		m_imageButton = button;
		UpdateUI();
	}

	public void UpdateUI()
	{
        if (m_isHiding)
		{
			return;
		}
		string costText = string.Empty;
		// The backing starts hidden, and each cost part that adds text shows it at 0.8.
		costbackSprite.alpha = 0f;
		if (m_data.costType != 0)
		{
			// An unaffordable cost is prefixed with the error colour, and the "[-]" appended later
			// ends that colour run in NGUI markup.
			if (Main.GetInstance().pm.GetTotalStat(m_data.costType) < m_data.cost)
			{
				costText += UIMarkup.errorColor;
				costbackSprite.alpha = 0.8f;
			}
			// A gem cost of exactly zero is shown as the localized free text instead of a number.
			if (m_data.costType == TagEnum.GEMS && m_data.cost == 0f)
			{
				costText += Main.GetInstance().miscMessagesMgr.GetWithLoc("action_free");
				costbackSprite.alpha = 0.8f;
			}
			else
			{
				costText = costText + NumericFormatter.ToDelimitedString(m_data.cost) + "[-]" + UIMarkup.GetResourceTextIcon(m_data.costType);
				costbackSprite.alpha = 0.8f;
			}
		}
		if (m_data.citizensConsumed > 0)
		{
			// While rails are enabled, a shortage of citizens is not coloured as an error.
			if (Main.GetInstance().citizenManager.GetNumCitizensAvailable() < m_data.citizensConsumed && !RailsMgr.Instance.IsEnabled())
			{
				costText += UIMarkup.errorColor;
				costbackSprite.alpha = 0.8f;
			}
			costText = costText + " " + NumericFormatter.ToDelimitedString(m_data.citizensConsumed) + "[-]" + UIMarkup.buildersIcon;
			costbackSprite.alpha = 0.8f;
		}
		if (m_data.time > 0.0)
		{
			costText = costText + UIMarkup.timeIcon + UIMarkup.GetTimeString(m_data.time);
			costbackSprite.alpha = 0.8f;
		}
		amountLabel.text = costText;
		string titleText = string.Empty;
		float alpha = 1f;
		// A null canDo counts as doable. When canDo returns false, the icon and both labels drop
		// to half alpha and the button is disabled. The backing shows at 0.4 only if there is cost
		// text.
		if (m_data.canDo != null && !m_data.canDo())
		{
			alpha = 0.5f;
			if (amountLabel.text == string.Empty)
			{
				costbackSprite.alpha = 0f;
			}
			else
			{
				costbackSprite.alpha = 0.4f;
			}
			if (m_imageButton != null)
			{
				m_imageButton.isEnabled = false;
			}
		}
		else if (m_imageButton != null)
		{
			m_imageButton.isEnabled = true;
		}
		icon.alpha = alpha;
		actionLabel.alpha = alpha;
		amountLabel.alpha = alpha;
		titleText += m_data.title;
		actionLabel.text = titleText;
		// Without an icon name, the sprite's object is deactivated instead of being given a
		// sprite.
		if (m_data.icon != null && m_data.icon != string.Empty)
		{
			icon.SetUISpriteNameUsingXmlId(m_data.icon, false);
			WinMgr.MakePixelPerfectTimesPercent(icon, 1f);
		}
		else
		{
			icon.gameObject.SetActive(false);
		}
		// The object is renamed to the action id unless the email login window exists and is
		// active.
		if (!(LoginByEmail.GetInstance() != null) || !LoginByEmail.GetInstance().gameObject.activeSelf)
		{
			base.gameObject.name = m_data.id;
		}
	}

	public bool IsHiding
	{
		get
        {
            return m_isHiding;
        }
        set
        {
            m_isHiding = value;
        }
	}
}
