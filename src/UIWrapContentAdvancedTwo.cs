using System;
using System.Collections.Generic;
using Script.UI.Common;
using UnityEngine;

/// <summary>
/// Recycles the children of this object as the cells of a long list in a scroll view: the cells
/// sit one cell apart along the scroll axis (CellWidth across, CellHeight down), each shows the
/// entry its position stands for (realIndex, counted from minIndex), and a cell that scrolls out of
/// the view on one side moves to the other side while there are entries left. The paging button
/// takes the place after the last entry while there is a next page.
/// </summary>
public class UIWrapContentAdvancedTwo : MonoBehaviour
{
    public delegate void OnInitializeItem(Transform item, int wrapIndex, int realIndex);

    [SerializeField]
    private int cellWidth = 100;
    [SerializeField]
    private int cellHeight = 100;
    /// <summary>Cells outside the view are hidden.</summary>
    public bool cullContent;
    public int minIndex;
    [SerializeField]
    private int maxIndex;
    [SerializeField]
    private bool mHorizontal;
    /// <summary>Button after the last entry that asks for the next page; not one of the cells.</summary>
    [SerializeField]
    private UIButtonHelper btnPaging;

    public OnInitializeItem onInitializeItem;
    public Action onUpdatePaging;

    private Transform mTrans;
    private UIScrollView mScroll;
    private readonly List<Transform> mChildren = new List<Transform>();
    private float lastCenter = float.NaN;
    private bool isPagingActive;

    public int MaxIndex
    {
        get { return maxIndex; }
        set { maxIndex = value; }
    }

    public bool GetmHorizontal
    {
        get { return mHorizontal; }
    }

    public int CellWidth
    {
        get { return cellWidth; }
    }

    public int CellHeight
    {
        get { return cellHeight; }
    }

    /// <summary>While set, the cells are also lined up across the scroll axis when they are sorted.</summary>
    public bool IsArrangement { get; set; }

    public UIButtonHelper BtnPaging
    {
        get { return btnPaging; }
    }

    /// <summary>
    /// True when the view reaches the last entry (or the paging button after it).
    /// </summary>
    public bool IsLastView
    {
        get
        {
            float center, halfView;
            if (!getView(out center, out halfView))
                return true;
            int last = isPagingActive ? maxIndex + 1 : maxIndex;
            return (last - minIndex) * itemSize <= center + halfView;
        }
    }

    private int itemSize
    {
        get { return mHorizontal ? cellWidth : cellHeight; }
    }

    public Transform CachedTransform
    {
        get
        {
            if (mTrans == null)
                mTrans = transform;
            return mTrans;
        }
    }

    public UIScrollView GetScrollView
    {
        get
        {
            if (mScroll == null)
                mScroll = GetComponentInParent<UIScrollView>();
            return mScroll;
        }
    }

    private void Awake()
    {
        if (btnPaging != null)
        {
            if (btnPaging.onClick != null)
                EventDelegate.Add(btnPaging.onClick, onClickedPaging);
            btnPaging.SetActive(false);
        }
    }

    private void Start()
    {
        SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Cells follow the view when it is scrolled.
    /// </summary>
    private void LateUpdate()
    {
        float center;
        if (getView(out center, out _) && center != lastCenter)
            WrapContent();
    }

    /// <summary>
    /// Takes the cells in their order along the axis, lays them out from the first entry again, scrolls
    /// the view back to its start and fills each cell.
    /// </summary>
    public void SortBasedOnScrollMovement()
    {
        collectChildren(true);
        for (int i = 0; i < mChildren.Count; i++)
            mChildren[i].localPosition = positionAt(i * itemSize, IsArrangement ? Vector3.zero : mChildren[i].localPosition);

        if (GetScrollView != null)
            GetScrollView.ResetPosition();

        WrapContent();
        UpdateItem();
    }

    /// <summary>
    /// Moves the cells that left the view to its other side, as long as the entry they would show
    /// lies between minIndex and MaxIndex, and fills the cells that moved.
    /// </summary>
    public void WrapContent()
    {
        collectChildren(false);
        if (mChildren.Count == 0)
            return;

        float center, halfView;
        if (!getView(out center, out halfView))
            return;
        lastCenter = center;

        float extents = itemSize * mChildren.Count;
        float half = extents * 0.5f;
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            float offset = offsetOf(t);
            bool moved = false;
            while (offset - center < -half && realIndexAt(offset + extents) <= maxIndex)
            {
                offset += extents;
                moved = true;
            }
            while (offset - center > half && realIndexAt(offset - extents) >= minIndex)
            {
                offset -= extents;
                moved = true;
            }
            if (moved)
            {
                t.localPosition = positionAt(offset, t.localPosition);
                initItem(t, i);
            }
            if (cullContent)
                t.gameObject.SetActive(Mathf.Abs(offset - center) <= halfView + itemSize * 0.5f);
        }
    }

