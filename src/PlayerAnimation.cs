/*
 * Plays a player character's legacy Animation clips and drives the short scripted moves and status
 * effects that go with them. Init(Animation) sets clip layers and wrap modes, and Init() then
 * caches child materials and passes the Animation to the combo and skill components. After that,
 * callers trigger Run, Idle, Dash, Dmg, Die and Resurrection. Knockdown, stun, frozen, burn and
 * slow are properties whose setters start or stop a coroutine of the same name, and FixedUpdate
 * pushes the CharacterController from the moveDash and move structs that MoveDash and MoveForward
 * fill in. Coroutines are started and stopped by string name, so each string must match its method
 * name exactly.
 */
using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Battle;
using UniRx;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every collaborator is fetched from the same GameObject in Awake, and ani stays null until
/// Init(Animation) is called, so most members need that call first.
/// </summary>
public class PlayerAnimation : MonoBehaviour
{
    /// <summary>
    /// Divisor applied while slowed: walk speed is divided by it in Slow, and dash speed in Dash,
    /// so a 9 dash speed becomes 9 / 5 = 1.8.
    /// </summary>
    private const int SlowSpeed = 5;

    /// <summary>
    /// Invoked by Resurrection right after the revive clip starts, not when it ends; AIResurrection
    /// never invokes it.
    /// </summary>
    public System.Action OnRevive;

    private Animation ani; // 애니메이션 

    /// <summary>
    /// Each clip name must match a clip in the Animation; setAnimationLayer and
    /// setAnimationWarpMode silently skip names that have no clip.
    /// </summary>
    private string idle_Weapon = "Idle_Weapon";    // 평상시 해동안 아무런 조작도 하지 않을때

    private string idle_btl = "Idle_btl";       // 적이 근처에 있을때
    private string run = "Run";                 // 방향키가 입력됐을때
    private string dash = "Dash";               // 회피
    private string dashAttack = "Dash_atk";     // 슈퍼아머
    private string dmg = "Dmg";                 // 데미지를 입었을때
    private string knockDown = "Knockdown";     // 넉다운했을때
    private string knockDownDmg = "Knockdown_Dmg";     // 넉다운했을때
    private string knockDownUp = "Knockdown_Up";// 넉다운후 기상
    /// <summary>
    /// Used only as a prefix: the suffixes F, B, L and R are appended to pick the front, back, left
    /// or right break-fall clip.
    /// </summary>
    private string breakFall = "Breakfall_";    // 넉다운 후 브레이크폴
    private string die = "Die";                 // 죽었을 때
    private string resurrection = "Resurrection";// 부활했을 때

    /// <summary>
    /// Camera axes flattened onto the horizontal plane by SetMoveDir; MoveDash and BreakFall use
    /// them to turn joystick input into a world direction.
    /// </summary>
    private Vector3 forward;
    private Vector3 right = Vector3.zero;

    private Transform cameraTransform;
    private CharacterController controller;
    private Transform myTransform;
    private GameObject myGameObject;

    private PlayerInput playerInput;

    /// <summary>
    /// Set true when MoveDash starts and cleared by FixedUpdate 0.2 s after the dash duration ends;
    /// while true, Dash refuses a new dash and IsDash reports true.
    /// </summary>
    private bool dashCoolDownCheck;
    public bool DashCoolDownCheck
    {
        get { return this.dashCoolDownCheck; }
    }

    /// <summary>
    /// Both structs are fields that FixedUpdate changes in place through field access; copying one
    /// into a local and editing the copy would have no effect on the movement.
    /// </summary>
    private SMoveDash moveDash;
    private SMove move;
    /// <summary>
    /// True from MoveDash's start until FixedUpdate sees the dash duration pass; while set, Run,
    /// Idle_Weapon and Idle_btl leave the current clip alone.
    /// </summary>
    [ReadOnly]
    public bool DashCheck;

    private PlayerMovement playerMovement;
    private AdvancedMovement advancedMovement;
    private ChainComboAnimation comboAnimation;
    private SkillAnimation skillAnimation;
    private PlayerAttack playerAttack;
    private PlayerEffect playerEffect;
    private PlayerHealth playerHealth;

    /// <summary>
    /// Looks up PlayerHealth on first use and caches it, so a missing component yields null on
    /// every read.
    /// </summary>
    private PlayerHealth mPlayerHealth
    {
        get
        {
            if (playerHealth == null)
            {
                playerHealth = GetComponent<PlayerHealth>();
            }

            return playerHealth;
        }
    }

    private PlayerAI playerAI;
    /// <summary>
    /// The lookup happens only for AI characters, so this returns null for a player-controlled
    /// character even if a PlayerAI component is attached.
    /// </summary>
    private PlayerAI mPlayerAI
    {
        get
        {
            if (isAI && playerAI == null)
            {
                playerAI = GetComponent<PlayerAI>();
            }

            return playerAI;
        }
    }

    private FriendData fd;

    [ReadOnly]
    private bool isCantMoveStatus;
    public bool IsCantMoveStatus
    {
        get
        {
            return isCantMoveStatus;
        }
        // Setting true, when an AdvancedMovement exists, also stops its forward movement, cancels
        // any skill and stops the AI attack; setting false only clears the flag.
        set
        {
            isCantMoveStatus = value;
            if (isCantMoveStatus && advancedMovement)
            {
                advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
                // 스킬사용시 이동도 취소
                skillAnimation.SkillCancel();
                comboAnimation.StopAIAttack();
            }
        }
    }

    /// <summary>
    /// Zero means no countdown coroutine is running; SetInvincible and SetSuperArmor rely on this
    /// to decide between starting a coroutine and extending the time.
    /// </summary>
    float invincibleTime;   // 무적시간
    float superArmorTime;   // 슈퍼아머 시간

    [SerializeField]
    [ReadOnly]
    private bool isInvincible = false;  // 무적상태
    public bool IsInvincible
    {
        get { return this.isInvincible; }
    }

    private bool isSuperArmor = false;
    public bool IsSuperArmor
    {
        get { return this.isSuperArmor; }
    }

    public bool IsBarrierSuperArmor { get; set; }

    private bool stopDash = false;

