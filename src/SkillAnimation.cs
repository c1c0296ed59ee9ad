/*
 * Runs a character's active skills. A request enters through ActiveSkillPlayer, or through
 * RandomAIActive and IsSkillAbleIndex for AI. It then passes the state, cooldown, job, weapon,
 * setting and mana checks in activeSkill and fires in skillAttack, which spends mana, plays the
 * animation and effect through useActiveSkill, and starts the timers. Skills with a casting time
 * first run CastingCheck, which calls ActiveSkillPlayer again once the cast ends. Per-slot
 * cooldowns live in mSkillCoolDownDic and count down in CoolDownCheck, while SkillActiveCheck and
 * MoveableCheck drive IsSkillActive and IsMoveAble; these coroutines are started by name so the
 * Reset methods can stop them with StopCoroutine(string).
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Skill;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using Script.UI.Notice;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Sits beside the other Player* components and FriendData on the same GameObject and reads them in
/// Awake; most methods assume those components exist, and Awake must run before Init.
/// </summary>
public class SkillAnimation : MonoBehaviour {

    private PlayerEffect playerEffect = null;
    private PlayerHealth playerHealth = null;
    private PlayerAnimation playerAnimation = null;
    private PlayerAttack playerAttack = null;
    private PlayerMovement playerMovement = null;

    public GameObject SkillObj {
        get;
        set;
    }

    public bool IsSkillActive {
        get;
        private set;
    }

    public bool IsCasting {
        get;
        private set;
    }

    public bool IsMoveAble {
        get;
        private set;
    }

    public bool IsRotAble {
        get;
        set;
    }

    private AutoTargeting autoTargeting;
    private PlayerInput playerInput;
    private CharacterStatus status;

    /// <summary>
    /// Maps a skill slot index to its remaining cooldown in seconds; a missing key reads as 0,
    /// meaning the slot is ready, and setSkillCooldown removes the key once the time falls to 0 or
    /// below.
    /// </summary>
    private Dictionary<int, float> mSkillCoolDownDic = new Dictionary<int, float>();

    private Animation ani = null;
    /// <summary>
    /// Slot index of the skill now in its casting phase, or -1 when none; ActiveSkillPlayer
    /// compares it to ignore a repeat press of the same slot and to cancel the cast when another
    /// slot is pressed.
    /// </summary>
    private int castingSkillIndex = -1;

    private FriendData fd;

    public delegate void SkillCoolTimeChangeDelegate(int skillIndex, float coolTimeValue);
    /// <summary>
    /// Raised each frame by CoolDownCheck with the slot and the fraction of cooldown left, going
    /// from 1 toward 0, and once more with 0 when the slot is ready.
    /// </summary>
    public SkillCoolTimeChangeDelegate OnChangeCoolTime;
    /// <summary>
    /// Effect object of the last buff skill; buffDestroy removes it and clears the status buff when
    /// cooldowns are reset.
    /// </summary>
    private GameObject buffEffect;

    /// <summary>
    /// Barrier effect kept after a barrier skill; barrierMat is the material that barrierDmgBlink
    /// tints to flash on hits.
    /// </summary>
    private GameObject barrier;
    private Material barrierMat;

    /// <summary>
    /// Elapsed seconds of the running SkillActiveCheck; it is a field rather than a local so
    /// ResetSkillActive can zero it when the coroutine is stopped early.
    /// </summary>
    private float skillActiveTime = 0; // 스킬 지속 시간

    /// <summary>
    /// True only for objects tagged MultiPlayer; for those GetActiveSkill returns null and
    /// useActiveSkill fires even when mana cannot be spent.
    /// </summary>
    public bool IsMultiPlayer {
        get { return tag == "MultiPlayer"; }
    }

    #region 캐릭터 정보
    private BaseJob.E_Job e_Class {
        get { return fd.CharacterJob; }
    }

    private Item weaponItem {
        get { return fd.mWeaponItemInfo != null? fd.mWeaponItemInfo.mItem : null; }
    }

    private List<ActiveSkillInfoData> equipActiveSkillList
    {
        get { return fd.EquipActiveSkillList; }
    }
    #endregion

    private void Awake() {
        playerEffect = GetComponent<PlayerEffect>();
        playerHealth = GetComponent<PlayerHealth>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerAttack = GetComponent<PlayerAttack>();
        playerMovement = GetComponent<PlayerMovement>();
        autoTargeting = GetComponent<AutoTargeting>();
        playerInput = GetComponent<PlayerInput>();
        status = GetComponent<CharacterStatus>();
        fd = GetComponent<FriendData>();

        // Subscribes ResetCooltime so cooldowns, barrier and buff are cleared at mission start,
        // mission end and revive; OnDestroy removes the same handlers.
        if (StageManager.Instance != null)
        {
            StageManager.Instance.OnMissionStart += ResetCooltime;
            StageManager.Instance.OnMissionEnd += ResetCooltime;
        }

        if (playerAnimation != null)
        {
            playerAnimation.OnRevive += ResetCooltime;
        }
    }

    private void OnDestroy()
    {
        // Removes the handlers added in Awake so the stage manager and animation component stop
        // calling into this destroyed component.
        if (StageManager.Instance != null)
        {
            StageManager.Instance.OnMissionStart -= ResetCooltime;
            StageManager.Instance.OnMissionEnd -= ResetCooltime;
        }

        if (playerAnimation != null)
        {
            playerAnimation.OnRevive -= ResetCooltime;
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        ResetCooltime();
    }

    public void Init(Animation anim) {
        // Puts every skill animation listed by the job on layer -1, below Unity's default layer 0,
        // and applies its wrap mode from the same table; a missing clip only logs a warning. Also
        // clears all cooldowns and frees movement.
        ani = anim;
        if (ani != null) {
            foreach(var e in fd.CharacterBaseJob.GetSkillAniDic) {
                setAnimationLayer(e.Key, -1);
                setAnimationWarpMode(e.Key, e.Value);
            }
        }
        mSkillCoolDownDic.Clear();
        IsMoveAble = true;
    }
    public bool IsSkillActiveMoveAble() {
        // Reports whether one of the two skill clips during which movement is allowed is playing;
        // StopAnimation leaves these same two clips running.
        if(ani.IsPlaying("Fig_Acv_04") || ani.IsPlaying("Fig_Acv_06")) {
            return true;
        }

        return false;
    }

    public bool RandomAIActive()
    {
        // Picks a random index in [0, Count) of RealActiveSkillList and tries it; an index with no
        // equipped skill makes GetActiveSkill return null and the call return false.
        return ActiveSkillPlayer(UnityEngine.Random.Range(0, fd.RealActiveSkillList.Count));
    }

    /// Skill 사용.
    public bool ActiveSkillPlayer(int skillIndex, bool castingSkill = false, ActiveSkillInfoData active = null, bool isAutoAttack = false) {
        // True for a non-local character that the multi dungeon manager reports as joystick
        // driven; such characters get the same notices and control checks as the local player.
        bool isMultiJoystickPlay = fd.mPlayerType != PlayerType.Player && MultiDungeonManager.Instance.IsJoystickMultiPlayer(transform);

        // Only one skill runs at a time, so a request while SkillActiveCheck is running is
        // refused.
        if (IsSkillActive) {
            if (fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay)
            {
                NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A393));
            }
            return false;
        }

        if (fd.mPlayerType == PlayerType.Player) {
            if (!playerMovement.isControllable || playerAnimation.IsCantMoveStatus) {
                NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A394));
                return false;
            }

            // Pressing another slot while casting cancels that cast; pressing the same slot again
            // is ignored unless the call comes from CastingCheck with castingSkill set, which is
            // how a finished cast fires its skill.
            if (castingSkillIndex != skillIndex) {
                if(IsCasting) {
                    SkillCancel();
                }
            } else {
                if(castingSkill == false) {
                    return false;
                }
            }

            // The caller may pass the skill data directly, as CastingCheck does; otherwise it is
            // looked up by slot.
            if(active == null) {
                active = GetActiveSkill(skillIndex);
                if(active == null) {
                    return false;
                }
            }

            // The dash skill is refused while the animation component reports that no dash is
            // possible.
            if (active.Skill.Icon == "Fig_Acv_01" && playerAnimation.IsDashAble() == false) {
                Constants.LogError("현재 대시중이므로 스킬 사용이 불가능합니다.");
                NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A396));
                return false;
            }

            // If either component is missing, control falls through to the final return false.
            if (playerHealth != null && playerAnimation != null) {
                return activeSkill(active, skillIndex, false, isAutoAttack);
            }
        } else {
            // AI and remote characters skip the control check unless joystick driven, and they
            // look up the skill before the casting check, the reverse order of the player branch.
            if (isMultiJoystickPlay)
            {
                if (!playerMovement.isControllable || playerAnimation.IsCantMoveStatus)
                {
                    NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A394));
                    return false;
                }
            }

            if (active == null)
            {
                active = GetActiveSkill(skillIndex);
                if (active == null)
                {
                    return false;
                }
            }

            if (castingSkillIndex != skillIndex)
            {
                if (IsCasting)
                {
                    SkillCancel();
                }
            }
            else
            {
                if (castingSkill == false)
                {
                    return false;
                }
            }

            if (active.Skill.Icon == "Fig_Acv_01" && playerAnimation.IsDashAble() == false)
            {
                // Only a joystick-driven character is told why a dash is refused; AI callers just
                // get false.
                if (isMultiJoystickPlay)
                {
                    Constants.LogError("현재 대시중이므로 스킬 사용이 불가능합니다.");
                    NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A396));
                }

                return false;
            }

            if (playerHealth != null && playerAnimation != null)
            {
                return activeSkill(active, skillIndex, isMultiJoystickPlay, isAutoAttack);
            }
        }

        return false;
    }

    public ActiveSkillInfoData GetActiveSkill(int skillIndex) {
        if (IsMultiPlayer)
        { return null; }

        // Slots are indexes into the equipped list, and an index at or past its end yields null.
        if(equipActiveSkillList.Count == 0 || equipActiveSkillList.Count <= skillIndex) {
            return null;
        }
        return equipActiveSkillList[skillIndex];
    }

    public ActiveSkillInfoData GetActiveSkillNum(int skillID, out int skillIndex) {
        // Linear search by skill ID; skillIndex stays 0 when nothing matches, so the null return,
        // not the index, signals a miss.
        skillIndex = 0;
        for(int i = 0; i < equipActiveSkillList.Count; i++) {
            if (equipActiveSkillList[i].SkillID == skillID) {
                skillIndex = i;
                return fd.EquipActiveSkillList[i];
            }
        }

        return null;
    }

    public bool skillAttack(ActiveSkillInfoData active, int skillIndex, SkillSettingData skillSettingData, bool isPlayerResponse = false, bool isMultiJoystickPlay = false) {
        // Fires a skill that already passed activeSkill's checks. Returns true only when
        // useActiveSkill succeeds; false can also mean the skill was deferred, either to
        // CastingCheck or to the dungeon input state.
        Script.Data.Skill.Active skill = active.Skill;

        if (!IsMultiPlayer || isMultiJoystickPlay)
        { 
            // The first call for a skill with a casting time starts CastingCheck and returns
            // false; that coroutine sets IsCasting before calling back, so the second pass skips
            // this branch and fires.
            if(skill.CastingTime > 0 && IsCasting == false) {
                StartCoroutine("CastingCheck", UniRx.Tuple.Create(active, skillIndex, skillSettingData.CastingAniName, isMultiJoystickPlay));
                return false;
            }
        }

        if (MultiDungeonManager.Instance.IsDungeonPlaying)
        {
            if (fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay)
            {
                // In a running multi dungeon, the local or joystick player's charged skill is only
                // handed to playerInput.SetSkillState here; it fires when a later call comes with
                // isPlayerResponse set.
                if (skill.Icon.Contains("Acv_07") && !isPlayerResponse)
                {
                    playerInput.SetSkillState(skill.Num, active.scope_level);
                    return false;
                }
            }
        }

        GameObject skillObj = null;
        if (useActiveSkill(active, skillSettingData, out skillObj))
        {
            if (fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay)
            {
                // Other dungeon skills fire at once and are also reported to playerInput, unless
                // this call is itself the response.
                if (MultiDungeonManager.Instance.IsDungeonPlaying && !isPlayerResponse)
                {
                    Constants.Log("SkillAnimation.skillAttack: " + skill.Num);

                    playerInput.SetSkillState(skill.Num, active.scope_level);
                }
			}

            // Buff effects are kept apart in buffEffect, so SkillCancel, which only touches
            // SkillObj, leaves a running buff alone.
            if (skill.IsBuffActive) {
                buffEffect = skillObj;
                SkillObj = null;
            } else {
                SkillObj = skillObj;
            }

            if(skill.SuperArmor) {
                // Super armor lasts for the skill's active time, or for the buff Duration on buff
                // skills.
                playerAnimation.SetSuperArmor(skill.IsBuffActive == false ? skillSettingData.SkillActiveTime : skill.Duration);
            }

            if(skillSettingData.IsInvincible) {
                playerAnimation.SetInvincible(skillSettingData.SkillActiveTime);
            }

            // SkillObj is assigned above before this start because SkillActiveCheck runs to its
            // first yield at once and checks SkillObj's name to pause the game for a charged
            // skill.
            StartCoroutine("SkillActiveCheck", skillSettingData.SkillActiveTime);
            // Movement stays locked until MoveableStartTime when that is set, and otherwise for
            // the whole active time.
            if(skillSettingData.MoveableStartTime > 0) {
                StartCoroutine("MoveableCheck", skillSettingData.MoveableStartTime);
            } else {
                StartCoroutine("MoveableCheck", skillSettingData.SkillActiveTime);
            }

            // Casting a barrier skill removes any barrier already up before the new one is stored
            // below.
            if(active.IsBarrier && barrier) {
                Destroy(barrier);
                Constants.Log("barrier destroy");
            }

            // Cooldown after reductions: the flat DecCoolDown comes off first, then DecCoolDownPer
            // in tenths of a percent of what remains, clamped at 0. Both stats are cast to int
            // first. Example: RealCoolTime 10 minus DecCoolDown 2 gives 8; DecCoolDownPer 250
            // removes 8 * 250 * 0.001 = 2, leaving 6 seconds.
            float CastTime = active.RealCoolTime;
			if (status != null)
			{
				CastTime -= (int)status.FinalStatus.DecCoolDown;
				CastTime -= CustomUtils.RoundToInt(CastTime * (int)status.FinalStatus.DecCoolDownPer * 0.001f);
				if (CastTime < 0)
				{ CastTime = 0; }
			}
            setSkillCooldown(skillIndex, CastTime);

            // The barrier object moves out of SkillObj into barrier and plays its appear clip;
            // barrierLoopChange then switches it to the loop clip when that clip ends.
            if(active.IsBarrier) {
                barrier = SkillObj;
                if(barrier) {
                    barrierMat = SkillObj.transform.FindChild("EF_Mag_Skill_Barrier").FindChild("ef_redball").renderer.material;
                }
                SkillObj = null;
                barrier.animation.Play("Mag_Skill_06_appear");
                StartCoroutine("barrierLoopChange");
            }

            // A looping skill clip would never end on its own, so AnimationStop stops it after the
            // active time.
            if(fd.CharacterBaseJob.GetSkillAniDic.ContainsKey(skillSettingData.SkillName) && fd.CharacterBaseJob.GetSkillAniDic[skillSettingData.SkillName] == WrapMode.Loop) {
                StartCoroutine("AnimationStop", UniRx.Tuple.Create(skillSettingData.SkillActiveTime, skillSettingData.SkillName));
            }

            // Regeneration is stopped on every successful cast.
            playerHealth.StopRegen();

            return true;
        }

        return false;
    }

    /// 캐릭터 손에 나갈 스킬 오브젝트
    private bool useActiveSkill(ActiveSkillInfoData active, SkillSettingData settingData, out GameObject skillObj) {
        // Spends mana, runs any pre-animation action for specific skills, plays the skill
        // animation and spawns the effect through playerEffect; skillObj is the spawned effect.
        // Returns false when mana can't be spent (except on MultiPlayer-tagged objects) or when
        // the dash can't start.
        skillObj = null;

        string skillName = active.Skill.Icon;
        int needMana = active.GetRealNeedMP(playerHealth);
        float stateRate = settingData.StateRate;

        // AdjustCurrentMana reports whether the cost could be paid; MultiPlayer-tagged objects go
        // on regardless of the result.
        if (playerHealth.AdjustCurrentMana(-needMana) || IsMultiPlayer) {
            // Barrier hit points are set here only outside a running multi dungeon.
            if(active.IsBarrier) {
                if (!MultiDungeonManager.Instance.IsDungeonPlaying)
                    playerHealth.BarrierHealth = (int)active.BarrierHP;
            }

            // 스킬 애니메이션 전 다른 동작.
            switch (skillName)
            {
                case "Fig_Acv_01":
                    // The dash skill moves the character first, and if the dash can't start the
                    // skill is dropped.
                    if (playerAnimation.Dash(0.3f, 13, 0.1f) == false) {
                        return false;
                    }
                    break;
                // Area skills pull nearby enemies together for the active time, except in a multi
                // dungeon.
                case "Fig_Acv_04":
                    //사방으로 공격하는 모션인 경우, 그냥 몬스터들을 몰아세운다.
                    if (MultiDungeonManager.Instance.IsDungeonPlaying)
                        break;

                    playerAnimation.DrawGatherEnemy(settingData.SkillActiveTime, 5.0f);
                    break;

                case "Fig_Acv_06":
                    // 플레이어 타입에 따라 다른 이펙트 이름을 불러온다.
                    if (fd.mPlayerType == PlayerType.Player)
                    {
                        skillName = BaseJob.GetEggName();
                    }

                    break;
                // Same enemy gathering as the case above, also skipped in a multi dungeon.
                case "Thi_Acv_08":
                    //사방으로 공격하는 모션인 경우, 그냥 몬스터들을 몰아세운다.
                    if (MultiDungeonManager.Instance.IsDungeonPlaying)
                        break;

                    playerAnimation.DrawGatherEnemy(settingData.SkillActiveTime, 5.0f);
                    break;
                default:
                    break;
            }

            // Any running character animation is stopped before the skill clip starts.
            if (playerAnimation != null) {
                playerAnimation.StopAnimation(true);
            }

            if (settingData.moveForwardDuration != 0f)
            {
                playerAnimation.StartCoroutine(playerAnimation.MoveForward(settingData.moveForwardDelay, settingData.moveForwardDuration, new Vector3(100000f, 0f, settingData.moveForwardSpeed)));
            }

            // Camera shake applies to the local player only.
            if(settingData.shakeTime != 0f && fd.mPlayerType == PlayerType.Player) {
                CameraEffect.ShakeCamera(settingData.shakeTime, settingData.shakePower, settingData.shakeDelay);
            }

            // IsRotAble is taken from the setting on each cast, so each skill decides whether the
            // character may turn during it.
            IsRotAble = settingData.IsRotAble;

            animationPlayAndCrossFadeQueued(fd.CharacterBaseJob.GetCrossFadeData(active.Skill.Icon));

            bool isEnemyAttack = false;
			ColliderAttack.AttackTarget checkType;
			if (isEnemyAttack && playerAttack.IsAI)
			{ checkType = ColliderAttack.AttackTarget.Player; }
			else
			{ checkType = ColliderAttack.AttackTarget.Enemy; }

			// Attack targets are flags: enemies by default, with players added in PVP so the same
			// effect hits both.
			if (playerAttack.IsPVP)
			{ checkType |= ColliderAttack.AttackTarget.Player; }

            playerEffect.SKillEffect(skillName, settingData.IsEffectExit, settingData.EffectExitTime, active, out skillObj, settingData.Power, settingData.plusSpeed, settingData.FinalPlusSpeed, stateRate, checkType);

            // Buff skills register with the status component; buffDestroy later undoes this
            // through ResetSkillBuff.
            if(active.Skill.IsBuffActive) {
                status.SetActiveBuffSkill(active);
            }

            return true;
        }

        return false;
    }

    public void SkillCancel() {
        // Aborts the current skill. Charged-skill objects are hidden and the pause set by
        // SkillActiveCheck is lifted, while any other skill object is destroyed. Then all
        // animation stops and the casting, active and movement timers are reset.
        if(SkillObj != null) {
            if (SkillObj.name.Contains("Acv_07")) {
                SkillObj.SetActive(false);
			    CharacterManager.Instance.GamePause(false);
			    MultiDungeonManager.Instance.SetActivePvPTagInfosPause(false);
            } else {
                Destroy(SkillObj);
            }
        }

        ani.Stop();
        ResetCasting();
        ResetSkillActive();
        ResetMoveable();
        if (fd.mPlayerType == PlayerType.Player) {
			CameraEffect.StopCameraEffect(false);
		}
    }

    public void ResetCasting() {
        // Stopping CastingCheck means a pending cast never fires its skill; castingSkillIndex goes
        // back to -1.
        StopCoroutine("CastingCheck");
        IsCasting = false;
        castingSkillIndex = -1;
    }

    public void ResetSkillActive() {
        // Stopping the coroutine skips its own SkillActiveDone, so that method is called here to
        // clear IsSkillActive and lift a charged-skill pause.
        StopCoroutine("SkillActiveCheck");
        skillActiveTime = 0;
        SkillActiveDone();
    }

    public void ResetMoveable() {
        StopCoroutine("MoveableCheck");
        moveableTime = 0;
        IsMoveAble = true;
    }
    #region Animation
    public void animationPlayAndCrossFadeQueued(CrossFadeTestData cfd) {
        // Plays the clip either as a cross-fade that starts now or as a plain play, as the job's
        // data says; null data does nothing.
        if(cfd == null) { return; }

        string aniName = cfd.AnimationName;
        float fadeLength = cfd.FadeLength;

        if ( cfd.IsCrossFade == true ) {
            AnimationCrossFadeQueued( aniName, fadeLength, QueueMode.PlayNow );
        } else {
            AnimationPlay( aniName );
        }
    }

    public void StopAnimation() {
        // Stops skill animation while a skill is active, leaving the two move-while-active clips
        // running.
        if(IsSkillActive && !ani.IsPlaying("Fig_Acv_04") && !ani.IsPlaying("Fig_Acv_06")) {
            ani.Stop();
        }
    }
    #endregion Animation

    #region Skill
    public bool IsAbleSkill(int skillIndex, E_ItemJob itemJob = E_ItemJob.ALL) {
        // Returns true when the slot holds no skill or no weapon is equipped; otherwise the
        // skill's class must match the job through BaseJob.Compare or equal itemJob.
        ActiveSkillInfoData activeInfo = GetActiveSkill(skillIndex);
        Active skill = activeInfo != null ? activeInfo.Skill : null;
        if (skill != null && fd.mWeaponItemInfo != null) {
            if(BaseJob.Compare(skill.E_Class, fd.CharacterJob) || skill.E_Class == itemJob) {
                return true;                
            } else {
                return false;
            }
        } else {
            return true;
        }
    }

    public string GetSkillIcon(int skillIndex) {
        ActiveSkillInfoData active = GetActiveSkill(skillIndex);
        if (active != null) {
            return active.Skill.Icon;
        }

        return string.Empty;
    }

    public void BarrierDmg() {
        // Flashes the barrier on a hit; barrierDmgBlink does the fading.
        if(barrier) {
            StartCoroutine("barrierDmgBlink");
        }

    }
    public void BarrierDestroy() {
        // Plays the disappear clip and adds AnimationEndAutoDestroy so the object is removed when
        // that clip ends.
        if(barrier) {
            Constants.Log("배리어 삭제");
            barrier.animation.Stop();
            barrier.animation.Play("Mag_Skill_06_disappear");
            barrier.AddComponent<AnimationEndAutoDestroy> ();
        }
    }
    #endregion Skill

    #region 쿨타임 초기화
    public void ResetCooltime() {
        // Clears every slot's cooldown and removes the barrier and buff effects; it runs on
        // mission start and end, on revive and on level load.
        mSkillCoolDownDic.Clear();
        BarrierDestroy();
        buffDestroy();
    }
    #endregion 쿨타임 초기화

    /// AI가 사용 가능한 스킬을 검사합니다.
    public bool IsSkillAbleIndex(out int skillIndex) {
        // Scans the first three slots in order and returns the first that is ready, matches the
        // job, has a weapon and has enough mana; a dash skill that can't dash ends the search with
        // false.
        skillIndex = 0;

        if(IsSkillActive || !playerMovement.isControllable || playerAnimation.IsCantMoveStatus) {
            return false;
        }

        for (int i = 0; i < 3; i++) {
            // The alive and not-disabled test does not depend on i, so it gives the same result on
            // each pass.
            if (playerHealth.IsDie == false && playerAnimation.IsKnockDown == false && playerAnimation.IsStun == false && playerAnimation.IsFrozen == false) {
                ActiveSkillInfoData active = GetActiveSkill(i);
                if (active != null) {
                    if (active.Skill.Icon == "Fig_Acv_01" && playerAnimation.IsDashAble() == false) {
                        return false;
                    }

                    if (getSkillCooldown(i) == 0) {
                        if (BaseJob.Compare(active.Skill.E_Class, e_Class) || active.Skill.E_Class == E_ItemJob.ALL) {
                            // 무기 장착의 여부를 파악해 오류를 사전에 방지한다.
                            if (weaponItem != null) {
                                int needMana = active.GetRealNeedMP(playerHealth);
                                // Mana is compared as an int, which truncates CurMana: with 9.7
                                // mana, a cost of 10 fails and a cost of 9 passes.
                                bool hasMp = needMana <= (int)playerHealth.CurMana;
                                if(hasMp) {
                                    skillIndex = i;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    #region 버프 이펙트 삭제
    private void buffDestroy() {
        // Removes the buff effect object and clears the status buff; does nothing when no buff
        // effect exists.
        if (buffEffect) {
            Constants.Log("버프 이펙트 삭제");
            buffEffect.animation.Stop();
            Destroy(buffEffect);
            status.ResetSkillBuff();
        }
    }
    #endregion 버프 이펙트 삭제

    private bool activeSkill(ActiveSkillInfoData active, int skillIndex, bool isMultiJoystickPlay = false, bool isAutoAttack = false) {
        // Checks run in a fixed order: not dead, knocked down, stunned or frozen; a skill in the
        // slot; cooldown 0; class matches job; weapon equipped; setting data found; enough mana.
        // The first failing check logs, shows a notice for the local or joystick player, and
        // returns false.
        if (playerHealth.IsDie == false && playerAnimation.IsKnockDown == false && playerAnimation.IsStun == false && playerAnimation.IsFrozen == false) {
            if(active == null) {
                active = GetActiveSkill(skillIndex);
            }

            if (active != null) {
                if(getSkillCooldown(skillIndex) == 0) {
					if (BaseJob.Compare(active.Skill.E_Class, e_Class) || active.Skill.E_Class == E_ItemJob.ALL) {
                        if (weaponItem != null) {
                            SkillSettingData skillSettingData = SkillManager.Instance.GetSkillSettingData(active.Skill.Icon);
                            if(skillSettingData != null) {
                                int needMana = active.GetRealNeedMP(playerHealth);
                                bool hasMp = needMana <= (int)playerHealth.CurMana;
                                if(hasMp) {
									// With auto-targeting on for the local player, a normal skill
									// not held by input first looks for a target. If none is found
									// it fires at once unless this is an auto attack; if a target
									// is found the skill goes to TargetMove and this call returns
									// false.
									if (fd.mPlayerType == PlayerType.Player) {
										if (autoTargeting != null) {
											if (OptionManager.Instance.AutoTargeting || autoTargeting.IsAutoAttack) {
												if (!playerInput.IsPressed && !active.IsBarrier && !active.Skill.IsBuffActive) {
													if (!autoTargeting.TargetFind(false)) {
														if (!isAutoAttack) { return skillAttack(active, skillIndex, skillSettingData, false); }
													} else {
														autoTargeting.TargetMove(new AutoTargeting.MoveCheckData(active, skillIndex, skillSettingData));
													}
												} else {
													// Held input, barrier skills and buff skills fire
													// without targeting and stop any running targeting.
													autoTargeting.StopTargeting();
													return skillAttack(active, skillIndex, skillSettingData, false);
												}
											} else {
												return skillAttack(active, skillIndex, skillSettingData, false);
											}
										} else {
											return skillAttack(active, skillIndex, skillSettingData, false);
										}
									} else {
										// Other characters go straight to skillAttack with the
										// joystick flag.
										return skillAttack(active, skillIndex, skillSettingData, false, isMultiJoystickPlay);
									}
                                } else {
									if (fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay) {
										NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A399));
									}
									Constants.LogError("MP가 부족합니다.");
                                    Constants.LogError("MP is low");
                                    Constants.Log("SkillIndex: " + skillIndex);
                                    Constants.Log("SkillName: " + active.Skill.Icon);
                                }
                            } else {
                                Constants.LogError("스킬 셋팅값이 존재하지 않습니다.");
                                Constants.LogError("skill setting value does not exist.");
                                Constants.Log("SkillIndex: " + skillIndex);
                                Constants.Log("SkillName: " + active.Skill.Icon);
                            }
                        } else {
							if (fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay) {
								Constants.LogError("무기를 장착하지 않았습니다");
							}
						}
					} else {
						if (fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay) {
							NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A398));
						}
						Constants.LogError("직업이 달라서 스킬을 사용할 수 없습니다.");
                        Constants.LogError("The job is not available. can't use skill");
                        Constants.Log("SkillIndex: " + skillIndex);
                        Constants.Log("SkillName: " + active.Skill.Icon);
                    }
                } else {
					if (fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay) {
						NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A397));
					}
					Constants.LogError("현재 쿨타임이므로 스킬 사용이 불가능합니다.");
                    Constants.LogError("cooltime. can't use skill");
                    Constants.Log("CoolDown: " + getSkillCooldown(skillIndex));
                    Constants.Log("SkillIndex: " + skillIndex);
                }
            } else {
                Constants.Log("해당 스킬은 존재하지 않습니다.");
                Constants.Log("not find skill");
                Constants.Log("SkillIndex: " + skillIndex);
            }
        } else {
			if (fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay) {
				NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A395));
			}
		}

        return false;
    }


    private IEnumerator AnimationStop(UniRx.Tuple<float, string> t) {
        // Ends a looping skill clip after the given seconds; Item1 is the time and Item2 the clip
        // name.
        yield return new WaitForSeconds(t.Item1);
        ani.Stop(t.Item2);
    }

    private IEnumerator SkillActiveCheck(float activeTime) {
        // Keeps IsSkillActive true for activeTime seconds counted in deltaTime; a charged skill
        // pauses the game and the PvP tag info for that span, and SkillActiveDone undoes the
        // pause.
        IsSkillActive = true;
        // 충전 공격인 경우 Pause.
        if(SkillObj != null && SkillObj.name.Contains("Acv_07")) {
			CharacterManager.Instance.GamePause(true);
			MultiDungeonManager.Instance.SetActivePvPTagInfosPause(true);
		}
		while (true) {
            
            if (skillActiveTime >= activeTime) {
                skillActiveTime = 0;
                break;
            }
            
            skillActiveTime += Time.deltaTime;
            yield return null;
        }
        SkillActiveDone();
    }

    private void SkillActiveDone() {
        // Shared end of a skill, used both on normal expiry and by ResetSkillActive.
        if (SkillObj != null && SkillObj.name.Contains("Acv_07")) {
            CharacterManager.Instance.GamePause(false);
			MultiDungeonManager.Instance.SetActivePvPTagInfosPause(false);
		}
        IsSkillActive = false;
    }

    /// <summary>
    /// Elapsed seconds of MoveableCheck, kept as a field so ResetMoveable can zero it.
    /// </summary>
    private float moveableTime = 0; // 이동 불가 시간
    private IEnumerator MoveableCheck(float moveAbleTime) {
        // Locks movement until moveAbleTime seconds have passed; for example, 0.5 seconds at 60
        // frames per second is about 30 frames.
        IsMoveAble = false;
        while (true) {
            if (moveableTime >= moveAbleTime) {
                moveableTime = 0;
                break;
            }

            moveableTime += Time.deltaTime;
            yield return null;
        }
        IsMoveAble = true;
    }

    private IEnumerator CastingCheck(UniRx.Tuple<ActiveSkillInfoData, int, string, bool> tuple) {
        // Marks the slot as casting and plays the casting clip. After the skill's CastingTime it
        // calls ActiveSkillPlayer with castingSkill true and the same skill data to fire the
        // skill, then clears the casting state.
        ActiveSkillInfoData active = tuple.Item1;
        float castingTime = active.Skill.CastingTime;
        int skillIndex = tuple.Item2;
        string castingAniName = tuple.Item3;
		bool isMultiJoystickPlay = tuple.Item4;

		float deltaTime = 0f;
        castingSkillIndex = skillIndex;
        IsCasting = true;

        animationPlayAndCrossFadeQueued(fd.CharacterBaseJob.GetCrossFadeData(castingAniName));

		while (true) {
            if(deltaTime >= castingTime) {
                // IsCasting is still true at this point, which makes skillAttack skip starting
                // another cast.
                ActiveSkillPlayer(skillIndex, true, active);
                ResetCasting();
                break;
            }

            deltaTime += Time.deltaTime;
            yield return null;
        }
    }

    #region Animation
    // 애니메이션 이름으로 해당 애니메이션에 대한 애니메이션 레이어 지정
    private void setAnimationLayer(string strAni, int layer) {
        if(ani[strAni] != null) {
            ani[strAni].layer = layer;
        } else {
            Constants.LogWarning(fd.CharacterName, ": " + strAni + " 라는 애니메이션을 찾을 수 없습니다");
        }
    }

    private void setAnimationWarpMode(string strAni, WrapMode wrapMode) {
        if (ani[strAni] != null) {
            ani[strAni].wrapMode = wrapMode;
        } else {
            Constants.LogWarning(fd.CharacterName, ": " + strAni + " 라는 애니메이션을 찾을 수 없습니다");
        }
    }

    private void setAnimationNomallizedSpeed(string strAni, float speed) {
        if (ani[strAni] != null) {
            ani[strAni].normalizedSpeed = speed;
        } else {
            Constants.LogWarning(fd.CharacterName, ": " + strAni + " 라는 애니메이션을 찾을 수 없습니다");
        }
    }

    private void AnimationPlay(string strAni) {
        // The play helpers silently skip names with no clip, unlike the setters above, which log a
        // warning.
        if(ani[strAni] != null) {
            ani.Play(strAni);
        }
    }

    private void AnimationPlayQueued(string strAni) {
        if(ani[strAni] != null) {
            ani.PlayQueued(strAni);
        }
    }

    private void AnimationCrossFade(string strAni, float fadeLength) {
        if(ani[strAni] != null ) {
            ani.CrossFade(strAni, fadeLength);
        }
    }

    private void AnimationCrossFadeQueued(string strAni, float fadeLength, QueueMode queueMode) {
        if (ani[strAni] != null) {
            ani.CrossFadeQueued(strAni, fadeLength, queueMode);
        }
    }
    #endregion Animation

    #region Skill CoolDown
    private float getSkillCooldown(int index) {
        // A missing slot reads as 0, which means ready.
        return (!mSkillCoolDownDic.ContainsKey(index)) ? 0f : mSkillCoolDownDic[index];
    }

    private void setSkillCooldown(int index, float coolTime) {
        // An existing slot is updated, or removed once the time reaches 0 or less. A new slot is
        // added and its countdown coroutine started, so only the first set for a slot starts
        // CoolDownCheck.
        if (mSkillCoolDownDic.ContainsKey(index)) {
            if (coolTime > 0f) {
                mSkillCoolDownDic[index] = coolTime;
            } else {
                mSkillCoolDownDic.Remove(index);
            }
        } else {
            mSkillCoolDownDic.Add(index, coolTime);
            StartCoroutine("CoolDownCheck", index);
        }
    }

    private IEnumerator CoolDownCheck(int CooldownIndex) {
        // coolDown keeps the starting time as the divisor for progress: with 6 seconds total and 3
        // left, OnChangeCoolTime gets 0.5. Each frame subtracts deltaTime; once the slot is
        // removed getSkillCooldown reads 0, the final 0 is reported and the loop ends.
        float coolDown = getSkillCooldown(CooldownIndex);

        bool isMultiJoystickPlay = MultiDungeonManager.Instance.IsJoystickMultiPlayer(transform);

        while (true) {
			setSkillCooldown(CooldownIndex, getSkillCooldown(CooldownIndex) - Time.deltaTime);
            if (getSkillCooldown(CooldownIndex) <= 0f) {
                if(OnChangeCoolTime != null) {
                    OnChangeCoolTime(CooldownIndex, 0f);
                }
                break;
            }

            if(OnChangeCoolTime != null) {
				OnChangeCoolTime (CooldownIndex, getSkillCooldown (CooldownIndex) / coolDown);
			}
            yield return null;
        }
    }
    #endregion Skill CoolDown
    private IEnumerator barrierLoopChange() {
        // Waits for the appear clip to end, then starts the loop clip.
        while (true) {
            if(barrier.animation.IsPlaying("Mag_Skill_06_appear") == false) {
                barrier.animation.Play("Mag_Skill_06_loop");
                break;
            }
            yield return null;
        }
    }
    private IEnumerator barrierDmgBlink() {

        StopCoroutine("barrierDmgBlink");
        Constants.Log("배리어 대미지");
        // Without a stored material nothing happens. Otherwise the tint rises from 0.5 past 1 at
        // 7.5 per second, then falls below 0.5 and snaps back to 0.5; each half takes about 0.07
        // seconds.
        if(barrierMat == null) {
            yield break;
        }

        barrierMat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
        float color = 0;
        int phase = 0;
        while (true) {
            switch (phase) {
                case 0:
                    color = color + 7.5f * Time.deltaTime;
                    if(color > 1) {
                        phase = 1;
                    }
                    break;
                case 1:
                    color = color - 7.5f * Time.deltaTime;
                    if(color < 0.5f) {
                        barrierMat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
                        yield break;
                    }
                    break;
            }
            barrierMat.SetColor("_TintColor", new Color(color, color, color));
            yield return null;
        }
    }
}
