/*
 * Shows the outcome of a gold shop operation returned by the server. SetData turns the listed
 * simple outcomes into a notice only. For the other outcomes it opens the window with a title,
 * description and sound, plus either the resulting item or, for decomposition, the souls gained.
 * Souls gained are the difference between current inventory counts and those stored by
 * SaveSoulCount, so that snapshot has to be taken before the decomposition result reaches the
 * inventory. The effect object is detached from the window at init and destroyed explicitly with
 * it.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.GoldShop
{
    public class ResultWindow : WindowObject
    {
        #region UI Window 참조변수 
        private UILabel             labelUIName;
        private UIItem              resultItem;             // 분해 대상이 아닌 물품들의 경우
        private UIDecomposeResult   resultSoul;             // 분해 대상의 경우
        private UILabel             labelDescription;
        private UIButtonHelper      btnOK;
        
        // effect
        private GameObject          goEffect;
        #endregion
        
        #region Soul Count
        /// <summary>
        /// Inventory soul counts per grade, captured by SaveSoulCount as the baseline for the
        /// decomposition result.
        /// </summary>
        private int savedSSoulCount;
        private int savedASoulCount;
        private int savedBSoulCount;
        #endregion
        
        public ResultWindow() {}
        
        protected override void init()
        {
            #region 참조변수 받기
            labelUIName         = GetUIContainer.Get<UILabel>("labelUIName");
            resultItem          = GetUIContainer.Get<UIItem>("resultItem");
            resultSoul          = GetUIContainer.Get<UIDecomposeResult>("resultSoul");
            labelDescription    = GetUIContainer.Get<UILabel>("labelDescription");
            btnOK               = GetUIContainer.Get<UIButtonHelper>("btnOK");

            var resultEffect = GetUIContainer.Get<Transform>("tf_Effect");
            #endregion

            #region 참조변수 callback 등록
            EventDelegate.Add(btnOK.onClick, onClickedBtnOK);
            #endregion

            #region Effect 넣는 부분
            // The effect is moved to the scene root with its position and scale reset, which is
            // why destroy() and the OK button handle it separately from the window.
            resultEffect.parent = null;
            resultEffect.position   = Vector3.zero;
            resultEffect.localScale = Vector3.one;
            goEffect = resultEffect.gameObject;
            showEffect(false);
            #endregion
        }

        protected override void destroy()
        {
            if (goEffect) { Object.Destroy(goEffect); }
        }
                
        protected override void overrideShowWindow(bool show) { }
        protected override void onLocalize() { }

        /// <summary>
        /// Hides the detached effect as well as the window, because closing the window alone would
        /// leave the effect visible.
        /// </summary>
        private void onClickedBtnOK()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            showEffect(false);
            ShowWindow(false);
        }
        
        #region Window
        public void SetData(E_ServerReceiveType receiveType, DCharItem itemInfo)
        {
            // A null item shows nothing at all, not even the notice-only outcomes.
            if (itemInfo == null) { return; }
            switch (receiveType) {
                case E_ServerReceiveType.None: return;
                case E_ServerReceiveType.ItemUpgrade: { LocalUtil.ShowNotice(E_LocalizeKey.A431); } return;
                case E_ServerReceiveType.SoulEnchant: { LocalUtil.ShowNotice(E_LocalizeKey.A613); } return;
                case E_ServerReceiveType.ChangeOption: { LocalUtil.ShowNotice(E_LocalizeKey.A642); } return;
                case E_ServerReceiveType.ChangeOptionFail: { LocalUtil.ShowNotice(E_LocalizeKey.A643); } return;
                case E_ServerReceiveType.PetGrowth: { LocalUtil.ShowNotice(E_LocalizeKey.A614); } return;

                default: {
                    ShowWindow(true);
                
                    // Decomposition shows the soul panel without the effect, while every other
                    // outcome shows the effect and the item.
                    bool isDecompose = receiveType == E_ServerReceiveType.ItemDecompose;

                    resultSoul.SetActive(isDecompose);
                    showEffect(!isDecompose);
                    
                    #region SoundPlay
                    // Big, next-grade and evolution results play S7, ordinary results S10 and a
                    // failed option change S25; other types play no sound.
                    switch (receiveType) {
                        case E_ServerReceiveType.ItemBigUpgrade:
                        case E_ServerReceiveType.ItemUpgradeNext:
                        case E_ServerReceiveType.PetBigGrowth:
                        case E_ServerReceiveType.PetEvolution: { 
                            SoundManager.Instance.PlayEffect(E_SoundPath.S7);
                        } break;

                        case E_ServerReceiveType.ItemUpgrade:
                        case E_ServerReceiveType.ItemDecompose:
                        case E_ServerReceiveType.SoulEnchant:
                        case E_ServerReceiveType.ChangeOption:
                        case E_ServerReceiveType.CostumeCompose:
                        case E_ServerReceiveType.PetGrowth: { 
                            SoundManager.Instance.PlayEffect(E_SoundPath.S10);
                        } break;

                        case E_ServerReceiveType.ChangeOptionFail: {
                            SoundManager.Instance.PlayEffect(E_SoundPath.S25);
                        } break;
                    }


                    #endregion

                    // Shows souls gained since the snapshot; for example, 3 saved S souls and 5
                    // now show 2.
                    if (isDecompose) {
                        int s_count = getSoulCount(E_BasisItem.SOUL_S);
                        int a_count = getSoulCount(E_BasisItem.SOUL_A);
                        int b_count = getSoulCount(E_BasisItem.SOUL_B);
                        resultSoul.SetData(s_count - savedSSoulCount, a_count - savedASoulCount, b_count - savedBSoulCount, false);
                        resultItem.SetActive(false);
                    } else {
                        resultItem.SetData(itemInfo);
                    }

                    // Title and description are null for types that have none.
                    labelUIName.text = getResultTitle(receiveType);
                    labelDescription.text = getDescription(receiveType, itemInfo);
                } break;
            }
        }
        
        private void showEffect(bool isEnable) {
            CustomUtils.SetActive(goEffect, isEnable);
        }
        
        /// <summary>
        /// 10/20 기획서 수정사항으로 빌딩의 영혼에 대한 기획서 제외
        /// </summary>
        private int getSoulCount(E_BasisItem basisItem)
        {
            // Returns 0 when there is no inventory manager, the item code is unknown, or no stack
            // of the soul is in the inventory; otherwise returns the stack size.
            if (InventoryManager.Instance == null) { return 0; }

            int itemCode = BasisType.GetItemID(basisItem);
            if (itemCode == 0) {
                // ItemCode 테이블에 없을 시에도 0이 리턴될 수 있게
                // 이 이벤트가 발생이 된다면 Error를 발생
                Constants.LogError("ItemCode is Zero : BasisItem = ", basisItem);
                return 0;
            }

            var itemInfo =  InventoryManager.Instance.GetItem(ItemPos.INVEN, itemCode);
            if (itemInfo == null) { return 0; }

            return itemInfo.size;
        }
        
        /// <summary>
        /// Call before sending a decomposition so that SetData can subtract these counts
        /// afterwards.
        /// </summary>
        public void SaveSoulCount()
        {
            savedSSoulCount = getSoulCount(E_BasisItem.SOUL_S);
            savedASoulCount = getSoulCount(E_BasisItem.SOUL_A);
            savedBSoulCount = getSoulCount(E_BasisItem.SOUL_B);
        }

        /// <summary>
        /// Big results use A611 and next-grade, compose and evolution results use A282, each with
        /// the colored item name; all other types return null.
        /// </summary>
        private string getDescription(E_ServerReceiveType receiveType, DCharItem itemInfo)
        {
            if (itemInfo == null) { return null; }

            switch (receiveType) {
                case E_ServerReceiveType.ItemBigUpgrade:
                case E_ServerReceiveType.PetBigGrowth: {
                    return LocalUtil.ToText(E_LocalizeKey.A611, itemInfo.mItem.NameWithColor);
                }

                case E_ServerReceiveType.ItemUpgradeNext:
                case E_ServerReceiveType.CostumeCompose:
                case E_ServerReceiveType.PetEvolution: { 
                    return LocalUtil.ToText(E_LocalizeKey.A282, itemInfo.mItem.NameWithColor);
                }
                
                case E_ServerReceiveType.ItemDecompose:
                
                case E_ServerReceiveType.ChangeOption:
                case E_ServerReceiveType.ChangeOptionFail:
                case E_ServerReceiveType.PetGrowth:
                default: {
                    return null;
                }
            }
        }

        /// <summary>
        /// 4차 수정에 추가
        /// </summary>
        private string getResultTitle(E_ServerReceiveType receiveType)
        {
            switch (receiveType) {
                case E_ServerReceiveType.ItemBigUpgrade:
                case E_ServerReceiveType.PetBigGrowth: {
                    return LocalUtil.ToText(E_LocalizeKey.A606);
                }
                
                case E_ServerReceiveType.ItemUpgradeNext: {
                    return LocalUtil.ToText(E_LocalizeKey.A607);
                }
                
                case E_ServerReceiveType.ItemDecompose: {
                    return LocalUtil.ToText(E_LocalizeKey.A608);
                }
                
                case E_ServerReceiveType.CostumeCompose: {
                    return LocalUtil.ToText(E_LocalizeKey.A609);
                }
                
                case E_ServerReceiveType.PetEvolution: {
                    return LocalUtil.ToText(E_LocalizeKey.A610);
                }
                
                default: { 
                    return null;
                }
            }
        }
        #endregion
    }
}
