using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Enum;
using Script.GameSystem.Manager;

/// <summary>
/// A player character's attack and hit side: starts attacks, gives its attack numbers to the hit
/// zones it owns, and turns hits it takes into damage, status effects and events. Init must run
/// once the character is built, since it caches the sibling components.
/// </summary>
public class PlayerAttack : MonoBehaviour
{
    /// <summary>
    /// Share of the max HP a trap takes, per mille.
    /// </summary>
    private const int TRAP_DAMAGE_PERMILLE = 50;

    /// <summary>
    /// Raised when this character lands a hit: the target, the damage and whether a skill hit.
    /// </summary>
    public Action<Transform, int, bool> OnAttack;

    /// <summary>
    /// Raised when this character is hit: the attacker and the damage.
    /// </summary>
    public Action<Transform, int> OnHit;

    /// <summary>
    /// Set by the PvP scenes: this character's hits also reach players.
    /// </summary>
    public bool IsPVP;

    private Transform myTransform;
    private Transform attackerTF;

    private FriendData fd;
    private CharacterStatus status;
    private PlayerHealth playerHealth;
    private PlayerAnimation playerAnimation;
    private PlayerMovement playerMovement;
    private ChainComboAnimation comboAnimation;
    private AutoTargeting autoTargeting;

    /// <summary>
    /// The last one that hit this character.
    /// </summary>
    public Transform AttackerTF
    {
        get { return attackerTF; }
    }

    /// <summary>
    /// Support and league characters are driven by PlayerAI.
    /// </summary>
    public bool IsAI
    {
        get { return tag == PlayerType.SupportPlayer.Tag; }
    }