    private bool isKnockDown = false;
    public bool IsKnockDown
    {
        get { return this.isKnockDown; }
        // Entering knockdown is refused while barrier super armor, super armor, stun or frozen is
        // active. For AI characters an emoticon is chosen: if the attacker is tagged Enemy and has
        // a boss AI, the emoticon is Absurd below half health (MaxHealth 1000, CurHealth 400 <
        // 500) and Berserk otherwise; a non-boss attacker always gives Absurd. Leaving knockdown
        // stops StartKnockDown, resets the combo for the local or joystick player, and clears the
        // movement lock and the break-fall flag.
        set
        {
            if (value != isKnockDown)
            {
                if (value)//넉다운 시키는경우
                {
                    if (IsBarrierSuperArmor || isSuperArmor || IsKnockDown || IsStun || IsFrozen)
                        return;
                }

                this.isKnockDown = value;
                if (isKnockDown)
                {
                    if (isAI)
                    {
                        bool isBoss = false;
                        if (playerAttack.AttackerTF != null && playerAttack.AttackerTF.tag == "Enemy")
                        {
                            var aiData = playerAttack.AttackerTF.GetComponent<AI>();
                            if (aiData != null)
                            {
                                isBoss = aiData.IsBoss;
                            }
                        }

                        if (isBoss)
                        {
                            if (mPlayerHealth != null)
                            {
                                if (mPlayerHealth.CurHealth < mPlayerHealth.MaxHealth * 0.5f)
                                {
                                    if (mPlayerAI != null)
                                    {
                                        mPlayerAI.PlayEmoticon(AIActionData.SectorBase.E_SectorChar23.Absurd, true);
                                    }
                                }
                                else
                                {
                                    if (mPlayerAI != null)
                                    {
                                        mPlayerAI.PlayEmoticon(AIActionData.SectorBase.E_SectorChar23.Berserk, true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (mPlayerAI != null)
                            {
                                mPlayerAI.PlayEmoticon(AIActionData.SectorBase.E_SectorChar23.Absurd, true);
                            }
                        }
                    }

                    // The 2 s argument becomes downTime in StartKnockDown, so break fall is
                    // allowed after 1 s and the get-up starts at 2 s.
                    StartCoroutine("StartKnockDown", 2f);
                }
                else
                {
                    StopCoroutine("StartKnockDown");
                    //넉다운 끝날때 콤보코드를 초기화한다.
                    if (fd.mPlayerType == PlayerType.Player ||
                        NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
                    {
                        comboAnimation.ResetCombo();
                    }
                    comboAnimation.combo = false;
                    IsCantMoveStatus = false;
                    IsBreakFallAble = false;
                }
            }
        }
    }

    /// <summary>
    /// Set by BreakFallCoolDown partway through a knockdown and cleared when the knockdown or the
    /// break fall ends.
    /// </summary>
    [ReadOnly]
    public bool IsBreakFallAble;

    private bool isStun = false;
    public bool IsStun
    {
        get { return this.isStun; }
        // Same pattern as knockdown: entering is refused while super armor or another control
        // effect is active, and leaving stops the coroutine, unlocks movement and hides the stun
        // effect.
        set
        {
            if (value != isStun)
            {
                if (value)
                {
                    if (IsBarrierSuperArmor || isSuperArmor || IsKnockDown || IsStun || IsFrozen)
                        return;
                }

                this.isStun = value;
                if (isStun)
                {
                    // The coroutine runs until 2 s pass or until IsStun is cleared from outside,
                    // whichever comes first.
                    StartCoroutine("Stun", 2f);
                }
                else
                {
                    StopCoroutine("Stun");
                    IsCantMoveStatus = false;
                    playerEffect.StunEffect(false);
                }
            }
        }
    }

    private bool isFrozen = false;
    public bool IsFrozen
    {
        get { return this.isFrozen; }
        set
        {
            // Follows the same guard and cleanup as stun, using the iced effect in place of the
            // stun effect.
            if (value != isFrozen)
            {
                if (value)
                {
                    if (IsBarrierSuperArmor || isSuperArmor || IsKnockDown || IsStun || IsFrozen)
                        return;
                }

                this.isFrozen = value;
                if (isFrozen)
                {
                    StartCoroutine("Frozen", 2f);
                }
                else
                {
                    StopCoroutine("Frozen");
                    IsCantMoveStatus = false;
                    playerEffect.IcedEffect(false);
                }
            }
        }
    }

    private bool isBurn = false;
    public bool IsBurn
    {
        get { return this.isBurn; }
        // Unlike stun and frozen, burn has no guard, so it can be applied on top of any other
        // effect.
        set
        {
            if (value != isBurn)
            {
                this.isBurn = value;
                if (isBurn)
                {
                    // Lasts 2.5 s and deals a damage tick every 0.5 s while it runs.
                    StartCoroutine("Burn", 2.5f);
                }
                else
                {
                    StopCoroutine("Burn");
                    playerEffect.BurnEffect(false);
                }
            }
        }
    }

    private bool isSlow = false;
    public bool IsSlow
    {
        get { return this.isSlow; }
        // Turning slow off restores the movement speed through SetMoveSpeed, which undoes the
        // division done at the start of Slow; PlayerMovement is preferred over AdvancedMovement.
        set
        {
            if (value != isSlow)
            {
                this.isSlow = value;
                if (isSlow)
                {
                    StartCoroutine("Slow", 2.5f);
                }
                else
                {
                    StopCoroutine("Slow");
                    if (playerMovement)
                    {
                        playerMovement.SetMoveSpeed();
                    }
                    else if (advancedMovement)
                    {
                        advancedMovement.SetMoveSpeed();
                    }
                    playerEffect.SlowEffect(false);
                }
            }
        }
    }

    /// <summary>
    /// Each burn tick deals 20% of this value, rounded: a BurnDamage of 37 gives 7.4, which rounds
    /// to 7 per tick.
    /// </summary>
    [HideInInspector]
    public int BurnDamage;

    /// <summary>
    /// Set in Init(Animation); true for a null player type, for support players and for league
    /// players.
    /// </summary>
    private bool isAI;


    public float runSpeedScale = 1f;
    public float walkSpeedScale = 1f;

    /// <summary>
    /// Materials from every child renderer, refilled by Init(); DmgBlink, invincibleEffect and
    /// invincible all write _Color on them, with black as the resting value.
    /// </summary>
    private List<Material> matList = new List<Material>();

    private ParticleRenderer dustRenderer;

    private bool dustInit = false;

    /// <summary>
    /// While true, Idle_btl returns at once, so the run clip started by PlayRunUp is not replaced
    /// by battle idle.
    /// </summary>
    private bool isRunUp = false;

    /// <summary>
    /// Once makes the combo reset after a dash happen at most one time per dash, even though
    /// FixedUpdate passes through the post-dash window on several steps.
    /// </summary>
    private struct SMoveDash
    {
        public float DashDuration;
        public float DashSpeed;
        public float DeltaTime;
        public Vector3 TargetDirection;
        public Vector3 Movement;
        public bool IsPlay;
        public bool Once;

        public void Init(float dashDuration, float dashSpeed)
        {
            IsPlay = true;
            DashDuration = dashDuration;
            DashSpeed = dashSpeed;
            DeltaTime = 0.0f;
            TargetDirection = Vector3.zero;
            Movement = Vector3.zero;
            Once = true;
        }
    }

    /// <summary>
    /// MoveForwardState doubles as a cancel flag: StopMove clears it, and a MoveForward still
    /// waiting out its delay then skips Init.
    /// </summary>
    private struct SMove
    {
        public float MoveDuration;
        public float DeltaTime;
        public Vector3 DirectionSpeed;
        public Vector3 Movement;
        public bool IsPlay;
        public bool MoveForwardState;

        public void Init(float moveDuration, Vector3 directionSpeed)
        {
            IsPlay = true;
            MoveDuration = moveDuration;
            DirectionSpeed = directionSpeed;
            DeltaTime = 0.0f;
            Movement = Vector3.zero;
            MoveForwardState = true;
        }
    }

    /// <summary>
    /// Runs before Init(Animation), so it caches only components and leaves ani null.
    /// </summary>
    private void Awake()
    {
        myTransform = transform;
        myGameObject = gameObject;
        controller = GetComponent<CharacterController>();

        playerInput = GetComponent<PlayerInput>();
        playerMovement = GetComponent<PlayerMovement>();
        advancedMovement = GetComponent<AdvancedMovement>();
        playerAttack = GetComponent<PlayerAttack>();
        playerEffect = GetComponent<PlayerEffect>();

        comboAnimation = GetComponent<ChainComboAnimation>();
        skillAnimation = GetComponent<SkillAnimation>();

        fd = GetComponent<FriendData>();

        // Both structs start idle, so FixedUpdate moves nothing until a dash or forward move
        // begins.
        moveDash.IsPlay = move.IsPlay = false;
        move.MoveForwardState = false;

        //레벨 로드가 될때 이벤트 콜
        OnLevelWasLoaded(0);
    }

    /// <summary>
    /// Unity calls this after a level load, and Awake also calls it once. It stops camera effects,
    /// stops this object's managed sounds outside the town and the title level, and re-reads the
    /// camera axes, because the main camera may change with the level.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        //다른 레벨이 로드되면 무조건 한번 꺼줌.
        CameraEffect.StopCameraEffect(true);
        if (!LoadingManager.LevelIsTown && !LoadingManager.LevelIsTitle)
        {
            SoundManager.Instance.StopAllManagedEffect(myGameObject);
        }

        SetMoveDir();
    }


    /// <summary>
    /// Dash example with a 0.4 s duration and a 0.02 s fixed step: while DeltaTime is at most 0.4,
    /// each step moves TargetDirection * 9 * 0.02 = 0.18 units. Between 0.4 and 0.6 s DashCheck is
    /// cleared and the combo is reset once. From 0.6 s the cooldown ends and the dash state goes
    /// idle.
    /// </summary>
    void FixedUpdate()
    {
        if (moveDash.IsPlay)
        {
            moveDash.DeltaTime += Time.fixedDeltaTime;
            if (moveDash.DeltaTime <= moveDash.DashDuration)
            {
                if (!stopDash)
                {
                    moveDash.Movement = (moveDash.TargetDirection * moveDash.DashSpeed);
                    moveDash.Movement *= Time.fixedDeltaTime;
                    if (controller.enabled)
                    {
                        controller.Move(moveDash.Movement);
                    }
                }
            }
            else
            {
                // The 0.2 s after the dash keeps dashCoolDownCheck set, so a new dash can't be
                // chained the instant the old one stops moving.
                if (moveDash.DeltaTime >= moveDash.DashDuration + 0.2f)
                {
                    dashCoolDownCheck = false;
                    stopDash = false;
                    DashCheck = false;
                    moveDash.IsPlay = false;
                    // This return also skips the forward-move block for this one physics step.
                    return;
                }
                else if (moveDash.DeltaTime > moveDash.DashDuration)
                {
                    // In town, or when battle idle is already playing, the combo state is left as
                    // it is.
                    if (!LoadingManager.LevelIsTown && !ani.IsPlaying(idle_btl))
                    {
                        if (moveDash.Once)
                        {
                            // When DashAttack set stopDash, the dash-attack combo is running, so
                            // the combo state must not be reset here.
                            if (!stopDash)
                            {
                                comboAnimation.StopCoroutine("FinishCheck");
                                //콤보코드를 초기화한다.
                                if (fd.mPlayerType == PlayerType.Player ||
                                    NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
                                {
                                    comboAnimation.ResetCombo();
                                }
                                comboAnimation.combo = false;
                                comboAnimation.IsMoveAble = true;
                                comboAnimation.IsAttack = false;
                            }

                            moveDash.Once = false;
                        }
                    }

                    DashCheck = false;
                }
            }
        }

        if (move.IsPlay && move.MoveForwardState)
        {
            move.DeltaTime += Time.fixedDeltaTime;

            // The step that reaches the duration ends the move without moving, so a 0.2 s move at
            // a 0.02 s step gets about nine or ten pushes, depending on float rounding.
            if (move.DeltaTime >= move.MoveDuration)
            {
                move.IsPlay = false;
                return;
            }

            move.Movement = move.DirectionSpeed;
            move.Movement *= Time.fixedDeltaTime;
            if (controller.enabled)
            {
                controller.Move(move.Movement);
            }
        }
    }

    /// <summary>
    /// Falls back to FindWithTag when Camera.main is null. Zeroing y and normalizing removes camera
    /// tilt: a camera looking down at 45° has a forward of (0, -0.707, 0.707), which becomes (0, 0,
    /// 0.707) and then (0, 0, 1).
    /// </summary>
    public void SetMoveDir()
    {
        if (Camera.main != null)
        {
            cameraTransform = Camera.main.transform;
        }
        else
        {
            GameObject cameraObject = GameObject.FindWithTag("MainCamera");
            cameraTransform = cameraObject.transform;
        }

        forward = cameraTransform.TransformDirection(Vector3.forward);
        forward.y = 0.0f;
        forward = forward.normalized;

        right = cameraTransform.TransformDirection(Vector3.right);
        right.y = 0.0f;
        right = right.normalized;
    }

    /// <summary>
    /// In the legacy Animation system a clip on a higher layer overrides lower ones, so idle and
    /// run (-3) give way to damage (-2), then knockdown, break fall and dash (-1), and death and
    /// resurrection (0) override everything. The default wrap mode is Loop, and the listed one-shot
    /// clips are set to Once.
    /// </summary>
    public void Init(Animation anim)
    {
        isAI = fd.mPlayerType == null || fd.mPlayerType == PlayerType.SupportPlayer || fd.mPlayerType == PlayerType.LeaguePlayer;

        ani = anim;
        if (ani != null)
        {
            ani.cullingType = AnimationCullingType.AlwaysAnimate;
            ani.wrapMode = WrapMode.Loop;

            // 애니메이션 레이어(애니메이션에 레이어를 설정하지 않음) 설정
            setAnimationLayer(idle_Weapon, -3);  // 우선순위가 가장 낮음
            setAnimationLayer(idle_btl, -3);    // 우선순위가 가장 낮음
            setAnimationLayer(run, -3);         // 우선순위가 가장 낮음
            setAnimationLayer(dmg, -2);
            setAnimationLayer(knockDownDmg, -2);
            setAnimationLayer(knockDown, -1);           // knockDownDmg보다 우선순위가 높음
            setAnimationLayer(knockDownUp, -1);
            setAnimationLayer(breakFall + "F", -1);
            setAnimationLayer(breakFall + "B", -1);
            setAnimationLayer(breakFall + "L", -1);
            setAnimationLayer(breakFall + "R", -1);
            setAnimationLayer(dash, -1);
            setAnimationLayer(dashAttack, -1);
            setAnimationLayer(die, 0);                  // 우선순위가 가장 높음
            setAnimationLayer("DieHold", 0);
            setAnimationLayer(resurrection, 0);

            // 홀드시킬 애니메이션의 형태
            setAnimationWarpMode(knockDown, WrapMode.Once);
            setAnimationWarpMode(knockDownUp, WrapMode.Once);
            setAnimationWarpMode(dmg, WrapMode.Once);
            setAnimationWarpMode(knockDownDmg, WrapMode.Once);

            setAnimationWarpMode(dashAttack, WrapMode.Once);
            setAnimationWarpMode(dash, WrapMode.Once);
            setAnimationWarpMode(die, WrapMode.Once);
            setAnimationWarpMode(resurrection, WrapMode.Once);

            // Stopping before starting keeps only one runCheck loop alive when Init is called
            // again.
            StopCoroutine("runCheck");
            StartCoroutine("runCheck");
        }
        else
        {
            Constants.LogError("애니메이션 가져오기 에러");
        }

        // Runs even when the Animation is null, and in that case only resets the materials.
        Init();
    }

    private void setAnimationLayer(string strAni, int layer)
    {
        if (ani[strAni] != null)
        {
            ani[strAni].layer = layer;
        }
    }

    private void setAnimationWarpMode(string strAni, WrapMode wrapMode)
    {
        if (ani[strAni] != null)
        {
            ani[strAni].wrapMode = wrapMode;
        }
    }

    /// <summary>
    /// Refills matList on every call, so renderers added since the last call are included. It then
    /// sets all materials to black, hands the Animation to the combo and skill components, stops
    /// every clip and starts the weapon idle.
    /// </summary>
    public void Init()
    {
        matList.Clear();
        foreach (Renderer rend in GetComponentsInChildren<Renderer>())
        {
            matList.Add(rend.material);
        }
        foreach (Material mat in matList)
        {
            mat.SetColor("_Color", Color.black);
        }
        if (ani != null)
        {
            if (comboAnimation)
            {
                comboAnimation.Init(ani);
            }

            if (skillAnimation)
            {
                skillAnimation.Init(ani);
            }

            ani.Stop();
            ani.Play(idle_Weapon);
        }
    }

    /*		다른 공격에 맞았을때 애니메이션
        * */
    public void Dmg(BaseJob.E_Job e_class)
    {
        if (IsKnockDown)
        {
            ani.Stop(knockDownDmg);
            ani.CrossFade(knockDownDmg);
        }
        else
        {
            ani.Stop(dmg);
            ani.CrossFade(dmg);
        }

        playerEffect.DamageEffect(e_class);
        # region 음향출력
        int i = NGUITools.RandomRange(1, 3);

        switch (i)
        {
            case 1:
                SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dmg_01", false);
                break;
            case 2:
                SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dmg_02", false);
                break;
            case 3:
                SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dmg_03", false);
                break;
        }

        // 맞았습니다 이펙트적용
        fd.CharacterBaseJob.PlayDmgVoice(myGameObject, fd.CharacterGender);
        # endregion
        StopCoroutine("DmgBlink");
        StartCoroutine("DmgBlink");
    }

    /*		Run 애니메이션(방향키가 입력되었음)
     * */
    public void Run()
    {
        if (ani == null) return;

        if (!ani.IsPlaying(run) && !DashCheck && !IsKnockDown)
        {
            ani.Play(run);
        }
    }

    /*		Idle_Weapon 애니메이션(방향키가 입력되지 않음)
     * */
    public void Idle_Weapon()
    {
        if (ani == null) return;

        if (!ani.IsPlaying(idle_Weapon) && !DashCheck && !IsKnockDown)
        {
            ani.Play(idle_Weapon);
        }
    }

    /*		Idle_btl 애니메이션(적이 실시간으로 근처에 있음)
     * */
    public void Idle_btl()
    {
        if (isRunUp) return;

        if (ani == null) return;

        if (!ani.IsPlaying(idle_btl) && !DashCheck && !ani.IsPlaying(dashAttack) && !IsKnockDown)
        {
            ani.Play(idle_btl);
        }
    }

    // 대쉬
    // dashDuration : 대쉬시간, dashSpeed : 속도, delay : 딜레이, skillNum : 스킬에서 사용하면 0이 아닌 수치 보낼것.
    public bool Dash(float dashDuration = 0.4f, float dashSpeed = 9f, float delay = 0.0f, int skillNum = 0)
    {
        if (!ani.IsPlaying(dash) && !dashCoolDownCheck)
        {
            if (!IsKnockDown)
            {
                if (!IsStun)
                {
                    if (!IsFrozen)
                    {
                        if (isAI)
                        {
                            if (IsCantMoveStatus)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (!playerMovement.isControllable)
                            {
                                return false;
                            }
                        }
                    }
                    else return false;
                }
                else return false;
            }
            else return false;

            // Only a plain dash by the local player, not one started from a skill, sets the town
            // dash state, and only when the player is in town.
            if (fd.mPlayerType == PlayerType.Player && skillNum == 0 && NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown)
            {
                playerInput.SetDashState();
            }

            ani.Stop(idle_btl);
            ani.Stop(idle_Weapon);
            ani.Stop(run);

            StopAnimation(true);

            ani.Play(dash);   // 회피
            comboAnimation.StopCoroutine("FinishCheck");

            //콤보코드를 초기화한다.
            if (fd.mPlayerType == PlayerType.Player ||
                NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
            {
                comboAnimation.ResetCombo();
            }
            comboAnimation.combo = false;


            // StartCoroutine with a method name takes a single argument, so duration, speed and
            // delay are packed in that order; MoveDash reads them back by index 0, 1 and 2.
            List<float> time = new List<float>();
            time.Add(dashDuration);
            time.Add(IsSlow ? dashSpeed / SlowSpeed : dashSpeed);
            time.Add(delay);

            StartCoroutine("MoveDash", time);

            return true;
        }

        return false;
    }

    // 죽음
    public void Die()
    {
        if (!ani.IsPlaying(die))
        {
            IsKnockDown = false;
            IsStun = false;
            IsFrozen = false;
            IsBurn = false;
            IsSlow = false;
            invincibleTime = 0.0f;
            superArmorTime = 0.0f;
            StopAnimation(true);
            ani.Play(die);
            ani.PlayQueued("DieHold");

            if (fd.mPlayerType == PlayerType.Player && !LoadingManager.LevelIsLeague)
            {
                SoundManager.Instance.PlayEffect("UI/work_fail");
            }

            GameObject effect = CharacterManager.Instance.GetEffects("EF_Death");
            if (effect != null)
            {
                Instantiate(effect, myTransform.position, Quaternion.identity);
            }

            StartCoroutine("DieCheck");
        }
    }

    /// <summary>
    /// Polls once per frame by restarting itself. When the die clip stops playing, because the
    /// queued DieHold has taken over, a support AI hides its child objects named Status and armor.
    /// </summary>
    private IEnumerator DieCheck()
    {
        if (!ani.IsPlaying(die))
        {
            if (isAI)
            {
                if (fd.mPlayerType != null && fd.mPlayerType == PlayerType.SupportPlayer)
                {
                    foreach (Transform tr in myTransform)
                    {
                        if (tr.name == "Status" || tr.name == "armor")
                        {
                            tr.gameObject.SetActive(false);
                        }
                    }
                }
            }

            yield break;
        }

        yield return null;

        StartCoroutine("DieCheck");
    }

    // 부활
    public void Resurrection()
    {
        if (!ani.IsPlaying(resurrection))
        {
            StopAnimation();
            ani.Play(resurrection);
            GameObject effect = CharacterManager.Instance.GetEffects("EF_Revival");
            if (effect != null)
            {
                Instantiate(effect, myTransform.position, Quaternion.identity);
            }

            StartCoroutine("ResurrectionCheck");

            if (OnRevive != null)
            {
                OnRevive();
            }
        }
    }

    /// <summary>
    /// First re-enables the Status and armor children that DieCheck hid. The revival effect is
    /// parented to this character so it follows it, and AIResurrectionCheck clears this object's
    /// death flag and reinitializes the AI once the clip ends.
    /// </summary>
    public void AIResurrection()
    {
        foreach (Transform tr in myTransform)
        {
            if (tr.name == "Status" || tr.name == "armor")
            {
                tr.gameObject.SetActive(true);
            }
        }

        if (!ani.IsPlaying(resurrection))
        {
            StopAnimation();
            ani.Play(resurrection);
            GameObject effect = CharacterManager.Instance.GetEffects("EF_Revival");
            if (effect != null)
            {
                var temp = Instantiate(effect) as GameObject;
                var tempTr = temp.transform;
                tempTr.parent = myTransform;
                tempTr.localPosition = Vector3.zero;
                tempTr.localRotation = Quaternion.identity;
                tempTr.localScale = Vector3.one;
            }

            StartCoroutine("AIResurrectionCheck");
        }
    }

    private IEnumerator AIResurrectionCheck()
    {
        // If the clip is not playing on the first check, the wait ends at once.
        while (ani.IsPlaying(resurrection))
        {
            yield return null;
        }

        if (mPlayerHealth != null)
        {
            mPlayerHealth.IsDie = false;
        }

        if (mPlayerAI != null)
        {
            mPlayerAI.Init(false);
        }
    }


    private IEnumerator ResurrectionCheck()
    {
        if (!ani.IsPlaying(resurrection))
        {
            // Clears the death flag only after the resurrection clip has finished.
            CharacterManager.Instance.m_PlayerHealth.IsDie = false;
            yield break;
        }

        yield return null;

        StartCoroutine("ResurrectionCheck");
    }

    /// <summary>
    /// Stopping every clip first means the knockdown clip replaces dash, run or attack clips no
    /// matter what layer they are on.
    /// </summary>
    private void KnockDown()
    {
        if (!ani.IsPlaying(knockDown))
        {
            ani.Stop();
            ani.Play(knockDown);

            SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dmg_knockdown_01", false);
        }
    }

    /// <summary>
    /// The get-up grants 2.5 s of invincibility, so the character can't be hit again straight away.
    /// </summary>
    private void KnockDownUp()
    {
        if (!ani.IsPlaying(knockDownUp))
        {
            ani.Stop();
            ani.Play(knockDownUp);

            SetInvincible(2.5f);
        }
    }

    /// <summary>
    /// Each break-fall variant plays its clip and moves at speed for time seconds; back uses the
    /// negated facing, and left uses the negated right axis.
    /// </summary>
    private void BreakFall_Front(float time, float speed)
    {
        if (!ani.IsPlaying(breakFall + "F"))
        {
            ani.Play(breakFall + "F");
            StartCoroutine(MoveForward(0f, time, myTransform.forward * speed));
        }
    }

    private void BreakFall_Back(float time, float speed)
    {
        if (!ani.IsPlaying(breakFall + "B"))
        {
            ani.Play(breakFall + "B");
            StartCoroutine(MoveForward(0f, time, myTransform.forward * -speed));
        }
    }

    private void BreakFall_Left(float time, float speed)
    {
        if (!ani.IsPlaying(breakFall + "L"))
        {
            ani.Play(breakFall + "L");
            StartCoroutine(MoveForward(0f, time, myTransform.right * -speed));
        }
    }

    private void BreakFall_Right(float time, float speed)
    {
        if (!ani.IsPlaying(breakFall + "R"))
        {
            ani.Play(breakFall + "R");
            StartCoroutine(MoveForward(0f, time, myTransform.right * speed));
        }
    }

    /// <summary>
    /// A dash is allowed only when none is playing or cooling down and the character is not knocked
    /// down; stun and frozen are checked only inside Dash.
    /// </summary>
    public bool IsDashAble()
    {
        return !(IsDash() || IsKnockDown);
    }

    public bool IsDash()
    {
        return ani.IsPlaying(dash) || dashCoolDownCheck;
    }

    // 공격판정
    public void DashAttack()
    {
        if (!ani.IsPlaying(dashAttack))
        {
            //콤보코드를 초기화한다.
            if (fd.mPlayerType == PlayerType.Player ||
                NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
            {
                stopDash = true;
                StartCoroutine(MoveForward(0.2f));
            }
            else
            {
                //AI 는 끊이치 알아서 끊어줌
                dashCoolDownCheck = false;
                stopDash = false;
                DashCheck = false;
                moveDash.IsPlay = false;
                StartCoroutine(MoveForward(0.15f));
            }

            ani.Play(dashAttack);
        }
    }

    /// <summary>
    /// The flags are set before the optional delay, so a second dash is blocked during the wait.
    /// moveDash.Init sets IsPlay, which starts FixedUpdate's movement. AI characters get a zero
    /// input vector and therefore dash along their current facing, and the character is turned to
    /// face the dash direction.
    /// </summary>
    private IEnumerator MoveDash(List<float> time)
    {
        dashCoolDownCheck = true;
        DashCheck = true;

        if (time[2] != 0) yield return new WaitForSeconds(time[2]);

        SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dash_01", false);

        moveDash.Init(time[0], time[1]);
        // In world-coordinate mode, input x maps to world left and input y to world back, so a
        // Position of (1, 0) dashes toward Vector3.left; otherwise the camera's flattened right
        // and forward are used.
        if (playerInput == null || playerInput.IsWorldCoordMove)
        {
            moveDash.TargetDirection = isAI ? Vector3.zero : (playerInput.Position.x * Vector3.left + playerInput.Position.y * Vector3.back);
        }
        else
        {
            moveDash.TargetDirection = isAI ? Vector3.zero : (playerInput.Position.x * right + playerInput.Position.y * forward);
        }
        moveDash.TargetDirection.Normalize();
        if (moveDash.TargetDirection == Vector3.zero)//조이스틱 입력이 제로라면,
        {
            moveDash.TargetDirection = myTransform.forward;  //조이스틱 없이 입력하면 현재 움직이고 있는 방향으로 회피하게끔
        }
        if (moveDash.TargetDirection != Vector3.zero)
        {
            myTransform.rotation = Quaternion.LookRotation(moveDash.TargetDirection);
        }
    }

    // 본공격에 혹시 끼어들 수 있는지 체크
    public bool AttackCheckMovement()
    {
        if (ani == null || comboAnimation == null)
            return false;

        return ani.IsPlaying(dashAttack) || comboAnimation.AttackCheckMovement();
    }

    public bool AttackCheck()
    {
        return comboAnimation.AttackCheck();
    }

    /// <summary>
    /// MoveForwardState is set at once, so a StopMove during the delay cancels the move. When the
    /// integer part of x is 100000, 200000, 300000 or 400000, the vector is rebuilt from the
    /// current facing, with z as the speed: forward, backward, left or right. For example (100000,
    /// 0, 6) becomes forward * 6. Any other vector is used as a world velocity. The direction is
    /// fixed before the delay, and FixedUpdate then moves it times the fixed step.
    /// </summary>
    public IEnumerator MoveForward(float delay, float duration, Vector3 directionSpeed)
    {
        move.MoveForwardState = true;

        switch ((int)directionSpeed.x)
        {
            case 100000:
                directionSpeed = myTransform.forward * directionSpeed.z;
                break;
            case 200000:
                directionSpeed = -myTransform.forward * directionSpeed.z;
                break;
            case 300000:
                directionSpeed = -myTransform.right * directionSpeed.z;
                break;
            case 400000:
                directionSpeed = myTransform.right * directionSpeed.z;
                break;
        }

        yield return new WaitForSeconds(delay);

        if (move.MoveForwardState)
        {
            move.Init(duration, directionSpeed);
        }
    }

    /// <summary>
    /// Uses a speed of 5 along the facing the character has when called.
    /// </summary>
    public IEnumerator MoveForward(float delay, float duration)
    {
        yield return StartCoroutine(MoveForward(delay, duration, myTransform.forward * 5f));
    }

    /// <summary>
    /// With no delay, MoveForward(0.2f) covers about 5 * 0.2 = 1 unit.
    /// </summary>
    public IEnumerator MoveForward(float duration)
    {
        yield return StartCoroutine(MoveForward(0f, duration, myTransform.forward * 5f));
    }

    /// <summary>
    /// The grey level rises by 15 per second until it passes 1 (about 0.07 s), then falls back
    /// below 0 and ends with the materials black, for a flash of roughly 0.13 s. It writes the same
    /// materials as invincibleEffect, so the last writer in a frame wins.
    /// </summary>
    private IEnumerator DmgBlink()
    {
        foreach (Material mat in matList)
        {
            mat.SetColor("_Color", Color.black);
        }

        float color = 0.0f;
        byte phase = 0;
        while (true)
        {
            switch (phase)
            {
                case 0:
                    color += 15f * Time.deltaTime;

                    if (color > 1f)
                    {
                        phase = 1;
                    }
                    break;
                case 1:
                    color -= 15f * Time.deltaTime;

                    if (color < 0f)
                    {
                        foreach (Material mat in matList)
                        {
                            mat.SetColor("_Color", Color.black);
                        }

                        yield break;
                    }
                    break;
            }
            foreach (Material mat in matList)
            {
                mat.SetColor("_Color", new Color(color, color, color));
            }

            yield return null;
        }
    }

    // 현재 중지시키기
    public void StopAnimation(bool isStop = false)
    {
        if (comboAnimation == null)
        {
            return;
        }

        if (isStop || comboAnimation.combo || comboAnimation.IsFinish || comboAnimation.IsAttack)
        {
            if (isStop || comboAnimation.GetCombo != Constants.ChainComboEnum.E_COMBO.ST_Combo01_A)
            {
                //콤보코드를 초기화한다.
                if (fd.mPlayerType == PlayerType.Player ||
                    NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
                {
                    comboAnimation.ResetCombo();
                }

                comboAnimation.StopCombo();

                if (skillAnimation != null)
                {
                    skillAnimation.SkillCancel();
                }

                if (fd.mPlayerType == PlayerType.Player)
                {
                    CameraEffect.StopCameraEffect(false);
                }

                StopMove();

                if (tag == "AIPlayer")
                {
                    comboAnimation.StopAIAttack();
                }
            }
        }

        if (comboAnimation.IsPlayChainComboAnimation())
        {
            ani.Stop();
        }
    }

    /// <summary>
    /// Also cancels a MoveForward that is still waiting out its delay, because that coroutine
    /// checks MoveForwardState after the wait.
    /// </summary>
    public void StopMove()
    {
        move.IsPlay = false;
        move.MoveForwardState = false;
    }

    /// <summary>
    /// Leaves dashCoolDownCheck and DashCheck unchanged, so callers that want a new dash possible
    /// must clear them, as StartKnockDown does.
    /// </summary>
    public void StopDash()
    {
        StopCoroutine("MoveDash");
        moveDash.IsPlay = false;
        stopDash = false;
    }

    // 몇초동안 무적? 키기
    public void SetInvincible(float invincibleTime)
    {
        if (this.invincibleTime == 0.0f)
        {
            this.invincibleTime = invincibleTime;
            StartCoroutine("invincible");
        }
        else if (this.invincibleTime < invincibleTime)
        {
            this.invincibleTime = invincibleTime;
        }
    }

    // 슈퍼아머 설정(몇초 동안)
    public void SetSuperArmor(float superArmorTime)
    {
        if (this.superArmorTime == 0.0f)
        {
            this.superArmorTime = superArmorTime;
            StartCoroutine("superArmor");
        }
        else if (this.superArmorTime < superArmorTime)
        {
            this.superArmorTime = superArmorTime;
        }
    }

    // 넉다운 시작
    private IEnumerator StartKnockDown(float downTime)
    {
        // 캐스팅중일시 캐스팅 취소
        if (skillAnimation.IsCasting)
        {
            skillAnimation.ResetCasting();
        }

        // 맞아서 스킬쓸수없도록 수정
        if (skillAnimation.IsSkillActive)
        {
            skillAnimation.SkillCancel();
        }

        StopAnimation(true);

        // 넉 다운시 움직일 수 없고, 몇초후 브레이크폴 가능하게 설정
        IsCantMoveStatus = true;

        // 넉다운시 처리
        dashCoolDownCheck = false;
        DashCheck = false;
        StopDash();
        KnockDown();

        // 살짝 뒤로 미끌어짐
        StartCoroutine(MoveForward(0f, 0.2f, myTransform.forward * -5f));

        // 몇초후 브레이크폴 가능하게 설정
        StartCoroutine(BreakFallCoolDown(downTime / 2));

        // 몇초동안 넉 다운, 상황에 맞게 조정
        yield return new WaitForSeconds(downTime);

        KnockDownUp();

        while (true)
        {
            if (!ani.IsPlaying(knockDownUp))
            {
                break;
            }

            yield return null;
        }

        if (fd.mPlayerType == PlayerType.Player ||
            NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
        {
            //콤보코드를 초기화한다.
            comboAnimation.ResetCombo();
        }
        comboAnimation.combo = false;

        IsCantMoveStatus = false;    // 넉다운 끝나고 움직일 수 있게
        IsBreakFallAble = false;     // 브레이크폴을 사용할 수 없게
        IsKnockDown = false;
    }

    /// <summary>
    /// Each frame it adds the frame time and ends after time seconds; if IsStun is cleared from
    /// outside, the loop exits and the setter has already done the cleanup.
    /// </summary>
    private IEnumerator Stun(float time)
    {
        // 캐스팅중일시 캐스팅 취소
        if (skillAnimation.IsCasting)
        {
            skillAnimation.ResetCasting();
        }

        float elapsedTime = 0f;
        IsCantMoveStatus = true;
        playerEffect.StunEffect(true);
        Constants.Log("기절 걸림");
        while (IsStun)
        {
            elapsedTime += Time.deltaTime;
            if (time <= elapsedTime)
            {
                IsCantMoveStatus = false;
                playerEffect.StunEffect(false);
                IsStun = false;
                Constants.Log("기절 풀림");
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same timing and early-exit rule as Stun, using the iced effect.
    /// </summary>
    private IEnumerator Frozen(float time)
    {
        // 캐스팅중일시 캐스팅 취소
        if (skillAnimation.IsCasting)
        {
            skillAnimation.ResetCasting();
        }

        float elapsedTime = 0f;
        IsCantMoveStatus = true;
        playerEffect.IcedEffect(true);
        Constants.Log("빙결 걸림");
        while (IsFrozen)
        {
            elapsedTime += Time.deltaTime;
            if (time <= elapsedTime)
            {
                IsCantMoveStatus = false;
                playerEffect.IcedEffect(false);
                IsFrozen = false;
                Constants.Log("빙결 풀림");
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// The damage timer keeps its remainder (elapsedDamageTime -= 0.5) so ticks don't drift with
    /// frame length; over 2.5 s that gives about five ticks. The tick is checked before the end
    /// time, so a tick due on the final frame still lands. Damage is skipped while a multi-dungeon
    /// is being played.
    /// </summary>
    private IEnumerator Burn(float time)
    {
        float elapsedTime = 0f;
        float elapsedDamageTime = 0f;

        Constants.Log("화상 걸림");

        playerEffect.BurnEffect(true);
        while (IsBurn)
        {
            elapsedTime += Time.deltaTime;
            elapsedDamageTime += Time.deltaTime;

            if (elapsedDamageTime >= 0.5f)
            {
                elapsedDamageTime -= 0.5f;
                if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                {
                    playerAttack.Damage(playerAttack.AttackerTF, 0, 0, 0, Mathf.RoundToInt(BurnDamage * 0.2f), Mathf.RoundToInt(BurnDamage * 0.2f), false, E_ActiveOptionType.Blow, 0f, 0.2f, false);
                }
            }

            if (time <= elapsedTime)
            {
                IsBurn = false;
                playerEffect.BurnEffect(false);
                Constants.Log("화상 풀림");
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Walk speed is divided once at the start, so 6 becomes 1.2. When time runs out it is restored
    /// through SetMoveSpeed before the flag is cleared.
    /// </summary>
    private IEnumerator Slow(float time)
    {
        float elapsedTime = 0f;

        if (playerMovement)
        {
            playerMovement.walkSpeed /= SlowSpeed;
        }
        else if (advancedMovement)
        {
            advancedMovement.walkSpeed /= SlowSpeed;
        }

        Constants.Log("느려짐 걸림");
        playerEffect.SlowEffect(true);

        while (IsSlow)
        {
            elapsedTime += Time.deltaTime;
            if (time <= elapsedTime)
            {
                if (playerMovement)
                {
                    playerMovement.SetMoveSpeed();
                }
                else if (advancedMovement)
                {
                    advancedMovement.SetMoveSpeed();
                }
                IsSlow = false;
                Constants.Log("느려짐 풀림");
                playerEffect.SlowEffect(false);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// The loop reads the field each frame, so SetInvincible can lengthen a running countdown. It
    /// ends once the counter drops below zero, then stops the pulse, resets the materials to black
    /// and clears the flag.
    /// </summary>
    private IEnumerator invincible()
    {
        isInvincible = true;
        StopCoroutine("invincibleEffect");
        StartCoroutine("invincibleEffect");
        while (invincibleTime >= 0.0f)
        {
            invincibleTime -= Time.deltaTime;
            yield return null;
        }

        invincibleTime = 0.0f;
        StopCoroutine("invincibleEffect");
        foreach (Material mat in matList)
        {
            mat.SetColor("_Color", Color.black);
        }

        isInvincible = false;
    }

    /// <summary>
    /// Pulses the grey level up and down at 3 per second, so each half of the pulse takes about
    /// 0.33 s. The pulse never ends by itself; invincible stops it by name.
    /// </summary>
    private IEnumerator invincibleEffect()
    {
        foreach (Material mat in matList)
        {
            mat.SetColor("_Color", Color.black);
        }

        float color = 0.0f;
        byte phase = 0;
        while (true)
        {
            switch (phase)
            {
                case 0:
                    color += 3f * Time.deltaTime;

                    if (color > 1f)
                    {
                        phase = 1;
                    }
                    break;
                case 1:
                    color -= 3f * Time.deltaTime;

                    if (color < 0f)
                    {
                        phase = 0;
                    }
                    break;
            }

            foreach (Material mat in matList)
            {
                mat.SetColor("_Color", new Color(color, color, color));
            }

            yield return null;
        }
    }

    /// <summary>
    /// Same countdown shape as invincible, but with no visual effect.
    /// </summary>
    private IEnumerator superArmor()
    {
        isSuperArmor = true;
        while (superArmorTime >= 0.0f)
        {
            superArmorTime -= Time.deltaTime;
            yield return null;
        }

        superArmorTime = 0.0f;
        isSuperArmor = false;
    }

    // 브레이크폴 사용 가능하게 만드는 함수
    private IEnumerator BreakFallCoolDown(float time)
    {
        yield return new WaitForSeconds(time);

        if (IsKnockDown)
        {
            IsBreakFallAble = true;

            if (fd.mPlayerType == PlayerType.Player && UIManagerSingleton<BattleUIManager>.IsCreated)
            {
                UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleComboWindow>().ComboCommand5Active = true;
            }
        }
    }

    // 넉다운시 브레이크 폴
    private IEnumerator BreakFall(float time)
    {
        SetInvincible(2.5f);

        IsBreakFallAble = false;

        //콤보코드를 초기화한다.
        if (fd.mPlayerType == PlayerType.Player ||
            NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
        {
            comboAnimation.ResetCombo();
        }
        comboAnimation.combo = false;

        StopCoroutine("StartKnockDown");

        if (playerInput == null)
        {
            BreakFall_Front(time, 5f);
        }
        else
        {
            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && fd.mPlayerType == PlayerType.Player)
            {
                playerInput.SetBreaFallState(time);
            }

            if (playerInput.Position == Vector2.zero)
            {
                BreakFall_Front(time, 5f);
            }
            else
            {
                Vector2 position = playerInput.Position;

                switch (FingerGestures.GetSwipeDirection(position.normalized, 0.5f))
                {
                    case FingerGestures.SwipeDirection.Left:
                        if (Vector3.Dot(myTransform.forward, right) >= 0.8f)
                        {
                            BreakFall_Front(time, 5f);
                        }
                        else
                        {
                            BreakFall_Back(time, 5f);
                        }
                        break;
                    case FingerGestures.SwipeDirection.Right:
                        if (Vector3.Dot(myTransform.forward, right) >= 0.8f)
                        {
                            BreakFall_Back(time, 5f);
                        }
                        else
                        {
                            BreakFall_Front(time, 5f);
                        }
                        break;
                    case FingerGestures.SwipeDirection.Up:
                        if (Vector3.Dot(myTransform.forward, right) >= 0.8f)
                        {
                            BreakFall_Right(time, 5f);
                        }
                        else
                        {
                            BreakFall_Left(time, 5f);
                        }
                        break;
                    case FingerGestures.SwipeDirection.Down:
                        if (Vector3.Dot(myTransform.forward, right) >= 0.8f)
                        {
                            BreakFall_Left(time, 5f);
                        }
                        else
                        {
                            BreakFall_Right(time, 5f);
                        }
                        break;
                }
            }
        }

        // After the roll, movement is unlocked, all clips are stopped, battle idle starts and the
        // knockdown flag is cleared through its setter.
        yield return new WaitForSeconds(time);

        IsCantMoveStatus = false;
        ani.Stop();
        Idle_btl();
        IsKnockDown = false;
    }

    /// <summary>
    /// Runs each frame and reacts only to changes: entering the run clip starts the looping run
    /// sound and the dust, and leaving it stops both. The sound path is built from the job's class
    /// rules, and the loop ends if the Animation becomes null.
    /// </summary>
    private IEnumerator runCheck()
    {
        var job = fd.CharacterBaseJob;

        var isRun = false;

        while (true)
        {
            if (ani == null)
                yield break;

            if (ani.IsPlaying(run))
            {
                if (!isRun)
                {
                    SoundManager.Instance.PlayManagedEffect(myGameObject, job.GetClassRule(job.GetClassRule2("Effect/Character/", "/Etc/"), "_Run"), true);
                    isRun = true;
                    SetActiveDust(true);
                }
            }
            else
            {
                if (isRun)
                {
                    SoundManager.Instance.StopManagedEffect(myGameObject, job.GetClassRule(job.GetClassRule2("Effect/Character/", "/Etc/"), "_Run"));
                    isRun = false;
                    SetActiveDust(false);
                }
            }


            yield return null;
        }
    }

    /// <summary>
    /// Collects every collider tagged Enemy within radius of the character, together with its
    /// CharacterController, and pulls them in over time seconds.
    /// </summary>
    public void DrawGatherEnemy(float time, float radius)
    {
        var colliders = Physics.OverlapSphere(myTransform.position, radius);
        var monsterList = new List<Transform>();
        var controllerList = new List<CharacterController>();
        foreach (var col in colliders)
        {
            if (col.tag == "Enemy")
            {
                monsterList.Add(col.GetComponent<Transform>());
                controllerList.Add(col.GetComponent<CharacterController>());
            }
        }

        StartCoroutine(drawGatherEnemy(time, monsterList, controllerList));
    }

    /// <summary>
    /// Takes a given list of enemies instead of a sphere query; each entry must be non-null,
    /// because GetComponent is called on it.
    /// </summary>
    public void DrawGatherEnemy(float time, List<Transform> monsterList)
    {
        var controllerList = new List<CharacterController>();
        for (int i = 0; i < monsterList.Count; i++)
        {
            controllerList.Add(monsterList[i].GetComponent<CharacterController>());
        }

        StartCoroutine(drawGatherEnemy(time, monsterList, controllerList));
    }

    /// <summary>
    /// Builds its own controller list from monsterList and, for time seconds, moves each enemy that
    /// has a controller toward the armor/char_root/p_ef_center child at 2.5 units per second. That
    /// child path must exist under the character.
    /// </summary>
    private IEnumerator drawGatherEnemy(float time, List<Transform> monsterList, List<CharacterController> controllerList)
    {
        var enemy = new List<CharacterController>();
        for (int i = 0; i < monsterList.Count; i++)
        {
            enemy.Add(monsterList[i].GetComponent<CharacterController>());
        }
        var trans = myTransform.FindChild("armor").FindChild("char_root").FindChild("p_ef_center");
        Vector3 dir = Vector3.zero;
        float startTime = 0;
        while (startTime < time)
        {
            for (int i = 0; enemy.Count > i; i++)
            {
                if (enemy[i] != null)
                {
                    dir = trans.position - monsterList[i].position;
                    enemy[i].Move(dir.normalized * Time.deltaTime * 2.5f);
                }
            }

            startTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Requires a child named Dust with a ParticleRenderer.
    /// </summary>
    private void InitDust()
    {
        dustRenderer = myTransform.FindChild("Dust").GetComponent<ParticleRenderer>();
    }

    /// <summary>
    /// Looks up the dust renderer on the first call only, then just toggles it.
    /// </summary>
    private void SetActiveDust(bool b)
    {
        if (!dustInit)
        {
            InitDust();
            dustInit = true;
        }

        dustRenderer.enabled = b;
    }

    /// <summary>
    /// Sets battle idle as the default clip and fetches the combo and FriendData components if they
    /// are not cached yet. It then marks the character as support and starts an AI combo from the
    /// job's combo index pair.
    /// </summary>
    public void PlayFinishAnimation()
    {
        if (ani == null)
        {
            return;
        }

        ani.clip = ani.GetClip("Idle_btl");
        ani.CrossFade("Idle_btl");

        if (comboAnimation == null)
        {
            comboAnimation = GetComponent<ChainComboAnimation>();
        }

        if (fd == null)
        {
            fd = GetComponent<FriendData>();
        }

        comboAnimation.StopAIAttack();

        fd.IsSupport = true;
        var comboCount = fd.CharacterBaseJob.GetCreateComboIndex;
        comboAnimation.SetComboAnim(true);
        comboAnimation.AIAttackCombo(comboCount.Item1, comboCount.Item2, true);
    }

    /// <summary>
    /// Sets isRunUp before Run so that later Idle_btl calls can't replace the run clip.
    /// </summary>
    public void PlayRunUp()
    {
        isRunUp = true;
        Run();
    }

    /// <summary>
    /// Clears the flag first, because Idle_btl returns at once while it is set.
    /// </summary>
    public void StopRunUp()
    {
        isRunUp = false;
        Idle_btl();
    }
}
