/*
 * Moves a CharacterController each frame along the transform's forward axis at walkSpeed, with
 * Forward choosing backward, still or forward. It adds a falling speed that builds while airborne
 * and resets on the ground or when gravity is ignored.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
	[ReadOnly]
	public bool MoveEnable = true;

	private float gravity = 9.81f;

	public float walkSpeed = 2f;

	private Vector3 moveDirection;

	private Vector3 movement;

	private Transform myTransfoem;

	private CharacterController controller;

	private Vector3 vecVerticalSpeed;

	[ReadOnly( "중력 가속도", "현재 적용되고있는 중력가속도" )]
	[SerializeField]
	private float verticalSpeed;

	private bool ignoreGravity;

	public bool IgnoreGravity
	{
		get { return ignoreGravity; }
		set { ignoreGravity = value; }
	}

	public enum E_Forwad
	{
		back = -1,
		none = 0,
		forward = 1
	}

	private E_Forwad forward = E_Forwad.none;

	public E_Forwad Forward
	{
		get { return forward; }
		set { forward = value; }
	}

	public void Awake()
	{
		myTransfoem = transform;
		controller = GetComponent<CharacterController>();
		vecVerticalSpeed = Vector3.zero;
	}

	void OnEnable()
	{
		Init();
	}

	void OnDisable()
	{
		MoveEnable = false;
	}

	public void Init()
	{
		if( !controller )
		{
			return;
		}
		moveDirection = Vector3.zero;
		MoveEnable = true;
	}

	private void ApplyGravity()
	{
		if( ignoreGravity )
		{
			verticalSpeed = 0;
		}
		else if( controller.isGrounded )
		{
			verticalSpeed = 0;
		}
		else
		{
			verticalSpeed -= gravity * Time.deltaTime;
			// Falling speed is capped at 9.81 per second. At 60 frames per second it drops about
			// 0.16 per frame and reaches the cap after about one second.
			if( verticalSpeed < -gravity ) verticalSpeed = -gravity;
		}
	}

	void Update()
	{
		movement = Vector3.zero;
		if( MoveEnable )
		{
			moveDirection = myTransfoem.forward * (int)forward;
			movement = moveDirection * walkSpeed;
		}
		ApplyGravity();
		vecVerticalSpeed.y = verticalSpeed;
		movement += vecVerticalSpeed;
		// Horizontal and vertical parts are both per-second values at this point, so one deltaTime
		// scale covers both.
		movement *= Time.deltaTime;
		if( controller.enabled )
		{
			controller.Move( movement );
		}
	}
}
