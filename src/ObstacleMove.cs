/*
 * Runs a self-destructing obstacle: once a player or AI player comes within DecisionArea, it plays
 * "Start" and then moves in a straight line toward that target. On contact or on arrival it plays
 * "Blow", damages everyone in AttackDistance, spawns the optional effect and destroys itself.
 * Coroutines run on the Obstacle component, and each start stops the earlier ones so only one
 * sequence is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleMove : ObstacleData
{
    //한번만 돌수 있게 하는 변수
    bool isBlowCheck = false;
	
    /// <summary>
    /// Copies the settings of an existing ObstacleData so this behaviour drives the same object.
    /// </summary>
    public ObstacleMove(ObstacleData od)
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

    
	public override void Decision() {

		// Only the first player or AI player found becomes the target; break ends the scan.
		foreach (Collider col in Physics.OverlapSphere(MyTransform.position, DecisionArea)) {
			if(col.tag == "Player" || col.tag == "AIPlayer")
			{
				target = col.transform;
				Obstacle.StopAllCoroutines();
				Obstacle.StartCoroutine(isStartAniPlay());
				
				break;
			}
		}



	}

	public override void OnTriggerEnterAttack(Collider col = null, Transform obstacleTrans = null)
	{
        isBlowCheck = true;

        
		// Halts the tween named "move" so the blow happens where contact occurred.
		iTween.StopByName("move");
		Obstacle.StopAllCoroutines();
		Obstacle.StartCoroutine(isBlowAniPlay());



	}

    public override void OnMoveComplete()
    {

        // Arrival starts the blow only if contact has not already done so.
        if (isBlowCheck == false)
        {
            OnTriggerEnterAttack();
        }
    }

	IEnumerator isStartAniPlay()
	{
		MyGameObject.animation.CrossFadeQueued("Start", 0.1f, QueueMode.PlayNow);

		while(true)
		{
			if (!MyGameObject.animation.IsPlaying("Start"))
			{
				MyGameObject.animation.CrossFadeQueued("Move", 0.3f, QueueMode.PlayNow);

				float _speed = MoveSpeed;
				// The destination is the target's position at this moment.
				iTween.MoveTo(MyGameObject, iTween.Hash("name", "move", "position", target.position, "looktarget", target,"speed",_speed,"easetype", iTween.EaseType.linear,"oncomplete","onMoveComplete"));

				switch (MyGameObject.name) {
				case "Obstacle_BugBomb":
					SoundManager.Instance.PlayManagedEffect (MyGameObject, 
					                                 "Chapter/Ch_07/Obstacle/Ch07_Obs_BugBomb", 
					                                 false);
					break;
				};

				break;
			}

			yield return null;
		}
	}
	
	IEnumerator isBlowAniPlay()
	{

		MyGameObject.animation.CrossFadeQueued("Blow", 0.3f, QueueMode.PlayNow);
		
		while (true) {
			if(!MyGameObject.animation.IsPlaying("Blow"))
			{
				// Damage is applied only after "Blow" finishes playing.
				foreach (Collider col in Physics.OverlapSphere(MyTransform.position, AttackDistance)) {
					if (col.tag == "Player" || col.tag == "AIPlayer") {
						col.GetComponent<PlayerAttack>().TrapDamage(StateRate,actionOption);
					}
				}

				if(Obstacle.Effect != null)
				{
					Object.Instantiate(Obstacle.Effect,MyTransform.position,Quaternion.identity);
				}
				Object.Destroy(MyGameObject);
				
				break;
			}

			yield return null;
		}


	}

}
