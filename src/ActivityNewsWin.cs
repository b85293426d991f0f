using System.Text;
using UnityEngine;

/// <summary>
/// News panel of the activity window: the activity's banner and titles and the text of its
/// entries.
/// </summary>
public class ActivityNewsWin : ActivityBase
{
    public GameObject m_closeBtn;
    public UILabel m_content;
    public UIScrollView m_scrollView;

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
        StringBuilder text = new StringBuilder();
        foreach (Content content in activity.content)
        {
            text.AppendLine(content.GetText());
        }
        m_content.text = text.ToString();
        if (activity.isTimeAct)
        {
            double seconds = (activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
            m_timeLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), Util.FormatTime(seconds));
        }
        // Reset after the label has been laid out, as ActivityBufferWin does.
        Invoke("ResetScrollView", 0.05f);
    }

    private void ResetScrollView()
    {
        m_scrollView.ResetPosition();
    }
}
