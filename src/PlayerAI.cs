/*
 * Runs an AI-controlled character one step per frame through the FSM coroutine, which moves
 * between searching, attacking and escaping. Helper coroutines add skill points, re-roll targets
 * and arm counter skills as health falls. In support mode the character follows the real player,
 * picks enemies from EnemyManager, teleports or dashes back when it falls behind, and shows
 * emoticons on a child sprite built in Awake. In fight mode it targets the object tagged "Player"
 * and draws random actions from the sectors unlocked so far. Init must run after Awake and before
 * the distance and timing properties are read, because it loads mAIPlayerData, which those
 * properties read. The state, target and isPlayAction fields are shared by the step methods and
 * the coroutines they start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Manager;
using Script.Data.Skill;
using AIActionData;
using Script.GameSystem.Manager;
using Psystem = System;

public class PlayerAI : TargetAbleBase
{
    #region Variables
    /// <summary>
    /// Escape compares squared distance against the square of this value, so a target more than 5
    /// units away (for example 6 units, 36 &gt; 25) gets a dash instead of a walk.
    /// </summary>
    public const float DashEscapeDistance = 5f;
    /// <summary>
    /// Dot-product threshold for facing. Move walks toward a target only when the dot product is
    /// above 0.7, and walks away from a dangerous target only when it is below -0.7.
    /// </summary>
    private const float FORWARD_DAMP = 0.7f;

    /// <summary>
    /// Number of seconds the real player must stay at the same position before checkStay shows the
    /// yawning emoticon.
    /// </summary>
    private const float TIME_FOR_PLAYER_STAY = 10f;
    /// <summary>
    /// Minimum number of seconds between sad emoticons while the real player is dead.
    /// checkDeadPlayer moves timeForPlayerDead forward by this amount each time it fires.
    /// </summary>
    private const float TIME_FOR_PLAYER_DEAD = 10f;
    /// <summary>
    /// Radius around the portal that triggers the Go emoticon. checkPortal compares it squared, so
    /// 6 becomes 36.
    /// </summary>
    private const float DISTANCE_BETWEEN_PLAYER_AND_PORTAL = 6f;
    /// <summary>
    /// Minimum number of seconds between warning emoticons from checkTrap.
    /// </summary>
    private const float TIME_FOR_TRAP = 8f;

    /// <summary>
    /// Current transform to approach or attack. It equals home when the AI is only following, and
    /// many branches compare target with home to choose between following and fighting.
    /// </summary>
    private Transform target;
    private AdvancedMovement advancedMovement;
    /// <summary>
    /// In support mode, Search fills this with the transform tagged "Player". In fight mode it is
    /// this character's own transform. It can be null until the first Search runs.
    /// </summary>
    private Transform home;

    /// <summary>
    /// Scratch values reused by LookTarget, Escape, Move and dashToPlayer so they do not allocate
    /// locals every frame.
    /// </summary>
    private Quaternion rot;
    private Vector3 vec;
    private Vector3 dir;
    private float direction;
    private GameObject myGameObject;

    /// <summary>
    /// Backing field for e_AIMode. Assigning through the property also updates playerAttack.IsPVP.
    /// </summary>
    private E_AIMode e_aiMode = E_AIMode.PlayerFight;

    private PlayerAttack playerAttack;
    private PlayerHealth playerHealth;
    private PlayerHealth targetHealth;

    private PlayerAnimation playerAnimation;
    private PlayerAnimation targetAnimation;

    private SkillAnimation skillAnimation;
    private ChainComboAnimation comboAnimation;

    private CharacterStatus characterStatus;

    private tk2dSpriteAnimator emoticonAniSprite;
    private float sqrDistance;

    /// <summary>
    /// Set once Init has run. OnLevelWasLoaded schedules WaitForReset only after that.
    /// </summary>
    private bool initCheck = false;
    private CharacterController controller;

    [HideInInspector]
    public int[] AICode;

    /// <summary>
    /// True while the atk or Idle coroutine is running. Attack returns early while it is set, so no
    /// second action starts on top of the first.
    /// </summary>
    private bool isPlayAction = false;
    /// <summary>
    /// Loaded in Init from the job-based index. Every forwarding property below reads it, so those
    /// properties need Init to have succeeded first.
    /// </summary>
    private AIData.AIPlayerData mAIPlayerData;

    /// <summary>
    /// Wind-up timer for ATK. It grows only while the target is in range and in front of the
    /// character, and it resets to 0 when the target leaves range, falls behind the character, or
    /// an attack fires.
    /// </summary>
    private float attackAbleDeltaTime = 0f;

    private State state;

	/// <summary>
	/// Highest sector unlocked in fight mode. It starts at 1, and Attack raises it by one after
	/// each random action until it reaches 3.
	/// </summary>
	private int Sector = 1;

    /// <summary>
    /// Support-mode skill budget. IncreaseSkillPoint adds to it on a timer, and ATK spends one
    /// point for each random skill that starts.
    /// </summary>
    private int skillUsePoint = 0;
    /// <summary>
    /// Blocks BuffSetting from stacking a second buff while one is active.
    /// </summary>
    private bool isBuff = false;

    private GameObject emoticonGO;

    /// <summary>
    /// Counter-skill pairs. Attack and the CountSkill action pick the first entry whose weaponType
    /// matches this character's weaponType.
    /// </summary>
    public List<CountSkill> CounterSkillList = new List<CountSkill>();

    /// <summary>
    /// Read in Init from the sector-1 data for AICode[0], in fight mode only.
    /// </summary>
    private AIActionData.SectorBase.E_SectorChar weaponType;

    /// <summary>
    /// Set by CountSkillHPCheck each time health drops into a new tenth, and cleared once Attack's
    /// counter branch tries a skill.
    /// </summary>
    private bool countAble = false;
    /// <summary>
    /// Selects the counter skill: 0 means SkillCode1 and 1 means SkillCode2.
    /// </summary>
    private int countIndex = 0;

    /// <summary>
    /// Start time (realtimeSinceStartup) and cooldown of the last successful SkillCode2 cast.
    /// Attack refuses another SkillCode2 until the cooldown has passed.
    /// </summary>
    private float countActiveTime = 0f;
    private float countSkillCoolTime = 0f;

    /// <summary>
    /// Last real-player HP that Search has seen. With Initiative 1, a drop below this value counts
    /// as the player being hit.
    /// </summary>
    private int tempPlayerHP = 0;

    public static PlayerAI SupportAI;

    /// <summary>
    /// Subscribed to LoadingManager.OnFadeOutEnd in OnLevelWasLoaded. After a fade it shows Warning
    /// when the real player is below half health and Fun otherwise. For example, 49 of 100 gives 49
    /// &lt; 50, so Warning; a MaxHealth of 101 gives a threshold of 50.5, so 50 also shows Warning.
    /// </summary>
    private void checkPlayerHP()
    {
        if (e_AIMode == E_AIMode.PlayerSupport && mRealPlayerHealth != null)
        {
            if ((int)mRealPlayerHealth.CurHealth < (int)mRealPlayerHealth.MaxHealth * 0.5f)
            {
                PlayEmoticon(SectorBase.E_SectorChar23.Warning);
            }
            else
            {
                PlayEmoticon(SectorBase.E_SectorChar23.Fun);
            }
        }
    }

    private float timeForPlayerStay = 0f;
    private bool isStay_;

    private Vector3 posPlayer;

    /// <summary>
    /// Called every FSM frame in support mode. Any change in home's position stores the new
    /// position, restarts the timer and clears isStay. Once home has been still for
    /// TIME_FOR_PLAYER_STAY seconds, isStay becomes true once and stays true until home moves, so
    /// the yawn plays once per idle stretch.
    /// </summary>
    private void checkStay()
    {
        if (posPlayer != home.position)
        {
            posPlayer = home.position;
            timeForPlayerStay = Time.time;

            isStay = false;
        }
        else if (!isStay_)
        {
            isStay = timeForPlayerStay + TIME_FOR_PLAYER_STAY <= Time.time;
        }
    }

    /// <summary>
    /// Write-only property. The emoticon plays only when the value changes from false to true, so
    /// setting true again while already true does nothing.
    /// </summary>
    private bool isStay
    {
        set
        {
            if (isStay_ != value)
            {
                isStay_ = value;

                if (isStay_)
                {
                    PlayEmoticon(SectorBase.E_SectorChar23.Yawning);
                }
            }
        }
    }

    private float timeForPlayerDead = 0f;

    /// <summary>
    /// Rate-limited sad emoticon. If the player is dead at t = 3, the emoticon shows and the next
    /// one is allowed at t ≥ 13. Search calls this only when it finds nothing to target.
    /// </summary>
    private void checkDeadPlayer()
    {
        if (mRealPlayerHealth != null && mRealPlayerHealth.IsDie && timeForPlayerDead <= Time.time)
        {
            timeForPlayerDead = Time.time + TIME_FOR_PLAYER_DEAD;
            PlayEmoticon(SectorBase.E_SectorChar23.Sad);
        }
    }

    private Transform tfPortal;

    /// <summary>
    /// The portal counts as open when its first child is active, so the portal transform needs at
    /// least one child. Passing false to PlayEmoticon means an emoticon already showing is left
    /// alone, so calling this every frame does not restart the animation.
    /// </summary>
    private void checkPortal()
    {
        if (tfPortal != null && tfPortal.GetChild(0).gameObject.activeSelf)
        {
            if ((tfPortal.position - home.position).sqrMagnitude < DISTANCE_BETWEEN_PLAYER_AND_PORTAL * DISTANCE_BETWEEN_PLAYER_AND_PORTAL)
            {
                PlayEmoticon(SectorBase.E_SectorChar23.Go, false);
            }	
        }
    }

    private float timeForTrap = 0f;

    /// <summary>
    /// Shows the warning emoticon at most once per TIME_FOR_TRAP seconds, using the same
    /// next-allowed-time pattern as checkDeadPlayer.
    /// </summary>
    private void checkTrap()
    {
        if (timeForTrap <= Time.time)
        {
            timeForTrap = Time.time + TIME_FOR_TRAP;
            PlayEmoticon(SectorBase.E_SectorChar23.Warning);
        }
    }

    /// <summary>
    /// Boss remembered by findMonster and cleared on every non-town level load.
    /// </summary>
    private EnemyObjectData eodBoss;

    /// <summary>
    /// True only when the current target is that boss and its attack component reports an active
    /// skill. Move, LookTarget and Attack then switch to keeping away from it and facing away.
    /// </summary>
    private bool isBossSkill
    {
        get
        {
            return eodBoss != null && target == eodBoss.m_Transform && eodBoss.m_EnemyAttack != null && eodBoss.m_EnemyAttack.IsSkillActive;
        }
    }

    private PlayerHealth realPlayerHealth;
    /// <summary>
    /// Cached lazily from CharacterManager. While the cache is still null, every get tries the
    /// lookup again, so callers check the result for null.
    /// </summary>
    public PlayerHealth mRealPlayerHealth
    { 
        get
        {
            if (realPlayerHealth == null)
            {
                realPlayerHealth = CharacterManager.Instance.m_PlayerHealth;
            }

            return realPlayerHealth;
        }
    }

    /// <summary>
    /// Invoked by Resurrection when a handler is set.
    /// </summary>
    public BlockIgnore blockIgnore;

	private Script.Data.Skill.Passive partyPassiveSKill;

    #endregion

    #region Properties
    public Transform Target
    {
        get
        {
            return target;
        }

        set
        {
            target = value;
        }
    }

    /// <summary>
    /// The setter uses playerAttack, so it needs Awake to have run. PlayerFight turns IsPVP on, and
    /// any other mode turns it off.
    /// </summary>
    public E_AIMode e_AIMode
    {
        get
        {
            return e_aiMode;
        }

        set
        {
            e_aiMode = value;
            if (e_aiMode == E_AIMode.PlayerFight)
            {
                playerAttack.IsPVP = true;
            }
            else
            {
                playerAttack.IsPVP = false;
            }
        }
    }

    public PlayerHealth mPlayerHealth
    {
        get
        {
            return playerHealth;
        }
    }

    /// <summary>
    /// Reads the level from the FriendData component cached in Awake.
    /// </summary>
    public int Level
    {
        get
        {
            return fd.CharacterLevel;
        }
    }

    /// <summary>
    /// This property and the ones after it forward to mAIPlayerData, which stays null until Init
    /// loads it.
    /// </summary>
    public float AttackDistance
    {
        get
        {
            return mAIPlayerData.AttackDistance;
        }
    }

    public float SearchDistance
    {
        get
        {
            return mAIPlayerData.SearchDistance;
        }
    }

    public float EscapeDistance
    {
        get
        {
            return mAIPlayerData.EscapeDistance;
        }
    }

    public float AIPlayerMinDistance
    {
        get
        {
            return mAIPlayerData.AIPlayerMinDistance;
        }
    }

    public float PlayerDistance
    {
        get
        {
            return mAIPlayerData.PlayerDistance;
        }
    }

    public float ResetPositionDistance
    {
        get
        {
            return mAIPlayerData.ResetPositionDistance;
        }
    }

    public float SkillPointIncreaseTime
    {
        get
        {
            return mAIPlayerData.SkillPointIncreaseTime;
        }
    }

    public int SkillPointIncreaseValue
    {
        get
        {
            return mAIPlayerData.SkillPointIncreaseValue;
        }
    }

    /// <summary>
    /// Leash radius for dashing back to the player. For example, a PlayerDistance of 4 gives 6: the
    /// FSM dashes when home is farther than 6, and IsNearRange uses 4.5.
    /// </summary>
    public float DashToPlayerDistance
    {
        get
        {
            return mAIPlayerData.PlayerDistance + 2f;
        }
    }

    public int Initiative
    {
        get
        {
            return mAIPlayerData.Initiative;
        }
    }

    public float AttackAbleTime
    {
        get
        {
            return mAIPlayerData.AttackAbleTime;
        }
    }
    #endregion

    /// <summary>
    /// Loop flag for FSM and TargetChange. StopAI, OnDisable and death all clear it.
    /// </summary>
    private bool alive = true;

    private FriendData fd;
    public FriendData mFriendData
    {
        get
        {
            return fd;
        }
    }

    /// <summary>
    /// Caches the sibling components and builds the emoticon child from the "Emoticon" effect. The
    /// child sits at the local origin with unit scale and stays hidden until PlayEmoticon or Attack
    /// shows it.
    /// </summary>
    void Awake()
    {
        advancedMovement = GetComponent<AdvancedMovement>();
        playerAnimation = GetComponent<PlayerAnimation>();
        skillAnimation = GetComponent<SkillAnimation>();
        comboAnimation = GetComponent<ChainComboAnimation>();
        playerHealth = GetComponent<PlayerHealth>();
        playerAttack = GetComponent<PlayerAttack>();
        characterStatus = GetComponent<CharacterStatus>();
        controller = GetComponent<CharacterController>();

        fd = GetComponent<FriendData>();
        
        myGameObject = gameObject as GameObject;
		
        emoticonGO = Instantiate(CharacterManager.Instance.GetEffects("Emoticon")) as GameObject;
        emoticonGO.transform.parent = CachedTransform;
        emoticonGO.transform.localPosition = Vector3.zero;
        emoticonGO.transform.localScale = Vector3.one;
        emoticonGO.name = "Emoticon";

        emoticonAniSprite = emoticonGO.GetComponentInChildren<tk2dSpriteAnimator>();
        emoticonGO.SetActive(false);
    }
	
	/// <summary>
	/// onGoToTitle
	/// 타이틀화면으로 갈 경우
	/// Datamanager와는 별개로 존재하는 ai객체입니다.
	/// datamanager는 데이타만 관리하는 녀석이라, gc가 잘 안먹혀서 destroy(object)로 죽입니다.
	/// </summary>
    private void onGoToTitle()
    {
        if (myGameObject)
        {
            Destroy(myGameObject);
        }
    }

    /// <summary>
    /// Clearing alive makes the FSM and TargetChange loops end at their next check.
    /// </summary>
    void OnDisable()
    {
        alive = false;
    }

    /// <summary>
    /// With isFirst, or when no data is loaded yet, this loads the AI data, greets the player,
    /// registers SupportAI and applies the party passive. Otherwise it only reapplies the passive
    /// while the character is alive. It then resets the state to Search and starts four coroutines
    /// by name.
    /// </summary>
    public void Init(bool isFirst)
    {
        initCheck = true;

        // Stopping first keeps repeated Init calls from running a second copy of each named
        // coroutine.
        StopAI();

		int iAIPlayerIndex = 0;

        //friend가 아니면 처음만 들어온다
        if (isFirst || mAIPlayerData == null)
        {
            #region 처음만 들어옴

            int job = (int)CharacterManager.Instance.CharacterJob.e_Job;
            int aijob = (int)(fd.CharacterJob);

            // Combines the player's job and the AI's job. For example, player job 2 and AI job 3
            // give index 23.
            iAIPlayerIndex = (job * 10) + aijob;
			mAIPlayerData = AIDataManager.Instance.GetAIPlayerData(iAIPlayerIndex);

            PlayEmoticon(SectorBase.E_SectorChar23.Hi);

            if (e_AIMode == E_AIMode.PlayerSupport)
            {
                SupportAI = this;
            }

			partyPassiveSKill = fd.PartyPassiveSkill;

			applyPartyPassiveSkill();
            #endregion
        }
        else if (mPlayerHealth.IsDie == false)
        {
            applyPartyPassiveSkill();
        }

        // When the lookup fails, this logs and returns before any coroutine starts, so the AI
        // stays stopped. On the non-first path the logged index is still 0.
        if (mAIPlayerData == null)
        {
			Constants.LogError(new object[]{ "AI Player Data가 없습니다: ", iAIPlayerIndex });
            return;
        }

        alive = true;
        state = State.Search;
        isPlayAction = false;
        countAble = false;

        if (mRealPlayerHealth != null)
        {
            // Baseline for the hit detection used with Initiative 1 in Search.
            tempPlayerHP = (int)mRealPlayerHealth.CurHealth;
        }

        // The coroutines are started by string name so that StopAI's StopCoroutine(string) calls
        // can stop them.
        StartCoroutine("FSM");
		
        StartCoroutine("IncreaseSkillPoint");
        // Runs in both modes, but only the fight-mode branch of Attack reads countAble.
        StartCoroutine("CountSkillHPCheck");
        StartCoroutine("TargetChange");

        // Fight mode takes its weapon type from the sector-1 entry for AICode[0]. That weapon type
        // selects the CountSkill entry used later.
        if (e_AIMode == E_AIMode.PlayerFight)
        {
            Sector1 myAction = AIDataManager.Instance.GetAIActionData(1, AICode[0]) as Sector1;
            if (myAction != null)
            {
                weaponType = myAction.e_Sector;
            }
            else
            {
                Constants.LogError(new object[] { "AI Sector1 값을 찾을 수 없습니다. code: ", AICode[0] });
            }
        }
    }

    /// <summary>
    /// Stops only the four coroutines started by name. Coroutines started from an IEnumerator, such
    /// as atk, BuffSetting and Idle, keep running.
    /// </summary>
    public void StopAI()
    {
        alive = false;
        StopCoroutine("FSM");
        StopCoroutine("IncreaseSkillPoint");
        StopCoroutine("TargetChange");
        StopCoroutine("CountSkillHPCheck");
        comboAnimation.StopAIAttack();
        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
    }

    /// <summary>
    /// A town load destroys the AI. Any other load clears the boss, points the target back at home,
    /// re-enables the controller, schedules a reset, rebinds the fade handler and looks up the
    /// portal.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (LoadingManager.LevelIsTown)
        {
            Destroy(gameObject);
        }
        else
        {
            #region 맵 로드시 변경
            eodBoss = null;

            // home can still be null at this point if Search has never run.
            target = home;
            controller.enabled = true;

            if (initCheck == true)
            {
                StartCoroutine("WaitForReset");
            }

            // Keeps a single handler across non-town scene loads; OnDestroy removes it.
            LoadingManager.OnFadeOutEnd -= checkPlayerHP;
            LoadingManager.OnFadeOutEnd += checkPlayerHP;

            findPortal();
            #endregion
        }
    }

    /// <summary>
    /// Waits 0.2 s and then calls ResetPosition, so a support AI is placed next to wherever the
    /// player's transform is at that moment.
    /// </summary>
    private IEnumerator WaitForReset()
    {
        yield return new WaitForSeconds(0.2f);
        ResetPosition();
    }

    /// <summary>
    /// Unsubscribing stops LoadingManager from calling checkPlayerHP on a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        LoadingManager.OnFadeOutEnd -= checkPlayerHP;

        if (e_AIMode == E_AIMode.PlayerSupport)
        {
            SupportAI = this;
        }
    }

    /// <summary>
    /// Tries the "Portal" tag first and the "EF_Portal" name second. If both fail, tfPortal is
    /// null, which turns checkPortal off.
    /// </summary>
    private void findPortal()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Portal");

        if (go == false)
        {
            go = GameObject.Find("EF_Portal");
        }

        if (go)
        {
            tfPortal = go.transform;
        }
        else
        {
            tfPortal = null;
        }
    }

    #region FSM

    /// <summary>
    /// Each loop pass is one frame. Death stops movement, reapplies the passive and ends the loop.
    /// While the character is knocked down or stunned, it skips the state step and LookTarget, but
    /// the break-fall, busy-idle and support leash checks below still run.
    /// </summary>
    protected IEnumerator FSM()
    {
        alive = true;

        while (alive)
        {
            if (playerHealth.IsDie)
            {
                alive = false;
                
				advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
				
				applyPartyPassiveSkill();
				
                break;
            }

            #region 모든 상황에서 예외 조건

            if ( playerAnimation.IsKnockDown == false && playerAnimation.IsStun == false )
            {
                switch (state)
                {
                    case State.Escape:
                        Escape();
                        break;
                    case State.Search:
                    case State.EscapeSearch:
                        Search();
                        break;
                    case State.Attack:
                    case State.EscapeAttack:
                        Attack();
                        break;
                }

                LookTarget();
            }
			
            #endregion

            #region 추가 재기

            //재기가 가능한 상황이다
            if (playerAnimation.IsBreakFallAble)
            {
                // Started on playerAnimation, so this coroutine belongs to that component and not
                // to this AI.
                playerAnimation.StartCoroutine("BreakFall", 0.5f);
            }

            #endregion

            #region 스킬 or 동작

            //공격중
            if ( isOtherActing() )
            {
                // While an attack, skill or cast is running, the movement component is held in
                // Idle.
                advancedMovement.SetState = AdvancedMovement.State.Idle;
            }

            #endregion

            // Leash for support mode. The teleport check comes first, so a large gap teleports
            // instead of dashing. For example, with ResetPositionDistance 15 and
            // DashToPlayerDistance 6, a gap of 20 teleports and a gap of 10 dashes. Escape,
            // skills, knockdown and dash cooldown all skip the leash.
            if (e_AIMode == E_AIMode.PlayerSupport && home)
            {
                if (state != State.Escape && !skillAnimation.IsSkillActive && !playerAnimation.IsKnockDown && !playerAnimation.DashCoolDownCheck)
                {
                    Vector3 Distance = (home.position - CachedTransform.position);

                    if (Distance.sqrMagnitude > ResetPositionDistance * ResetPositionDistance)
                    {
                        ResetPosition();
                    }
                    else if ((home.position - CachedTransform.position).sqrMagnitude > DashToPlayerDistance * DashToPlayerDistance)
                    {
                        dashToPlayer();
                    }
                }

                checkStay();
                checkPortal();
            }

            yield return null;
        }
        alive = false;
    }

    #endregion

    #region 특수상황 스테이트
    /// <summary>
    /// True when home is within DashToPlayerDistance minus 1.5. For example, a PlayerDistance of 4
    /// gives 4.5 units, or 20.25 when squared.
    /// </summary>
    public bool IsNearRange()
    {
        return (home.position - CachedTransform.position).sqrMagnitude <= (DashToPlayerDistance - 1.5f) * (DashToPlayerDistance - 1.5f);
    }
    #endregion

    #region 서치 스테이트

    /// <summary>
    /// Resolves home lazily and follows it while the target is home. It then chooses a target by
    /// mode: support mode looks for enemies, and fight mode always targets the tagged player.
    /// </summary>
    protected void Search()
    {
        if (!home)
        {
            if (e_AIMode == E_AIMode.PlayerSupport)
            {
                if (GameObject.FindWithTag("Player") != null)
                {
                    home = GameObject.FindWithTag("Player").transform;
                }
            }
            else if (e_AIMode == E_AIMode.PlayerFight)
            {
                home = CachedTransform;
            }
        }

        // Move runs here only while following. When an enemy is the target, Attack handles
        // movement.
        if (target == home)
        {
            Move();
        }

        if (e_AIMode == E_AIMode.PlayerSupport)
        {
            Transform findLook = null;
            // Nothing is targeted while the real player is missing or dead. findLook stays null,
            // which sends the AI home and triggers checkDeadPlayer.
            if (mRealPlayerHealth != null && mRealPlayerHealth.IsDie == false)
            {
                // Initiative 0 searches on every frame that has no dash cooldown.
                if (Initiative == 0) //소극적인 경우 왔다갔다 할때 가까운 놈쳐서 상관없다.
                {
                    if (playerAnimation.DashCoolDownCheck == false)
                    {
                        findLook = findMonster();
                    }
                }
                else if (Initiative == 1) //공격적일때는 플레이어가 공격하거나 플레이어가 맞을때만 공격하는 친구들을 찾는다.
                {
                    // Raising tempPlayerHP on heals first means a heal never looks like a hit. For
                    // example, temp 80 and a heal to 90 set temp to 90; a hit down to 70 then
                    // gives 90 > 70, which triggers a search and sets temp to 70.
                    if (tempPlayerHP < (int)mRealPlayerHealth.CurHealth)
                    {
                        tempPlayerHP = (int)mRealPlayerHealth.CurHealth;
                    }

                    if (CharacterManager.Instance.m_PlayerAnimation.AttackCheck() || tempPlayerHP > (int)mRealPlayerHealth.CurHealth)
                    {
                        tempPlayerHP = (int)mRealPlayerHealth.CurHealth;
                        findLook = findMonster();
                    }
                }
            }

            if (findLook)
            {
                target = findLook;
                // Keeps the escape variant when the AI was already in EscapeSearch.
                state = state == State.EscapeSearch ? State.EscapeAttack : State.Attack;
            }
            else
            {
                target = home;
                checkDeadPlayer();
            }
        }
        else if (e_AIMode == E_AIMode.PlayerFight)
        {
            // Fight mode re-reads the tagged player every Search. If that player is dead the
            // target falls back to home, but the state still becomes Attack.
            target = GameObject.FindWithTag("Player").transform;
            targetHealth = target.GetComponent<PlayerHealth>();
            targetAnimation = target.GetComponent<PlayerAnimation>();

            if (targetHealth && targetHealth.IsDie)
            {
                target = home;
            }

            state = State.Attack;
        }
    }

    /// <summary>
    /// Filters the enabled enemies to those within SearchDistance, skips entries with no AI or a
    /// dead AI, records any boss, and then returns either the nearest or a random one. Returns null
    /// when there is no EnemyManager or nothing is in range.
    /// </summary>
    private Transform findMonster(bool isRandom = false)
    {
        Transform trans = null;
        if (EnemyManager.Instance)
        {
            List<Transform> enemies = new List<Transform>();
            List<EnemyObjectData> l = EnemyManager.Instance.EnableEnemyList.FindAll(delegate(EnemyObjectData a)
                {
                    if (a.m_Transform != null)
                    {
                        if ((a.m_Transform.position - CachedTransform.position).sqrMagnitude <= SearchDistance * SearchDistance)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            );

            if (l != null)
            {
                foreach (EnemyObjectData eod in l)
                {
                    if (eod.m_AI == null || eod.m_AI.IsDie)
                    {
                        continue;
                    }

                    // With more than one boss in range, the last one in list order is the one
                    // remembered.
                    if (eod.m_AI.IsBoss && eodBoss != eod)
                    {
                        eodBoss = eod;
                    }

                    enemies.Add(eod.m_Transform);
                }

                // Any enemy with a smaller squared distance replaces the current pick. On a tie
                // the earlier enemy is kept.
                float curDistance = 99999f;
                
                if (isRandom)
                {
                    if (enemies.Count > 0)
                    {
                        // UnityEngine.Random.Range with int arguments excludes the maximum, so
                        // every index from 0 to Count - 1 can be chosen.
                        trans = enemies[Random.Range(0, enemies.Count)];
                    }
                }
                else
                {
                    foreach (Transform enemyTransform in enemies)
                    {
                        float frontDistance = (enemyTransform.position - CachedTransform.position).sqrMagnitude;

                        if (frontDistance < curDistance)
                        {
                            curDistance = frontDistance;
                            trans = enemyTransform;
                        }
                    }
                }
            }
        }
        return trans;
    }

    #endregion

    #region 이동 관련
    /// <summary>
    /// Uses hysteresis. The AI starts walking when facing the target (dot &gt; 0.7) and beyond the
    /// stop radius, and stops only inside the radius minus 0.5. For example, with AttackDistance 3
    /// it walks beyond 3 (9 squared) and stops within 2.5 (6.25). Between those it keeps its
    /// current motion. The stop radius is AIPlayerMinDistance while following home.
    /// </summary>
    protected void Move()
    {
        if ( !isOtherActing() && playerAnimation.DashCoolDownCheck == false )
        {
            float targetDistance;
            float attackDistance;

            // A null target falls back to home. If home is also null, the check below fails and
            // the AI stops.
            if (!target)
            {
                target = home;
            }

            if (target && playerAnimation.IsKnockDown == false && playerHealth.IsDie == false && playerAnimation.IsStun == false)
            {
                Vector3 Distance = (target.position - CachedTransform.position);
                targetDistance = Distance.sqrMagnitude;

                dir = (target.position - CachedTransform.position).normalized;
                // Cosine of the angle between facing and the direction to the target: 1 means
                // straight ahead and -1 means directly behind.
                direction = Vector3.Dot(dir, CachedTransform.forward);

                attackDistance = 0f;
                
                // Evasion branch. LookTarget turns the AI away from a skill-casting boss or an
                // invincible opponent, so walking forward while the dot is below -0.7 moves it
                // away until it is past EscapeDistance minus 0.5.
                if (isBossSkill || (e_AIMode == E_AIMode.PlayerFight && targetAnimation && targetAnimation.IsInvincible))
                {
                    if (direction < -FORWARD_DAMP && targetDistance < EscapeDistance * EscapeDistance)
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
                    }
                    else if (targetDistance > (EscapeDistance - 0.5f) * (EscapeDistance - 0.5f))
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                    }
                }
                else
                {
                    attackDistance = (target != home ? AttackDistance : AIPlayerMinDistance);

                    if (direction > FORWARD_DAMP && targetDistance > attackDistance * attackDistance)
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
                    }
                    else if (targetDistance < (attackDistance - 0.5f) * (attackDistance - 0.5f))
                    {
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                    }
                }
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

    #endregion

    #region LookTarget
    /// <summary>
    /// Turns the AI only when it is not attacking, casting, using a skill or dashing. The y
    /// component is removed so it turns only around the vertical axis. At 60 fps the Slerp factor
    /// is about 0.17 per frame.
    /// </summary>
    protected void LookTarget()
    {
        if (CachedTransform != null && target && !playerAnimation.AttackCheckMovement() && !skillAnimation.IsSkillActive && !skillAnimation.IsCasting && !playerAnimation.IsDash())
        {
            // In the evasion cases the vector is reversed so the AI faces away, which is what lets
            // Move's forward step increase the distance.
            if (isBossSkill || (e_AIMode == E_AIMode.PlayerFight && targetAnimation && targetAnimation.IsInvincible))
            {
                vec = CachedTransform.position - target.position;
            }
            else
            {
                vec = target.position - CachedTransform.position;
            }
            vec.y = 0;

            // Quaternion.LookRotation needs a non-zero direction, so the AI keeps its rotation
            // when standing exactly on the target.
            if (vec != Vector3.zero)
            {
                rot = Quaternion.LookRotation(vec);
                CachedTransform.rotation = Quaternion.Slerp(CachedTransform.rotation, rot, Time.deltaTime * 10f);
            }
        }
    }
    #endregion

    #region 공격
    /// <summary>
    /// Early exits in order: a dead opponent, evasion, a running action or dash or combo or cast,
    /// and an active skill. Only after these does the range check choose between counter skills,
    /// random sector actions, plain attacks or approaching.
    /// </summary>
    protected void Attack()
    {
        // In fight mode, a dead opponent stops the AI and sends it home. The next Search checks
        // the opponent again.
        if (e_AIMode == E_AIMode.PlayerFight && targetHealth && targetHealth.IsDie)
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            target = home;
            return;
        }

        // Evasion takes over from attacking whenever the AI can move and no skill of its own is
        // active.
        if( ( !playerAnimation.IsCantMoveStatus && !skillAnimation.IsSkillActive ) &&
            ( isBossSkill || (e_AIMode == E_AIMode.PlayerFight && targetAnimation && targetAnimation.IsInvincible)) )
        {
            Move();
            return;
        }

        if (isPlayAction ||
            playerAnimation.IsDash() ||
            comboAnimation.IsAIComboPlay ||
            skillAnimation.IsCasting)
        {
            return;
        }

        // During its own skill the AI moves only if that skill allows movement, and otherwise
        // waits.
        if (skillAnimation.IsSkillActive == true)
        {
            if (skillAnimation.IsSkillActiveMoveAble() == true)
            {
                Move();
            }
            return;
        }

        if ( target && target != home )
        {
            sqrDistance = (target.position - CachedTransform.position).sqrMagnitude;
            if (sqrDistance < AttackDistance * AttackDistance)
            {
                if (e_AIMode == E_AIMode.PlayerFight)
                {
                    // 플레이어 AI이면 스킬 상황과 일반 상황을 분리한다. 스킬 상황 일때만 콤보 공격을 한다.
                    if (countAble)
                    {
                        //공격
                        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                        // Takes the first counter pair for this weapon type.
                        CountSkill cs = CounterSkillList.Find(delegate(CountSkill a)
                        {
                            if (a.weaponType == weaponType)
                            {
                                return true;
                            }
                            return false;
                        }
                        );

                        // SkillCode2 has its own cooldown. For example, a cast at 100.0 with
                        // RealCoolTime 8 blocks it until 108. Returning here leaves countAble set,
                        // so the attempt repeats next frame.
                        if (countIndex == 1 && Time.realtimeSinceStartup - countActiveTime < countSkillCoolTime)
                        {
                            return;
                        }

                        int code = (countIndex == 0) ? cs.SkillCode1 : cs.SkillCode2;

                        ActiveSkillInfoData asid = new ActiveSkillInfoData(new DCharSkillLevel(code));

                        if (asid != null)
                        {
                            bool checkSkillIsWork = skillAnimation.ActiveSkillPlayer(0, false, asid);

                            // countAble is cleared whether or not the skill started, so each
                            // health threshold gives at most one counter attempt.
                            countAble = false;

                            // The cooldown is recorded only when SkillCode2 actually started.
                            if (checkSkillIsWork && countIndex == 1)
                            {
                                countActiveTime = Time.realtimeSinceStartup;
                                countSkillCoolTime = asid.RealCoolTime;
                            }
                        }
                        else
                        {
                            Constants.LogError(new object[] { "카운터 스킬 코드가 잘못되었습니다: ", code });
                            countAble = false;
                        }
                    }
                    else
                    {

                        // NGUITools.RandomRange includes both ends, so this picks any sector from
                        // 1 to Sector.
                        int choiceSector = NGUITools.RandomRange(1, Sector);
                        SectorBase mySector = AIDataManager.Instance.GetAIActionData(choiceSector, AICode[choiceSector - 1]);

                        SectorBase.E_SectorChar23? EmoticonIndex = null;
                        Constants.Log(new object[] { "Unlock Sector: ", Sector });
                        Constants.Log(new object[] { "Current Sector: ", choiceSector });

                        // Only sectors 2 and 3 carry an emoticon, so sector-1 actions show none.
                        switch(choiceSector)
                        {
                            case 2:
                                Sector2 data2 = mySector as Sector2;
                                EmoticonIndex = data2.e_Sector;
                                break;
                            case 3:
                                Sector3 data3 = mySector as Sector3;
                                EmoticonIndex = data3.e_Sector;
                                break;
                            default:
                                break;
                        }

                        // Shows the emoticon directly instead of through PlayEmoticon, which would
                        // refuse outside support mode.
                        if (EmoticonIndex.HasValue)
                        {
                            if (emoticonGO.activeSelf)
                            {
                                emoticonGO.animation.Stop();
                                emoticonGO.animation.Play();
                            }
                            else
                            {
                                emoticonGO.SetActive(true);
                            }

                            // The sprite clip is looked up by the enum name, so the clip names
                            // have to match the E_SectorChar23 names.
                            emoticonAniSprite.Play(EmoticonIndex.ToString());   
                        }
                            
                        // Picks one action uniformly from the sector's list, so the list must not
                        // be empty.
                        SectorBase.E_Action myAction = mySector.e_ActionList[Random.Range(0, mySector.e_ActionList.Count)];
                        switch(myAction)
                        {
                            case SectorBase.E_Action.Atk:
                                {
                                    Constants.Log(new object[] { SectorBase.E_Action.Atk });
                                    // atk keeps retrying ATK every frame until an attack fires,
                                    // and holds isPlayAction until then.
                                    StartCoroutine(atk());

                                }
                                break;
                            case SectorBase.E_Action.AtkSkill:
                                {
                                    // Passes isSkill true, so in fight mode ATK tries a random
                                    // skill and falls back to a combo with -1. The count of 2 is
                                    // not used on that path.
                                    StartCoroutine(atk(true, 2));
                                    Constants.Log(new object[] { SectorBase.E_Action.AtkSkill });
                                }
                                break;
                            case SectorBase.E_Action.BackDash:
                                {
                                    Constants.Log(new object[] { SectorBase.E_Action.BackDash });
                                    // Same call as the Dash action, with the second argument
                                    // negated.
                                    playerAnimation.Dash(0.4f, -9f, 0f);
                                }
                                break;
                            case SectorBase.E_Action.A101:
                                {   //버프
                                    // BuffSetting does nothing when the sector gives no duration
                                    // or a buff is already active.
                                    StartCoroutine(BuffSetting(mySector.A101));

                                    if (mySector.A101.Atk != null) { Constants.Log(new object[] { "101: ", mySector.A101.Atk }); }
                                    if (mySector.A101.Def != null) { Constants.Log(new object[] { "101: ", mySector.A101.Def }); }
                                    if (mySector.A101.Duration != null) { Constants.Log(new object[] { "101: ", mySector.A101.Duration }); }
                                }
                                break;
                            case SectorBase.E_Action.A102:
                                {
                                    switch (mySector.A102.Use)
                                    {
                                        case "HP":
                                            // Heals 20% of max health, rounded. For example,
                                            // MaxHealth 250 heals 50.
                                            int iHealthAmount = Mathf.RoundToInt((int)playerHealth.MaxHealth * 0.2f);
                                            playerHealth.AdjustCurrentHealth(iHealthAmount);
                                            break;
                                    }

                                    Constants.Log(new object[] { "102: ", mySector.A102.Use });
                                }
                                break;
                            case SectorBase.E_Action.A103:
                                {   //제어
                                    switch (mySector.A103.Action)
                                    {
                                        case "CharDown": //쓰러트림
                                            // Sets this character's own knockdown flag, so the FSM
                                            // skips its state steps while the flag is set.
                                            playerAnimation.IsKnockDown = true;
                                            break;
                                        case "Idle": //기절
                                            // Idle holds isPlayAction for 2 s, which blocks any
                                            // new action.
                                            StartCoroutine(Idle(2f));
                                            break;
                                    }

                                    Constants.Log(new object[] { "103: ", mySector.A103.Action });
                                }
                                break;

                            case SectorBase.E_Action.CountSkill:
                                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                                // Unlike the counter branch, which builds a new
                                // ActiveSkillInfoData, this action fetches SkillCode1's info from
                                // SkillManager.
                                ActiveSkillInfoData aisd = NonCreateSingleton<SkillManager>.Instance.GetSkillInfo<ActiveSkillInfoData>(CounterSkillList.Find(delegate(CountSkill a)
                                    {
                                        if (a.weaponType == weaponType)
                                        {
                                            return true;
                                        }
                                        return false;
                                    }
                                    ).SkillCode1);

                                bool ab = skillAnimation.ActiveSkillPlayer(0, false, aisd);
                                
                                if (ab)
                                {
                                    Constants.Log(new object[]{ "CountSkill Complete" });
                                }

                                Constants.Log(new object[] { AIActionData.SectorBase.E_Action.CountSkill });
                                break;
                            case SectorBase.E_Action.Dodge:
                                Constants.Log(new object[] { SectorBase.E_Action.Dodge });
                                //회피

                                break;
                            case SectorBase.E_Action.Dash:
                                Constants.Log(new object[] { SectorBase.E_Action.Dash });
                                playerAnimation.Dash(0.4f, 9f, 0f);
                                break;
                            case SectorBase.E_Action.Skill:
                                Constants.Log(new object[] { SectorBase.E_Action.Skill });
                                StartCoroutine(atk(true));
                                break;
                        }

                        // Unlocks sectors one at a time. The first action comes from sector 1, the
                        // next can come from 1 or 2, and later ones from 1 to 3.
                        if (Sector < 3)
                        {
                            Sector++;
                        }
                    }
                }
                else //일반
                {
                    // Support mode tries a plain ATK on every frame the target is in range.
                    ATK();
                }
            }
            else
            {
                // Out of range, so the wind-up resets and the AI approaches.
                attackAbleDeltaTime = 0f;
                Move();
            }
        }
        else
        {
            // No enemy target, so the AI goes back to searching and keeps the escape variant.
            state = state == State.EscapeAttack ? State.EscapeSearch : State.Search;
            attackAbleDeltaTime = 0f;
            Move();
        }
    }

    /// <summary>
    /// Retries ATK each frame until it fires, or until the character is knocked down, dead or
    /// stunned. isPlayAction stays true for that whole time.
    /// </summary>
    private IEnumerator atk(bool isSkill = false, int cnt = -1)
    {
        isPlayAction = true;

        while (!ATK(isSkill, cnt) && playerAnimation.IsKnockDown == false && playerHealth.IsDie == false && playerAnimation.IsStun == false)
        {
            yield return null;
        }

        isPlayAction = false;
    }

    /// <summary>
    /// Returns true only on the frame an attack or skill is issued. For example, with
    /// AttackAbleTime 1.0 at 60 fps, about 60 in-range frames with the target in front (dot &gt;
    /// 0.3) pass before the attack.
    /// </summary>
    private bool ATK(bool isSkill = false, int comboCnt = -1)
    {
        // A dead real player clears the target and blocks the attack in both modes.
        if (mRealPlayerHealth != null && mRealPlayerHealth.IsDie)
        {
            target = null;
            return false;
        }

        // While busy, this returns false and leaves the wind-up timer unchanged.
        if (comboAnimation.IsAIComboPlay == false && !skillAnimation.IsSkillActive && !skillAnimation.IsCasting && !playerAnimation.IsCantMoveStatus)
        {
            if (target && target != home)
            {
                sqrDistance = (target.position - CachedTransform.position).sqrMagnitude;

                if (sqrDistance < AttackDistance * AttackDistance)
                {
                    dir = (target.position - CachedTransform.position).normalized;
                    float direction = Vector3.Dot(dir, CachedTransform.forward);

                    if (direction > 0.3f)
                    {
                        attackAbleDeltaTime += Time.deltaTime;

                        //AI 공격딜레이
                        if (attackAbleDeltaTime >= AttackAbleTime)
                        {
                            attackAbleDeltaTime = 0f;
                            
                            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);

                            // Support mode spends a skill point only when a random skill starts.
                            // Otherwise, or with no points left, it uses a combo of the attack
                            // type from the AI data.
                            if(e_aiMode == E_AIMode.PlayerSupport)
                            {
                                if (skillUsePoint > 0)
                                {
                                    if (skillAnimation.RandomAIActive() && !skillAnimation.IsCasting)
                                    {
                                        if (Initiative == 0)
                                        {
                                            PlayEmoticon(SectorBase.E_SectorChar23.Berserk);
                                        }
                                        skillUsePoint--;
                                    }
                                    else
                                    {
                                        comboAnimation.AIAttackRandomCombo(mAIPlayerData.getAttackType());
                                    }
                                }
                                else
                                {
                                    comboAnimation.AIAttackRandomCombo(mAIPlayerData.getAttackType());
                                }
                            }
                            else if (e_aiMode == E_AIMode.PlayerFight)
                            {
                                // A fight-mode skill attempt falls back to a combo with -1 when no
                                // random skill fires.
                                if (isSkill)
                                {
                                    if (!skillAnimation.RandomAIActive() && !skillAnimation.IsCasting)
                                    {
                                        comboAnimation.AIAttackRandomCombo(-1);
                                    }
                                }
                                else
                                {
                                    comboAnimation.AIAttackRandomCombo(comboCnt);
                                }
                            }
                            return true;
                        }
                        else
                        {
                            Move();
                        }
                    }
                    else
                    {
                        attackAbleDeltaTime = 0f;
                        Move();
                    }
                }
                else
                {
                    attackAbleDeltaTime = 0f;
                    Move();
                }
            }
            else
            {
                // This path always sets Search, even when the AI was in EscapeAttack.
                state = State.Search;
                attackAbleDeltaTime = 0f;
                Move();
            }
        }
        return false;
    }
    #endregion

    #region Escape

    /// <summary>
    /// Heads toward the target, or toward home when there is no target. Beyond DashEscapeDistance
    /// it snaps to face the target and dashes. Within a squared distance of 0.1 (about 0.32 units)
    /// it stops and switches to EscapeSearch. In between it walks forward.
    /// </summary>
    protected void Escape()
    {
        if (isOtherActing())
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            return;
        }

        if (!target)
        {
            target = home;
        }

        if (target && playerAnimation.IsKnockDown == false && playerHealth.IsDie == false && playerAnimation.IsStun == false)
        {
            vec = (target.position - CachedTransform.position);
            float targetDistance = vec.sqrMagnitude;

            if (targetDistance > DashEscapeDistance * DashEscapeDistance)
            {
				if (vec != Vector3.zero)
				{
					rot = Quaternion.LookRotation(vec);
					CachedTransform.rotation = rot;
				}
				
                playerAnimation.Dash(0.4f, 9f, 0f);
            }
            else if (targetDistance > 0.1f)
            {
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.forward);
            }
            else
            {
                state = State.EscapeSearch;
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
            }
        }
        else
        {
            advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
        }
    }

    #endregion

    #region ETC (etc functions)
    /// <summary>
    /// Shared busy check used by FSM, Move and Escape: an attack movement, an active skill or a
    /// cast.
    /// </summary>
    private bool isOtherActing()
    {
        return (playerAnimation.AttackCheckMovement() || skillAnimation.IsSkillActive || skillAnimation.IsCasting);
    }

    /// <summary>
    /// Returns the colliders inside the outer sphere but not inside the inner one. For example,
    /// radii 2 and 5 give the shell between 2 and 5. List.Remove removes one match per inner
    /// collider.
    /// </summary>
    private List<Collider> GetDonut(Vector3 pos, float InnerRadius, float OuterRadius)
    {
        List<Collider> lc = new List<Collider>(Physics.OverlapSphere(pos, OuterRadius));

        Collider[] cInnerRadius = Physics.OverlapSphere(pos, InnerRadius);

        foreach (Collider c in cInnerRadius)
        {
            lc.Remove(c);
        }

        return lc;
    }
    #endregion

    /// <summary>
    /// Support mode places the AI at the player plus (0.5, 2, -0.5) with the player's rotation. In
    /// both modes it cancels combos and skills, clears the wind-up and returns to Search.
    /// </summary>
    public void ResetPosition()
    {
        if (e_AIMode == E_AIMode.PlayerSupport)
        {
            CachedTransform.position = new Vector3(CharacterManager.Instance.PlayerTransform.position.x + 0.5f, CharacterManager.Instance.PlayerTransform.position.y + 2f, CharacterManager.Instance.PlayerTransform.position.z - 0.5f);
            CachedTransform.rotation = CharacterManager.Instance.PlayerTransform.rotation;
        }

        comboAnimation.StopAIAttack();
        skillAnimation.SkillCancel();

        attackAbleDeltaTime = 0f;
        state = State.Search;
    }

    /// <summary>
    /// Invincibility is applied only while this character is alive.
    /// </summary>
    public void SetInvincible(float time)
    {
        if (mPlayerHealth != null && mPlayerHealth.IsDie == false)
        {
            playerAnimation.SetInvincible(time);
        }
    }

    /// <summary>
    /// Snaps to face home and dashes. It cancels the current combo and skill first, then resets the
    /// wind-up and returns to Search.
    /// </summary>
    private void dashToPlayer()
    {
        vec = (home.position - CachedTransform.position);

        if (vec != Vector3.zero)
        {
            rot = Quaternion.LookRotation(vec);
            CachedTransform.rotation = rot;
        }

        comboAnimation.StopAIAttack();
        skillAnimation.SkillCancel();
        playerAnimation.Dash(0.4f, 9f, 0f);

        attackAbleDeltaTime = 0f;
        state = State.Search;
    }

    /// <summary>
    /// Fight mode exits immediately. Support mode restarts itself by name after each wait, so
    /// StopAI can still stop the chain. For example, time 10 and value 1 add one point every 10 s.
    /// </summary>
    private IEnumerator IncreaseSkillPoint()
    {
        if (e_AIMode == E_AIMode.PlayerSupport)
        {
            yield return new WaitForSeconds(SkillPointIncreaseTime);
            skillUsePoint += SkillPointIncreaseValue;
            StartCoroutine("IncreaseSkillPoint");
        }
    }

    /// <summary>
    /// In support mode, re-rolls the target every 5 s while alive is true.
    /// </summary>
    private IEnumerator TargetChange()
    {
        while (alive && e_AIMode == E_AIMode.PlayerSupport)
        {
            yield return new WaitForSeconds(5f);
            targetChange();
        }
    }

    /// <summary>
    /// The roll is 1 to 140 inclusive. Values 1–45 (about 32%) keep the target, 46–75 (21%) take
    /// the attacker of this character, 76–100 (18%) take a random nearby enemy, and 101–140 (29%)
    /// take whoever attacks the player.
    /// </summary>
    private void targetChange()
    {
        int iRandom = NGUITools.RandomRange(1, 140);

        if (iRandom <= 45)
        {
            Constants.Log(new object[] { "타겟 고정" });
        }
        else if (iRandom <= 75)
        {   //내 캐릭터를 바라보는 타겟 획득
            // Switches to this character's attacker only if that attacker is still alive.
            if (playerAttack.AttackerTF && !playerAttack.AttackerTF.GetComponent<AI>().IsDie)
            {
                Target = playerAttack.AttackerTF;
                Constants.Log(new object[] { "타겟 고정" });
            }
        }
        else if (iRandom <= 100)
        {   //주위에 랜덤 타겟
            // Can set the target to null when nothing is in range. Attack's no-target path then
            // returns the AI to Search.
            target = findMonster(true);
        }
        else
        {   //플레이어가 바라보는 타겟 획득
            PlayerAttack pa = CharacterManager.Instance.Player.GetComponent<PlayerAttack>();
            if (pa && pa.AttackerTF)
            {
                target = pa.AttackerTF;
                Constants.Log(new object[] { "플레이어 공격하는 타겟지정" });
            }
        }
    }

    /// <summary>
    /// Atk, Def and Duration are nullable. The buff adds whichever of Atk and Def are present,
    /// waits for Duration, then subtracts the same amounts. isBuff prevents overlapping buffs.
    /// </summary>
    private IEnumerator BuffSetting(SectorBase.Action101 buff)
    {
        if (buff.Duration == null || isBuff)
        {
            yield break;
        }

        if (buff.Atk != null)
        {
            characterStatus.FinalStatus.PlusATK((int)buff.Atk);
        }
        if (buff.Def != null)
        {
            characterStatus.FinalStatus.PlusDEF((int)buff.Def);
        }

        isBuff = true;
        yield return new WaitForSeconds((float)buff.Duration);

        if (buff.Atk != null)
        {
            characterStatus.FinalStatus.PlusATK(-(int)buff.Atk);
        }
        if (buff.Def != null)
        {
            characterStatus.FinalStatus.PlusDEF(-(int)buff.Def);
        }

        isBuff = false;
    }

    /// <summary>
    /// Blocks new actions and stops forward movement for the given number of seconds.
    /// </summary>
    private IEnumerator Idle(float duration)
    {
        isPlayAction = true;
        advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
        yield return new WaitForSeconds(duration);
        isPlayAction = false;
    }

    public delegate void BlockIgnore();

    /// <summary>
    /// Tracks health in tenths. When the health ratio first falls below hpcheck, hpcheck drops to
    /// the new tenth, a counter skill is chosen by a weighted roll and countAble is set. For
    /// example, full health starts at 0.9; falling to 0.85 gives 0.8 and skill1Percent 98; falling
    /// to 0.25 gives 0.2 and 92%.
    /// </summary>
    private IEnumerator CountSkillHPCheck()
    {
        // Max health is read once, so later changes to the maximum are not reflected.
        int maxHealth = (int)playerHealth.MaxHealth;
        float ratio = (int)playerHealth.CurHealth / (float)maxHealth;
        float hpcheck = 0.9f;

        if( ratio >= 0.9f )
        {
            hpcheck = 0.9f;
        }
        else
        {
            // Floors to a tenth. For example, a ratio of 0.57 gives 0.5.
            hpcheck = Mathf.FloorToInt(ratio * 10f) * 0.1f; //0.9 or below
        }

        while (true)
        {
            ratio = (int)playerHealth.CurHealth / (float)maxHealth;
            
            if( hpcheck > ratio )
            {
                hpcheck = Mathf.FloorToInt(ratio * 10f) * 0.1f; //0.9 or below

                // The lower the tenth, the lower the SkillCode1 chance: 100 - (10 - tenths). At
                // 0.5 this is 95%.
                int skill1Percent = 100 - (10 - Mathf.FloorToInt(hpcheck * 10f));

                if (NGUITools.RandomRange(1, 100) <= skill1Percent)
                {
                    countIndex = 0;
                }
                else
                {
                    countIndex = 1;
                }
                
                Constants.Log(new object[]{ ratio });
                Constants.Log(new object[] { skill1Percent, "%" });
                Constants.Log(new object[] { countIndex });
                countAble = true;
                // Below 10% health the last counter is armed and the loop ends, so no further
                // thresholds are checked.
                if (ratio < 0.1f)
                {
                    break;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Support mode only. Resets the position, starts the revive coroutine and invokes blockIgnore
    /// if a handler is set.
    /// </summary>
    public void Resurrection()
    {
        if (e_AIMode == E_AIMode.PlayerSupport && playerAnimation != null)
        {
            ResetPosition();
            StartCoroutine("AIResurrection");
            if (blockIgnore != null)
            {
                blockIgnore();
            }
        }
    }

    /// <summary>
    /// Re-enables the controller and movement, waits one physics step, and then waits every frame
    /// until the controller is grounded before playing the revive animation.
    /// </summary>
    private IEnumerator AIResurrection()
    {
        controller.enabled = true;
        advancedMovement.enabled = true;
        yield return new WaitForFixedUpdate();
		
        while(!controller.isGrounded)
        {
            yield return null;
        }
		
        playerAnimation.AIResurrection();
    }

    /// <summary>
    /// Works only in support mode while this character is alive. With isStraight true, an emoticon
    /// already showing restarts with the new clip. With false it is left as it is and the call does
    /// nothing.
    /// </summary>
    public void PlayEmoticon(SectorBase.E_SectorChar23 emoticon, bool isStraight = true)
    {
        if (e_AIMode == E_AIMode.PlayerSupport && !playerHealth.IsDie)
        {
            if (emoticonGO.activeSelf)
            {
                if (isStraight)
                {
                    emoticonGO.animation.Stop();
                    emoticonGO.animation.Play();
                }
                else
                {
                    return;
                }
            }
            else
            {
                emoticonGO.SetActive(true);
            }

            emoticonAniSprite.Play(emoticon.ToString());
        }
    }

	/// <summary>
	/// Only for a support AI whose passive is marked IsParty. It asks the player's CharacterStatus
	/// to ReadStatus, and it is called from Init and again when this AI dies.
	/// </summary>
	private void applyPartyPassiveSkill()
	{
		if (e_AIMode == E_AIMode.PlayerSupport && partyPassiveSKill != null && partyPassiveSKill.IsParty)
		{
			CharacterManager.Instance.m_CharacterStatus.ReadStatus();
		}
	}
	
    #region implements
    /// <summary>
    /// Reports itself as Enemy.
    /// </summary>
    protected override E_TargetType GetMyType()
    {
        return E_TargetType.Enemy;
    }

    public override bool IsAttackAble()
    {
        return IsTargetAble();
    }

    /// <summary>
    /// Always false, so IsAttackAble is also always false.
    /// </summary>
    public override bool IsTargetAble()
    {
        return false;
    }
    #endregion

    /// <summary>
    /// One entry per weapon type. Lookups use the first match.
    /// </summary>
    [System.Serializable]
    public class CountSkill
    {
        public SectorBase.E_SectorChar weaponType;
        public int SkillCode1;
        public int SkillCode2;
    }

    public enum E_AIMode
    {
        PlayerSupport, PlayerFight
    }

    /// <summary>
    /// EscapeSearch and EscapeAttack run the same steps as Search and Attack. Search and Attack's
    /// no-target path carry the escape variant over when they switch state, but ATK and the reset
    /// paths return to plain Search.
    /// </summary>
    private enum State
    {
        Search, Attack, Escape, EscapeSearch, EscapeAttack
    }
}
