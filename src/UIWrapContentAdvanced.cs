using UnityEngine;

/// <summary>
/// A long list of rows itemSize apart in a scroll view (UIWrapContentBase); an optional paging
/// button asks for more entries.
/// </summary>
public class UIWrapContentAdvanced : UIWrapContentBase
{
    /// <summary>Distance between two rows along the scroll axis.</summary>
    public int itemSize = 100;
    /// <summary>Rows outside the view are hidden.</summary>
    public bool cullContent = true;
    /// <summary>Rows run up (vertical) or left (horizontal) instead of down or right.</summary>
    public bool isReverse;
    [SerializeField]
    private bool horizontal;
    /// <summary>Button below the last row that asks for the next page; not one of the rows.</summary>
    [SerializeField]
    private GameObject btnPaging;

    public bool IsHorigontal
    {
        get { return horizontal; }
    }

    /// <summary>While set, the paging button shows where SetBtnPaging puts it.</summary>
    public bool IsPaging { get; set; }

    /// <summary>While set, sorting the rows also scrolls the view back to its start.</summary>
    public bool InitPaingPos { get; set; } = true;

    protected override int step
    {
        get { return itemSize; }
    }

    protected override bool alongX
    {
        get { return horizontal; }
    }

    protected override bool culls
    {
        get { return cullContent; }
    }

    protected override bool reversed
    {
        get { return isReverse; }
    }

    protected override bool resetsView
    {
        get { return InitPaingPos; }
    }

    private void Awake()
    {
        if (btnPaging != null)
        {
            UIButton button = btnPaging.GetComponent<UIButton>();
            if (button != null)
                EventDelegate.Add(button.onClick, onClickedPaging);
            btnPaging.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the paging button at a position given in this object's space; it shows while IsPaging.
    /// </summary>
    public void SetBtnPaging(Vector3 localPosition)
    {
        if (btnPaging == null)
            return;
        btnPaging.transform.position = CachedTransform.TransformPoint(localPosition);
        btnPaging.SetActive(IsPaging);
    }
}
