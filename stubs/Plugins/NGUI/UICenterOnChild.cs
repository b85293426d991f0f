// Stands in for NGUI's UICenterOnChild: after a drag ends, springs the scroll view so that the child nearest the panel's centre sits in it.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;

    private GameObject mCenteredObject;
    private UIScrollView mScrollView;
    private bool mWasDragging;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    private void Start()
    {
        Recenter();
    }

    private void Update()
    {
        bool dragging = mScrollView != null && mScrollView.isDragging;
        if (mWasDragging && !dragging)
        {
            Recenter();
        }
        mWasDragging = dragging;
    }

    private void Recenter()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
        UIPanel panel = mScrollView != null ? mScrollView.panel : null;
        if (panel == null)
        {
            return;
        }
        Vector3[] corners = panel.worldCorners;
        Vector3 centre = (corners[0] + corners[2]) * 0.5f;
        Transform closest = null;
        float min = float.MaxValue;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            float d = (t.position - centre).sqrMagnitude;
            if (t.gameObject.activeInHierarchy && d < min)
            {
                min = d;
                closest = t;
            }
        }
        if (closest == null)
        {
            return;
        }
        mCenteredObject = closest.gameObject;
        Transform pt = panel.transform;
        Vector3 offset = pt.InverseTransformPoint(closest.position) - pt.InverseTransformPoint(centre);
        if (mScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            offset.y = 0f;
        }
        else if (mScrollView.movement == UIScrollView.Movement.Vertical)
        {
            offset.x = 0f;
        }
        offset.z = 0f;
        // The spring strength is fixed at 8 in this stub, whereas NGUI's UICenterOnChild reads it
        // from its public springStrength field, which defaults to 8.
        SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, 8f).onFinished = onFinished;
    }
}
