/*
 * Shows the HP and MP potion slots and the fever button in one grid. The potion slots are keyed by
 * usable type and filled from InventoryManager's equipped potions. They are wired to
 * UsableItemManager's cooldown events and to its OnUpdate, and destroy removes those same
 * handlers. The auto-attack option moves the potion widget between two anchor layouts, and each
 * visibility or layout change repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.Battle
{
    public class BattlePotionWindow : Script.UI.Base.WindowObject
    {
        private UIFever uiFever;
        private UIWidget widgetPotion;
        private UIGrid gridPotion;
        /// <summary>
        /// Sized for three entries, but only the HP and MP slots are added.
        /// </summary>
        private Dictionary<UsableItemManager.E_USABLE_TYPE, UIBattlePotionSlot> uiItemDic = new Dictionary<UsableItemManager.E_USABLE_TYPE, UIBattlePotionSlot>( 3 );

        protected override void init()
        {
            uiItemDic.Add(UsableItemManager.E_USABLE_TYPE.HPPotion, GetUIContainer.Get<UIBattlePotionSlot>("HP"));
            uiItemDic.Add(UsableItemManager.E_USABLE_TYPE.MPPotion, GetUIContainer.Get<UIBattlePotionSlot>("MP"));

            uiFever = GetUIContainer.Get<UIFever>("uiFever");

            widgetPotion = GetUIContainer.Get<UIWidget>("widgetPotion");
            gridPotion = GetUIContainer.Get<UIGrid>("gridPotion");

            // Fills the slots before subscribing, so they show the current items even before the
            // first update event.
            updatePotion();

            // 슬롯과 매니저 연결.
            if (UsableItemManager.Instance != null)
            {
                // Each slot's SetCoolTime method is registered, and the same method groups are
                // passed to the removal calls in destroy.
                UsableItemManager.Instance.AddCoolTimeChangeEvent(UsableItemManager.E_USABLE_TYPE.HPPotion, uiItemDic[UsableItemManager.E_USABLE_TYPE.HPPotion].SetCoolTime);
                UsableItemManager.Instance.AddCoolTimeChangeEvent(UsableItemManager.E_USABLE_TYPE.MPPotion, uiItemDic[UsableItemManager.E_USABLE_TYPE.MPPotion].SetCoolTime);
                UsableItemManager.Instance.OnUpdate += updatePotion;
            }

            if (OptionManager.Instance != null)
            {
                OptionManager.Instance.OnAutoAttackStateChange += onAutoAttack;
            }

            // 이건 베틀 씬의 BattleJoystick2 때문에. 초기화
            var isAutoAttack = OptionManager.Instance == null ? false : OptionManager.Instance.IsAutoAttack;
            // Applied once at init so the layout matches the current option before any change
            // event; with no OptionManager it uses the manual layout.
            onAutoAttack(isAutoAttack);
        }
        protected override void destroy()
        {
            // UsableItemManager가 없으면 제거할 필요 없음.
            if (UsableItemManager.Instance != null)
            {
                UsableItemManager.Instance.RemoveCoolTimeChangeEvent(UsableItemManager.E_USABLE_TYPE.HPPotion, uiItemDic[UsableItemManager.E_USABLE_TYPE.HPPotion].SetCoolTime);
                UsableItemManager.Instance.RemoveCoolTimeChangeEvent(UsableItemManager.E_USABLE_TYPE.MPPotion, uiItemDic[UsableItemManager.E_USABLE_TYPE.MPPotion].SetCoolTime);
                UsableItemManager.Instance.OnUpdate -= updatePotion;
            }

            if (OptionManager.Instance != null)
            {
                OptionManager.Instance.OnAutoAttackStateChange -= onAutoAttack;
            }
        }
        protected override void overrideShowWindow(bool show)
        {
        }
        protected override void onLocalize()
        {
        }

        private void updatePotion()
        {
            uiItemDic[UsableItemManager.E_USABLE_TYPE.HPPotion].SetData(InventoryManager.Instance.GetEquipItem(ItemPos.HP));
            uiItemDic[UsableItemManager.E_USABLE_TYPE.MPPotion].SetData(InventoryManager.Instance.GetEquipItem(ItemPos.MP));
        }
 
        /// <summary>
        /// 오른쪽 상단 위치에 있던 물약들.
        /// </summary>
        /// <param name="isAutoAttack"></param>
        private void onAutoAttack( bool isAutoAttack )
        {
            if (isAutoAttack)
            {
                // With auto attack, the widget anchors to the left edge from 24 to 340, which is
                // 316 wide. Without it, the widget centres from -158 to 158, also 316 wide.
                widgetPotion.leftAnchor.Set(0f, 24f);
                widgetPotion.rightAnchor.Set(0f, 340f);
            }
            else
            {
                widgetPotion.leftAnchor.Set(0.5f, -158f);
                widgetPotion.rightAnchor.Set(0.5f, 158f);
            }

            // Re-lays the grid after the anchors move.
            gridPotion.Reposition();
        }

        public void InitPotionWindow( bool isPotion, bool isFever )
        {
            // Sets the potion slots and the fever button independently.
            SetActivePortionButton( isPotion );
            SetActiveFeverButton( isFever );
        }
        public void SetActiveFeverButton(bool isShowFever)
        {
            // 갱신
            uiFever.SetActive( isShowFever );
            // The grid is repositioned on every toggle, so the remaining items close the gap left
            // by a hidden one.
            gridPotion.Reposition();
        }
        public void SetActivePortionButton(bool isShowPortion)
        {
            // 갱신
            uiItemDic[UsableItemManager.E_USABLE_TYPE.HPPotion].SetActive( isShowPortion );
            // Both potion slots share one visibility flag.
            uiItemDic[UsableItemManager.E_USABLE_TYPE.MPPotion].SetActive( isShowPortion );
            gridPotion.Reposition();
        }

    }
}
