/*
 * On contact with a Player, MultiPlayer or AIPlayer collider, starts the offence spawn system and
 * destroys itself, so it fires once; it can be targeted but never attacked.
 */
using UnityEngine;
using Script.GameSystem.Manager;

public class BlackPortalTrigger : TargetAbleBase {
    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player" || other.tag == "MultiPlayer" || other.tag == "AIPlayer") {
            BlackPortalOffenceSystem.Instance.StartSpawnEnemy();

            Destroy(gameObject);
        }
    }
	
	
	
	public override bool IsAttackAble()
	{
		return false;
	}
	
	public override bool IsTargetAble()
	{
		return true;
	}

    protected override TargetAbleBase.E_TargetType GetMyType()
	{
		return TargetAbleBase.E_TargetType.BlackPortalTrigger;
	}
	
}
