namespace Script.GameSystem.Manager
{
    using System;
    using UnityEngine;
    using Script.UI.MessageBox;
    using Script.Data.Enum;
    using Script.UI.Base;
    using Script.UI.Town;
    using Script.GameSystem.Manager.Base;
    using Script.UI.LoginEvent;

    /// <summary>
    /// Daily check manager.
    /// </summary>
    public class DailyCheckManager : BaseManager<DailyCheckManager>
    {
        #region Private Variables

        /// <summary>
        /// The division remain days.
        /// </summary>
        public short divisionRemainDays;

        /// <summary>
        /// The division dia.
        /// </summary>
        private int divisionDia;

        /// <summary>
        /// 판매소 개방 여부
        /// </summary>
        private bool openSaleBooth;

        /// <summary>
        /// 이벤트상점 개방 여부
        /// </summary>
        private bool openSaleEvent;

        #endregion

        #region Public Variables

        /// <summary>
        /// Gets or sets the login bonus I.
        /// </summary>
        /// <value>The login bonus I.</value>
        public int LoginBonusID { get; set; }

        /// <summary>
        /// 이벤트 회차 (년도 + 월)
        /// </summary>
        /// <value>The login bonus year month.</value>
        public int LoginBonusYYMM { get; set; }

        /// <summary>
        /// 돌림판 체인 티켓 수
        /// </summary>
        public short RouletteFPCount { get; set; }

        /// <summary>
        /// 돌림판 일일 체인 구입 개수
        /// </summary>
        public short RouletteDiaCount { get; set; }

        /// <summary>
        /// Set from the daily result's key "6". It is true when that byte equals 1.
        /// </summary>
        public bool IsReceiveDiaShopFirst { get; private set; }

        /// <summary>
        /// The last clock reported by the server. It is null until the first SERVER_TIME reply.
        /// </summary>
        public ServerTime mServerTime { get; private set; }

        #endregion

        #region UI Event

        /// <summary>
        /// 판매소 개방 여부
        /// </summary>
        public Action<bool> onUpdateSaleBooth { get; set; }

        /// <summary>
        /// 판매소 개방 여부
        /// </summary>
        public bool OpenSaleBooth
        {
            get { return openSaleBooth; }
            set
            {
                // The field is written before the event fires, so listeners that read
                // OpenSaleBooth see the new value.
                openSaleBooth = value;
                onUpdateSaleBooth.Execute(openSaleBooth);
            }
        }

        /// <summary>
        /// 이벤트상점 개방 여부
        /// </summary>
        public Action<bool> onUpdateSaleEvent { get; set; }

        /// <summary>
        /// 이벤트상점 개방 여부
        /// </summary>
        public bool OpenSaleEvent
        {
            get { return openSaleEvent; }
            set
            {
                openSaleEvent = value;
                onUpdateSaleEvent.Execute(openSaleEvent);
            }
        }

        /// <summary>
        /// 파밍 일수
        /// </summary>
        public Action<short> onUpdateDivisionRemainDays { get; set; }

        /// <summary>
        /// 파밍 일수
        /// </summary>
        public short DivisionRemainDays
        {
            get { return divisionRemainDays; }
            set
            {
                // The daily result may repeat the same day count. This check keeps listeners from
                // being notified when nothing changed.
                if (divisionRemainDays == value)
                    return;

                divisionRemainDays = value;
                onUpdateDivisionRemainDays.Execute(divisionRemainDays);
            }
        }

        /// <summary>
        ///  파밍으로 지급받을 다이아량
        /// </summary>
        public Action<int> onUpdateDivisionDia { get; set; }

        /// <summary>
        ///  파밍으로 지급받을 다이아량
        /// </summary>
        public int DivisionDia
        {
            get { return divisionDia; }
            set
            {
                // As with the day count, notification happens only on an actual change of the
                // payout amount.
                if (divisionDia == value)
                    return;

                divisionDia = value;
                onUpdateDivisionDia.Execute(divisionDia);
            }
        }

        /// <summary>
        /// 처음 장터로 가는거인지
        /// </summary>
        public Action onUpdateDiaShopFirst { get; set; }

        #endregion

        #region Callback Event

        /// <summary>
        /// Adds the event.
        /// </summary>
        protected override void addEvent()
        {
            Protocol.RESULT_USER_DAILY_CALC.AddEvent(onResultUserDailyCalc);
            Protocol.RESULT_CHAR_DAILY_CALC.AddEvent(onReceiveBonusID);
            Protocol.RESULT_TOWN_ONOFF.AddEvent(onResultTownOnOff);
            Protocol.SERVER_TIME.AddEvent(onServerTime);

            // Registers the login bonus window as a town event step. Its bool result reports
            // whether the window was opened.
            _addTownAction(TownEvent.E_TownEvent.LoginBonus, showLoginBonusUI);
        }

        /// <summary>
        /// Removes the event.
        /// </summary>
        protected override void removeEvent()
        {
            // The town action added in addEvent is not removed here.
            Protocol.RESULT_USER_DAILY_CALC.RemoveEvent(onResultUserDailyCalc);
            Protocol.RESULT_CHAR_DAILY_CALC.RemoveEvent(onReceiveBonusID);
            Protocol.RESULT_TOWN_ONOFF.RemoveEvent(onResultTownOnOff);
            Protocol.SERVER_TIME.RemoveEvent(onServerTime);
        }

