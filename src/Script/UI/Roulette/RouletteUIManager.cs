/*
 * Manages the roulette screen. init opens the roulette window and subscribes to its onSendProtocol
 * callback, which records whether a spin request is waiting for a reply. While one is pending, the
 * back key is ignored. Otherwise the back key closes an open result window, or falls back to the
 * base handling.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.CashShop;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.UI.Title;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Script.UI.Roulette
{
    public class RouletteUIManager : UIManagerSingleton<RouletteUIManager>
    {
        private ResultWindow mResultWindow;

        private bool isSendProtocol;

        protected override void init()
        {
            RouletteWindow rouletteWindow = GetWindow<RouletteWindow>();
            mResultWindow = GetWindow<ResultWindow>();
            rouletteWindow.onSendProtocol = onSendProtocol;
            rouletteWindow.ShowWindow(true);
        }

        protected override void destroy()
        {
        }

        protected override void __setVisible(bool visible)
        {
        }

        private void onSendProtocol(bool isSendProtocol)
        {
            // This is set to true when a spin request is sent. It is set to false when the request
            // fails or when the result popup has opened.
            this.isSendProtocol = isSendProtocol;
        }

        
        protected override void onBackKey()
        {
            //프로토콜을 보낸 상태에선 백키를 무효화 한다.
            if (isSendProtocol)
            {
                return;
            }

            //결과창이 활성화 된 상태면 결과창을 닫는다.
            if (mResultWindow.IsShow)
            {
                mResultWindow.Close();
                return;
            }
            base.onBackKey();
        }
    }
}
