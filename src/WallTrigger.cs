/*
 * Arena wall gate and target marker. When the player first enters this trigger, it activates
 * monsterRoot's monsters and raises every BlockWallAni under its parent. It then polls until all
 * those monsters are dead or gone, drops the walls and sets IsEnd. A preWall link chains gates,
 * since this one ignores the player and is not targetable until the previous gate has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallTrigger : TargetAbleBase 
{
    [SerializeField]
    private GameObject monsterRoot;
    [SerializeField]
    private WallTrigger preWall;

    private bool isEnd;

    public bool IsEnd
    {
        get { return isEnd; }
    }

    private Transform monsterRootTransform;

    private List<BlockWallAni> blockWallAniList = new List<BlockWallAni>();

    private bool isFirst = true;

    #region MonoBehaviour    

    void Awake()
    {
        if (monsterRoot)
            monsterRootTransform = monsterRoot.transform;
        else
            Constants.LogError("monsterRoot Transform is Null");

        collider.isTrigger = true;

        // GetComponentsInChildren on the parent gathers walls from this object, its siblings and
        // their descendants; they start hidden.
        blockWallAniList.AddRange(CachedTransform.parent.GetComponentsInChildren<BlockWallAni>());

        for (int i = 0; i < blockWallAniList.Count; i++)
            blockWallAniList[i].SetActive(false);
    }

    IEnumerator Start()
    {
        // The monsters stay active for the first second, then stay hidden until the gate is
        // entered.
        yield return new WaitForSeconds(1f);
        CustomUtils.SetActive(monsterRoot, false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (preWall != null && !preWall.IsEnd)
            return;

        if (isFirst && other.tag == "Player")
        {
            isFirst = false;
            CustomUtils.SetActive(monsterRoot, true);
            blockWallSetActive(true);
            StartCoroutine("monsterCheck");
        }
    }

    #endregion

    IEnumerator monsterCheck()
    {
        if (monsterRootTransform == null)
        {
            blockWallSetActive(false);
            isEnd = true;
            yield break;
        }

        // The AI list is taken once at the start, so monsters added to monsterRoot later are not
        // waited on.
        List<AI> aiList = new List<AI>(monsterRootTransform.childCount);

        for (int i = 0; i < monsterRootTransform.childCount; ++i)
            aiList.Add(monsterRootTransform.GetChild(i).GetComponentInChildren<AI>());

        int count = 0;

        while (monsterRootTransform != null && monsterRootTransform.childCount > 0)
        {
            count = 0;

            for (int i = 0; i < aiList.Count; ++i)
            {
                // A destroyed AI compares equal to null in Unity, so removed monsters count as
                // dead.
                if(aiList[i] == null || aiList[i].IsDie)
                    ++count;
            }

            // 다 죽었음
            if (count == aiList.Count)
                break;

            yield return null;
        }

        blockWallSetActive(false);
        isEnd = true;
    }

    void blockWallSetActive(bool isActive)
    {
        if(isActive)
        {
            for (int i = 0; i < blockWallAniList.Count; i++)
                blockWallAniList[i].SetActive(true);
        }
        else
        {
            for (int i = 0; i < blockWallAniList.Count; i++)
                blockWallAniList[i].Disapper();
        }
    }

    protected override E_TargetType GetMyType()
    {
        return E_TargetType.TargetObject;
    }

    // 이 물체는 공격을 할 수 없음
    public override bool IsAttackAble()
    {
        return false;
    }

    public override bool IsTargetAble()
    {
        if (preWall != null && !preWall.IsEnd)
            return false;

        // Targetable only until the player has entered it once.
        return isFirst;
    }        

}
