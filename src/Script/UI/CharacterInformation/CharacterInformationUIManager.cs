/*
 * Sets up the character information UI. On init it hides the equip-item window whenever the
 * have-item window closes, and sends the info window's onShowDetail to the detail window's
 * SetData. CreateUI builds the manager through UIManagerBase and, in its callback, shows the info
 * window for the given user.
 */
using UnityEngine;
using Script.UI.Base;
using Script.UI.Inventory;

namespace Script.UI.CharacterInformation
{
    public class CharacterInformationUIManager : UIManagerSingleton<CharacterInformationUIManager>
    {
        CharacterInformationWindow mCharacterInformationWindow;

        protected override void init()
        {
            mCharacterInformationWindow = GetWindow<CharacterInformationWindow>();

            var wndDetailInfo = GetWindow<DetailInfoWindow>();
            var wndHaveItemInfo = GetWindow<HaveItemInfoWindow>();
            wndHaveItemInfo.onCloseWindow += () =>
            {
                GetWindow<EquipItemInfoWindow>().ShowWindow(false);
            };

            mCharacterInformationWindow.onShowDetail = wndDetailInfo.SetData;
        }

        protected override void destroy()
        {
        }

        protected override void __setVisible(bool visible)
        {
        }

        public static void CreateUI(IUserinfo userInfo)
        {
            UIManagerBase<CharacterInformationUIManager>.CreateUI(instance => instance.mCharacterInformationWindow.ShowWindow(userInfo));
        }
    }
}
