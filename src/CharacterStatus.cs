/*
 * Builds a character's final stats and runs the chance-based equipment options that fire when the
 * character strikes or is struck. PlayerAttack's OnAttack and OnHit events feed onAttack and
 * onHit, which call checkActiveItemOption once per option type. A successful roll starts the
 * activeOption coroutine. That coroutine applies any instant effect through runActiveOption,
 * records the option in inProgressSkillOptionDic and calls ReadStatus, so the option's stat bonus
 * counts until it stops progressing. ReadStatus merges equipment, set options, running options,
 * passive skills, the stage mission buff, fever and guild data into status, then pushes the result
 * to the health and movement components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Script.Data;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Skill;
using Script.Utils;

using FinalCharacterStatusData = Script.Data.Status.FinalCharacterStatusData;
using FeverInfo = Script.Data.Status.FeverInfo;

/// <summary>
/// Needs a FriendData on the same object, because ReadStatus, onAttack, onHit and
/// checkActiveItemOption read equipment, skills and job data from fd without a null check.
/// </summary>
public class CharacterStatus : MonoBehaviour
{
    public FinalCharacterStatusData FinalStatus { get { return status; } }
    /// <summary>
    /// status is never reassigned in this class, so the reference handed out by FinalStatus stays
    /// the one that every ReadStatus recalculates.
    /// </summary>
    FinalCharacterStatusData status = FinalCharacterStatusData.NewInstance();

    /// <summary>
    /// Holds at most one entry per option type while its effect runs. checkActiveItemOption refuses
    /// a type that is already present, and ReadStatus adds each entry's stat bonus.
    /// </summary>
    readonly Dictionary<ItemOptionType, InProgressSkillOption> inProgressSkillOptionDic = new Dictionary<ItemOptionType, InProgressSkillOption>();

    [System.Obsolete("버프 스킬은 사라질 예정", false)]
    readonly Dictionary<int, ActiveSkillInfoData> activeSkillDic = new Dictionary<int, ActiveSkillInfoData>();

    Transform myTransform;
    PlayerAttack mPlayerAttack;
    PlayerHealth mPlayerHealth;
        
    PlayerMovement mPlayerMovement;
    AdvancedMovement mAdvancedMovement;

    ChainComboAnimation mChainComboAnimation;

    FriendData fd;

    /// <summary>
    /// Created in Awake only for the object tagged as the player. On every other character it stays
    /// null, and ReadStatus passes that null to SetFinalStatus.
    /// </summary>
    public FeverInfo mFeverInfo { get; private set; }

    /// <summary>
    /// Caches sibling components and subscribes to the attack events. OnDestroy removes the
    /// handlers so the attack component stops calling into a destroyed object.
    /// </summary>
    void Awake()
    {
        myTransform = transform;
        mPlayerAttack = GetComponent<PlayerAttack>();
        mPlayerHealth = GetComponent<PlayerHealth>();
        mPlayerMovement = GetComponent<PlayerMovement>();
        mAdvancedMovement = GetComponent<AdvancedMovement>();
        fd = GetComponent<FriendData>();

        mChainComboAnimation = GetComponent<ChainComboAnimation>();

        if (mPlayerAttack != null)
        {
            mPlayerAttack.OnAttack += onAttack;
            mPlayerAttack.OnHit += onHit;
        }

        // Fever state exists only for the player-tagged character. Its starting attack speed comes
        // from the combo animation, and 1200 is used when that component is absent.
        if (tag == PlayerType.Player.Tag)
        {
            int attackSpeed = mChainComboAnimation != null ? mChainComboAnimation.AttackSpeed : 1200;

            mFeverInfo = new FeverInfo(attackSpeed);
        }
    }

    void OnDestroy()
    {
        if (mPlayerAttack != null)
        {
            mPlayerAttack.OnAttack -= onAttack;
            mPlayerAttack.OnHit -= onHit;
        }
    }

    /// <summary>
    /// Unity calls this after a new level loads. Clearing the running options here means the next
    /// ReadStatus no longer counts their bonuses.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        Reset();
    }

    /// <summary>
    /// Spawns the level-up effect at the character and fills its child text meshes by name. The one
    /// named Exp shows the gained experience, so addExp 250 gives "+EXP 250", and the one named
    /// Gold is hidden.
    /// </summary>
    void showLevelUpText(int addExp)
    {
        GameObject levelTextObj = Instantiate(CharacterManager.Instance.GetEffects("Level UP Text"),
            myTransform.position, Quaternion.identity) as GameObject;

        foreach (tk2dTextMesh textObj in levelTextObj.GetComponentsInChildren<tk2dTextMesh>())
        {
            switch (textObj.name)
            {
                case "Exp":
                    textObj.text = "+EXP " + addExp;
                    // Rebuilds the tk2d mesh at once so the new text shows on this frame.
                    textObj.ForceBuild();
                    break;
                case "Gold":
                    textObj.gameObject.SetActive(false);                    
                    break;
            }
        }
    }

    /// <summary>
    /// Clearing the dictionary does not stop running activeOption coroutines. When one of them
    /// finishes, its Remove finds no key and simply returns false.
    /// </summary>
    public void Reset()
    {
        inProgressSkillOptionDic.Clear();

        ResetSkillBuff();
    }

    [System.Obsolete("사용하지 않을 예정", false)]
    public void ResetSkillBuff()
    {
        activeSkillDic.Clear();
    }

    /// <summary>
    /// Rebuilds status from scratch on each call, so dropping an entry from
    /// inProgressSkillOptionDic and calling again removes that entry's bonus. isReset is only
    /// forwarded to PlayerHealth.UpdateStatus, and the option coroutine always passes false.
    /// </summary>
    public void ReadStatus(bool isReset = true)
    {
        // Starts from the equipment total and adds the set options and the running options with +.
        // The sum then feeds SetFinalStatus.
        ItemInfoData itemInfoData = fd.TotalEquipItem;

        // 세트 옵션 적용
        itemInfoData += ItemDataManager.Instance.GetRealItemSetOption(fd);

        // A running option whose ToItemInfoData returns null adds nothing to the sum.
        foreach (var item in inProgressSkillOptionDic)
        {
            ItemInfoData inProcessSkillInfoData = item.Value.ToItemInfoData();

            if (inProcessSkillInfoData == null)
                continue;

            itemInfoData += inProcessSkillInfoData;
        }

        SkillInfoData passiveSkillData = fd.TotalPassiveSkillData;

        // The mission buff is rebuilt from the current stage's buff type on every call, so a
        // change of stage takes effect at the next recalculation.
        MissionBuffData missionBuffData = new MissionBuffData(StageManager.Instance.StageBuffType);

        GuildSkill guildSkill = new GuildSkill();

        // 스탯 계산
        status.SetFinalStatus(fd.CharacterLevel, fd.CharacterJob, itemInfoData, passiveSkillData, missionBuffData, mFeverInfo, guildSkill);

        // Health and movement read the new status, so they are updated only after SetFinalStatus.
        // Each of these components is optional.
        if (mPlayerHealth != null)
            mPlayerHealth.UpdateStatus(isReset);

        if (mPlayerMovement != null)
            mPlayerMovement.SetMoveSpeed();

        if (mAdvancedMovement != null)
            mAdvancedMovement.SetMoveSpeed();
    }

    public void SetActiveBuffSkill(ActiveSkillInfoData buffSkill)
    {
    }

    /// <summary>
    /// Runs for each attack the character lands. tf_Target is the struck object and is stored as
    /// the option's attacker transform, so burn, stun, slow and frozen land on it. Nothing fires
    /// without a target or while a multi dungeon is playing. Each listed option rolls separately,
    /// so one attack can trigger several, and HP and MP steal roll only for skill attacks.
    /// </summary>
    void onAttack(Transform tf_Target, int damage, bool isSkill)
    {
        if (tf_Target == null)
            return;

        if (MultiDungeonManager.Instance.IsDungeonPlaying)
            return;

        // Option values come from equipped items alone; the set and running bonuses that
        // ReadStatus adds are not read here.
        Dictionary<ItemOptionType, int> optionDic = fd.TotalEquipItem.OptionDic;

        // 타격.
        checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_ATK_PER);            // 공격력 [n]% 증폭 효과 발동 확률내 [value]% 당첨.

        // [만약 추가 할 시 서버에도 추가 해주세요]
        checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_CRI_PER);            // 치명타 
        checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_CRI_ADD_PER);         // 치명타 데미지
        checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_BURN_PER);           // 화상 효과
        checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_STUN_PER);           // 혼절 효과
        checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_SLOW_PER);           // 둔화 효과
        checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_FROZEN_PER);         // 빙결 효과

        // 얘네는 스킬 공격만 해당됩니다
        if (isSkill)
        {
            checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_STEAL_HP_PER);       // HP 흡수.
            checkActiveItemOption(optionDic, tf_Target, damage, ItemOptionType.BLOW_STEAL_MP_PER);       // MP 흡수.
        }
    }

    /// <summary>
    /// Runs when the character is struck. tf_Attacker is the hitter, so the reflect and stun
    /// options act on it.
    /// </summary>
    void onHit(Transform tf_Attacker, int damage)
    {
        Dictionary<ItemOptionType, int> optionDic = fd.TotalEquipItem.OptionDic;

        // 피격.
        checkActiveItemOption(optionDic, tf_Attacker, damage, ItemOptionType.BEATK_ATK_PER);         // 공격력 [n]% 감소 효과 발동 확률내 [value]% 당첨.

        // [만약 추가 할 시 서버에도 추가 해주세요]
        checkActiveItemOption(optionDic, tf_Attacker, damage, ItemOptionType.BEATK_SUPERARMOR_PER);  // 슈퍼 아머
        checkActiveItemOption(optionDic, tf_Attacker, damage, ItemOptionType.BEATK_DODGE_PER);       // 회피
        checkActiveItemOption(optionDic, tf_Attacker, damage, ItemOptionType.BEATK_MOVE_PER);        // 신속
        checkActiveItemOption(optionDic, tf_Attacker, damage, ItemOptionType.BEATK_REFLECT_PER);     // 가시
        checkActiveItemOption(optionDic, tf_Attacker, damage, ItemOptionType.BEATK_STUN_PER);        // 혼절
    }

    /// <summary>
    /// Does nothing when the option is not equipped or the same type is already running. Otherwise
    /// it picks two numbers per type. optionTime is what the chance roll receives, and optionValue
    /// travels with the option. Fixed types pass 5 to the roll and carry the equipped value. Burn,
    /// stun, slow, frozen, superarmor and reflect pass the equipped value to the roll.
    /// </summary>
    void checkActiveItemOption(Dictionary<ItemOptionType, int> optionDic, Transform tf_Attacker, int damage, ItemOptionType optionType)
    {
        if (!optionDic.ContainsKey(optionType))
            return;

        // 옵션이 진행중 인데 또 진행하는 경우 스킵
        if (inProgressSkillOptionDic.ContainsKey(optionType))
            return;

        int optionTime = 0;
        int optionValue = 0;

        if (optionType == ItemOptionType.BLOW_ATK_PER)                      // 타격 : 공격력 증폭시간
        {
            optionTime = 5;
            optionValue = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BLOW_CRI_PER)                 // 타격 : 치명타 시간
        {
            optionTime = 5;
            optionValue = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BLOW_CRI_ADD_PER)             // 타격 : 치명타 확률증가 시간
        {
            optionTime = 5;
            optionValue = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BLOW_BURN_PER)                // 타격 : 화상 시간
        {
            optionTime = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BLOW_STUN_PER)                // 타격 : 혼절 시간
        {
            optionTime = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BLOW_SLOW_PER)                // 타격 : 둔화 시간
        {
            optionTime = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BLOW_FROZEN_PER)              // 타격 : 빙결 시간
        {
            optionTime = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BLOW_STEAL_HP_PER)            // 타격 : HP흡수 회수
        {
            // Steal scales the hit by the option value divided by 1000. A 2000-damage skill with
            // option value 50 gives RoundToInt(100.0), which is 100.
            optionTime = 5;
            optionValue = CustomUtils.RoundToInt(damage * optionDic[optionType] * 0.001f);
        }
        else if (optionType == ItemOptionType.BLOW_STEAL_MP_PER)            // 타격 : MP흡수 회수
        {
            optionTime = 5;
            optionValue = CustomUtils.RoundToInt(damage * optionDic[optionType] * 0.001f);
        }
        else if (optionType == ItemOptionType.BEATK_ATK_PER)                // 피격 : 데미지 감소 시간
        {
            optionTime = 5;
            optionValue = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BEATK_SUPERARMOR_PER)         // 피격 : 슈퍼아머 효과
        {
            optionTime = optionDic[optionType];     // 지속시간.
            optionValue = 1;  // 따로 값은 필요하지 않다.
        }
        else if (optionType == ItemOptionType.BEATK_DODGE_PER)              // 피격 : 회피 시간
        {
            optionTime = 5;
            optionValue = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BEATK_MOVE_PER)               // 피격 : 신속 시간
        {
            optionTime = 5;
            optionValue = optionDic[optionType];
        }
        else if (optionType == ItemOptionType.BEATK_REFLECT_PER)            // 피격 : 가시 데미지
        {
            // Reflect carries half the incoming damage, so a 300-damage hit yields 150, and
            // runActiveOption deals it back to the attacker.
            optionTime = optionDic[optionType];
            optionValue = CustomUtils.RoundToInt(damage * 0.5f);
        }
        else if (optionType == ItemOptionType.BEATK_STUN_PER)               // 피격 : 혼절 시간
        {
            optionTime = optionDic[optionType];
        }
        else
        {
            // A type with no case logs an error and never rolls.
            Constants.LogError("OptionType Error: ", optionType);
            return;
        }

        // 확률에 당첨 됐다면
        if (CustomUtils.IsPercentRangeCheck(optionTime))
        {
            bool isPetOption = fd.IsPetOption(optionType);

            // The string overload lets the coroutine be named, and it accepts a single argument,
            // so the option travels as one InProgressSkillOption. Unity runs activeOption up to
            // its first yield before StartCoroutine returns. The dictionary entry therefore exists
            // before the next check in the same onAttack or onHit.
            StartCoroutine("activeOption", new InProgressSkillOption(optionType, tf_Attacker, optionValue));
        }
    }

    /// <summary>
    /// Covers the lifetime of one fired option: apply the instant effect, register it, recalculate,
    /// wait frame by frame until IsProgress reports false, then unregister and recalculate again.
    /// </summary>
    IEnumerator activeOption(InProgressSkillOption inProgressSkillOption)
    {
        ItemOptionType optionType = inProgressSkillOption.OptionType;

        Constants.Log("옵션 발동 :", optionType);

        runActiveOption(inProgressSkillOption);

        // Added before ReadStatus so the new option's stats are included. Add throws on a
        // duplicate key, which the ContainsKey check in checkActiveItemOption prevents.
        inProgressSkillOptionDic.Add(optionType, inProgressSkillOption);

        // 반영
        ReadStatus(false);

        while (inProgressSkillOption.IsProgress())
            yield return null;

        // Removed before the second ReadStatus so the option's bonus leaves status.
        inProgressSkillOptionDic.Remove(optionType);

        // 반영
        ReadStatus(false);
    }

    /// <summary>
    /// Applies the one-off part of an option. Buff-type options return at once because they act
    /// only through ReadStatus. The others return when the stored transform is null, and that also
    /// skips HP and MP steal.
    /// </summary>
    void runActiveOption(InProgressSkillOption inProgressSkillOption)
    {
        ItemOptionType optionType = inProgressSkillOption.OptionType;
        Transform tf_Attacker = inProgressSkillOption.TF_Attacker;
        int value = inProgressSkillOption.Value;

        if (optionType.IsBuffOption)
            return;

        if (tf_Attacker == null)
            return;

        if (optionType == ItemOptionType.BLOW_BURN_PER)                     // 타격 : 화상 효과
        {
            E_ActiveOptionType activeType = E_ActiveOptionType.Burn;

            // Status effects try the AI component first and fall back to PlayerAnimation. A boss
            // AI returns false, so the same transform is then checked for PlayerAnimation.
            if (activeOptionType(tf_Attacker.GetComponent<AI>(), activeType))
                return;

            if (activeOptionType(tf_Attacker.GetComponent<PlayerAnimation>(), activeType))
                return;
        }
        else if (optionType == ItemOptionType.BLOW_STUN_PER)                // 타격 : 혼절 효과
        {
            E_ActiveOptionType activeType = E_ActiveOptionType.Stun;

            if (activeOptionType(tf_Attacker.GetComponent<AI>(), activeType))
                return;

            if (activeOptionType(tf_Attacker.GetComponent<PlayerAnimation>(), activeType))
                return;
        }
        else if (optionType == ItemOptionType.BLOW_SLOW_PER)                // 타격 : 둔화 효과
        {
            E_ActiveOptionType activeType = E_ActiveOptionType.Slow;

            if (activeOptionType(tf_Attacker.GetComponent<AI>(), activeType))
                return;

            if (activeOptionType(tf_Attacker.GetComponent<PlayerAnimation>(), activeType))
                return;
        }
        else if (optionType == ItemOptionType.BLOW_FROZEN_PER)              // 타격 : 빙결 효과
        {
            E_ActiveOptionType activeType = E_ActiveOptionType.Frozen;

            if (activeOptionType(tf_Attacker.GetComponent<AI>(), activeType))
                return;

            if (activeOptionType(tf_Attacker.GetComponent<PlayerAnimation>(), activeType))
                return;
        }
        else if (optionType == ItemOptionType.BLOW_STEAL_HP_PER)            // 타격 : 체력 흡수
        {
            // Steal restores the owner's own health or mana by the precomputed value; it does not
            // act on the target.
            mPlayerHealth.AdjustCurrentHealth(value, null, true, false, true);
        }
        else if (optionType == ItemOptionType.BLOW_STEAL_MP_PER)            // 타격 : 마나 흡수
        {
            mPlayerHealth.AdjustCurrentMana(value, false);
        }
        else if (optionType == ItemOptionType.BEATK_REFLECT_PER)            // 피격 : (공격자 데미지의 1/2 피해를 입힘)
        {
            // Reflect hits an enemy through EnemyAttack when present, otherwise a player through
            // PlayerAttack, with this character as the source.
            if (activeOptionDamage(tf_Attacker.GetComponent<EnemyAttack>(), value))
                return;

            if (activeOptionDamage(tf_Attacker.GetComponent<PlayerAttack>(), value))
                return;
        }
        else if (optionType == ItemOptionType.BEATK_STUN_PER)               // 피격 : (혼절)
        {
            E_ActiveOptionType activeType = E_ActiveOptionType.Stun;

            if (activeOptionType(tf_Attacker.GetComponent<AI>(), activeType))
                return;

            if (activeOptionType(tf_Attacker.GetComponent<PlayerAnimation>(), activeType))
                return;
        }
    }

    /// <summary>
    /// Returns true for any non-boss AI, even when the type matches none of the four flags, and
    /// that ends the caller's fallback.
    /// </summary>
    bool activeOptionType(AI ai, E_ActiveOptionType type)
    {
        if (ai == null)
            return false;

        // 보스는 적용 X.
        if (ai.IsBoss)
            return false;

        if (type.isBurn())
            ai.IsBurn = true;

        if (type.isStun())
            ai.IsStun = true;

        if (type.isSlow())
            ai.IsSlow = true;

        if (type.isFrozen())
            ai.IsFrozen = true;

        return true;
    }

    /// <summary>
    /// Works like the AI version but has no boss exemption.
    /// </summary>
    bool activeOptionType(PlayerAnimation playerAnimation, E_ActiveOptionType type)
    {
        if (playerAnimation == null)
            return false;

        if (type.isBurn())
            playerAnimation.IsBurn = true;

        if (type.isStun())
            playerAnimation.IsStun = true;

        if (type.isSlow())
            playerAnimation.IsSlow = true;

        if (type.isFrozen())
            playerAnimation.IsFrozen = true;

        return true;
    }

    /// <summary>
    /// value fills two of the argument slots, the remaining arguments are fixed, and this
    /// character's transform and position are the source.
    /// </summary>
    bool activeOptionDamage(EnemyAttack enemyAttack, int value)
    {
        if (enemyAttack == null)
            return false;

        enemyAttack.Damage(myTransform, 0, 0, 0, value, value, myTransform.position, false,
            E_ActiveOptionType.Blow, 0.0f, 0.0f, 1f, true, -1, 0, false);

        return true;
    }

    bool activeOptionDamage(PlayerAttack playerAttack, int value)
    {
        if (playerAttack == null)
            return false;

        playerAttack.Damage(myTransform, 0, 0, 0, value, value, false, E_ActiveOptionType.Blow, 0.0f, 1f, true, false, true, false, 0, 0);

        return true;
    }

    /// <summary>
    /// Switches fever on or off, copies the fever attack speed to the combo animation, then
    /// recalculates so SetFinalStatus sees the new fever state. isReset defaults to false here,
    /// unlike ReadStatus.
    /// </summary>
    public void FeverMode(bool isFeverMode, bool isReset = false)
    {
        if (mFeverInfo != null)
            mFeverInfo.SetFeverMode(isFeverMode);

        if (mChainComboAnimation != null)
            mChainComboAnimation.AttackSpeed = mFeverInfo.GetAttackSpped();

        ReadStatus(isReset);
    }
}
