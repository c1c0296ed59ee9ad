/*
 * Opens the sale booth by showing its title window and its sell window; the sell window loads and
 * shows the sale items. destroy and visibility changes do no extra work here.
 */
using Script.UI.Base;
using Script.UI.CashShop;
using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.SaleBooth
{
    public class SaleBoothUIManager : UIManagerSingleton<SaleBoothUIManager>
    {
        protected override void init()
        {
            GetWindow<SaleBoothTitleWindow>().ShowWindow(true);
            GetWindow<SaleBoothSellWindow>().ShowWindow(true);
        }
        protected override void destroy()
        {
        }

        protected override void __setVisible(bool visible)
        {
        }
    }
}
