/*
 * Runs the pet panel of the workshop. The shared material window lists pets that can grow or
 * evolve; checking one makes it the main pet, and unchecking it clears the choice. updateWindow
 * shows the growth panel for a growable pet and the evolution panel for an evolvable one. Food and
 * luck-stone counts come back through UpdateFoodCount and UpdateLuckyStoneCount. A growth or
 * evolution request blocks the screen and sets isSending. ReceiveProtocol, subscribed to the
 * inventory manager, clears isSending on a matching reply, shows the result and restarts the panel
 * with the resulting pet.
 */
using System.Collections.Generic;

using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.ContentsResult;
using Script.UI.ContentsShop;
using Script.UI.ContentsShop.Data;

namespace Script.UI.PetGrowth
{
    /// <summary>
    /// Pet panel of the workshop. A pet picked in the material list grows on the food put in,
    /// with luck stones for a big growth; a pet at its grade's top level evolves with the stone
    /// of its grade instead.
    /// </summary>
    public class PetGrowthShopWindow : WindowObject, IContentsShopWindow
    {
        /// <summary>
        /// Each luck stone counts for 20 in the value handed to the luck window: 3 stones give 60.
        /// </summary>
        private const int LUCKY_VALUE = 20;

        private ContentsShopMaterialWindow materialWindow;

        private UIItem mainItem;
        private UILabel labelLevel;
        private PetGrowthInfo growthInfo;
        private PetEvolutionInfo evolutionInfo;

        private DCharItem mainItemInfo;
        /// <summary>
        /// isSending is set by send() and cleared only by a matching reply in ReceiveProtocol.
        /// Until then, new requests are refused.
        /// </summary>
        private bool isSending;

        public ContentsShopMaterialWindow MaterialWindow
        {
            get
            {
                // The window is fetched from the content shop manager on first use and cached once
                // non-null.
                if (materialWindow == null)
                {
                    materialWindow = UIManagerSingleton<ContentsShopUIManager>.Instance.MaterialWindow;
                }

                return materialWindow;
            }
        }

        protected override void init()
        {
            mainItem = GetUIContainer.Get<UIItem>("MainItem");
            labelLevel = GetUIContainer.Get<UILabel>("LabelLevel");
            growthInfo = GetUIContainer.Get<PetGrowthInfo>("PetGrowthInfo");
            evolutionInfo = GetUIContainer.Get<PetEvolutionInfo>("PetEvolutionInfo");

            foreach (PetFoodSlot slot in growthInfo.FoodSlotDic.Values)
            {
                // A per-iteration copy makes each handler keep its own slot, whatever the
                // compiler's foreach capture rule.
                PetFoodSlot foodSlot = slot;
                foodSlot.onClickFood = () => onClickFood(foodSlot);
            }
            EventDelegate.Add(growthInfo.BtnGrowth.onClick, onClickGrowth);
            EventDelegate.Add(growthInfo.BtnBonusSlot.onClick, onClickBonus);
            EventDelegate.Add(evolutionInfo.BtnEvolution.onClick, onClickEvolution);

            InitMaterilWindowEvent();

            // Replies are heard for the window's whole life; destroy removes the handler.
            NonCreateSingleton<InventoryManager>.Instance.onContentsShopServerReceive += ReceiveProtocol;
        }

        protected override void destroy()
        {
            if (NonCreateSingleton<InventoryManager>.Instance != null)
            {
                NonCreateSingleton<InventoryManager>.Instance.onContentsShopServerReceive -= ReceiveProtocol;
            }
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            growthInfo.BtnGrowth.LocalKey = E_LocalizeKey.A285;
            evolutionInfo.BtnEvolution.LocalKey = E_LocalizeKey.A234;
        }

        #region called by the manager
        public void InitMaterilWindowEvent()
        {
            MaterialWindow.SetCheckEvent(onCheckMaterialItem);
            MaterialWindow.SetOnClickEvent(onClickMaterialItem);
        }

