/*
 * Shows the stage result screen after a quest ends, either as a clear with character, pet,
 * mission, reward, item and time-attack panels, or as a failure. Its buttons lead to the next
 * move: town, world map, the next or previous stage, a retry, or help. A caller fills the window
 * with SetClearWindow or SetFailWindow before showing it, because showing reads the stored quest
 * and fail flag. The button handlers share two locks: isLevelUp blocks every button until the
 * experience animation ends, and isBtnClick stops a second request once a scene change or quest
 * start is under way.
 */
namespace Script.UI.StageResult
{
    using Data;
    using Data.Enum;
    using Data.Item;
    using Data.Manager;
    using Data.Quest;
    using GameSystem.Manager;
    using System;
    using System.Collections.Generic;
    using UI.Battle;
    using UI.Base;
    using UI.Common;
    using UI.LevelUp;
    using UI.WorldMap;
    using UnityEngine;

    public class StageClearWindow : WindowObject
    {
        /// <summary>
        /// 스테이지 성공 Object
        /// </summary>
        GameObject goStageClear;

        /// <summary>
        /// 스테이지 실패 Object
        /// </summary>
        GameObject goStageFailed;

        /// <summary>
        /// 재도전하기 버튼
        /// </summary>
        UIButtonHelper btnRetry;

        /// <summary>
        /// 다음단계로 버튼
        /// </summary>
        UIButtonHelper btnNextStage;

        /// <summary>
        /// 월드맵으로 버튼
        /// </summary>
        UIButtonHelper btnGoWorldMap;

        /// <summary>
        /// 마을로 버튼
        /// </summary>
        UIButtonHelper btnGoTown;

        /// <summary>
        /// 도움말 버튼
        /// </summary>
        UIButtonHelper btnHelp;

        /// <summary>
        /// 캐릭터 경험치
        /// </summary>
        UICharacterInfo characterInfo;

        /// <summary>
        /// 펫 경험치
        /// </summary>
        UIPetInfo petInfo;

        /// <summary>
        /// 미션 성공
        /// </summary>
        UIMissionInfo missionInfo;

        /// <summary>
        /// 보상 획득
        /// </summary>
        UIRewardInfo rewardInfo;

        /// <summary>
        /// 보상 아이템
        /// </summary>
        UIRewardItemInfo rewardItemInfo;

        /// <summary>
        /// 시간 경험
        /// </summary>
        UITimeAttack timeAttack;

        /// <summary>
        /// 배경
        /// </summary>
        Transform background;

        /// <summary>
        /// 버튼 클릭 유무
        /// </summary>
        bool isBtnClick = false;

        /// <summary>
        /// 성공, 실패 유무
        /// </summary>
        bool isFail;

        /// <summary>
        /// 퀘스트 
        /// </summary>
        QuestData mQuestData;

        /// <summary>
        /// 별 개수
        /// </summary>
        byte starCount = 0;

        /// <summary>
        /// 레벨업 유무
        /// </summary>
        bool isLevelUp = false;

        /// <summary>
        /// 도움말 버튼 클릭
        /// </summary>
        public Action onClickedHelp { get; set; }

