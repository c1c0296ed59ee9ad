using Script.UI.Common;
using UnityEngine;

/// <summary>
/// A long list of cells in a scroll view (UIWrapContentBase), one cell apart along the scroll axis
/// (CellWidth across, CellHeight down). The paging button takes the place after the last entry
/// while there is a next page.
/// </summary>
public class UIWrapContentAdvancedTwo : UIWrapContentBase
{
    [SerializeField]
    private int cellWidth = 100;
    [SerializeField]
    private int cellHeight = 100;
    /// <summary>Cells outside the view are hidden.</summary>
    public bool cullContent;
    [SerializeField]
    private bool mHorizontal;
    /// <summary>Button after the last entry that asks for the next page; not one of the cells.</summary>
    [SerializeField]
    private UIButtonHelper btnPaging;

    private bool isPagingActive;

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
            return (last - minIndex) * step <= center + halfView;
        }
    }

    protected override int step
    {
        get { return mHorizontal ? cellWidth : cellHeight; }
    }

    protected override bool alongX
    {
        get { return mHorizontal; }
    }

    protected override bool culls
    {
        get { return cullContent; }
    }

    protected override Vector3 layoutStart(Transform cell)
    {
        return IsArrangement ? Vector3.zero : cell.localPosition;
    }

    protected override void onRowsFilled()
    {
        placePaging();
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
            btnPaging.transform.position = CachedTransform.TransformPoint(positionAt((maxIndex + 1 - minIndex) * step, Vector3.zero));
        btnPaging.SetActive(isPagingActive);
    }
}