        /// <summary>
        /// Starts with the given pet; anything that can neither grow nor evolve starts with the
        /// choice of a pet.
        /// </summary>
        public void SetMainItem(DCharItem charItem)
        {
            // A pet that can neither grow nor evolve, or a null item, leaves no main pet.
            mainItemInfo = (charItem != null && (charItem.IsPetGrowth || charItem.IsPetEvolution)) ? charItem : null;

            growthInfo.InitInfo();
            evolutionInfo.InitEvolutionStone(mainItemInfo);

            // True resets the list's checks; UpdateNewItem passes false to keep them.
            updateList(true);
            updateWindow();
        }

        public void UpdateNewItem()
        {
            if (mainItemInfo != null)
            {
                // The main pet is fetched again by position and number so the panels show its
                // current state.
                mainItemInfo = NonCreateSingleton<InventoryManager>.Instance.GetItem(mainItemInfo.item_pos, mainItemInfo.item_no);
            }

            growthInfo.UpdateNewItem();
            evolutionInfo.InitEvolutionStone(mainItemInfo);

            updateList(false);
            updateWindow();
        }

        /// <summary>
        /// Luck stones chosen for the growth.
        /// </summary>
        public void UpdateLuckyStoneCount(int count)
        {
            growthInfo.BonusItemCount = count;
            updateWindow();
        }

        /// <summary>
        /// Food put in for the growth.
        /// </summary>
        public void UpdateFoodCount(E_BasisItem food, int count)
        {
            PetFoodSlot slot;
            // A food with no slot is ignored.
            if (!growthInfo.FoodSlotDic.TryGetValue(food, out slot))
            {
                return;
            }

            slot.inputCount = count;
            updateWindow();
        }
        #endregion

        public void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            // Replies are ignored while the window is hidden or no request is waiting.
            if (!IsShow || !isSending)
            {
                return;
            }

            switch (receiveType)
            {
                case E_ServerReceiveType.PetGrowth:
                case E_ServerReceiveType.PetBigGrowth:
                case E_ServerReceiveType.PetEvolution:
                // None ends the wait and unblocks the screen without showing any result.
                case E_ServerReceiveType.None:
                    break;
                default:
                    return;
            }

            isSending = false;
            ContentsResultUIManager.ShowBlockWindow(false);
            if (receiveType == E_ServerReceiveType.None)
            {
                return;
            }

            // An evolution makes a new pet; a growth changes the pet in place.
            DCharItem result = null;
            if (receiveType == E_ServerReceiveType.PetEvolution && PetGrowthShopUIManager.IsCreated)
            {
                // An evolution result comes from the shop manager's AddItem. If it is null, or the
                // reply is for a growth, the main pet is fetched again.
                result = PetGrowthShopUIManager.Instance.AddItem;
            }
            if (result == null && mainItemInfo != null)
            {
                result = NonCreateSingleton<InventoryManager>.Instance.GetItem(mainItemInfo.item_pos, mainItemInfo.item_no);
            }

            ContentsResultUIManager.ShowResultWindow(receiveType, result);
            // If the result can no longer grow or evolve, SetMainItem drops it and the panel waits
            // for a new choice.
            SetMainItem(result);
        }

        private void updateList(bool initCheckList)
        {
            // The list is sorted by item_id in ascending order.
            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.PetItemList.FindAll(a => a.IsPetGrowth || a.IsPetEvolution);
            list.Sort((a, b) => a.item_id.CompareTo(b.item_id));

            MaterialWindow.SetDataList(list, true, initCheckList);
            MaterialWindow.onChangeUIName(E_LocalizeKey.A171);

            if (mainItemInfo != null)
            {
                // The current pet's row is checked again after the list reloads.
                MaterialWindow.UpdateToggle(mainItemInfo, true);
            }
        }

        private void onCheckMaterialItem(DCharItem charItem, bool isCheck)
        {
            if (isCheck)
            {
                SetMainItem(charItem);
            }
            else if (mainItemInfo != null && charItem.item_no == mainItemInfo.item_no)
            {
                SetMainItem(null);
            }
        }

        private void onClickMaterialItem(DCharItem charItem)
        {
            LocalUtil.ShowNotice(E_LocalizeKey.A476);
        }

