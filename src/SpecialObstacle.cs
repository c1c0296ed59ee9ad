/*
 * Two obstacle behaviours that copy an existing ObstacleData's collider, transform, object
 * references and tuning values, then override its attack hooks. ObstacleProp only applies trap
 * damage on contact, through MultiDungeonManager while a dungeon is playing and through the
 * player's PlayerAttack otherwise. ObstacleTarget's Decision picks a player as target and starts
 * the owner's Attack coroutine, LookTarget turns toward it, Attack plays the Atk animation, and
 * the effect hooks enable the collider between EffectAttackStart and EffectAttackEnd.
 */
using UnityEngine;

public class ObstacleProp : ObstacleData
{
	public ObstacleProp(ObstacleData od) : base()
	{
		Collider = od.Collider;
		MyTransform = od.MyTransform;
		MyGameObject = od.MyGameObject;
		Obstacle = od.Obstacle;

		actionOption = od.actionOption;
		StateRate = od.StateRate;
		AttackSpeed = od.AttackSpeed;
		AttackDistance = od.AttackDistance;
		DecisionTime = od.DecisionTime;
		DecisionArea = od.DecisionArea;
		MoveSpeed = od.MoveSpeed;
	}

	public override void OnTriggerEnterAttack(Collider col = null, Transform obstacleTrans = null)
	{
		if(col != null)
		{
			//던전 플레이중이라면 새로운 방식으로 계산
			if(MultiDungeonManager.Instance.IsDungeonPlaying){
				MultiDungeonManager.Instance.SendMissionNewtworkAttackTrap(obstacleTrans);
			}else{
				col.GetComponent<PlayerAttack>().TrapDamage(StateRate, actionOption);
			}
		}
	}
}

public class ObstacleTarget : ObstacleData
{
	Vector3 dir;

	public ObstacleTarget(ObstacleData od) : base()
	{
		Collider = od.Collider;
		MyTransform = od.MyTransform;
		MyGameObject = od.MyGameObject;
		Obstacle = od.Obstacle;

		actionOption = od.actionOption;
		StateRate = od.StateRate;
		AttackSpeed = od.AttackSpeed;
		AttackDistance = od.AttackDistance;
		DecisionTime = od.DecisionTime;
		DecisionArea = od.DecisionArea;
		MoveSpeed = od.MoveSpeed;

		// Starts disabled; EffectAttackStart and EffectAttackEnd toggle it around each effect
		// attack.
		Collider.enabled = false;
	}

	public override bool Attack()
	{
		Collider[] cols = Physics.OverlapSphere(MyTransform.position, AttackDistance);

		foreach (Collider col in cols)
		{
			if(col.tag == "Player" || col.tag == "AIPlayer")
			{
				dir = (target.position - MyTransform.position).normalized;	// 타겟 방향

				// Both vectors are unit length, so the dot is the cosine of the angle off forward:
				// a target 45 degrees aside gives about 0.71 and passes, one 70 degrees aside
				// gives about 0.34 and fails.
				float hit = Vector3.Dot(dir, MyTransform.forward);	// 도트 계산
				if(hit > 0.5f)	// 60도 범위에 들어오면 공격
				{
					MyTransform.animation.CrossFadeQueued("Atk", 0.3f, QueueMode.PlayNow);
					return true;
				}
			}
		}
		return false;
	}

	public override void OnTriggerEnterAttack(Collider col = null, Transform obstacleTrans = null)
	{
		// Damage goes to the collider that touched the trap, or to the target picked by Decision when no collider is given.
		Transform hitTrans = col != null ? col.transform : target;
		if(hitTrans != null && hitTrans.GetComponent<PlayerAttack>() != null)
		{
			hitTrans.GetComponent<PlayerAttack>().TrapDamage(StateRate, actionOption);
		}
	}

	public override void Decision()
	{
		// Cleared first so that when no player is within DecisionArea, target stays null and
		// IsAttack is reset below.
		target = null;
		Collider[] cols = Physics.OverlapSphere(MyTransform.position, DecisionArea);
		foreach (Collider col in cols)
		{
			if(col.tag == "Player" || col.tag == "AIPlayer")
			{
				target = col.transform;

				if(Obstacle.IsEndAttack)
					Obstacle.StartCoroutine("Attack");

				break;
			}
		}
		if(target == null)
		{
			Obstacle.IsAttack = false;
		}
	}

	public override void LookTarget()
	{
		if(target != null)
		{
			vec = target.position - MyTransform.position;
			// Zeroing the height keeps the turn to yaw only; the zero check skips LookRotation
			// when the target shares this obstacle's x and z.
			vec.y = 0;
			if(vec != Vector3.zero)
			{
				rot = Quaternion.LookRotation(vec);
				// Each frame covers deltaTime times 3 of the remaining angle, about 5 percent at
				// 60 fps, so the turn eases in.
				MyTransform.rotation = Quaternion.Slerp(MyTransform.rotation, rot, Time.deltaTime * 3);
			}
		}
	}

	public override bool EffectAttackStart(GameObject effect)
	{
		Collider.enabled = true;

		MyGameObject.rigidbody.MovePosition(MyTransform.position);

		return false;
	}

	public override void EffectAttackEnd()
	{
		Collider.enabled = false;
	}
}
