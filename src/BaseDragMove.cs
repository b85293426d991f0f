using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//The Common Base Class of DragMove Animation
public class BaseDragMove<T> : MonoBehaviour
{
    public UIScrollView scrollView;             //scrollView
    public Transform wrap;                      //wrap content
    public int numEveryPage = 4;                //the initial num that you want to create
    public bool firstInitWell;                  //check whether already have init
    public int perFrameInitCount = 1;           //control the speed of creation

    protected MultiRowWrapContent wrapContent;  
    private GameObject slotPrefab;              //the prefabe to create
    public List<GameObject> m_ItemList = new List<GameObject>();  //the list of item
    public UIScrollBar m_scrollBar;             //control the Slide
    private List<T> dataList = new List<T>();   //all the data you want to init
    private int m_cellRows;                     //the num of item to create ( default is the value of numEveryPage)
    private UIPanel m_panel;                    
    private int m_itemSize;                     //item's size in scrollview(height in vertical,width in horizontal)
    private int distance;                       //the distance between two item(Spacing)
    //init MultiRowWrapContent
    public void MyInit()
    {
        firstInitWell = false;
        //init prefab,data
        InitPrefab(ref slotPrefab);
        InitData(ref dataList);
        //clear itemlist
        m_ItemList.Clear();
        //DestroyImmediate all children
        UIPoolMgr.DestroyChildren(wrap.gameObject, slotPrefab);
        wrapContent = wrap.GetComponent<MultiRowWrapContent>();
        //start create item
        Main.GetInstance().StartCoroutine(_Init(() =>
        {
            //turn on OnInitializeItem to switch on wrapcontent and drag
            SetMultiWarpContent();
            wrapContent.SortBasedOnScrollMovement();
            firstInitWell = true;
            //init finish callback
            CreateFinishCallback();
            // Hides the animation shown when _Init starts.
            WinMgr.GetInstance().HideSavingAnimation();
        }));
    }
    //create item 
    IEnumerator _Init(Action _callBack)
    {
        WinMgr.GetInstance().ShowSavingAnimation(0, 0, gameObject);
        //calculate the number that we need to create
        int dynamicLength = dataList.Count % wrapContent.RowNum == 0 ? dataList.Count : (dataList.Count / wrapContent.RowNum + 1) * wrapContent.RowNum;
        // With more data than numEveryPage only numEveryPage slots are built and then recycled
        // while scrolling.
        int length = dataList.Count > numEveryPage ? numEveryPage : dynamicLength;
     UIPoolMgr.InitPoor(slotPrefab, numEveryPage, false);
        for (int i = 0; i < length; ++i)
        {
            //create item,and add to parent
            var clone = UIPoolMgr.InstantiateObject(wrap.transform, slotPrefab);
            clone.SetActive(true);
            FlipCard(clone);
            m_ItemList.Add(clone);
            //one frame for each perFrameInitCount
            if ((i + 1) % perFrameInitCount == 0)
            {
                yield return null;
            }
        }
        // With no data the callback is skipped, so firstInitWell stays false and
        // CreateFinishCallback is not called.
        if (length > 0)
        {
            _callBack();
        }
        else
        {
            WinMgr.GetInstance().HideSavingAnimation();
        }
    }
    //set MultiWarpContent
    private void SetMultiWarpContent()
    {    
        //set OnInitializeItem
        wrapContent.enabled = false;
        wrapContent.forceAdd = false;
        wrapContent.onInitializeItem = OnInitializeItem;
        int rowNum = wrap.GetComponent<MultiRowWrapContent>().RowNum;
        // Row count rounds up, e.g. 10 items with rowNum 4 gives 3 rows.
        int rows = dataList.Count % rowNum == 0 ? dataList.Count / rowNum : dataList.Count / rowNum + 1;
        if (scrollView.movement == UIScrollView.Movement.Horizontal)
        {
            wrapContent.minIndex = 0;
            wrapContent.maxIndex = rowNum>1 ? rows-1 : dataList.Count-1;
        }
        else if(scrollView.movement == UIScrollView.Movement.Vertical)
        {
            // Vertical lists use non-positive indices, e.g. 3 rows gives -2..0, which is why
            // OnInitializeItem takes Mathf.Abs of realIndex.
            wrapContent.minIndex = rowNum>1 ? -rows+1 : -dataList.Count+1 ;
            wrapContent.maxIndex = 0;
        }
        // A leftover SpringPanel would keep moving the panel after the reset below.
        RemoveSpringPanel();
        scrollView.enabled = true;
        // Clip offset and position are zeroed both before and after ResetPosition so the view ends
        // at the origin whatever ResetPosition changed.
        scrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        scrollView.transform.localPosition = Vector3.zero;
        scrollView.ResetPosition();
        scrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        scrollView.transform.localPosition = Vector3.zero;
        // Dragging is enabled only with enough data, e.g. rowNum 2 and numEveryPage 12 needs at
        // least 9 items; rowNum 1 and numEveryPage 4 needs at least 3.
        scrollView.enabled = rowNum>1 ? dataList.Count >= (numEveryPage - 2 * rowNum + 1) : dataList.Count >= (numEveryPage - rowNum);
        wrapContent.enabled = true;
    }

