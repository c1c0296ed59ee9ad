/*
 * Renders one stage row of the world map from a ChapterInfoData. SetData works out whether the
 * stage is locked from its dungeon type, then styles the buttons and background, fills the drop
 * slots and star icons, and refreshes the text through onLocalize. Time dungeons also show a key
 * gauge; once it is full and the circle is cleared, a coroutine replaces it with a countdown to
 * local midnight. The lock message chosen in SetData is kept in strLock and shown when the lock
 * button is tapped, and questData is what the battle and detail handlers later pass to windows.
 * Awake must run before SetData, because SetData uses the lockIcon it caches.
 */
using Script.Data.Enum;
using Script.Data.DNData;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.UI.Base;
using Script.UI.CashShop;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.UI.TouchNotice;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.WorldMap.Data
{
    public class StageInfoBar : BaseLocalizeLabel, IWrapContent<ChapterInfoData>
    {
        [SerializeField]
        private UIButton                btnReady;
        [SerializeField]
        private UIButton                btnDetail;
        [SerializeField]
        private UIButton                btnLock;
        [SerializeField]
        private GameObject              goUnLock;
        [SerializeField]
        private UILabel                 useAP;
        [SerializeField]
        private UILabel                 StageName;
        [SerializeField]
        private UILabel                 labelOpen;
        /// <summary>
        /// Fixed slots from the inspector: SetData fills as many as the quest has drops and hides
        /// the rest, so drops beyond this count are not shown.
        /// </summary>
        [SerializeField]
        private List<UIItem>            DropItemList = new List<UIItem>();
        [SerializeField]
        private UISprite                background;
        [SerializeField]
        private UISprite                readyIcon;
        [SerializeField]
        private UILabel                 labelReady;
        [SerializeField]
        private GameObject              goStar;
        /// <summary>
        /// Icon i is shown when i is below the stage's star count, so a count of 2 shows the first
        /// two icons.
        /// </summary>
        [SerializeField]
        private List<GameObject>        StarIconList = new List<GameObject>();

        [SerializeField]
        private GameObject              goTimeCircle;
        [SerializeField]
        private UIProgressBar           timeCircleProgressBar;
        [SerializeField]
        private UILabel                 labelValue;

        /// <summary>
        /// Set in SetData for raid, main Mode1/Mode2 and time dungeons; for day and infinity
        /// dungeons it keeps whatever the previous data left.
        /// </summary>
        private string                  strLock;
        
        private GameObject              lockIcon;
        private GameObject              myGameObject;
        private QuestData               questData;

        protected override void Awake()
        {
            base.Awake();

            this.myGameObject = this.gameObject;
            // The lock button's first child is taken as its lock icon; SetData shows it again on
            // each call and hides it only for time dungeons.
            this.lockIcon     = btnLock.transform.GetChild( 0 ).gameObject;
        }

        private void Start()
        {
            // Handlers read questData when clicked, not when registered, so they act on whatever
            // the latest SetData stored.
            EventDelegate.Add( this.btnReady.onClick,   new EventDelegate.Callback( this.onClickBattle ) );
            EventDelegate.Add( this.btnDetail.onClick,  new EventDelegate.Callback( this.onClickDetail ) );

            // 잠금 버튼 셋! 실패시 잠금 설명 해줌
            EventDelegate.Add(this.btnLock.onClick, () => { TouchNoticeUIManager.ShowDescriptionNotice(this.strLock, null); });
        }

        public void SetActive( bool isActive )
        {
            this.myGameObject.SetActive( isActive );
        }

        public void SetData( ChapterInfoData data )
        {
            this.questData = data.questData;

            // 버튼 잠금/열림 판단 설정
            bool isLock = (true);
            {
                if (this.questData.DungeonType == QuestDungeonType.DAY_DUNGEON
                 || this.questData.DungeonType == QuestDungeonType.INFINITY_DUNGEON)
                {
                    // Day and infinity dungeons unlock only when their own quest id is in
                    // openList, and they never show stars.
                    isLock = (!data.openList.Contains(this.questData.quest_id));
                    this.goStar.SetActive(false);
                }
                else if (this.questData.DungeonType == QuestDungeonType.RAID_DUNGEON)
                {
                    // Raid rows name the chapter and stage of the prerequisite quest in the lock
                    // text, and unlock only once that prerequisite id is in clearList.
                    QuestData preRaidQuest = QuestDataManager.Instance.GetQuest(this.questData.pre_quest_id1);

                    this.strLock = LocalUtil.ToText(
                        E_LocalizeKey.A1107,
                        preRaidQuest.chapt_no,
                        preRaidQuest.stage_no);

                    isLock = (!data.clearList.Contains(this.questData.pre_quest_id1));
                    goStar.SetActive(false);
                }
                else
                {
                    // Main stages unlock when listed in openList, or when they are chapter 1 stage
                    // 1 in Mode1, so with an empty openList the first stage is still open.
                    bool isOpen_1_1 = data.openList.Contains(this.questData.quest_id);
                    bool is_1_1 =  this.questData.chapt_no == 1
                                && this.questData.stage_no == 1
                                && this.questData.quest_mode == E_QuestMode.Mode1;

                    isLock = (!isOpen_1_1 && !is_1_1);

                    this.goStar.SetActive(true);

                    if (this.questData.quest_mode == E_QuestMode.Mode1)
                    {
                        this.strLock = LocalUtil.ToText(E_LocalizeKey.A1108);
                    }
                    else if (this.questData.quest_mode == E_QuestMode.Mode2)
                    {
                        this.strLock = LocalUtil.ToText(E_LocalizeKey.A1109);
                    }
                }
            }
                      
            // 잠금 처리 관련
            this.labelOpen.gameObject.SetActive(false);
            goTimeCircle.SetActive(false);

            // The lock button is enabled only on locked rows, so only there does a tap show
            // strLock.
            goUnLock.SetActive(!isLock);
            this.btnLock.isEnabled = isLock;
            this.lockIcon.SetActive(true);

            // ->시간의 원 던전
            if (questData.DungeonType == QuestDungeonType.TIME_DUNGEON)
            {
                // Gauge fill is keys held over keys needed; for example, 3 of 5 gives 0.6 and the
                // label "3/5", while 5 of 5 gives exactly 1.0.
                int timeCircleIndex = BasisType.TIME_CIRCLE_MAIN_CHAPT.GetInt( questData.quest_id );
                bool isClear = UIManagerSingleton<WorldMapUIManager>.Instance.CharQuestInfo.IsClearTimeCircle(timeCircleIndex);
                int timeCircleCount = UIManagerSingleton<WorldMapUIManager>.Instance.CharQuestInfo.TimeCircleCount(timeCircleIndex);
                int maxCount = BasisType.TIME_CIRCLE_NEED_KEY_COUNT.GetInt(-1);

                this.timeCircleProgressBar.value = (float)timeCircleCount/(float)maxCount;
                // Stopping first keeps a single timer running, and none on a row filled again
                // with a gauge that is not cleared.
                StopCoroutine("TimeCircleTImer");

                if (this.timeCircleProgressBar.value == 1.0f)
                {
                    // A full gauge on an uncleared circle shows the A913 text; on a cleared one
                    // the gauge is emptied and the midnight countdown takes over the label.
                    if (false==isClear)
                        this.labelValue.text = LocalUtil.ToText(E_LocalizeKey.A913);
                    else
                    {
                        this.timeCircleProgressBar.value = 0.0f;
                        StartCoroutine("TimeCircleTImer");
                    }
                }
                else
                    this.labelValue.text = string.Format("{0}/{1}", timeCircleCount, maxCount);

                // For time dungeons the lock comes only from isClear and replaces the openList
                // result, so a cleared circle disables ready and detail and enables the lock
                // button with the A1166 text.
                isLock = isClear;

                this.strLock = LocalUtil.ToText(E_LocalizeKey.A1166);

                this.btnLock.isEnabled = isLock;
                this.lockIcon.SetActive(false);
                goUnLock.SetActive(false);
                goTimeCircle.SetActive(true);
            }
            // 레이아웃 설정
            useAP.transform.localPosition = (!this.goStar.activeSelf) ? new Vector3(13.0f, 0.0f, 0) : new Vector3(13.0f, -13.0f, 0);
            // 배경 설정
            this.background.color = (!isLock) ? Color.white : new Color(1f, 1f, 1f, 0.5f);
            // Locked rows get a half-transparent background and the Button07 sprite; ready and
            // detail are both disabled.
            this.btnReady.normalSprite = (!isLock) ? "Button04" : "Button07";
            this.btnReady.isEnabled = !isLock;
            this.btnDetail.isEnabled = !isLock;

            #region -> 드랍 알람

            List<QuestDropCardData> dropItemlist = QuestDataManager.Instance.GetQuestDropCardDataList(this.questData.quest_id);

            for (int i = 0; i < this.DropItemList.Count; i++)
            {
                if (i < dropItemlist.Count)
                {
                    this.DropItemList[i].SetActive(true);
                    this.DropItemList[i].SetData(dropItemlist[i].GetGiftObject());
                }
                else
                    this.DropItemList[i].SetActive(false);
            }

            #endregion

            #region -> 별 설정
            // starCountList is indexed by stage_no - 1, so stage 1 reads element 0, and stage
            // numbers must fall within the list.
            for (int i = 0; i < this.StarIconList.Count; i++)
            {
                this.StarIconList[i].SetActive((i < data.starCountList[this.questData.stage_no - 1]));
            }

            // Only main stages reach this, since they alone turned goStar on; with zero stars the
            // star group is hidden and the labelOpen text shows in its place.
            if (goStar.activeSelf)
            {
                goStar.SetActive(data.starCountList[this.questData.stage_no - 1] > 0);
                this.labelOpen.gameObject.SetActive(data.starCountList[this.questData.stage_no - 1] == 0);
            }
            #endregion

            // Redraws the name and cost text for the quest just stored.
            this.onLocalize();
        }

        /// <summary>
        /// Shows the time left until the next local midnight, refreshed each second until SetData
        /// stops it by name. At 21:30:15 it shows "2:29:45"; fields are not zero-padded, so nine
        /// seconds shows as "9".
        /// </summary>
        private IEnumerator TimeCircleTImer()
        {
            while (true)
            {
                DateTime now = DateTime.Now;
                DateTime nowDate = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                DateTime toTime = nowDate.AddDays(1);
                TimeSpan remain = toTime - now;
                labelValue.text = remain.Hours + ":" + remain.Minutes + ":" + remain.Seconds;
                yield return new WaitForSeconds(1.0f);
            }
        }

        /// <summary>
        /// The checks run in order: battle points, then action points, then the time gauge. Only if
        /// all pass are the blur and the dungeon-specific windows opened.
        /// </summary>
        private void onClickBattle()
        {
            SoundManager.Instance.PlayEffect( E_SoundPath.BtnSelect01 );

            if (this.questData.battle_point > 0 && false == CustomUtils.BPCheck(this.questData.battle_point))
                return;

            // If action points are short, a yes/no box offers the action-point shop and no window
            // opens.
            if (this.questData.action_point > 0 &&
                ActionPointManager.Instance.CurrentAP < this.questData.action_point)
            {
                MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A1124), new EventDelegate.Callback(() =>
                {
                    CashShopUIManager.CreateUI(E_ShopType.ActionPoint, E_DetailShopType.Detail01);
                }));

                return;
            }

            if (this.questData.DungeonType == QuestDungeonType.TIME_DUNGEON)
            {
                // Below 1 covers both a partly filled gauge and one that SetData reset to 0 after
                // clearing; either way a notice states the key count the chapter needs.
                if (this.timeCircleProgressBar.value < 1f)
                {
                    int timeCircleIndex = BasisType.TIME_CIRCLE_MAIN_CHAPT.GetInt(questData.quest_id);
                    int timeCircleCount = UIManagerSingleton<WorldMapUIManager>.Instance.CharQuestInfo.TimeCircleCount(timeCircleIndex);
                    int maxCount = BasisType.TIME_CIRCLE_NEED_KEY_COUNT.GetInt(-1);
                    string type = LanguageUtil.ToLanguageText(BasisType.CHAPT_TITLE_LANG_ID.GetInt(timeCircleIndex));
                    TouchNoticeUIManager.ShowDescriptionNotice(LocalUtil.ToText(E_LocalizeKey.A1167, type, maxCount), null);
                    return;
                }
            }

            WorldMapUIManager ui = UIManagerSingleton<WorldMapUIManager>.Instance;
            QuestDungeonType    dungeonType = this.questData.DungeonType;

            // The blur opens for every type, including infinity dungeons, which create their own
            // UI instead of a window here.
            ui.GetWindow<BlurWindow>().ShowWindow(true);

            if( dungeonType == QuestDungeonType.MAIN ||
                dungeonType == QuestDungeonType.RAID_DUNGEON ||
                dungeonType == QuestDungeonType.DAY_DUNGEON)
            {
                ui.GetWindow<StageInfoWindow>().ShowWindow(true);
                ui.GetWindow<StageInfoWindow>().SetData(this.questData);
            }
            else if( dungeonType == QuestDungeonType.TIME_DUNGEON)
            {
                ui.GetWindow<TimeCircleWindow>().ShowWindow(true);
                ui.GetWindow<TimeCircleWindow>().SetData(this.questData);
            }
            else if( dungeonType == QuestDungeonType.INFINITY_DUNGEON)
            {
                UIManagerBase<InfinityForest.InfinityForestUIManager>.CreateUI(null);
            }

            // Raids open the party window and party quick buttons; every other type gets the
            // assist and quick-button windows keyed by its dungeon type.
            if(questData.DungeonType == QuestDungeonType.RAID_DUNGEON)
            {
                ui.GetWindow<PartyWindow>().ShowWindow(true);
                ui.GetWindow<PartyQuickButtonWindow>().SetQuestData(this.questData);
                ui.GetWindow<PartyQuickButtonWindow>().ShowWindow(true);
            }
            else
            {
                ui.GetWindow<StageAssistWindow>().ShowWindow(true, this.questData.DungeonType);
                ui.GetWindow<QuickButtonWindow>().ShowWindow(true, this.questData.DungeonType);
            }
        }

        private void onClickDetail()
        {
            SoundManager.Instance.PlayEffect( E_SoundPath.BtnSelect01 );

            WorldMapUIManager   ui = UIManagerSingleton<WorldMapUIManager>.Instance;

            ui.GetWindow<ChapterDetailWindow>().SetDetailData( this.questData );
            ui.GetWindow<ChapterDetailWindow>().ShowWindow( true );
        }

        /// <summary>
        /// The ready label is set even before data arrives; the rest waits until SetData has stored
        /// a quest.
        /// </summary>
        protected override void onLocalize()
        {
            this.labelReady.text = LocalUtil.ToText(E_LocalizeKey.A241);

            if (null == this.questData)
                return;

            if( this.questData.DungeonType == QuestDungeonType.DAY_DUNGEON)
            {
                this.StageName.text = this.questData.QuestName;
            }
            else
            {
                // Stage numbers are padded to two digits, so stage 3 named Forest reads "03.
                // Forest"; day dungeons show the name alone.
                this.StageName.text = this.questData.stage_no.ToString( "00" ) + ". " + this.questData.QuestName;
            }

            // Action points take precedence over battle points; if neither is positive, the cost
            // label and icon keep what they showed before.
            if( this.questData.action_point > 0 )
            {
                this.useAP.text         = this.questData.action_point.ToString();
                this.readyIcon.spriteName = "Goods Icon ActionPoint";
            }
            else if( this.questData.battle_point > 0 )
            {
                this.useAP.text         = this.questData.battle_point.ToString();
                this.readyIcon.spriteName = "Goods Icon BattlePoint";
            }

            this.labelOpen.text = LocalUtil.ToText(E_LocalizeKey.A876);

            UICustomUtils.MakePixelPerfect(readyIcon, true);
        }
    }
}
