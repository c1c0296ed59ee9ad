/*
 * Drives the pet panel of the gold shop. A pet in the main slot is grown with other pets as
 * material or with food items; once it is in the evolution state, it is instead upgraded for gold
 * with a stone placed in the sub slot. Every data setter stores its input in a slot widget and
 * then calls UpdateWindow, which recomputes the experience preview, success rate, button state and
 * evolution layout, and trims surplus food and assist counts through checkSubItem and checkAssist.
 * The button handlers send requests through InventoryManager, and ReceiveProtocol chains the slot
 * animation, the result animation and the result window.
 */
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Common;
using UniRx;
using UnityEngine;

namespace Script.UI.GoldShop
{
    public class PetWindow : GoldShopWindow
    {
        /// <summary>
        /// Success-rate points each assist item adds in UpdateWindow's assist loop; the same value
        /// is passed to assistItemInfo.Init.
        /// </summary>
        private const int ASSIST_VALUE = 20;
        
        #region Window 참조 변수들
        UIToggleHelper  toggleItem;
        UIToggleHelper  toggleFood;
        UIMainSelector  mainSlot;
        UISubSelector   subSlot;        // 진화 모드
        GameObject      goGrowth;
        UIUpgrader      materialItemsSlot;
        UIUpgrader      foodSlotGrowth;
        UICostButtonHelper btnGrowth;
        UIGradeUpInfo    gradeUpInfo;
        UISuccessInfo    successInfo;
        UIAssistItemInfo assistItemInfo;
        #endregion
        
        public PetWindow() {}
        
        public override E_GoldShopType ShopType { get { return E_GoldShopType.Pet; } }

        /// <summary>
        /// 진화 가능 여부( 잠금 풀기 포함 )
        /// </summary>
        private bool isEvolution = false;
        /// <summary>
        /// Write-only: when the value actually changes, it raises onUpdateWindow with Evolution, or
        /// with the current _type when leaving evolution, so listeners are not re-notified on every
        /// UpdateWindow.
        /// </summary>
        private bool pIsEvolution { set {
                if (isEvolution == value) {
                    return;
                }

                isEvolution = value;
                onUpdateWindow.Execute((E_DetailType)(isEvolution ? E_DetailType.Evolution : _type), false);
            }
        }
        /// <summary>
        /// Position that successInfo moves to while the pet is in the evolution state; Vector3.zero
        /// is used otherwise.
        /// </summary>
        private Vector3 posEvolution = new Vector3(0f, -85f, 0f);
        /// <summary>
        /// Looks up every widget by its container name and wires the callbacks, so it must run
        /// before any other member touches the fields.
        /// </summary>
        protected override void init()
        {
            #region 참조변수 
            toggleItem          = GetUIContainer.Get<UIToggleHelper>("toggleItem");
            toggleFood          = GetUIContainer.Get<UIToggleHelper>("toggleFood");
            mainSlot            = GetUIContainer.Get<UIMainSelector>("mainSlot");
            goGrowth            = GetUIContainer.Get<Transform>("tf_Growth").gameObject;
            materialItemsSlot   = GetUIContainer.Get<UIUpgrader>("materialItemsSlot");
            foodSlotGrowth      = GetUIContainer.Get<UIUpgrader>("foodSlotGrowth");
            subSlot             = GetUIContainer.Get<UISubSelector>("subSlot");
            btnGrowth           = GetUIContainer.Get<UICostButtonHelper>("btnGrowth");
            gradeUpInfo         = GetUIContainer.Get<UIGradeUpInfo>("gradeUpInfo");
            successInfo         = GetUIContainer.Get<UISuccessInfo>("successInfo");
            assistItemInfo      = GetUIContainer.Get<UIAssistItemInfo>("assistItemInfo");
            #endregion
            
            #region 참조변수 콜백함수 등록
            // Each toggle switches the growth mode, either material pets or food, and the mode is
            // read back through _type when growing.
            EventDelegate.Add(toggleItem.onChange,  () => { _changeMode(E_DetailType.Growth); });
            EventDelegate.Add(toggleFood.onChange,  () => { _changeMode(E_DetailType.GrowthByFood); });

            // The main and sub selectors share one click handler, so a click on either is handled
            // the same way.
            mainSlot.onClickedSelector  = _onClickedSelector;
            subSlot.onClickedSelector   = _onClickedSelector;
            
            EventDelegate.Add(btnGrowth.onClick,    onClickedBtnGrowth);
            gradeUpInfo.onClickBtn   = onClickedBtnEvolution;

            assistItemInfo.Init(E_BasisItem.UPGRADE_LUCKY_STONE, 5, ASSIST_VALUE, E_LocalizeKey.A481);
            #endregion

            #region WindowObject 전용 콜백함수 등록
            // Sets the backing field directly instead of pIsEvolution, so reopening the window
            // clears the evolution flag without raising onUpdateWindow.
            _onShowInit = () =>
            {
                isEvolution = false;
                toggleItem.instantTweenValue = true;
            };
            
            // The main item is whatever mainSlot currently holds, and every calculation below
            // reads it through this delegate.
            _getMainItem = () =>
            {
                return mainSlot.mItemInfo;
            };
            #endregion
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
            toggleItem.LocalKey = E_LocalizeKey.A510;
            toggleFood.LocalKey = E_LocalizeKey.A511;
            btnGrowth.LocalKey  = E_LocalizeKey.A285;
            gradeUpInfo.LocalKey = E_LocalizeKey.A234;
        }

