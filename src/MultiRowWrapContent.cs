//用于多行多列的UIwrapContent
//可以设置每行或者每列的数量
using UnityEngine;
using XLua;

/// <summary>
/// Lays children out on a grid, with RowNum rows when scrolling horizontally or RowNum columns when
/// scrolling vertically, spaced itemSize apart on x and itemSizey apart on y. While scrolling it
/// wraps whole lines of items across the panel.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("NGUI/Interaction/Multi Row Wrap Content")]
public class MultiRowWrapContent : UIWrapContent {
    

	public int itemSizey;
    public int RowNum = 1;
    /// <summary>
    /// Inactive children are left out of mChildren only when hideInactive is true and forceAdd is
    /// false; with the defaults every child is kept.
    /// </summary>
    public bool hideInactive = true;
    public bool forceAdd = true;

	protected override void ResetChildPositions(){
        for (int i = 0, imax = mChildren.Count; i < imax; ++i){
            Transform t = mChildren[i];
            // Child i goes to column i / RowNum and row i % RowNum when horizontal, or to column i
            // % RowNum and row i / RowNum when vertical. With RowNum 3, child 7 lands at
            // (2*itemSize, -itemSizey) or at (itemSize, -2*itemSizey); rows grow downward, hence
            // the negative y.
            t.localPosition = (mHorizontal) ? new Vector3(i / RowNum * itemSize, -(i % RowNum) * itemSizey, 0f) : new Vector3(i % RowNum * itemSize, -i / RowNum * itemSizey, 0f);
            UpdateItem(t, i);
        }
	}

    protected override void UpdateItem(Transform item, int index) {
        if (onInitializeItem != null) {
            int realIndex = -1;
            if (RowNum > 1) {
                // The index is rebuilt from the grid slot rather than taken from index. In the
                // horizontal example above, x slot 2 and y slot 1 give 3*2+1 = 7. Abs folds slots
                // on either side of the origin into positive counts.
                int columIndex = Mathf.Abs(Mathf.RoundToInt(item.localPosition.y / itemSizey));
                int rowIndex = Mathf.Abs(Mathf.RoundToInt(item.localPosition.x / itemSize));
                realIndex = (mHorizontal) ? RowNum * rowIndex + columIndex:RowNum * columIndex + rowIndex;
            } else {
                // With a single line, the signed slot along the scroll view's movement axis is
                // used directly; this branch reads mScroll.movement rather than mHorizontal.
                realIndex = (mScroll.movement == UIScrollView.Movement.Vertical) ? Mathf.RoundToInt(item.localPosition.y / itemSizey) : Mathf.RoundToInt(item.localPosition.x / itemSize);
            }
            // The callback receives the position in mChildren and the grid-derived index.
            onInitializeItem(item.gameObject, index, realIndex);
        }
    }

    public override void SortBasedOnScrollMovement(){
        if(!CacheScrollView()) {
            return ;
        }

		// Children are taken in transform order, not sorted by position, and are then laid out
		// afresh from that order.
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; i++){
			Transform t = mTrans.GetChild(i);
            if (hideInactive && !t.gameObject.activeInHierarchy && !forceAdd){
                continue;
            }
			mChildren.Add(t);
        }

        // Re-position the items so that they appear to be scrolling infinitely
        ResetChildPositions();
    }

	

	public override void WrapContent(){
		float extents;
		if (mHorizontal){
			// Half the span of columns or rows, counting a partial one: 10
			// children with RowNum 3 give 4 columns, so extents = 2*itemSize.
			extents = itemSize * ((mChildren.Count + RowNum - 1) / RowNum) * 0.5f;
		}else{
            extents = itemSizey * ((mChildren.Count + RowNum - 1) / RowNum) * 0.5f;
        }

		// The panel corners are brought into this transform's local space so they can be compared
		// with each child's localPosition. The center is the midpoint of the bottom-left and
		// top-right corners.
		Vector3[] corners = mPanel.worldCorners;
		
		for (int i = 0; i < 4; ++i){
			Vector3 v = corners[i];
			v = mTrans.InverseTransformPoint(v);
			corners[i] = v;
		}
		
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		bool allWithinRange = true;
		float ext2 = extents * 2f;
        
		if (mHorizontal){			
			float min = corners[0].x - itemSize;
			float max = corners[2].x + itemSize;

			for (int i = 0, imax = mChildren.Count; i < imax; ++i){
				Transform t = mChildren[i];
				float distance = t.localPosition.x - center.x;

				// A child more than extents behind the center jumps forward by the full span ext2,
				// landing just past the last line on the other side.
				if (distance < -extents){
					Vector3 pos = t.localPosition;
					pos.x += ext2;
					distance = pos.x - center.x;

                    // This is the column slot along x, not the combined index that UpdateItem
                    // computes, so minIndex and maxIndex bound slots; minIndex == maxIndex means
                    // no bound. A move that would leave the bounds is skipped and the child stays
                    // put.
                    int realIndex = Mathf.RoundToInt(pos.x / itemSize);
                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)){
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    } else{
                        allWithinRange = false;
                    }
				}else if (distance > extents){
					Vector3 pos = t.localPosition;
					pos.x -= ext2;
					distance = pos.x - center.x;

                    int realIndex = Mathf.RoundToInt(pos.x / itemSize);
                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)){
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    } else{
                        allWithinRange = false;
                    }
                } 
                else if(mFirstTime){
                    UpdateItem(t, i);
                }

                // The distance is shifted by the panel clip offset and this transform's position
                // so it lines up with the corners. Children outside the panel, padded by one
                // itemSize, are deactivated, except while pressed.
                if (cullContent) {
					distance += mPanel.clipOffset.x - mTrans.localPosition.x;
					if(!UICamera.IsPressed(t.gameObject))
						NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
				}
			}
		}else{
			// The vertical branch mirrors the horizontal one on y, using itemSizey.
			float min = corners[0].y - itemSizey;
			float max = corners[2].y + itemSizey;

			for (int i = 0, imax = mChildren.Count; i < imax; ++i){
				Transform t = mChildren[i];
				float distance = t.localPosition.y - center.y;

				if (distance < -extents){
					Vector3 pos = t.localPosition;
					pos.y += ext2;
					distance = pos.y - center.y;

                    int realIndex = Mathf.RoundToInt(pos.y / itemSizey);
                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)){
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    } else{
                        allWithinRange = false;
                    }
                    
				}else if (distance > extents){
					Vector3 pos = t.localPosition;
					pos.y -= ext2;
					distance = pos.y - center.y;

                    int realIndex = Mathf.RoundToInt(pos.y / itemSizey);
                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)){
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    } else{
                        allWithinRange = false;
                    }
                }
                else if(mFirstTime){
                    UpdateItem(t, i);
				}

                if (cullContent) {
					distance += mPanel.clipOffset.y - mTrans.localPosition.y;
					if(!UICamera.IsPressed(t.gameObject))
						NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
				}
			}
		}
        // If any move was refused, the content has reached its bound, so the scroll view is told
        // to restrict itself within the panel. Bounds are recomputed because children moved.
        mScroll.restrictWithinPanel = !allWithinRange;
        mScroll.InvalidateBounds();
	}
}
