using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brain of an ordinary monster. It looks for a player within Cognizance, walks into attack reach
/// (a ranged monster also backs off when the player comes closer than MinAttackDistance), waits
/// AttackAbleTime and attacks, and goes back home when the player leaves. Every TargetChangeTime
/// seconds it may turn on its last attacker or on another player near it, the companion too. A
/// monster sent against an object (IsObjectRun) walks to its FirstTarget instead of home. In a
/// multiplayer dungeon only the controlling client decides targets and sends them to the others.
/// </summary>
public class NormalAI : AI
{
    public enum State
    {
        Search = 0,
        Attack,
        Retreat,
    }

    /// <summary>
    /// Walks to FirstTarget when no player is near.
    /// </summary>
    public bool IsObjectRun;

    protected State state = State.Search;

    void Awake()
    {
        enemyHealth = GetComponent<EnemyHealth>();
        enemyAttack = GetComponent<EnemyAttack>();
        advancedMovement = GetComponent<AdvancedMovement>();
        enemyAnimation = GetComponent<EnemyAnimation>();
        home = myTransform.parent;
    }

    void OnEnable()
    {
        Init();
        StartCoroutine("FSM");
        StartCoroutine("TargetChange");
    }

    void OnDisable()
    {
        Alive = false;
        if (advancedMovement != null)
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
    }

    public override void Init()
    {
        base.Init();
        state = State.Search;
    }

    /// <summary>
    /// Steps about once a frame while Alive.
    /// </summary>
    protected IEnumerator FSM()
    {
        Alive = true;

        while (Alive)
        {
            if (!AIPause && !IsDie && !IsDown && !IsBlow && !IsStun && !IsFrozen)
            {
                if (isMyControl())
                {
                    switch (state)
                    {
                        case State.Search:
                            search();
                            break;
                        case State.Attack:
                            attack();
                            break;
                        case State.Retreat:
                            retreat();
                            break;
                    }
                    sendChangeAIandState();
                }
                else
                {
                    // Another client decides the target; this one still walks and attacks it.
                    if (target != null && _IsCheckPlayerByTag(target.tag))
                        attack();
                    else
                        move();
                }
            }
            else if (AIPause && advancedMovement != null)
            {
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            }

            yield return null;
        }
    }

    private bool isMyControl()
    {
        return !MultiDungeonManager.Instance.IsDungeonPlaying || MultiDungeonManager.Instance.IsMyPlayerAIMonsterControl(myTransform);
    }

    /// <summary>
    /// The nearest living player within Cognizance, or null.
    /// </summary>
    private Transform findPlayer()
    {
        Transform found = null;
        float best = Cognizance * Cognizance;

        foreach (Transform player in livingPlayers())
        {
            float sqr = (player.position - myTransform.position).sqrMagnitude;
            if (sqr <= best)
            {
                best = sqr;
                found = player;
            }
        }

        return found;
    }

    /// <summary>
    /// The living players within Cognizance that can be targeted.
    /// </summary>
    private List<Transform> livingPlayers()
    {
        List<Transform> players = new List<Transform>();
        cols = Physics.OverlapSphere(myTransform.position, Cognizance);
        foreach (Collider col in cols)
        {
            if (!_IsCheckPlayerByTag(col.tag))
                continue;

            PlayerHealth health = col.GetComponent<PlayerHealth>();
            if (health != null && !health.IsDie && !health.IsNotTarget)
                players.Add(col.transform);
        }

        return players;
    }

    /// <summary>
    /// The boss's target shuffle, every TargetChangeTime seconds of a fight on the controlling
    /// client: rolls of 1 to 45 keep the target, 46 to 70 take the last attacker if it is a living
    /// player, 71 to 100 a random living player within Cognizance.
    /// </summary>
    private IEnumerator TargetChange()
    {
        while (Alive)
        {
            yield return new WaitForSeconds(TargetChangeTime);

            if (state != State.Attack || !isMyControl())
                continue;

            // With one player near there is no other target to take.
            List<Transform> players = livingPlayers();
            if (players.Count < 2)
                continue;

            int nansu = NGUITools.RandomRange(1, 100);
            if (nansu > 45 && nansu <= 70)
            {
                Transform attacker = enemyAttack.AttackerTF;
                PlayerHealth health = attacker == null ? null : attacker.GetComponent<PlayerHealth>();
                if (health != null && !health.IsDie)
                    Target = attacker;
            }
            else if (nansu > 70)
            {
                Target = players[Random.Range(0, players.Count)];
            }
        }
    }

    private bool isTargetLost()
    {
        if (target == null)
            return true;
        if (!target.gameObject.activeInHierarchy)
            return true;
        if (playerHealth != null && (playerHealth.IsDie || playerHealth.IsNotTarget))
            return true;
        if (!_IsCheckPlayerByTag(target.tag))
            return false;
        return (target.position - myTransform.position).sqrMagnitude > Cognizance * Cognizance;
    }