        #region Window
        /// <summary>
        /// Sends a growth request for the current mode and starts the slot animations, delaying the
        /// main slot's selection by the active upgrader's DelayTime.
        /// </summary>
        private void onClickedBtnGrowth()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            if (NonCreateSingleton<InventoryManager>.Instance == null) { return; }
            _sendProtocol();

            switch (_type) {
                case E_DetailType.Growth: {
                    mainSlot.AddSelectTime(materialItemsSlot.DelayTime);
                    materialItemsSlot.PlayAni();
                    SoundManager.Instance.PlayEffect(E_SoundPath.S9);
                    NonCreateSingleton<InventoryManager>.Instance.SendPetGrowth(_getMainItem(), materialItemsSlot.mItemInfoList, assistItemInfo.mSize);
                } break;

                case E_DetailType.GrowthByFood: {
                    mainSlot.AddSelectTime(foodSlotGrowth.DelayTime);
                    foodSlotGrowth.PlayAni();
                    SoundManager.Instance.PlayEffect(E_SoundPath.S9);
                    // Each food size is counted separately and narrowed to short for the request,
                    // along with the material list and assist count.
                    short small_size = (short)foodSlotGrowth.GetSize(E_BasisItem.PET_FOOD_S);
                    short mid_size   = (short)foodSlotGrowth.GetSize(E_BasisItem.PET_FOOD_M);
                    short big_size   = (short)foodSlotGrowth.GetSize(E_BasisItem.PET_FOOD_L);
                    NonCreateSingleton<InventoryManager>.Instance.SendPetGrowth(_getMainItem(), materialItemsSlot.mItemInfoList, assistItemInfo.mSize, small_size, mid_size, big_size);
                } break;
            }

            mainSlot.PlayAni();
        }
        