        /// <summary>
        /// Cleares the server data.
        /// </summary>
        protected override void clearServerData()
        {
            // An ID of 0 means no login bonus event, so showLoginBonusUI will not open the window
            // after server data is cleared.
            LoginBonusID = 0;
        }

        /// <summary>
        /// Called when [result user daily calc].
        /// </summary>
        /// <param name="isSuccess">If set to <c>true</c> is success.</param>
        /// <param name="sfsObject">Sfs object.</param>
        /// <param name="rCode">R code.</param>
        private void onResultUserDailyCalc(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                RouletteFPCount = sfsObject.GetShort("3");
                RouletteDiaCount = sfsObject.GetShort("4");

                // Key "5" may be absent. The previous remaining-days value is then kept, not
                // reset.
                if (sfsObject.ContainsKey("5") == true)
                    DivisionRemainDays = sfsObject.GetShort("5");

                // Key "6" is a byte, and only 1 counts as true; any other value is read as false.
                bool isFirst = sfsObject.GetByte("6") == 1;
                SetReceiveDiaShopFirst(isFirst);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
            }
        }

        /// <summary>
        /// Called when [receive bonus I].
        /// </summary>
        /// <param name="isSuccess">If set to <c>true</c> is success.</param>
        /// <param name="sfsObject">Sfs object.</param>
        /// <param name="rCode">R code.</param>
        private void onReceiveBonusID(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                // Either key may be missing. The matching field then keeps its old value, and
                // clearServerData is what zeroes the ID.
                if (sfsObject.ContainsKey("1") == true)
                    LoginBonusYYMM = sfsObject.GetInt("1");

                if (sfsObject.ContainsKey("2") == true)
                    LoginBonusID = sfsObject.GetInt("2");

                // The quest manager may not exist yet. Its time-circle data is reset only when it
                // does.
                if (NonCreateSingleton<QuestManager>.Instance != null)
                    NonCreateSingleton<QuestManager>.Instance.ResetTimeCircleData();
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
            }
        }

        /// <summary>
        /// Handles the town on/off result. The server packs both shop states into one byte: bit
        /// 0x01 opens the event shop and bit 0x02 opens the sale booth. For example, a flag of 3
        /// opens both and a flag of 2 opens only the booth.
        /// </summary>
        private void onResultTownOnOff(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                // 0: 이벤트 판매소
                // 1: 총각 상점
                byte flag = sfsObject.GetByte("1");
                // Both setters notify their listeners even when the value has not changed, so
                // every town on/off result re-raises both events.
                OpenSaleEvent = ((flag & 0x01) != 0x00);
                OpenSaleBooth = ((flag & 0x02) != 0x00);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
            }
        }

        private void onServerTime(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                // The year comes as a short and the other parts as bytes. The values are passed to
                // ServerTime as received.
                short year = sfsObject.GetShort("1");
                byte month = sfsObject.GetByte("2");
                byte day = sfsObject.GetByte("3");
                byte hour = sfsObject.GetByte("4");
                byte minute = sfsObject.GetByte("5");
                byte second = sfsObject.GetByte("6");

                mServerTime = new ServerTime(year, month, day, hour, minute, second);
                // Raised after mServerTime is replaced, so listeners reading mServerTime see the
                // new clock. Until the first reply arrives, mServerTime is null.
                onUpdateDiaShopFirst.Execute();
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the login bonus UI.
        /// </summary>
        private bool showLoginBonusUI()
        {
            // Returning false tells the town queue that nothing was shown. The bonus stays pending
            // while a tutorial runs or before the town UI exists.
            if (TutorialManager.Instance != null && TutorialManager.Instance.NowTutorial != E_TutorialType.NONE)
                return false; 

            // 이벤트 번호가 없다면 이벤트는 꺼진것이다.
            if (LoginBonusID == 0)
                return false;

            if (TownUIManager.Instance == null)
                return false;

            // LoginBonusID is cleared only once the UI instance exists. This keeps a town action
            // that runs again from showing the window twice, and it leaves the ID in place if
            // creation never calls back.
            LoginEventUIManager.CreateUI(instance => {
                // Closing the window hands control back to the town action queue, so the next
                // pending town event can run.
                instance.onDestroyUI = _executeTownAction;
                instance.SetLoginBonusID(LoginBonusYYMM, LoginBonusID);
                LoginBonusID = 0;
            });

            return true;
        }

        /// <summary>
        /// Sets the received dia shop first.
        /// </summary>
        /// <param name="isReceiveDiaShopFirst">If set to <c>true</c> is receive dia shop first.</param>
        public void SetReceiveDiaShopFirst(bool isReceiveDiaShopFirst)
        {
            IsReceiveDiaShopFirst = isReceiveDiaShopFirst;

            // When the first-visit flag is not set, this asks the server for its clock instead.
            // The reply then raises onUpdateDiaShopFirst from onServerTime, so listeners are told
            // in both cases, but only after the round trip.
            if (IsReceiveDiaShopFirst == true)
                onUpdateDiaShopFirst.Execute();
            else
                Protocol.SERVER_TIME.Send(null);
        }

        #endregion
    }
}
