/*
 * Shows a single reward slot made of an icon texture and a text label. SetData(DGiftObject) routes
 * a gift by its gift type. The item path looks up the item definition and draws its
 * gender-specific icon and name. The currency path picks a fixed icon for gold, dia, friend
 * points, experience, action points or battle points, and prints the gift value. A null gift, a
 * zero unsealed item code or an unknown item hides the slot, and Find wires the texture and label
 * from children of a child named "Scale".
 */
using UnityEngine;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Job;
using Script.Data.Manager;

namespace Script.UI.Common
{
    /// <summary>
    /// 보상용
    /// </summary>
    public class LeagueReward : FindComponent
    {
        /// <summary>
        /// Root object toggled by SetActive; Find sets it to this component's own object.
        /// </summary>
        [SerializeField]
        GameObject myGameObject = null;
        [SerializeField]
        UITexture ItemTexture = null;
        [SerializeField]
        UILabel labelDescription = null;

        /// <summary>
        /// The last gift passed to SetData(DGiftObject), including null; the currency path reads
        /// its gift value for the label.
        /// </summary>
        public DGiftObject GiftObject { get; private set; }

        public void SetActive(bool active)
        {
            CustomUtils.SetActive(myGameObject, active);
        }

        public void SetData(DGiftObject giftObject)
        {
            GiftObject = giftObject;

            if (giftObject == null)
            {
                SetActive(false);
                return;
            }
            
            SetActive(true);

            // Any type not listed below falls back to the item path.
            E_GiftType type = (E_GiftType)giftObject.gift_type;

            switch (type)
            {
                case E_GiftType.ITEM:
                default:
                    SetData(giftObject.gift, (int)giftObject.item_count, giftObject.gift_option, giftObject.isSeal);
                    break;
                // For these currency types the label prints the gift field itself, not an item
                // name.
                case E_GiftType.GOLD:
                case E_GiftType.DIA:
                case E_GiftType.FP:
                case E_GiftType.EXP:
                case E_GiftType.AP:
                case E_GiftType.BP:
                    // 표기 출력
                    setData(type, giftObject.gift);
                    break;
            }
        }

        public void SetData(int itemCode, int size, byte optionValue = 0, bool isSeal = false)
        {
            // A zero code hides the slot unless the seal flag is set. A sealed entry is shown
            // active but skips the lookup below, so its icon and label keep whatever they last
            // showed.
            if (itemCode == 0 && isSeal == false)
            {
                SetActive(false);
                return;
            }

            // Without the item data manager the method returns before changing visibility, so the
            // slot keeps its previous state.
            if (ItemDataManager.Instance == null) 
                return;

            SetActive(true);

            if (isSeal == false)
            {
                Item item = ItemDataManager.Instance.GetItem(itemCode);
                
                if (item == null)
                {
                    // An unknown code hides the slot, just as SetActive(false) would.
                    CustomUtils.SetActive(myGameObject, false);
                    return;
                }

                // The player's character gender is passed so GetIconPath can choose the icon for
                // it.
                setData(item, size, (int)optionValue, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender);
                
            }
        }

        /// <summary>
        /// The label text comes from GiftObject, so this relies on GiftObject being set first, as
        /// SetData(DGiftObject) does before calling here.
        /// </summary>
        void setData(E_GiftType type, int p)
        {
            string iconPath = null;

            switch (type)
            {
                case E_GiftType.GOLD:
                    iconPath = "Comm_Ing_130";
                    break;
                case E_GiftType.DIA:
                    iconPath = "Comm_Ing_131";
                    break;
                case E_GiftType.FP:
                    iconPath = "Icon FriendPoint";
                    break;
                case E_GiftType.EXP:
                    iconPath = "Icon Exp";
                    break;
                case E_GiftType.AP:
                    iconPath = "Icon ActionPoint";
                    break;
                case E_GiftType.BP:
                    iconPath = "Icon BattlePoint";
                    break;
            }

            // Callers pass only the six listed types; any other leaves iconPath null, and
            // concatenation treats null as empty, giving just the folder path.
            string fullIconPath = "Public/Texture/ItemIcon/" + iconPath;
            setTexture(fullIconPath);

            labelDescription.text = GiftObject.gift.ToString();
        }

        void setData(Item item, int size, int upgrade, BaseJob.E_Gender gender)
        {
            setTexture(item.GetIconPath(gender));
            labelDescription.text = item.Name;
        }

        void setTexture(string path, bool isMakePixelPerfect = true)
        {
            // A missing texture reference skips drawing, but callers still set the label.
            if (ItemTexture == null)
                return;

            UICustomUtils.SetTexture(ItemTexture, path, isMakePixelPerfect);
            CustomUtils.SetActive(ItemTexture.gameObject, true);
        }

        public override void Find()
        {
            myGameObject = gameObject;

            Transform parent = transform.FindChild("Scale");

            if (parent != null)
            {
                // Each child is looked up twice, once to test it and once to read it; a missing
                // child leaves the field null instead of throwing.
                ItemTexture = parent.FindChild("ItemTexture") != null ? parent.FindChild("ItemTexture").GetComponent<UITexture>() : null;
                labelDescription = parent.FindChild("LabelOptionValue") != null ? parent.FindChild("LabelOptionValue").GetComponent<UILabel>() : null;
            }
        }
    }
}
