/*
 * Maps a data list of T2 onto the pooled child items of a UIWrapContentAdvancedTwo, keyed by child
 * transform and addressed by 1-based real index. SetData also toggles the paging button and the
 * drag effect before sorting or rewrapping, which calls onInit for each visible child. The paging
 * callback and button text are set through this helper. AutoScroll runs on the BundlePatchManager
 * singleton and scrolls along the content's own axis, and Dispose removes onInit and clears the
 * paging callback.
 */
using Script.Data.Enum;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContentTwoHelper<T, T2> : IDisposable where T : Component, IWrapContent<T2> where T2 : class
{
    UIWrapContentAdvancedTwo content;
    Dictionary<Transform, T> itemDic;
    List<T2> contentDataList;
    int itemCount = 0;

    public UIWrapContentTwoHelper(UIWrapContentAdvancedTwo content)
    {
        this.content = content;
        content.minIndex = 1;
        content.onInitializeItem += onInit;
        // The maximum and itemCount start at 0, so onInit hides any child it is called for until
        // SetData supplies data.
        content.MaxIndex = 0;
        content.GetScrollView.disableDragIfFits = true;

        itemDic = new Dictionary<Transform, T>(content.CachedTransform.childCount);

        T item;
        for (int i = 0; i < content.CachedTransform.childCount; i++)
        {
            Transform t = content.CachedTransform.GetChild(i);
            item = t.GetComponent<T>();
            if (item == null)
            {
                item = t.gameObject.AddComponent<T>();
            }
            itemDic.Add(t, item);
        }
    }

    public UIWrapContentAdvancedTwo GetWrapContent
    {
        get { return content; }
    }

    public int ItemCount
    {
        get { return itemCount; }
    }

    public static UIWrapContentTwoHelper<T, T2> NewInstance(UIWrapContentAdvancedTwo content)
    {
        return new UIWrapContentTwoHelper<T, T2>(content);
    }

    public void InitWrapContent(bool isArrangement, Action onUpdatePaging = null)
    {
        content.IsArrangement = isArrangement;
        // Assigns rather than adds, replacing any earlier paging callback; passing null clears it.
        this.onUpdatePaging = onUpdatePaging;
    }

    public Action onUpdatePaging
    {
        get { return content.onUpdatePaging; }
        set { content.onUpdatePaging = value; }
    }

    public string PagingButtonText
    {
        set
        {
            if(content.BtnPaging != null)
                content.BtnPaging.ButtonText = value;
        }
    }

    public E_LocalizeKey PagingLocalKey
    {
        set
        {
            if (content.BtnPaging != null)
                content.BtnPaging.LocalKey = value;
        }
    }

    /// <summary>
    /// 컨텐츠 정보 셋팅
    /// </summary>
    /// <param name="dataList">아이템에 뿌려질 정보</param>
    /// <param name="isSort">정렬여부 </param>
    public void SetData(List<T2> dataList = null, bool isSort = true, bool hasNextPage = false)
    {
        // A null list becomes an empty one; a non-null list is kept by reference, so onInit reads
        // its current contents.
        if (dataList == null)
        {
            contentDataList = new List<T2>();
        }
        else
            contentDataList = dataList;

        this.itemCount = contentDataList.Count;
        content.BtnPagingSetActive(hasNextPage);
        content.MaxIndex = this.itemCount;

        // The threshold is one below the pooled child count, e.g. with 8 children, 6 items give
        // Momentum while 7 give MomentumAndSpring.
        if (content.MaxIndex < itemDic.Values.Count - 1)
            content.GetScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
        else
            content.GetScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;

        if (isSort)
        {
            SortBasedOnScrollMovement();
        }
        else
        {
            UpdateContent();
        }
    }

    public void UpdateContent()
    {
        content.WrapContent();
        content.UpdateItem();
    }

    /// <summary>
    /// 드래그 방향에따른 정렬
    /// </summary>
    public void SortBasedOnScrollMovement()
    {
        content.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// 정렬가능여부 셋팅
    /// </summary>
    public void SetFirstLast()
    {
        content.SetFirstLast();
    }

    public void ResetPosition()
    {
        content.GetScrollView.ResetPosition();
    }

    public void Dispose()
    {
        content.onInitializeItem -= onInit;
        content.onUpdatePaging = null;
    }

    public List<T> GetListT()
    {
        // Returns a new list, so changing the list leaves the pool unchanged, while the components
        // in it are the pooled ones.
        return new List<T>(itemDic.Values);
    }

    void onInit(Transform tf, int index, int realIndex)
    {
        if (realIndex > itemCount || realIndex < 1)
        {
            T item = itemDic[tf];
            item.SetActive(false);
            return;
        }

        T2 t = contentDataList[realIndex - 1];

        T item2 = itemDic[tf];
        // Items inside the data range are always shown, even for a null entry, which is passed on
        // to SetData.
        item2.SetActive(true);

        T item1 = itemDic[tf];
        item1.SetData(t);
    }

    /// <summary>
    /// 자동 스크롤
    /// </summary>
    /// <param name="mustScroll">강제 스크롤여부</param>
    public void AutoScroll(bool mustScroll)
    {
        // Without force, only scrolls when the content reports its last view; the coroutine runs
        // on the bundle manager singleton, which must exist.
        if (mustScroll || content.IsLastView)
            BundlePatchManager.Instance.StartCoroutine(coScroll());
    }

    private System.Collections.IEnumerator coScroll()
    {
        yield return new WaitForEndOfFrame();
        scroll();

        for (int i = 0; i < 10; i++)
        {
            content.WrapContent();
        }
    }

    private void scroll()
    {
        content.GetScrollView.InvalidateBounds();

        Bounds b = content.GetScrollView.bounds;
        Vector2 bmin = b.min;
        Vector2 bmax = b.max;
        //Calculate the boarders of the scroll view
        Vector4 clip = content.GetScrollView.panel.finalClipRegion;
        // The axis follows GetmHorizontal: clip width and x softness when horizontal, height and y
        // softness otherwise; the size is forced even and halved.
        int intViewSize = Mathf.RoundToInt(content.GetmHorizontal ? clip.z : clip.w);
        if ((intViewSize & 1) != 0) intViewSize--;
        float halfViewSize = intViewSize * 0.5f;
        halfViewSize = Mathf.Round(halfViewSize);
        if (content.GetScrollView.panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            halfViewSize -= content.GetmHorizontal ? content.GetScrollView.panel.clipSoftness.x : content.GetScrollView.panel.clipSoftness.y;
        }

        float contentSize = content.GetmHorizontal ? bmax.x - bmin.x : bmax.y - bmin.y;
        float viewSize = halfViewSize * 2f;

        // Scrolls to the far end when the content plus one cell on that axis exceeds the view,
        // e.g. a 500 view with 420 content and 100 cells; otherwise it resets the position.
        if (viewSize < contentSize + ((content.GetmHorizontal) ? content.CellWidth : content.CellHeight))
        {
            content.GetScrollView.SetDragAmount(1, 1, false);
            content.GetScrollView.SetDragAmount(1, 1, true);

            content.GetScrollView.SetDragAmount(1, 1, false);
            content.GetScrollView.SetDragAmount(1, 1, true);
        }
        else
        {
            content.GetScrollView.ResetPosition();
        }
    }
}
