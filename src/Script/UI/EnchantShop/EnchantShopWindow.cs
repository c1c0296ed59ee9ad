/*
 * Raises or redraws the three options of a soul-type item. The soul items listed in the material
 * window can be checked, and the checked one becomes mainItemInfo, whose options are drawn by one
 * UISoulEnchantor row each. On the enchant tab, a row tap compares the held souls of the item's
 * grade group with the souls that row needs, then sends a soul grant. On the change tab, a tap
 * checks the gold and asks for confirmation before it sends an option change. Each send blocks
 * input and sets isSending until ReceiveProtocol takes one of four answers. It then reloads the
 * item from the inventory and redraws.
 */
using System.Collections.Generic;

using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.ContentsResult;
using Script.UI.ContentsShop;
using Script.UI.ContentsShop.Data;
using Script.UI.EnchantShop.Data;
using Script.UI.MessageBox;

namespace Script.UI.EnchantShop
{
    /// <summary>
    /// Soul panel of the workshop. A soul-type item picked in the material list shows its three
    /// options. On the enchant tab each option is raised with souls of the item's grade, one step
    /// per tap; on the change tab the options are drawn anew for gold.
    /// </summary>
    public class EnchantShopWindow : WindowObject, IContentsShopWindow
    {
        /// <summary>
        /// Fetched from ContentsShopUIManager on first read and cached; the costume panel uses the
        /// same window.
        /// </summary>
        private ContentsShopMaterialWindow materialWindow;

        private UIItem mainItem;
        private UIItem soulItem;
        private UILabel labelDescription;
        /// <summary>
        /// Filled in init in row order; a row's index in this list is passed to getGrant and
        /// getValue to pick the option it shows.
        /// </summary>
        private readonly List<UISoulEnchantor> enchantorList = new List<UISoulEnchantor>();

        private E_EnchantShopTab tab = E_EnchantShopTab.Enchant;
        private DCharItem mainItemInfo;
        /// <summary>
        /// Set by send and cleared by ReceiveProtocol; while true, both taps and unrelated answers
        /// are ignored.
        /// </summary>
        private bool isSending;

        public ContentsShopMaterialWindow MaterialWindow
        {
            get
            {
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
            soulItem = GetUIContainer.Get<UIItem>("SoulItem");
            labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");

            // Rows 1 to 3 stand for the item's options 1 to 3.
            for (int i = 1; i <= 3; i++)
            {
                UISoulEnchantor enchantor = GetUIContainer.Get<UISoulEnchantor>("Enchantor" + i);
                if (enchantor == null)
                {
                    continue;
                }

                // Copied into a local so each lambda keeps its own row number from 1 to 3. The for
                // loop variable is shared, so lambdas capturing i would all see 4 after the loop.
                byte position = (byte)i;
                enchantor.onClickedSoul = (needSoul) => onClickedSoul(position, needSoul);
                enchantor.onClickedOption = (option) => onClickedOption(option);
                enchantorList.Add(enchantor);
            }

            if (soulItem != null)
            {
                soulItem.viewCountZero = true;
            }

            InitMaterilWindowEvent();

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
            updateWindow(false);
        }

        #region called by the manager
        public void InitMaterilWindowEvent()
        {
            MaterialWindow.SetCheckEvent(onCheckMaterialItem);
            MaterialWindow.SetOnClickEvent(onClickMaterialItem);
        }

        /// <summary>
        /// Starts with the given item; anything that is not soul-type starts with the choice of an
        /// item.
        /// </summary>
        public void SetMainItem(DCharItem charItem)
        {
            // A null item or one that is not soul-type leaves no main item, so the panel asks for
            // a choice.
            mainItemInfo = (charItem != null && charItem.IsSoul) ? charItem : null;

            updateList(true);
            updateWindow(false);
        }

        public void UpdateNewItem()
        {
            if (mainItemInfo != null)
            {
                // Reloaded from the inventory; it becomes null if the item is gone.
                mainItemInfo = NonCreateSingleton<InventoryManager>.Instance.GetItem(mainItemInfo.item_pos, mainItemInfo.item_no);
            }

            updateList(false);
            updateWindow(false);
        }

        /// <summary>
        /// The same rows switch between raising options with souls and drawing options anew for
        /// gold.
        /// </summary>
        public void onChangeTab(E_EnchantShopTab tab)
        {
            this.tab = tab;
            updateWindow(false);
        }
        #endregion

        public void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            if (!IsShow || !isSending)
            {
                return;
            }

            // Only these four answers end the wait; anything else belongs to another panel.
            switch (receiveType)
            {
                case E_ServerReceiveType.SoulEnchant:
                case E_ServerReceiveType.ChangeOption:
                case E_ServerReceiveType.ChangeOptionFail:
                case E_ServerReceiveType.None:
                    break;
                default:
                    return;
            }

            isSending = false;
            ContentsResultUIManager.ShowBlockWindow(false);

            if (mainItemInfo != null)
            {
                // Reloaded so the rows show the option values the server just changed.
                mainItemInfo = NonCreateSingleton<InventoryManager>.Instance.GetItem(mainItemInfo.item_pos, mainItemInfo.item_no);
            }

            // The raised option shows its gain.
            updateWindow(receiveType == E_ServerReceiveType.SoulEnchant);

            // A None answer lifts the block and redraws, but shows no result window.
            if (receiveType != E_ServerReceiveType.None)
            {
                ContentsResultUIManager.ShowResultWindow(receiveType, mainItemInfo);
            }
        }

