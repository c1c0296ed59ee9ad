/*
 * Abstract base for things a player can target, with each subclass naming its E_TargetType. The
 * type drives a priority that CompareTo uses to order targets, and the attack distance set by
 * AttackDistanceCalc. The subclass decides whether it can currently be targeted or attacked.
 */
using UnityEngine;

public abstract class TargetAbleBase : MonoBehaviour
{
    public enum E_TargetType
    {
        Elevator,
        Enemy,
        Obstacle,
        InfinityTowerObject,
        ResultBox,
        Portal,
        BlackPortal,
        BlackPortalTrigger,
        TargetObject,
		NPCObject,
		NPCObject2
    }

    private Transform myTransform;

    public abstract bool IsTargetAble();
    public  abstract bool IsAttackAble();
    protected abstract E_TargetType GetMyType();

    public int GetMyOrder()
    {
        // Lower numbers sort first in CompareTo: enemies and obstacles rank 1, ResultBox and
        // Portal 2, TargetObject 3, BlackPortalTrigger 4.
        switch (GetMyType())
        {
            case TargetAbleBase.E_TargetType.Elevator:
            case TargetAbleBase.E_TargetType.Enemy:
            case TargetAbleBase.E_TargetType.Obstacle:
            case TargetAbleBase.E_TargetType.InfinityTowerObject:
            case TargetAbleBase.E_TargetType.BlackPortal:
			case TargetAbleBase.E_TargetType.NPCObject:
			case TargetAbleBase.E_TargetType.NPCObject2:
                return 1;
            case TargetAbleBase.E_TargetType.ResultBox:
            case TargetAbleBase.E_TargetType.Portal:
                return 2;
            case TargetAbleBase.E_TargetType.TargetObject:
                return 3;
            case TargetAbleBase.E_TargetType.BlackPortalTrigger:
                return 4;
        }


        // Every listed enum member has a case, so this is reached only for a value outside the
        // enum, which then sorts last.
        Constants.LogWarning("정의되지 않은 타입입니다.");
        return 99;        
    }

    public Transform CachedTransform
    {
        get
        {
            if (myTransform == null)
                myTransform = transform;
            return myTransform;
        }
    }

    public void AttackDistanceCalc(ref float AttackDistance ,float DefaultAttackDistance)
    {
        //Type에 따라 공격 거리 변경
        switch (GetMyType())
        {
            // Some types add to the default and others replace it: with a default of 1.0,
            // ResultBox gives 1.5, InfinityTowerObject 2.0, Elevator always 0.65 and Enemy 1.0.
            case TargetAbleBase.E_TargetType.ResultBox:
            case TargetAbleBase.E_TargetType.BlackPortal:
                AttackDistance = DefaultAttackDistance + 0.5f;
                break;
            case TargetAbleBase.E_TargetType.InfinityTowerObject:
                AttackDistance = DefaultAttackDistance + 1.0f;
                break;
            case TargetAbleBase.E_TargetType.Elevator:
            case TargetAbleBase.E_TargetType.Portal:
            case TargetAbleBase.E_TargetType.BlackPortalTrigger:
                AttackDistance = 0.65f;
                break;
            case TargetAbleBase.E_TargetType.TargetObject:
                AttackDistance = 0.1f;
                break;
			case TargetAbleBase.E_TargetType.NPCObject:
				AttackDistance = 1f;
				break;
			case TargetAbleBase.E_TargetType.NPCObject2:
				AttackDistance = 1.3f;
				break;
            default:
                AttackDistance = DefaultAttackDistance;
                break;
        }
    }

    public int CompareTo(TargetAbleBase target)
    {
        // A null target compares as equal rather than throwing.
        if (target == null)
            return 0;

        return GetMyOrder().CompareTo(target.GetMyOrder());
    }
}
