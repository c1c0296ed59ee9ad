/*
 * Handles damage for a raid core, a summoned monster. Damage does not apply the local player's
 * hits here. It forwards them to MultiDungeonManager as a skill or chain-combo attack message.
 * Applied hits come in through MultiDamage, which replays a list of hit values over time through
 * damageConsecutively and ProcessMultiDamage. ProcessMultiDamage shows numbers and hit effects,
 * plays the hit animation, lowers EnemyHealth and can trigger DieProcess. isDie makes the death
 * run once and stops later hits from showing. Attacks by enemies are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 레이드 소환몬 Attack
public class RaidCoreAttack : DamageAbleObjectBase, IRaidMultiDamage
{
    /// <summary>
    /// Set only by DieProcess. Once true, the core cannot be targeted or attacked, and
    /// ProcessMultiDamage returns false without showing anything.
    /// </summary>
    protected bool isDie;

    private RaidCoreAnimation coreAni;
    private EnemyHealth enemyHealth;

    private void Awake()
    {
        coreAni = GetComponent<RaidCoreAnimation>();
        enemyHealth = GetComponent<EnemyHealth>();
    }

    /// <summary>
    /// 공격을 당한다 (FriendData: 공격자에 대한 정보)
    /// </summary>
    public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
    {
        if (MultiDungeonManager.Instance.IsDungeonPlaying)
        {
            // Only hits made by the local player's own transform are reported. Other attackers,
            // and any hit while no dungeon is playing, fall through and change nothing.
            if (MultiDungeonManager.Instance.playerTransfrom == fd.transform)
            {
                Constants.Log("EnemyAttack.Damage(attackID, attackLevel):", attackID, ", ", attackLevel);

                // Attack IDs below 1000 are sent negated as a skill attack with their level.
                // Larger IDs are sent negated as a chain-combo attack without a level.
                if (attackID < 1000) // 일반 몬스타
                {
                    MultiDungeonManager.Instance.SendSkillAttack(-attackID, attackLevel, 0f, 0, CachedTransform);
                }
                else // 보스
                {
                    MultiDungeonManager.Instance.SendChainComboAttack(-attackID, 0f, (byte)0, CachedTransform);
                }

                return;
            }
        }
    }

    public override void Damage(EnemyAttack enemyAttack)
    {
        // 소환몹은 Enemy의 공격을 당하지 않는다
    }

    public override bool IsDamageAble(string attackerTag)
    {
        // Requires one of the three player tags and a core that is still alive.
        return ( attackerTag == "Player" || attackerTag == "AIPlayer" || attackerTag == "MultiPlayer" ) 
            && IsAttackAble();
    }

    public override bool IsTargetAble()
    {
        return !isDie;
    }

    public override bool IsAttackAble()
    {
        return IsTargetAble();
    }

    protected override E_TargetType GetMyType()
    {
        return E_TargetType.Enemy;
    }

    /// <summary>
    /// 데미지 다단히트를 처리해주는 함수
    /// </summary>
    public void MultiDamage(Transform attackerTF, int actCID, List<int> damageList, 
        float damageDelay, bool isCritical, bool isDead, bool isDeaded, 
        float power = 1.0f, int burnDamage = 0, float totalTime = 0)
    {
        // A null or empty list starts no coroutine.
        if (damageList == null || damageList.Count == 0)
        {
            return;
        }

        // ToArray copies the list, so changes the caller makes afterwards do not affect the hits
        // already queued.
        StartCoroutine(damageConsecutively(attackerTF, actCID, damageList.ToArray(), damageDelay, isCritical, isDead, isDeaded, power, burnDamage, totalTime));
    }

    /// <summary>
    /// 전달받은 대미지 만큼 숫자 이펙트 및 대미지 처리를 해주는 함수
    /// </summary>
    private IEnumerator damageConsecutively(Transform attackerTF, int atkCID, int[] damageList, 
        float damageDelay, bool isCritical, bool isDead, bool isDeaded, 
        float power = 1.0f, int burnDamage = 0, float totalTime = 0)
    {
        int count = 0;
        int maxCount = 0;

        if (damageList != null)
        {
            maxCount = damageList.Length;
        }

        int damage = 0;
        // Spreads the time left after the first delay evenly by hit count, or uses 0.3 s without a
        // totalTime. For example, totalTime 1.0, damageDelay 0.2 and 4 hits give 0.2 s. Waits fall
        // only between hits, so the fourth hit lands at 0.2 + 3 × 0.2 = 0.8 s.
        float waitTime = (totalTime != 0 && maxCount != 0) ?
            (totalTime - damageDelay) / maxCount : 0.3f;

        while (count != maxCount)
        {
            // The initial delay is waited once, before the first hit only.
            if (count == 0 && damageDelay != 0)
            {
                yield return new WaitForSeconds(damageDelay);
            }

            damage = damageList[count++];

            // Only the last hit carries the critical, dead and already-dead flags. Every earlier
            // hit is passed with all three set to false.
            if (count == maxCount)
            {
                ProcessMultiDamage(attackerTF, atkCID, damage, isCritical, isDead, isDeaded, power, burnDamage);
                break;
            }
            else
            {
                ProcessMultiDamage(attackerTF, atkCID, damage, false, false, false, power, burnDamage);
                yield return new WaitForSeconds(waitTime);
            }
        }
    }

    public bool ProcessMultiDamage(Transform attackerTF, int atkCID, int damage, bool isCritical, bool isDead, bool isDeaded, float power = 1.0f, int burnDamage = 0)
    {
        int resultDamage = damage;

        // Runs before the isDie check, so an already-dead target dies here, shows nothing and
        // returns false.
        if( isDeaded )
        {
            DieProcess();
        }

        if (!isDie)
        {
            if (attackerTF != null && attackerTF.tag == "Player")
            {
                CameraEffect.ShakeCamera(0.1f, 0.05f, 0.0f);
            }

            // Power is clamped to 0..1, and 0 is treated as full power 1.
            power = Mathf.Clamp01(power);
            if (power == 0)
            {
                power = 1.0f;
            }

            // 표현 이펙트
            FriendData fd = null;
            // A null attacker is allowed; fd stays null and no hit effect is shown.
            if (attackerTF != null)
            {
                fd = attackerTF.GetComponent<FriendData>();

                if (fd == null)
                {
                    Constants.LogError(attackerTF, ", FD가 존재하지 않습니다");
                }
            }

            // A killing hit shows the CoreBomb effect with the number. Other hits show the normal
            // or critical damage font.
            if (isDead)
            {
                EffectPoolManager.Instance.ShowEffect("CoreBomb", CachedTransform, resultDamage.ToString());
            }
            else
            {
                if (!isCritical)
                {
                    EffectPoolManager.Instance.ShowEffect("Damage Font", CachedTransform, resultDamage.ToString());
                }
                else
                {
                    EffectPoolManager.Instance.ShowEffect("Critical Font", CachedTransform, resultDamage.ToString());
                }
            }

            damageEffect(fd);
            coreAni.Dmg(fd);

            // Health is lowered before DieProcess, so the killing hit's damage lands before the
            // Die animation starts.
            enemyHealth.AdjustCurrentHealth(-resultDamage, true);
            if (isDead)
            {
                DieProcess();
            }
            return true;
        }
        else
        {

            return false;
        }
    }

    private void DieProcess()
    {
        // The guard keeps Die and the buff removal in RaidCoreAnimation from running twice when
        // both isDeaded and isDead arrive.
        if (!isDie)
        {
            isDie = true;

            coreAni.StopAnimation();
            coreAni.Die();
        }
    }

    /// <summary>
    /// 피격당한 이펙트
    /// </summary>
    private void damageEffect(FriendData fd)
    {
        if (fd != null)
        {
            // The hit effect name comes from the attacker's job class rule with the EF_Mon_Hit_
            // prefix.
            string className = fd.CharacterBaseJob.GetClassRule("EF_Mon_Hit_");
            EffectPoolManager.Instance.ShowEffect(className, CachedTransform.position);
        }
    }
}
