/*
 * Runs the equipment decomposition UI by opening its single DecomposeShopWindow and forwarding
 * data to it. init shows the window before the base init runs. SetData resets the material window
 * events and then loads the given item, and UpdateNewItem passes straight through.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.ContentsShop;
using Script.UI.DecomposeShop;

namespace Script.UI.DecomposeShop
{
    /// <summary>
    /// 장비 분해 관련 UI 매니저
    /// </summary>
    public class DecomposeShopUIManager : ContentsUIManagerBase<DecomposeShopUIManager>
    {
        #region Fields
        DecomposeShopWindow decomposeWindow;
        #endregion

        #region Protected Method
        protected override void init()
        {
            // SetData and UpdateNewItem use this field, so init must run before they are called.
            decomposeWindow = GetWindow<DecomposeShopWindow>();
            decomposeWindow.ShowWindow(true);
            base.init();
        }

        protected override void destroy()
        {
            base.destroy();
        }

        protected override void __setVisible(bool visible)
        {
        }
        #endregion

        #region Public Method
        protected override void SetData(DCharItem charItem)
        {
            decomposeWindow.InitMaterilWindowEvent();
            decomposeWindow.SetMaterialItem(charItem);
        }

        public override void UpdateNewItem()
        {
            decomposeWindow.UpdateNewItem();
        }
        #endregion
    }
}
