using System;
using System.Collections.Generic;
using UnityEngine;
using Script.GameSystem.Manager;
using Script.UI.Control;

/// <summary>
/// The input of one player character. For the controlled character it reads the on-screen stick
/// into Position, turns the buttons into attacks, skills and dashes, and sends its moves and
/// actions to the town or dungeon room. For a character of another player it keeps the moves that
/// came from the network until PlayerMulti walks them.
/// </summary>
public class PlayerInput : MonoBehaviour
{
    public enum InputType
    {
        /// <summary>
        /// Position follows the on-screen stick, on the camera's axes.
        /// </summary>
        Joystick,

        /// <summary>
        /// AutoTargeting steers: Position is on the world's left and back axes.
        /// </summary>
        AutoTargetingForPlayer,
    }

    /// <summary>
    /// Seconds between two move samples, and the number of samples sent in one packet.
    /// </summary>
    private const float MOVE_SAMPLE_TIME = 0.1f;
    private const int MOVE_SEND_COUNT = 3;

    /// <summary>
    /// A sample is only taken after the character moved this far (squared).
    /// </summary>
    private const float MOVE_SAMPLE_SQR_DISTANCE = 0.01f;

    public InputType eInputType = InputType.Joystick;

    /// <summary>
    /// Stick direction, zero when nothing steers.
    /// </summary>
    public Vector2 Position;

    /// <summary>
    /// Raised when the stick is touched (true) or let go (false).
    /// </summary>
    public Action<bool> OnPress;

    /// <summary>
    /// When set, a character of another player jumps to the newest received move and drops the
    /// older ones, once.
    /// </summary>
    public bool IsGetLastMoveData;

    private bool isPressed;
    public bool IsPressed
    {
        get { return isPressed; }
    }

    public bool IsWorldCoordMove
    {
        get { return eInputType == InputType.AutoTargetingForPlayer; }
    }

    private Transform myTransform;
    private FriendData fd;
    private PlayerAttack playerAttack;
    private SkillAnimation skillAnimation;

    private readonly List<PlayerMulti.DMultiMoveData> moveQueue = new List<PlayerMulti.DMultiMoveData>();
    /// <summary>This character's own moves waiting to be sent; kept apart from the received ones it walks.</summary>
    private readonly List<PlayerMulti.DMultiMoveData> sendQueue = new List<PlayerMulti.DMultiMoveData>();
    private Vector3 lastSamplePosition;
    private float sampleTime;
    private bool isMoveSent;

    /// <summary>
    /// The one action waiting to go out after this frame's moves, with the facing it ends in.
    /// </summary>
    private Action<float> pendingAction;

    void Awake()
    {
        myTransform = transform;
        fd = GetComponent<FriendData>();
        playerAttack = GetComponent<PlayerAttack>();
        skillAnimation = GetComponent<SkillAnimation>();
        lastSamplePosition = myTransform.position;
    }

    /// <summary>
    /// The local player, or the character the stick drives in a tag match.
    /// </summary>
    private bool isLocalControl
    {
        get
        {
            if (fd == null)
                return false;
            if (fd.mPlayerType == PlayerType.Player)
                return true;
            return MultiDungeonManager.Instance != null && MultiDungeonManager.Instance.IsJoystickMultiPlayer(myTransform);
        }
    }

    private bool isTown
    {
        get { return MultiTownManager.Instance != null && MultiTownManager.Instance.IsPlayerBeTown && MultiTownManager.Instance.IsConnected; }
    }

    private bool isDungeon
    {
        get { return MultiDungeonManager.Instance != null && MultiDungeonManager.Instance.IsDungeonPlaying; }
    }

    void Update()
    {
        if (!isLocalControl)
            return;

        if (eInputType == InputType.Joystick)
        {
            readJoystick();
        }
    }

    void LateUpdate()
    {
        if (!isLocalControl)
            return;

        if (isTown || isDungeon)
        {
            sampleMove();
        }

        if (pendingAction != null)
        {
            Action<float> action = pendingAction;
            pendingAction = null;
            action(myTransform.eulerAngles.y);
        }
    }

    private void readJoystick()
    {
        ControlUIManager control = ControlUIManager.Instance;
        UIJoystick joystick = control != null ? control.GetJoystick : null;
        Vector2 stick = joystick != null && joystick.gameObject.activeInHierarchy ? joystick.position : Vector2.zero;

        Position = stick;

        bool press = stick != Vector2.zero;
        if (press != isPressed)
        {
            isPressed = press;
            OnPress.Execute(press);
        }
    }

    #region Buttons
    public void Attack(bool isAuto = false)
    {
        attackKey(Constants.ChainComboEnum.E_AttackKey.A_ttack, isAuto);
    }

    public void Attack2(bool isAuto = false)
    {
        attackKey(Constants.ChainComboEnum.E_AttackKey.M_agic, isAuto);
    }

