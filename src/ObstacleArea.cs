/*
 * Implements an area trap: when a player enters its detection sphere it plays an attack animation,
 * then spawns an effect that damages anything within range and fades out before the trap destroys
 * itself. The constructor copies the settings of an existing ObstacleData so this subclass can
 * stand in for it. Attack only starts the "DelayAttack" coroutine on the owning Obstacle.
 * EffectAttackStart must run before EffectAttackLoop, because it creates the sprite list and the
 * ColliderAttack that the loop reads. EffectAttackEnd comes last and removes both the effect and
 * the obstacle's own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleArea : ObstacleData
{
    private GameObject m_Effect = null;

    private ColliderAttack ca;
    private SphereCollider col;

    // TK2D 알파처리를 위한 콜렉션
    List<tk2dSprite> list;

    /// <summary>
    /// Copies the references and tuning numbers field by field from the source data; the protected
    /// target, vec and rot fields are not copied and keep their defaults.
    /// </summary>
    public ObstacleArea(ObstacleData od)
    {
        this.Collider = od.Collider;
        this.MyTransform = od.MyTransform;
        this.MyGameObject = od.MyGameObject;
        this.Obstacle = od.Obstacle;
        this.actionOption = od.actionOption;
        this.StateRate = od.StateRate;
        this.AttackSpeed = od.AttackSpeed;
        this.AttackDistance = od.AttackDistance;
        this.DecisionTime = od.DecisionTime;
        this.DecisionArea = od.DecisionArea;
        this.MoveSpeed = od.MoveSpeed;
    }

    public override bool Attack()
    {
        // DecisionArea is the detection radius, measured from the obstacle's current position.
        Collider[] founds = Physics.OverlapSphere(this.MyTransform.position, this.DecisionArea);

        foreach (Collider tmp in founds)
        {
            if (tmp.tag == "Player" || tmp.tag == "AIPlayer")
            {
                this.MyTransform.animation.Play("Atk");
                // Stops every coroutine on the Obstacle before starting DelayAttack, so at most
                // one delayed attack runs at a time; the first player or AI player found ends the
                // scan.
                this.Obstacle.StopAllCoroutines();
                this.Obstacle.StartCoroutine("DelayAttack");
                return true;
            }
        }
        return false;
    }
    public override bool EffectAttackStart(GameObject effect)
    {
        bool isLoop = false;
        // Hides the first child renderer so only the spawned effect is visible while it plays.
        this.MyGameObject.GetComponentInChildren<Renderer>().enabled = false;
        effect = Object.Instantiate(effect, this.MyTransform.position, Quaternion.identity) as GameObject;
        // The effect counts as looping only if it has a "Loop" clip; that clip is queued to start
        // after the current one ends.
        if (effect.animation["Loop"] != null)
        {
            effect.animation.PlayQueued("Loop");
            isLoop = true;
        }
        list = new List<tk2dSprite>();
        foreach (tk2dSprite tmp in effect.GetComponentsInChildren<tk2dSprite>())
        {
            list.Add(tmp);
        }
        ca = (ColliderAttack)effect.AddComponent<ColliderAttack>();
        ca.attackTarget = ColliderAttack.AttackTarget.ByTrap;
        ca.e_State = this.actionOption;
        ca.StateRate = this.StateRate;
        // Kinematic, so physics does not move the effect. The sphere collider is centred on the
        // effect and its radius is AttackDistance.
        effect.rigidbody.isKinematic = true;
        col = effect.GetComponent<SphereCollider>();
        col.center = Vector3.zero;
        col.radius = this.AttackDistance;

        m_Effect = effect;

        iTween.MoveAdd(effect, iTween.Hash("y", 0.01f, "easetype", iTween.EaseType.linear, "time", 50));

        return isLoop;
    }
    public override bool EffectAttackLoop()
    {
        // Turns off the damage collider as soon as fading starts, so a fading effect no longer
        // hits anything.
        ca.collider.enabled = false;
        foreach (tk2dSprite tmp in list)
        {
            // Each call lowers alpha by 0.01, so a sprite starting at 1 reaches 0 after about 100
            // calls.
            tmp.color = new Color(tmp.color.r, tmp.color.g, tmp.color.b, tmp.color.a - 0.01f);
        }
        // Only the first sprite's alpha decides when the loop ends, so the effect needs at least
        // one tk2dSprite.
        if (list[0].color.a > 0)
            return true;
        else
            return false;
    }
    public override void EffectAttackEnd()
    {
        Object.Destroy(m_Effect);
        Object.Destroy(this.MyGameObject);
    }
}