        /// <summary>
        /// Looks up each child widget by name and wires the five buttons. It also subscribes to
        /// StageManager's quest-start result so a rejected start can unlock the buttons again;
        /// destroy removes that subscription. If no StageManager exists at this moment, no
        /// subscription is made.
        /// </summary>
        protected override void init()
        {
            goStageClear = GetUIContainer.Get<Transform>("tf_StageClear").gameObject;
            goStageFailed = GetUIContainer.Get<Transform>("tf_StageFailed").gameObject;
            btnRetry = GetUIContainer.Get<UIButtonHelper>("btnRetry");
            btnNextStage = GetUIContainer.Get<UIButtonHelper>("btnNextStage");
            btnGoWorldMap = GetUIContainer.Get<UIButtonHelper>("btnGoWorldMap");
            btnGoTown = GetUIContainer.Get<UIButtonHelper>("btnGoTown");
            btnHelp = GetUIContainer.Get<UIButtonHelper>("BtnHelp");
            characterInfo = GetUIContainer.Get<UICharacterInfo>("characterInfo");
            petInfo = GetUIContainer.Get<UIPetInfo>("petInfo");
            missionInfo = GetUIContainer.Get<UIMissionInfo>("missionInfo");
            rewardInfo = GetUIContainer.Get<UIRewardInfo>("rewardInfo");
            rewardItemInfo = GetUIContainer.Get<UIRewardItemInfo>("rewardItemInfo");
            timeAttack = GetUIContainer.Get<UITimeAttack>("timeAttack");
            background = GetUIContainer.Get<Transform>("background");

            EventDelegate.Add(btnRetry.onClick, onClickedBtnRetry);
            EventDelegate.Add(btnNextStage.onClick, onClickedBtnNextStage);
            EventDelegate.Add(btnGoWorldMap.onClick, onClickedBtnWorldMap);
            EventDelegate.Add(btnGoTown.onClick, onClickedBtnGoTown);
            EventDelegate.Add(btnHelp.onClick, onClickedBtnHelp);

            if (NonCreateSingleton<StageManager>.Instance != null)
            {
                NonCreateSingleton<StageManager>.Instance.OnReceiveQuestStart += onReceiveMissionStart;
            }
        }

        protected override void destroy()
        {
            if (NonCreateSingleton<StageManager>.Instance != null)
            {
                NonCreateSingleton<StageManager>.Instance.OnReceiveQuestStart -= onReceiveMissionStart;
            }
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // Plays the failure or clear sound, then builds the panels. The fail flag must
                // already be set by SetClearWindow or SetFailWindow before the window is shown.
                _playEffect(isFail ? E_SoundPath.S6 : E_SoundPath.S5);
                updateWindow();
            }
        }

        protected override void onLocalize()
        {
            // Only the retry and town labels are fixed here; the next-stage label depends on
            // isFail, so updateButton sets it.
            btnRetry.LocalKey = E_LocalizeKey.A318;
            btnGoTown.LocalKey = E_LocalizeKey.A320;
            updateButton();
        }

