/*
 * Declares the damage entry points for player attacks and enemy attacks, plus a tag-based
 * damageability check.
 */
using UnityEngine;

public abstract class DamageAbleObjectBase : TargetAbleBase
{
	public abstract void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0);
	public abstract void Damage(EnemyAttack enemyAttack);
	public abstract bool IsDamageAble(string attackerTag);
}
