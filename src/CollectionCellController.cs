using UnityEngine;

/// <summary>
/// One trade good in an item bucket: its icon and how many the player holds. Clicking it opens the
/// trade item info window.
/// </summary>
public class CollectionCellController : MonoBehaviour
{
    public UISprite iconSprite;
    public UILabel amountLabel;

    private TagEnum m_type;

    public void Init(TagEnum type)
    {
        gameObject.SetActive(true);
        m_type = type;
        iconSprite.SetUISpriteNameUsingXmlId(m_type.ToString(), false);
        // Assigned rather than added, so a cell that is initialised again keeps one handler.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            DBG.AddEventHistory("collection_cell_info_click: " + m_type.ToString());
            WinMgr.GetInstance().ShowInfoWinTradeItem(m_type);
        };
        UpdateUI();
    }

    public void UpdateUI()
    {
        amountLabel.text = NumericFormatter.ToDelimitedString(TradeGoodsManager.Instance.GetTradeGoodCountByTag(m_type));
    }
}