    private void RemoveSpringPanel()
    {
        if (wrap.parent.GetComponent<SpringPanel>() != null)
        {
            wrap.parent.GetComponent<SpringPanel>().enabled = false;
            DestroyImmediate(wrap.parent.GetComponent<SpringPanel>());
        }
    }
    //refresh item
    public void Refresh() {
        _Refresh();
    }
    
    //refresh item
    private void _Refresh()
    {
        wrapContent = wrap.GetComponent<MultiRowWrapContent>();              //#mark#wrapContent   
        wrapContent.enabled = false;     
        //init data and prefab
        InitData(ref dataList);                                         //#mark#dataList 
        InitPrefab(ref slotPrefab);                                     //#mark#slotPrefab 
        //calculate the number that we need to create
        int initLength = Math.Min(dataList.Count, numEveryPage);
        // Refresh only adds slots and never removes them; surplus slots are hidden by
        // OnInitializeItem.
        if (m_ItemList.Count < initLength)
        {
            // Rounds up to whole rows, then subtracts existing slots, e.g. initLength 10, RowNum
            // 4, 5 existing slots gives 7 new ones.
            int dynamicLength = initLength % wrapContent.RowNum == 0 ? initLength : (initLength / wrapContent.RowNum + 1) * wrapContent.RowNum;
            dynamicLength -= m_ItemList.Count;
            for (int i = 0; i < dynamicLength; ++i)
            {
                var clone = UIPoolMgr.InstantiateObject(wrap.transform, slotPrefab);
                clone.SetActive(true);
                FlipCard(clone);
                m_ItemList.Add(clone);
            }
        }
        //turn on OnInitializeItem to switch on wrapcontent and drag
        SetMultiWarpContent();
        wrapContent.forceAdd = true;
        wrapContent.SortBasedOnScrollMovement();
        //refresh finish callback
        RefreshFinishCallback();
    }
    //OnInitializeItem callback( the function will be called few times within the creation of items)
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        go.name = Mathf.Abs(realIndex).ToString();
        int realIndexAbs = Mathf.Abs(realIndex);
        //when the data exists
        if (realIndexAbs < dataList.Count)
        {
            //update item and init detail
            InitDetail(go, realIndexAbs);
            ClickEvent(go, realIndexAbs);
            go.name = UpdateName(go);
            UpdateUI(go, realIndexAbs);
            go.SetActive(true);
        }
        else
        {
            //if the data is not existed then setactive(false)
            Reset(go);
            go.SetActive(false);
        }
    }

    protected void Update() {
        if (m_scrollBar != null)
        {
            RefreshScrollBar();
        }
    }

    private void RefreshScrollBar() {
        if (wrapContent == null) {
            return;
        }
        m_itemSize = scrollView.movement == UIScrollView.Movement.Horizontal ? wrapContent.itemSize : wrapContent.itemSizey;
        m_cellRows = numEveryPage % wrapContent.RowNum == 0 ? numEveryPage / wrapContent.RowNum : numEveryPage / wrapContent.RowNum + 1;
        // When all data fits in one page the bar is left as it is.
        if (dataList.Count <= numEveryPage) {
            return;
        }
        //总列数-行数
        int act = (dataList.Count + wrapContent.RowNum - 1) / wrapContent.RowNum - m_cellRows;
        if (act <= 0) {
            return;
        }
        //row列,每行1个预设，row数等于列数
        if (scrollView.movement == UIScrollView.Movement.Vertical) {
            // Offset divided by scrollable length, e.g. act 6, item size 100, distance 0 and y 300
            // gives 0.5.
            m_scrollBar.value = scrollView.transform.localPosition.y / (act * (m_itemSize + distance) + 0.5f * distance);
            if (m_panel == null) {
                m_panel = scrollView.gameObject.GetComponent<UIPanel>();
            }
            // At either end, dragging past the limit shrinks barSize by the overscroll as a
            // fraction of the panel height.
            if (m_scrollBar.value == 1f) {
                if (scrollView.transform.localPosition.y > act * (m_itemSize + distance)) {
                    float damage = act * (m_itemSize + distance);
                    m_scrollBar.barSize = (1f - (scrollView.transform.localPosition.y - damage) / (m_panel.height)) * m_panel.height / (act * (m_itemSize + distance) + m_panel.height);
                } else {
                    m_scrollBar.barSize = m_panel.height / (act * (m_itemSize + distance) + 0.5f * distance + m_panel.height);
                }
            } else if (m_scrollBar.value == 0f) {
                if (scrollView.transform.localPosition.y < 0) {
                    m_scrollBar.barSize = (1f - (-1f * scrollView.transform.localPosition.y) / (m_panel.height)) * m_panel.height / (act * (m_itemSize + distance) + m_panel.height);
                } else {
                    m_scrollBar.barSize = m_panel.height / (act * (m_itemSize + distance) + 0.5f * distance + m_panel.height);
                }
            } else {
                m_scrollBar.barSize = m_panel.height / (act * (m_itemSize + distance) + 0.5f * distance + m_panel.height);
            }          
        } else {
            // Content moves left as the list scrolls, so x is negated to give a positive value.
            m_scrollBar.value = -scrollView.transform.localPosition.x / (act * (m_itemSize + distance) + 0.5f * distance);
            if (m_panel == null) {
                m_panel = scrollView.gameObject.GetComponent<UIPanel>();
            }
            if (m_scrollBar.value == 1f) {
                if (Math.Abs(scrollView.transform.localPosition.x) > act * (m_itemSize + distance)) {
                    float damage = act * (m_itemSize + distance);
                    m_scrollBar.barSize = (1f - (Math.Abs(scrollView.transform.localPosition.x) - damage) / (m_panel.width)) * m_panel.width / (act * (m_itemSize + distance) + m_panel.width);
                } else {
                    m_scrollBar.barSize = m_panel.width / (act * (m_itemSize + distance) + 0.5f * distance + m_panel.width);
                }
            } else if (m_scrollBar.value == 0f) {
                if (scrollView.transform.localPosition.x > 0) {
                    m_scrollBar.barSize = (1f - scrollView.transform.localPosition.x / (m_panel.width)) * m_panel.width / (act * (m_itemSize + distance) + m_panel.width);
                } else {
                    m_scrollBar.barSize = m_panel.width / (act * (m_itemSize + distance) + 0.5f * distance + m_panel.width);
                }
            } else {
                m_scrollBar.barSize = m_panel.width / (act * (m_itemSize + distance) + 0.5f * distance + m_panel.width);
            }
        }
    }
    
    //Reset item detail
    public virtual void Reset(GameObject obj) { }
    //init the detail of item
    public virtual void InitDetail(GameObject obj, int realIndex) { }
    //init itemlist
    public virtual void InitData(ref List<T> itemList) { }
    //init prefab of item
    public virtual void InitPrefab(ref GameObject _slotPrefab) {
        // slotPrefab is private, so subclasses must override this to supply the prefab; the
        // default keeps the current one.
        _slotPrefab = slotPrefab;
    }
    //callback when finishing create items
    public virtual void CreateFinishCallback() { }
    //callback when finishing refresh items
    public virtual void RefreshFinishCallback() { }
    //update the ui of item
    public virtual void UpdateUI(GameObject obj, int realIndex) { }
    //ini skill-item  reset all item ang icon of skill-items
    public virtual void FlipCard(GameObject obj) { }
    
    //item addlistener
    public virtual void ClickEvent(GameObject obj, int index) { }

    public virtual string UpdateName(GameObject obj) { return string.Empty; }

}
