/*
 * Drives a UIWrapContentAdvanced list whose children are pooled items of type T, each tied to its
 * child transform. The helper maps the content's 1-based real indexes onto a data list of T2.
 * SetData sets the item count and drag effect, then sorts or rewraps the content, which calls back
 * onInit for each visible child. onInit also places the paging button, and AutoScroll scrolls to
 * the end or resets the position when the view is near the bottom or when forced. Dispose removes
 * the onInit handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 컨텐츠 아이템 재사용 핼퍼(GameObject)
/// </summary>
public class UIWrapContentHelper<T, T2> : IDisposable where T : Component, IWrapContent<T2> where T2 : class
{
    UIWrapContentAdvanced content;
    Dictionary<Transform, T> itemDic;
    List<T2> contentDataList;
    int itemCount = 0;

    public UIWrapContentHelper(UIWrapContentAdvanced content)
    {
        this.content = content;
        content.cullContent = false;
        content.minIndex = 1;
        content.onInitializeItem += onInit;
        content.MaxIndex = content.CachedTransform.childCount;
        content.GetScrollView.disableDragIfFits = true;

        itemDic = new Dictionary<Transform, T>(content.CachedTransform.childCount);

        T item;
        // Children without a T get one added, so every child has a dictionary entry; onInit looks
        // items up by transform and would throw KeyNotFoundException for a child added later.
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

    public static UIWrapContentHelper<T, T2> NewInstance(UIWrapContentAdvanced content)
    {
        return new UIWrapContentHelper<T, T2>(content);
    }

    /// <summary>
    /// 컨텐츠 정보 셋팅
    /// </summary>
    /// <param name="dataList">아이템에 뿌려질 정보</param>
    /// <param name="isSort">정렬여부 </param>
    public void SetData(List<T2> dataList, bool isSort = true)
    {
        // A null list becomes an empty one; a non-null list is kept by reference, so later changes
        // to it are what onInit reads.
        if (dataList == null)
        {
            contentDataList = new List<T2>();
        }
        else
            contentDataList = dataList;

        this.itemCount = contentDataList.Count;
        content.MaxIndex = this.itemCount;

        // With fewer data items than pooled children the content fits, so the spring is dropped;
        // e.g. 3 items and 6 children give Momentum, while 6 or more give MomentumAndSpring.
        if (content.MaxIndex < itemDic.Values.Count)
            content.GetScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
        else
            content.GetScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;

        if (isSort)
        {
            SortBasedOnScrollMovement();
        }
        else
        {
            content.WrapContent();
            content.UpdateItem();
        }
    }

    public void PagingCheck(int count)
    {
        // Paging turns off when the count equals MaxIndex, e.g. a count of 20 with 20 items
        // loaded; any other count turns it on.
        content.IsPaging = (count == content.MaxIndex) ? false : true;
    }

    public bool InitPagingPos
    {
        get { return content.InitPaingPos; }
        set { content.InitPaingPos = value; }
    }

    public void AddPaingDelegate(Action _action)
    {
        content.onUpdatePaging += _action;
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

    public void AutoScroll(bool mustScroll)
    {
        content.StartCoroutine(waitForEndOfFrame(mustScroll));
    }

    private System.Collections.IEnumerator waitForEndOfFrame(bool mustScroll)
    {
        content.GetScrollView.InvalidateBounds();

        // We need to wait until the frame is finished and scroll bars updated their values
        yield return new WaitForEndOfFrame();

        Bounds b = content.GetScrollView.bounds;
        Vector2 bmin = b.min;
        Vector2 bmax = b.max;
        //Calculate the boarders of the scroll view
        Vector4 clip = content.GetScrollView.panel.finalClipRegion;
        // Only the vertical axis is measured: clip.w is the clip height, forced to an even number,
        // halved and reduced by the soft clip edge.
        int intViewSize = Mathf.RoundToInt(clip.w);
        if ((intViewSize & 1) != 0) intViewSize--;
        float halfViewSize = intViewSize * 0.5f;
        halfViewSize = Mathf.Round(halfViewSize);
        if (content.GetScrollView.panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            halfViewSize -= content.GetScrollView.panel.clipSoftness.y;
        }

        float contentSize = bmax.y - bmin.y;
        float viewSize = halfViewSize * 2f;
        float contentMin = bmin.y;
        float contentMax = bmax.y;
        float viewMin = clip.y - halfViewSize;
        float viewMax = clip.y + halfViewSize;
        // contentMin becomes how far the content reaches below the view and contentMax how far it
        // reaches above it.
        contentMin = viewMin - contentMin;
        contentMax -= viewMax;

        bool inverted = true;
        float contentPadding;
        float value;
        //Is the contents size smaller than the view size?
        if (viewSize < contentSize)
        {
            contentMin = Mathf.Clamp01(contentMin / contentSize);
            contentMax = Mathf.Clamp01(contentMax / contentSize);
            contentPadding = contentMin + contentMax;

            // Update the scroll bar
            if (!inverted)
            {
                value = (contentPadding > 0.001f) ? contentMin / contentPadding : 1f;
            }
            else
            {
                // E.g. content 1000 tall in a 400 view, reaching 0 below and 600 above: contentMin
                // 0, contentMax 0.6, value 1 (bottom reached). Reaching 600 below and 0 above
                // gives value 0.
                value = (contentPadding > 0.001f) ? 1f - contentMin / contentPadding : 0f;
            }
        }
        else
        {
            //The whole content is in view (contents size is smaller that the view itself)
            contentMin = Mathf.Clamp01(-contentMin / contentSize);
            contentMax = Mathf.Clamp01(-contentMax / contentSize);

            contentPadding = contentMin + contentMax;

            // Update the scroll bar
            if (!inverted)
            {
                value = (contentPadding > 0.001f) ? contentMin / contentPadding : 1f;
            }
            else
            {
                value = (contentPadding > 0.001f) ? 1f - contentMin / contentPadding : 0f;
            }

            if (contentSize > 0f)
            {
                contentMin = Mathf.Clamp01(contentMin / contentSize);
                contentMax = Mathf.Clamp01(contentMax / contentSize);
                contentPadding = contentMin + contentMax;
            }
        }

        // A value of 0.98 or more means the view already sits at or near the bottom; mustScroll
        // skips that test.
        if (value >= 0.98f || mustScroll)
        {
            // If the content plus one more item is taller than the view, both drag amounts are set
            // to 1 to reach the far end, with the third argument controlling NGUI scroll bar
            // updates; otherwise the position is reset.
            if (viewSize < contentSize + content.itemSize)
            {
                content.GetScrollView.SetDragAmount(1, 1, false);
                content.GetScrollView.SetDragAmount(1, 1, true);

                content.GetScrollView.SetDragAmount(1, 1, false);
                content.GetScrollView.SetDragAmount(1, 1, true);
            }
            else
            {
                ResetPosition();
            }
        }
    }

    public void Dispose()
    {
        content.onInitializeItem -= onInit;
    }

    void onInit(Transform tf, int index, int realIndex)
    {
        // realIndex is 1-based, so the data index is realIndex - 1; indexes outside 1..itemCount
        // hide the item.
        if (realIndex > itemCount || realIndex < 1)
        {
            T item = itemDic[tf];
            item.SetActive(false);
            return;
        }

        T2 t = contentDataList[realIndex - 1];

        T item2 = itemDic[tf];
        item2.SetActive(t != null);

        T item1 = itemDic[tf];
        item1.SetData(t);

        bool reverse = content.isReverse;
        bool isHorigontal = content.IsHorigontal;
        // A null entry hides its item and places the paging button one item size away from it
        // (negative x when horizontal, positive y when vertical). Otherwise the last item, or the
        // first when reversed, carries the button.
        if (t == null)
        {
            Vector3 position = tf.localPosition + ((isHorigontal) ? new Vector3(-content.itemSize, 0, 0) : new Vector3(0, content.itemSize, 0));
            content.SetBtnPaging(position);
        }
        else
        {
            if (realIndex == ((reverse) ? content.minIndex : content.MaxIndex))
            {
                content.SetBtnPaging(tf.localPosition);
            }
        }
    }
}
