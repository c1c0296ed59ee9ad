using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The long list in a scroll view that UIWrapContentAdvanced and UIWrapContentAdvancedTwo both are:
/// the children of this object are its rows, step apart along the scroll axis; each shows the entry
/// its position stands for (realIndex, counted from minIndex), and a row that scrolls out of the view
/// on one side moves to the other side while there are entries left.
/// </summary>
public abstract class UIWrapContentBase : MonoBehaviour
{
    public delegate void OnInitializeItem(Transform item, int wrapIndex, int realIndex);

    public int minIndex;
    [SerializeField]
    protected int maxIndex;

    public OnInitializeItem onInitializeItem;
    public Action onUpdatePaging;

    private Transform mTrans;
    private UIScrollView mScroll;
    private readonly List<Transform> mChildren = new List<Transform>();
    private float lastCenter = float.NaN;

    /// <summary>Distance between two rows along the scroll axis.</summary>
    protected abstract int step { get; }

    /// <summary>True when the list scrolls along x; else it runs down y.</summary>
    protected abstract bool alongX { get; }

    /// <summary>Rows outside the view are hidden.</summary>
    protected abstract bool culls { get; }

    /// <summary>Rows run up (or left) instead of down (or right).</summary>
    protected virtual bool reversed
    {
        get { return false; }
    }

    /// <summary>Sorting the rows also scrolls the view back to its start.</summary>
    protected virtual bool resetsView
    {
        get { return true; }
    }

    /// <summary>Where a row stands across the axis when sorting lays it out again.</summary>
    protected virtual Vector3 layoutStart(Transform row)
    {
        return row.localPosition;
    }

    /// <summary>Runs after every row is filled again.</summary>
    protected virtual void onRowsFilled()
    {
    }

    public int MaxIndex
    {
        get { return maxIndex; }
        set { maxIndex = value; }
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
                mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
            return mScroll;
        }
    }

    private void Start()
    {
        SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Rows follow the view when it is scrolled.
    /// </summary>
    private void LateUpdate()
    {
        float center;
        if (getView(out center, out _) && center != lastCenter)
            WrapContent();
    }

    /// <summary>
    /// Takes the rows in their order along the axis, lays them out from the first entry again, scrolls
    /// the view back to its start where resetsView and fills each one.
    /// </summary>
    public void SortBasedOnScrollMovement()
    {
        collectChildren(true);
        for (int i = 0; i < mChildren.Count; i++)
            mChildren[i].localPosition = positionAt(i * step, layoutStart(mChildren[i]));

        if (resetsView && GetScrollView != null)
            GetScrollView.ResetPosition();

        WrapContent();
        UpdateItem();
    }

    /// <summary>
    /// Moves the rows that left the view to its other side, as long as the entry they would show
    /// lies between minIndex and MaxIndex, and fills the rows that moved.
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

        float extents = step * mChildren.Count;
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
            if (culls)
                t.gameObject.SetActive(Mathf.Abs(offset - center) <= halfView + step * 0.5f);
        }
    }

    /// <summary>
    /// Fills every row again with the entry its position stands for.
    /// </summary>
    public void UpdateItem()
    {
        collectChildren(false);
        for (int i = 0; i < mChildren.Count; i++)
            initItem(mChildren[i], i);
        onRowsFilled();
    }

    /// <summary>
    /// Keeps the rows between minIndex and MaxIndex: when the list has shrunk below the rows, they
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
    /// The rows are the children, in their order along the axis; they are read again when asked or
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
        return minIndex + Mathf.RoundToInt(offset / step);
    }

    /// <summary>
    /// Distance of a row from the first slot along the scroll direction.
    /// </summary>
    private float offsetOf(Transform t)
    {
        Vector3 p = t.localPosition;
        float offset = alongX ? p.x : -p.y;
        return reversed ? -offset : offset;
    }

    protected Vector3 positionAt(float offset, Vector3 current)
    {
        if (reversed)
            offset = -offset;
        return alongX ? new Vector3(offset, current.y, current.z) : new Vector3(current.x, -offset, current.z);
    }

    /// <summary>
    /// The middle of the scroll view's visible area as a distance along the scroll direction, and
    /// half its size; false without a scroll view.
    /// </summary>
    protected bool getView(out float center, out float halfView)
    {
        center = 0f;
        halfView = 0f;
        if (GetScrollView == null || GetScrollView.panel == null)
            return false;

        UIPanel panel = GetScrollView.panel;
        Vector4 clip = panel.finalClipRegion;
        Vector3 local = CachedTransform.InverseTransformPoint(panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
        float offset = alongX ? local.x : -local.y;
        center = reversed ? -offset : offset;
        halfView = (alongX ? clip.z : clip.w) * 0.5f;
        return true;
    }

    protected void onClickedPaging()
    {
        if (onUpdatePaging != null)
            onUpdatePaging();
    }
}
