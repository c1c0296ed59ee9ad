/*
 * Provides the damage rules for obstacles that have hit points. They take damage only from
 * "Player", "AIPlayer" or "MultiPlayer" attackers, and only while they are alive and active in the
 * hierarchy.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;

public abstract class ObstacleHitpointBase : DamageAbleObjectBase
{
    protected GameObject myGameObject;
    protected bool isDie;

    public override bool IsDamageAble(string attackerTag)
    {
        // The tag comparisons are ordinal and case-sensitive; a matching tag still fails once the
        // obstacle is dead or inactive.
        return (0 == string.CompareOrdinal(attackerTag, "Player") || 0 == string.CompareOrdinal(attackerTag, "AIPlayer") || 0 == string.CompareOrdinal(attackerTag, "MultiPlayer")) && this.IsAttackAble();
    }

    public override bool IsTargetAble()
    {
        return !this.isDie && this.myGameObject.activeInHierarchy;
    }

    public override bool IsAttackAble()
    {
        return this.IsTargetAble();
    }

    protected override TargetAbleBase.E_TargetType GetMyType()
    {
        return TargetAbleBase.E_TargetType.Obstacle;
    }
}