        private void onClickFood(PetFoodSlot slot)
        {
            // Food and bonus dialogs open only with a pet picked and the shop manager created.
            if (mainItemInfo == null || !PetGrowthShopUIManager.IsCreated)
            {
                return;
            }

            PetGrowthShopUIManager.Instance.PetFoodWindow.ShowWindow(slot.basisItem, slot.inputCount);
        }

        private void onClickBonus()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            if (mainItemInfo == null || !PetGrowthShopUIManager.IsCreated)
            {
                return;
            }

            PetGrowthShopUIManager.Instance.LuckyWindow.ShowWindow(growthInfo.BonusItemCount, growthInfo.BonusItemCount * LUCKY_VALUE);
        }

        private void onClickGrowth()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            // A growth needs at least some food put in.
            if (mainItemInfo == null || isSending || growthInfo.FoodInputCount <= 0)
            {
                return;
            }

            // The slot dictionary must hold S, M and L entries, or the indexer throws.
            short foodS = (short)growthInfo.FoodSlotDic[E_BasisItem.PET_FOOD_S].inputCount;
            short foodM = (short)growthInfo.FoodSlotDic[E_BasisItem.PET_FOOD_M].inputCount;
            short foodL = (short)growthInfo.FoodSlotDic[E_BasisItem.PET_FOOD_L].inputCount;

            // send() runs before the request, so the screen is blocked and isSending is set before
            // any reply can arrive.
            send();
            NonCreateSingleton<InventoryManager>.Instance.SendPetGrowth(mainItemInfo, new List<DCharItem>(), growthInfo.BonusItemCount, foodS, foodM, foodL);
        }

        private void onClickEvolution()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            if (mainItemInfo == null || isSending || !mainItemInfo.IsPetEvolution)
            {
                return;
            }

            // If the gold check fails, nothing is sent and isSending stays false.
            if (!CustomUtils.CoinCheck(getEvolutionCost(), Script.Data.Item.E_CoinType.Gold, true))
            {
                return;
            }

            send();
            NonCreateSingleton<InventoryManager>.Instance.SendPetUpgrade(mainItemInfo);
        }

        private void send()
        {
            if (!ContentsResultUIManager.IsCreated)
            {
                // The result UI is created first, because the block window lives in it.
                UIManagerSingleton<ContentsResultUIManager>.CreateUI();
            }
            ContentsResultUIManager.ShowBlockWindow(true);
            isSending = true;
            SoundManager.Instance.PlayEffect(E_SoundPath.S9);
        }

        private void updateWindow()
        {
            bool hasMain = mainItemInfo != null;
            bool isEvolution = hasMain && mainItemInfo.IsPetEvolution;

            if (mainItem != null)
            {
                mainItem.SetActive(hasMain);
                if (hasMain)
                {
                    mainItem.SetData(mainItemInfo);
                }
            }
            // base_value1 is shown as the level, for example "Lv. 15 / 30".
            UICustomUtils.SetText(labelLevel, hasMain ? "Lv. " + mainItemInfo.base_value1 + " / " + mainItemInfo.GetPetMaxLevel() : string.Empty);

            // With a pet, exactly one of the growth and evolution panels shows; with none, both
            // are hidden.
            growthInfo.SetActive(hasMain && !isEvolution);
            if (hasMain && !isEvolution)
            {
                growthInfo.UpdateInfo(mainItemInfo, 0);
            }

            evolutionInfo.SetActive(isEvolution);
            if (isEvolution)
            {
                evolutionInfo.UpdateInfo(mainItemInfo, getEvolutionCost());
            }
        }

        private int getEvolutionCost()
        {
            if (mainItemInfo == null)
            {
                return 0;
            }

            // The gold cost is looked up in PET_UPGRADE_GOLD by the integer value of the pet's
            // grade group.
            return BasisType.PET_UPGRADE_GOLD.GetInt((int)ItemGradeUtil.GetGradeGroup(mainItemInfo.mItem.item_grade));
        }
    }
}