        private void updateList(bool initCheckList)
        {
            // Lists soul-type items sorted by item_id so the order is stable between refreshes.
            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.ItemList.FindAll(a => a.IsSoul);
            list.Sort((a, b) => a.item_id.CompareTo(b.item_id));

            MaterialWindow.SetDataList(list, true, initCheckList);
            MaterialWindow.onChangeUIName(E_LocalizeKey.A669);

            // The rebuilt list checks only the current main item.
            if (mainItemInfo != null)
            {
                MaterialWindow.UpdateToggle(mainItemInfo, true);
            }
        }

        private void onCheckMaterialItem(DCharItem charItem, bool isCheck)
        {
            // Checking another item replaces the main item through SetMainItem; unchecking clears
            // it only when it is the current main item.
            if (isCheck)
            {
                SetMainItem(charItem);
            }
            else if (mainItemInfo != null && charItem.item_no == mainItemInfo.item_no)
            {
                mainItemInfo = null;
                updateWindow(false);
            }
        }

        private void onClickMaterialItem(DCharItem charItem)
        {
            LocalUtil.ShowNotice(E_LocalizeKey.A476);
        }

        /// <summary>
        /// Raises one option with souls.
        /// </summary>
        private void onClickedSoul(byte position, short needSoul)
        {
            // A soul tap counts only on the enchant tab, with an item picked and no answer
            // pending.
            if (mainItemInfo == null || isSending || tab != E_EnchantShopTab.Enchant)
            {
                return;
            }

            int soulCount = getSoulCount();
            // For example, a row needing 3 souls with 2 held shows a notice and sends nothing.
            if (soulCount < needSoul)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A500);
                return;
            }

