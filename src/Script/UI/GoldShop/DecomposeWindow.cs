using System;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Common;

namespace Script.UI.GoldShop
{
    /// <summary>
    /// Decompose tab of the gold shop: the items picked in the material window are broken into
    /// souls. The soul counts are recorded before the request so the result can show the gain.
    /// </summary>
    public class DecomposeWindow : GoldShopWindow
    {
        private UIDecomposeList decomposeList;
        private UIButtonHelper btnDecompose;
        private UILabel labelDescription;

        public override E_GoldShopType ShopType
        {
            get { return E_GoldShopType.Decompose; }
        }

        /// <summary>
        /// Records the souls held before a decompose is sent.
        /// </summary>
        public Action onSaveSoulCount { get; set; }

        protected override void init()
        {
            decomposeList = GetUIContainer.Get<UIDecomposeList>("decomposeList");
            btnDecompose = GetUIContainer.Get<UIButtonHelper>("btnDecompose");
            labelDescription = GetUIContainer.Get<UILabel>("labelDescription");

            decomposeList.onClickedItem = _onClickedSelector;
            EventDelegate.Add(btnDecompose.onClick, onClickedBtnDecompose);

            // Decompose works on the picked list only; there is no main item.
            _getMainItem = () => null;
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            _Init(show);
        }

        protected override void onLocalize()
        {
            btnDecompose.LocalKey = E_LocalizeKey.A944;
            UICustomUtils.SetText(labelDescription, E_LocalizeKey.A942);
        }

        public override void Reset(bool isIncludeMain)
        {
            decomposeList.Reset();
        }

        public override void UpdateWindow()
        {
            bool hasItem = decomposeList.mItemInfoList.Count > 0;
            btnDecompose.isEnabled = hasItem;
            CustomUtils.SetActive(labelDescription != null ? labelDescription.gameObject : null, !hasItem);
        }

        public override void SetMainData(DCharItem itemInfo)
        {
            UpdateWindow();
        }

        public override void SetDataList(E_MaterialListType listType, List<DCharItem> itemInfoList)
        {
            decomposeList.mItemInfoList = itemInfoList;
            UpdateWindow();
        }

        public override void SetSubData(E_MaterialListType listType, DCharItem itemInfo, int size)
        {
        }

        public override void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            if (!IsShow)
            {
                return;
            }

            if (receiveType != E_ServerReceiveType.ItemDecompose)
            {
                return;
            }

            // The result opens once the effect has played and the answer is in.
            decomposeList.onEndAnimation = () => _showResultWindow(receiveType, getAnySoul());
            decomposeList.OnServerReceive();
        }

        private void onClickedBtnDecompose()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            InventoryManager inventory = NonCreateSingleton<InventoryManager>.Instance;
            if (inventory == null)
            {
                return;
            }

            List<DCharItem> list = new List<DCharItem>(decomposeList.mItemInfoList);
            if (list.Count == 0)
            {
                return;
            }

            // Each kind of soul the items give needs a free bag slot unless the bag holds that soul
            // already.
            int newSoulKinds = 0;
            E_BasisItem[] souls = { E_BasisItem.SOUL_B, E_BasisItem.SOUL_A, E_BasisItem.SOUL_S };
            for (int i = 0; i < souls.Length; i++)
            {
                if (inventory.GetItem(ItemPos.INVEN, BasisType.GetItemID(souls[i])) == null && givesSoul(list, souls[i]))
                {
                    newSoulKinds++;
                }
            }
            if (newSoulKinds > inventory.RemainInventoryCount)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A753);
                return;
            }

            CustomUtils.Execute(onSaveSoulCount);
            _sendProtocol();
            decomposeList.PlayAni();
            SoundManager.Instance.PlayEffect(E_SoundPath.S11);
            inventory.SendItemDismantle(list);
        }

        /// <summary>
        /// Items give the soul of their grade group.
        /// </summary>
        private static bool givesSoul(List<DCharItem> list, E_BasisItem soul)
        {
            for (int i = 0; i < list.Count; i++)
            {
                switch (ItemGradeUtil.GetGradeGroup(list[i].mItem.item_grade))
                {
                    case E_ItemGradeGroup.B_GROUP: if (soul == E_BasisItem.SOUL_B) return true; break;
                    case E_ItemGradeGroup.A_GROUP: if (soul == E_BasisItem.SOUL_A) return true; break;
                    case E_ItemGradeGroup.S_GROUP: if (soul == E_BasisItem.SOUL_S) return true; break;
                }
            }
            return false;
        }

        /// <summary>
        /// The result window needs an item; a decompose result is shown against a soul it gave.
        /// </summary>
        private static DCharItem getAnySoul()
        {
            InventoryManager inventory = NonCreateSingleton<InventoryManager>.Instance;
            if (inventory == null)
            {
                return null;
            }

            E_BasisItem[] souls = { E_BasisItem.SOUL_S, E_BasisItem.SOUL_A, E_BasisItem.SOUL_B };
            for (int i = 0; i < souls.Length; i++)
            {
                DCharItem soul = inventory.GetItem(ItemPos.INVEN, BasisType.GetItemID(souls[i]));
                if (soul != null)
                {
                    return soul;
                }
            }
            return null;
        }
    }
}
