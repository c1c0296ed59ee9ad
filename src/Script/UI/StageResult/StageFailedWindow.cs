/*
 * Offers to revive for dia or to give up the quest, and shows the gold, items and experience
 * gained in the stage so far. Both buttons send the same feather-use request carrying the chosen
 * type. That type is kept in featherType so that onReceiveUseFeathers, on the server's reply, can
 * update saved items, dia and gold and then call the owner's resurrection or give-up callback.
 * Gold and item totals arrive live from StageManager events, and experience is estimated each time
 * the window opens.
 */
namespace Script.UI.StageResult
{
    using Data;
    using Data.Enum;
    using Data.Item;
    using GameSystem.Manager;
    using static Protocol;
    using Sfs2X.Entities.Data;
    using UI.Base;
    using UI.Battle;
    using UI.Common;
    using UI.Notice;

    public class StageFailedWindow : WindowObject
    {
        /// <summary>
        /// 설명
        /// </summary>
        UILabel labelDesription;

        /// <summary>
        /// 부활하기 버튼
        /// </summary>
        UICostButtonHelper btnRevival;

        /// <summary>
        /// 포기 버튼
        /// </summary>
        UIButtonHelper btnQuit;

        /// <summary>
        /// 보상 정보
        /// </summary>
        UIMissionGainInfo missionGainInfo;

        public System.Action onPlayerResurrection { get; set; }
        public System.Action onMissionGiveUp { get; set; }

        /// <summary>
        /// The revival price comes from the RESURRECTION_FEATHERS_DIA basis value, which the coin
        /// check also uses. Listeners for the feather-use reply and for StageManager's gain events
        /// are added here and removed in destroy.
        /// </summary>
        protected override void init()
        {
            labelDesription = GetUIContainer.Get<UILabel>("labelDesription");
            btnRevival = GetUIContainer.Get<UICostButtonHelper>("btnRevival");
            btnQuit = GetUIContainer.Get<UIButtonHelper>("btnQuit");
            missionGainInfo = GetUIContainer.Get<UIMissionGainInfo>("missionGainInfo");

            EventDelegate.Add(btnRevival.onClick, onClickedRevival);
            EventDelegate.Add(btnQuit.onClick, onClickedQuit);
            btnRevival.Cost = BasisType.RESURRECTION_FEATHERS_DIA.GetInt();

            ITEM_USE_FEATHERS.AddEvent(onReceiveUseFeathers);
            if(NonCreateSingleton<StageManager>.Instance != null)
            {
                NonCreateSingleton<StageManager>.Instance.onGainGold += onGainGold;
                NonCreateSingleton<StageManager>.Instance.onGainItem += onGainItem;
            }
        }

        protected override void destroy()
        {
            ITEM_USE_FEATHERS.RemoveEvent(onReceiveUseFeathers);
            if (NonCreateSingleton<StageManager>.Instance != null)
            {
                NonCreateSingleton<StageManager>.Instance.onGainGold -= onGainGold;
                NonCreateSingleton<StageManager>.Instance.onGainItem -= onGainItem;
            }
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // Any open message box on the battle settings window is closed before the totals
                // are refreshed.
                if (UIManagerSingleton<BattleUIManager>.IsCreated == true)
                {
                    UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleSettingWindow>().CloseMessageBox();
                }

                updateWindow();
            }
        }

        protected override void onLocalize()
        {
            labelDesription.text = LocalUtil.ToText(E_LocalizeKey.A321);
            btnRevival.LocalKey = E_LocalizeKey.A647;
            btnQuit.LocalKey = E_LocalizeKey.A296;
        }

        /// <summary>
        /// Remembers which request was sent last. The reply handler chooses its callback from this
        /// field, not from anything in the reply.
        /// </summary>
        E_FeatherType featherType = E_FeatherType.BUY;

        /// <summary>
        /// 퀘스트 포기 버튼을 눌렀을 시
        /// </summary>
        void onClickedQuit()
        {
            _playEffect(E_SoundPath.BtnSelect01);

            // Giving up sends the request without any dia check.
            featherType = E_FeatherType.GIVE_UP;

            SFSObject sendObject = SFSObject.NewInstance();
            sendObject.PutByte("1", (byte)featherType);
            ITEM_USE_FEATHERS.Send(sendObject);
        }

