/*
 * Expandable notice row. A tap asks SystemNoticeWin to re-lay out its grid, then toggles the
 * content, rotates the arrow and swaps the left sprite. It enables scrolling only when the content
 * label is taller than the panel's view.
 */
using UnityEngine;
public class SystemNoticeCell : MonoBehaviour {
    public GameObject m_content;
    public GameObject m_pushBtn;
    public GameObject m_arrow;
    public UILabel m_title;
    public UILabel m_contentLab;
    public UISprite m_lefetImage;
    public int m_index;
    public GameObject m_Obj;
    private UIPanel m_panel;
    private UIScrollView m_scrollview;
	// Use this for initialization
	void Awake()
    {   
        m_panel = m_Obj.GetComponent<UIPanel>();        
        m_scrollview = m_Obj.GetComponent<UIScrollView>();
        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject obj)
        {
            // RestGrid receives the state before toggling, so true means the row is closing.
            SystemNoticeWin.GetInstance().RestGrid(m_content.activeSelf, m_index);
            // The angle comes from the pre-toggle state: a closing row gets -180 and an opening
            // row gets 0.
            float rotateZ = m_content.activeSelf ? -180f : 0f;
            m_arrow.transform.localEulerAngles = new Vector3(0, 0, rotateZ);            
            m_content.SetActive(!m_content.activeSelf);
            SetScrollview();

            m_lefetImage.spriteName = m_content.activeSelf ? "gg_db_05" : "gg_db_04";
        };
        InputFilter.Whitelist(gameObject.collider);
    }
    public void Init(int idx,SystemNoticeMsg notice)
    {
        m_index = idx;
        m_title.text = notice.title;
        m_contentLab.text = notice.content;
    }
    void SetScrollview()
    {
        // Example: label height 300 with a view height of 200 enables scrolling; 150 disables it.
        if(m_contentLab.height  > m_panel.GetViewSize().y)
        {
            m_scrollview.enabled = true;
        }
        else
        {
            m_scrollview.enabled = false;
        }
    }
}
