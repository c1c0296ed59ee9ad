using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays another player's character from what the town or dungeon room sends: walks its moves,
/// repeats its dashes, combos, skills and break-falls, and shows its name, emoticons, the place it
/// is in and its chat. The same parts show the local player's emoticons and chat.
/// </summary>
public class PlayerMulti : MonoBehaviour
{
    /// <summary>
    /// One move step. The position travels as whole thousandths of a unit.
    /// </summary>
    public class DMultiMoveData
    {
        public readonly int[] movePosition;
        public readonly bool IsMoveStop;

        public DMultiMoveData(float[] position, bool isMoveStop)
        {
            movePosition = new int[3];
            for (int i = 0; i < 3 && i < position.Length; i++)
            {
                movePosition[i] = Mathf.RoundToInt(position[i] * 1000f);
            }
            IsMoveStop = isMoveStop;
        }

        public Vector3 Position
        {
            get { return new Vector3(movePosition[0] / 1000f, movePosition[1] / 1000f, movePosition[2] / 1000f); }
        }
    }

    /// <summary>
    /// Farther than this from its next step, the character is put there at once.
    /// </summary>
    private const float SNAP_SQR_DISTANCE = 25.0f;
    private const float ARRIVE_SQR_DISTANCE = 0.0025f;
    private const float DEFAULT_MOVE_SPEED = 4.0f;
    private const float CHAT_SHOW_TIME = 3.0f;

    private const string EMOTICON_NAME = "Emoticon";
    private const string EMOTICON_STATUS_NAME = "EmoticonStatus";
    private const string CHAR_NAME_NAME = "CharName";
    private const string CHAT_BOX_NAME = "ChatBox";

    private Transform myTransform;
    private FriendData fd;
    private PlayerInput playerInput;
    private PlayerMovement playerMovement;
    private PlayerAnimation playerAnimation;
    private SkillAnimation skillAnimation;
    private ChainComboAnimation comboAnimation;
    private CharacterController controller;

    private DMultiMoveData currentMove;
    private bool isWalking;

    private GameObject emoticonGO;
    private GameObject emoticonStatusGO;
    private GameObject charNameGO;
    private GameObject chatBoxGO;

    void Awake()
    {
        myTransform = transform;
        fd = GetComponent<FriendData>();
        playerInput = GetComponent<PlayerInput>();
        playerMovement = GetComponent<PlayerMovement>();
        playerAnimation = GetComponent<PlayerAnimation>();
        skillAnimation = GetComponent<SkillAnimation>();
        comboAnimation = GetComponent<ChainComboAnimation>();
        controller = GetComponent<CharacterController>();
    }

    #region Moves
    /// <summary>
    /// Moves received for this character, walked in order.
    /// </summary>
    public void SetMultiMoves(List<DMultiMoveData> moves)
    {
        if (playerInput != null && moves != null)
            playerInput.AddMoveQueueData(moves);
    }

    /// <summary>
    /// Forgets the step being walked, so a hit's knock-back is not undone by an old move.
    /// </summary>
    public void ResetData()
    {
        currentMove = null;
        stopWalking();
    }

    void Update()
    {
        if (playerInput == null)
            return;

        if (currentMove == null)
        {
            currentMove = playerInput.GetMoveQueueData();
            if (currentMove == null)
                return;
        }

        // Until its model is made (a moment after it arrives, with the finer town graphics) nothing
        // holds the character back; its emoticon parts carry animations of their own.
        if (playerAnimation != null && myTransform.FindChild(CharacterManager.ArmorObjName) != null && (playerAnimation.IsCantMoveStatus || playerAnimation.IsDash() || playerAnimation.AttackCheckMovement()))
            return;

        Vector3 target = currentMove.Position;
        Vector3 offset = target - myTransform.position;
        offset.y = 0.0f;

        if (offset.sqrMagnitude > SNAP_SQR_DISTANCE)
        {
            myTransform.position = target;
            offset = Vector3.zero;
        }

        if (offset.sqrMagnitude <= ARRIVE_SQR_DISTANCE)
        {
            bool isStop = currentMove.IsMoveStop;
            currentMove = null;
            if (isStop)
                stopWalking();
            return;
        }

        float speed = playerMovement != null ? playerMovement.walkSpeed : DEFAULT_MOVE_SPEED;
        float step = speed * Time.deltaTime;
        Vector3 movement = offset.sqrMagnitude <= step * step ? offset : offset.normalized * step;

        myTransform.rotation = Quaternion.LookRotation(offset);
        if (controller != null && controller.enabled)
            controller.Move(movement);
        else
            myTransform.position += movement;

        if (!isWalking && playerAnimation != null)
            playerAnimation.Run();
        isWalking = true;
    }

    void stopWalking()
    {
        if (isWalking && playerAnimation != null)
            playerAnimation.Idle_btl();
        isWalking = false;
    }

    /// <summary>
    /// Turns to the sent facing and, when a position came with it, stands there.
    /// </summary>
    void setPlace(float dirY, float posX, float posY, float posZ)
    {
        currentMove = null;
        stopWalking();

        if (posX != 0.0f || posZ != 0.0f)
        {
            myTransform.position = new Vector3(posX, posY != 0.0f ? posY : myTransform.position.y, posZ);
        }
        myTransform.rotation = Quaternion.Euler(0.0f, dirY, 0.0f);
    }
    #endregion