    /// <summary>
    /// Alive, in control and able to move.
    /// </summary>
    public bool IsAttack
    {
        get
        {
            if (playerHealth != null && playerHealth.IsDie)
                return false;
            if (playerMovement != null && !playerMovement.isControllable)
                return false;
            return playerAnimation == null || !playerAnimation.IsCantMoveStatus;
        }
    }

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        myTransform = transform;
        fd = GetComponent<FriendData>();
        status = GetComponent<CharacterStatus>();
        playerHealth = GetComponent<PlayerHealth>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerMovement = GetComponent<PlayerMovement>();
        comboAnimation = GetComponent<ChainComboAnimation>();
        autoTargeting = GetComponent<AutoTargeting>();
        attackerTF = null;
    }

    #region Attack
    /// <summary>
    /// Walks to the nearest target first when one can be found, and attacks on arrival;
    /// otherwise attacks where the character stands.
    /// </summary>
    public void Attack(Constants.ChainComboEnum.E_AttackKey key)
    {
        if (autoTargeting != null && key != Constants.ChainComboEnum.E_AttackKey.D_ash && autoTargeting.TargetFind())
        {
            autoTargeting.TargetMove(new AutoTargeting.MoveCheckData(key));
            return;
        }

        attack(key);
    }

    /// <summary>
    /// Plays the next combo step of the key at once; AutoTargeting calls it by name on arrival.
    /// </summary>
    void attack(Constants.ChainComboEnum.E_AttackKey key)
    {
        if (comboAnimation != null && IsAttack)
        {
            comboAnimation.Attack(key);
        }
    }

    /// <summary>
    /// This character's hit numbers: critical bonus, critical damage per mille, critical chance
    /// per mille and the attack range.
    /// </summary>
    public void AttackDamageCalc(out int criticalDamageAdd, out int criticalDamagePer, out int criticalPer, out int minATK, out int maxATK)
    {
        var final = status.FinalStatus;
        criticalDamageAdd = (int)final.CriticalDamageAdd;
        criticalDamagePer = (int)final.CriticalDamagePer;
        criticalPer = (int)final.Critical;
        minATK = (int)final.MinATK;
        maxATK = (int)final.MaxATK;
    }

    /// <summary>
    /// The per-mille skill attack bonus this character adds to its skills.
    /// </summary>
    public void AttckSkillDamageCalc(out int skillAttack)
    {
        skillAttack = (int)status.FinalStatus.SkillAtk;
    }
    #endregion

    #region Damage
    /// <summary>
    /// A hit on this character. isDown knocks down whatever the roll, isBlow is a fixed hit that
    /// skips dodge, defence, block and critical, and isWeak carries no status effect.
    /// </summary>
    public void Damage(Transform attackerTF, int criticalDamageAdd, int criticalDamagePer, int criticalPer, int minATK, int maxATK
        , bool isDownAttack, E_ActiveOptionType activeOption, float stateRate
        , float power = 1.0f, bool aniPlay = true, bool isDown = false, bool isBlow = false, bool isWeak = false
        , int attackID = 0, int attackLevel = 0)
    {
        if (myTransform == null)
            Init();

        // In a multiplayer dungeon the server decides every hit on a player: the local player
        // reports its own hits, and damage comes back through MultiDamage.
        if (MultiDungeonManager.Instance.IsDungeonPlaying)
        {
            if (attackerTF != null && attackerTF == MultiDungeonManager.Instance.playerTransfrom)
            {
                if (attackID < 1000)
                    MultiDungeonManager.Instance.SendSkillAttack(-attackID, attackLevel, 0.0f, 0, myTransform);
                else
                    MultiDungeonManager.Instance.SendChainComboAttack(-attackID, 0.0f, 0, myTransform);
            }
            return;
        }

        if (playerHealth == null || playerHealth.IsDie)
            return;

        if (NonCreateSingleton<StageManager>.Instance.TimePause)
            return;

        if (playerAnimation.IsInvincible)
            return;

        // A knocked-down character is only hit by attacks that reach the ground.
        if (playerAnimation.IsKnockDown && !isDownAttack && !isDown)
            return;

        this.attackerTF = attackerTF;

        CharacterStatus attackerStatus = attackerTF == null ? null : attackerTF.GetComponent<CharacterStatus>();
        EnemyStatus enemyStatus = attackerTF == null ? null : attackerTF.GetComponent<EnemyStatus>();
        FriendData attackerData = attackerTF == null ? null : attackerTF.GetComponent<FriendData>();
        var final = status.FinalStatus;

        int dmg = NGUITools.RandomRange(minATK, maxATK);

        if (!isBlow)
        {
            // Example: accuracy 900 against dodge 50 misses 150 times in 1000.
            int accuracy = attackerStatus != null ? (int)attackerStatus.FinalStatus.Accuracy : enemyStatus != null ? (int)enemyStatus.Accuracy : 1000;
            if (CustomUtils.IsPermilliRangeCheck(1000 - (accuracy - (int)final.Dodge)))
            {
                EffectPoolManager.Instance.ShowEffect("State Font", myTransform, "Miss");
                return;
            }

            power = Mathf.Clamp01(power);
            if (power == 0) power = 1.0f;

            int defence = CustomUtils.RoundToInt((int)final.Defence * power);
            int attackerLevel = attackerStatus != null ? attackerStatus.FinalStatus.Level : enemyStatus != null ? enemyStatus.Level : 0;
            float reduction = (float)defence / (defence + attackerLevel + 110 - final.Level);
            dmg = (int)(dmg * (1.0f - Mathf.Clamp01(reduction)));

            // PvP defence takes its per-mille share off a hit from another player.
            if (attackerStatus != null && IsPVP)
                dmg -= CustomUtils.RoundToInt(dmg * (int)final.PVPDEF * 0.001f);

            // A block stops part of a weapon hit; spells pass through it.
            bool isSpell = attackerData != null && attackerData.CharacterBaseJob != null && attackerData.CharacterBaseJob.IsMagicAttack;
            if (!isSpell && CustomUtils.IsPermilliRangeCheck((int)final.Block))
            {
                dmg = CustomUtils.RoundToInt(dmg * (int)final.BlockDamage * 0.001f);
                EffectPoolManager.Instance.ShowEffect("State Font", myTransform, "Block");
            }
        }

        bool isCritical = false;
        if (!isBlow)
        {
            isCritical = CustomUtils.IsPermilliRangeCheck(criticalPer - (int)final.CriticalAvoid);
            if (isCritical)
                dmg = criticalDamageAdd + CustomUtils.RoundToInt(dmg * criticalDamagePer * 0.001f);
        }

        if (dmg <= 0)
            dmg = 1;

        if (!isWeak)
            applyStatus(activeOption, stateRate, dmg, isDown);

        EffectPoolManager.Instance.ShowEffect(isCritical ? "Critical Font" : "Damage Font", myTransform, dmg.ToString());

        playerHealth.AdjustCurrentHealth(-dmg, attackerData, aniPlay, IsPVP);

        OnHit.Execute(attackerTF, dmg);

        PlayerAttack attacker = attackerTF == null ? null : attackerTF.GetComponent<PlayerAttack>();
        if (attacker != null)
            attacker.OnAttack.Execute(myTransform, dmg, attackID != 0);
    }

    /// <summary>
    /// A trap hit: a share of the max HP, less the obstacle damage reduction, and the trap's
    /// status effect by its rate.
    /// </summary>
    public void TrapDamage(float stateRate, E_ActiveOptionType activeOption)
    {
        if (myTransform == null)
            Init();

        if (playerHealth == null || playerHealth.IsDie || playerAnimation.IsInvincible)
            return;

        var final = status.FinalStatus;
        int dmg = CustomUtils.RoundToInt((int)playerHealth.MaxHealth * TRAP_DAMAGE_PERMILLE * 0.001f);
        dmg -= CustomUtils.RoundToInt(dmg * (int)final.DecObstacleDamage * 0.001f);
        if (dmg <= 0)
            dmg = 1;

        applyStatus(activeOption, stateRate, dmg, false);

        EffectPoolManager.Instance.ShowEffect("Damage Font", myTransform, dmg.ToString());
        playerHealth.AdjustCurrentHealth(-dmg);

        OnHit.Execute(null, dmg);
    }

    /// <summary>
    /// Hits the server decided in a multiplayer dungeon, played one after another; only the
    /// last one carries the critical mark, the status effects and death.
    /// </summary>
    public void MultiDamage(Transform attackerTF, List<int> damageList, float damageDelay, bool isDead, bool isCritical
        , bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isBlow, bool isInvincible
        , float power = 1.0f, bool aniPlay = true, bool isSkill = false, float totalTime = 0.0f)
    {
        if (damageList == null || damageList.Count == 0)
            return;

        if (myTransform == null)
            Init();

        StartCoroutine(damageConsecutively(attackerTF, damageList.ToArray(), damageDelay, isDead, isCritical
            , isDownAttack, isStun, isFrozen, isBurn, isSlow, isBlow, isInvincible, aniPlay, isSkill, totalTime));
    }

    IEnumerator damageConsecutively(Transform attackerTF, int[] damageList, float damageDelay, bool isDead, bool isCritical
        , bool isDownAttack, bool isStun, bool isFrozen, bool isBurn, bool isSlow, bool isBlow, bool isInvincible
        , bool aniPlay, bool isSkill, float totalTime)
    {
        // Example: totalTime 1.2, delay 0.3 and 3 hits leave 0.3 s between hits.
        float waitTime = totalTime != 0.0f ? (totalTime - damageDelay) / damageList.Length : 0.3f;

        if (damageDelay > 0.0f)
            yield return new WaitForSeconds(damageDelay);

        this.attackerTF = attackerTF;
        FriendData attackerData = attackerTF == null ? null : attackerTF.GetComponent<FriendData>();

        for (int i = 0; i < damageList.Length; i++)
        {
            bool isLast = i == damageList.Length - 1;
            int dmg = damageList[i];

            if (!isInvincible && dmg > 0)
            {
                EffectPoolManager.Instance.ShowEffect(isLast && isCritical ? "Critical Font" : "Damage Font", myTransform, dmg.ToString());
                playerHealth.AdjustCurrentHealth(-dmg, attackerData, aniPlay, IsPVP, false);
                OnHit.Execute(attackerTF, dmg);
            }

            if (isLast)
            {
                if (isDead)
                {
                    playerHealth.IsDie = true;
                }
                else if (!isInvincible)
                {
                    if (isBlow || isDownAttack) playerAnimation.IsKnockDown = true;
                    if (isStun) playerAnimation.IsStun = true;
                    if (isFrozen) playerAnimation.IsFrozen = true;
                    if (isSlow) playerAnimation.IsSlow = true;
                    if (isBurn)
                    {
                        playerAnimation.BurnDamage = dmg;
                        playerAnimation.IsBurn = true;
                    }
                }
                yield break;
            }

            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// Rolls the state rate once and sets every status the option names; burn remembers the hit.
    /// </summary>
    void applyStatus(E_ActiveOptionType activeOption, float stateRate, int dmg, bool isDown)
    {
        if (isDown)
            playerAnimation.IsKnockDown = true;

        if (activeOption == E_ActiveOptionType.None)
            return;

        // stateRate is a 0 to 1 chance: 0.25 hits on a roll of 1 to 25 out of 100.
        if (NGUITools.RandomRange(1, 100) > (int)(stateRate * 100f))
            return;

        if (activeOption.IsBlow()) playerAnimation.IsKnockDown = true;
        if (activeOption.isStun()) playerAnimation.IsStun = true;
        if (activeOption.isSlow()) playerAnimation.IsSlow = true;
        if (activeOption.isFrozen()) playerAnimation.IsFrozen = true;
        if (activeOption.isBurn())
        {
            playerAnimation.BurnDamage = dmg;
            playerAnimation.IsBurn = true;
        }
    }
    #endregion
}
