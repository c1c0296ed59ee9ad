/*
 * Growth panel for a pet, with three food slots keyed by small, medium and large food, a lucky
 * stone bonus slot, a quick-buy button and the growth button. Awake builds FoodSlotDic from the
 * three serialized slots, and FoodInputCount and every method below index into it. InitInfo resets
 * the slots and bonus count and hides the growth button. UpdateNewItem re-reads inventory counts
 * without touching chosen amounts. UpdateInfo shows the growth button and enables it when some
 * food is put in and gold covers the cost. The quick button asks for confirmation before opening
 * the consumable cash shop.
 */
using UnityEngine;
using System.Collections.Generic;

using Script.UI.Common;
using Script.UI.CashShop;
using Script.Data.Enum;
using Script.UI.MessageBox;
using Script.UI.UpgradeShop;
using Script.GameSystem.Manager;
using Script.Data.Manager;
using Script.Data;

namespace Script.UI.PetGrowth
{
    public class PetGrowthInfo : BaseLocalizeLabel
    {
        [SerializeField]
        PetFoodSlot foodSlot01;
        [SerializeField]
        PetFoodSlot foodSlot02;
        [SerializeField]
        PetFoodSlot foodSlot03;

        public UIButtonHelper BtnQuick;
        public UIButtonHelper BtnGrowth;
        public UIButtonHelper BtnBonusSlot;

        public UIItem BonusItem;
        public UILabel LabelBonusItemCount;
        public int BonusItemCount = 0;

        public Dictionary<E_BasisItem, PetFoodSlot> FoodSlotDic = new Dictionary<E_BasisItem, PetFoodSlot>();
        public int FoodInputCount
        {
            get
            {
                int result = 0;
                // Sums the three slots: 2 small, 0 medium and 1 large give 3. Reading this before
                // Awake fills the dictionary throws KeyNotFoundException.
                result += FoodSlotDic[E_BasisItem.PET_FOOD_S].inputCount;
                result += FoodSlotDic[E_BasisItem.PET_FOOD_M].inputCount;
                result += FoodSlotDic[E_BasisItem.PET_FOOD_L].inputCount;

                return result;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Dictionary.Add throws on a duplicate key, so the map is emptied before the three
            // slots are added.
            FoodSlotDic.Clear();
            FoodSlotDic.Add(E_BasisItem.PET_FOOD_S, foodSlot01);
            FoodSlotDic.Add(E_BasisItem.PET_FOOD_M, foodSlot02);
            FoodSlotDic.Add(E_BasisItem.PET_FOOD_L, foodSlot03);

            FoodSlotDic[E_BasisItem.PET_FOOD_S].FoodItem.viewCountZero = true;
            FoodSlotDic[E_BasisItem.PET_FOOD_M].FoodItem.viewCountZero = true;
            FoodSlotDic[E_BasisItem.PET_FOOD_L].FoodItem.viewCountZero = true;

            EventDelegate.Add(BtnQuick.onClick, onClickQuick);
        }

        public void InitInfo()
        {
            FoodSlotDic[E_BasisItem.PET_FOOD_S].InitData(E_BasisItem.PET_FOOD_S);
            FoodSlotDic[E_BasisItem.PET_FOOD_M].InitData(E_BasisItem.PET_FOOD_M);
            FoodSlotDic[E_BasisItem.PET_FOOD_L].InitData(E_BasisItem.PET_FOOD_L);
            InitBonusItem(false);

            // Quick buy is offered only when the player holds none of the three foods.
            BtnQuick.isEnabled = FoodSlotDic[E_BasisItem.PET_FOOD_S].FoodItem.GiftObject.item_count == 0 &&
                FoodSlotDic[E_BasisItem.PET_FOOD_M].FoodItem.GiftObject.item_count == 0 &&
                FoodSlotDic[E_BasisItem.PET_FOOD_L].FoodItem.GiftObject.item_count == 0;
            BtnBonusSlot.isEnabled = false;
            BtnGrowth.isEnabled = false;
            // The growth button stays hidden until UpdateInfo shows it.
            BtnGrowth.SetActive(false);
        }

        private void InitBonusItem(bool update)
        {
            int itemID = BasisType.GetItemID(E_BasisItem.UPGRADE_LUCKY_STONE);
            var charItem = InventoryManager.Instance.GetItem(ItemPos.INVEN, itemID);
            DGiftObject giftObject = charItem != null ? new DGiftObject(false, 1, itemID, 0, charItem.size) : new DGiftObject(false, 1, itemID, 0);

            BonusItem.SetData(giftObject);

            // With update true, the player's chosen BonusItemCount and its label are kept and only
            // the stone stock is refreshed.
            if (!update)
            {
                BonusItemCount = 0;
                LabelBonusItemCount.text = BonusItemCount.ToString();
                BtnBonusSlot.SetActiveIcon(false);
            }
        }

        public void UpdateNewItem()
        {
            FoodSlotDic[E_BasisItem.PET_FOOD_S].UpdateNewItem();
            FoodSlotDic[E_BasisItem.PET_FOOD_M].UpdateNewItem();
            FoodSlotDic[E_BasisItem.PET_FOOD_L].UpdateNewItem();
            InitBonusItem(true);

            
            // The same quick-buy rule as InitInfo is applied to the refreshed counts.
            BtnQuick.isEnabled = FoodSlotDic[E_BasisItem.PET_FOOD_S].FoodItem.GiftObject.item_count == 0 &&
                FoodSlotDic[E_BasisItem.PET_FOOD_M].FoodItem.GiftObject.item_count == 0 &&
                FoodSlotDic[E_BasisItem.PET_FOOD_L].FoodItem.GiftObject.item_count == 0;
        }

        public void UpdateInfo(DCharItem mainItem, int cost)
        {
            if (mainItem == null)
            {
                SetActive(false);
                return;
            }

            LabelBonusItemCount.text = BonusItemCount.ToString();

            // For example, no food put in disables growth regardless of gold; 3 foods with Gold
            // 500 and cost 500 enables it, since the test is >=.
            bool isEnough = FoodInputCount > 0;
            bool isEnoughGold = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold >= cost;
            BtnBonusSlot.isEnabled = true;
            BtnGrowth.isEnabled = isEnoughGold && isEnough;
            BtnGrowth.SetActive(true);

            // The bonus icon shows only while at least one lucky stone is chosen.
            BtnBonusSlot.SetActiveIcon(BonusItemCount > 0);

            // Each slot refreshes its plus button and input count label.
            foreach (var slot in FoodSlotDic.Values)
            {
                slot.UpdateData();
            }
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        private void onClickQuick()
        {
            _playEffect(E_SoundPath.BtnSelect01);

            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A1134),
                () =>
                {
                    CashShopUIManager.CreateUI(E_ShopType.Consumable, E_DetailShopType.Detail02);
                }
            );
        }

        protected override void onLocalize()
        {
            BtnBonusSlot.ButtonText = LocalUtil.ToText(E_LocalizeKey.A922);
        }

        public override void Find()
        {
            FindComponentUtil.FindField<PetFoodSlot>(this);
            BtnGrowth = this.FindByName<UIButtonHelper>("BtnGrowth");
            BtnBonusSlot = this.FindByName<UIButtonHelper>("BtnBonusSlot");
            BonusItem = this.FindByName<UIItem>("BonusItem");
            LabelBonusItemCount = this.FindByName<UILabel>("LabelBonusItemCount");
        }
    }
}
