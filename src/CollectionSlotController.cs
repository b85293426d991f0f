/*
 * Shows one collection requirement: a tagged trade good's display name and icon, with an
 * "owned/needed" count drawn in the error colour while the player holds too few. Init stores the
 * tag and the needed amount, shows the slot, adds a click handler that opens the trade-item info
 * window, and then draws. OnEnable redraws, so the counts are read again each time the slot
 * reappears.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class CollectionSlotController : MonoBehaviour {
	
	public UISprite backSprite;
	public UISprite iconSprite;
	public UILabel	amountlabel;
	public UILabel titleLabel;
	public bool colorAmount;
	
	private TagEnum m_type;
	private int m_amountNeeded;
	
	/// <summary>
	/// Init the specified input, called by CollectionWinController
	/// </summary>
	public void Init(DeltaConfig input)
	{
        gameObject.SetActive(true);
        m_type = input.tag;
        m_amountNeeded = input.GetAmount();

        InputHandler inputHandl = gameObject.AddComponent("InputHandler") as InputHandler;
        inputHandl.OnClickEventCallback += delegate ()
        {
            DBG.AddEventHistory("collection_slot_info_click: " + this.m_type.ToString());
            WinMgr.GetInstance().ShowInfoWinTradeItem(m_type);
        };
        UpdateUI();
    }
    
    public void OnEnable()
    {
        UpdateUI();
    }
    
	/// <summary>
	/// Updates the U.
	/// </summary>
	public void UpdateUI()
    {
        string result;
        string displayName = CollectibleConfig.Get(this.m_type).GetDisplayName();
        this.titleLabel.text = displayName;
        // The owned count is read fresh from the trade goods manager on every redraw and is not
        // cached.
        int tradeGoodCountByTag = TradeGoodsManager.Instance.GetTradeGoodCountByTag( this.m_type);
        string text = string.Empty;
        // For example, 3 owned of 5 needed gives the error colour markup followed by "3/5", while
        // 5 or more of 5 gives plain "5/5".
        if (tradeGoodCountByTag < this.m_amountNeeded)
        {
            result = text;
            text = result + string.Empty + UIMarkup.errorColor + NumericFormatter.ToDelimitedString(tradeGoodCountByTag) + "/" + NumericFormatter.ToDelimitedString(this.m_amountNeeded);
        }
        else
        {
            result = text;
            text = result + string.Empty + NumericFormatter.ToDelimitedString(tradeGoodCountByTag) + "/" + NumericFormatter.ToDelimitedString(this.m_amountNeeded);
        }
        this.amountlabel.text = text;
        this.iconSprite.SetUISpriteNameUsingXmlId(this.m_type.ToString(), false);
    }
}