    /// <summary>
    /// Fills every cell again with the entry its position stands for.
    /// </summary>
    public void UpdateItem()
    {
        collectChildren(false);
        for (int i = 0; i < mChildren.Count; i++)
            initItem(mChildren[i], i);
        placePaging();
    }

    /// <summary>
    /// Keeps the cells between minIndex and MaxIndex: when the list has shrunk below the cells, they
    /// are laid out from the first entry again.
    /// </summary>
    public void SetFirstLast()
    {
        collectChildren(false);
        for (int i = 0; i < mChildren.Count; i++)
        {
            int realIndex = realIndexAt(offsetOf(mChildren[i]));
            if (realIndex > Mathf.Max(maxIndex, minIndex + mChildren.Count - 1))
            {
                SortBasedOnScrollMovement();
                return;
            }
        }
    }

    /// <summary>
    /// Shows the paging button after the last entry while there is a next page.
    /// </summary>
    public void BtnPagingSetActive(bool isActive)
    {
        isPagingActive = isActive;
        placePaging();
    }

    private void placePaging()
    {
        if (btnPaging == null)
            return;
        if (isPagingActive)
            btnPaging.transform.position = CachedTransform.TransformPoint(positionAt((maxIndex + 1 - minIndex) * itemSize, Vector3.zero));
        btnPaging.SetActive(isPagingActive);
    }

    private void onClickedPaging()
    {
        if (onUpdatePaging != null)
            onUpdatePaging();
    }

    /// <summary>
    /// The cells are the children, in their order along the axis; they are read again when asked or
    /// when children were added or removed.
    /// </summary>
    private void collectChildren(bool always)
    {
        if (!always && mChildren.Count == CachedTransform.childCount && mChildren.TrueForAll(t => t != null && t.parent == CachedTransform))
            return;
        mChildren.Clear();
        for (int i = 0; i < CachedTransform.childCount; i++)
            mChildren.Add(CachedTransform.GetChild(i));
        mChildren.Sort((a, b) => offsetOf(a).CompareTo(offsetOf(b)));
    }

    private void initItem(Transform t, int wrapIndex)
    {
        if (onInitializeItem != null)
            onInitializeItem(t, wrapIndex, realIndexAt(offsetOf(t)));
    }

    private int realIndexAt(float offset)
    {
        return minIndex + Mathf.RoundToInt(offset / itemSize);
    }

    /// <summary>
    /// Distance of a cell from the first slot along the scroll direction.
    /// </summary>
    private float offsetOf(Transform t)
    {
        Vector3 p = t.localPosition;
        return mHorizontal ? p.x : -p.y;
    }

    private Vector3 positionAt(float offset, Vector3 current)
    {
        return mHorizontal ? new Vector3(offset, current.y, current.z) : new Vector3(current.x, -offset, current.z);
    }

    /// <summary>
    /// The middle of the scroll view's visible area as a distance along the scroll direction, and
    /// half its size; false without a scroll view.
    /// </summary>
    private bool getView(out float center, out float halfView)
    {
        center = 0f;
        halfView = 0f;
        if (GetScrollView == null || GetScrollView.panel == null)
            return false;

        UIPanel panel = GetScrollView.panel;
        Vector4 clip = panel.finalClipRegion;
        Vector3 local = CachedTransform.InverseTransformPoint(panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
        center = mHorizontal ? local.x : -local.y;
        halfView = (mHorizontal ? clip.z : clip.w) * 0.5f;
        return true;
    }
}
