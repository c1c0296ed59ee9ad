/*
 * Launches a projectile in Start with a single push from its Rigidbody and destroys the parent
 * object once the projectile travels DestroyDistance from it or hits a valid target. The target
 * checks mirror the ones in the ColliderAttack on the same object, which handles the damage.
 * RangeAttack only decides when the projectile disappears. Pause freezes and restores the physics
 * motion.
 */
using UnityEngine;

[RequireComponent(typeof(ColliderAttack))]
[RequireComponent(typeof(Rigidbody))]
public class RangeAttack : MonoBehaviour
{
    /// <summary>
    /// When false, the projectile passes through targets and is removed only by distance.
    /// </summary>
    public bool IsCollisionDestroy = true;

    private Transform myTransform;
    private GameObject parentGameObject;
    /// <summary>
    /// Copied from ColliderAttack in Start, so a target changed there before Start carries over to
    /// the destroy checks.
    /// </summary>
    private ColliderAttack.AttackTarget attackTarget = ColliderAttack.AttackTarget.Enemy;

    private ColliderAttack colliderAttack;
    public float Speed = 10f;
    public float DestroyDistance = 100f;

    private Vector3 savedVelocity;
    private Vector3 savedAngularVelocity;

    void Start()
    {
        myTransform = transform;
        colliderAttack = GetComponent<ColliderAttack>();

        // The push direction depends on the object's name, using the up axis, the negative right
        // axis, or forward. AddForce in its default Force mode applies once here, so launch speed
        // depends on Speed, mass and the physics step.
        if (this.name == "Magicball_ball")
        {
            this.rigidbody.AddForce(myTransform.up * Speed);
        }
        else if (this.name == "EnergyBall")
        {
            this.rigidbody.AddForce(-myTransform.right * Speed);
        }
        else
        {
            this.rigidbody.AddForce(myTransform.forward * Speed);
        }
        // The whole parent hierarchy is what gets destroyed. This line requires the projectile to
        // have a parent.
        parentGameObject = myTransform.parent.gameObject;

        // 문양석에서 ColliderAttack 스크립트 컨트롤할 때 두 개를 포개기 때문에 RangeAttack 쪽에서도 바꿈
        if (colliderAttack.attackTarget != attackTarget)
        {
            attackTarget = colliderAttack.attackTarget;
        }
    }

    void Update()
    {
        // localPosition is measured from the parent. Comparing squared lengths avoids a square
        // root, so a DestroyDistance of 100 triggers at a squared length of 10000.
        if (myTransform.localPosition.sqrMagnitude >= DestroyDistance * DestroyDistance)
        {
            Destroy(parentGameObject);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (IsCollisionDestroy)
        {
            if ((attackTarget & ColliderAttack.AttackTarget.Enemy) != 0)
            {
                // The same precedence as ColliderAttack: damageable objects first, then the Enemy
                // tag, then the Bonus tag.
                var damageable = col.GetComponent<DamageAbleObjectBase>();
                if (damageable != null)
                {
                    // 몬스터가 비밀 조직 내부에 들어가 있을 시 처리 
                    if (damageable.IsDamageAble(colliderAttack.AttackerTF.tag))
                    {
                        // Destroy is deferred to the end of the frame, so the ColliderAttack
                        // trigger on the same contact still deals its damage.
                        Destroy(parentGameObject);
                    }
                }
                else if (col.tag == "Enemy" && colliderAttack.AttackerTF != col.transform)
                {
                    // Assumes every Enemy-tagged object has an AI component. Dead enemies let the
                    // projectile pass.
                    if (!col.GetComponent<AI>().IsDie)
                    {
                        Destroy(parentGameObject);
                    }
                }
                else if (col.tag == "Bonus" && !col.GetComponent<BonusBase>().IsDie) 
                {
                    // 일반 던전이나 클라우드 던전에서 보너스 몬스터와 충돌시 파괴
                    Destroy(parentGameObject);
                }
            }

            if ((attackTarget & ColliderAttack.AttackTarget.Player) != 0)
            {
                var damageable = col.GetComponent<DamageAbleObjectBase>();
                if (damageable != null)
                {
                    // 몬스터가 비밀 조직 내부에 들어가 있을 시 처리 
                    if (damageable.IsDamageAble(colliderAttack.AttackerTF.tag))
                    {
                        Destroy(parentGameObject);
                    }
                }
                else if (col.tag == "Player" || col.tag == "AIPlayer" || col.tag == "MultiPlayer")
                {
					// Self-hits and dead players do not stop the projectile.
					if (colliderAttack.AttackerTF != col.transform && !col.GetComponent<PlayerHealth>().IsDie)
                    {
                        Destroy(parentGameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pausing saves the motion and makes the body kinematic so physics stops moving it. Resuming
    /// restores it.
    /// </summary>
    public void Pause(bool isPause)
    {
        if (isPause)
        {
            savedVelocity = rigidbody.velocity;
            savedAngularVelocity = rigidbody.angularVelocity;
            rigidbody.isKinematic = true;
        }
        else
        {
            rigidbody.isKinematic = false;
            // VelocityChange adds the saved values directly as velocity and angular velocity,
            // regardless of mass.
            rigidbody.AddForce(savedVelocity, ForceMode.VelocityChange);
            rigidbody.AddTorque(savedAngularVelocity, ForceMode.VelocityChange);
        }
    }
}
