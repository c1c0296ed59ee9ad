/*
 * Picks the nearest targetable object around the player, steers the player's input toward it over
 * the navigation mesh until it is within attack range, then fires the queued skill or combo
 * attack. It can also press attacks on a fixed timer while the auto-attack option is on. Targets
 * are collected from the scene on level load and kept current through the enemy manager's add and
 * remove events. TargetMove starts the moveCheck coroutine, which rewrites playerInput.Position
 * every frame and hands input back through initMoveCheck when it ends. StopTargeting is the shared
 * reset point: it notifies listeners, restores the input type, drops the target and stops
 * moveCheck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Constants;
using Script.UI.Base;
using Script.UI.Control;
using Script.GameSystem.Manager;
using Script.GameSystem.Job;
using Script.Data.Skill;

public class AutoTargeting : MonoBehaviour
{
    /// <summary>
    /// Invoked at the start of every StopTargeting call, before any state is reset, so listeners
    /// still see the old target state.
    /// </summary>
    public Action onStopTargeting;

    /// <summary>
    /// Carries the action that TargetMove should perform once in range: either a skill (info, slot
    /// index and settings) or a plain combo key, with IsSkill telling which set of fields is
    /// filled.
    /// </summary>
    public class MoveCheckData
    {
        private bool isSkill;
        private ActiveSkillInfoData active;
        private int skillIndex;
        private SkillSettingData skillSettingData;
        private ChainComboEnum.E_AttackKey key;

        /// <summary>
        /// Skill form; Key keeps its default value and is not read when IsSkill is true.
        /// </summary>
        public MoveCheckData(ActiveSkillInfoData active, int skillIndex, SkillSettingData skillSettingData)
        {
            isSkill = true;
            this.active = active;
            this.skillIndex = skillIndex;
            this.skillSettingData = skillSettingData;
        }

        /// <summary>
        /// Combo-key form; the skill fields stay null or zero, so callers must check IsSkill before
        /// reading Active.
        /// </summary>
        public MoveCheckData(ChainComboEnum.E_AttackKey key)
        {
            isSkill = false;
            this.key = key;
        }

        public bool IsSkill
        {
            get { return isSkill; }
        }

        public ActiveSkillInfoData Active
        {
            get { return active; }
        }

        public int SkillIndex
        {
            get { return skillIndex; }
        }

        public SkillSettingData SkillSettingData
        {
            get { return skillSettingData; }
        }

        public ChainComboEnum.E_AttackKey Key
        {
            get { return key; }
        }
    }

    #region Variables
    /// <summary>
    /// The four readonly defaults are filled once in the constructor and are the base values that
    /// rangeSetting passes to the target's AttackDistanceCalc.
    /// </summary>
    private readonly float DefaultMinAttackDistance;
    private readonly float DefaultMaxAttackDistance;
    private readonly float DefalutMinAttackDistance_Range;
    private readonly float DefalutMaxAttackDistance_Range;
    /// <summary>
    /// Working attack ranges, rewritten by rangeSetting for each target; distanceCheck compares
    /// their squares against squared distances.
    /// </summary>
    private float MinAttackDistance = 1.5f;
    private float MaxAttackDistance = 2.2f;
    private PlayerInput playerInput;
    private PlayerInput.InputType preInputType;
    private Transform myTransform;
    private Vector2 myPosition = Vector2.zero;
    private Vector2 targetPosition = Vector2.zero;

    /// <summary>
    /// Current target; null means nothing is selected, and most steering code dereferences it, so
    /// it must be set before TargetMove runs.
    /// </summary>
    [ReadOnlyAttribute(null)]
    [SerializeField]
    private TargetAbleBase targetAble;

    /// <summary>
    /// Candidate list; destroyed entries are pruned lazily inside findNearby rather than when they
    /// are destroyed.
    /// </summary>
    private List<TargetAbleBase> targetList = new List<TargetAbleBase>();
    /// <summary>
    /// Upper bound in squared units, matching the squared values findNearby compares; for a
    /// straight-line fallback 10000 means 100 world units.
    /// </summary>
    private float maxTargetDistance = 10000f;
    private PlayerAttack playerAttack;
    private bool isTargetAttack;
    /// <summary>
    /// Set when a target is newly chosen or a move starts; it keeps moveCheck looping and forces a
    /// facing rotation, and initMoveCheck clears it.
    /// </summary>
    private bool isFirst;
    private SkillAnimation skillAnimation;
    private ChainComboAnimation comboAnimation;

    /// <summary>
    /// One NavMeshPath is reused by findPath and findPathLength, so each call overwrites the
    /// corners left by the other.
    /// </summary>
    private NavMeshPath path;
    #endregion

    /// <summary>
    /// Derives the base ranges from the field initialisers: melee 1.5 and 2.2, ranged 1.5+1.5=3.0
    /// and 2.2+1.5=3.7.
    /// </summary>
    public AutoTargeting()
    {
        DefaultMinAttackDistance = MinAttackDistance;
        DefaultMaxAttackDistance = MaxAttackDistance;
        DefalutMinAttackDistance_Range = MinAttackDistance + 1.5f;
        DefalutMaxAttackDistance_Range = MaxAttackDistance + 1.5f;
    }

    #region Property
    public bool IsTargetAttack
    {
        get { return isTargetAttack; }
        private set { isTargetAttack = value; }
    }

    private bool isAutoAttack;
    public bool IsAutoAttack
    {
        get { return isAutoAttack; }
    }

    /// <summary>
    /// The two attack modes are negative so the skill modes map straight onto skill slot indices 0
    /// to 3 when cast to int in autoAttack.
    /// </summary>
    public enum E_AttackMode
    {
        Attack1 = -2,
        Attack2 = -1,

        Skill1 = 0,
        Skill2 = 1,
        Skill3 = 2,
        Skill4 = 3,
    }

    private E_AttackMode attackMode = E_AttackMode.Attack1;
    public E_AttackMode AttackMode
    {
        get { return attackMode; }
        set
        {
            if (value != attackMode)
            {
                attackMode = value;
            }
        }
    }
    #endregion

    #region Method
    void Awake()
    {
        myTransform = transform;
        playerAttack = GetComponent<PlayerAttack>();
        path = new NavMeshPath();
        skillAnimation = GetComponent<SkillAnimation>();
        playerInput = GetComponent<PlayerInput>();
        comboAnimation = GetComponent<ChainComboAnimation>();
    }

    /// <summary>
    /// playerInput is fetched in Awake, so Start can subscribe to it safely.
    /// </summary>
    void Start()
    {
        preInputType = playerInput.eInputType;
        playerInput.OnPress += pressInput;
        OptionManager.Instance.OnAutoAttackStateChange += onAutoAttackStateChange;
        // Called by hand so the enemy events get subscribed and the scene's targets collected for
        // the scene the component starts in, not only after a later load.
        OnLevelWasLoaded(0);
    }

    /// <summary>
    /// The Application.isPlaying check and the manager null checks let teardown run when the
    /// singletons are already gone, such as on application quit.
    /// </summary>
    void OnDestroy()
    {
        if (Application.isPlaying)
        {
            playerInput.OnPress -= pressInput;

            if (EnemyManager.Instance != null)
            {
                EnemyManager.Instance.OnAddEnemy -= AddTargetObject;
                EnemyManager.Instance.OnRemoveEnemy -= RemoveTargetObject;
            }

            if (OptionManager.Instance != null)
            {
                OptionManager.Instance.OnAutoAttackStateChange -= onAutoAttackStateChange;
            }
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (EnemyManager.Instance != null)
        {
            EnemyManager.Instance.OnAddEnemy += AddTargetObject;
            EnemyManager.Instance.OnRemoveEnemy += RemoveTargetObject;
        }

        targetList.Clear();
        // Rebuilds the list from every TargetAbleBase in the scene, then StopTargeting drops any
        // target left from before.
        targetList.AddRange(FindObjectsOfType<TargetAbleBase>());
        StopTargeting();
    }

    /// <summary>
    /// Duplicate and null adds are ignored, so an enemy reported twice appears once.
    /// </summary>
    public void AddTargetObject(TargetAbleBase target)
    {
        if (target != null && !targetList.Contains(target))
        {
            targetList.Add(target);
        }
    }

    public void RemoveTargetObject(TargetAbleBase target)
    {
        if (target != null && targetList.Contains(target))
        {
            targetList.Remove(target);
        }
    }

    /// <summary>
    /// 경로 찾기.
    /// </summary>
    /// <param name="pos">출력</param>
    private bool findPath(out Vector2 pos)
    {
        pos = Vector2.zero;

        if (ControlUIManager.IsVisible && targetAble != null)
        {
            // Paths are searched only on the navigation area named "Default", via a bit mask built
            // from its index.
            if (NavMesh.CalculatePath(myTransform.position, targetAble.CachedTransform.position, (1 << NavMesh.GetNavMeshLayerFromName("Default")), path))
            {
                if (path.corners.Length > 1)
                {
                    myPosition.x = path.corners[0].x;
                    myPosition.y = path.corners[0].z;

                    targetPosition.x = path.corners[1].x;
                    targetPosition.y = path.corners[1].z;

                    // Direction points from the next path corner back toward the player. Example:
                    // player corner (0,0), next corner (3,4) gives (-3,-4)/5 = (-0.6,-0.8);
                    // setInputPositionToRotation turns that into a world facing of (0.6,0,0.8),
                    // toward the corner.
                    pos = (myPosition - targetPosition).normalized;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the sum of squared segment lengths along the navmesh path, or 0 when there is no
    /// target, no path or fewer than two corners; findNearby treats 0 as no path.
    /// </summary>
    private float findPathLength(Transform target)
    {
        float result = 0f;
        if (target != null)
        {
            if (NavMesh.CalculatePath(myTransform.position, target.position, (1 << NavMesh.GetNavMeshLayerFromName("Default")), path))
            {
                if (path.corners.Length > 1)
                {
                    for (int i = 0; i < path.corners.Length - 1; ++i)
                    {
                        // Example: corners (0,0,0), (3,0,4), (3,0,6) give 25 + 4 = 29.
                        result += (path.corners[i] - path.corners[i + 1]).sqrMagnitude;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 타켓찾기.
    /// </summary>
    public bool TargetFind(bool ignoreCheck = false)
    {
        // While a target move is running, the check is skipped and true is returned unless
        // ignoreCheck forces a refresh, as targetAbleCheck does.
        if (!isTargetAttack || ignoreCheck)
        {
            if (targetAble == null)
            {
                if (targetList.Count > 0)
                {
                        TargetAbleBase temp;
                        findNearby(out temp);

                    if (temp != null)
                    {
                            targetAble = temp;
                            isFirst = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A target that is no longer targetable is dropped and the search runs once more
                // through the null branch, which either picks a new nearest target or returns
                // false.
                if (!targetAble.IsTargetAble())
                {
                    targetAble = null;
                    return TargetFind(ignoreCheck);
                }
            }
        }

        return true;
    }
    
    /// <summary>
    /// Scans every listed target, keeping the one with the smallest squared path value that is
    /// under maxTargetDistance; minTarget stays null when none qualifies.
    /// </summary>
    private void findNearby(out TargetAbleBase minTarget)
    {
        float minDistance = 999999f;
        minTarget = null;

        for (int i = 0; i < targetList.Count; ++i)
        {
            // Entries destroyed by Unity compare equal to null; removing them in place and
            // stepping i back keeps the next element from being skipped.
            if(targetList[i] == null)
            {
                targetList.RemoveAt(i);
                --i;
                continue;
            }

            if (targetList[i].IsTargetAble())
            {
                float tempMinDistance = findPathLength(targetList[i].CachedTransform);

                // A zero path value falls back to the squared straight-line distance, so
                // unreachable targets still compete.
                if(tempMinDistance == 0)
                {
                    tempMinDistance = (myTransform.position - targetList[i].CachedTransform.position).sqrMagnitude;
                }

                if (maxTargetDistance > tempMinDistance
                    && minDistance > tempMinDistance)
                {
                    if(minTarget != null)
                    {
                        // A closer candidate replaces the current best only when its CompareTo
                        // against that best is 0 or less; otherwise the earlier pick is kept even
                        // though it is farther.
                        if(targetList[i].CompareTo(minTarget) <= 0)
                        {
                            minDistance = tempMinDistance;
                            minTarget = targetList[i];
                        }
                    }
                    else
                    {
                        minDistance = tempMinDistance;
                        minTarget = targetList[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// 이동타겟설정.
    /// </summary>
    public void TargetMove(MoveCheckData data)
    {
        // A move already in progress is never restarted; the new data is ignored.
        if (IsTargetAttack)
            return;

        // The current input type is saved so initMoveCheck can restore it once automatic steering
        // ends.
        preInputType = playerInput.eInputType;
        IsTargetAttack = true;
        playerInput.eInputType = PlayerInput.InputType.AutoTargetingForPlayer;
        setInputPosition();
        isFirst = true;
        rangeSetting(data);
        // Started by name so StopTargeting can end it with StopCoroutine("moveCheck").
        StartCoroutine("moveCheck", data);
    }

    /// <summary>
    /// 타겟과 공격 거리 설정.
    /// </summary>
    private void rangeSetting(MoveCheckData data)
    {
        // Each AttackDistanceCalc call writes into the range field by ref, from the ranged or
        // melee base value.
        if (isRange(data))
        {
            targetAble.AttackDistanceCalc(ref MinAttackDistance, DefalutMinAttackDistance_Range);
            targetAble.AttackDistanceCalc(ref MaxAttackDistance, DefalutMaxAttackDistance_Range);
        }
        else
        {
            targetAble.AttackDistanceCalc(ref MinAttackDistance, DefaultMinAttackDistance);
            targetAble.AttackDistanceCalc(ref MaxAttackDistance, DefaultMaxAttackDistance);
        }
    }

    private bool isRange(MoveCheckData data)
    {
        if (data.IsSkill)
        {
            // A skill counts as ranged only when its icon name contains one of these three
            // substrings.
            if (data.Active.Skill.Icon.Contains("Acv_07")
                || data.Active.Skill.Icon.Contains("Mag_Acv_01")
                || data.Active.Skill.Icon.Contains("Thi_Acv_02"))
            {
                return true;
            }
        }
        else if (CharacterManager.Instance.CharacterJob.e_Job == BaseJob.E_Job.Mage
            && data.Key == ChainComboEnum.E_AttackKey.M_agic)
        {
            return true;
        }

        return false;
    }

    private IEnumerator moveCheck(MoveCheckData data)
    {
        float nearbyFindTime = 0f;
        // Loops while the target is still out of range, waiting one frame per pass.
        while (distanceCheck(data))
        {
            yield return null;

            nearbyFindTime += Time.deltaTime;
            // Once a second the nearest target is searched again; switching to a closer one also
            // recomputes the attack ranges for it.
            if (nearbyFindTime >= 1f)
            {
                nearbyFindTime = 0f;
                TargetAbleBase minTarget;
                findNearby(out minTarget);
                if (minTarget != null && minTarget != targetAble)
                {
                    targetAble = minTarget;
                    rangeSetting(data);
                }
            }

            // Aborts the whole move when the target is lost and no replacement exists; the reset
            // has already been done inside targetAbleCheck.
            if (targetAbleCheck(data))
            {
                yield break;
            }

            setInputPosition();
        }
        setInputPosition();

        // The final facing is applied only on a first approach or when the current skill or combo
        // step allows rotation.
        if (isRotAble(data.IsSkill))
        {
            setInputPositionToRotation();
        }

        // The attack fires only if PlayerAttack reports IsAttack and the target is still
        // attackable; either way initMoveCheck then hands input back.
        if (isAttackCheck())
        {
            if (data.IsSkill)
            {
                skillAnimation.skillAttack(data.Active, data.SkillIndex, data.SkillSettingData, false, false);
            }
            else
            {
                // Combo attacks reach PlayerAttack through SendMessage with the method name
                // "attack" and the key as its argument.
                playerAttack.SendMessage("attack", data.Key);
            }
        }

        initMoveCheck();
    }

    /// <summary>
    /// Rotation is always allowed for a first approach; otherwise a skill defers to SkillAnimation
    /// and a combo to the current combo key, with no key meaning no rotation.
    /// </summary>
    private bool isRotAble(bool isSkill)
    {
        if (isFirst)
        {
            return true;
        }

        if (isSkill)
        {
            return skillAnimation.IsRotAble;
        }
        else
        {
            return comboAnimation.CurrentKey != null && comboAnimation.CurrentKey.IsRotAble;
        }
    }

    /// <summary>
    /// The loop only continues while isFirst is set. Skills and the first combo step use the
    /// minimum range, later combo steps the maximum: with MinAttackDistance 1.5 a target 2 units
    /// away gives 4 &gt; 2.25, so steering continues.
    /// </summary>
    private bool distanceCheck(MoveCheckData data)
    {
        float distance = (myTransform.position - targetAble.CachedTransform.position).sqrMagnitude;
        if (data.IsSkill || comboAnimation.ComboIndex == 0)
        {
            return isFirst && distance > (MinAttackDistance * MinAttackDistance);
        }
        else
        {
            return isFirst && distance > (MaxAttackDistance * MaxAttackDistance);
        }
    }

    private void setInputPositionToRotation()
    {
        // Input x maps onto world -x and input y onto world -z, which matches the reversed
        // direction findPath and setInputPosition produce.
        myTransform.rotation = Quaternion.LookRotation(playerInput.Position.x * Vector3.left + playerInput.Position.y * Vector3.back, Vector3.up);
    }

    private void initMoveCheck()
    {
        // The stick position is cleared only when the player is not pressing, so a held manual
        // input is left in place.
        if (!playerInput.IsPressed)
        {
            playerInput.Position = Vector2.zero;
        }
        playerInput.eInputType = preInputType;
        IsTargetAttack = false;
        isFirst = false;
    }

    /// <summary>
    /// Returns true only when the move must stop; a replacement target found through
    /// TargetFind(true) gets fresh ranges instead.
    /// </summary>
    private bool targetAbleCheck(MoveCheckData data)
    {
        if (targetAble == null || !targetAble.IsTargetAble())
        {
            // ignoreCheck is true here because IsTargetAttack is still set during the move, which
            // would otherwise skip the search.
            if (!TargetFind(true))
            {
                initMoveCheck();
                StopTargeting();
                return true;
            }

            rangeSetting(data);
        }

        return false;
    }

    /// <summary>
    /// 타겟 바라보기.
    /// </summary>
    private void setInputPosition()
    {
        Vector2 pos = Vector2.zero;
        // With no target, pos stays zero and the input is cleared; with a target but no navmesh
        // path, the straight-line branch below is used.
        if (findPath(out pos) || targetAble == null)
        {
            playerInput.Position = pos;
        }
        else
        {
            // World x and z are taken as the 2D plane; the height axis is ignored.
            myPosition.x = myTransform.position.x;
            myPosition.y = myTransform.position.z;

            targetPosition.x = targetAble.CachedTransform.position.x;
            targetPosition.y = targetAble.CachedTransform.position.z;

            playerInput.Position = (myPosition - targetPosition).normalized;
        }
    }

    private bool isAttackCheck()
    {
        return playerAttack.IsAttack && targetAble != null && targetAble.IsAttackAble();
    }

    /// <summary>
    /// 타겟 초기화반복코루틴해제.
    /// </summary>
    public void StopTargeting()
    {
        // Listeners are notified before the reset, so they run while the old target is still
        // assigned.
        if (onStopTargeting != null)
        {
            onStopTargeting();
        }

        initMoveCheck();
        targetAble = null;
        // Stops only coroutines started by name, which is why TargetMove starts moveCheck with a
        // string.
        StopCoroutine("moveCheck");
    }
    #endregion

    #region AutoAttack
    /// <summary>
    /// The flag guard keeps a second state-change event from starting a second autoAttack loop.
    /// </summary>
    private void startAutoAttack()
    {
        if (isAutoAttack)
            return;

        isAutoAttack = true;
        StartCoroutine("autoAttack");
    }

    /// <summary>
    /// Targeting is stopped and AttackMode reset to Attack1 while isAutoAttack is still true,
    /// because endAttack only resets when that flag is set.
    /// </summary>
    private void endAutoAttack()
    {
        StopTargeting();
        isAutoAttack = false;
        endAttack();
        StopCoroutine("autoAttack");
    }

    /// <summary>
    /// A press first turns the auto-attack option off; when auto-attack was already off, it cancels
    /// any automatic target move instead.
    /// </summary>
    private void pressInput(bool press)
    {
        if (press)
        {
            if (OptionManager.Instance.IsAutoAttack)
            {
                OptionManager.Instance.IsAutoAttack = false;
            }
            else
            {
                StopTargeting();
            }
        }
    }

    private void onAutoAttackStateChange(bool state)
    {
        if (state)
        {
            startAutoAttack();
        }
        else
        {
            endAutoAttack();
        }
    }

    /// <summary>
    /// Issues one attack input about every 0.25 seconds while visible and not loading, waits a
    /// frame at a time while the stage is paused or a skill is casting, and ends when isAutoAttack
    /// goes false.
    /// </summary>
    private IEnumerator autoAttack()
    {
        while (isAutoAttack)
        {
            if(StageManager.Instance.TimePause)
            {
                yield return null;
            }
            else
            {
                if (ControlUIManager.IsVisible && !LoadingManager.IsVisible)
                {
                    if (skillAnimation.IsCasting)
                    {
                        yield return null;
                        continue;
                    }

                    // The mode is copied before endAttack may reset it to Attack1, so a chosen
                    // skill or Attack2 mode is pressed once and then falls back unless a target
                    // move is running.
                    E_AttackMode mode = attackMode;
                    if (!IsTargetAttack)
                    {
                        endAttack();
                    }

                    switch (mode)
                    {
                        case E_AttackMode.Attack1:
                            // A new combo, or one whose first step was a magic hit, starts with a
                            // 25 in 100 chance to cast a ready skill; otherwise it presses the
                            // basic attack.
                            if (comboAnimation.ComboIndex == 0 || (comboAnimation.ComboIndex == 1 && comboAnimation.CurrentKey != null && comboAnimation.CurrentKey.key == ChainComboEnum.E_AttackKey.M_agic))
                            {
                                if (UnityEngine.Random.Range(0, 100) < 25)
                                {
                                    int skillIndex;
                                    if (skillAnimation.IsSkillAbleIndex(out skillIndex))
                                    {
                                        playerInput.Skill(skillIndex, true);
                                    }
                                    else
                                    {
                                        playerInput.Attack(true);
                                    }
                                }
                                else
                                {
                                    playerInput.Attack(true);
                                }
                            }
                            else
                            {
                                // For later combo steps, 70 in 100 prefer the attack key and fall
                                // back to magic; the rest prefer magic. When neither next key is
                                // allowed, isAKey stays true and the attack key is pressed.
                                bool isAKey = true;
                                if (UnityEngine.Random.Range(0, 100) < 70)
                                {
                                    if (comboAnimation.IsNextComboAble(ChainComboEnum.E_AttackKey.A_ttack))
                                    {
                                        isAKey = true;
                                    }
                                    else if (comboAnimation.IsNextComboAble(ChainComboEnum.E_AttackKey.M_agic))
                                    {
                                        isAKey = false;
                                    }
                                }
                                else if (comboAnimation.IsNextComboAble(ChainComboEnum.E_AttackKey.M_agic))
                                {
                                    isAKey = false;
                                }
                                else
                                {
                                    isAKey = true;
                                }

                                if (isAKey)
                                {
                                    playerInput.Attack(true);
                                }
                                else
                                {
                                    playerInput.Attack2(true);
                                }
                            }
                            break;
                        case E_AttackMode.Attack2:
                            playerInput.Attack2(true);
                            break;
                        case E_AttackMode.Skill1:
                        case E_AttackMode.Skill2:
                        case E_AttackMode.Skill3:
                        case E_AttackMode.Skill4:
                            // Skill1 to Skill4 cast to slot indices 0 to 3.
                            playerInput.Skill((int)mode, true);
                            break;
                        default:
                            yield break;
                    }
                }
                
                // Runs after every unpaused pass, including when the controls are hidden, so the
                // loop never spins without waiting.
                yield return new WaitForSeconds(0.25f);
            }
        }
    }

    /// <summary>
    /// Returns AttackMode to Attack1 only while auto-attack is on; the setter skips the write when
    /// the value is unchanged.
    /// </summary>
    private void endAttack()
    {
        if (isAutoAttack && attackMode != E_AttackMode.Attack1)
        {
            AttackMode = E_AttackMode.Attack1;
        }
    }
    #endregion
}
