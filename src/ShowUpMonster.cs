/*
 * Hides a monster's visuals until it is armed and then touches something. Awake takes the first
 * child as the monster, which needs a CharacterController, collects that child's own children and
 * deactivates them; otherwise this component removes itself. Being disabled, or a call to
 * StraightShowUp, arms it. The first frame with nonzero collision flags then plays a birth effect,
 * waits briefly and reactivates the collected children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowUpMonster : MonoBehaviour 
{
    public const string PATH_EFFECT_BOSS_MONSTER_BORN = "EF_MonBorn2";
    public const string PATH_EFFECT_NORMAL_MONSTER_BORN = "EF_MonBorn_Normalmob2";

    private CharacterController controller;

    private Transform tf_Child;

    private bool isShowUpMonster;
    private bool isWallTriggerReady;

    private bool isBoss;

    private List<GameObject> childGameObjectList = new List<GameObject>();

    #region MonoBehaviour

    void Awake()
    {
        if (init())
            setChildActive(false);
        else
            Destroy(this);
    }

  
    void Update()
    {
        if (!isWallTriggerReady)
            return;        


        if (isShowUpMonster)
            return;                     

        if (controller == null)
            return;


        // collisionFlags is updated by CharacterController.Move, so this waits until a move of the
        // monster reports contact.
        if (controller.collisionFlags == CollisionFlags.None)
            return;

        showUpMonster();        
    }
  
    void OnDisable()
    {
        isWallTriggerReady = true;
    }    

    #endregion

  
    /// <summary>
    /// 몬스터 즉시 등장 시킴
    /// </summary>
    public void StraightShowUp()
    {
        isWallTriggerReady = true;    
    }

    bool init()
    {
        tf_Child = transform.GetChild(0);

        if (tf_Child == null)
            return false;

        controller = tf_Child.GetComponent<CharacterController>();

        if (controller == null)
            return false;

        AI ai = tf_Child.GetComponent<AI>();

        isBoss = ai == null ? false : ai.IsBoss;

        foreach (Transform tf in tf_Child)
            childGameObjectList.Add(tf.gameObject);

        return true;
    }

    void setChildActive(bool isEnable)
    {       
        for (int i = 0; i < childGameObjectList.Count; ++i)
            CustomUtils.SetActive(childGameObjectList[i], isEnable);
    }

    void showUpMonster()
    {
        isShowUpMonster = true;

        StartCoroutine("showUpWithEffect");
    }

    IEnumerator showUpWithEffect()
    {
        if(EffectPoolManager.Instance != null)
        {
            // Boss status is read once in init from the AI component; a missing AI counts as
            // normal.
            var path = isBoss ? PATH_EFFECT_BOSS_MONSTER_BORN : PATH_EFFECT_NORMAL_MONSTER_BORN;
            EffectPoolManager.Instance.ShowEffect(path, tf_Child);
        }

        var waitTime = isBoss ? 0.5f : 0.1f;

        yield return new WaitForSeconds(waitTime);

        setChildActive(true);
        // Cleared once shown, so later setChildActive calls have nothing to act on.
        childGameObjectList.Clear();
    }
}