        /// <summary>
        /// 부활하기 버튼을 눌렀을 시
        /// </summary>
        void onClickedRevival()
        {
            _playEffect(E_SoundPath.BtnSelect01);

            featherType = E_FeatherType.BUY;

            // The request is sent only when CoinCheck passes for the revival cost in dia. If it
            // fails nothing is sent, but featherType has already been set to BUY.
            if (CustomUtils.CoinCheck(btnRevival.Cost, E_CoinType.Dia, true))
            {
                SFSObject sendObject = SFSObject.NewInstance();
                sendObject.PutByte("1", (byte)featherType);
                ITEM_USE_FEATHERS.Send(sendObject);
            }
        }

        /// <summary>
        /// 서버로 부터 부활 아이템을 받았을 시
        /// </summary>
        void onReceiveUseFeathers(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            // On success, key 1 holds updated items applied one by one, key 2 the new dia total
            // and key 3 the new gold. Each is written only when present and when save data exists.
            // BUY then invokes onPlayerResurrection and GIVE_UP invokes onMissionGiveUp; any other
            // type does nothing. On failure the server's result message is shown.
            if (isSuccess)
            {
                if (sfsObject.ContainsKey("1"))
                {
                    var itemData = sfsObject.GetSFSArray("1");
                    for (int i = 0; i < itemData.Count; i++)
                    {
                        DCharItemUpdate.UpdateHelper(itemData.GetSFSObject(i), true);
                    }
                }

                if (sfsObject.ContainsKey("2"))
                {
                    int dia = sfsObject.GetInt("2");
                    if (SaveDataManager.IsManager)
                    {
                        SaveDataManager.Instance.SaveData.Dia = dia;
                    }
                }

                if (sfsObject.ContainsKey("3"))
                {
                    int gold = sfsObject.GetInt("3");
                    if (SaveDataManager.IsPlayerData)
                    {
                        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = gold;
                    }
                }

                switch (featherType)
                {
                    case E_FeatherType.BUY:
                        onPlayerResurrection.Execute();
                        break;

                    case E_FeatherType.GIVE_UP:
                        onMissionGiveUp.Execute();
                        break;

                    case E_FeatherType.FRIEND_REVIVE:
                        break;
                }
            }
            else
            {
                NoticeUIManager.ShowNotice(rCode.Message, true);
            }
        }

        /// <summary>
        /// StageManager calls this with running totals, and updateWindow calls it once with the
        /// current total.
        /// </summary>
        void onGainGold(int totalGainGold)
        {
            missionGainInfo.SetGold(totalGainGold);
        }

        void onGainItem(int totalGainItemCount)
        {
            missionGainInfo.SetItem(totalGainItemCount);
        }

        /// <summary>
        /// 윈도우 업데이트
        /// </summary>
        void updateWindow()
        {
            // Each value falls back to 0 when no StageManager exists. A kill count of 0 is raised
            // to 1, and a missing EnemyManager counts as one enemy.
            var GainGold = NonCreateSingleton<StageManager>.Instance == null ? 0 : NonCreateSingleton<StageManager>.Instance.GainGold;
            var GainItemCount = NonCreateSingleton<StageManager>.Instance == null ? 0 : NonCreateSingleton<StageManager>.Instance.GainItemCount;
            float exppoint = NonCreateSingleton<StageManager>.Instance == null ? 0 : NonCreateSingleton<StageManager>.Instance.mQuestData.exppoint;
            var MonsterKillCount = NonCreateSingleton<StageManager>.Instance == null ? 0 : NonCreateSingleton<StageManager>.Instance.MonsterKillCount == 0 ? 1 : NonCreateSingleton<StageManager>.Instance.MonsterKillCount;
            int EnemyCount = EnemyManager.Instance == null ? 1 : EnemyManager.Instance.GetEnemyCount;
            // Scales the quest's experience points by kills over kills plus the enemy count: 100
            // points, 3 kills and 1 enemy give 100 × 3 / 4 = 75.
            int GainExp = CustomUtils.RoundToInt(exppoint * MonsterKillCount / (MonsterKillCount + EnemyCount));

            onGainGold(GainGold);
            onGainItem(GainItemCount);
            missionGainInfo.SetExp(GainExp);
        }

        /// <summary>
        /// Values start at 1 and are sent as a byte: BUY 1, GIVE_UP 2, FRIEND_REVIVE 3,
        /// FRIEND_REVIVE_DIA 4.
        /// </summary>
        public enum E_FeatherType : byte
        {
            BUY = 1,
            GIVE_UP,
            FRIEND_REVIVE,
            FRIEND_REVIVE_DIA,
        }
    }
}
