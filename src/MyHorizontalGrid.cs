using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Very simple script used for placing a bunch of sprites in a horizontal line.
/// </summary>

public class MyHorizontalGrid : UIWidgetContainer
{
	/// <summary>
	/// Whether inactive children will be discarded from the list.
	/// </summary>

	public bool hideInactive = true;
	/// <summary>
	/// padding.x is added on both sides of each item, so neighbouring items are 2 * padding.x
	/// apart.
	/// </summary>
	public Vector2 padding = Vector2.zero;
	public bool keepWithinPanel = false;
	
	// Whether the grid will update ever frame...
	private bool everyFrame = false;
	private UIPanel mPanel;
    protected List<Transform> mChildren = new List<Transform>();

	bool mReposition = false;
	bool mInitDone = false;
	float maxSingleWidth = 0;

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    public void SetItemMaxSize(float size)
    {
        maxSingleWidth = size;
    }

	/// <summary>
	/// Update on every frame if we're allowed to do so...
	/// </summary>

	protected virtual void LateUpdate ()
	{
		if (mReposition || everyFrame)
		{
			Reposition(true);
		}
		
		if(!everyFrame)
		{
			enabled = false;
		}
	}
	
	/// <summary>
	/// Position the grid items.
	/// </summary>
	[ContextMenu("Execute")]
	public virtual void Reposition (bool updateScrollbar = true)
	{
		// While playing and active but not yet initialised, repositioning is deferred to
		// LateUpdate so Awake calls run first.
		if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
		{
			// Make sure all Awake() functions are executed first
			mReposition = true;
			return;
		}
		
		if (!mInitDone) Init();
		mReposition = false;
		Transform myTrans = transform;
        // Clearing the cache makes the children getter rebuild the list, so added or removed
        // children are picked up.
        mChildren.Clear();
		List<Transform> ch = children;
		
		if (ch.Count > 0) RepositionVariableSize(ch);
		
		if (keepWithinPanel && mPanel != null && updateScrollbar)
		{
			mPanel.ConstrainTargetToBounds(myTrans, true);
			UIScrollView drag = mPanel.GetComponent<UIScrollView>();
			if (drag != null) drag.UpdateScrollbars(true);
		}
	}
	
	/// <summary>
	/// Position the children based on the specified list.
	/// </summary>

	protected void RepositionVariableSize (List<Transform> children)
    {
		float gridSize = 0;
        int childrenCount = children.Count;
		Bounds[] childrenBounds = new Bounds[childrenCount];
		for (int x = 0, y = children.Count; x < y; ++x)
		{
			Transform t = children[x];
			// Bounds are scaled by each child's local scale so width is measured in the grid's
			// space.
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
			Vector3 scale = t.localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			childrenBounds[x] = b;
		}
		
        int i=0, end=childrenCount;
        while (i < end)
        {
			Transform t = children[i];
			
			// Inactive children keep their position and add no width.
			if (!t.gameObject.activeInHierarchy)
			{ ++i; continue; }
			
			Bounds b = childrenBounds[i];
			Vector3 pos = t.localPosition;

            // Only middle items are capped at maxSingleWidth; the first and last always use their
            // full width. With cap 100, a 160-wide middle item advances the grid by 100 + 2 *
            // padding.x.
            if ( i > 0 && i < childrenCount -1 ) {
                if ( b.extents.x - b.center.x > maxSingleWidth / 2f )
                    pos.x = gridSize + maxSingleWidth / 2f;
                else
                    pos.x = gridSize + (b.extents.x - b.center.x);
            } else
                pos.x = gridSize + (b.extents.x - b.center.x);

			pos.x += padding.x;

            if ( i > 0 && i < childrenCount - 1 ) {
                if ( (b.max.x - b.min.x ) > maxSingleWidth )
                    gridSize += maxSingleWidth + padding.x*2f;
                else
                    gridSize += (b.max.x - b.min.x) + padding.x*2f;
            } else {
                gridSize += (b.max.x - b.min.x) + padding.x*2f;
            }
			t.localPosition = pos;
			++i;
        }
    }

	protected virtual void Start ()
	{
		Init();
		Reposition(true);
		enabled = false;
	}

	/// <summary>
	/// The list is cached and rebuilt only when empty, so an empty grid rescans on every read.
	/// </summary>
	public List<Transform> children
    {
        get
        {
            if ( mChildren.Count == 0) {
                Transform myTrans = transform;
                mChildren.Clear();
                for (int i = 0; i < myTrans.childCount; ++i)
                {
                    Transform t = myTrans.GetChild(i);
                    if (t != null && t.gameObject != null)
                    {
                        if (!hideInactive || NGUITools.GetActive(t.gameObject))
                        {
                            mChildren.Add(t);
                        }
                    }
                }
            }
            return mChildren;
        }
    }

	/// <summary>
	/// Immediately reposition all children.
	/// </summary>

	public bool repositionNow
	{
		set
		{
			if (value)
			{
				// Enables the component so the next LateUpdate repositions once and then disables
				// it again.
				mReposition = true;
				enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Avoid calling it constantly all the time but if you do, this will make the grid be updated with time consistency...
	/// </summary>
	public bool DoEveryFrame
	{
		set
		{
			if (value)
			{
				everyFrame = true;
				enabled = true; // Update will become active now...
			}
			else
			{
				everyFrame = false;
				enabled = false; // Nothing will happen anymore if everyFrame = false
			}
		}
		get {return everyFrame;}
	}
}
