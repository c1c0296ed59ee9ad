/*
 * Row of reward cards on the stage result screen and the animation that gathers and deals them.
 * SetData with quest rewards keeps a reference to the reward list, preloads item data, puts each
 * card in its starting state and by default starts a shuffle. OpenSelectCard later opens one card
 * with a chosen reward and removes that reward from the kept list, and OpenLastCards turns the
 * remaining closed cards face up. Card clicks are forwarded to onClickedCard with the card's
 * index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Manager;
using Script.Data.Enum;

public class StageResultCardList : FindComponent
{
    private List<DCharQuestReward> charQuestRewardList;
    public float CellWidth = 250;
    private EaseUtil mEaseUtil = new EaseUtil();

    [SerializeField]
    private List<StageResultCard> itemList = new List<StageResultCard>();

    public Action<int> onClickedCard { get; set; }
    public Action onFinishedSuffle { get; set; }
    public Action onOpenedLastCards { get; set; }

    /// <summary>
    /// True for an empty list.
    /// </summary>
    public bool IsAllOpend
    {
        get
        {
            for(int i = 0; i < itemList.Count; ++i)
            {
                if(itemList[i].IsOpened == false)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Card indices follow itemList order, which Find fills in hierarchy order.
    /// </summary>
    private void Awake()
    {
        for(int i = 0; i < itemList.Count; ++i)
        {
            itemList[i].Init(i, onClicked);
        }
    }

    private void onClicked(int index)
    {
        CustomUtils.Execute(onClickedCard, index);
    }

    public void InitAni()
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            itemList[i].InitAni();
        }
    }
    
    public void SetData(DGiftObject giftObject, int index)
    {
        if (index >= 0 && index < itemList.Count)
        {
            itemList[index].SelectOpenCard(giftObject, true);
        }
    }

    public void SetData(List<DGiftObject> giftObjectList)
    {
        // Cards take the gift at their own index, not by a count of unopened cards, and only the
        // first card opened here plays a sound. Example: three cards with card 1 already open give
        // gift 0 to card 0 with sound and gift 2 to card 2 silently.
        bool isPlaySound = true;
        for (int i = 0; i < itemList.Count; ++i )
        {
            if(itemList[i].IsOpened == true)
            {
                continue;
            }

            itemList[i].SelectOpenCard(i >= giftObjectList.Count ? null : giftObjectList[i], isPlaySound);

            if (isPlaySound == true)
            {
                isPlaySound = false;
            }
        }
    }

    public void SetData(List<DCharQuestReward> charQuestRewardList, bool isShuffle = true)
    {
        // Kept by reference and stored before the null check; OpenSelectCard later removes entries
        // from this same list.
        this.charQuestRewardList = charQuestRewardList;
        if (charQuestRewardList == null)
        {
            Constants.LogError("charQuestRewardList is Null");
            return;
        }

        List<int> itemIdList = new List<int>();
        for(int i = 0; i < charQuestRewardList.Count; i++)
        {
            if (Constants.ToEnum<E_GiftType>(charQuestRewardList[i].giftobject.gift_type) == E_GiftType.ITEM)
            {
                itemIdList.Add(charQuestRewardList[i].giftobject.gift);
            }
        }
        // Item rewards are read ahead in one call so the cards below can look up names and grades.
        ItemDataManager.Instance.ReadItemList(itemIdList);

        for (int i = 0; i < itemList.Count; ++i)
        {
            if (i < charQuestRewardList.Count)
            {
                if (charQuestRewardList[i].isOpend)
                {
                    itemList[i].SelectOpenCard(charQuestRewardList[i].giftobject, false);
                }
                else
                {
                    itemList[i].ShowCard(charQuestRewardList[i]);
                }
            }
            else
            {
                itemList[i].ShowCard(null);
            }
        }

        if (isShuffle == true)
        {
            CardShuffle(2f);
        }
    }

    public void OpenSelectCard(int selectedIndex, int selectedID)
    {
        if (charQuestRewardList == null)
        {
            Constants.LogError("charQuestRewardList is Null");
            return;
        }

        DCharQuestReward charQuestReward = charQuestRewardList.Find(a => a.reward_id == selectedID);
        if (charQuestReward == null)
        {
            Constants.LogError("charQuestReward is Null");
            return;
        }

        if (selectedIndex >= 0 && selectedIndex < itemList.Count)
        {
            itemList[selectedIndex].SelectOpenCard(charQuestReward, true);
        }
        // Removing it keeps openLastCards from dealing the same reward to another card.
        charQuestRewardList.Remove(charQuestReward);
    }

    public void OpenLastCards()
    {
        StartCoroutine("openLastCards");
    }

    public void CardShuffle(float delayTime = 0f)
    {
        StartCoroutine("shuffle", delayTime);
    }

    /// <summary>
    /// Colliders stay off until both slides have started, so no card can be picked mid-shuffle; the
    /// outward slide is not awaited, so clicks are allowed again while it runs.
    /// </summary>
    private IEnumerator shuffle(float delayTime)
    {
        setColliderEnable(false);

        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }

        for (int i = 0; i < itemList.Count; ++i)
        {
            if (itemList[i].CachedGameObject.activeSelf == false)
            {
                continue;
            }
            itemList[i].CloseCard();
        }
        // This layout counts every active card, so the gather slides each from its full-row slot
        // to the centre.
        saveChildPosition(false);

        yield return new WaitForSeconds(0.4f);

        yield return StartCoroutine("playShuffle", false);

        // The second layout hides opened cards and spreads only the rest, which the outward slide
        // then moves to.
        saveChildPosition(true);

        yield return new WaitForSeconds(0.2f);

        StartCoroutine("playShuffle", true);

        setColliderEnable(true);
    }

    private void saveChildPosition(bool isNext)
    {
        int size = 0;

        for (int i = 0; i < itemList.Count; ++i)
        {
            if (itemList[i].CachedGameObject.activeSelf == false)
            {
                continue;
            }

            if (isNext && itemList[i].IsOpened)
            {
                itemList[i].SetActive(false);
            }
            else
            {
                ++size;
            }
        }

        if (size == 0)
        {
            return;
        }

        // Centres the row on zero: with three cards and CellWidth 250 the slots are -250, 0 and
        // 250.
        float startPos = -Mathf.Abs(CellWidth * 0.5f);
        startPos = (size - 1) * startPos;

        int count = 0;
        for (int i = 0; i < itemList.Count; ++i)
        {
            if (itemList[i].CachedGameObject.activeSelf == false)
                continue;

            if (isNext && itemList[i].IsOpened)
                continue;

            itemList[i].SavePosition(new Vector3(startPos + (count * CellWidth), 0, 0));
            count++;
        }
    }

    private void setColliderEnable(bool isEnable)
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            itemList[i].SetColliderEnable(isEnable);
        }
    }

    private IEnumerator playShuffle(bool isReverse)
    {
        // Uses real time, so the slide ignores Time.timeScale; at a rate of 1.25 it lasts 0.8
        // seconds.
        var lastRealTime = Time.realtimeSinceStartup;
        float runningTime = 0;
        float percentage = 0;
        float timeRate = 1.25f;
        Vector3 vec = Vector3.zero;

        iTween.EaseType easeType = isReverse ? iTween.EaseType.easeInQuint : iTween.EaseType.spring;

        while (percentage < 1)
        {
            runningTime = Time.realtimeSinceStartup - lastRealTime;
            percentage = runningTime * timeRate;

            for (int i = 0; i < itemList.Count; ++i)
            {
                // Forward, each card eases from its saved x to 0; reversed, progress runs from 1
                // down to 0, so it eases from 0 out to its saved x.
                vec.x = mEaseUtil.EaseFunc(easeType)(itemList[i].SavedPosition.x, 0, isReverse ? (1 - percentage) : percentage);
                itemList[i].CachedTransform.localPosition = vec;
            }

            yield return null;
        }

        // The last frame can overshoot past 1, so every card is then set exactly to its end
        // position.
        for (int i = 0; i < itemList.Count; ++i)
        {
            vec.x = isReverse ? itemList[i].SavedPosition.x : 0;
            itemList[i].CachedTransform.localPosition = vec;
        }
    }

    private IEnumerator openLastCards()
    {
        setColliderEnable(false);

        yield return new WaitForSeconds(0.5f);

        // The reward taken by OpenSelectCard is already removed and isOpend rewards are skipped,
        // so the rest are dealt in order to the cards still closed.
        List<DCharQuestReward> lastRewardList = charQuestRewardList.FindAll(a => a.isOpend == false);
        int index = 0;
        for (int i = 0; i < itemList.Count; ++i)
        {
            if (itemList[i].IsOpened == true)
            {
                continue;
            }
            itemList[i].ShowCard(index >= lastRewardList.Count ? null : lastRewardList[index]);
            ++index;
        }

        yield return new WaitForSeconds(0.5f);

        setColliderEnable(true);
        CustomUtils.Execute(onOpenedLastCards);
    }

    public override void Find()
    {
        itemList.Clear();
        // Without includeInactive this skips inactive cards; each found card wires its own fields
        // before it is added.
        StageResultCard[] childList = GetComponentsInChildren<StageResultCard>();
        foreach(var child in childList)
        {
            if (child == null)
            {
                continue;
            }
            child.Find();
            itemList.Add(child);
        }
    }
}