    /// <summary>
    /// While the stick steers, the attack goes where the player faces; otherwise the character
    /// first walks to the nearest target.
    /// </summary>
    private void attackKey(Constants.ChainComboEnum.E_AttackKey key, bool isAuto)
    {
        if (playerAttack == null)
            return;

        if (!isAuto && isPressed)
            playerAttack.SendMessage("attack", key);
        else
            playerAttack.Attack(key);
    }

    public void Skill(int skillIndex, bool isAuto = false)
    {
        if (skillAnimation != null)
            skillAnimation.ActiveSkillPlayer(skillIndex, false, null, isAuto);
    }

    public void Dash()
    {
        if (playerAttack != null)
            playerAttack.SendMessage("attack", Constants.ChainComboEnum.E_AttackKey.D_ash);
    }
    #endregion

    #region Actions sent to the room
    public void SetSendChainComboAttackState(Constants.ChainComboEnum.E_AttackKey key, int comboIndex, int comboNumber)
    {
        Script.GameSystem.Job.BaseJob.E_Job job = fd != null ? fd.CharacterJob : Script.GameSystem.Job.BaseJob.E_Job.NONE;
        pendingAction = dirY =>
        {
            if (isDungeon)
                MultiDungeonManager.Instance.SendChainComboAttack(dirY, (byte)key, comboIndex, comboNumber, job);
            else if (isTown)
                MultiTownManager.Instance.SendChainComboAttack(dirY, (byte)key, (byte)comboIndex, (byte)comboNumber);
        };
    }

    public void SetSkillState(int skillNumber, int skillLevel)
    {
        pendingAction = dirY =>
        {
            if (isDungeon)
                MultiDungeonManager.Instance.SendSkillAttack(skillNumber, skillLevel, dirY);
            else if (isTown)
                MultiTownManager.Instance.SendSkillAttack(dirY, skillNumber);
        };
    }

    public void SetDashState()
    {
        pendingAction = dirY =>
        {
            if (isDungeon)
                MultiDungeonManager.Instance.SendDash(dirY);
            else if (isTown)
                MultiTownManager.Instance.SendDash(dirY);
        };
    }

    public void SetBreaFallState(float time)
    {
        pendingAction = dirY =>
        {
            if (isDungeon)
                MultiDungeonManager.Instance.SendPlayerBreakFall(time, new Vector2(myTransform.position.x, myTransform.position.z));
        };
    }
    #endregion

    #region Moves
    /// <summary>
    /// Takes a sample every MOVE_SAMPLE_TIME while the character moves and sends them in groups;
    /// the first still frame sends what is left with the stop mark.
    /// </summary>
    private void sampleMove()
    {
        Vector3 position = myTransform.position;
        bool moved = (position - lastSamplePosition).sqrMagnitude > MOVE_SAMPLE_SQR_DISTANCE;

        sampleTime += Time.deltaTime;
        if (moved && sampleTime >= MOVE_SAMPLE_TIME)
        {
            sampleTime = 0.0f;
            lastSamplePosition = position;
            sendQueue.Add(new PlayerMulti.DMultiMoveData(new float[] { position.x, position.y, position.z }, false));
            isMoveSent = false;

            if (sendQueue.Count >= MOVE_SEND_COUNT)
                sendMoves();
        }
        else if (!moved && !isMoveSent && sampleTime >= MOVE_SAMPLE_TIME)
        {
            sendQueue.Add(new PlayerMulti.DMultiMoveData(new float[] { position.x, position.y, position.z }, true));
            sendMoves();
            isMoveSent = true;
        }
    }

    private void sendMoves()
    {
        if (sendQueue.Count == 0)
            return;

        List<PlayerMulti.DMultiMoveData> moves = new List<PlayerMulti.DMultiMoveData>(sendQueue);
        sendQueue.Clear();

        if (isDungeon)
            MultiDungeonManager.Instance.SendDungeonMoveData(moves, myTransform);
        else if (isTown)
            MultiTownManager.Instance.SendMoveDataShort(moves);
    }

    /// <summary>
    /// Moves received for a character of another player, walked in order by PlayerMulti.
    /// </summary>
    public void AddMoveQueueData(List<PlayerMulti.DMultiMoveData> moves)
    {
        moveQueue.AddRange(moves);
    }

    /// <summary>
    /// The next received move, or null. With IsGetLastMoveData the newest one is taken and the
    /// older ones dropped.
    /// </summary>
    public PlayerMulti.DMultiMoveData GetMoveQueueData()
    {
        if (moveQueue.Count == 0)
            return null;

        PlayerMulti.DMultiMoveData data;
        if (IsGetLastMoveData)
        {
            IsGetLastMoveData = false;
            data = moveQueue[moveQueue.Count - 1];
            moveQueue.Clear();
            return data;
        }

        data = moveQueue[0];
        moveQueue.RemoveAt(0);
        return data;
    }

    /// <summary>
    /// Drops the moves waiting to be sent or walked, e.g. before a knock-back.
    /// </summary>
    public void ClearMoveQueueData()
    {
        moveQueue.Clear();
        sendQueue.Clear();
        if (myTransform != null)
            lastSamplePosition = myTransform.position;
    }
    #endregion
}
