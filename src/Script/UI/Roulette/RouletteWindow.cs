/*
 * Runs the roulette spin. init finds the RouletteEvent object in the scene, which owns the wheel,
 * camera, effects and start button. If that object is missing, only the close button gets wired.
 * setButton picks the payment: friend points if the player can afford the next spin with them,
 * otherwise diamonds. Each cost grows by a fixed step for every use counted by DailyCheckManager.
 * Start sends ROULETTE_USE with the payment type, locks both buttons and reports the pending
 * request. The reply updates the currency, plays the matching result animation, and then
 * waitForAni shows fireworks and the ResultWindow.
 */
using System.Collections;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.CashShop;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.UI.Town;
using Script.UI.TouchNotice;
using Sfs2X.Entities.Data;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Script.UI.Roulette
{
    /// <summary>
    /// 룰렛 이용 화면
    /// </summary>
    public class RouletteWindow : WindowObject
    {
        /// <summary>
        /// Called with true when a spin request is sent, and with false when it fails or the result
        /// popup opens. RouletteUIManager uses it to block the back key.
        /// </summary>
        public System.Action<bool> onSendProtocol { get; set; }

        private Script.UI.Event.RouletteEvent rouletteEvent; 

        private Animation rouletteAni;
        private GameObject fireworksBig, fireworksSmall;
        private GameObject cameraGO;
        private GameObject goArrow;
        private Transform bnWheel;

        private UICostButtonHelper btnStart;
        private UIButton btnClose;

        /// <summary>
        /// The numeric value is sent as the byte under key "1" in the ROULETTE_USE request.
        /// </summary>
        private enum E_BuyType
        {
            FriendPoint = 0,
            Dia = 1
        }

        private int needFP;
        private int needDia;
        private int increaseFP;
        private int increaseDia;

        private float aniTime;

        private E_BuyType buyType;
        protected override void init()
        {
            btnClose = GetUIContainer.Get<UIButton>("BtnClose");
            EventDelegate.Add(btnClose.onClick, onClickedClose);

            rouletteEvent = GameObject.FindObjectOfType<Script.UI.Event.RouletteEvent>();
            // Without a RouletteEvent the rest of init is skipped: there is no start button, no
            // protocol handler and no cost setup. destroy and showUI check for this case.
            if( rouletteEvent == null ) return;

            btnStart = rouletteEvent.GetUIContainer.Get<UICostButtonHelper>("BtnStart");
            EventDelegate.Add(btnStart.onClick, onClickedStart);

            //Result 팝업에 두 버튼 넘기기
            UIManagerSingleton<RouletteUIManager>.Instance.GetWindow<ResultWindow>().InitBtn(btnStart, btnClose);

            cameraGO = rouletteEvent.GetUIContainer.Get<Transform>("Camera").gameObject;
            rouletteAni = rouletteEvent.GetUIContainer.Get<Animation>("roulette");

            fireworksBig = rouletteEvent.GetUIContainer.Get<Transform>("EF_Fireworks_Big").gameObject;
            fireworksSmall = rouletteEvent.GetUIContainer.Get<Transform>("EF_Fireworks_Small").gameObject;
            goArrow = GetUIContainer.Get<Transform>("arrow").gameObject;
            bnWheel = rouletteEvent.GetUIContainer.Get<Transform>("bn_wheel01");

            // The idle loop is put on layer -1, below the default layer of the other clips, so a
            // result clip cross-faded in later takes priority over it.
            rouletteAni["roulete_idle"].layer = -1;
            rouletteAni["roulete_idle"].wrapMode = WrapMode.Loop;
            rouletteAni.Play("roulete_idle");

            // Only the length of roulete_result01 is read, and waitForAni uses it to time every
            // result.
            aniTime = rouletteAni["roulete_result01"].length;

            needFP = BasisType.ROULETTE_USE_FP.GetInt();
            needDia = BasisType.ROULETTE_USE_DIA.GetInt();
            increaseFP = BasisType.ROULETTE_INCREASE_FP.GetInt();
            increaseDia = BasisType.ROULETTE_INCREASE_DIA.GetInt();

            Protocol.ROULETTE_USE.AddEvent(onReceiveRouletteUse);

            setButton();

            showUI(true);
        }

        protected override void destroy()
        {
            EventDelegate.Remove(GetUIContainer.Get<UIButton>("BtnClose").onClick, onClickedClose);
            if (btnStart != null)
            {
                EventDelegate.Remove(btnStart.onClick, onClickedStart);
            }
            Protocol.ROULETTE_USE.RemoveEvent(onReceiveRouletteUse);

            showUI(false);
        }
        
        protected override void overrideShowWindow(bool show)
        {
            if(show)
                SoundManager.Instance.PlayEffect(E_SoundPath.S13);
        }

        protected override void onLocalize()
        {
        }

        private void onClickedClose()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);

            UIManagerSingleton<RouletteUIManager>.DestroyUI();
        }
        
        /// <summary>
        /// 룰렛 시작 버튼 클릭
        /// </summary>
        private void onClickedStart()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            // Friend-point spins skip the balance check, because setButton picks FriendPoint only
            // when the balance covers the cost. If the diamond check fails, nothing is sent.
            if (buyType == E_BuyType.Dia && !CustomUtils.CoinCheck(btnStart.Cost, E_CoinType.Dia))
            {
                return;
            }

            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutByte("1", (byte)buyType);

            Protocol.ROULETTE_USE.Send(sfsObject);

            btnStart.isEnabled = false;
            btnClose.isEnabled = false;

            // Tells RouletteUIManager that a request is pending, which disables the back key until
            // the reply arrives.
            CustomUtils.Execute(onSendProtocol, true);
        }
        
        /// <summary>
        /// 룰렛 이용 결과
        /// </summary>
        private void onReceiveRouletteUse(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // result is the wheel slot, 1 to 8 as handled by the switch below. It names the
                // clip (3 gives "roulete_result03") and selects the RouletteData for the reward.
                byte result = sfsObject.GetByte("1");

                // Key "2" carries the new diamond balance and key "3" the new friend-point
                // balance. Whichever key is present also adds one to that currency's use count,
                // which raises the cost of the next spin.
                if (sfsObject.ContainsKey("2"))
                {
                    SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("2");
                    if (NonCreateSingleton<DailyCheckManager>.Instance != null)
                    {
                        //사용 횟수 체크
                        NonCreateSingleton<DailyCheckManager>.Instance.RouletteDiaCount += 1;
                    }
                }

                if (sfsObject.ContainsKey("3"))
                {
                    SaveDataManager.Instance.SaveData.FriendPoint = sfsObject.GetInt("3");
                    if (NonCreateSingleton<DailyCheckManager>.Instance != null)
                    {
                        //사용 횟수 체크
                        NonCreateSingleton<DailyCheckManager>.Instance.RouletteFPCount += 1;
                    }
                }

                rouletteAni.CrossFade("roulete_result0" + result);
                switch (result)
                {
                        case 1:
                        case 2:
                            SoundManager.Instance.PlayEffect(E_SoundPath.S14);
                            break;
                        case 3:
                        case 4:
                            SoundManager.Instance.PlayEffect(E_SoundPath.S15);
                            break;
                        case 5:
                        case 6:
                            SoundManager.Instance.PlayEffect(E_SoundPath.S16);
                            break;
                        case 7:
                        case 8:
                            SoundManager.Instance.PlayEffect(E_SoundPath.S17);
                            break;
                }
                // The coroutine is started by name so that it receives the reward data for this
                // slot.
                StartCoroutine("waitForAni", NonCreateSingleton<RouletteDataManager>.Instance.GetRouletteData(result));
            }
            else
            {
                // On failure no animation will run, so the buttons and the back key are unlocked
                // here instead.
                TouchNoticeUIManager.ShowDescriptionNotice(rCode.Message);
                btnStart.isEnabled = true;
                btnClose.isEnabled = true;
                CustomUtils.Execute(onSendProtocol, false);
            }
        }
        
        private void showUI(bool show)
        {
            if (rouletteEvent == null)
                return;

            // The town and control UIs are hidden while the roulette is shown. destroy restores
            // them through showUI(false).
            UIManagerSingleton<TownUIManager>.Instance.SetVisible(!show);
            UIManagerSingleton<Script.UI.Control.ControlUIManager>.Instance.SetVisible(!show);
            cameraGO.SetActive(show);
            btnStart.SetActive(show);
        }
        private void setButton()
        {
            int need;

            //친구 포인트로 이용
            short useCount = NonCreateSingleton<DailyCheckManager>.Instance != null
                ? NonCreateSingleton<DailyCheckManager>.Instance.RouletteFPCount
                : (short)0;

            // The cost grows linearly with the use count. For example, with needFP 100, increaseFP
            // 50 and 2 prior uses, need = 100 + 2 * 50 = 200.
            need = needFP + useCount * increaseFP;
            // The description always shows the friend-point price, even when the diamond branch is
            // taken below.
            GetUIContainer.Get<UILabel>("labelDescription").text = LocalUtil.ToText(E_LocalizeKey.A1129, need);


            if (SaveDataManager.Instance.SaveData.FriendPoint >= need)
            {
                goArrow.SetActive(false);
                buyType = E_BuyType.FriendPoint;
                btnStart.ButtonImage = "BtnRoulette02";
                btnStart.IconImage = "Goods Icon FriendPoint";
                btnStart.Cost = need;
            }
            else
            {
                goArrow.SetActive(true);
                buyType = E_BuyType.Dia;

                //다이아로 이용
                useCount = NonCreateSingleton<DailyCheckManager>.Instance != null
                    ? NonCreateSingleton<DailyCheckManager>.Instance.RouletteDiaCount
                    : (short)0;

                need = needDia + useCount * increaseDia;
                btnStart.ButtonImage = "BtnRoulette01";
                btnStart.IconImage = "Goods Icon Dia";
                btnStart.Cost = need;
            }

            // The wheel children Dm_juwel001 to Dm_juwel008 are visible only in diamond mode.
            for (int i = 1; i < 9; i++)
            {
                bnWheel.FindChild("Dm_juwel00" + i).gameObject.SetActive(buyType == E_BuyType.Dia);
            }
        }

        /// <summary>
        /// effect_type 0 picks the small fireworks and any other value the big ones. The effect is
        /// hidden, then shown one second before the result animation ends. After one more second
        /// the reward popup opens.
        /// </summary>
        private IEnumerator waitForAni(RouletteData data)
        {
            GameObject go;
            if (data.effect_type == 0)
            {
                go = fireworksSmall;
            }
            else
            {
                go = fireworksBig;
            }

            go.SetActive(false);
            yield return new WaitForSeconds(aniTime-1f);
            go.SetActive(true);

            yield return new WaitForSeconds(1.0f);

            UIManagerSingleton<RouletteUIManager>.Instance.GetWindow<ResultWindow>()
                .ShowWindow(new DGiftObject(false, data.gift_type, data.gift, data.gift_option, (short)data.item_count));
            // This refreshes the cost for the new balance and use count. The buttons stay disabled
            // until ResultWindow.Close enables them again.
            setButton();
            CustomUtils.Execute(onSendProtocol , false);
        }
    }
}
