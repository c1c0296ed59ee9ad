/*
 * Runs the decompose screen. Items the inventory marks as decomposable are listed in a material
 * window taken from ContentsShopUIManager, and the player checks up to 15 of them, which are
 * mirrored into a wrap-content slot list beside three soul counters. Checking or removing an item
 * goes through onCheckMaterialItem or onClickMaterialSlot; both rebuild the slot list and call
 * UpdateWindow to refresh the button, hint text, selection lock and soul counts. Pressing
 * decompose checks free inventory room, stores soul counts in the result window and sends the
 * checked list. The server reply arrives through InventoryManager's shop event, and
 * ReceiveProtocol starts a timed effect coroutine that ends by resetting the window with
 * InitWindow and opening the result window.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.ContentsResult;
using Script.UI.ContentsShop;
using Script.UI.ContentsShop.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.DecomposeShop
{
    public class DecomposeShopWindow : WindowObject, IContentsShopWindow
    {
        //======================================================
        #region MEMBER_VARIABLE:
        private const int DECOMPOSE_MAX_SIZE = 15;
        /// <summary>
        /// Backing field filled lazily by the MaterialWindow property.
        /// </summary>
        ContentsShopMaterialWindow materialWindow;

        /// <summary>
        /// Shows the currently checked materials as UIItemSlot entries; it is refilled from the
        /// material window's checked list on every check or removal.
        /// </summary>
        UIWrapContentTwoHelper<UIItemSlot, DCharItem> wrapContent;

        /// <summary>
        /// Soul과 Type으로 UI를 얻어 사용한다.
        /// </summary>
        Dictionary<E_BasisItem, UIItem> haveSoulDic = new Dictionary<E_BasisItem, UIItem>();

        GameObject goDecomposeList;
        GameObject goDescription1;
        GameObject goBackground;
        GameObject goDecomposeEffect;

        /// <summary>
        /// Children of ItemDecomposeEffect in child order; resultProduction switches these on by
        /// index, one per checked item.
        /// </summary>
        List<GameObject> decomposeEffectList = new List<GameObject>();

        UIButtonHelper btnDecompose;

        public ContentsShopMaterialWindow MaterialWindow
        {
            // Fetches the material window from the ContentsShopUIManager singleton the first time
            // it is needed and reuses the cached reference afterwards.
            get
            {
                if (materialWindow == null)
                {
                    materialWindow = UIManagerSingleton<ContentsShopUIManager>.Instance.MaterialWindow;
                }

                return materialWindow;
            }
        }
        #endregion

        //======================================================
        #region WINDOW_CONTROLLER:
        protected override void init()
        {
            UIButton CTRL_FIND_BTN_HELP = GetUIContainer.Get<UIButton>("btnHelp");
            wrapContent = new UIWrapContentTwoHelper<UIItemSlot, DCharItem>(
                GetUIContainer.Get<UIWrapContentAdvancedTwo>("Wrapcontent")
                );

            goDecomposeList = GetUIContainer.Get<Transform>("goWrapcontent").gameObject;

            goDescription1 = GetUIContainer.Get<UILabel>("LabelDescription01").gameObject;
            goBackground = GetUIContainer.Get<Transform>("backgrund").gameObject;

            goDecomposeEffect = GetUIContainer.Get<Transform>("EF_Disassemble").gameObject;

            // Each child becomes one entry of decomposeEffectList and starts hidden, so the child
            // count sets how many per-item effects exist.
            Transform PARENT_DECOMPOSE_EFFECT = GetUIContainer.Get<Transform>("ItemDecomposeEffect");
            int modeCount = PARENT_DECOMPOSE_EFFECT.childCount;

            for (int ii = 0; ii < modeCount; ii++)
            {
                decomposeEffectList.Add(PARENT_DECOMPOSE_EFFECT.GetChild(ii).gameObject);
                PARENT_DECOMPOSE_EFFECT.GetChild(ii).gameObject.SetActive(false);
            }

            // Three soul kinds, each shown in its own named UIItem; InitHaveSoul and
            // onClickDecompose reach them through this map.
            this.haveSoulDic.Add(E_BasisItem.SOUL_B, GetUIContainer.Get<UIItem>("Soul02"));
            this.haveSoulDic.Add(E_BasisItem.SOUL_A, GetUIContainer.Get<UIItem>("Soul03"));
            this.haveSoulDic.Add(E_BasisItem.SOUL_S, GetUIContainer.Get<UIItem>("Soul04"));

            haveSoulDic[E_BasisItem.SOUL_B].viewCountZero = true;
            haveSoulDic[E_BasisItem.SOUL_A].viewCountZero = true;
            haveSoulDic[E_BasisItem.SOUL_S].viewCountZero = true;

            btnDecompose = GetUIContainer.Get<UIButtonHelper>("BtnDecompose");

            EventDelegate.Add(this.btnDecompose.onClick, this.onClickDecompose);
            EventDelegate.Add(CTRL_FIND_BTN_HELP.onClick, this.onClickedBtnHelp);

            // WrapContent의 Item들 에 대한 이벤트 등록 S
            {
                // Clicking a slot in the checked list removes that item from the selection through
                // onClickMaterialSlot.
                foreach (UIItemSlot item in wrapContent.GetListT())
                {
                    item.onClickedItemInfo += onClickMaterialSlot;
                }
            }
            // WrapContent의 Item들 에 대한 이벤트 등록 E

            MaterialWindow.SetCheckEvent(onCheckMaterialItem);
            // Together with the check callback above, this points the material window's callbacks
            // at this window's handlers, since that window belongs to ContentsShopUIManager and
            // not to this class.
            MaterialWindow.SetOnClickEvent(onClickMaterialItem);

            InventoryManager IM = InventoryManager.Instance;

            // Subscribed here and removed in destroy; ReceiveProtocol ignores replies while this
            // window is hidden.
            IM.onContentsShopServerReceive += this.ReceiveProtocol;
        }

        protected override void destroy()
        {
            InventoryManager IM = InventoryManager.Instance;

            IM.onContentsShopServerReceive -= this.ReceiveProtocol;
        }

        protected override void overrideShowWindow(bool show)
        {
        }
        protected override void onLocalize()
        {
            GetUIContainer.Get<UILabel>("LabelUIName").text = LocalUtil.ToText(E_LocalizeKey.A496); // 분해 하기
            GetUIContainer.Get<UILabel>("LabelDescription01").text = LocalUtil.ToText(E_LocalizeKey.A942); // 좌측 인벤토리에서 분해 할 수 있는 아이템을 선택해 보세요.
            GetUIContainer.Get<UILabel>("LabelDescription02").text = LocalUtil.ToText(E_LocalizeKey.A943); // 분해 아이템
            btnDecompose.ButtonText = LocalUtil.ToText(E_LocalizeKey.A944); // 분해하기
        }
        #endregion

        //======================================================
        #region METHOD:
        public void InitMaterilWindowEvent()
        {
            // Registers the same two callbacks as init, so a caller can point the material window
            // back at this window after init has run.
            MaterialWindow.SetCheckEvent(onCheckMaterialItem);
            MaterialWindow.SetOnClickEvent(onClickMaterialItem);
        }

        /// <summary>
        /// Full reset: reloads the decomposable list with the initCheckList flag true, clears the
        /// slot list, shows the hint, disables the button, unlocks selection and refreshes the soul
        /// counts. Called from SetMaterialItem and at the end of the result effect.
        /// </summary>
        void InitWindow()
        {
            startFirstTutorial(E_TutorialType.Decompose);

            InitDecomposeAbleList(true);

            wrapContent.SetData();
            goDescription1.SetActive(true);
            goBackground.SetActive(false);

            btnDecompose.isEnabled = false;
            materialWindow.SetSelectLock(false);

            InitHaveSoul(E_BasisItem.SOUL_B);
            InitHaveSoul(E_BasisItem.SOUL_A);
            InitHaveSoul(E_BasisItem.SOUL_S);
        }

        void UpdateWindow()
        {
            // Every visible state here follows from the checked count alone; for example 0 checked
            // disables the button, shows the description and hides the background.
            int CHECKED_ITEM_COUNT = MaterialWindow.GetCheckedItemList().Count;

            btnDecompose.isEnabled = CHECKED_ITEM_COUNT > 0;
            goDescription1.SetActive(CHECKED_ITEM_COUNT == 0);
            goBackground.SetActive(CHECKED_ITEM_COUNT > 0);
            // With DECOMPOSE_MAX_SIZE at 15, checking a 15th item gives 15 and locks selection;
            // removing one brings the count to 14 and unlocks it.
            MaterialWindow.SetSelectLock(CHECKED_ITEM_COUNT == DECOMPOSE_MAX_SIZE);

            InitHaveSoul(E_BasisItem.SOUL_B);
            InitHaveSoul(E_BasisItem.SOUL_A);
            InitHaveSoul(E_BasisItem.SOUL_S);
        }

        /// <summary>
        /// Refreshes the list after inventory changes with the initCheckList flag false, then
        /// recomputes the window state from the material window's checked list.
        /// </summary>
        public void UpdateNewItem()
        {
            InitDecomposeAbleList(false);
            UpdateWindow();
        }

        void InitHaveSoul(E_BasisItem baseItem)
        {
            // Builds a HAVE gift object for the soul's item id, using the inventory stack size as
            // count when the soul is held and the constructor without a count otherwise.
            int ITEM_ID = BasisType.GetItemID(baseItem);
            DCharItem charItem = InventoryManager.Instance.GetItem(ItemPos.INVEN, ITEM_ID);

            DGiftObject giftObject = charItem != null ? new DGiftObject(false, (byte)E_ItemHasType.HAVE, ITEM_ID, (byte)E_Mode.NORMAL, charItem.size)
                                                    : new DGiftObject(false, (byte)E_ItemHasType.HAVE, ITEM_ID, (byte)E_Mode.NORMAL);

            if (!haveSoulDic.ContainsKey(baseItem))
            {
                return;
            }

            haveSoulDic[baseItem].SetData(giftObject);
        }
        /// <summary>
        /// Fills the material window with decomposable inventory items sorted by item_id;
        /// initCheckList is true from InitWindow and false from UpdateNewItem and is passed on to
        /// SetDataList. Returns without change when InventoryManager has no instance.
        /// </summary>
        void InitDecomposeAbleList(bool initCheckList)
        {
            if (InventoryManager.Instance == null)
            {
                return;
            }
            //============================================================================
            // 분해 가능한 아이템들을 불러온다.
            List<DCharItem> list = InventoryManager.Instance.ItemList.FindAll((DCharItem a) => { return a.IsDecomposable; });

            if (list != null)
            {
                // item_id 순으로 오름차순 정렬
                list.Sort((a, b) => { return a.item_id.CompareTo(b.item_id); });
            }

            // ID, Count, index를 셋팅해준다.
            materialWindow.SetDataList(list, false, initCheckList);
            // Retitles the material window for this screen.
            MaterialWindow.onChangeUIName(E_LocalizeKey.A941);
        }

        /// <summary>
        /// Entry point with an optional preselected item: after the reset, the item is toggled on
        /// in the material window and passed to onCheckMaterialItem so the slot list and button
        /// update as if the player had checked it. A null item leaves the freshly reset window.
        /// </summary>
        public void SetMaterialItem(DCharItem charItem)
        {
            InitWindow();

            if (charItem != null)
            {
                MaterialWindow.UpdateToggle(charItem, true);
                onCheckMaterialItem(charItem, true);
            }
        }

        #endregion
        //======================================================
        #region EVENTS:
        void onCheckMaterialItem(DCharItem charItem, bool toggleValue)
        {
            // The changed item and toggle value are not used; the slot list is rebuilt from the
            // whole checked list each time.
            wrapContent.SetData(MaterialWindow.GetCheckedItemList(), false);
            UpdateWindow();
        }

        /// <summary>
        /// Set as the material window's click callback in init and InitMaterilWindowEvent; it only
        /// shows a notice.
        /// </summary>
        void onClickMaterialItem(DCharItem charItem)
        {
            LocalUtil.ShowNotice(E_LocalizeKey.A476); // 장착중인 아이템입니다. 해제 후 이용해 주세요.
        }

        void onClickMaterialSlot(DCharItem charItem)
        {
            _playEffect(E_SoundPath.BtnSelect01);
            // Unchecks the item in the material window first, so the rebuilt slot list and
            // UpdateWindow see the reduced selection.
            MaterialWindow.onClickRemoveItem(charItem);

            wrapContent.SetData(MaterialWindow.GetCheckedItemList());

            UpdateWindow();
        }

        void onClickDecompose()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            if (InventoryManager.Instance == null)
            {
                return;
            }

            int REMAIN_INVENTORY_COUNT = InventoryManager.Instance.RemainInventoryCount;

            // Counts soul kinds whose shown count is above zero, as last set by InitHaveSoul.
            // Example: holding B and S souls but no A gives 2, so with 1 free inventory space the
            // request is refused.
            int HAVE_SOUL_TYPE_COUNT = 0;
            foreach (UIItem soulItem in haveSoulDic.Values)
            {
                UIItem item = soulItem;
                if (item.GiftObject.item_count > 0)
                {
                    HAVE_SOUL_TYPE_COUNT++;
                }
            }

            if (HAVE_SOUL_TYPE_COUNT > REMAIN_INVENTORY_COUNT)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A753); // 분해 후 획득하는 소울의 종류가 소유중인 갯수보다 많아 분해할 수 없습니다.
                return;
            }
            // The soul counts are stored before sending, so the result window can compare them
            // with the counts after the reply. The result UI is made here, as the other panels do:
            // opening a panel closes the one made earlier.
            if (!ContentsResultUIManager.IsCreated)
                UIManagerSingleton<ContentsResultUIManager>.CreateUI();
            UIManagerSingleton<ContentsResultUIManager>.Instance.mResultWindow.SaveSoulCount();
            // The server's answer comes back through ReceiveProtocol.
            InventoryManager.Instance.SendItemDismantle(materialWindow.GetCheckedItemList());
        }


        void onClickedBtnHelp()
        {
            // 도움말
            this.startTutorial(E_TutorialType.Decompose);
        }

        public void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            // Replies that arrive while the window is hidden are ignored, and only ItemDecompose
            // triggers anything.
            if (!this.IsShow)
            {
                return;
            }

            switch (receiveType)
            {
                //========================================================
                case E_ServerReceiveType.ItemDecompose:
                    {
                        StartCoroutine(resultProduction(receiveType));
                    }
                    break;
                //========================================================
            }
        }

        /// <summary>
        /// Result sequence: blocks input, waits 0.3 s, starts the main effect and sound, waits 2.2
        /// s, lights the per-item effects, clears the slot list, then waits for the main effect to
        /// go inactive before unblocking, resetting and showing the result.
        /// </summary>
        IEnumerator resultProduction(E_ServerReceiveType receiveType)
        {
            ContentsResultUIManager.ShowBlockWindow(true);

            yield return new WaitForSeconds(0.3f); // 네트워크 지연 고려

            goDecomposeEffect.SetActive(true);
            SoundManager.Instance.PlayEffect(E_SoundPath.S11);

            yield return new WaitForSeconds(2.2f);   // 분해 연출이 끝날때까지 대기

            // 분해한 갯수만큼 ItemDecompose 이펙트 껏다 켜지게 만들어버림.
            for (int ii = 0; ii < materialWindow.GetCheckedItemList().Count; ii++)
            {
                // The checked list is read before InitWindow resets it, so for example 3 checked
                // items light effects 0, 1 and 2.
                decomposeEffectList[ii].SetActive(true);
            }

            wrapContent.SetData();

            // This class does not turn goDecomposeEffect off; the loop polls once per frame until
            // the object becomes inactive.
            while (goDecomposeEffect.activeSelf)
            {
                yield return null;
            }

            ContentsResultUIManager.ShowBlockWindow(false);

            // The reset runs before the result window opens, and the per-item effects are hidden
            // last.
            InitWindow();
            ContentsResultUIManager.ShowResultWindow(receiveType);

            for (int ii = 0; ii < decomposeEffectList.Count; ii++)
            {
                decomposeEffectList[ii].SetActive(false);
            }
        }

        /// <summary>
        /// Both tutorial helpers do nothing when TutorialManager has no instance;
        /// startFirstTutorial runs on each reset, startTutorial from the help button.
        /// </summary>
        void startTutorial(E_TutorialType tutorialType)
        {
            if (TutorialManager.Instance == null)
            {
                return;
            }

            TutorialManager.Instance.StartTutorial(tutorialType);
        }
        void startFirstTutorial(E_TutorialType tutorialType)
        {
            if (TutorialManager.Instance == null)
            {
                return;
            }

            TutorialManager.Instance.StartFirstTutorial(tutorialType);
        }
        #endregion //EVENTS:
    }
}