        /// <summary>
        /// Only sends the evolution request when CoinCheck accepts gradeUpInfo.Cost in gold; the
        /// main slot's selection delay is reset rather than extended.
        /// </summary>
        private void onClickedBtnEvolution()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null) { return; }

            if (CustomUtils.CoinCheck(gradeUpInfo.Cost, E_CoinType.Gold)) {
                _sendProtocol();
                subSlot.PlayAni();
                mainSlot.ResetSelectTime();
                mainSlot.PlayAni();
                NonCreateSingleton<InventoryManager>.Instance.SendPetUpgrade(_getMainItem());
            }
        }
        
        /// <summary>
        /// With isIncludeMain false, the main pet and success display are kept while every
        /// material, food, stone and assist slot is cleared; SetMainData uses this form.
        /// </summary>
        public override void Reset(bool isIncludeMain)
        {
            if (isIncludeMain) {
                mainSlot.Reset();
                successInfo.Reset();
            }
            materialItemsSlot.Reset();
            foodSlotGrowth.Reset();
            subSlot.Reset();
            assistItemInfo.Reset();
        }
        
        /// <summary>
        /// Rebuilds the whole panel from the slot contents. It computes the experience that
        /// materials and food would add, capped at the current grade's maximum level. It also
        /// computes the success rate from materials and assists, capped at 100. It trims inputs
        /// beyond those caps and simulates the resulting level for the progress preview. With no
        /// main pet, it only disables the button and hides the evolution info.
        /// </summary>
        public override void UpdateWindow()
        {
            DCharItem mainInfo = _getMainItem();
            bool enableBtn, isGradeMax;
            if (mainInfo == null) {
                gradeUpInfo.Reset();
                enableBtn = false;
                isGradeMax = false;
            } else {
                // Growth is allowed as soon as either the material slots or the food slots hold
                // data.
                enableBtn = materialItemsSlot.IsDataCheck || foodSlotGrowth.IsDataCheck;

                isGradeMax = mainInfo.IsPetEvolution;
                if (isGradeMax) {
                    int grade = (int)ItemGradeUtil.GetGradeGroup(mainInfo.mItem.item_grade);
                    // The gold cost is read from PET_UPGRADE_GOLD indexed by the grade group, and
                    // evolving stays disabled until a stone sits in the sub slot.
                    int cost = BasisType.PET_UPGRADE_GOLD.GetInt(grade);
                    gradeUpInfo.SetGrade(mainInfo.mItem.item_grade, mainInfo.UpgradeNextGrade);
                    gradeUpInfo.Cost = cost;
                    gradeUpInfo.IsEnable = subSlot.mSize > 0;

                    successInfo.SetPosition(posEvolution);
                } else {
                    gradeUpInfo.Reset();
                    successInfo.SetPosition(Vector3.zero);
                }

                int petLevel    = mainInfo.base_value1;
                int petExp      = mainInfo.item_exppoint;
                int maxPetLevel = mainInfo.GetPetMaxLevel();
                int needExp     = getPetNeedExp(petLevel);
                int nowExp      =  getPetExp(mainInfo);
                int maxPetExp   = getPetMaxExp(maxPetLevel);
                
                // Experience still missing to reach the grade's level cap. For example, if levels
                // 1 and 2 each need 100, the cap is 3 and maxPetExp is 200; a level-2 pet with 30
                // exp has nowExp 130, so needStuffExp is 70.
                int needStuffExp    = maxPetExp - nowExp;
                int getNowStuffExp  = 0;
                int petStuffValue   = 0;
                // Each material pet adds its experience, plus 5 success points if it shares the
                // main pet's group_id or 2 otherwise.
                for (int i = 0; i < materialItemsSlot.mItemInfoList.Count; ++i)
                {
                    getNowStuffExp += getStuffExpPoint(materialItemsSlot.mItemInfoList[i]);

                    if (mainInfo.mItem.group_id == materialItemsSlot.mItemInfoList[i].mItem.group_id) {
                        petStuffValue += 5;
                    } else {
                        petStuffValue += 2;
                    }
                }
                // Tells listeners whether the material pets alone already reach the cap, so
                // further sub items can be locked.
                CustomUtils.Execute(onSubItemLock, getNowStuffExp >= needStuffExp);

                #region for the sub
                List<Tuple<int, int>> useSubCountList = new List<Tuple<int, int>>();
                // Adds food experience one unit at a time until the cap is reached, then records
                // the slot index and the unit count where it stopped. For example, with 70 needed,
                // 30 exp per unit and 5 units, it stops at k=3 after reaching 90, so the entry
                // (i,3) later trims that slot to 3.
                for (int i = 0; i < foodSlotGrowth.mSlotList.Count; ++i)
                {
                    if (foodSlotGrowth.mSlotList[i].mItemInfo == null) { continue; }

                    if (foodSlotGrowth.mSlotList[i].mItemInfo.mItem is FoodItem) {
                        int foodExp = (foodSlotGrowth.mSlotList[i].mItemInfo.mItem as FoodItem).FoodExp;
                        for (int k = 0; k < foodSlotGrowth.mSlotList[i].mSize; ++k)
                        {

                            if (getNowStuffExp < needStuffExp)
                            {
                                getNowStuffExp += foodExp;
                            }
                            else
                            {
                                useSubCountList.Add(new Tuple<int, int>(i,k));
                                break;
                            }
                        }
                    } else {
                        Constants.LogError("FoodItem이 아닙니다");
                    }
                }
                #endregion
                
                #region for the assist
                // Each assist adds ASSIST_VALUE until the rate reaches 100, and the first surplus
                // index is kept. For example, from 64 with 3 assists, i=0 gives 84 and i=1 gives
                // 104, so useAssistCount becomes 2; -1 means all assists are used.
                int useAssistCount = -1;
                for (int i = 0; i < assistItemInfo.mSize; ++i)
                {
                    
                    if (petStuffValue < 100) {
                        petStuffValue += ASSIST_VALUE;
                    }else if (useAssistCount == -1) {
                        useAssistCount = i;
                        break;
                    }
                }
                
                #endregion
                
                #region exceptional case
                // Clamped so the preview and success label never exceed the level cap or 100
                // percent.
                if (getNowStuffExp >= needStuffExp) {
                    getNowStuffExp = needStuffExp;
                }

                if (petStuffValue >= 100) {
                    petStuffValue = 100;
                }
                #endregion
                
                // Applies the trimming computed above to the food slots and assist slot, showing a
                // notice for each trimmed item.
                checkSubItem(useSubCountList);
                checkAssist(useAssistCount);

                // Simulates level-ups by spending each level's requirement while below the cap.
                // For example, at level 2 with 30 exp plus 70 gained and 100 needed, the pet
                // reaches level 3 with 0 exp left.
                int tempLevel = petLevel;
                int tempExp   = petExp + getNowStuffExp;
                int tempNeedExp = getPetNeedExp(tempLevel);
                while (tempLevel < maxPetLevel) {
                    tempNeedExp = getPetNeedExp(tempLevel);
                    if (tempExp < tempNeedExp) {
                        break;
                    }
                    tempExp -= tempNeedExp;
                    ++tempLevel;
                }
                successInfo.SetMaxValue(maxPetLevel);
                successInfo.SetProgress(petLevel, petExp, needExp, tempLevel, tempExp, tempNeedExp);

                // In the evolution state no growth rate applies, so the rate label is cleared
                // instead of showing petStuffValue.
                if (isGradeMax) {
                    successInfo.SetLabelSuccessRate(null);
                }  else {
                    successInfo.SetBigSuccessRate(petStuffValue);
                }
            }
            CustomUtils.SetActive(goGrowth, !isGradeMax);

            btnGrowth.isEnabled = enableBtn;
            btnGrowth.Cost = 0;
            mainSlot.SelectorShow(enableBtn);
            // Runs after the growth widgets are set, and the assist widget is toggled afterwards
            // so it follows the updated flag.
            pIsEvolution = isGradeMax;

            assistItemInfo.SetActive(!isEvolution);
        }
        
        /// <summary>
        /// Clears the old inputs, shows the new pet and refreshes. If the pet is then in the
        /// evolution state with no stone chosen, it asks listeners to select the stone for its
        /// grade.
        /// </summary>
        public override void SetMainData(DCharItem itemInfo)
        {
            Reset(false);
            mainSlot.SetData(itemInfo);
            successInfo.SetData(itemInfo);
            UpdateWindow();
            
            if (isEvolution && subSlot.mItemInfo == null) {
                int frontCode = getEvolutionStoneItemCode();
                if (frontCode != 0) {
                    onUpdateSelect.Execute(frontCode);
                }
            }
        }
        
        public override void SetDataList(E_MaterialListType listType, List<DCharItem> itemInfoList)
        {
            // In the evolution state, only the first item is used as the stone, with count 1, or 0
            // when the list is empty.
            if (isEvolution) {
                DCharItem evolute = itemInfoList.Count <= 0 ? null : itemInfoList[0];
                subSlot.SetData(evolute, (evolute == null ? 0 : 1));
            } else {
                materialItemsSlot.mItemInfoList = itemInfoList;
            }

            UpdateWindow();
        }
        
        public override void SetSubData(E_MaterialListType listType, DCharItem itemInfo, int size)
        {
            switch (listType) {
                // Sub data fills the food slots and Assist data fills the assist slot; any other
                // list type only triggers a refresh.
                case E_MaterialListType.Sub: foodSlotGrowth.SetData(itemInfo, size); break;
                case E_MaterialListType.Assist: assistItemInfo.SetData(itemInfo, size); break;
            }
            UpdateWindow();
        }

        public override void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            // Results are ignored while the window is hidden. Otherwise the end-of-animation
            // callback is set before OnServerReceive starts the animation.
            if(!IsShow) { return; }

            mainSlot.onEndAnimation = delegate { onEndAnimation(receiveType); };
            mainSlot.OnServerReceive();
            
            // After a successful evolution of an equipped pet, an item move for _resultItem is
            // also sent.
            if (receiveType == E_ServerReceiveType.PetEvolution && 
                mainSlot.mItemInfo != null && mainSlot.mItemInfo.item_pos.IsCurEquipped &&
                NonCreateSingleton<InventoryManager>.Instance != null) {
                NonCreateSingleton<InventoryManager>.Instance.SendItemMove(_resultItem, false);
            }
        }

        /// <summary>
        /// Stops the slot animations, then plays the success animation, which opens the result
        /// window when it ends.
        /// </summary>
        private void onEndAnimation(E_ServerReceiveType receiveType)
        {
            materialItemsSlot.StopAni();
            foodSlotGrowth.StopAni();
            
            successInfo.onEndResultAni = delegate { _showResultWindow(receiveType); };
            successInfo.PlayResult();
        }
        #endregion

        /// <summary>
        /// food ItemInfo를 서버에 보내기전에 보내야할 ItemInfo를 정함
        /// </summary>
        /// <param name="useSubCountList">item[index]의 개수</param>
        private void checkSubItem(List<Tuple<int, int>> useSubCountList)
        {
            // Each entry is a food slot index and the count to keep. A negative entry stops
            // processing of all remaining entries.
            if (useSubCountList == null) { return; }

            for (int i = 0; i < useSubCountList.Count; ++i)
            {
                int index     = useSubCountList[i].Item1;
                int itemCount = useSubCountList[i].Item2;
                
                if(index < 0 || itemCount < 0) { return; }

                int subSlotCount = foodSlotGrowth.mSlotList.Count;
                if (subSlotCount == 0) {
                    Constants.LogError("Error : Sub Food ItemInfo가 없습니다");
                    return;
                }

                DCharItem orgData = index >= subSlotCount ? null : foodSlotGrowth.mSlotList[index].mItemInfo;
                if (orgData == null) {
                    Constants.LogError("index가 잘못 되었습니다");
                }

                foodSlotGrowth.mSlotList[index].SetData(orgData, itemCount);
                LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A480, orgData.mItem.Name));
            }
        }

        /// <summary>
        /// assist ItemInfo를 서버에 보내기전에 보내야할 ItemInfo를 정함
        /// </summary>
        /// <param name="useAssistCount">최상위 assist ItemInfo의 개수</param>
        private void checkAssist(int useAssistCount)
        {            
            // -1 means no assist surplus was found, so the assist slot keeps its count.
            if(useAssistCount < 0) { return; }

            if (assistItemInfo.mItemInfo == null) {
                Constants.LogError("Error : Assist ItemInfo가 없습니다");
                return;
            }

            assistItemInfo.SetData(assistItemInfo.mItemInfo, useAssistCount);
            LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A480, assistItemInfo.AssistItemName));
        }

        /// <summary>
        /// 등급에 따른 경험치 수치
        /// </summary>
        private int getStuffExpPoint(DCharItem itemInfo)
        {
            // Material value is the grade's base points plus a share of the material pet's
            // accumulated experience: 60, 70, 80, 90 or 100 percent for groups D to S. For
            // example, a B-group pet with 50 base points and 200 exp gives 50 + 160 = 210. Any
            // other group logs an error and yields only the base points.
            int grade = (int)ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade);
            int gradePoint = BasisType.PET_GRADE_EXPPOINT.GetInt(grade);
            int petExp = getPetExp(itemInfo);
            
            float expPercent = 0f;
            switch (ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade)) {
                case E_ItemGradeGroup.D_GROUP: {
                    expPercent = 0.6f;
                } break;
                case E_ItemGradeGroup.C_GROUP: {
                    expPercent = 0.7f;
                } break;
                case E_ItemGradeGroup.B_GROUP: {
                    expPercent = 0.8f;
                } break;
                case E_ItemGradeGroup.A_GROUP: {
                    expPercent = 0.9f;
                } break;
                case E_ItemGradeGroup.S_GROUP: {
                    expPercent = 1f;
                } break;
                default: {
                    Constants.LogError("에러!!");
                } break;
            }
            
            return (gradePoint + (int)(petExp * expPercent));
        }
       
        /// <summary>
        /// 펫의 현재 경험치를 모두 합한 경험치를 리턴 합니다.
        /// </summary>
        private int getPetExp(DCharItem itemInfo)
        {
            // Totals the requirements of every level below the current one and adds the pet's
            // current experience; a null item counts as 0.
            if (itemInfo == null) { return 0; }

            int petLv = itemInfo.base_value1;
            int retExp = 0;
            for (int i = 1; i < petLv; ++i)
            {
                retExp += getPetNeedExp(i);
            }
            retExp += itemInfo.item_exppoint;
            
            return retExp;
        }
        
        /// <summary>
        /// 펫을 기준으로는 최대 레벨이 있고 현재 등급의 최대 레벨도 있다.
        /// 등급별 최대레벨까지의 총 필요 경험치
        /// </summary>
        /// <param name="maxPetLevel">등급별 최대 레벨</param>
        private int getPetMaxExp(int maxPetLevel)
        {
            // Sum of the requirements for levels 1 to maxPetLevel - 1, which is the total
            // experience held on reaching the grade's level cap.
            int retExp = 0;
            for (int i = 1; i < maxPetLevel; ++i)
            {
                retExp += getPetNeedExp(i);
            }
            return retExp;
        }
        
        /// <summary>
        /// StatusDataManager에 있는 레벨별 경험치량을 리턴 합니다.
        /// </summary>
        private int getPetNeedExp(int level)
        {
            // Returns -1 when StatusDataManager is not available.
            if (NonCreateSingleton<StatusDataManager>.Instance == null) { return -1; }

            return NonCreateSingleton<StatusDataManager>.Instance.GetPetNeedExp(level);
        }
        
        /// <summary>
        /// Maps grade groups D to A to their evolution stone item id. Any other group returns 0,
        /// which SetMainData treats as no stone to select.
        /// </summary>
        private int getEvolutionStoneItemCode()
        {
            DCharItem mainInfo = _getMainItem();
            if (mainInfo == null) { return 0; }

            E_ItemGradeGroup grade = ItemGradeUtil.GetGradeGroup(mainInfo.mItem.item_grade);
            switch (grade) {
                case E_ItemGradeGroup.D_GROUP: return BasisType.GetItemID(E_BasisItem.PET_UPGRADE_STONE_D);
                case E_ItemGradeGroup.C_GROUP: return BasisType.GetItemID(E_BasisItem.PET_UPGRADE_STONE_C);
                case E_ItemGradeGroup.B_GROUP: return BasisType.GetItemID(E_BasisItem.PET_UPGRADE_STONE_B);
                case E_ItemGradeGroup.A_GROUP: return BasisType.GetItemID(E_BasisItem.PET_UPGRADE_STONE_A);
                default: return 0;
            }
        }
    }
}
