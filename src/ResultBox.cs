/*
 * A hittable reward box. The first player hit fires OnHitResultBox, plays the Item_Open animation
 * and starts the stage-complete camera effect, after which the box is neither targetable nor
 * damageable. Enemy attacks do nothing.
 */
using System;
using UnityEngine;
using System.Collections;

public class ResultBox : DamageAbleObjectBase
{
    public Action OnHitResultBox; //ResultBox을 때렸을때 실행되는 액션
    public Action OnCompletelyOpenedBox; //ResultBox 애니메이션이 완전히 끝나는 타이밍에 실행되는 액션

    private GameObject myGameObject;
    private Collider myCollider;
    private bool isHitable = true;

    private void Awake()
    {
        myGameObject = gameObject;
        myCollider = collider;
    }

    private IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        SetActive(false);
    }

    public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
    {
        // isHitable is cleared first, so repeated hits in the same swing or in later frames do
        // nothing.
        if (isHitable)
        {
            isHitable = false;

            if (null != OnHitResultBox)
                OnHitResultBox();

			animation.Play("Item_Open");			

            CameraEffect.StageCompleteEffect(() =>
            {
            }, 3.0f, 0.2f);
        }
    }

	public override void Damage(EnemyAttack enemyAttack)
	{
			
	}

    public override bool IsDamageAble(string attackerTag)
    {
        return attackerTag == "Player" && IsAttackAble();
    }

    public override bool IsTargetAble()
    {
        // IsAttackAble builds on this and also needs the collider enabled; IsDamageAble further
        // needs the attacker tag Player.
        return isHitable && myGameObject.activeInHierarchy;
    }

    public override bool IsAttackAble()
    {
        return IsTargetAble() && myCollider.enabled;
    }

    protected override E_TargetType GetMyType()
    {
        return E_TargetType.ResultBox;
    }

    public void SetActive(bool isEnable)
    {
        if (myGameObject)
        {
            // Skips the call when the object is already in the requested state.
            if (myGameObject.activeSelf == isEnable)
                return;
            myGameObject.SetActive(isEnable);
        }
    }
}
