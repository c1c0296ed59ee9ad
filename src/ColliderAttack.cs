/*
 * Deals damage when this object's trigger collider touches enemies, players, objects that take
 * damage, or (for traps) player characters, with the AttackTarget flags choosing which branches
 * run. Start caches the child collider, and FixedUpdate counts each time that collider switches
 * back on. That count, poundCnt, marks which strike of a multi-hit attack is active.
 * OnTriggerEnter uses it to pick a damage weight from power and to hold status effects until the
 * last weighted strike. It builds min and max damage from the attacker's PlayerAttack or
 * EnemyAttack, any active or enemy skill, and the option fields. During multi-dungeon play, damage
 * is capped by damageCount, and enemy skill hits and trap hits on local players go to
 * MultiDungeonManager instead of being applied here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Enum;

/// <summary>
/// Unity only raises trigger callbacks when a Rigidbody is involved, so one is attached to every
/// object carrying this script.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class ColliderAttack : MonoBehaviour
{
    /// <summary>
    /// The values are bit flags and each target branch tests with a bitwise AND, so one attack can
    /// run several branches. ALL sets every bit through int.MaxValue, and NONE matches no branch.
    /// </summary>
    [Flags]
    public enum AttackTarget
    {
        NONE = 0,
        Enemy = 1,
        Player = 2,
        ByTrap = 4,
        ALL = int.MaxValue
    }

    /// <summary>
    /// Set from outside. When it is non-null and the attacker is not tagged as a player, hits on
    /// players take their damage from this component.
    /// </summary>
    private EnemyAttack m_enemyAttack;
    public EnemyAttack m_EnemyAttack { get { return m_enemyAttack; } set { m_enemyAttack = value; } }

    /// <summary>
    /// Source of damage for player-side attacks: it is passed to damageable objects, and its
    /// position is the hit origin for enemies. The enemy and player-versus-player branches
    /// dereference it without a null check, so it must be set before those hits.
    /// </summary>
    private PlayerAttack m_playerAttack;
    public PlayerAttack m_PlayerAttack { get { return m_playerAttack; } set { m_playerAttack = value; } }

    /// <summary>
    /// Null whenever no active skill info is assigned. Null sends hits down the branch that uses
    /// IncAtkPer and the Is* flags instead of the skill's own data.
    /// </summary>
    private Script.Data.Skill.Active m_Active { get { return m_ActiveSkill != null ? m_ActiveSkill.Skill : null; } }
    public Script.Data.Skill.ActiveSkillInfoData m_ActiveSkill { get; set; }
    /// <summary>
    /// Null means a plain enemy attack using the Is* flags and any special attack. Non-null
    /// switches to the skill's flags, down rule and flat SkillDamage bonus.
    /// </summary>
    public EnemySkillData m_EnemySkill { get; set; }

    public AttackTarget attackTarget = AttackTarget.Enemy;
    /// <summary>
    /// Only checked during multi-dungeon play, where it caps how many hits actually call Damage.
    /// </summary>
    public int damageMaxCount = 3;

    public bool IsBlow;								// 타격 효과를 발생시킬지에 대한 옵션
    public bool IsDownAttack;						// 다운 유무에 대한 옵션
    public bool IsStun;								// 스턴 유무
    public bool IsFrozen;                           // 빙결 유무
    public bool IsBurn;                             // 화상 유무
    public bool IsSlow;                             // 둔화 유무
    public float PlusSpeed;							// Player나 Player를 기준으로 앞으로 이동할 속도
    /// <summary>
    /// Indexed by poundCnt. For example, with {0.5, 0.5, 1.5}, strikes 0 and 1 deal half damage
    /// with no status effects, and strike 2, the last entry, deals 1.5x and carries them. An empty
    /// list leaves damage unweighted with effects on every strike.
    /// </summary>
    public List<float> power;	                    // 다타격시 데미지 가중치 List
    public float FinalPlusSpeed;                    // 특정 콜라이더 도달시 속도 변경 할때 쓰임
    public float IncAtkPer;                         // 공격력 증가 퍼센트
    /// <summary>
    /// Passed as the status-effect rate. A boss special attack overwrites it on the first hit, and
    /// the new value stays for later hits.
    /// </summary>
    public float StateRate;                         // 스탯 계산용 수치
    public float PVPATK;                            // 데미지 증감 수치
    public Transform AttackerTF;
    public E_ActiveOptionType e_State;                // 보스전 독구름 돌진기 상태효과 표시를 위한 변수
    public int attackID;
    public byte attackLevel;
    /// <summary>
    /// Incremented for each qualifying hit during multi-dungeon play, even once the cap is passed.
    /// Nothing in this class resets it.
    /// </summary>
    public int damageCount;

    private int attackCount;
    /// <summary>
    /// Distinct enemies already hit by the current active skill, used against MonsterLimit. The
    /// list is never cleared here, so it grows for the life of this component.
    /// </summary>
    private List<EnemyObjectData> attackEnemyList = new List<EnemyObjectData>();
    private bool isNotUseCollider;
    /// <summary>
    /// Number of off-to-on switches of the collider seen since the last OnEnable. It selects the
    /// current strike in power.
    /// </summary>
    private int poundCnt;
    /// <summary>
    /// Collider state from the previous physics step, used to detect the moment it turns on.
    /// </summary>
    private bool prevColState;

    /// <summary>
    /// When true, OnTriggerEnter ignores every contact.
    /// </summary>
    public bool IsNotUseCollider
    {
        get { return isNotUseCollider; }
        set { isNotUseCollider = value; }
    }

    /// <summary>
    /// Caches the first collider on this object or its children. Without one, the component
    /// disables itself, which also stops FixedUpdate from counting strikes.
    /// </summary>
    void Start()
    {
        m_collider = GetComponentInChildren<Collider>();
        if (m_collider != null)
        {
            prevColState = m_collider.enabled;
        }
        else
        {
            // The missing-collider error is skipped during multi-dungeon play and for objects
            // whose name contains the given text.
            if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && !this.name.Contains("Mag_Acv_01"))
            {
                Constants.LogError(this.name, ": Collider가 존재하지 않습니다");
            }
            this.enabled = false;
        }
    }


    void OnEnable()
    {
        // Each activation starts again from strike 0. If the collider is already enabled in Start,
        // the first contact uses power[0].
        poundCnt = 0;
    }

    void FixedUpdate()
    {
        // Only a change counts, and only a switch to enabled adds a strike. For example, enabled,
        // disabled, enabled moves poundCnt from 0 to 1.
        if (m_collider != null && m_collider.enabled != prevColState)
        {
            prevColState = m_collider.enabled;
            if (m_collider.enabled)
            {
                poundCnt++;
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Checked before any target branch, so it mutes enemy, player and trap damage alike.
        if (isNotUseCollider)
        {
            return;
        }

        var collisionHitObject = col.gameObject;
        var collisionHitObjectTransform = col.transform;

        // Enemy branch. A damageable object takes priority over the Enemy tag check.
        if ((attackTarget & AttackTarget.Enemy) != 0)
        {
            var damageable = col.GetComponent<DamageAbleObjectBase>();
            if (damageable != null)
            {
                // 몬스터들이 숲이나 비밀 조직 내부에 들어가서 있을 시 처리 
                if (AttackerTF && damageable.IsDamageAble(AttackerTF.tag))
                {
                    // The attacker's FriendData is looked up on AttackerTF and passed along with
                    // the player attack and the attack id and level.
                    damageable.Damage(m_playerAttack, AttackerTF.GetComponent<FriendData>(), attackID, attackLevel);
                }
            }
            else if (col.tag == "Enemy" && AttackerTF != collisionHitObjectTransform && EnemyManager.Instance != null)
            {
                // 몬스터만 충돌 중
                EnemyObjectData enemyData = EnemyManager.Instance.GetEnemy(collisionHitObject);
                // Contacts that EnemyManager does not track, or that have no AI, are ignored.
                if (enemyData == null || enemyData.m_AI == null)
                {
                    return;
                }

                // Dead enemies take no further hits.
                if (!enemyData.m_AI.IsDie)
                {
                    int Damage_Random;
                    int SkillDamage_Random;
                    int AttackNum_Random;
                    int SkillMinDamage;
                    int SkillMaxDamage;
                    // Fills the random damage roll, skill roll, hit count, and the base min and
                    // max that the steps below adjust.
                    m_PlayerAttack.AttackDamageCalc(out Damage_Random, out SkillDamage_Random, out AttackNum_Random, out SkillMinDamage, out SkillMaxDamage);

                    int playerSkillDamage;
                    m_PlayerAttack.AttckSkillDamageCalc(out playerSkillDamage);

                    // Without an active skill, damage is raised by IncAtkPer and status effects
                    // come from this component's Is* flags.
                    if (m_Active == null)
                    {
                        // The bonus is based on the midpoint and added to both ends. For example,
                        // min 100, max 140 and IncAtkPer 0.1 give a midpoint of 120, an add of 12,
                        // and a range of 112 to 152.
                        float decAtk = (SkillMaxDamage + SkillMinDamage) * 0.5f;
                        int add = Mathf.RoundToInt(decAtk * IncAtkPer);
                        SkillMinDamage += add;
                        SkillMaxDamage += add;

                        E_ActiveOptionType optionType = E_ActiveOptionType.None;

                        // Weighting applies only while poundCnt is inside power. Each end is
                        // rounded separately after multiplying.
                        if (poundCnt < power.Count)
                        {
                            SkillMinDamage = Mathf.RoundToInt(SkillMinDamage * power[poundCnt]);
                            SkillMaxDamage = Mathf.RoundToInt(SkillMaxDamage * power[poundCnt]);

                            // Status effects attach only on the last listed strike, so earlier
                            // strikes of a combo deal damage alone.
                            if (poundCnt == power.Count - 1)
                            {
                                if (IsBlow)
                                {
                                    optionType |= E_ActiveOptionType.Blow;
                                }
                                if (IsStun)
                                {
                                    optionType |= E_ActiveOptionType.Stun;
                                }
                                if (IsFrozen)
                                {
                                    optionType |= E_ActiveOptionType.Frozen;
                                }
                                if (IsBurn)
                                {
                                    optionType |= E_ActiveOptionType.Burn;
                                }
                                if (IsSlow)
                                {
                                    optionType |= E_ActiveOptionType.Slow;
                                }
                            }
                        }
                        else
                        {
                            // Past the end of power, or with an empty list, every strike carries
                            // every enabled effect.
                            if (IsBlow)
                            {
                                optionType |= E_ActiveOptionType.Blow;
                            }
                            if (IsStun)
                            {
                                optionType |= E_ActiveOptionType.Stun;
                            }
                            if (IsFrozen)
                            {
                                optionType |= E_ActiveOptionType.Frozen;
                            }
                            if (IsBurn)
                            {
                                optionType |= E_ActiveOptionType.Burn;
                            }
                            if (IsSlow)
                            {
                                optionType |= E_ActiveOptionType.Slow;
                            }
                        }
                        
                        // In multi-dungeon play, only the first damageMaxCount hits call Damage,
                        // for example 3 with the default.
                        if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                        {
                            Constants.Log("OnTriggerEnter.damageCount:", damageCount);

                            if (damageCount < damageMaxCount)
                            {
                                // The weight argument falls back to 1 when poundCnt is outside
                                // power, matching the unscaled min and max in that case.
                                enemyData.m_EnemyAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, m_PlayerAttack.transform.position, IsDownAttack, optionType, StateRate, PlusSpeed, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, attackID, attackLevel);
                            }
                            // The counter advances even when the hit is dropped, so later hits
                            // stay capped.
                            damageCount++;
                        }
                        else
                        {
                            enemyData.m_EnemyAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, m_PlayerAttack.transform.position, IsDownAttack, optionType, StateRate, PlusSpeed, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, attackID, attackLevel);
                        }
                    }
                    else if (attackEnemyList.Contains(enemyData) || (m_Active.MonsterLimit == 0 || m_Active.MonsterLimit > attackEnemyList.Count))
                    {
                        // Reaching here means the enemy was already hit by this skill,
                        // MonsterLimit is 0 (no cap), or fewer than MonsterLimit enemies are
                        // listed. For example, with a limit of 2, enemies A and B are added, a new
                        // enemy C is skipped, and A can still be hit again.
                        if (!attackEnemyList.Contains(enemyData))
                        {
                            attackEnemyList.Add(enemyData);
                        }

                        // Knocked-down enemies are hit only when the skill allows down attacks.
                        // Standing enemies are always hit.
                        if ((enemyData.m_AI.IsDown && m_Active.DownAtk) || !enemyData.m_AI.IsDown)
                        {
                            // The skill recomputes min and max by reference from
                            // playerSkillDamage. The last argument is false here and true in the
                            // player-target branch.
                            m_ActiveSkill.GetRealDamage(ref SkillMinDamage, ref SkillMaxDamage, playerSkillDamage, false);

                            E_ActiveOptionType optionType = E_ActiveOptionType.None;

                            if (poundCnt < power.Count)
                            {
                                SkillMinDamage = Mathf.RoundToInt(SkillMinDamage * power[poundCnt]);
                                SkillMaxDamage = Mathf.RoundToInt(SkillMaxDamage * power[poundCnt]);

                                // Effects come from the skill's own option set rather than the Is*
                                // flags, again only on the last weighted strike.
                                if (poundCnt == power.Count - 1)
                                {
                                    optionType = m_Active.ActiveOptionType;
                                }
                            }
                            else
                            {
                                optionType = m_Active.ActiveOptionType;
                            }

                            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                            {
                                Constants.Log("OnTriggerEnter.damageCount:", damageCount);

                                if (damageCount < damageMaxCount)
                                {
                                    // Compared with the non-skill call, this one passes
                                    // m_Active.DownAtk as the down flag and one more trailing
                                    // true.
                                    enemyData.m_EnemyAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, m_PlayerAttack.transform.position, m_Active.DownAtk, optionType, StateRate, PlusSpeed, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, attackID, attackLevel, true);
                                }
                                damageCount++;
                            }
                            else
                            {
                                enemyData.m_EnemyAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, m_PlayerAttack.transform.position, m_Active.DownAtk, optionType, StateRate, PlusSpeed, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, attackID, attackLevel, true);
                            }
                        }
                    }
                }
            }
        }

        // Player branch, evaluated after the enemy branch, so an attack flagged for both can hit
        // twice through a damageable object.
        if ((attackTarget & AttackTarget.Player) != 0)
        {
            var damageable = col.GetComponent<DamageAbleObjectBase>();
            if (damageable != null)
            {
                // 몬스터들이 숲이나 비밀 조직 내부에 들어가서 있을 시 처리 
                if (AttackerTF && damageable.IsDamageAble(AttackerTF.tag))
                {
                    damageable.Damage(m_playerAttack, AttackerTF.GetComponent<FriendData>(), attackID, attackLevel);
                }
            }
            else if (col.tag == "Player" || col.tag == "AIPlayer" || col.tag == "MultiPlayer")
            {
                // Skips self-hits and dead targets. It assumes every object with these tags has a
                // PlayerHealth component.
                if (AttackerTF != collisionHitObjectTransform && !col.GetComponent<PlayerHealth>().IsDie)
                {
                    var playerAttack = col.GetComponent<PlayerAttack>();
                    var playerAnimation = col.GetComponent<PlayerAnimation>();

                    // An attacker tagged as a player makes this player-versus-player. Otherwise
                    // the hit is a monster attack, which needs m_EnemyAttack.
                    if (AttackerTF != null && (AttackerTF.tag == "Player" || AttackerTF.tag == "AIPlayer" || AttackerTF.tag == "MultiPlayer"))
                    {
                        int Damage_Random;
                        int SkillDamage_Random;
                        int AttackNum_Random;
                        int SkillMinDamage;
                        int SkillMaxDamage;
                        m_PlayerAttack.AttackDamageCalc(out Damage_Random, out SkillDamage_Random, out AttackNum_Random, out SkillMinDamage, out SkillMaxDamage);

                        int playerSkillDamage;
                        m_PlayerAttack.AttckSkillDamageCalc(out playerSkillDamage);

                        if (m_Active == null)
                        {
                            float decAtk = (SkillMaxDamage + SkillMinDamage) * 0.5f;
                            // Only logs the min-side value before and after the PVPATK scaling. It
                            // does not change the damage.
                            Constants.Log("기본 공격력: ", SkillMinDamage + decAtk * IncAtkPer, ", PVP 적용 공격력: ", SkillMinDamage + decAtk * IncAtkPer + (SkillMinDamage + decAtk * IncAtkPer) * PVPATK);

                            // PVPATK scales each end after the IncAtkPer bonus. For example, min
                            // 112 and PVPATK 0.2 add 22 (22.4 rounded) for 134, and max 152 adds
                            // 30 for 182.
                            int add = Mathf.RoundToInt(decAtk * IncAtkPer);
                            SkillMinDamage += add;
                            SkillMinDamage += Mathf.RoundToInt(SkillMinDamage * PVPATK);
                            SkillMaxDamage += add;
                            SkillMaxDamage += Mathf.RoundToInt(SkillMaxDamage * PVPATK);

                            E_ActiveOptionType optionType = E_ActiveOptionType.None;

                            if (poundCnt < power.Count)
                            {
                                SkillMinDamage = Mathf.RoundToInt(SkillMinDamage * power[poundCnt]);
                                SkillMaxDamage = Mathf.RoundToInt(SkillMaxDamage * power[poundCnt]);

                                if (poundCnt == power.Count - 1)
                                {
                                    if (IsBlow)
                                    {
                                        optionType |= E_ActiveOptionType.Blow;
                                    }
                                    if (IsStun)
                                    {
                                        optionType |= E_ActiveOptionType.Stun;
                                    }
                                    if (IsFrozen)
                                    {
                                        optionType |= E_ActiveOptionType.Frozen;
                                    }
                                    if (IsBurn)
                                    {
                                        optionType |= E_ActiveOptionType.Burn;
                                    }
                                    if (IsSlow)
                                    {
                                        optionType |= E_ActiveOptionType.Slow;
                                    }

                                    // FinalPlusSpeed replaces the PlusSpeed field itself, so the
                                    // new speed also holds for every later hit from this object.
                                    if (FinalPlusSpeed != 0)
                                    {
                                        PlusSpeed = FinalPlusSpeed;
                                    }
                                }
                            }
                            else
                            {
                                if (IsBlow)
                                {
                                    optionType |= E_ActiveOptionType.Blow;
                                }
                                if (IsStun)
                                {
                                    optionType |= E_ActiveOptionType.Stun;
                                }
                                if (IsFrozen)
                                {
                                    optionType |= E_ActiveOptionType.Frozen;
                                }
                                if (IsBurn)
                                {
                                    optionType |= E_ActiveOptionType.Burn;
                                }
                                if (IsSlow)
                                {
                                    optionType |= E_ActiveOptionType.Slow;
                                }

                                if (FinalPlusSpeed != 0)
                                {
                                    PlusSpeed = FinalPlusSpeed;
                                }
                            }

                            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                            {
                                Constants.Log("OnTriggerEnter.damageCount:", damageCount);

                                if (damageCount < damageMaxCount)
                                {
                                    playerAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, IsDownAttack, optionType, StateRate, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, false, false, false, attackID, attackLevel);
                                }
                                damageCount++;
                            }
                            else
                            {
                                // Outside multi-dungeon play, the attack id and level are sent as
                                // 0 instead of attackID and attackLevel.
                                playerAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, IsDownAttack, optionType, StateRate, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, false, false, false, 0, 0);
                            }
                        }
                        else if (!playerAnimation.IsKnockDown || playerAnimation.IsKnockDown && m_Active.DownAtk)
                        {
                            // Active skill against a player. Knocked-down targets were only let
                            // through when the skill has DownAtk.
                            m_ActiveSkill.GetRealDamage(ref SkillMinDamage, ref SkillMaxDamage, playerSkillDamage, true);

                            E_ActiveOptionType optionType = E_ActiveOptionType.None;

                            if (poundCnt < power.Count)
                            {
                                SkillMinDamage = Mathf.RoundToInt(SkillMinDamage * power[poundCnt]);
                                SkillMaxDamage = Mathf.RoundToInt(SkillMaxDamage * power[poundCnt]);

                                if (poundCnt == power.Count - 1)
                                {
                                    optionType = m_Active.ActiveOptionType;
                                }
                            }
                            else
                            {
                                optionType = m_Active.ActiveOptionType;
                            }

                            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                            {
                                Constants.Log("OnTriggerEnter.damageCount:", damageCount);

                                if (damageCount < damageMaxCount)
                                {
                                    playerAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, m_Active.DownAtk, optionType, StateRate, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, false, false, false, attackID, attackLevel);
                                }
                                damageCount++;
                            }
                            else
                            {
                                playerAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, m_Active.DownAtk, optionType, StateRate, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, false, false, false, 0, 0);                             
                            }
                        }
                    }
                    else if (m_EnemyAttack != null)
                    {
                        // Plain monster attack: the Is* flags and any boss special attack decide
                        // effects. There is no power weighting here.
                        if (m_EnemySkill == null)
                        {
                            int Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage;
                            m_EnemyAttack.AttackDamageCalc(
                                out Damage_Random,
                                out SkillDamage_Random,
                                out AttackNum_Random,
                                out SkillMinDamage,
                                out SkillMaxDamage);

                            E_ActiveOptionType optionType = E_ActiveOptionType.None;
                            if (IsBlow)
                            {
                                optionType |= E_ActiveOptionType.Blow;
                            }
                            if (IsStun)
                            {
                                optionType |= E_ActiveOptionType.Stun;
                            }
                            if (IsFrozen)
                            {
                                optionType |= E_ActiveOptionType.Frozen;
                            }
                            if (IsBurn)
                            {
                                optionType |= E_ActiveOptionType.Burn;
                            }
                            if (IsSlow)
                            {
                                optionType |= E_ActiveOptionType.Slow;
                            }

                            // For example, a ratio of 2 doubles both ends, say 50 to 80 becomes
                            // 100 to 160, and the boss option adds one more effect on top of the
                            // Is* flags.
                            if (isSpecialAttack)
                            {
                                SkillMinDamage *= specialAttackRatio;
                                SkillMaxDamage *= specialAttackRatio;

                                switch (specialAttackActiveOption)
                                {
                                    case BossAI.SpecialAttackActiveOption.IsBlow:
                                        optionType |= E_ActiveOptionType.Blow;
                                        break;
                                    case BossAI.SpecialAttackActiveOption.IsBurn:
                                        optionType |= E_ActiveOptionType.Burn;
                                        break;
                                    case BossAI.SpecialAttackActiveOption.IsFrozen:
                                        optionType |= E_ActiveOptionType.Frozen;
                                        break;
                                    case BossAI.SpecialAttackActiveOption.IsSlow:
                                        optionType |= E_ActiveOptionType.Slow;
                                        break;
                                    case BossAI.SpecialAttackActiveOption.IsStun:
                                        optionType |= E_ActiveOptionType.Stun;
                                        break;
                                }

                                // The special rate replaces StateRate permanently. isSpecialAttack
                                // is never cleared in this class, so every later hit is also
                                // special.
                                StateRate = specialAttackStateRate;
                            }

                            // The random damage and the weight are passed as 0 in this call,
                            // unlike the skill paths.
                            playerAttack.Damage(AttackerTF, 0, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, IsDownAttack, optionType, StateRate, 0, true, false, false, false, 0, 0);
                        }
                        else
                        {
                            int Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage;
                            m_EnemyAttack.AttackDamageCalc(
                                out Damage_Random,
                                out SkillDamage_Random,
                                out AttackNum_Random,
                                out SkillMinDamage,
                                out SkillMaxDamage);

                            // A knocked-down player is only hit when the enemy skill is flagged as
                            // a down attack.
                            if (!playerAnimation.IsKnockDown || playerAnimation.IsKnockDown && m_EnemySkill.IsDownAttack)
                            {
                                // The skill's flat bonus is added before weighting. For example,
                                // min 100 plus SkillDamage 50 gives 150, and a weight of 0.5 gives
                                // 75.
                                SkillMinDamage += m_EnemySkill.SkillDamage;
                                SkillMaxDamage += m_EnemySkill.SkillDamage;

                                E_ActiveOptionType optionType = E_ActiveOptionType.None;

                                if (poundCnt < power.Count)
                                {
                                    SkillMinDamage = Mathf.RoundToInt(SkillMinDamage * power[poundCnt]);
                                    SkillMaxDamage = Mathf.RoundToInt(SkillMaxDamage * power[poundCnt]);

                                    if (poundCnt == power.Count - 1)
                                    {
                                        // The skill's IsDown flag is mapped to the Blow effect.
                                        if (m_EnemySkill.IsDown)
                                        {
                                            optionType |= E_ActiveOptionType.Blow;
                                        }
                                        if (m_EnemySkill.IsStun)
                                        {
                                            optionType |= E_ActiveOptionType.Stun;
                                        }
                                        if (m_EnemySkill.IsFrozen)
                                        {
                                            optionType |= E_ActiveOptionType.Frozen;
                                        }
                                        if (m_EnemySkill.IsBurn)
                                        {
                                            optionType |= E_ActiveOptionType.Burn;
                                        }
                                        if (m_EnemySkill.IsSlow)
                                        {
                                            optionType |= E_ActiveOptionType.Slow;
                                        }

                                        if (FinalPlusSpeed != 0)
                                        {
                                            PlusSpeed = FinalPlusSpeed;
                                        }
                                    }
                                }
                                else
                                {
                                    if (m_EnemySkill.IsDown)
                                    {
                                        optionType |= E_ActiveOptionType.Blow;
                                    }
                                    if (m_EnemySkill.IsStun)
                                    {
                                        optionType |= E_ActiveOptionType.Stun;
                                    }
                                    if (m_EnemySkill.IsFrozen)
                                    {
                                        optionType |= E_ActiveOptionType.Frozen;
                                    }
                                    if (m_EnemySkill.IsBurn)
                                    {
                                        optionType |= E_ActiveOptionType.Burn;
                                    }
                                    if (m_EnemySkill.IsSlow)
                                    {
                                        optionType |= E_ActiveOptionType.Slow;
                                    }

                                    if (FinalPlusSpeed != 0)
                                    {
                                        PlusSpeed = FinalPlusSpeed;
                                    }
                                }

                                // 멀티던전 상에서 몬스터 스킬 데미지일 경우 보내준다.
                                if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && col.tag != "MultiPlayer")
                                {
                                    // In this case no damage is applied locally. Only the monster,
                                    // the target's transform and the skill id, cast to short, are
                                    // sent.
                                    NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonRoomMonsterSkill(m_EnemyAttack.transform, new List<Transform>() { playerAttack.transform }, (short)m_EnemySkill.SkillId);
                                }
                                else
                                {
                                    // Reached outside multi-dungeon play, or when the target is
                                    // tagged MultiPlayer during it.
                                    playerAttack.Damage(AttackerTF, Damage_Random, SkillDamage_Random, AttackNum_Random, SkillMinDamage, SkillMaxDamage, m_EnemySkill.IsDownAttack, optionType, StateRate, poundCnt < 0 || poundCnt >= power.Count ? 1 : power[poundCnt], true, false, false, false, 0, 0);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Trap branch: only Player and AIPlayer tags count here, not MultiPlayer. No self-hit or
        // damageable-object checks are made.
        if ((attackTarget & AttackTarget.ByTrap) != 0)
        {
            if (col.tag == "Player" || col.tag == "AIPlayer")
            {
                if (!col.GetComponent<PlayerHealth>().IsDie)
                {
                    var playerAttack = col.GetComponent<PlayerAttack>();

                    if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                    {
                        // During multi-dungeon play, the trap hit is reported with this trap's
                        // transform instead of damaging locally.
                        NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionNewtworkAttackTrap(transform);
                    }
                    else
                    {
                        // Locally, the trap applies its StateRate and the e_State effect.
                        playerAttack.TrapDamage(StateRate, e_State);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Arms the boss special attack used by later monster hits on players without an enemy skill.
    /// The ratio multiplies integer damage and the option adds one effect.
    /// </summary>
    public void SetSpecialAttack(int ratio, BossAI.SpecialAttackActiveOption activeOption, float stateRate)
    {
        isSpecialAttack = true;
        specialAttackRatio = ratio;
        specialAttackActiveOption = activeOption;
        specialAttackStateRate = stateRate;
    }

    /// <summary>
    /// Assigned in Start. It stays null when no collider is found, which turns off strike counting.
    /// </summary>
    private Collider m_collider;
    private bool isSpecialAttack;
    /// <summary>
    /// A default of 1 leaves damage unchanged until SetSpecialAttack sets a ratio.
    /// </summary>
    private int specialAttackRatio = 1;
    private float specialAttackStateRate;
    private BossAI.SpecialAttackActiveOption specialAttackActiveOption;
}
