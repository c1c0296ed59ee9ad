/*
 * Shows an HP or MP potion slot with a cooldown fill and an empty-slot icon; a click asks
 * UsableItemManager to use the potion type that matches the bound item's position.
 */
using D = Script.Data.Enum;
namespace Script.UI.Battle
{
    using Script.Data.Enum;
    using Script.Data.Item;
    using Script.UI.Common;
    using UnityEngine;

    public class UIBattlePotionSlot : FindComponent
    {
        [SerializeField]
        private UIItem item;

        [SerializeField]
        private UISprite coolTime;

        [SerializeField]
        private UIButtonHelper btn;

        [SerializeField]
        private GameObject goIcon;

        private void Awake()
        {
            // Clicking an empty slot does nothing, and any item_pos other than HP is treated as
            // MP.
            EventDelegate.Add(btn.onClick, () =>
            {
                if (item.CharItem == null) return;
                UsableItemManager.E_USABLE_TYPE potionType = item.CharItem.item_pos == ItemPos.HP ? UsableItemManager.E_USABLE_TYPE.HPPotion : UsableItemManager.E_USABLE_TYPE.MPPotion;

                UsableItemManager.Instance.UseItem(potionType, true);
            });
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }

        /// <summary>
        /// Every call resets the cooldown fill to 0, including a call with null.
        /// </summary>
        public void SetData(DCharItem itemInfo)
        {
            // null 처리
            coolTime.fillAmount = 0;

            item.SetData(itemInfo);
            // The placeholder icon shows only when no item is bound, and the button is enabled
            // only when one is.
            CustomUtils.SetActive(goIcon, itemInfo == null);
            btn.isEnabled = itemInfo != null;
        }

        public void SetCoolTime(float coolTimeValue)
        {
            coolTime.fillAmount = coolTimeValue;
        }

        /// <summary>
        /// Fills the serialized references by component type and takes the empty icon from the
        /// Border/Icon child.
        /// </summary>
        public override void Find()
        {
            FindComponentUtil.FindField<UIItem>(this);
            FindComponentUtil.FindField<UISprite>(this);
            FindComponentUtil.FindField<UIButtonHelper>(this);
            goIcon = FindByName("Border/Icon");
        }
    }
}
