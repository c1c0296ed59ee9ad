/*
 * Singleton for the battle HUD. Init shows the standard battle windows, caches the start-animation
 * widgets, configures the windows for the current dungeon type and hooks the boss-cutscene event.
 * PlayStartAni either runs startAni directly or, for hard missions, lets the mission window's info
 * animation call it when finished. startAni then plays an infinity wave intro, a run-up, or the
 * plain start animation, and the start or wave animation fires onFinishedAni once. Raids use a
 * separate countdown coroutine that pauses the player, and each non-town scene load re-runs
 * initBattleUI.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using System;
using System.Collections;
using UnityEngine;

namespace Script.UI.Battle
{
    public class BattleUIManager : UIManagerSingleton<BattleUIManager>
    {
        /// <summary>
        /// Clip names played on aniStart; HardMissionStartAni is also the clip played by the
        /// infinity wave and round Animation components.
        /// </summary>
        const string MissionStartAni = "MissionStartAni";
        const string HardMissionStartAni = "HardMissionStartAni";

        /// <summary>
        /// A one-shot callback, run and cleared at the end of StartAni or InfinityWaveAni;
        /// InfinityRoundAni never runs it.
        /// </summary>
        public Action onFinishedAni { get; set; }

        BattleMissionWindow mBattleMissionWindow;
        Animation aniStart;
        Animation infinityWaveAniStart;
        Animation infinityRoundAniStart;
        GameObject goStart;
        /// <summary>
        /// Set by PlayStartAni and read later by StartAni to choose its clip.
        /// </summary>
        bool isHardMission = false;

        TweenPosition tweenLetsGo;
        TweenPosition tweenCountdown;
        GameObject letsGo;
        GameObject raidStart;


        UILabel labelCountDown;
        UILabel labelWaveCount;
        UILabel labelRoundCount;

        protected override void init()
        {
            GetWindow<BattleSkillWindow>().ShowWindow(true);
            GetWindow<BattlePotionWindow>().ShowWindow(true);
            GetWindow<BattleComboWindow>().ShowWindow(true);
            GetWindow<BattleBuffWindow>().ShowWindow(true);
            GetWindow<BattleGainInfoWindow>().ShowWindow(true);
            mBattleMissionWindow = GetWindow<BattleMissionWindow>();
            mBattleMissionWindow.ShowWindow(true);
            GetWindow<BattleSettingWindow>().ShowWindow(true);
            GetWindow<BattleHitWindow>().ShowWindow(true);

            tweenLetsGo = GetUIContainer.Get<TweenPosition>("tweenLetsGo");
            tweenCountdown = GetUIContainer.Get<TweenPosition>("tweenLabelCountdown");
            labelCountDown = GetUIContainer.Get<UILabel>("labelCountdown");
            labelWaveCount = GetUIContainer.Get<UILabel>("labelWaveCount");
            labelRoundCount = GetUIContainer.Get<UILabel>("labelRountCount");
            letsGo = GetUIContainer.Get<Transform>("letsGo").gameObject;
            raidStart = GetUIContainer.Get<Transform>("RaidStart").gameObject;

            aniStart = GetUIContainer.Get<Animation>("aniStart");
            goStart = aniStart.gameObject;

            infinityWaveAniStart = GetUIContainer.Get<Animation>("infinityStartAni");
            infinityRoundAniStart = GetUIContainer.Get<Animation>("infinityRountAni");
            // For hard missions, the mission window calls startAni when its info animation
            // finishes.
            mBattleMissionWindow.onFinishedInfoAni = startAni;

            // Runs after the windows above are fetched because it configures three of them.
            initBattleUI();

            if (StageManager.Instance != null)
            {
                // Subscribed only when a StageManager exists; destroy removes it under the same
                // check.
                StageManager.Instance.onBossCutScene += onBossCutScene;
            }

            // Both start animations stay hidden until played; each coroutine shows its object and
            // hides it again.
            CustomUtils.SetActive(goStart, false);
            CustomUtils.SetActive(infinityWaveAniStart.gameObject, false);
        }

        protected override void destroy()
        {
            if (StageManager.Instance != null)
            {
                StageManager.Instance.onBossCutScene -= onBossCutScene;
            }
        }

        protected override void __setVisible(bool visible)
        {
        }

        /// <summary>
        /// Unity message on scene load. A town load destroys the UI and returns without running
        /// initBattleUI.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            if (LoadingManager.LevelIsTown)
            {
                DestroyUI(null);
                return;
            }
            initBattleUI();
        }



        private void initBattleUI()
        {
            // League levels always use LEAGUE, and non-league stages without quest data fall back
            // to MAIN, so curType is never null below.
            QuestDungeonType curType = null;
            if (StageManager.Instance.mQuestData != null)
                curType = StageManager.Instance.mQuestData.DungeonType;

            if (LoadingManager.LevelIsLeague)
            {
                curType = QuestDungeonType.LEAGUE;
            }
            else if (curType == null)
            {
                curType = QuestDungeonType.MAIN;
            }

            // Every window flag comes from the chosen dungeon type's properties.
            GetWindow<BattleSettingWindow>().InitSettingWindow(curType, curType.IsAutoAttack, curType.IsAutoPotion, curType.IsToggleCamera, curType.IsQuarterView);
            GetWindow<BattlePotionWindow>().InitPotionWindow(curType.IsPotion, curType.IsFever);
            GetWindow<BattleGainInfoWindow>().InitGainInfoWindow(curType);
        }

        private void onBossCutScene(bool isBossCutScene)
        {
            // Only the setting, mission, potion, skill and accompany windows follow the cutscene;
            // combo, buff, gain-info and hit windows stay as they are.
            bool isNotCut = !isBossCutScene;
            GetWindow<BattleSettingWindow>().ShowWindow(isNotCut);
            GetWindow<BattleMissionWindow>().ShowWindow(isNotCut);
            GetWindow<BattlePotionWindow>().ShowWindow(isNotCut);
            GetWindow<BattleSkillWindow>().ShowWindow(isNotCut);
            GetWindow<BattleAccompanyWindow>().ShowWindow(isNotCut);
        }

        public void InitWindow()
        {
            mBattleMissionWindow.InitWindow();
        }

        public void PlayStartAni(bool isHardMission)
        {
            this.isHardMission = isHardMission;
            if (isHardMission)
                mBattleMissionWindow.ShowMissionInfo();
            else
                startAni();
        }

        public void PlayRaidStartAni()
        {
            // The player stays paused through the 3, 2, 1 countdown, is released at "let's go"
            // about three seconds in, and raidStart hides one second later.
            CharacterManager.Instance.PlayerPause();
            raidStart.SetActive(true);
            StartCoroutine(playRaidStart());
        }

        private IEnumerator playRaidStart()
        {
            tweenCountdown.ResetToBeginning();
            tweenLetsGo.ResetToBeginning();

            // A single WaitForSeconds instance is reused for every one-second step.
            var wait = new WaitForSeconds(1f);
            
            labelCountDown.text = "3";
            tweenCountdown.PlayForward();
            yield return wait;
            labelCountDown.text = "2";
            // Each digit resets the tween first so its motion replays from the start.
            tweenCountdown.ResetToBeginning();
            tweenCountdown.PlayForward();
            yield return wait;
            labelCountDown.text = "1";
            tweenCountdown.ResetToBeginning();
            tweenCountdown.PlayForward();
            yield return wait;

            tweenCountdown.ResetToBeginning();
            tweenLetsGo.PlayForward();
             CharacterManager.Instance.PlayerPause(false);
            yield return wait;
            raidStart.SetActive(false);
        }

        private void startAni()
        {
            // Priority: an existing InfinityForestManager gets the wave-1 intro, then a tagged
            // StartPosition gets the run-up, otherwise the plain start animation plays.
            GameObject startPosition = GameObject.FindWithTag("StartPosition");
            if (InfinityForestManager.Instance != null)
            {
                InfinityWave(1);
            }
            else if (startPosition)
            {
                // Started by name, so StopCoroutine with the same string could halt it.
                StartCoroutine("C_PlayRunUp", startPosition);
            }
            else
            {
                StartCoroutine("StartAni");
            }
        }

        private IEnumerator C_PlayRunUp(GameObject startPosition)
        {
            var startTran = startPosition.transform;
            // The player runs from StartPosition to PlayerPosition at its own height, while the
            // PlayerPosition object slides from its original height to the player's height.
            var endTran = GameObject.FindWithTag("PlayerPosition").transform;

            Vector3 startPos = startTran.position;
            Vector3 endPos = endTran.position;
            Vector3 startPos2 = endTran.position;
            Vector3 endPos2 = endTran.position;

            Transform playerTran = CharacterManager.Instance.PlayerTransform;
            PlayerAnimation playerAnim = CharacterManager.Instance.m_PlayerAnimation;

            startPos.y = playerTran.position.y;
            endPos.y = playerTran.position.y;
            endPos2.y = playerTran.position.y;

            float timer = 0f;
            const float duration = 1f;
            // With duration 1 the timer reaches 1 after about one second; Vector3.Lerp clamps t,
            // so an overshoot like 1.02 lands exactly on the end point.
            float invDuration = 1f / duration;

            playerAnim.PlayRunUp();
            while (timer < 1f)
            {
                yield return null;
                timer += Time.deltaTime * invDuration;
                playerTran.position = Vector3.Lerp(startPos, endPos, timer);
                endTran.position = Vector3.Lerp(startPos2, endPos2, timer);
            }

            playerAnim.StopRunUp();
            // After the run the camera follows the player and the start animation begins; the
            // loading screen hides 0.5 seconds later, while that animation plays.
            CameraEffect.ChangeTarget(playerTran);
            StartCoroutine("StartAni");

            yield return new WaitForSeconds(0.5f);
            LoadingManager.IsVisible = false;
        }

        private IEnumerator StartAni()
        {
            CustomUtils.SetActive(goStart, true);

            // Non-hard missions play MissionStartAni, and hard missions play HardMissionStartAni.
            aniStart.Play((!isHardMission) ? MissionStartAni : HardMissionStartAni);
            while (aniStart.isPlaying)
            {
                yield return null;
            }

            CustomUtils.SetActive(goStart, false);

            CustomUtils.Execute(onFinishedAni);
            // Cleared after running so a later animation cannot fire the same callback again.
            onFinishedAni = null;
        }

        public void InfinityWave(int wave)
        {
            StartCoroutine(InfinityWaveAni(wave));
        }

        private IEnumerator InfinityWaveAni(int wave)
        {
            CustomUtils.SetActive(infinityWaveAniStart.gameObject, true);
            labelWaveCount.text = wave.ToString();

            infinityWaveAniStart.Play(HardMissionStartAni);
            while (infinityWaveAniStart.isPlaying)
            {
                yield return null;
            }
            CustomUtils.SetActive(infinityWaveAniStart.gameObject, false);

            CustomUtils.Execute(onFinishedAni);
            onFinishedAni = null;
        }

        public void InfinityRound(int round)
        {
            StartCoroutine(InfinityRoundAni(round));
        }

        /// <summary>
        /// Same flow as the wave intro but with the round label, and it never runs onFinishedAni.
        /// </summary>
        private IEnumerator InfinityRoundAni(int round)
        {
            CustomUtils.SetActive(infinityRoundAniStart.gameObject, true);
            labelRoundCount.text = round.ToString();

            infinityRoundAniStart.Play(HardMissionStartAni);
            while (infinityRoundAniStart.isPlaying)
            {
                yield return null;
            }
            CustomUtils.SetActive(infinityRoundAniStart.gameObject, false);
        }



        protected override void onBackKey()
        {
            // The back key acts as the settings button of the battle setting window.
            GetWindow<BattleSettingWindow>().OnClickedBtnSetting();
        }
    }
}
