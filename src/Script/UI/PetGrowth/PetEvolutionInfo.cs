/*
 * Evolution panel for a pet item: shows the stone required for the item's grade group and the
 * current and next grade icons. It enables the evolve button only when stones and gold both
 * suffice. InitEvolutionStone hides the panel for null or non-evolvable items; otherwise it picks
 * the stone, builds a gift object from the inventory stack, and sets the icons. UpdateInfo reads
 * the gift object set there, so it must run after InitEvolutionStone.
 */
using UnityEngine;

using Script.UI.Common;
using Script.GameSystem.Manager;
using Script.Data.Enum;
using Script.Data.Manager;

namespace Script.UI.PetGrowth
{
    public class PetEvolutionInfo : BaseLocalizeLabel
    {
        public UIItem EvolutionStoneItem;
        public UIButtonHelper BtnEvolution;

        public UISprite IconNowGrade;
        public UISprite IconNextGrade;

        protected override void Awake()
        {
            base.Awake();

            EvolutionStoneItem.viewCountZero = true;
        }

        public void InitEvolutionStone(DCharItem mainItem)
        {
            if (mainItem == null || !mainItem.IsPetEvolution)
            {
                SetActive(false);
                return;
            }


            // The D stone is also the fallback for any grade group not handled by the switch.
            E_BasisItem basis = E_BasisItem.PET_UPGRADE_STONE_D;
            switch (ItemGradeUtil.GetGradeGroup(mainItem.mItem.item_grade))
            {
                case E_ItemGradeGroup.D_GROUP:
                    basis = E_BasisItem.PET_UPGRADE_STONE_D;
                    break;
                case E_ItemGradeGroup.C_GROUP:
                    basis = E_BasisItem.PET_UPGRADE_STONE_C;
                    break;
                case E_ItemGradeGroup.B_GROUP:
                    basis = E_BasisItem.PET_UPGRADE_STONE_B;
                    break;
                case E_ItemGradeGroup.A_GROUP:
                    basis = E_BasisItem.PET_UPGRADE_STONE_A;
                    break;
            }

            int stoneID = BasisType.GetItemID(basis);
            var charItem = InventoryManager.Instance.GetItem(ItemPos.INVEN, stoneID);
            // Without a stone stack in the inventory, the gift object is built without a size
            // argument; otherwise the stack's size is passed.
            DGiftObject giftObject = charItem != null ? new DGiftObject(false, 1, stoneID, 0, charItem.size) : new DGiftObject(false, 1, stoneID, 0);

            EvolutionStoneItem.SetData(giftObject);

#region 진화 등급 표시

            IconNowGrade.spriteName = mainItem.mItem.IconGradeTextName;
            IconNextGrade.spriteName = ItemGradeUtil.GetSpriteGradeText(mainItem.UpgradeNextGrade);

            // Both icons are adjusted only after both sprite names are assigned.
            UICustomUtils.MakePixelPerfect(IconNowGrade, true);
            UICustomUtils.MakePixelPerfect(IconNextGrade, true);

#endregion
        }

        public void UpdateInfo(DCharItem mainItem, int cost)
        {
            if (mainItem == null || !mainItem.IsPetEvolution)
            {
                SetActive(false);
                return;
            }

            // Both checks must pass: for example, 0 stones, or Gold 900 against a cost of 1000,
            // leaves the button disabled. The stone count comes from the last InitEvolutionStone,
            // not a fresh inventory read.
            bool isEnough = EvolutionStoneItem.GiftObject.item_count > 0;
            bool isEnoughGold = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold >= cost;

            BtnEvolution.isEnabled = isEnough && isEnoughGold;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        protected override void onLocalize()
        {
        }

        public override void Find()
        {
            EvolutionStoneItem = this.FindByName<UIItem>("Item");
            BtnEvolution = this.FindByName<UIButtonHelper>("BtnEvolution");
            IconNowGrade = this.FindByName<UISprite>("NowGrade");
            IconNextGrade = this.FindByName<UISprite>("NextGrade");
        }
    }
}
