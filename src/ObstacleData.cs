/*
 * Holds the shared state of one obstacle: references to its Transform, GameObject, BoxCollider and
 * owning Obstacle component, plus public tuning numbers for state rate, attack speed and distance,
 * decision time and area, and move speed. The virtual methods do nothing or return false, so a
 * plain ObstacleData never attacks. Subclasses such as ObstacleArea override them to define
 * behaviour. The class is marked Serializable, so Unity can store and show its public fields.
 */
using UnityEngine;
using Script.Data.Enum;

[System.Serializable]
public class ObstacleData
{
    private Transform myTransform;
    private GameObject myGameObject;
    private BoxCollider m_Collider;
    private Obstacle m_Obstacle;

    /// <summary>
    /// Working values for subclasses that aim or move; nothing in this class sets them.
    /// </summary>
    protected Transform target;
    protected Vector3 vec;
    protected Quaternion rot;

    public E_ActiveOptionType actionOption;
    public float StateRate;
	public float AttackSpeed;
    public float AttackDistance;
    public float DecisionTime;
    public float DecisionArea;
    public float MoveSpeed;

    public Transform MyTransform
    {
        get
        {
            return myTransform;
        }
        set
        {
            myTransform = value;
        }
    }

    public GameObject MyGameObject
    {
        get
        {
            return myGameObject;
        }
        set
        {
            myGameObject = value;
        }
    }

    public BoxCollider Collider
    {
        get
        {
            return m_Collider;
        }
        set
        {
            m_Collider = value;
        }
    }

    public Obstacle Obstacle
    {
        get
        {
            return m_Obstacle;
        }
        set
        {
            m_Obstacle = value;
        }
    }

    /// <summary>
    /// The false defaults mean "no attack started" and "no loop to run" for any obstacle type that
    /// does not override them.
    /// </summary>
    public virtual bool Attack() { return false; }
    public virtual void OnMoveComplete() { }
    public virtual void Decision() { }
    public virtual void LookTarget() { }
    public virtual bool EffectAttackStart(GameObject Effect) { return false; }
    public virtual bool EffectAttackLoop() { return false; }
    public virtual void EffectAttackEnd() { }

    public virtual void OnTriggerEnterAttack(Collider col = null, Transform obstacleTrans = null) { }
}