    private void search()
    {
        Transform player = findPlayer();
        if (player != null)
        {
            Target = player;
            state = State.Attack;
            return;
        }

        if (IsObjectRun && FirstTarget != null && FirstTarget.gameObject.activeInHierarchy)
        {
            Target = FirstTarget;
            state = State.Attack;
            return;
        }

        state = State.Retreat;
    }

    private void attack()
    {
        if (isTargetLost())
        {
            state = State.Search;
            if (advancedMovement != null)
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            return;
        }

        lookTarget();

        if (enemyAttack.IsAttack)
        {
            enemyAttack.Target = target;
            enemyAttack.AttackStart();
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            return;
        }

        sqrDistance = (target.position - myTransform.position).sqrMagnitude;
        if (sqrDistance <= MaxAttackDistance * MaxAttackDistance && sqrDistance >= MinAttackDistance * MinAttackDistance)
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);

            attackAbleDeltaTime += Time.deltaTime;
            if (attackAbleDeltaTime >= AttackAbleTime)
            {
                attackAbleDeltaTime = 0.0f;
                enemyAttack.IsAttack = true;
            }
        }
        else
        {
            move();
        }
    }

    /// <summary>
    /// Back home; standing there for IdleTime starts a new search.
    /// </summary>
    private void retreat()
    {
        enemyAttack.Init();
        attackAbleDeltaTime = AttackAbleTime;
        target = home;
        playerHealth = null;

        Transform player = findPlayer();
        if (player != null)
        {
            Target = player;
            state = State.Attack;
            return;
        }

        lookTarget();
        move();

        if (advancedMovement.GetState == AdvancedMovement.State.Idle)
        {
            deltaIdleTime += Time.deltaTime;
            if (deltaIdleTime >= IdleTime)
            {
                deltaIdleTime = 0.0f;
                state = State.Search;
            }
        }
        else
        {
            deltaIdleTime = 0.0f;
        }
    }

    /// <summary>
    /// Walks toward the target until it is in reach, or away when it is too close; a hit stops it
    /// for StopTime.
    /// </summary>
    private void move()
    {
        m_backMove = false;

        if (enemyAttack.IsSkillActive || enemyAttack.IsAttack || target == null)
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            return;
        }

        if (StopMove)
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            stopDeltatime += Time.deltaTime;
            if (StopTime <= stopDeltatime)
            {
                StopMove = false;
                stopDeltatime = 0.0f;
            }
            return;
        }

        Vector3 dist = target.position - myTransform.position;
        dist.y = 0.0f;
        float objSqrDistance = dist.sqrMagnitude;
        dir = dist.normalized;
        direction = Vector3.Dot(dir, myTransform.forward);

        if (target == home)
        {
            // Home counts as reached within about 0.32 units.
            advancedMovement.MoveMeForward(direction > FORWARD_DAMP && objSqrDistance > 0.1f ? AdvancedMovement.Forwad.forward : AdvancedMovement.Forwad.none);
        }
        else if (objSqrDistance > MaxAttackDistance * MaxAttackDistance)
        {
            advancedMovement.MoveMeForward(direction > FORWARD_DAMP ? AdvancedMovement.Forwad.forward : AdvancedMovement.Forwad.none);
        }
        else if (objSqrDistance < MinAttackDistance * MinAttackDistance)
        {
            m_backMove = true;
            advancedMovement.MoveMeForward(direction > FORWARD_DAMP ? AdvancedMovement.Forwad.back : AdvancedMovement.Forwad.none);
        }
        else
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
        }
    }

    /// <summary>
    /// Turns about its upright axis toward the target, three times the remaining angle a second.
    /// </summary>
    private void lookTarget()
    {
        if (target == null || enemyAttack.IsAttack || enemyAttack.IsSkillActive)
            return;

        vec = target.position - myTransform.position;
        vec.y = 0.0f;
        if (vec == Vector3.zero)
            return;

        rot = Quaternion.LookRotation(vec);
        myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, Time.deltaTime * 3.0f);
    }

    /// <summary>
    /// Sends a changed target from the controlling client; the first target is kept for life.
    /// </summary>
    private void sendChangeAIandState()
    {
        if (!MultiDungeonManager.Instance.IsDungeonPlaying)
            return;

        if (FirstTarget == null && target != home)
            FirstTarget = target;

        if (target != _preTarget)
        {
            _preTarget = target;
            MultiDungeonManager.Instance.SendDungeonMonsterTargetChange(myTransform, target == home ? null : target, (byte)state, FirstTarget);
        }
    }

    /// <summary>
    /// A target sent by the controlling client. Null means home.
    /// </summary>
    public void OnNormalTargetChange(Transform targetTrans, byte state, Transform firstTarget)
    {
        Target = targetTrans == null ? home : targetTrans;
        _preTarget = target;
        FirstTarget = firstTarget;
        this.state = Constants.ToEnum<State>(state);
    }
}
