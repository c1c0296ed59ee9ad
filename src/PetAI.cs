/*
 * Makes a pet follow a target transform. It teleports onto the target when it is far away, and
 * otherwise walks or runs after it. SetPetData picks the target by matching the pet's id against
 * the local or PvP tag character, the town and dungeon player tables, or an object tagged
 * "AIPlayer". Until then, Update and FixedUpdate only drive animation and idle timers. Awake
 * registers sound effects whose paths come from the GameObject name, and OnSoundEvent plays them.
 * SetUI switches to a display mode that stops following and sounds.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// PetAI
/// </summary>
[RequireComponent(typeof(NavMeshMovement), typeof(AudioSource))]
[RequireComponent(typeof(Animator), typeof(CharacterController), typeof(CharacterMovement))]
public class PetAI : MonoBehaviour {
    public enum SoundEvnetType
    {
        IdleWait,
        RunToIdle,
        Emotion,
        Skill
    };

    /// <summary>
    /// Assigned in Awake; every caller checks for null and for UI mode before invoking it.
    /// </summary>
    public Action<SoundEvnetType> OnSoundEvent;

    /// <summary>
    /// 따라다닐 플레이어
    /// </summary>
    [ReadOnly]
    [SerializeField]
    private Transform target;

    /// <summary>감정표현 주기</summary>
    private float emotionTime = 5f;
    /// <summary>기본 주기</summary>
    private float idleSoundTime = 3f;

    //Component
    private Animator animator;
    private CharacterController controller;
    private CharacterMovement movement;
    private NavMeshMovement navMovement;
    private Transform myTransform;

    private GameObject myGameObject;

    //AI 변수
    private float distance = 1f; //플레이어와 거리차이
    /// <summary>
    /// Compared squared in move. At 11 units (121 ≥ 100) the pet teleports, at 4 units (16 ≥ 9) it
    /// runs, at 2 units (4 ≥ 1) it walks, and at 0.5 units it stops.
    /// </summary>
    private float runDistance = 3f; //플레이어에게 달려가는 거리
    private float maxDistance = 10f; //최대 떨어져리는 거리
    private float walkSpeed = 3f; //걷는 스피드
    private float runSpeed = 5f; //달리기 스피드
    private float acceleration = 5f; //가속도
    private float rotSpeed = 8f; //회전속도
    /// <summary>
    /// Drives the emote trigger. Both idle timers reset whenever the animator leaves the Idle
    /// state.
    /// </summary>
    private float idleDeltaTime = 0F;//대기상태 즉, 움질이지 않을때 다른 감정표현을 추가해줌
    /// <summary>
    /// Drives the idle sound, independently of the emote timer.
    /// </summary>
    private float idleDeltaTime2 = 0F;
    /// <summary>
    /// Set while in running range and cleared once the pet stops, so RunToIdle sounds once per run.
    /// </summary>
    private bool isRun = false;
    private bool isUI = false;
    private bool isEmotion = false;
    /// <summary>
    /// Kept so OnEnable can re-apply the running velocity each time the object is enabled.
    /// </summary>
    private bool isUIRun;
    private Script.Data.Item.Item petData;

    public  int CID
    {
        // Nullable.Value throws InvalidOperationException before SetPetData assigns m_cid. Update
        // reads this only after isSetData is true.
        get { return m_cid.Value; }
    }

    private int? m_cid = null;
    private bool isSetData = false;
    private string petName;

    private void Awake() {
        //게임오브젝트
        myGameObject = this.gameObject;
        // The pet survives scene loads; OnLevelWasLoaded then snaps it back to its target.
        DontDestroyOnLoad(myGameObject);

        myTransform = transform;
        animator = this.GetComponent<Animator>();
        controller = this.GetComponent<CharacterController>();
        movement = this.GetComponent<CharacterMovement>();
        movement.Forward = CharacterMovement.E_Forwad.none;
        movement.walkSpeed = walkSpeed;
        navMovement = this.GetComponent<NavMeshMovement>();

        //TAG&LAYER SETTING
        myGameObject.tag = "Pet";
        CharacterManager.SetLayerRecursively(this.myTransform, LayerMask.NameToLayer("Pet"));

        // Takes the second non-empty '_'-separated part, so "A_B_C" gives "B". A name with fewer
        // than two parts throws IndexOutOfRangeException.
        petName = this.gameObject.name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries)[1];

        // Skill is left out because it uses the common buff clip registered next.
        SoundEvnetType[] types =  {
            SoundEvnetType.IdleWait,
            SoundEvnetType.RunToIdle,
            SoundEvnetType.Emotion
        };

        foreach (SoundEvnetType type in types)
        {
            SoundManager.Instance.AddManagedEffect(myGameObject, "Pet/" + petName + "/" + petName + "_" + type.ToString());
        }

        SoundManager.Instance.AddManagedEffect(myGameObject, "Pet/Common/Pet_Buff");

        OnSoundEvent = (type) =>
        {
            switch (type)
            {
                case SoundEvnetType.IdleWait:
                case SoundEvnetType.RunToIdle:
                case SoundEvnetType.Emotion:
                    SoundManager.Instance.PlayManagedEffect(myGameObject, "Pet/" + petName + "/" + petName + "_" + type.ToString());
                    break;
                case SoundEvnetType.Skill:
                    SoundManager.Instance.PlayManagedEffect(myGameObject, "Pet/Common/Pet_Buff");
                    break;
            }
        };
    }

    void OnEnable()
    {
        if (isUIRun)
        {
            animator.SetFloat("velocity", 1f);
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        StartCoroutine(waitForApproach());
    }

    private IEnumerator waitForApproach()
    {
        // Waits 0.2 seconds of scaled time after a level load before snapping to the target.
        yield return new WaitForSeconds(0.2f);
        approachTarget();
    }

    /// <summary>
    /// 토룩 펫 업데이트
    /// </summary>
	private void Update() {
        if(!isUI)
        {
            setAnimatorVelocity();
            // A target that becomes null after data was set makes PetManager remove the pet.
            if (isSetData && target == null)
            {
                Constants.Log("TargetNULL Pet Destroy!!!");
                PetManager.Instance.DestroyPet(CID);
            }
        }
    }

    private void FixedUpdate()
    {
        emotionTimer();
        if (target != null && !isUI)
        {
            lookTarget();
            move();
        }
    }
    /// <summary>
    /// 타겟의 위치로 즉시 이동시키는 메소드.
    /// </summary>
    private void approachTarget()
    {
        if (target == null)
        {
            return;
        }
        Vector3 dir = target.position;
        // Copies only the position; rotation is left for lookTarget to turn.
        myTransform.position = dir;
    }
    /// <summary>
    /// 플레이어의 속도값을 애니메이션에 적용해줌
    /// </summary>
    private void setAnimatorVelocity() {
        // Squared speed, so a velocity of 3 units/s sets the parameter to 9.
        animator.SetFloat("velocity", controller.velocity.sqrMagnitude);
    }

    /// <summary>
    /// 펫의 대기 상황시에 다른 애니메이션을 재생시켜줌
    /// </summary>
    private void emotionTimer() {
        // Timers only advance while layer 0 is in the state named "Idle".
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
            
            // Emotes play when enabled for the UI or for pets of grade S+ and above;
            // the idle sound below plays for every pet.
            if ((isEmotion || (petData != null && petData.item_grade >= Script.Data.Enum.E_ItemGrade.S_PLUS)))
            {
                idleDeltaTime += Time.fixedDeltaTime;
                // With the 5-second period and a 0.02 step, the emote fires after 250 fixed
                // updates.
                if (idleDeltaTime >= emotionTime)
                {
                    animator.SetTrigger("emotionTrigger");
                    if (OnSoundEvent != null && !isUI) OnSoundEvent(SoundEvnetType.Emotion);
                    idleDeltaTime = 0;
                }    
            }

            // Runs for every pet, giving an idle sound every 3 seconds.
            idleDeltaTime2 += Time.fixedDeltaTime;
            if (idleDeltaTime2 >= idleSoundTime)
            {
                if (OnSoundEvent != null && !isUI) OnSoundEvent(SoundEvnetType.IdleWait);
                idleDeltaTime2 = 0;
            }
            
            
        } else {
            idleDeltaTime = 0;
            idleDeltaTime2 = 0;
        }
    }

    /// <summary>
    /// 플레이어를 바라봄
    /// </summary>
    private void lookTarget() {
        Vector3 direction = navMovement.GetTargetDistance(target.position);
        // Zeroing y limits the turn to yaw. The zero check skips a direction LookRotation cannot
        // face. Each step covers 8 × 0.02 = 0.16 of the remaining angle.
        direction.y = 0;        
        if (direction != Vector3.zero) {
            myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.LookRotation(direction), rotSpeed * Time.fixedDeltaTime);
        }
    }
    /// <summary>
    /// 플레이어을 뒤를 따라 걸어다니는 로직
    /// </summary>
    private void move() {
        // Only the length of this vector is used, so its sign does not matter.
        Vector3 dir = myTransform.position - target.position;
        
        if (dir.sqrMagnitude >= maxDistance * maxDistance) {
            approachTarget();
            return;
        }
        
        if (dir.sqrMagnitude >= distance * distance) {
            movement.Forward = CharacterMovement.E_Forwad.forward;
            if (dir.sqrMagnitude >= runDistance * runDistance) {
                // The lerp factor is 5 × 0.02 = 0.1, so an animator speed of 1 moves to 1.1 on the
                // first step toward 2.
                animator.speed = Mathf.Lerp(animator.speed, 2f, acceleration*Time.fixedDeltaTime);
                movement.walkSpeed = Mathf.Lerp(movement.walkSpeed, runSpeed, acceleration*Time.fixedDeltaTime);
                isRun = true;
            } else {
                animator.speed = Mathf.Lerp(animator.speed, 1f, acceleration*Time.fixedDeltaTime);
                movement.walkSpeed = Mathf.Lerp(movement.walkSpeed, walkSpeed, acceleration*Time.fixedDeltaTime);
            }
        } else {
            // Inside 1 unit, speeds reset at once instead of easing down.
            movement.Forward = CharacterMovement.E_Forwad.none;
            animator.speed = 1f;
            movement.walkSpeed = walkSpeed;
            if (isRun)
            {
                isRun = false;
                if (OnSoundEvent != null && !isUI) OnSoundEvent(SoundEvnetType.RunToIdle);
            }
        }
    }

    public void SetUI(bool isUI, bool isEmotion, bool isRun)
    {
        // Gravity is ignored in UI mode, so a displayed pet does not fall.
        this.movement.IgnoreGravity = isUI;
        this.isUI = isUI;
        this.isEmotion = isEmotion;
        // Here isRun is the parameter, not the field that move uses for RunToIdle.
        this.isUIRun = isRun;
        if (isRun)
        {
            animator.SetFloat("velocity", 1f);
        }
    }
    public void SetPetData(int cid, DCharItem petData)
    {
        // Returns when the id is unchanged or a target already exists, so repeated calls do
        // nothing.
        if (m_cid == cid || target != null)
            return;

        m_cid = cid;
        this.petData = petData.mItem;

        // Defaults to the saved character id, replaced by the tag character index during a PvP
        // dungeon.
        int index = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying
            && NonCreateSingleton<MultiDungeonManager>.Instance.DGType ==  MultiDungeonManager.DungeonType.PvP)
        {
            index = NonCreateSingleton<MultiDungeonManager>.Instance.PlayerPvPTagCharInfo.CharIndex;
        }
        // The pet follows the tagged Player only when its id equals that index; the null check
        // always passes here.
        if (m_cid == index && m_cid !=null)//무조건 내캐릭
        {
            target = GameObject.FindWithTag("Player").transform;
        }
        else if (NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown && NonCreateSingleton<MultiTownManager>.Instance.MultiCharDatas.ContainsKey(CID))
        {
            target = NonCreateSingleton<MultiTownManager>.Instance.MultiCharDatas[CID].FriendData.transform;
        }
        else if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && NonCreateSingleton<MultiDungeonManager>.Instance.MultiCharDatas.ContainsKey(CID))
        {
            target = NonCreateSingleton<MultiDungeonManager>.Instance.MultiCharDatas[CID].FriendData.transform;
        }
        else
        {
            var acc = GameObject.FindWithTag("AIPlayer");
            if (acc != null)
            {
                target = acc.transform;
            }
            else
            {
                // When no target is found the pet is destroyed, yet isSetData is still set below.
                NonCreateSingleton<PetManager>.Instance.DestroyPet(CID);
            }
        }

        isSetData = true;
        // Places the pet on its target as soon as one is chosen.
        approachTarget();
    }  
}
