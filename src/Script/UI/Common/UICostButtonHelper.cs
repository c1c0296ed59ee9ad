/*
 * Extends the button helper with a cost label and a coin type. Setting Cost writes the label and
 * shows the icon. Setting CoinType swaps the icon sprite and shows it. HideCost blanks the label
 * and hides the icon. SetIcon shows the icon of a basis item looked up through ItemDataManager.
 * ShowCoinLackNotice picks the shortage message for the current coin type.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.UI.Notice;
using UnityEngine;

namespace Script.UI.Common
{
    public class UICostButtonHelper : UIButtonHelper
    {
        [SerializeField]
        private UILabel labelCost;

        private int cost;

        private E_CoinType coinType;

        public int Cost
        {
            get
            {
                return cost;
            }
            set
            {
                // Shows the icon on every assignment, including a cost of 0.
                SetActiveIcon(true);
                cost = value;
                labelCost.text = cost.ToString() ;
            }
        }

        public void HideCost()
        {
            labelCost.text = null;

            SetActiveIcon(false);
        }

        public E_CoinType CoinType
        {
            get
            {
                return coinType;
            }
            set
            {
                SetActiveIcon(true);
                coinType = value;
                // The icon sprite follows the coin type, so setting CoinType replaces any image
                // set earlier through SetIcon or IconImage.
                IconImage = coinType.GetSpriteName();
            }
        }

        public void SetIcon(E_BasisItem basisItem)
        {
            if(NonCreateSingleton<ItemDataManager>.Instance == null)
            {
                // Without an ItemDataManager, the method returns silently and the icon is
                // unchanged.
                return;
            }

            int itemCode = BasisType.GetItemID(basisItem);
            // An item id of 0 means the basis item has no mapped item code.
            if (itemCode == 0)
            {
                Constants.LogError("ItemCode가 존재하지 않습니다 : BasisItem = " , basisItem);
                return;
            }

            Item item = NonCreateSingleton<ItemDataManager>.Instance.GetItem(itemCode);
            if (item == null)
            {
                Constants.LogError("아이템이 존재하지 않습니다 : ItemCode = " , itemCode);
                return;
            }

            IconImage = item.icon;
        }
        
        public void ShowCoinLackNotice(bool isBackground = true)
        {
            // Uses the last value assigned through CoinType. Anything other than the three handled
            // types only logs an error.
            switch (coinType)
            {
                case E_CoinType.Gold:
                    NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A18), isBackground); // 골드가 부족하여 구매가 불가능합니다
                    break;
                case E_CoinType.Dia:
                    NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A17), isBackground); // 그렙이 부족하여 구매가 불가능합니다
                    break;
                case E_CoinType.FriendPoint:
                    NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A19), isBackground); // 우정 포인트가 부족하여 구매가 불가능합니다
                    break;
                default:
                    Constants.LogError("Check CoinType!");
                    break;
            }
        }







        public override void Find()
        {
            // base.Find runs first and fills the button, sprite, label and icon.
            base.Find();

            // Includes inactive children and matches names case-insensitively, so "LabelCost" and
            // "cost_value" both qualify; the first match wins.
            foreach(UILabel label in GetComponentsInChildren<UILabel>(true))
            {
                if(label.name.ToLower().Contains("cost"))
                {
                    labelCost = label;
                    break;
                }
            }
        }


    }
}
