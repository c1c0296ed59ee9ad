/*
 * Moves a CharacterController along the transform's forward axis with gravity, and switches
 * between Idle and Run based on how far the object has actually moved. MoveMeForward sets the
 * direction, which Update scales by walkSpeed. SetMoveSpeed recomputes walkSpeed from
 * CharacterStatus, or from the value captured in Awake. Setting state plays the matching clip on
 * EnemyAnimation, or on PlayerAnimation when there is no EnemyAnimation. While LockState is true,
 * Update leaves the state alone.
 */
using UnityEngine;

public class AdvancedMovement : MonoBehaviour {
	public enum Forwad {
		back = -1,
		none = 0,
		forward = 1,
	}

	public float walkSpeed = 2f;
	private float defaultWalkSpeed;
	
	private Vector3 moveDirection;
    private Vector3 movement;
	private Transform myTransform;

	private CharacterController controller;
	private Vector3 vecVerticalSpeed = Vector3.zero;
    [SerializeField]
	[ReadOnly("중력 가속도", "현재 적용되고있는 중력가속도")]
	private float verticalSpeed = 0.0f;
	/// <summary>
	/// This value also caps the fall speed, because ApplyGravity clamps verticalSpeed at -gravity.
	/// </summary>
	private float gravity = 29.43f;
	
	private Vector3 prevPosition;
	private float elpasedPositionTime;
	private float positionTimer = 0.1f;
	
    [ReadOnly] 
    public bool MoveEnable = true;
    
	private Forwad forward = Forwad.none;

	private EnemyAnimation enemyAnimation;
	private PlayerAnimation playerAnimation;

	public enum State {
		Idle,
		Run
	}

	private State m_state;
	private State state {
		get {
			return m_state;
		}
		set {
			m_state = value;
			if (enemyAnimation) {
				switch(m_state)
				{
					case State.Idle:
						enemyAnimation.Idle();
						break;

					case State.Run:
						enemyAnimation.Run();
						break;
				}
			}
			else if (playerAnimation) {
				switch(m_state)
				{
				case State.Idle:
					playerAnimation.Idle_btl();
					break;
					
				case State.Run:
					playerAnimation.Run();
					break;
				}
			}
		}
	}


	// 고정 상태에서 강제로 바꿔야함
	private bool lockState;
	public bool LockState
	{
		get
		{
			return lockState;
		}
		set
		{
			lockState = value;
		}
	}

	public State GetState
	{
		get
		{
			return m_state;
		}
	}

	/// <summary>
	/// Unlike the state property, this locks the state on Run and unlocks it on Idle. Only an
	/// EnemyAnimation reacts to it; with just a PlayerAnimation the value is stored and no clip
	/// plays.
	/// </summary>
	public State SetState
	{
		set
		{
			m_state = value;
			if (enemyAnimation) {
				switch(m_state)
				{
				case State.Idle:
					enemyAnimation.Idle();
					lockState = false;
					break;
					
				case State.Run:
					enemyAnimation.Run();
					lockState = true;
					break;
				}
			}
		}
	}

	private CharacterStatus characterStatus;
	private CharacterStatus mCharacterStatus
    {
		get
		{
			if(characterStatus == null)
			{
				characterStatus = GetComponent<CharacterStatus>();
			}
			return characterStatus;
		}
	}

	public void Awake()
    {
		myTransform = transform;
		controller = GetComponent<CharacterController>();
		enemyAnimation = GetComponent<EnemyAnimation>();
		playerAnimation = GetComponent<PlayerAnimation>();
		
		prevPosition = myTransform.position;
		vecVerticalSpeed = Vector3.zero;
		defaultWalkSpeed = walkSpeed;
	}

	void OnEnable()
    {
		Init();
	}

    void OnDisable()
    {
		MoveEnable = false;
	}

    /// <summary>
    /// Objects tagged AIPlayer only re-enable movement. Any other object returns early without
    /// setting MoveEnable when no CharacterController was found.
    /// </summary>
    public void Init()
    {
		if(tag != "AIPlayer")
        {
			if(!controller)
				return;
			moveDirection = Vector3.zero;
			forward = Forwad.none;
			state = State.Idle;
		}

		MoveEnable = true;
	}

	private void ApplyGravity()
    {
		// At 60 fps each airborne frame subtracts about 0.49, so the -29.43 cap is reached after
		// about one second.
		if(controller.isGrounded)
        {
			verticalSpeed = 0;
		}
        else
        {
			verticalSpeed -= gravity * Time.deltaTime;
			if(verticalSpeed < -gravity)
				verticalSpeed = -gravity;
		}
	}
    
    private void Update()
    {
        movement = Vector3.zero;
        
        if(MoveEnable)
        {
            if(forward != Forwad.none)
            {
    			moveDirection = myTransform.forward * (int)forward;
    			movement = moveDirection * walkSpeed;
    		}
    
    		// Movement is measured against the anchor prevPosition, not frame to frame. Staying
    		// within 0.05 units (compared squared) adds time toward Idle, and a larger move resets
    		// the anchor and the timer and switches to Run.
    		if( (prevPosition - myTransform.position).sqrMagnitude <= 0.05f * 0.05f )
            {
    			elpasedPositionTime += Time.deltaTime;
    			if(elpasedPositionTime >= positionTimer && !lockState)
    				state = State.Idle;
    		}
            else
            {
    			prevPosition = myTransform.position;
    			elpasedPositionTime = 0.0f;
    			if(!lockState)
    				state = State.Run;
    		}
    	}
		// Gravity runs even when MoveEnable is false, so a disabled mover still falls.
		ApplyGravity();

		vecVerticalSpeed.y = verticalSpeed;
		movement += vecVerticalSpeed;
		movement *= Time.deltaTime;

		// Move the controller
        if (controller.enabled) {
			controller.Move(movement);
		}
	}
	
	// Move to or away from camera
	public void MoveMeForward(Forwad z)
	{
		forward = z;
	}

	public void SetMoveSpeed()
    {
		if(mCharacterStatus == null)
        {
			walkSpeed = defaultWalkSpeed;
			return;
		}
        if (mCharacterStatus.mFeverInfo != null && mCharacterStatus.mFeverInfo.IsFeverMode)
        {
            walkSpeed = 8;
		}
        else
        {
            int plusMoveSpeed = (int)mCharacterStatus.FinalStatus.MoveSpeed;
            Constants.Log("기본 이동 속도: ", defaultWalkSpeed, ", 추가 이동 속도: ", plusMoveSpeed);

            // MoveSpeed is a per-mille bonus, cast to int first. For example, default 2 with
            // MoveSpeed 250 gives 2 * 1250 * 0.001 = 2.5.
            walkSpeed = defaultWalkSpeed * (1000 + plusMoveSpeed) * 0.001f;
        }
	}
}