    #region Actions
    public void OnDashEvent(float dirY, float duration, float speed, float delay)
    {
        setPlace(dirY, 0.0f, 0.0f, 0.0f);
        if (playerAnimation != null)
            playerAnimation.Dash(duration, speed, delay);
    }

    public void OnChainComboAttakEvent(float dirY, float posX, float posY, float posZ, byte attackKey, byte comboIndex, byte comboNumber)
    {
        setPlace(dirY, posX, posY, posZ);
        if (comboAnimation != null)
            comboAnimation.Attack((Constants.ChainComboEnum.E_AttackKey)attackKey, comboIndex, comboNumber);
    }

    public void OnSkillAttackEvent(float dirY, float posX, float posY, float posZ, int skillID)
    {
        setPlace(dirY, posX, posY, posZ);
        if (skillAnimation == null)
            return;

        int skillIndex;
        Script.Data.Skill.ActiveSkillInfoData active = skillAnimation.GetActiveSkillNum(skillID, out skillIndex);
        if (active != null)
            skillAnimation.ActiveSkillPlayer(skillIndex, false, active);
    }

    public void OnBreakFall(float time, float posX, float posZ)
    {
        setPlace(myTransform.eulerAngles.y, posX, 0.0f, posZ);
        if (playerAnimation != null)
            playerAnimation.StartCoroutine("BreakFall", time);
    }
    #endregion

    #region Name, emoticons and chat
    /// <summary>
    /// The child of that name, or a new one from the effect of that name.
    /// </summary>
    GameObject getPart(ref GameObject part, string partName)
    {
        if (part != null)
            return part;

        Transform child = myTransform.FindChild(partName);
        if (child != null)
        {
            part = child.gameObject;
            return part;
        }

        GameObject prefab = CharacterManager.Instance.GetEffects(partName);
        if (prefab == null)
        {
            Constants.LogError("PlayerMulti part is missing: ", partName);
            return null;
        }

        part = Instantiate(prefab) as GameObject;
        part.name = partName;
        Transform partTf = part.transform;
        partTf.parent = myTransform;
        partTf.localPosition = Vector3.zero;
        partTf.localRotation = Quaternion.identity;
        partTf.localScale = Vector3.one;
        part.SetActive(false);
        return part;
    }

    void playSprite(GameObject part, string clipName)
    {
        part.SetActive(true);
        tk2dSpriteAnimator animator = part.GetComponentInChildren<tk2dSpriteAnimator>();
        if (animator != null)
            animator.Play(clipName);
    }

    void setText(GameObject part, string text)
    {
        tk2dTextMesh textMesh = part.GetComponentInChildren<tk2dTextMesh>();
        if (textMesh != null)
        {
            textMesh.text = text;
            textMesh.ForceBuild();
        }
    }

    public void PlayerEmoticon(MultiTownManager.E_Emoticon emoticon)
    {
        GameObject part = getPart(ref emoticonGO, EMOTICON_NAME);
        if (part != null)
            playSprite(part, emoticon.ToString());
    }

    /// <summary>
    /// Shows where the character is (a dungeon, the league...); in town nothing is shown.
    /// </summary>
    public void PlayerEmoticonStatus(int enterType)
    {
        GameObject part = getPart(ref emoticonStatusGO, EMOTICON_STATUS_NAME);
        if (part == null)
            return;

        MultiTownManager.eEnterType type = (MultiTownManager.eEnterType)enterType;
        if (type == MultiTownManager.eEnterType.ENTERTYPE_TOWN)
            part.SetActive(false);
        else
            playSprite(part, type.ToString());
    }

    public void SetActiveEmoticonGO(bool active)
    {
        GameObject part = getPart(ref emoticonGO, EMOTICON_NAME);
        if (part != null && !active)
            part.SetActive(false);
    }

    public void SetActiveEmoticonStatusGO(bool active)
    {
        GameObject part = getPart(ref emoticonStatusGO, EMOTICON_STATUS_NAME);
        if (part != null && !active)
            part.SetActive(false);
    }

    public void SetActiveCharNameGO(bool active)
    {
        GameObject part = getPart(ref charNameGO, CHAR_NAME_NAME);
        if (part == null)
            return;

        part.SetActive(active);
        if (active && fd != null)
            setText(part, fd.CharacterName);
    }

    /// <summary>
    /// Shows the message over the character for a few seconds; a new one replaces it.
    /// </summary>
    public void SetChatBox(string message)
    {
        GameObject part = getPart(ref chatBoxGO, CHAT_BOX_NAME);
        if (part == null)
            return;

        part.SetActive(true);
        setText(part, message);
        StopCoroutine("hideChatBox");
        StartCoroutine("hideChatBox");
    }

    IEnumerator hideChatBox()
    {
        yield return new WaitForSeconds(CHAT_SHOW_TIME);
        if (chatBoxGO != null)
            chatBoxGO.SetActive(false);
    }
    #endregion
}
