/*
 * Base for activity windows with a pooled item grid. SetActivityBG fills the background and
 * titles. For timed activities it shows the countdown label and hides the body label, and
 * otherwise the reverse. DestoryItems hands the grid's children back to the pool and relays it
 * out. Instantiate adds a new, active prefab copy under the grid.
 */
using UnityEngine;

public class ActivityBase : MonoBehaviour
{
    public UILabel m_title;
    public UILabel m_bodyLab, m_timeLab;
    public GameObject m_prefab;
    public UIGrid m_grid;
    public UITexture m_bg;
    public void SetActivityBG(ActivityConfig act)
    {
        m_bg.SetTexture(act.bgImage);
        if (m_title != null)
            m_title.text = act.GetMainTitle();
        if (m_bodyLab != null)
        {
            m_bodyLab.text = act.GetHalfTitle();
			m_bodyLab.gameObject.SetActive (!act.isTimeAct);
        }
        if (m_timeLab != null)
            m_timeLab.gameObject.SetActive(act.isTimeAct);
    }

    public void DestoryItems()
    {
        // An empty grid skips both the pool call and the relayout.
        if (m_grid.transform.childCount == 0)
            return;
        UIPoolMgr.DestroyChildren(m_grid.gameObject, m_prefab);
        m_grid.Reposition();
        m_grid.repositionNow = true;
    }
    public GameObject Instantiate()
    {
        GameObject box = Instantiate(m_prefab) as GameObject;
        box.SetActive(true);
        box.transform.parent = m_grid.transform;
        box.transform.localEulerAngles = Vector3.zero;
        box.transform.localScale = Vector3.one;
        return box;
    }
}
