/*
 * A switch triggered by the first player hit. It plays TargetAniName on Target and ThisAniName on
 * itself at once, skipping any missing clip. isDie stops later hits from triggering it again, and
 * enemy attacks do nothing.
 */
using UnityEngine;

public class ObstacleSwitch : ObstacleHitpointBase {
	
	public GameObject Target;
	public string ThisAniName = "자신의 애니 이름";
	public string TargetAniName = "대상의 애니 이름";
	
	void Awake()
	{
		myGameObject = gameObject;
	}
	
	public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
	{
		if(!isDie) {
			isDie = true;
			if (null != Target.animation && null != Target.animation[TargetAniName])
			{
				Target.animation.PlayQueued(TargetAniName, QueueMode.PlayNow);
			}
			if (null != animation && null != animation[ThisAniName])
			{
				animation.PlayQueued(ThisAniName, QueueMode.PlayNow);
			}
		}
	}
	
	public override void Damage(EnemyAttack enemyAttack)
	{
		
	}
}