        /// <summary>
        /// 마을로 이동 버튼을 눌렀을 시
        /// </summary>
        void onClickedBtnGoTown()
        {
            // While a level-up is pending, as detected in SetClearWindow, this button and every
            // other one is ignored. The experience animation's end callback clears the flag.
            if (isLevelUp == true)
            {
                return;
            }

            if (isBtnClick == true)
            {
                return;
            }

            // Locks all buttons before loading, so a second tap cannot start another scene change.
            isBtnClick = true;
            // The result UI is destroyed from the fade-in-end callback rather than immediately, so
            // it remains until the loading fade has finished.
            LoadingManager.OnFadeInEnd += () =>
            {
                UIManagerSingleton<StageResultUIManager>.DestroyUI();
            };
            // Leaving from a failure counts as giving up. The multi dungeon is told so and the
            // quest manager is flagged, each only if that manager exists.
            if (isFail == true)
            {
                if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
                {
                    NonCreateSingleton<MultiDungeonManager>.Instance.SetDungeonGiveUp();
                }

                if (NonCreateSingleton<QuestManager>.Instance != null)
                {
                    NonCreateSingleton<QuestManager>.Instance.IsMisisonGiveUp = true;
                }
            }


            LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut);
        }

        /// <summary>
        /// 도움말 버튼을 눌렀을 시
        /// </summary>
        void onClickedBtnHelp()
        {
            if (isLevelUp == true)
            {
                return;
            }

            // Help has no click lock and no sound; it only invokes the handler the owner assigned
            // to onClickedHelp.
            onClickedHelp.Execute();
        }

        /// <summary>
        /// 월드맵 버튼을 눌렀을 시
        /// </summary>
        void onClickedBtnWorldMap()
        {
            if (isLevelUp == true)
            {
                return;
            }

            // The select sound plays even for a repeated click, since the lock check comes after
            // it.
            _playEffect(E_SoundPath.BtnSelect01);

            if (isBtnClick == true)
            {
                return;
            }

            // The lock is set before StartQuest so further clicks are ignored, and the callback
            // destroys the result UI once the quest manager answers. With no QuestManager, the
            // lock stays set and nothing else happens.
            isBtnClick = true;
            if (NonCreateSingleton<QuestManager>.Instance != null)
            {
                NonCreateSingleton<QuestManager>.Instance.StartQuest((instance) =>
                {
                    UIManagerSingleton<StageResultUIManager>.DestroyUI();
                });
            }
        }

        /// <summary>
        /// 다음 스테이지 버튼을 눌렀을 시
        /// </summary>
        void onClickedBtnNextStage()
        {
            if (isLevelUp == true)
            {
                return;
            }

            _playEffect(E_SoundPath.BtnSelect01);

            if (isBtnClick == true)
            {
                return;
            }

            // The same button serves both outcomes: after a failure it starts the previous quest
            // (label A733), and after a clear it starts the next one (label A319). The lock is set
            // only when a quest was actually started; otherwise a notice is shown and the button
            // stays usable.
            if (isFail == true)
            {
                if (StartPrevMission() == true)
                {
                    isBtnClick = true;
                }
                else
                {
                    LocalUtil.ShowNotice(E_LocalizeKey.A734);
                }
            }
            else
            {
                if (StartNextMission() == true)
                {
                    isBtnClick = true;
                }
                else
                {
                    LocalUtil.ShowNotice(E_LocalizeKey.A601);
                }
            }
        }

        /// <summary>
        /// 재도전하기 버튼을 눌렀을 시
        /// </summary>
        void onClickedBtnRetry()
        {
            if (isLevelUp == true)
            {
                return;
            }

            _playEffect(E_SoundPath.BtnSelect01);

            if (isBtnClick == true)
            {
                return;
            }

            // RestartMission sets isBtnClick once a restart is under way: not for the time dungeon,
            // which only shows a notice, nor when the raid's battle point check fails.
            RestartMission();
        }

        /// <summary>
        /// 미션 리셋 살패 했을 때 버튼 올려주기
        /// </summary>
        void onReceiveMissionStart(bool isSuccess)
        {
            // StageManager raises this after a quest start request. A failed start releases the
            // lock so the player can choose again; a success leaves it set.
            if (isSuccess == false)
            {
                isBtnClick = false;
            }
        }

        /// <summary>
        /// 스테이지 클리어 윈도우 데이터 셋팅
        /// </summary>
        public void SetClearWindow(QuestData mQuestData, List<DGiftObject> cardRewardList, List<DGiftObject> stageRewardList, int addExp, int addGold,
                                    int preCharLevel, int preCharExp, int prePetLevel, int prePetExp, List<int> bonusExpList, List<int> bonusGoldList, int dia, byte starCount)
        {
            // Stores the quest and star count for updateWindow and marks the result as a clear.
            // Nothing is drawn until the window is shown.
            this.mQuestData = mQuestData;
            this.starCount = starCount;
            this.isFail = false;

            // Compares the saved player level with the level from before the stage: a previous
            // level of 4 and a saved level of 5 set isLevelUp. Without player data the level is
            // taken as 1, so a level-up is then seen only if preCharLevel is below 1.
            int playerLevel = SaveDataManager.IsPlayerData == true ? SaveDataManager.Instance.m_PlayerLevel : 1;
            isLevelUp = preCharLevel < playerLevel;

            // The character and pet panels get the level and experience from before the stage.
            // Gold, experience, both bonus lists and dia go to the reward panel, and card and
            // stage rewards go to the item panel.
            characterInfo.SetData(preCharLevel, preCharExp);
            petInfo.SetData(prePetLevel, prePetExp);
            rewardInfo.SetData(addGold, bonusGoldList, addExp, bonusExpList, dia);
            rewardItemInfo.SetData(cardRewardList, stageRewardList);
        }

        /// <summary>
        /// 스테이지 실패 윈도우 데이터 셋팅
        /// </summary>
        public void SetFailWindow(QuestData mQuestData)
        {
            // A failure stores only the quest and sets isFail; no reward, level or star data is
            // passed.
            this.mQuestData = mQuestData;
            this.isFail = true;
        }

        /// <summary>
        /// 윈도우 업데이트
        /// </summary>
        void updateWindow()
        {
            // Without a quest, the error is logged and nothing on the window is updated, including
            // the clear and failed headers.
            if (mQuestData == null)
            {
                Constants.LogError("questData is Null");
                return;
            }

            // Hidden stages and time dungeons offer no retry or next stage. Both buttons and their
            // parent objects are hidden, and the town button's parent is moved to its local
            // origin.
            if (mQuestData.DungeonType == QuestDungeonType.HIDDEN_STAGE
                || mQuestData.DungeonType == QuestDungeonType.TIME_DUNGEON)
            {
                btnRetry.SetActive(false);
                btnNextStage.SetActive(false);

                GetUIContainer.Get<UIButtonHelper>(E_UIButtonHelper_Id.btnRetry.ToString()).transform.parent.gameObject.SetActive(false);
                GetUIContainer.Get<UIButtonHelper>(E_UIButtonHelper_Id.btnNextStage.ToString()).transform.parent.gameObject.SetActive(false);

                GetUIContainer.Get<UIButtonHelper>(E_UIButtonHelper_Id.btnGoTown.ToString()).transform.parent.localPosition = Vector3.zero;
            }

            // The help button appears only for MAIN dungeon quests.
            btnHelp.SetActive(mQuestData.DungeonType == QuestDungeonType.MAIN);

            // Any open message box on the battle settings window is closed so it does not remain
            // over the result screen.
            if (UIManagerSingleton<BattleUIManager>.IsCreated == true)
            {
                UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleSettingWindow>().CloseMessageBox();
            }

            // Assigned on every show. When the character experience animation ends, the level-up
            // lock is released and the level-up UI is created.
            characterInfo.ExpAni.OnExpAnimationEnd = () =>
            {
                isLevelUp = false;
                UIManagerBase<LevelUpUIManager>.CreateUI();
            };

            // Every panel gets the fail flag. The time-attack panel also gets starCount, which
            // holds whatever SetClearWindow last stored, or 0 by default.
            characterInfo.ShowUI(isFail);
            petInfo.ShowUI(isFail);
            missionInfo.ShowUI(isFail);
            rewardInfo.ShowUI(isFail);
            rewardItemInfo.ShowUI(isFail);
            timeAttack.ShowUI(isFail, starCount);

            // On a failure the background is moved to the world origin.
            if (isFail == true)
            {
                background.position = Vector3.zero;
            }

            updateButton();
            // Exactly one of the clear and failed headers is active.
            CustomUtils.SetActive(goStageClear, !isFail);
            CustomUtils.SetActive(goStageFailed, isFail);
        }

        /// <summary>
        /// 버튼 업데이트
        /// </summary>
        void updateButton()
        {
            // Called from both onLocalize and updateWindow, so the label follows isFail after a
            // language change too.
            btnNextStage.LocalKey = isFail == true ? E_LocalizeKey.A733 : E_LocalizeKey.A319;
        }

        /// <summary>
        /// 다음 미션 시작
        /// </summary>
        bool StartNextMission()
        {
            // Returns false, and the caller then shows a notice, when there is no quest, the
            // dungeon type has no next stage, or the data manager finds no following quest. On
            // true, the current stage map is removed and the next quest is started by id; the
            // result UI itself is not destroyed here.
            if (mQuestData == null)
            {
                Constants.LogError("questData is Null");
                return false;
            }

            if (mQuestData.DungeonType.HasNext == false)
            {
                return false;
            }

            QuestData nextQuest = NonCreateSingleton<QuestDataManager>.Instance.GetNextQuest(mQuestData);
            if (nextQuest == null)
            {
                return false;
            }

            destoryStageMap();
            if (NonCreateSingleton<QuestManager>.Instance != null)
            {
                NonCreateSingleton<QuestManager>.Instance.StartCustomQuest(nextQuest.quest_id);
            }

            return true;
        }

        /// <summary>
        /// 이전 미션 시작
        /// </summary>
        public bool StartPrevMission()
        {
            // Works like StartNextMission but uses GetPrevQuest. It still requires the dungeon
            // type's HasNext to be true.
            if (mQuestData == null)
            {
                Constants.LogError("questData is Null");
                return false;
            }

            if (mQuestData.DungeonType.HasNext == false)
            {
                return false;
            }

            QuestData nextQuest = NonCreateSingleton<QuestDataManager>.Instance.GetPrevQuest(mQuestData);
            if (nextQuest == null)
            {
                return false;
            }

            destoryStageMap();
            if (NonCreateSingleton<QuestManager>.Instance != null)
            {
                NonCreateSingleton<QuestManager>.Instance.StartCustomQuest(nextQuest.quest_id);
            }

            return true;
        }

        /// <summary>
        /// 미션 재시작
        /// </summary>
        public void RestartMission()
        {
            // Each dungeon type restarts differently. A raid checks battle points and then asks
            // the multi dungeon manager to leave the daily dungeon before restarting. A time
            // dungeon only shows a notice. An infinity dungeon restarts the infinity forest, and
            // every other type restarts the same quest id.
            if (mQuestData == null)
            {
                Constants.LogError("questData is Null");
                return;
            }

            if (mQuestData.DungeonType == QuestDungeonType.RAID_DUNGEON)
            {
                if (CustomUtils.BPCheck(mQuestData.battle_point) == false)
                {
                    return;
                }

                if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
                {
                    // The lock is set before the request because the answer arrives later through
                    // the callback.
                    isBtnClick = true;
                    NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily((isSuccess, sfsObject, rCode) =>
                    {
                        // The buttons are locked while the request is pending and unlocked
                        // again if the server rejects the exit request.
                        Constants.LogError("마을 이동 확인 필요 => destroyStageMap");
                        // On success the map is removed, the raid quest is restarted with the
                        // stored quest, and the battle UI is destroyed.
                        if (isSuccess == true)
                        {
                            destoryStageMap();
                            if (NonCreateSingleton<QuestManager>.Instance != null)
                            {
                                NonCreateSingleton<QuestManager>.Instance.StartRaidQuest(mQuestData);
                            }
                            UIManagerSingleton<BattleUIManager>.DestroyUI();
                        }

                        if (isSuccess == false)
                        {
                            isBtnClick = false;
                        }
                    });
                }
            }
            else if (mQuestData.DungeonType == QuestDungeonType.TIME_DUNGEON)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A1166);
            }
            else if (mQuestData.DungeonType == QuestDungeonType.INFINITY_DUNGEON)
            {
                // The map goes before the infinity forest starts and the battle UI is destroyed
                // after it; the lock is set at the end of the same click.
                destoryStageMap();

                if (NonCreateSingleton<QuestManager>.Instance != null)
                {
                    NonCreateSingleton<QuestManager>.Instance.StartInfinityForest();
                }

                UIManagerSingleton<BattleUIManager>.DestroyUI();
                isBtnClick = true;
            }
            else
            {
                isBtnClick = true;
                destoryStageMap();
                if (NonCreateSingleton<QuestManager>.Instance != null)
                {
                    NonCreateSingleton<QuestManager>.Instance.StartCustomQuest(mQuestData.quest_id);
                }
            }
        }

        /// <summary>
        /// 스테이지 맵 제거
        /// </summary>
        void destoryStageMap()
        {
            // The town music starts even when the quest is missing and the rest of this method is
            // skipped.
            playTownBGM();

            if (mQuestData == null)
            {
                Constants.LogError("questData is Null");
                return;
            }

            // Finds the stage map by a name built from the chapter and stage numbers padded to two
            // digits: chapter 3, stage 7 gives Ch03_S07. If no object matches, only the effect
            // pool is cleared.
            GameObject go = GameObject.Find(string.Format("Ch{0:00}_S{1:00}", mQuestData.chapt_no, mQuestData.stage_no));
            if (go)
            {
                GameObject.Destroy(go);
            }

            if (EffectPoolManager.Instance != null)
            {
                EffectPoolManager.Instance.Clear();
            }
        }

        /// <summary>
        /// 마을 BGM 플레이
        /// </summary>
        void playTownBGM()
        {
            // Without a sound manager the music is left unchanged and no error is raised.
            if (SoundManager.Instance == null)
            {
                return;
            }

            SoundManager.Instance.PlayTownBGM();
        }
    }
}