            // The block goes up before the request so no second tap can slip in before the answer.
            send();
            NonCreateSingleton<InventoryManager>.Instance.SendItemSoulGrant(mainItemInfo, position, needSoul);
        }

        /// <summary>
        /// Draws the options anew after a confirmation; the tapped option is named in it.
        /// </summary>
        private void onClickedOption(string option)
        {
            // An option tap counts only on the change tab, with an item picked and no answer
            // pending.
            if (mainItemInfo == null || isSending || tab != E_EnchantShopTab.Change)
            {
                return;
            }

            int cost = BasisType.ITEM_OPTION_INIT_GOLD.GetInt(-1);
            if (!CustomUtils.CoinCheck(cost, E_CoinType.Gold, true))
            {
                return;
            }

            // The item number is taken now, so the confirm callback sends for this item even if
            // the main item changes while the dialog is open.
            long itemNo = mainItemInfo.item_no;
            MessageBoxUIManager.ShowYesNo(option + "\n" + LocalUtil.ToText(E_LocalizeKey.A641), () =>
            {
                send();
                NonCreateSingleton<InventoryManager>.Instance.SendItemChangeOption(itemNo);
            });
        }

        private void send()
        {
            if (!ContentsResultUIManager.IsCreated)
            {
                UIManagerSingleton<ContentsResultUIManager>.CreateUI();
            }
            ContentsResultUIManager.ShowBlockWindow(true);
            isSending = true;
            SoundManager.Instance.PlayEffect(E_SoundPath.S10);
        }

        private void updateWindow(bool isShowChangeValue)
        {
            bool hasMain = mainItemInfo != null;
            bool isChange = tab == E_EnchantShopTab.Change;

            if (mainItem != null)
            {
                mainItem.SetActive(hasMain);
                if (hasMain)
                {
                    mainItem.SetData(mainItemInfo);
                }
            }

            int soulID = getSoulItemID();
            if (soulItem != null)
            {
                // The soul icon shows only on the enchant tab and only for a grade group that has
                // a soul.
                soulItem.SetActive(hasMain && !isChange && soulID != 0);
                if (hasMain && soulID != 0)
                {
                    soulItem.SetData(soulID, getSoulCount());
                }
            }

            UICustomUtils.SetText(labelDescription, LocalUtil.ToText(hasMain ? (isChange ? E_LocalizeKey.A641 : E_LocalizeKey.A500) : E_LocalizeKey.A283));

            // Gold counts as 0 when no player data is loaded.
            int gold = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold : 0;
            for (int i = 0; i < enchantorList.Count; i++)
            {
                UISoulEnchantor enchantor = enchantorList[i];
                // Every row is reset first, so rows left from an earlier item are cleared when no
                // main item is picked.
                enchantor.Reset(isChange);
                if (!hasMain)
                {
                    continue;
                }

                Script.Data.DNData.DNItemOptionGrantData grant = getGrant(i);
                short value = getValue(i);
                if (isChange)
                {
                    enchantor.SetData(grant, value, E_CoinType.Gold.GetSpriteName());
                    enchantor.SetNeedGold(BasisType.ITEM_OPTION_INIT_GOLD.GetInt(-1), gold);
                }
                else
                {
                    enchantor.SetData(grant, value, isShowChangeValue, getSoulIcon());
                    enchantor.SetSoulCount(getSoulCount());
                }
            }
        }

        private Script.Data.DNData.DNItemOptionGrantData getGrant(int index)
        {
            switch (index)
            {
                case 0: return mainItemInfo.option_index1;
                case 1: return mainItemInfo.option_index2;
                // Index 0 and 1 map to options 1 and 2; any other index gives option 3.
                default: return mainItemInfo.option_index3;
            }
        }

        private short getValue(int index)
        {
            switch (index)
            {
                case 0: return mainItemInfo.value1;
                case 1: return mainItemInfo.value2;
                default: return mainItemInfo.value3;
            }
        }

        /// <summary>
        /// The soul of the item's grade group, B to S; 0 for other grades.
        /// </summary>
        private int getSoulItemID()
        {
            if (mainItemInfo == null)
            {
                return 0;
            }

            // The soul item ID follows the grade group of the item's grade; getSoulIcon maps the
            // same groups to their icons.
            switch (ItemGradeUtil.GetGradeGroup(mainItemInfo.mItem.item_grade))
            {
                case E_ItemGradeGroup.B_GROUP: return BasisType.GetItemID(E_BasisItem.SOUL_B);
                case E_ItemGradeGroup.A_GROUP: return BasisType.GetItemID(E_BasisItem.SOUL_A);
                case E_ItemGradeGroup.S_GROUP: return BasisType.GetItemID(E_BasisItem.SOUL_S);
                default: return 0;
            }
        }

        private string getSoulIcon()
        {
            if (mainItemInfo == null)
            {
                return null;
            }

            switch (ItemGradeUtil.GetGradeGroup(mainItemInfo.mItem.item_grade))
            {
                case E_ItemGradeGroup.B_GROUP: return "Icon_Soul_002";
                case E_ItemGradeGroup.A_GROUP: return "Icon_Soul_003";
                case E_ItemGradeGroup.S_GROUP: return "Icon_Soul_004";
                default: return null;
            }
        }

        private int getSoulCount()
        {
            int soulID = getSoulItemID();
            if (soulID == 0)
            {
                return 0;
            }

            // The held count is the stack size of that soul in the inventory, or 0 when none is
            // held.
            DCharItem soul = NonCreateSingleton<InventoryManager>.Instance.GetItem(ItemPos.INVEN, soulID);
            return soul != null ? soul.size : 0;
        }
    }
}
