/*
 * One reward card on the stage result screen. Clicking the back reports the index and callback
 * given to Init, and the owning list decides what to reveal. A card counts as opened once goLoop
 * is active. SelectOpenCard marks it so and plays the open clip, ShowCard only turns it face up
 * without opening it, and CloseCard turns it back. A reward shows as a gift (item, sealed or
 * other), or for a raid box as a box that is swapped for its gift 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using Script.UI.Common;
using Script.Data.Manager;
using Script.Data.Item;
using Script.Data.Enum;

public class StageResultCard : FindComponent
{
    private Transform myTransform;
    public Transform CachedTransform
    {
        get
        {
            if (myTransform == null)
            {
                myTransform = transform;
            }
            return myTransform;
        }
    }

    private GameObject myGameObject;
    public GameObject CachedGameObject
    {
        get
        {
            if(myGameObject == null)
            {
                myGameObject = gameObject;
            }
            return myGameObject;
        }
    }

    public Vector3 SavedPosition { get; private set; }

    [SerializeField]
    private BoxCollider2D boxCollider;
    [SerializeField]
    private BoxCollider2D itemBoxCollider;
    [SerializeField]
    private UIItem uiItem;
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private UILabel labelName;
    [SerializeField]
    private UIButton back;
    [SerializeField]
    private GameObject front;
    [SerializeField]
    private GameObject goLoop;
    [SerializeField]
    private UISprite iconGradeText;
    [SerializeField]
    private UISprite gradeBorder;
    [SerializeField]
    private GameObject goEffect;

    private UIWidget itemWidget;
    private Animation ani;

    /// <summary>
    /// goLoop's active state is the opened flag; a card without goLoop never counts as opened.
    /// </summary>
    public bool IsOpened
    {
        get
        {
            return goLoop == null ? false : goLoop.activeSelf;
        }
    }

    private int index;
    private System.Action<int> onClickedCardEvent;

    /// <summary>
    /// The front widget starts fully transparent and the loop and flare objects off, so a new card
    /// shows as unopened.
    /// </summary>
    private void Awake()
    {
        ani = GetComponent<Animation>();
        itemWidget = front.GetComponent<UIWidget>();
        
        EventDelegate.Add(back.onClick, onClickedCard);
        itemWidget.alpha = 0;

        CustomUtils.SetActive(goLoop, false);
        CustomUtils.SetActive(goEffect, false);
    }

    /// <summary>
    /// Coroutine: once the first frame ends, the front's alpha is restored but the front object
    /// itself is deactivated.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        itemWidget.alpha = 1;

        if (front != null)
        {
            front.SetActive(false);
        }
    }

    private void onClickedCard()
    {
        CustomUtils.Execute(onClickedCardEvent, index);
    }

    public void SetColliderEnable(bool isEnable)
    {
        boxCollider.enabled = isEnable;
        itemBoxCollider.enabled = isEnable;
    }

    public void Init(int i, System.Action<int> onClickedCard)
    {
        this.index = i;
        this.onClickedCardEvent = onClickedCard;
    }

    /// <summary>
    /// Resets a card for a new round: back collider on, idle clip, and goLoop off, which makes
    /// IsOpened false again.
    /// </summary>
    public void InitAni()
    {
        boxCollider.enabled = true;
        ani.Play("ResultCardIdle");
        CustomUtils.SetActive(goLoop, false);
    }

    public void SavePosition(Vector3 position)
    {
        SavedPosition = position;
    }

    public void SetActive(bool isEnable)
    {
        CustomUtils.SetActive(CachedGameObject, isEnable);
    }

    public void SelectOpenCard(DCharQuestReward questReward, bool isPlaySound)
    {
        if (IsOpened == true)
        {
            return;
        }

        if(questReward == null)
        {
            Constants.LogError("questReward is Null");
            return;
        }

        // A raid box is opened at once as a box, so IsOpened is already true and a repeat call
        // returns early during the 1.5 second wait in openRaidBox.
        if(questReward.raidBoxType == E_RaidBoxType.NONE)
        {
            SelectOpenCard(questReward.giftobject, isPlaySound);
        }
        else
        {
            setRaidType(questReward.raidBoxType);
            updateSelectedCard(isPlaySound);
            StartCoroutine("openRaidBox", questReward.giftobject);
        }
    }

    public void SelectOpenCard(DGiftObject giftObject, bool isPlaySound)
    {
        if (IsOpened == true)
        {
            return;
        }

        setGiftObject(giftObject);
        updateSelectedCard(isPlaySound);
    }

    /// <summary>
    /// Turns the card face up without marking it opened and turns off the back collider so it can
    /// no longer be clicked; a null reward only logs.
    /// </summary>
    public void ShowCard(DCharQuestReward questReward)
    {
        if (questReward == null)
        {
            Constants.LogError("questReward is Null");
            return;
        }

        if (questReward.raidBoxType == E_RaidBoxType.NONE)
        {
            setGiftObject(questReward.giftobject);
        }
        else
        {
            setRaidType(questReward.raidBoxType);
        }

        CustomUtils.Play(ani, "OpenCard", false);
        boxCollider.enabled = false;
    }

    public void CloseCard()
    {
        // Same clip as ShowCard with the flag flipped, turning the card back over.
        CustomUtils.Play(ani, "OpenCard", true);
    }

    private void setGradeBorder(Color color)
    {
        if (gradeBorder == null)
        {
            return;
        }

        gradeBorder.color = color;
    }

    private void setGradeTextSprite(string iconGradeTextName)
    {
        if (iconGradeText == null)
        {
            return;
        }

        // The sprite object is hidden for a null or empty name; the name is still assigned.
        CustomUtils.SetActive(iconGradeText.gameObject, string.IsNullOrEmpty(iconGradeTextName) == false);
        iconGradeText.spriteName = iconGradeTextName;
    }

    private void setGiftObject(DGiftObject giftObject)
    {
        // Handed to uiItem before the null check, so a null gift still reaches it while name,
        // border and grade text keep their previous state.
        uiItem.SetData(giftObject);

        if(giftObject == null)
        {
            return;
        }

        // A sealed gift hides its contents behind a placeholder name and a QuestionMark sprite. An
        // item shows its own name, grade text and grade colour, or an empty name, no grade text
        // and a white border if its data is missing. Anything else gets an empty name and the N
        // grade border.
        if(giftObject.isSeal)
        {
            labelName.text = LocalUtil.ToText(E_LocalizeKey.A1085);
            setGradeBorder(ItemGradeUtil.GetColor(E_ItemGrade.N_GRADE));
            setGradeTextSprite("QuestionMark");
        }
        else if(Constants.ToEnum<E_GiftType>(giftObject.gift_type) == E_GiftType.ITEM)
        {
            Item item = (ItemDataManager.Instance == null) ? null : ItemDataManager.Instance.GetItem(giftObject.gift);
            labelName.text = item != null ? item.Name : string.Empty;
            setGradeTextSprite(item != null ? item.IconGradeTextName : null);
            setGradeBorder(item != null ? item.GradeColor : Color.white);
        }
        else
        {
            labelName.text = string.Empty;
            setGradeBorder(ItemGradeUtil.GetColor(E_ItemGrade.N_GRADE));
            setGradeTextSprite(null);
        }
    }

    private void updateSelectedCard(bool isPlaySound)
    {
        if (IsOpened == true)
        {
            return;
        }

        // Activating goLoop is what marks the card opened.
        CustomUtils.SetActive(goLoop, true);
        ani.Play("ResultCardOpen");
        boxCollider.enabled = false;

        if (isPlaySound == true)
        {
            playSoundEffect(E_SoundPath.S2);
        }
    }

    private void setRaidType(E_RaidBoxType raidBoxType)
    {
        uiItem.SetData(raidBoxType);
        labelName.text = getRaidBoxText(raidBoxType);
        setGradeBorder(ItemGradeUtil.GetColor(E_ItemGrade.N_GRADE));
        setGradeTextSprite(null);
    }

    private string getRaidBoxText(E_RaidBoxType raidBoxType)
    {
        switch (raidBoxType)
        {
            case E_RaidBoxType.SET_ITEM:
                return LocalUtil.ToText(E_LocalizeKey.A1174);
            case E_RaidBoxType.ACCESSORIES:
                return LocalUtil.ToText(E_LocalizeKey.A1175);
            case E_RaidBoxType.SHOP_ITEM:
                return LocalUtil.ToText(E_LocalizeKey.A1176);
            case E_RaidBoxType.UPGRADE_ITEM:
                return LocalUtil.ToText(E_LocalizeKey.A1177);
        }
        // NONE and any unlisted type give null.
        return null;
    }

    private void playSoundEffect(E_SoundPath soundPath)
    {
        if (SoundManager.Instance == null)
        {
            return;
        }

        SoundManager.Instance.PlayEffect(soundPath, 0f);
    }

    /// <summary>
    /// After 1.5 seconds the box is revealed: sound, flare effect, then the real gift replaces the
    /// box.
    /// </summary>
    private IEnumerator openRaidBox(DGiftObject giftObject)
    {
        yield return new WaitForSeconds(1.5f);
        playSoundEffect(E_SoundPath.S32);
        CustomUtils.SetActive(goEffect, true);
        setGiftObject(giftObject);
    }

    public override void Find()
    {
        FindComponentUtil.FindField<UIItem>(this);
        FindComponentUtil.FindField<UISprite>(this);
        FindComponentUtil.FindField<UILabel>(this);
        FindComponentUtil.FindField<UIButton>(this);

        // The three lookups below call GetComponent on FindChild's result directly, so each of
        // those children has to exist under Front.
        Transform frontT = transform.FindChild("Front");
        if (frontT != null)
        {
            front = frontT.gameObject;
            labelName = frontT.FindChild("Label Name").GetComponent<UILabel>();
            iconGradeText = frontT.FindChild("IconGradeText").GetComponent<UISprite>();
            gradeBorder = frontT.FindChild("GradeBorder").GetComponent<UISprite>();
        }

        boxCollider = FindByName<BoxCollider2D>("Back");
        itemBoxCollider = FindByName<BoxCollider2D>("Front/Item");
        goLoop = FindByName("Front/Loop");
        goEffect = FindByName("EF_IconFlare");
    }
}
