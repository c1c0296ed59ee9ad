/*
 * Runs one enemy's outgoing attacks and applies the damage it takes. The AI polls AttackStart,
 * which counts the attack cooldown down. When the gates allow, it launches either SkillDelay (a
 * named skill found in the EnemySkill list) or AttackDelay, which plays the swing, waits, and lets
 * AttackProcess check range and facing before damaging a player or a damageable object. Incoming
 * hits arrive through Damage, which rolls dodge, defence, critical and status effects itself, or
 * through MultiDamage and ProcessMultiDamage, which apply damage values already worked out and
 * spread over time. attackTimer, damageTimer, attackCoroutineCheck and isSkillActive are shared by
 * all these paths to gate attacks. StartInit must run before AttackStart or Damage because it
 * caches the AI, status and animation components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;

public class EnemyAttack : MonoBehaviour
{
    /// <summary>
    /// Damage raises this after every hit it does not reject early, not only on death; count is the
    /// final damage of that hit.
    /// </summary>
    public delegate void EnemyDieEvent(bool isPlayer, bool isSkill, bool isDown, int count);

    /// <summary>
    /// Static, so one subscriber list receives hits from every enemy instance.
    /// </summary>
    public static EnemyDieEvent OnDie;

    [TooltipCustomAttribute("공격 불가 시간", "공격을 당했을때 설정된 시간동안 공격을 하지 않습니다.")]
    public float DamageCoolDown = 1.0f;
    [ReadOnlyAttribute]
    public float AttackCoolDown = 3.0f;
    [ReadOnlyAttribute]
    public float MinAttackDistance = 2.0f;
    [ReadOnlyAttribute]
    public float MaxAttackDistance = 3.0f;
    [ReadOnlyAttribute]
    public float AttackBeforeDelayTime = 0.5f;
    [ReadOnlyAttribute]
    public float AttackAfterDelayTime = 0.5f;
    [TooltipCustomAttribute("던지는 오브젝트", "원거리 몬스터가 던지는 오브젝트 이름입니다.")]
    public string throwObject = "Throw_Skeleton";

    private Transform target;

    [ReadOnlyAttribute]
    public float attackTimer;
    /// <summary>
    /// Post-hit lockout in seconds, counted down every frame by Update and clamped at zero.
    /// </summary>
    private float damageTimer;

    private Transform myTransform;
    /// <summary>
    /// Child named p_ef_star, found in StartInit; the skill-idle effect is parented here.
    /// </summary>
    private Transform skillIdleTF;

    private EnemyHealth enemyHealth;
    private EnemySkill enemySkill;
    private EnemyStatus status;
    private EnemyEffect enemyEffect;
    /// <summary>
    /// Current skill effect instance, shared by SkillDelay and StopEffect so either can destroy it.
    /// </summary>
    private GameObject effect;

    private bool isSkillActive;
    private float sqrDistance;

    private bool isAttack;
    private bool isAttackAble = true;

    /// <summary>
    /// True while AttackDelay or SkillDelay is running; AttackStart refuses to start another attack
    /// unless direct is set.
    /// </summary>
    private bool attackCoroutineCheck = false;

    private EnemyAnimation enemyAnimation;
    private AI ai;

    private Transform attackerTF;

    public Transform Target
    {
        set { target = value; }
        get { return target; }
    }

    public bool IsSkillActive
    {
        get { return isSkillActive; }
    }
    public bool IsAttack
    {
        get { return isAttack; }
        set { isAttack = value; }
    }
    public bool IsAttackAble
    {
        // True only when the flag is set, a target exists and the AI is present and not in skill,
        // blow, die, down or stun state.
        get
        {
            if (isAttackAble == true && target)
            {
                if (ai == null)
                {
                    Constants.LogError("EnemyManager에 에러가 났는지 확인하세요.");
                }

                if (ai != null && IsSkillActive == false && ai.IsBlow == false
                    && ai.IsDie == false && ai.IsDown == false && ai.IsStun == false)
                {
                    return true;
                }
            }
            return false;
        }
        // Clearing the flag also refills attackTimer, so re-enabling does not allow an instant
        // attack.
        set { isAttackAble = value; if(isAttackAble == false) attackTimer = AttackCoolDown; }
    }

    private PlayerEffect playerEffect;
    /// <summary>
    /// Fetched from the player on first use and cached, so the player must exist before a skill
    /// first runs.
    /// </summary>
    private PlayerEffect m_playerEffect
    {
        get
        {
            if (playerEffect == null)
            {
                playerEffect = CharacterManager.Instance.Player.GetComponent<PlayerEffect>();
            }
            return playerEffect;
        }
    }

    public void StartInit()
    {
        // Init runs first so flags and timers are reset before components are cached.
        Init();
        enemyAnimation = GetComponent<EnemyAnimation>();
        enemyHealth = GetComponent<EnemyHealth>();
        enemySkill = GetComponent<EnemySkill>();
        enemyEffect = GetComponent<EnemyEffect>();
        myTransform = transform;
        ai = GetComponent<AI>();

        if (CustomizeManager.FindChildWithName(transform, "p_ef_star", out skillIdleTF) == false)
        {
            Constants.LogError(name);               
        }

        switch (ai.mode)
        {
            case AI.AIMode.Melee:
            case AI.AIMode.Range:
                if (ai is NormalAI)
                {
                    MinAttackDistance = (ai as NormalAI).MinAttackDistance;
                    // A 0.1 margin is added to the maximum. Example: an AI maximum of 3 becomes
                    // 3.1, so AttackProcess accepts squared distances up to 9.61.
                    MaxAttackDistance = (ai as NormalAI).MaxAttackDistance+0.1f;
                }
                else
                {
                    Constants.LogError("NormalAI가 아닙니다: ", ai.GetType(), ", ", name);
                }

                break;

            case AI.AIMode.Boss:
                if (ai is BossAI)
                {
                    MinAttackDistance = (ai as BossAI).MinAttackDistance;
                    MaxAttackDistance = (ai as BossAI).MaxAttackDistance+0.1f;
                }
                else
                {
                    Constants.LogError("BossAI가 아닙니다: ", ai.GetType(), ", ", name);
                }

                break;
            default:
                break;
        }

        status = GetComponent<EnemyStatus>();
    }

    public void Init()
    {
        // Zero timers and cleared flags let the enemy attack on the first AttackStart call after
        // this.
        IsAttack = false;
        IsAttackAble = true;
        isSkillActive = false;
        attackCoroutineCheck = false;

        damageTimer = 0.0f;
        attackTimer = 0.0f;
    }

    void Update()
    {
        // Counts the post-hit lockout down by frame time and clamps it at zero, so AttackStart can
        // test it for exactly 0.
        if (damageTimer > 0.0f)
            damageTimer -= Time.deltaTime;

        if (damageTimer < 0.0f)
            damageTimer = 0.0f;
    }

    /// <summary>
    /// 공격이 나가면 1을 리턴합니다. AI에서는 공격에 사용할 수 있는 상태이면 공격하고 return을 합니다.
    /// 공격이 나가지 않으면 0을 리턴합니다.
    /// </summary>
    public int AttackStart(string AttackSkill = null, bool isSkill = false, bool direct = false)
    {
        // Besides the summarised 1 and 0, returns 2 when the enemy is not attackable; then
        // IsAttack clears and the cooldown refills. direct skips the running-coroutine,
        // attackable, cooldown and post-hit checks.
        if (!attackCoroutineCheck || direct)                //공격 코루틴이 실행중인지? (딜레이)
        {
            if (IsAttackAble || direct)                                  //공격가능한 상태인지?
            {
                // Decremented here by one frame, so the cooldown assumes one call per frame.
                // Example: a 3 second cooldown at 60 fps needs about 180 calls.
                if (attackTimer > 0.0f)             //공격 쿨타임이 남아 있는지?
                    attackTimer -= Time.deltaTime;

                if (attackTimer < 0.0f)             
                    attackTimer = 0.0f;

                if (attackTimer == 0.0f || direct)              //쿨타임이 0이면.. 공격할 수 있습니다.
                {
                    // Skill attacks ignore the post-hit lockout; normal attacks wait for it.
                    if (damageTimer == 0.0f || isSkill || direct)   //공격을 당하고나서 일정시간이 지나야 공격할 수 있습니다.
                    {
                        Attack(AttackSkill);

                        // Parks the cooldown high so no new attack starts while the coroutine
                        // runs. AttackDelay and SkillDelay set it back to AttackCoolDown when they
                        // complete, and a staggering hit also resets it. During a multi-dungeon
                        // game it is 6 seconds instead.
                        attackTimer = 9999.0f;
                        if (MultiDungeonManager.Instance.IsDungeonPlaying) attackTimer = 6.0f;

                        return 1;
                    }
                }
            }
            else
            {
                Constants.Log("공격불가");
                IsAttack = false;
                // Refilling the cooldown keeps the AI from retrying at once, so it picks another
                // action.
                attackTimer = AttackCoolDown;   //실패했으니 처리하지 않도록 돌려보낸다. AI가 다른 행동을 함
                return 2;
            }
        }
        return 0;
    }

    /// <summary>
    /// Looks the skill up by name. If the name is null or does not match any entry, a normal attack
    /// runs instead.
    /// </summary>
    private void Attack(string AttackSkill)
    {
        EnemySkillData skillData = null;

        if (AttackSkill != null)
        {
            skillData = enemySkill.SkillList.Find(delegate(EnemySkillData data)
            {
                if (data.SkillName == AttackSkill)
                {
                    return true;
                }
                return false;
            });
        }

        if (skillData != null)
        {
            // Started by name because StopEffect can only stop a coroutine by name if it was
            // started by name.
            StartCoroutine("SkillDelay", skillData);
        }
        else
        {
            StartCoroutine(AttackDelay(false, false));
        }
    }

    /// <summary>
    /// 공격에 피격 당했을 때 호출
    /// </summary>
    public void Damage(Transform attackerTF, int criticalDamageAdd, int criticalDamagePer, int criticalPer, int minATK, int maxATK, Vector3 dir, bool isDownAttack
        , E_ActiveOptionType activeOption, float stateRate
        , float plusSpeed = 0.0f, float power = 1.0f, bool aniPlay = true, int attackID = 0, int attackLevel = 0, bool isSkill = false)
    {
        // NetworkGame인 경우 Monster AI는 공격 대미지 처리를 한다.
        if (MultiDungeonManager.Instance.IsDungeonPlaying && MultiDungeonManager.Instance.playerTransfrom == attackerTF)
        {
            // In a multi-dungeon game, hits from the local player are not applied here. They are
            // sent to MultiDungeonManager with the attack id negated: ids below 1000 as skill
            // attacks, others as chain-combo attacks.
            Constants.Log("EnemyAttack.Damage(attackID, attackLevel):", attackID, ", ", attackLevel);
            if (attackID < 1000)
            {
                MultiDungeonManager.Instance.SendSkillAttack(-attackID, attackLevel, 0.0f, 0, myTransform);   // Skill 공격 처리
            }
            else
            {
                MultiDungeonManager.Instance.SendChainComboAttack(-attackID, 0.0f, 0, myTransform);   // Skill 공격 처리
            }

            return;
        }

        // Hits are ignored while dead, while stage time is paused, and while downed unless the
        // attack can hit downed targets.
        if (ai.IsDie == true)
            return;

        if (NonCreateSingleton<Script.GameSystem.Manager.StageManager>.Instance.TimePause == true)  //타임이 멈췄으면 무시
            return;

        if (ai.IsDown == true && isDownAttack == false)             //다운된 상데서 다운스킬 처리하지 않으면... 리턴
            return;

        // Recorded before the dodge roll, so AttackerTF also names the source of a miss.
        this.attackerTF = attackerTF;
        int Dmg = NGUITools.RandomRange(minATK, maxATK);
        // Burn hits skip dodge, defence and critical, so burn ticks use the raw roll.
        bool isPoint = activeOption == E_ActiveOptionType.Burn;
        CharacterStatus AttackerStatus = attackerTF == null ? null : attackerTF.GetComponent<CharacterStatus>();
        if (isPoint == false)
        {
            // With no attacker status, accuracy defaults to 1000. The miss chance is 1000 minus
            // (accuracy minus dodge), checked per mille. Example: accuracy 950 and dodge 30 give a
            // dodgeRate of 80.
            int Accuracy = AttackerStatus == null ? 1000 : (int)AttackerStatus.FinalStatus.Accuracy;
            int dodgeRate = 1000 - (Accuracy - (int)status.Dodge);
            if (CustomUtils.IsPermilliRangeCheck(dodgeRate) == true)
            {
                EffectPoolManager.Instance.ShowEffect("State Font", myTransform, "Miss");
                return;
            }
        }

        // Power is clamped to 0..1 and 0 is treated as 1, so it can only scale defence down.
        // Example: power 0.5 turns defence 100 into 50.
        power = Mathf.Clamp01(power);
        if (power == 0) power = 1.0f;
        if (isPoint == false)
        {
            int Defence = status.Defence;
            Defence = CustomUtils.RoundToInt(Defence * power);

            int AttackerLevel = AttackerStatus == null ? 0 : AttackerStatus.FinalStatus.Level;   //공격자와 몬스터 레밸 격차
            // Reduction is defence / (defence + attacker level + 110 - enemy level). Example:
            // defence 100, attacker level 0, enemy level 10 gives 100/200 = 0.5, so a 300 roll
            // becomes 150.
            float reductionDmg = (float)Defence / (Defence + AttackerLevel + 110 - status.Level);
            Dmg = (int)(Dmg * (1.0f - reductionDmg));
        }

        // Bosses, and 30% of hits on others, take damage without stagger. plusSpeed is zeroed, the
        // cooldowns are untouched and no status effect is rolled.
        if (enemyHealth.IsBoss || CustomUtils.IsPercentRangeCheck(30) == true)
        {
            plusSpeed = 0;      //다음 타격을 지연
        }
        else
        {
            // A staggering hit restarts both the attack cooldown and the post-hit lockout,
            // overriding the parked value set by AttackStart.
            attackTimer = AttackCoolDown;
            damageTimer = DamageCoolDown;
            // One roll against stateRate taken as a percentage decides all status effects of this
            // hit. Example: stateRate 0.25 passes when the roll is at most 25.
            if (NGUITools.RandomRange(1, 100) <= (int)(stateRate * 100f))
            {
                if (ActionOptionTypeUtil.IsBlow(activeOption) == true)
                {
                    ai.IsBlow = true;
                }
                if (ActionOptionTypeUtil.isStun(activeOption) == true)
                {
                    ai.IsStun = true;
                }
                if (ActionOptionTypeUtil.isSlow(activeOption) == true)
                {
                    ai.IsSlow = true;
                }
                if (ActionOptionTypeUtil.isFrozen(activeOption) == true)
                {
                    ai.IsFrozen = true;
                }
                if (ActionOptionTypeUtil.isBurn(activeOption) == true)
                {
                    // Burn stores this hit's damage as the burn amount. Burn hits skip the defence
                    // step, so that is the raw roll.
                    ai.BurnDamage = Dmg;
                    ai.IsBurn = true;
                }
            }
        }

        bool isCritical = false;
        if (isPoint == false)
        {
            // Critical chance is criticalPer minus the enemy's critical avoid, checked per mille.
            // A critical becomes add + damage × per/1000. Example: 150 damage, per 1500, add 10
            // gives 235.
            int diff = criticalPer - (int)status.CriticalAvoid;
            isCritical = CustomUtils.IsPermilliRangeCheck(diff);
            if (isCritical == true)
            {
                Dmg = criticalDamageAdd + CustomUtils.RoundToInt((Dmg * criticalDamagePer) * 0.001f);
            }
        }
        // Every hit that reaches here deals at least 1, so the later Dmg > 0 checks always pass.
        if (Dmg <= 0)
            Dmg = 1;


        // Non-skill hits show their number with an "a:" prefix on the damage font.
        EffectPoolManager.Instance.ShowEffect((isCritical == false) ? "Damage Font" : "Critical Font", myTransform, (isSkill == true) ? Dmg+"" : "a:"+Dmg);

        // dir is used as a point: the direction runs from it to the enemy. It snaps to unit left
        // or right when the swipe test says so; otherwise only its x part is kept, without
        // renormalising.
        Vector3 tmpDir = myTransform.position - dir;
        tmpDir.Normalize();
        var tmp = FingerGestures.GetSwipeDirection(tmpDir);
        switch (tmp)
        {
            case FingerGestures.SwipeDirection.Left:
                dir = Vector3.left;
                break;
            case FingerGestures.SwipeDirection.Right:
                dir = Vector3.right;
                break;
            default:
                dir = new Vector3(tmpDir.x, 0, 0);
                break;
        }

        // Only when aniPlay is set: downed enemies play the down-hit animation and others the
        // knockback. The knockback is told whether a skill is active.
        if (aniPlay == true)
            if (ai.IsDown == true)
                enemyAnimation.DownDmg(attackerTF == null ? null : attackerTF.GetComponent<FriendData>());
            else
                enemyAnimation.Dmg(dir, plusSpeed, attackerTF == null ? null : attackerTF.GetComponent<FriendData>(), !IsSkillActive);

        // The attacking player is notified before health is reduced.
        PlayerAttack playerAttack = attackerTF == null ? null : attackerTF.GetComponent<PlayerAttack>();
        if (playerAttack != null)
        {
            playerAttack.OnAttack.Execute(myTransform, Dmg, isSkill);
        }

        enemyHealth.AdjustCurrentHealth(-Dmg, true);

        // Only hits from an object tagged Player shake the camera and count as player hits for
        // OnDie.
        bool isPlayer = (attackerTF != null && attackerTF.tag == "Player");
        if (isPlayer == true && Dmg > 0)        //피격 쉐이크는 플레이어가 때렸을 경우만
        {
            CameraEffect.ShakeCamera(0.1f, 0.05f);
        }

        if (OnDie != null && Dmg > 0)
        {
            OnDie(isPlayer, isSkill, ai.IsDown, Dmg);
        }
    }

    public void MultiDamage(Transform attackerTF, int actCID, List<int> damageList, float damageDelay, bool isCritical, Vector3 dir
        , bool isBlow, bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDead, bool isDeaded
        , float plusSpeed = 0.0f, float power = 1.0f, bool aniPlay = true
        , int burnDamage = 0, float totalTime = 0.0f)
    {
        // Null or empty lists are ignored. The list is copied to an array, so later changes to the
        // caller's list do not affect the running sequence.
        if(damageList == null || damageList.Count == 0)
            return;

        StartCoroutine(
            damageConsecutively(attackerTF, actCID, damageList.ToArray(), damageDelay, isCritical, dir
                , isBlow, isDownAttack, isStun, isFrozen, isBurn, isSlow, isDead, isDeaded
                , plusSpeed, power, aniPlay, burnDamage, totalTime));
    }

    IEnumerator damageConsecutively(Transform attackerTF, int atkCID, int[] damageList
        , float damageDelay, bool isCritical, Vector3 dir
        , bool isBlow, bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDead, bool isDeaded
        , float plusSpeed = 0.0f, float power = 1.0f, bool aniPlay = true
        , int burnDamage = 0, float totalTime = 0.0f)
    {
        // With totalTime set, hits are spaced (totalTime - damageDelay) / count apart, otherwise
        // 0.3 s. Example: totalTime 2, delay 0.5 and 3 hits give 0.5 s. The first hit waits
        // damageDelay.
        int count = 0;
        int maxCount = 0;

        if(damageList != null)
            maxCount = damageList.Length;

        int damage = 0;
        float waitTime = (totalTime != 0.0f && maxCount != 0) ? (totalTime - damageDelay)/ maxCount : 0.3f;
        while (count != maxCount)
        {
            if (count == 0 && damageDelay != 0.0f)
            {
                yield return new WaitForSeconds(damageDelay);
            }

            damage = damageList[count++];
            // Only the last hit carries the critical flag, status effects and death flags; earlier
            // ones apply as plain damage. The loop breaks there, so no wait follows it.
            if (count == maxCount)
            {
                ProcessMultiDamage(attackerTF, atkCID, damage, isCritical, dir
                , isBlow, isDownAttack, isStun, isFrozen, isBurn, isSlow, isDead, isDeaded
                , plusSpeed, power, aniPlay, burnDamage);
                break;
            }
            else
            {
                ProcessMultiDamage(attackerTF, atkCID, damage, false, dir
                , false, false, false, false, false, false, false, false
                , plusSpeed, power, aniPlay, burnDamage);
            }

            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// Applies an already computed damage value with no dodge, defence or critical roll. isDeaded
    /// marks the enemy dead and applies nothing; isDead applies the hit and then marks it dead.
    /// </summary>
    public bool ProcessMultiDamage(Transform attackerTF, int atkCID, int damage, bool isCritical, Vector3 dir
        , bool isBlow, bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isDead, bool isDeaded
        , float plusSpeed = 0.0f, float power = 1.0f, bool aniPlay = true
        , int burnDamage = 0)
    {
        int Dmg = damage;

        if (isDeaded == true)
            ai.IsDie = true;

        if (ai.IsDie == true)
            return false;

        // Shakes the camera for player hits before any other processing, unlike Damage, which
        // shakes after applying health.
        if (attackerTF != null && attackerTF.tag == "Player")        //피격 쉐이크는 플레이어가 때렸을 경우만
        {
            CameraEffect.ShakeCamera(0.1f, 0.05f);
        }

        power = Mathf.Clamp01(power);
        if (power == 0) power = 1.0f;

        FriendData attackerData = null;

        if (attackerTF != null)
        {
            this.attackerTF = attackerTF;
            attackerData = attackerTF.GetComponent<FriendData>();
        }

        // Every applied hit staggers, with no boss or 30% exemption as in Damage.
        attackTimer = AttackCoolDown;
        damageTimer = DamageCoolDown;

        // Status effects are skipped on the killing hit. Burn uses burnDamage when it is non-zero,
        // else this hit's damage.
        if (isDead == false)
        {
            if (isBlow == true)
            {
                ai.IsBlow = true;
            }
            if (isStun == true)
            {
                ai.IsStun = true;
            }
            if (isSlow == true)
            {
                ai.IsSlow = true;
            }
            if (isBurn == true)
            {
                ai.BurnDamage = (burnDamage != 0) ? burnDamage : Dmg;
                ai.IsBurn = true;
            }
            if (isFrozen == true)
            {
                ai.IsFrozen = true;
            }
        }

        // Unlike Damage, no "a:" prefix is added to the number.
        if (isCritical == false)
        {
            EffectPoolManager.Instance.ShowEffect("Damage Font", myTransform, Dmg + "");
        }
        else
        {
            EffectPoolManager.Instance.ShowEffect("Critical Font", myTransform, Dmg + "");
        }

        Vector3 tmpDir = myTransform.position - dir;
        tmpDir.Normalize();
        var tmp = FingerGestures.GetSwipeDirection(tmpDir);
        switch (tmp)
        {
            case FingerGestures.SwipeDirection.Left:
                dir = Vector3.left;
                break;
            case FingerGestures.SwipeDirection.Right:
                dir = Vector3.right;
                break;
            default:
                dir = new Vector3(tmpDir.x, 0, 0);
                break;
        }

        if (aniPlay == true)
            if (ai.IsDown == true)
                enemyAnimation.DownDmg(attackerData);
            else
                enemyAnimation.Dmg(dir, plusSpeed, attackerData, !IsSkillActive);

        enemyHealth.AdjustCurrentHealth(-Dmg, true);

        // Set after the health change so the killing hit's animation and number still play.
        if (isDead == true)
            ai.IsDie = true;

        return true;
    }

    IEnumerator AttackDelay(bool blow, bool downAttack)
    {
        // Set first so AttackStart cannot launch a second attack during the waits.
        attackCoroutineCheck = true;
        
        // Melee and Boss play the swing; every other mode plays the throw animation.
        if (ai.mode == AI.AIMode.Melee || ai.mode == AI.AIMode.Boss)
        {
            enemyAnimation.Atk();
        }
        else
        {
            enemyAnimation.AtkThrown();
        }
        
        yield return new WaitForSeconds(AttackBeforeDelayTime);

        // A blow, death, down or stun during the wind-up cancels the attack and restarts the
        // cooldown.
        if (ai.IsBlow == true || ai.IsDie == true || ai.IsDown == true || ai.IsStun == true)
        {
            IsAttack = false;
            attackTimer = AttackCoolDown;
            attackCoroutineCheck = false;
            yield break;
        }

        // Rechecked after the wait because the target may be gone or a skill may have started.
        // When this fails, the cooldown is not reassigned here.
        if (IsAttackAble == true)
        {
            bool isMultipleAttack = false;
            if (isMultipleAttack == true)
            {
                List<GameObject> players = new List<GameObject>();      
                players.AddRange(GameObject.FindGameObjectsWithTag("Player"));
                players.AddRange(GameObject.FindGameObjectsWithTag("AIPlayer"));
                players.AddRange(GameObject.FindGameObjectsWithTag("InfinityObject"));

                int attackCount = 0;
                foreach (GameObject go in players)
                {
                    if (AttackProcess(go.transform))
                    {
                        attackCount++;
                    }
                }
            }
            else
            {
                AttackProcess(target);
            }

            // Range enemies spawn their projectile whatever AttackProcess returned; the
            // projectile's own collider deals their damage.
            if (ai.mode == AI.AIMode.Range)
            {
                GameObject tmp = CharacterManager.Instance.GetEffects(throwObject);
                if (tmp != null)
                    StartCoroutine(DelayCreateGameobject(0.0f, tmp));
            }

            yield return new WaitForSeconds(AttackAfterDelayTime);

            IsAttack = false;
            attackTimer = AttackCoolDown;
        }

        attackCoroutineCheck = false;
    }

    private bool AttackProcess(Transform target)
    {
        bool isAttackSuccess = false;
        // The squared distance avoids a square root. Example: Min 2 and Max 3.1 accept squared
        // values 4 to 9.61.
        sqrDistance = (target.position - myTransform.position).sqrMagnitude;

        // A boss within 0.3 units hits regardless of facing or minimum range.
        if (sqrDistance <= 0.09f && ai.IsBoss)
        {
            isAttackSuccess = true;    //거리가오 보스일때는 공격 성공
        }
        else
        {
            if (sqrDistance <= MaxAttackDistance * MaxAttackDistance && //가장 멀리서 할 수 있는 공격거리보다 가깝고
                sqrDistance >= MinAttackDistance * MinAttackDistance)   //가장 가까이에서 할 수 있는 거리 보다 멀때
            {
                //내가 바라보는 방향이랑 타겟이 있는 방향이 맞음가.
                Vector3 toTarget = (target.position - myTransform.position).normalized;
                float dot = Vector3.Dot(toTarget, myTransform.forward); // 시선각
                // A dot product above 0.5 means the target lies within 60 degrees of forward.
                if (dot > 0.5f)
                {
                    isAttackSuccess = true;
                }
            }
        }

        if (isAttackSuccess)
        {
            // Only Melee and Boss deal damage here, so Range enemies return false after a
            // successful range check.
            if (ai.mode == AI.AIMode.Melee || ai.mode == AI.AIMode.Boss)
            {
                if ((target.tag == "Player" ||
                    target.tag == "AIPlayer" ||
                    target.tag == "MultiPlayer"))
                {
                    #region 원거리/근접 공격
                    // In a multi-dungeon game, damage is only reported over the network, and only
                    // by the client that runs this monster's AI and only while its local player is
                    // not invincible. No local damage is applied and false is returned.
                    if (MultiDungeonManager.Instance.IsDungeonPlaying)
                    {
                        if (MultiDungeonManager.Instance.IsMyMonsterAIList(myTransform))
                        {
                            if (MultiDungeonManager.Instance.playerTransfrom.GetComponent<PlayerAnimation>().IsInvincible == false)
                            {
                                short index = 0; // normalAttack

                                MultiDungeonManager.Instance.AddPlayerNormalDamage(myTransform, target, index);
                            }
                        }

                        return false;
                    }
                    // Uses this enemy's status for damage and critical chance, with a critical add
                    // of 0 and no active option.
                    target.GetComponent<PlayerAttack>().Damage(myTransform
                        , 0
                        , (int)status.CriticalDamagePer
                        , (int)status.Critical
                        , status.MinAttackDamage
                        , status.MaxAttackDamage
                        , false
                        , Script.Data.Enum.E_ActiveOptionType.None
                        , 0.0f
                        , 1.0f
                        , true
                        , false       //isDown
                        , false       //isBlow
                        , false       //isWeak
                        , 0
                        , 0);
                    return true;
                    #endregion
                }
                else if (target.tag == "InfinityObject" || 
                    target.tag == "PlayerLifeObject")
                {
                    //NPC, 몬스터, Object(NPC 빌딩, 기타)
                    DamageAbleObjectBase dao = target.GetComponent<DamageAbleObjectBase>();
                    if (dao != null)
                    {
                        // The enemy's own tag decides whether the object accepts damage; true is
                        // returned even when the object has no DamageAbleObjectBase.
                        if (dao.IsDamageAble(tag))
                        {
                            dao.Damage(this);
                        }
                    }
                    return true;
                }
            }
        }

        return false;
    }

    IEnumerator SkillDelay(EnemySkillData data)
    {
        attackCoroutineCheck = true;
        isSkillActive = true;

        GameObject idleEffect = null;

        // Both clips must exist on the legacy Animation component; otherwise both flags are
        // cleared and the skill is abandoned.
        if (animation[data.SkillName] == null || animation[data.SkillIdleName] == null)
        {
            Constants.LogError("스킬 이름 혹은 스킬 아이들 이름의 애니메이션이 존재하는지 확인하세요.\n",
                data.SkillName, "\n", animation[data.SkillIdleName]);
            attackCoroutineCheck = false;
            isSkillActive = false;
            yield break;
        }


        // Both clips loop; the idle clip plays through the wind-up and the skill clip for
        // SkillDuration.
        animation[data.SkillName].layer = -1;
        animation[data.SkillIdleName].layer = -1;
        animation[data.SkillName].wrapMode = WrapMode.Loop;
        animation[data.SkillIdleName].wrapMode = WrapMode.Loop;
        animation.Play(data.SkillIdleName);

        #region Skill Idle Effect

        GameObject idleEfPrefab = CharacterManager.Instance.GetEffects("EF_B_Skill_Idle");

        if (idleEfPrefab != null)
        {
            idleEffect = Instantiate(idleEfPrefab) as GameObject;
            Transform effectTF = idleEffect.transform;
            effectTF.parent = skillIdleTF;
            effectTF.localPosition = Vector3.zero;
            effectTF.localScale = Vector3.one;
            effectTF.localRotation = Quaternion.identity;
        }

        #endregion

        // Tells the other dungeon clients which skill is being cast, then shows the player's
        // boss-skill alert.
        if (MultiDungeonManager.Instance.IsDungeonPlaying)
        {
            MultiDungeonManager.Instance.SendDungeonRoomCastMonsterSkill(data.SkillId); 
        }

        m_playerEffect.BossSkillAlertEffect();

        #region SkillIdleEffect

        GameObject prefab = CharacterManager.Instance.GetEffects(data.SkillIdleEffectName);
        if (prefab != null)
        {
            effect = Instantiate(prefab) as GameObject;
            Transform effectTF = effect.transform;
            effectTF.parent = myTransform;
            effectTF.localPosition = Vector3.zero;
            effectTF.localRotation = Quaternion.identity;
        }

        #endregion

        float eTime = 0;
        // Wind-up lasts IdleDuration. Death during it destroys both effects and ends the
        // coroutine.
        while (eTime < data.IdleDuration)
        {
            eTime += Time.deltaTime;
            if (ai.IsDie == true)
            {
                if (effect) Destroy(effect);
                if (idleEffect) Destroy(idleEffect);
                yield break;
            }

            yield return null;
        }

        if (effect) Destroy(effect);

        if(idleEffect) Destroy(idleEffect);

        // Replaces effect with the skill's main effect through the out parameter, so StopEffect
        // destroys this one from here on.
        enemyEffect.SKillEffect(data.SkillEffectName, out effect, data);

        // Movement runs on the EnemyAnimation component's own coroutine, so it continues even if
        // this coroutine is stopped.
        enemyAnimation.StartCoroutine(enemyAnimation.MoveDirection(data.MoveDuration, myTransform.forward, data.MoveSpeed, data.MoveDelay));

        float timer = 0;
        animation.Play(data.SkillName);
        // Plays the skill for SkillDuration, then restarts the normal cooldown and clears
        // IsAttack.
        while (true)
        {
            if (timer >= data.SkillDuration)
            {
                attackTimer = AttackCoolDown;
                isAttack = false;
                break;
            }

            timer += Time.deltaTime;
            attackTimer -= Time.deltaTime;

            if (attackTimer < 0)
                attackTimer = 0;

            yield return null;
        }

        isSkillActive = false;
        animation.Stop(data.SkillName);

        if (effect)
        {
            Destroy(effect);
            effect = null;
        }

        // Cleared last so AttackStart can launch the next attack only after cleanup.
        attackCoroutineCheck = false;
    }

    /// <summary>
    /// Stops only a SkillDelay started by name and destroys the current effect. isSkillActive and
    /// attackCoroutineCheck keep their values, so Init is needed before attacking again.
    /// </summary>
    public void StopEffect()
    {
        StopCoroutine("SkillDelay");

        if (effect)
        {
            Destroy(effect);
            effect = null;
        }
    }

    IEnumerator DelayCreateGameobject(float time, GameObject gameObject)
    {
        yield return new WaitForSeconds(time);
        GameObject tmp = Instantiate(gameObject) as GameObject;
        // Parenting to the enemy copies its position and rotation; unparenting then lets the
        // projectile move on its own.
        tmp.transform.parent = transform.transform;
        tmp.transform.localPosition = Vector3.zero;
        tmp.transform.localRotation = Quaternion.identity;
        tmp.transform.parent = null;
        tmp.SetActive(true);

        // The projectile's first child must carry a ColliderAttack. It is wired to this enemy and
        // aimed at the player.
        ColliderAttack collet = tmp.transform.GetChild(0).GetComponent<ColliderAttack>();
        collet.m_EnemyAttack = this;
        collet.attackTarget = ColliderAttack.AttackTarget.Player;
        collet.AttackerTF = transform;
    }

    /// <summary>
    /// Hands this enemy's critical and attack stats to the caller, with the critical values cast to
    /// int.
    /// </summary>
    public void AttackDamageCalc(out int criticalDamageAdd, out int criticalDamagePer, out int criticalPer, out int minATK, out int maxATK)
    {
        criticalDamageAdd = (int)status.CriticalDamageAdd;
        criticalDamagePer = (int)status.CriticalDamagePer;
        criticalPer = (int)status.Critical;
        minATK = status.MinAttackDamage;
        maxATK = status.MaxAttackDamage;
    }

    public bool IsAttackable()
    {
        // Predicts whether the cooldown reaches zero after this frame's decrement, without
        // changing it. Example: attackTimer 0.01 with deltaTime 0.016 returns true.
        if((attackTimer - Time.deltaTime) > 0.0f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The last non-null attacker recorded by Damage or ProcessMultiDamage.
    /// </summary>
    public Transform AttackerTF
    {
        get { return attackerTF; }
    }
}
