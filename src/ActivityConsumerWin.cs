using UnityEngine;

/// <summary>
/// Spend-and-collect rebate panel of the activity window: one row per reward tier, with the target
/// to reach; the notify mark shows when a reached tier waits to be collected.
/// </summary>
public class ActivityConsumerWin : ActivityBase
{
    public GameObject m_closeBtn;
    public GameObject m_notify;

    private void Awake()
    {
        UIEventListener.Get(m_closeBtn).onClick = delegate(GameObject go)
        {
            WinMgr.GetInstance().HideActivityWin();
        };
    }

    public void Init(ActivityConfig activity)
    {
        SetActivityBG(activity);
        m_notify.SetActive(Main.GetInstance().m_activityNotify.ContainsKey(activity.costType));
        UIPoolMgr.DestroyChildren(m_grid.gameObject, m_prefab);
        foreach (Content tier in activity.content)
        {
            GameObject row = UIPoolMgr.InstantiateObject(m_grid.transform, m_prefab);
            row.transform.localScale = Vector3.one;
            row.transform.FindChild("Sprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(tier.icon, true);
            row.transform.FindChild("Label").GetComponent<UILabel>().text = tier.GetName();
            row.transform.FindChild("TargetLabel").GetComponent<UILabel>().text = tier.GetTargetDes();
        }
        m_grid.Reposition();
        m_grid.repositionNow = true;
        if (activity.isTimeAct)
        {
            double seconds = (activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
            m_timeLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), Util.FormatTime(seconds));
        }
    }
}
