/*
 * Drives one tab cell in the activity list window. SetMessage fills the icon, title, tag badge and
 * notify dot from an ActivityConfig, then calls InitTime, which turns the countdown on only for
 * timed activities. While the countdown is on, FixedUpdate recomputes the remaining seconds from
 * the controller's server time about once per second and asks ActivityWinController to destroy the
 * item once nothing is left. Clicking the cell reports it to the same controller and hides its
 * notify dot.
 */
using UnityEngine;

public class ActivityCell : MonoBehaviour {
    public GameObject m_tabHight;

    public GameObject m_tabNormal;

    public UILabel m_title;

    public UILabel m_time;

    public UISprite m_spirte;

    public UISprite m_icon;
    public GameObject m_notify;
    double m_ts;
    
    public ActivityConfig m_activity;

    float m_delataTime = 0f;
    bool isShow = false;
    public Vector2 m_titlePosTop;

    public Vector2 m_titlePosBottom;


	// Use this for initialization
	void Awake () {
        // The listener is attached to the cell's own GameObject, so the GameObject passed to
        // O_ClickActivity is this cell and its name identifies it.
        UIEventListener.Get(this.gameObject).onClick = O_ClickActivity;
        RegisterWhiteList();
	}

    private void RegisterWhiteList()
    {
        InputFilter.Whitelist(this.gameObject.collider);
    }

    public void SetMessage(ActivityConfig act)
    {
        m_tabHight.SetActive(false);
        this.m_activity = act;
        m_icon.SetUISpriteNameUsingXmlId(act.tabImage);
        // This runs after the sprite name is set, so it acts on the sprite just chosen.
        m_icon.SetActivityIcon(170);
        m_time.gameObject.SetActive(act.isTimeAct);
        m_title.text = act.GetName();
        // Timed activities show the time label, so the title takes the bottom offset to leave room
        // for it; untimed ones use the top offset.
        m_title.GetComponent<UIAnchor>().pixelOffset = act.isTimeAct ? m_titlePosBottom : m_titlePosTop;
        m_title.GetComponent<UIAnchor>().runOnlyOnce = true;
        m_spirte.gameObject.SetActive(act.tagtype != SEALE_TYPE.NONE);
        UILabel label = m_spirte.transform.FindChild("Label").GetComponent<UILabel>();
        m_spirte.color = SwitchColor(act.tagtype);
        int key = (int)act.tagtype == 0 ? (int)act.tagtype + 1 : (int)act.tagtype;
        label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc( string.Format("tag_type_{0}",key));
        InitTime(act);
        // The dot shows only when the activity is a consumer activity and its cost type has an
        // entry in the global notify map.
        m_notify.gameObject.SetActive(Main.GetInstance().m_activityNotify.ContainsKey(act.costType) && act.type==ACTIVTY_TYPE.ACTIVITY_CONSUMER);
    }
    /// <summary>
    /// Public so the countdown can be restarted without a full SetMessage; OnDisable clears isShow
    /// and only this method turns it back on.
    /// </summary>
    public void InitTime(ActivityConfig act)
    {
        m_activity = act;
        if (!act.isTimeAct)
        {
            isShow = false;
            return;
        }
        isShow = true;
        // Seconds until the end date; it is negative if the end has passed, and the next
        // FixedUpdate then removes the item.
        m_ts = (m_activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
        m_time.text = Util.FormatTime(m_ts, true);
    }
    void InitActivityTime()
    {
        if (m_ts <= 0)
        {
            ActivityWinController.GetInstance().DestorySingleItem(m_activity.activityId);
            return;
        }
        m_time.text = Util.FormatTime(m_ts, true);
        m_ts--;
    }
    void FixedUpdate()
    {
        if (!isShow)
            return;
        // The expiry check runs on every fixed step, before the one-second gate, so an expired
        // item is removed at once.
        if (m_ts <= 0)
        {
            ActivityWinController.GetInstance().DestorySingleItem(m_activity.activityId);
            return;
        }
        m_delataTime += Time.deltaTime;
        if (m_delataTime >= 1f)
        {
            // Recomputing from server time keeps the label from drifting, since nothing
            // accumulates from summed frame times.
            m_ts = (m_activity.endDateTime -ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
            m_delataTime = 0f;
            m_time.text = Util.FormatTime(m_ts, true);
        }
    }

    void OnDisable()
    {
        isShow = false;
    }

    /// <summary>
    /// Any tag type other than DISCOUNT and PROMOTION gets the transparent none color.
    /// </summary>
    private Color SwitchColor(SEALE_TYPE type)
    {
        switch(type)
        {
            case SEALE_TYPE.DISCOUNT:
                return SealeColor.discountColor;
            case SEALE_TYPE.PROMOTION:
                return SealeColor.promotionColor;
            case SEALE_TYPE.NONE:
                return SealeColor.noneColor;
        }
        return SealeColor.noneColor;
    }

    void O_ClickActivity(GameObject go)
    {      
        ActivityWinController.GetInstance().SetSelectStatus(go.name, false);
        m_notify.gameObject.SetActive(false);
    }

	
}
