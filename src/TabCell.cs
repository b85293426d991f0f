using UnityEngine;

/// <summary>
/// One tab of the black market, as ActivityCell is for the activity window. Its object is named
/// after the tab's type, which the window matches to highlight it.
/// </summary>
public class TabCell : MonoBehaviour
{
    public GameObject m_tabHight;
    public GameObject m_tabNormal;
    public UILabel m_title;

    private TAG_TYPE m_type;

    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            BlackMarketWinController.GetInstance().ShowTabView(m_type);
        };
        InputFilter.Whitelist(gameObject.collider);
    }

    public void SetMessage(BlackMarketConfig tab)
    {
        m_type = tab.tagType;
        m_title.text = tab.GetName();
        m_tabHight.SetActive(false);
        m_tabNormal.SetActive(true);
    }
}
