using UnityEngine;

/// <summary>
/// Moves the controlled player by its PlayerInput: the stick turns and walks the CharacterController
/// at walkSpeed, gravity pulls it down, and Idle/Run follow the stick.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public float walkSpeed = 4f;
    private float defaultWalkSpeed;

    /// <summary>
    /// Cleared while a cut scene, an elevator or a scene change holds the player.
    /// </summary>
    public bool isControllable = true;

    private bool ignoreGravity;
    /// <summary>
    /// Set for characters shown in UI panels, which must not fall.
    /// </summary>
    public bool IgnoreGravity
    {
        get { return ignoreGravity; }
        set { ignoreGravity = value; }
    }

    /// <summary>
    /// Fall speed grows by this much each second in the air and is capped at it.
    /// </summary>
    private float gravity = 29.43f;
    private float verticalSpeed;

    private Transform myTransform;
    private CharacterController controller;
    private PlayerInput playerInput;
    private PlayerAnimation playerAnimation;
    private ChainComboAnimation comboAnimation;
    private SkillAnimation skillAnimation;

    private Transform cameraTransform;
    private Vector3 forward = Vector3.forward;
    private Vector3 right = Vector3.right;

    private bool isMoving;

    private CharacterStatus characterStatus;
    private CharacterStatus mCharacterStatus
    {
        get
        {
            if (characterStatus == null)
                characterStatus = GetComponent<CharacterStatus>();
            return characterStatus;
        }
    }

    void Awake()
    {
        myTransform = transform;
        controller = GetComponent<CharacterController>();
        playerInput = GetComponent<PlayerInput>();
        playerAnimation = GetComponent<PlayerAnimation>();
        comboAnimation = GetComponent<ChainComboAnimation>();
        skillAnimation = GetComponent<SkillAnimation>();
        defaultWalkSpeed = walkSpeed;
    }

    void Start()
    {
        SetMoveDir();
    }

    void OnDisable()
    {
        isMoving = false;
    }

    void Update()
    {
        Vector3 movement = Vector3.zero;

        if (isControllable && canMove())
        {
            Vector3 moveDir = getMoveDirection();
            if (moveDir != Vector3.zero)
            {
                myTransform.rotation = Quaternion.LookRotation(moveDir);
                movement = moveDir.normalized * walkSpeed;
                if (!isMoving && playerAnimation != null)
                    playerAnimation.Run();
                isMoving = true;
            }
            else if (isMoving)
            {
                isMoving = false;
                if (playerAnimation != null)
                    playerAnimation.Idle_btl();
            }
        }
        else
        {
            isMoving = false;
        }

        if (!ignoreGravity && controller != null)
        {
            if (controller.isGrounded)
            {
                verticalSpeed = 0.0f;
            }
            else
            {
                verticalSpeed -= gravity * Time.deltaTime;
                if (verticalSpeed < -gravity)
                    verticalSpeed = -gravity;
            }
            movement.y = verticalSpeed;
        }

        if (controller != null && controller.enabled && movement != Vector3.zero)
        {
            controller.Move(movement * Time.deltaTime);
        }
    }

    /// <summary>
    /// Attacks, dashes and held states keep the character where it is.
    /// </summary>
    private bool canMove()
    {
        if (playerInput == null)
            return false;
        if (playerAnimation != null && (playerAnimation.IsCantMoveStatus || playerAnimation.IsDash() || playerAnimation.AttackCheckMovement()))
            return false;
        if (skillAnimation != null && skillAnimation.IsSkillActive && !skillAnimation.IsSkillActiveMoveAble())
            return false;
        if (comboAnimation != null && comboAnimation.AttackCheckMovement())
            return false;
        return true;
    }

    /// <summary>
    /// The stick's x and y on the camera's flattened right and forward, or on world left and back
    /// when the input is given in world terms (auto targeting).
    /// </summary>
    private Vector3 getMoveDirection()
    {
        Vector2 position = playerInput.Position;
        if (position == Vector2.zero)
            return Vector3.zero;

        Vector3 moveDir = playerInput.IsWorldCoordMove
            ? position.x * Vector3.left + position.y * Vector3.back
            : position.x * right + position.y * forward;
        moveDir.y = 0.0f;
        return moveDir;
    }

    /// <summary>
    /// Takes the camera's forward and right, flattened to the ground, for the stick.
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
            cameraTransform = cameraObject != null ? cameraObject.transform : null;
        }

        if (cameraTransform == null)
            return;

        forward = cameraTransform.TransformDirection(Vector3.forward);
        forward.y = 0.0f;
        forward = forward.normalized;

        right = cameraTransform.TransformDirection(Vector3.right);
        right.y = 0.0f;
        right = right.normalized;
    }

    /// <summary>
    /// Fever mode fixes the speed at twice the default. Otherwise MoveSpeed adds per mille, so
    /// the default 4 with +250 gives 5.
    /// </summary>
    public void SetMoveSpeed()
    {
        if (mCharacterStatus == null)
        {
            walkSpeed = defaultWalkSpeed;
            return;
        }

        if (mCharacterStatus.mFeverInfo != null && mCharacterStatus.mFeverInfo.IsFeverMode)
        {
            walkSpeed = defaultWalkSpeed * 2.0f;
        }
        else
        {
            int plusMoveSpeed = (int)mCharacterStatus.FinalStatus.MoveSpeed;
            walkSpeed = defaultWalkSpeed * (1000 + plusMoveSpeed) * 0.001f;
        }
    }
}
