/*
 * Spawns an enemy skill effect from the character manager's effect prefabs. It parents the effect
 * to the enemy or to a matching named child, and arms it as a player-targeting attack with the
 * skill's power and state rate. Its colliders become triggers and a kinematic rigidbody is
 * ensured. The effect may be unparented after the skill's exit time, and a slow upward iTween
 * drift is applied.
 */
using UnityEngine;
using System.Collections;

public class EnemyEffect : MonoBehaviour
{
    Transform myTransform;

    void Awake()
    {
        myTransform = transform;
    }

    public void SKillEffect(string name, out GameObject skillObj, EnemySkillData skill, bool isNotUseCollider = false)
    {
        GameObject newEffect = CharacterManager.Instance.GetEffects(name);
        Transform newEffectTransform = null;
        if( newEffect != null )
        {
            newEffect = (GameObject)Instantiate( newEffect );
            newEffectTransform = newEffect.transform;
            newEffectTransform.parent = myTransform;

            // An EffectLink child holding exactly one child names the enemy transform to attach
            // to; the effect is reparented there when a child with that name is found.
            Transform linkTf = newEffectTransform.FindChild( "EffectLink" );
            if( linkTf != null && linkTf.childCount == 1 )
            {
                linkTf = linkTf.GetChild( 0 );
                if( CustomizeManager.FindChildWithName( myTransform, linkTf.name, out linkTf ) == true )
                {
                    newEffectTransform.parent = linkTf;

                    Constants.Log( linkTf.name, "존재 시 게임에 ", name, " 이펙트가 링크되었습니다." );
                }
            }
            
            // The local reset comes after any reparenting, so the effect sits at its final
            // parent's origin.
            newEffectTransform.localPosition = Vector3.zero;
            newEffectTransform.localRotation = Quaternion.identity;
        }
        foreach (Collider collider in newEffect.GetComponentsInChildren<Collider>())
        {
            collider.isTrigger = true;

			// When isNotUseCollider is set, the collider objects are disabled.
			if (isNotUseCollider == true)
				collider.gameObject.SetActive(false);
			else
				collider.gameObject.SetActive(true);
        }

		ColliderAttack colliderAttack = newEffect.GetComponentInChildren<ColliderAttack>();
		if (colliderAttack == null)
			colliderAttack = newEffect.AddComponent<ColliderAttack>();
		colliderAttack.AttackerTF = myTransform;
		colliderAttack.m_EnemyAttack = GetComponent<EnemyAttack>( );
		colliderAttack.m_EnemySkill    = skill;
		colliderAttack.attackTarget = ColliderAttack.AttackTarget.Player;
		colliderAttack.power = skill.Power;
		colliderAttack.StateRate = skill.StateRate;

        // A kinematic rigidbody lets trigger events register without physics moving the effect.
        if (newEffect.rigidbody != null)
            newEffect.rigidbody.isKinematic = true;
        else
            newEffect.AddComponent<Rigidbody>().isKinematic = true;

        skillObj = newEffect;


		if( skill.IsEffectExit == true )
        {
			StartCoroutine( EffectExit( newEffectTransform, skill.EffectExitTime ) );
        }


        // Drifts the effect 0.01 units upward, linearly over 50 seconds.
        iTween.MoveAdd(newEffect, iTween.Hash("y", 0.01, "easetype", iTween.EaseType.linear, "time", 50));
    }

	/// <summary>
	/// Detaches the effect after the delay so it stops following the enemy; skipped if it was
	/// destroyed meanwhile.
	/// </summary>
	IEnumerator EffectExit( Transform tf, float effectExitTime )
    {
		yield return new WaitForSeconds( effectExitTime );
		if( tf != null )
        	tf.parent = null;
    }
}
