/*
 * Takes raid-boss damage from lists of hit amounts instead of resolving player attacks locally. In
 * a multi dungeon, a hit by the local player is only reported through MultiDungeonManager. Damage
 * itself arrives through MultiDamage, which spreads the list over time in damageConsecutively and
 * applies each amount in ProcessMultiDamage. isDie is set once by DieProcess and then blocks
 * targeting and further damage.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 레이드 보스는 체력바를 공유하지 않기 때문에  DamageAbleObjectBase를 상속 받아서 처리합니다
/// </summary>
public class RaidBossAttack : DamageAbleObjectBase, IRaidMultiDamage
{
    /// <summary>
    /// Set only by DieProcess. Once true, the boss is neither targetable nor damageable, and
    /// ProcessMultiDamage ignores hits.
    /// </summary>
    protected bool isDie = false;

    RaidBossAnimation bossAni;
    EnemyHealth bossHealth;

    Transform hitEffectTf;

    void Awake()
    {
        bossAni = GetComponent<RaidBossAnimation>();
        bossHealth = GetComponent<EnemyHealth>();

        // damageEffect needs hitEffectTf. If the child is not found, only the object's name is
        // logged.
        if (!CustomizeManager.FindChildWithName(CachedTransform, "p_ef_heart", out hitEffectTf))
        {
            Constants.LogError(name);
        }
    }

    #region Damangeable Interface
    public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
    {
        if (MultiDungeonManager.Instance.IsDungeonPlaying && MultiDungeonManager.Instance.playerTransfrom == fd.transform)
        {
            Constants.Log("EnemyAttack.Damage(attackID, attackLevel):", attackID, ", ", attackLevel);

            // IDs below 1000 go out as skill attacks with their level, and all others as chain
            // combo attacks. The ID is sent negated in both cases.
            if (attackID < 1000)
            {
                MultiDungeonManager.Instance.SendSkillAttack(-attackID, attackLevel, 0f, 0, CachedTransform);
            }
            else
            {
                MultiDungeonManager.Instance.SendChainComboAttack(-attackID, 0f, 0, CachedTransform);
            }

            return;
        }
    }

    public override void Damage(EnemyAttack enemyAttack)
    {
    }

    public override bool IsDamageAble(string attackerTag)
    {
        // Only these three attacker tags can damage the boss, and only while it is alive.
        return (attackerTag == "Player" || attackerTag == "AIPlayer" || attackerTag == "MultiPlayer") && IsAttackAble();
    }

    public override bool IsTargetAble()
    {
        return !isDie;
    }

    public override bool IsAttackAble()
    {
        return IsTargetAble();
    }
    #endregion

    protected override E_TargetType GetMyType()
    {
        return E_TargetType.Enemy;
    }

    #region IRaidMultiDamage Interface
    public void MultiDamage(Transform attackerTF, int actCID, System.Collections.Generic.List<int> damageList, float damageDelay, bool isCritical, bool isDead, bool isDeaded, float power = 1, int burnDamage = 0, float totalTime = 0.0f)
    {
        if (damageList == null || damageList.Count == 0)
            return;

        // ToArray copies the list, so the coroutine keeps its own array.
        StartCoroutine(damageConsecutively(attackerTF, actCID, damageList.ToArray(), damageDelay, isCritical, isDead, isDeaded, power, burnDamage, totalTime));
    }

    IEnumerator damageConsecutively(Transform attackerTF, int atkCID, int[] damageList, float damageDelay, bool isCritical, bool isDead, bool isDeaded, float power = 1, int burnDamage = 0, float totalTime = 0.0f)
    {
        int count = 0;
        int maxCount = 0;

        if (damageList != null)
        {
            maxCount = damageList.Length;
        }

        int damage = 0;

        // Hits are spaced evenly over the time left after the first delay. totalTime 2,
        // damageDelay 0.5 and three hits give 0.5 s gaps. Without a total time, the gap is 0.3 s.
        float waitTime = ((totalTime != 0 && maxCount != 0) ? ((totalTime - damageDelay)/(maxCount)) : 0.3f);

        while (count != maxCount)
        {
            // 첫번째 데미지 delay유무
            if (count == 0 && damageDelay != 0.0f)
                yield return new WaitForSeconds(damageDelay);

            // Only the last amount carries the critical and death flags, and earlier amounts apply
            // as plain hits. A one-element list is applied with its flags right after the delay.
            damage = damageList[count++];

            // 한번만 줄때가있다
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

        yield break;
    }

    public bool ProcessMultiDamage(Transform attackerTF, int atkCID, int damage, bool isCritical, bool isDead, bool isDeaded, float power = 1, int burnDamage = 0)
    {
        int realDamage = damage;

        // isDeaded runs DieProcess first, so the hit carrying it is not applied and the method
        // returns false.
        if (isDeaded)
        {
            DieProcess();
        }

        if (!isDie)
        {
            if (attackerTF != null && attackerTF.tag == "Player")
                CameraEffect.ShakeCamera(0.1f, 0.05f);

            // power is clamped to 0..1 and 0 becomes 1. For example, 1.5 gives 1, and -2 clamps to
            // 0 and then becomes 1.
            power = Mathf.Clamp01(power);
            if (power == 0.0f) { power = 1; }

            FriendData fd = null;

            if (attackerTF != null)
                fd = attackerTF.GetComponent<FriendData>();

            if (!isCritical)
            {
                // 캐릭터 머리위에 숫자 표시
                EffectPoolManager.Instance.ShowEffect("Damage Font", CachedTransform, realDamage.ToString());
            }
            else
            {
                // 캐릭터 머리위에 숫자 표시
                EffectPoolManager.Instance.ShowEffect("Critical Font", CachedTransform, realDamage.ToString());
            }

            damageEffect(fd);
            bossAni.Dmg(fd);
            // Health drops by the same amount the font shows. isDead then kills the boss after
            // this final amount is applied.
            bossHealth.AdjustCurrentHealth(-realDamage, true);

            if (isDead)
            {
                DieProcess();
            }

            return true;
        }

        return false;
    }
    #endregion

    private void DieProcess()
    {
        // 먼저 들어온 패킷만 처리
        if (!isDie)
        {
            // Only the first death signal takes effect; any later one finds isDie already set.
            isDie = true;
            bossAni.StopAnimation();
            bossAni.Die();
        }
    }

    private void damageEffect(FriendData fd)
    {
        if (fd != null)
        {
            // The effect name comes from the attacker's base job with this prefix, and the effect
            // plays at the heart transform's position and scale. Hits without FriendData show no
            // effect.
            string effectName = fd.CharacterBaseJob.GetClassRule("EF_Mon_Hit_");

            EffectPoolManager.Instance.ShowEffect(effectName, hitEffectTf.position, hitEffectTf.localScale);
        }
    }
}
