/*
 * Drives a boss enemy with a coroutine state machine that moves through searching for a player,
 * attacking, walking back home and a short idle-and-reset step. While it has a player target,
 * TimeCheck regularly sorts the player's distance into area 1 or area 2. Area 1 is close range,
 * handled by Area1Attack with basic attacks. Area 2 is mid range, handled by Area2Attack with
 * skills chosen by distance. Checks that land in the same area are counted, so every
 * DecisionPoint-th check fires a fixed skill, and either attack path may first hand the turn to a
 * timed special attack that places warning markers, damage colliders and effects. In a multi
 * dungeon, TargetChange randomly retargets, SendChangeAIandState passes target and state changes
 * to MultiDungeonManager, and OnBossTargetChange applies changes received from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(EnemyEffect))]
[RequireComponent(typeof(EnemySkill))]
public class BossAI : AI
{
    /// <summary>
    /// Values are numbered from Search = 0 because SendChangeAIandState casts the state to a byte
    /// and OnBossTargetChange converts it back, so reordering the members changes the meaning of
    /// the numbers sent.
    /// </summary>
    [System.Serializable]
    protected enum State
    {
        Search = 0,
        Attack,
        Retreat,
        Flee
    }

    /// <summary>
    /// Skill names are tried in list order for area 2. The first one whose MinAreaDistance to
    /// MaxAreaDistance range contains the target distance is used, so earlier entries win where
    /// ranges overlap.
    /// </summary>
    public List<string> SkillNameList;

    [TooltipCustom("스킬 준비 시간", "설정된 시간동안 스킬을 준비합니다.(바라보거나 움직임)")]
    public float SkillAbleTime = 1f;

    [TooltipCustom("범위1 고정스킬", "범위1에 DecisionPoint만큼 상대방이 머물고 있을경우 고정스킬이 나갑니다.")]
    public string Area1DecisionSkill = "Skill_Atk_03";

    [TooltipCustom("판정 범위2", "판정하는 범위2입니다. (스킬공격)")]
    public float Area2Distance = 7.0f;

    [TooltipCustom("범위2 고정스킬", "범위2에 DecisionPoint만큼 상대방이 머물고 있을경우 고정스킬이 나갑니다.")]
    public string Area2DecisionSkill = "Skill_Atk_03";

    [TooltipCustom("범위 체크 시간", "설정한 시간이 될때마다 범위1인지 범위2인지 체크합니다.")]
    public float TimeCheckTime = 2f;

    [TooltipCustom("범위 판정 포인트", "범위1 또는 2에 머물고 있을때 해당 포인트만큼 포인트가 증가하면 고정스킬이 나갑니다.")]
    public int DecisionPoint = 2;

    protected State _preState;
    protected State _state;
    /// <summary>
    /// Every assignment copies the old value into _preState first, even when the new state equals
    /// the old one.
    /// </summary>
    protected State state
    {
        get { return _state; }
        set
        {
            _preState = _state;
            _state = value;
        }
    }

    /// <summary>
    /// Seconds gathered since the last area check. It only grows while the target is a player.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private float deltaTimeCheck;

    /// <summary>
    /// Number of area checks in a row that found the target in the same area. It is reset to 1 on
    /// an area change and to 0 on leaving a player target or retreating.
    /// </summary>
    [ReadOnly]
    [SerializeField]
    private int DecisionCount;

    private int areaCheck;

    /// <summary>
    /// Setting 1 restores the base attack distances and cooldown on EnemyAttack, and setting 2
    /// zeroes the cooldown; 0 or other values change nothing else. AreaCheck assigns this only when
    /// the area changes, so repeated checks in the same area leave EnemyAttack untouched.
    /// </summary>
    public int m_AreaCheck
    {
        get
        {
            return this.areaCheck;
        }
        set
        {
            this.areaCheck = value;
            switch (this.areaCheck)
            {
                case 1:
                    enemyAttack.MinAttackDistance = MinAttackDistance;
                    enemyAttack.MaxAttackDistance = MaxAttackDistance;
                    enemyAttack.AttackCoolDown = AttatkCoolTime;
                    
                    Constants.Log("Area1");
                    break;  
                    
                case 2:
                    enemyAttack.AttackCoolDown = 0f;
                    Constants.Log("Area2");
                    break;
                default:
                    break;
            }

        }
    }

    private bool isSkill;
    private EnemySkill enemySkill;

    private string AttackSkill = string.Empty;

    private bool Attack;

    /// <summary>
    /// True when no basic or skill attack is in progress. Area checks and area-2 skill selection
    /// wait for it, so the area and skill cannot change mid attack.
    /// </summary>
    private bool isEndAttack = true;

    public enum SpecialAttackType { Off, Short, Long };
    public SpecialAttackType specialAttackType;

    public enum SpecialAttackTarget { Player, Random };
    public SpecialAttackTarget specialAttackTarget;

    public enum SpecialAttackActiveOption { None, IsBlow, IsStun, IsFrozen, IsBurn, IsSlow };
    public SpecialAttackActiveOption specialAttackActiveOption;
    public enum SpecialAttackState { Ready, StandBy, End };
    /// <summary>
    /// Starts at Ready with a timer of 0, so the first special attack can begin as soon as one is
    /// allowed.
    /// </summary>
    SpecialAttackState specialAttackState;
    float specialAttackTimer;

    [TooltipCustom("특수공격 크기", "특수 공격 타격 범위")]
    public float specialAttackScale = 2f;
    [TooltipCustom("특수공격 재사용시간", "특수 공격 쿨타임 (5초 이상으로 해주세요~)")]
    public float specialAttackCooltime = 5f;
    [TooltipCustom("특수공격 대기시간", "경고 이펙트를 띄우고 해당 위치에 데미지가 들어갈 때까지의 시간")]
    public float specialAttackStandByTime = 1f;
    [TooltipCustom("특수공격 데미지배율", "특수 공격에 맞은 경우 데미지 비율 (기본평타의 n배)")]
    public int specialAttackDamageRatio = 2;

    [TooltipCustom("특수공격 개수", "여러개의 특수공격을 발생시킬 수 있다")]
    public int specialAttackCount = 3;
    [TooltipCustom("특수공격 시간 간격", "여러개의 특수공격을 할 경우, 발생 시간 간격 (0->동시에 발생)")]
    public float specialAttackTimeInterval = 0.2f;
    [TooltipCustom("특수공격 상태이상 확률", "특수 공격 상태이상 발생 확률")]
    public float specialAttackStateRate = 0.8f;
    [TooltipCustom("특수공격 대기 애니메이션", "특수 공격 준비동작 애니메이션 이름")]
    public string standByAnimationName = "Idle";
    [TooltipCustom("특수공격 공격 애니메이션", "특수 공격 공격동작 애니메이션 이름")]
    public string specialAttackAnimationName = "Atk";
    [TooltipCustom("특수공격 이펙트 이름", "특수 공격 발생 이펙트 프리팹 이름")]
    public string specialAttackEffectName = "Fig_Acv_10";
    [TooltipCustom("특수공격 이펙트 타이머", "특수 공격 발생 이펙트 생성 대기시간 (애니메이션과 이펙트의 동기화)")]
    public float specialAttackEffectTimer = 0.5f;

    /// <summary>
    /// Per-attack arrays sized to specialAttackCount and rebuilt by CreateAlertObj each time; index
    /// i holds the spot, the warning marker and the effect of the same hit.
    /// </summary>
    Vector3[] savedPos;
    GameObject[] alertObj;
    GameObject[] effectObj;
    GameObject alertPrefab;

    void Awake()
    {
        enemyHealth = GetComponent<EnemyHealth>();
        enemyAttack = GetComponent<EnemyAttack>();
        advancedMovement = GetComponent<AdvancedMovement>();
        enemyAnimation = GetComponent<EnemyAnimation>();

        enemySkill = GetComponent<EnemySkill>();

        // The parent transform is the home point the boss walks back to, so the object needs a
        // parent.
        home = myTransform.parent.transform;

        enemyAttack.MinAttackDistance = MinAttackDistance;
        enemyAttack.MaxAttackDistance = MaxAttackDistance;

        IsBoss = true;

    }

    void OnEnable()
    {
        // Init puts the state back to Search before FSM starts, so a re-enabled boss does not
        // resume an old attack state.
        Init();
        StartCoroutine("FSM");
    }

    void OnDisable()
    {
        // Clearing Alive ends the FSM and TargetChange loops the next time they test it.
        Alive = false;
        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
    }

    public override void Init()
    {
        base.Init();
        state = State.Search;

        // Stopping by name before starting keeps at most one TargetChange loop running; outside a
        // playing multi dungeon none runs.
        StopCoroutine("TargetChange");
        if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
            StartCoroutine("TargetChange");
    }



    protected IEnumerator FSM()
    {
        Alive = true;

        while (Alive)
        {
            if (!AIPause)
            {
                // Behaviour is skipped while the boss is down, blown, dead, stunned or frozen, but
                // the movement hold and target checks below still run each pass.
                if (!IsDown && !IsBlow && !IsDie && !IsStun && !IsFrozen)
                {
                    // TimeCheck comes before the state switch, so an area decided in this pass is
                    // already used by the attack code in the same pass.
                    TimeCheck();

                    LookTarget();

                    // With no target in a multi dungeon the loop waits one second, giving
                    // TargetChange or OnBossTargetChange time to supply one before falling back to
                    // Search.
                    if (target == null && NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                    {
                        yield return new WaitForSeconds(1.0f);
                        if (target == null)
                            state = State.Search;
                    }

                    switch (state)
                    {
                        case State.Search:
                            Search();
                            break;
                        case State.Attack:
                            switch (m_AreaCheck)
                            {
                                case 1:
                                    Area1Attack();
                                    break;
                                case 2:
                                    {
                                        // A new skill is picked only after the previous attack has
                                        // ended, so AttackSkill stays fixed for the whole of one
                                        // attack.
                                        if (isEndAttack)
                                        {
                                            Attack = false;
                                            AttackSkill = null;
                                            sqrDistance = (target.position - myTransform.position).sqrMagnitude;

                                            foreach (string skillName in SkillNameList)
                                            {
                                                float min;
                                                float max;
                                                GetSkillArea(skillName, out min, out max);

                                                // Squares are compared to avoid a square root. For a
                                                // skill with range 3 to 7 and a target 5 away, 25
                                                // lies between 9 and 49, so that skill is chosen. A
                                                // skill missing from EnemySkill gives bounds 0 and 0
                                                // and matches only at distance zero.
                                                if (sqrDistance >= min * min && sqrDistance <= max * max)
                                                {
                                                    AttackSkill = skillName;
                                                    Attack = true;
                                                    break;
                                                }
                                            }
                                        }

                                        // The Attack field keeps its value between selections, so
                                        // while an attack runs the choice made when it began is
                                        // passed on.
                                        Area2Attack(Attack);
                                    }
                                    break;
                                // No area decided yet, so the distance is checked now instead of
                                // waiting for TimeCheck.
                                default:
                                    AreaCheck();
                                    break;
                            }
                            break;
                        case State.Retreat:
                            Retreat();
                            break;
                        case State.Flee:
                            Flee();
                            break;
                        default:
                            break;
                    }
                }

                // Any attack or skill in progress holds movement at Idle, whatever the state
                // handlers chose above.
                if (enemyAttack.IsSkillActive || enemyAttack.IsAttack)
                {
                    advancedMovement.SetState = AdvancedMovement.State.Idle;
                }

                // The boss looks for a new player on each pass while the current one cannot be
                // targeted, is dead or is missing.
                if (playerHealth != null)
                {
                    if (playerHealth.IsNotTarget || playerHealth.IsDie)
                    {
                        Search();
                    }
                }
                else
                {
                    Search();
                }
            }
            else
            {
                // While paused the boss stands still.
                advancedMovement.SetState = AdvancedMovement.State.Idle;
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            }

            // A wait this short resumes on the next frame, so the loop runs about once per frame
            // and Time.deltaTime covers the time since the previous pass.
            yield return new WaitForSeconds(0.002f);
        }

        Alive = false;
    }


    protected void Search()
    {
        // When already heading home, the boss keeps walking there while it scans.
        if (target == home)
        {
            Move();
        }

        // The first collider tagged Player or MultiPlayer that is neither untargetable nor dead
        // becomes the target and switches the state to Attack. target and playerHealth are still
        // assigned for players that fail the check.
        cols = Physics.OverlapSphere(myTransform.position, Cognizance);
        foreach (Collider col in cols)
        {
            if (col.tag == "Player" || col.tag == "MultiPlayer")
            {
                target = col.transform;
                playerHealth = col.GetComponent<PlayerHealth>();
                if (!playerHealth.IsNotTarget && !playerHealth.IsDie)
                {
                    sqrDistance = (target.position - myTransform.position).sqrMagnitude;
                    state = State.Attack;
                    break;
                }
            }
        }

        // If the scan left no usable player, Retreat points the boss home and resets the attack
        // setup.
        if (playerHealth == null || playerHealth.IsNotTarget || playerHealth.IsDie)
        {
            Retreat();
        }
        SendChangeAIandState();
    }


    /// <summary>
    /// With the default TimeCheckTime of 2, a player target is sorted into an area about every 2
    /// seconds. A check that falls due during an attack waits until isEndAttack is true, because
    /// the timer is reset only when a check runs. A non-player target such as home clears the area
    /// and count, so the next player starts fresh.
    /// </summary>
    protected void TimeCheck()
    {
        if (target != null)
        {
            string targetTag = target.tag;
            if (targetTag == "Player" || targetTag == "MultiPlayer")
            {
                this.deltaTimeCheck += Time.deltaTime;
                if (this.deltaTimeCheck >= this.TimeCheckTime && this.isEndAttack)
                {
                    this.deltaTimeCheck = 0f;
                    this.AreaCheck();
                }
                return;
            }

            this.m_AreaCheck = 0;
            this.DecisionCount = 0;
        }
    }

    /// <summary>
    /// Example with Area1Distance 3 and the default Area2Distance 7: at distance 2 the target is in
    /// area 1, and at 5 it is in area 2. Staying in the same area adds one to DecisionCount, while
    /// entering a new one resets it to 1. Between Area2Distance and Cognizance nothing changes;
    /// only beyond Cognizance does the boss drop the area and retreat.
    /// </summary>
    protected void AreaCheck()
    {
        sqrDistance = (target.position - myTransform.position).sqrMagnitude;

        if (sqrDistance < Area2Distance * Area2Distance)
        {
            if (sqrDistance < Area1Distance * Area1Distance)
            {
                if (m_AreaCheck == 1)
                    ++DecisionCount;
                else
                {
                    m_AreaCheck = 1;
                    DecisionCount = 1;
                }
            }
            else
            {
                if (m_AreaCheck == 2)
                    ++DecisionCount;
                else
                {
                    m_AreaCheck = 2;
                    DecisionCount = 1;
                }
            }
        }
        else
        {
            if (sqrDistance > Cognizance * Cognizance)
            {
                m_AreaCheck = 0;
                DecisionCount = 0;
                state = State.Retreat;
                SendChangeAIandState();
            }
        }

    }

    protected void Move()
    {
        // Cleared on every call and set again below only when the target is too close, which makes
        // LookTarget turn the boss away from it. Turning itself is left to LookTarget; Move only
        // decides whether to walk forward.
        m_backMove = false;

        if (!enemyAttack.IsSkillActive && !enemyAttack.IsAttack)
        {
            // A StopMove pause holds the boss still until StopTime seconds have gathered, then
            // clears itself.
            if (StopMove)
            {
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                stopDeltatime += Time.deltaTime;
                if (StopTime <= stopDeltatime)
                {
                    StopMove = false;
                    stopDeltatime = 0.0f;
                }
            }
            else if ((bool)target && !IsDie && !IsDown && !IsStun && !IsBlow)
            {
                float objSqrDistance;

                Vector3 dist = (target.position - myTransform.position);
                objSqrDistance = dist.sqrMagnitude;

                // direction is the dot product of the facing and the way to the target: 1 straight
                // ahead, 0 to the side and -1 behind. Walking forward needs it above FORWARD_DAMP.
                dir = (target.position - myTransform.position).normalized;
                direction = Vector3.Dot(dir, myTransform.forward);


                if (target == home)
                {
                    // Home counts as reached within about 0.32 units, since 0.1 is a squared
                    // distance.
                    if (direction > FORWARD_DAMP && objSqrDistance > 0.1f)
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
                    }
                    else
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                    }
                }
                else if (direction > FORWARD_DAMP && objSqrDistance > MaxAttackDistance * MaxAttackDistance)
                {
                    advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
                }
                else if (objSqrDistance < MinAttackDistance * MinAttackDistance)
                {
                    // Too close: the boss walks forward only once it faces away with a dot below
                    // -0.7, which is more than about 134 degrees from the target, and otherwise
                    // stands while it turns.
                    if (direction < -0.7f)
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
                    }
                    else
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                    }
                    m_backMove = true;
                }
                else
                {
                    advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                }

                // While home is the target the state is kept at Search. After IdleTime seconds of
                // standing idle there, Flee runs once and returns the state to Search.
                if (target == home)
                {
                    state = State.Search;

                    if (advancedMovement.GetState == AdvancedMovement.State.Idle)
                    {
                        deltaIdleTime += Time.deltaTime;
                        if (IdleTime <= deltaIdleTime)
                        {
                            deltaIdleTime = 0.0f;
                            state = State.Flee;
                        }
                    }
                }
                else
                {
                    deltaIdleTime = 0.0f;
                }

                SendChangeAIandState();
            }
            else
            {
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            }
        }
        else
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
        }
    }


    protected void LookTarget()
    {
        // The vector is flattened onto the ground so the boss turns only around the vertical axis.
        // Each call moves a fraction Time.deltaTime*3 of the remaining rotation. While the yaw
        // differs from the goal by more than 2 degrees movement is set to Run; otherwise the
        // movement state lock is released.
        if (myTransform != null && target != null && !enemyAttack.IsAttack && !enemyAttack.IsSkillActive)
        {
            if (m_backMove)
                vec = -(target.position - myTransform.position);
            else
                vec = (target.position - myTransform.position);

            vec.y = 0f;

            if (vec != Vector3.zero)
            {
                rot = Quaternion.LookRotation(vec);
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, Time.deltaTime * 3.0f);
                if (rangeCheck(rot.eulerAngles.y, myTransform.rotation.eulerAngles.y, 2.0f))
                {
                    advancedMovement.SetState = AdvancedMovement.State.Run;
                }
                else
                {
                    advancedMovement.LockState = false;
                }
            }
        }
    }

    /// <summary>
    /// True when the two values differ by more than range.
    /// </summary>
    bool rangeCheck(float val, float val2, float range)
    {
        if (Mathf.Abs(val - val2) > range)
            return true;
        return false;
    }

    /// <summary>
    /// A special attack, when enabled and allowed by IsAttackable, takes the whole turn. Otherwise
    /// an attack in progress is driven each pass until AttackStart returns 1 or 2. When no attack
    /// is running, the fixed skill is chosen on every DecisionPoint-th check, so with DecisionPoint
    /// 2 it fires on DecisionCount 2, 4, 6 and so on, and a basic attack is used otherwise.
    /// </summary>
    protected void Area1Attack()
    {
        if (enemyAttack.IsAttackable() && SpecialAttackForArea1())
        {
            return;
        }

        if (enemyAttack.IsAttack)
        {
            enemyAttack.Target = target;

            int result = enemyAttack.AttackStart(AttackSkill, isSkill);
            if (result == 1 || result == 2)
            {
                Constants.Log("공격 끝");
                AttackSkill = null;
                isEndAttack = true;
            }
        }
        else
        {
            if (!enemyAttack.IsSkillActive)
            {
                // DecisionPoint must not be zero, since an integer remainder by zero throws.
                if (Area1DecisionSkill != string.Empty && Area1DecisionSkill != null && DecisionCount % DecisionPoint == 0)
                {
                    AttackSkill = Area1DecisionSkill;
                    Constants.Log("스킬사용: ", AttackSkill);
                    isSkill = true;
                }
                else
                {
                    isSkill = false;
                }


                sqrDistance = (target.position - myTransform.position).sqrMagnitude;
                // Within MaxAttackDistance the boss stands and waits AttackAbleTime before
                // starting. Retreat presets this wait to AttackAbleTime, so the first attack after
                // returning starts at once.
                if (sqrDistance < MaxAttackDistance * MaxAttackDistance)
                {
                    attackAbleDeltaTime += Time.deltaTime;
                    if (attackAbleDeltaTime >= AttackAbleTime)
                    {
                        enemyAttack.IsAttack = true;
                        attackAbleDeltaTime = 0.0f;

                        isEndAttack = false;
                    }

                    advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                }
                else
                {
                    // Out of reach: marks that no attack is running so area checks go on, and
                    // walks toward the target.
                    isEndAttack = true;
                    Move();
                }
            }
        }
        SendChangeAIandState();
    }

    /// <summary>
    /// Unlike area 1, the attack always runs as a skill, and the special attack is tried only for
    /// SpecialAttackType.Long, without the IsAttackable check. The fixed skill overrides the
    /// range-picked one on every DecisionPoint-th check. With no skill at all the boss just moves.
    /// </summary>
    protected void Area2Attack(bool Attack)
    {
        if (SpecialAttackForArea2())
        {
            return;
        }

        if (enemyAttack.IsAttack)
        {
            enemyAttack.Target = target;

            int result = enemyAttack.AttackStart(AttackSkill, true);
            if (result == 1 || result == 2)
            {
                Constants.Log("공격 끝");
                isEndAttack = true;
            }
        }
        else
        {
            if (!enemyAttack.IsSkillActive)
            {
                if (Area2DecisionSkill != string.Empty && Area2DecisionSkill != null && DecisionCount % DecisionPoint == 0)
                {
                    AttackSkill = Area2DecisionSkill;
                    Attack = true;
                }
                else if (AttackSkill == null)
                {
                    Attack = false;
                    isEndAttack = true;
                }

                // The boss keeps walking toward the target while SkillAbleTime gathers, and stops
                // when the skill starts.
                if (Attack)
                {
                    attackAbleDeltaTime += Time.deltaTime;
                    if (attackAbleDeltaTime >= SkillAbleTime)
                    {
                        enemyAttack.IsAttack = true;
                        attackAbleDeltaTime = 0.0f;

                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);

                        isEndAttack = false;
                    }
                    else
                    {
                        Move();
                    }
                }
                else
                {
                    Move();
                }
            }
        }
        SendChangeAIandState();
    }

    /// <summary>
    /// Resets the attack component and the decision count, points the target at home and takes one
    /// step of Move toward it. Later Search calls keep the walk going because the target is home.
    /// </summary>
    protected void Retreat()
    {
        enemyAttack.Init();
        attackAbleDeltaTime = AttackAbleTime;
        DecisionCount = 0;
        target = home;
        Move();
        SendChangeAIandState();
    }

    protected void Flee()
    {
        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
        state = State.Search;
        SendChangeAIandState();
    }

    /// <summary>
    /// Looks up the named skill in EnemySkill.SkillList by exact name. An unknown name leaves both
    /// bounds at 0.
    /// </summary>
    private void GetSkillArea(string SkillName, out float min, out float max)
    {
        min = 0;
        max = 0;

        EnemySkillData enemySkillData = enemySkill.SkillList.Find((EnemySkillData skillData) =>
        {
            if (skillData.SkillName == SkillName)
                return true;
            return false;
        });

        if (enemySkillData != null)
        {
            min = enemySkillData.MinAreaDistance;
            max = enemySkillData.MaxAreaDistance;
        }
    }

    /// <summary>
    /// Only the client that controls this monster rerolls, once every TargetChangeTime seconds. It
    /// also skips the roll when the dungeon is not playing and the local player is dead.
    /// </summary>
    private IEnumerator TargetChange()
    {
        while (Alive)
        {
            yield return new WaitForSeconds(TargetChangeTime);

            if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsMyPlayerAIMonsterControl(m_myTransform))
            {
                continue;
            }

            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying == false && CharacterManager.Instance.m_PlayerHealth != null && CharacterManager.Instance.m_PlayerHealth.IsDie == true)
            {
                continue;
            }

            // Rolls of 45 or less keep the current target. Rolls from 46 to 70 switch to the last
            // attacker if it is alive. Rolls from 71 to 100 pick a random living player within
            // Cognizance. The final branch is reached only by a value outside 1 to 100.
            var nansu = NGUITools.RandomRange(1, 100);

            if (nansu <= 45)
                continue;

            if (nansu > 45 && nansu <= 70)
            {
                if (enemyAttack.AttackerTF != null)
                {
                    PlayerHealth tempPlayerHealth = enemyAttack.AttackerTF.GetComponent<PlayerHealth>();
                    if (tempPlayerHealth != null && !tempPlayerHealth.IsDie)
                    {
                        Target = enemyAttack.AttackerTF;
                        playerHealth = tempPlayerHealth;
                    }
                }
            }
            else if (nansu > 70 && nansu <= 100)
            {
                cols = Physics.OverlapSphere(myTransform.position, Cognizance);
                List<Transform> searchTargetList = new List<Transform>();
                foreach (Collider col in cols)
                {
                    if (_IsCheckPlayerByTag(col.tag))
                    {
                        PlayerHealth tempPlayerHealth = col.GetComponent<PlayerHealth>();
                        if (tempPlayerHealth != null && !tempPlayerHealth.IsDie)
                        {
                            searchTargetList.Add(col.transform);
                        }
                    }
                }

                if (searchTargetList.Count > 0)
                {
                    if (searchTargetList.Count == 1)
                    {
                        Target = searchTargetList[0];
                    }
                    else
                    {
                        // Random.Range with ints excludes the upper bound, so the index is always
                        // valid.
                        Target = searchTargetList[Random.Range(0, searchTargetList.Count)];
                    }
                    playerHealth = Target.GetComponent<PlayerHealth>();
                }
            }
            else
            {
                if (FirstTarget != null)
                {
                    Target = FirstTarget;
                }
            }

            SendChangeAIandState();
        }
    }


    /// <summary>
    /// Only the controlling client in a playing dungeon sends, and only when target differs from
    /// the last one sent or received, so the many calls per frame send at most once per change. The
    /// first target ever seen is kept as FirstTarget, and the very first send also calls the
    /// overload without arguments.
    /// </summary>
    public void SendChangeAIandState()
    {
        if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
        {
            if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsMyPlayerAIMonsterControl(m_myTransform))
            {
                return;
            }

            if (FirstTarget == null)
            {
                FirstTarget = target;
            }

            if (target != _preTarget)
            {
                bool firstSend = _preTarget == null ? true : false;
                _preTarget = target;

                // The state goes out as its byte value, so Attack is sent as 1.
                NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonMonsterTargetChange(m_myTransform, target, (byte)state, FirstTarget);

                if (firstSend)
                {
                    NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonMonsterTargetChange();
                }
            }
        }
    }

    /// <summary>
    /// Applies a change from another client, where a null target means home. Setting _preTarget to
    /// the new target stops SendChangeAIandState from sending the same change back.
    /// </summary>
    public void OnBossTargetChange(Transform targetTrans, byte state, Transform firstTarget)
    {
        target = targetTrans == null ? home : targetTrans;

        if (target != null)
        {
            playerHealth = target.GetComponent<PlayerHealth>();
        }
        else
        {
            playerHealth = null;
        }

        _preTarget = target;

        FirstTarget = firstTarget;
        this.state = Constants.ToEnum<State>(state);
    }

    /// <summary>
    /// Both Short and Long allow the special attack in area 1; only Long allows it in area 2.
    /// </summary>
    bool SpecialAttackForArea1()
    {
        if (specialAttackType == SpecialAttackType.Off)
        {
            return false;
        }
        else
        {
            return SpecialAttack();
        }
    }

    bool SpecialAttackForArea2()
    {
        if (specialAttackType == SpecialAttackType.Long)
        {
            return SpecialAttack();
        }

        return false;
    }

    /// <summary>
    /// Steps through Ready, StandBy and End, with specialAttackTimer as the deadline of the current
    /// phase, and returns true while it owns the turn so normal attacks are skipped. With the
    /// defaults, a start at time 10 shows warnings until 11. It then plays the attack animation
    /// until 11 plus the animation length. Finally it returns to Idle and waits 5 seconds of
    /// cooldown before Ready can start again. Nothing starts or advances while the boss is running.
    /// </summary>
    bool SpecialAttack()
    {
        if (advancedMovement.GetState == AdvancedMovement.State.Run)
        {
            return false;
        }

        if (specialAttackState == SpecialAttackState.Ready)
        {
            if (Time.time > specialAttackTimer)
            {
                specialAttackTimer = Time.time + specialAttackStandByTime;
                specialAttackState = SpecialAttackState.StandBy;

                // CreateAlertObj runs up to its first wait inside this call, so marker 0 already
                // exists when the next two coroutines begin. All three step on
                // specialAttackTimeInterval.
                StartCoroutine(CreateAlertObj());
                StartCoroutine(SetAlertScale());
                StartCoroutine(SetAlertCollider());
                enemyAnimation.PlayAnimation(standByAnimationName);

                return true;
            }

            // Still cooling down, so the normal attack path runs this pass.
            return false;
        }
        else if (specialAttackState == SpecialAttackState.StandBy)
        {
            if (Time.time > specialAttackTimer)
            {
                specialAttackTimer = Time.time + enemyAnimation.GetAnimationTime(specialAttackAnimationName);
                specialAttackState = SpecialAttackState.End;
                
                StartCoroutine(CreateEffectPrefab());
                StartCoroutine(DestroyAlertObj());
                enemyAnimation.PlayAnimation(specialAttackAnimationName);

            }

            return true;
        }
        else if (specialAttackState == SpecialAttackState.End)
        {
            if (Time.time > specialAttackTimer)
            {
                enemyAttack.IsAttack = false;
                enemyAnimation.PlayAnimation("Idle");
                specialAttackTimer = Time.time + specialAttackCooltime;
                specialAttackState = SpecialAttackState.Ready;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Waits specialAttackEffectTimer so the effect lines up with the animation, then places one
    /// effect half a unit above each saved spot, one per interval.
    /// </summary>
    IEnumerator CreateEffectPrefab()
    {
        yield return new WaitForSeconds(specialAttackEffectTimer);
        
        for (int i = 0; i < specialAttackCount; i++)
        {
            effectObj[i] = Instantiate(CharacterManager.Instance.GetEffects(specialAttackEffectName),
                                        savedPos[i] + new Vector3(0f, 0.5f, 0f),
                                        m_myTransform.rotation) as GameObject;

            yield return new WaitForSeconds(specialAttackTimeInterval);
        }
    }

    /// <summary>
    /// With the defaults of 3 hits, a 0.2 interval and a 0.5 effect delay, markers are removed at
    /// 0, 0.2 and 0.4 seconds and effects appear at 0.5, 0.7 and 0.9. All effects are destroyed at
    /// 1.6 seconds, one second after the marker loop ends.
    /// </summary>
    IEnumerator DestroyAlertObj()
    {
        for (int i = 0; i < specialAttackCount; i++)
        {
            alertObj[i].GetComponent<AlertHelper>().DestroyAlertObj();

            yield return new WaitForSeconds(specialAttackTimeInterval);
        }

        yield return new WaitForSeconds(1f);

        for (int i = 0; i < specialAttackCount; i++)
        {
            Destroy(effectObj[i]);
        }
    }

    /// <summary>
    /// Rebuilds the arrays, then saves a spot for each hit and places a warning marker slightly
    /// above it. The spot is the target's position at that moment, or a random point around the
    /// boss within ±2 on x and z for Short and ±4 otherwise. The spots fixed here are where effects
    /// appear later, even if the target moves.
    /// </summary>
    IEnumerator CreateAlertObj()
    {
        savedPos = new Vector3[specialAttackCount];
        alertObj = new GameObject[specialAttackCount];
        effectObj = new GameObject[specialAttackCount];
        alertPrefab = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Public/Effect/EF_warning");

        for (int i = 0; i < specialAttackCount; i++)
        {
            if (specialAttackTarget == SpecialAttackTarget.Player)
            {
                savedPos[i] = target.position;
            }
            else if (specialAttackTarget == SpecialAttackTarget.Random)
            {
                float spawnRange = specialAttackType != SpecialAttackType.Short ? 4f : 2f;
                float randomPosX = Random.Range(-spawnRange, spawnRange);
                float randomPosZ = Random.Range(-spawnRange, spawnRange);

                savedPos[i] = m_myTransform.position + new Vector3(randomPosX, 0f, randomPosZ);
            }

            alertObj[i] = Instantiate(alertPrefab,
                                        savedPos[i] + new Vector3(0f, 0.1f, 0f),
                                        Quaternion.identity) as GameObject;

            yield return new WaitForSeconds(specialAttackTimeInterval);
        }
    }

    /// <summary>
    /// Scales markers to specialAttackScale on x and z; missing markers are skipped.
    /// </summary>
    IEnumerator SetAlertScale()
    {
        for (int i = 0; i < specialAttackCount; i++)
        {
            if (alertObj[i] != null)
            {
                alertObj[i].transform.localScale = new Vector3(specialAttackScale, 1, specialAttackScale);
            }

            yield return new WaitForSeconds(specialAttackTimeInterval);
        }
    }

    /// <summary>
    /// Sets up each marker's DamageCollider child with the damage ratio, the status option and its
    /// chance, and the boss as attacker.
    /// </summary>
    IEnumerator SetAlertCollider()
    {
        for (int i = 0; i < specialAttackCount; i++)
        {
            ColliderAttack alertColliderAttack = alertObj[i].transform.FindChild("DamageCollider").GetComponent<ColliderAttack>();
            alertColliderAttack.SetSpecialAttack(specialAttackDamageRatio, specialAttackActiveOption, specialAttackStateRate);
            alertColliderAttack.m_EnemyAttack = enemyAttack;
            alertColliderAttack.AttackerTF = transform;
            yield return new WaitForSeconds(specialAttackTimeInterval);
        }
    }
}
