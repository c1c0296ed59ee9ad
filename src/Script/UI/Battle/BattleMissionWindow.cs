/*
 * Presents three mission conditions (an HP limit, a hit count and a fever limit) first as a timed
 * info button and then as a mission icon. SetMissionInfo stores the limits and localizes the
 * labels. ShowMissionInfo copies those labels into the button text and starts the sequence. The
 * button plays its appear animation and is then enabled. It hides after 3 seconds, or at once when
 * clicked, and plays its disappear animation while the icon pops in with an elastic scale. After
 * that, onFinishedInfoAni is invoked. isMissionInfo records whether the icon group is visible, and
 * showing the window reapplies it.
 */
using UnityEngine;
using System.Collections;
using System.Text;

namespace Script.UI.Battle
{
    public class BattleMissionWindow : Script.UI.Base.WindowObject
    {
        // 외부 접근하는 이벤트 추가.
        //+++++++++++++++++++++++++++++++++++++++++++++
        public System.Action onFinishedInfoAni
        {
            // Callback run at the very end of the hide sequence, after the button is deactivated.
            get;
            set;
        }
        //+++++++++++++++++++++++++++++++++++++++++++++
        private const string ApeearAni = "Mission Inform Appear";
        private const string DisapeearAni = "Mission Inform Disappear";
        private EaseUtil mEaseUtil = new EaseUtil();

        private Transform tf_Mission;
        private UISprite ballonBox;
        private UILabel labelMission01;
        private UILabel labelMission02;
        private UILabel labelMission03;
        private Script.UI.Common.UIButtonHelper btnInfo;
        private Animation aniInfo;
        private GameObject goMission;

        /// <summary>
        /// Set by SetMissionInfo; the labels show zero until then.
        /// </summary>
        private int limitFever = 0;
        private int limitHP = 0;
        private int limitHitCount = 0;

        private bool isMissionInfo = false;
        protected override void init()
        {
            tf_Mission = GetUIContainer.Get<Transform>("mission");
            ballonBox = GetUIContainer.Get<UISprite>("ballonBox");
            labelMission01 = GetUIContainer.Get<UILabel>("labelMission01");
            labelMission02 = GetUIContainer.Get<UILabel>("labelMission02");
            labelMission03 = GetUIContainer.Get<UILabel>("labelMission03");
            btnInfo = GetUIContainer.Get<Script.UI.Common.UIButtonHelper>("btnInfo");
            aniInfo = GetUIContainer.Get<Animation>("aniInfo");
            goMission = tf_Mission.gameObject;

            // 버튼 이벤트.
            EventDelegate.Add(btnInfo.onClick, onClickedBtnInfo);

            // 윈도우 숨김.
            // 실제 미쓩 숨김은 overrideShowWindow
            InitWindow();
        }
        protected override void destroy()
        {
        }
        protected override void overrideShowWindow(bool show)
        {
            // Only showing reapplies the icon state; hiding needs nothing because the whole window
            // goes away.
            if (show)
            {
                updateWindow();
            }

        }
        protected override void onLocalize()
        {
            // Integer division: an HP limit of 75 displays as 7.
            int criterionHP = limitHP / 10;
            labelMission01.text = LocalUtil.ToText( Data.Enum.E_LocalizeKey.A724, criterionHP);
            labelMission02.text = LocalUtil.ToText( Data.Enum.E_LocalizeKey.A725, limitHitCount);
            labelMission03.text = LocalUtil.ToText( Data.Enum.E_LocalizeKey.A1092, limitFever);
        }

        #region 버튼 정보
        private void onClickedBtnInfo()
        {
            // A click cancels the pending 3-second hide and restarts the hide with no delay.
            StopCoroutine("hideMissionInfo");
            StartCoroutine("hideMissionInfo", 0f);
        }

        #endregion 버튼 정보
        #region 미션 관련 함수 및 코루틴
        /// <summary>
        /// 미션 정보 초기화, 숨김.
        /// </summary>
        public void InitWindow()
        {
            // Hides both the info button and the icon group.
            btnInfo.SetActive(false);
            isMissionInfo = false;
            updateWindow();
        }

        /// <summary>
        /// 힌트 연출.
        /// </summary>
        public void ShowMissionInfo()
        {
            // 버튼 문구 추가.
            StringBuilder builder = new StringBuilder();
            // Produces three numbered lines, "1. ", "2. " and "3. ", each followed by its label's
            // current text.
            builder.Append( "1. " ).Append( labelMission01.text );
            builder.AppendLine().Append( "2. " ).Append( labelMission02.text );
            builder.AppendLine().Append( "3. " ).Append( labelMission03.text );
            btnInfo.ButtonText = builder.ToString();

            // Restarts the sequence if one is already running.
            StopCoroutine("showMissionInfo");
            StartCoroutine("showMissionInfo");
        }

        private void showMissionIcon()
        {
            // The icon group becomes visible as the button starts to disappear.
            isMissionInfo = true;
            updateWindow();
            StartCoroutine("showIcon", 1f);
        }
        public void SetMissionInfo(int limitFever, int limitHP, int limitHitCount)
        {
            this.limitFever = limitFever;
            this.limitHP = limitHP;
            this.limitHitCount = limitHitCount;
            // Refreshes the labels right away with the new limits.
            onLocalize();
        }
        #endregion

        private void updateWindow()
        {
            CustomUtils.SetActive(goMission, isMissionInfo);
        }

        IEnumerator showMissionInfo()
        {
            btnInfo.SetActive(true);
            // The button stays disabled during the appear animation, so a click cannot start the
            // hide early.
            btnInfo.isEnabled = false;
            aniInfo.Play(ApeearAni);

            while (aniInfo.isPlaying)
            {
                yield return null;
            }
            btnInfo.isEnabled = true;
            // Schedules the automatic hide 3 seconds after the button becomes clickable.
            StartCoroutine("hideMissionInfo", 3f);
        }
        IEnumerator hideMissionInfo(float time)
        {
            // A zero delay, as passed by a click, skips the wait entirely.
            if (time > 0)
            {
                yield return new WaitForSeconds(time);
            }

            btnInfo.isEnabled = false; // 비 활성화.
            aniInfo.Play(DisapeearAni);
            // The icon pop runs alongside the disappear animation.
            showMissionIcon();

            while (aniInfo.isPlaying)
            {
                yield return null;
            }

            //원상복구
            btnInfo.SetActive(false);
            CustomUtils.Execute( onFinishedInfoAni );
        }
        IEnumerator showIcon( float AniSpeed  )
        {
            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0;
            float percentage = 0;
            float timeRate = 1f / AniSpeed;

            // Scale eases from 0 to 1 over AniSpeed seconds of real time. Elastic easing
            // overshoots past 1 along the way.
            float start = 0f;
            float end = 1f;

            Vector3 vec = Vector3.zero;
            while( percentage < 1.0f )
            {
                runningTime = Time.realtimeSinceStartup - lastRealTime;
                percentage = runningTime * timeRate;

                float scale = mEaseUtil.EaseFunc( iTween.EaseType.easeInOutElastic ).Invoke( start, end, percentage );

                vec.x = scale;
                vec.y = scale;
                tf_Mission.localScale = vec;

                yield return null;
            }

            // Snaps to full size so the icon does not keep the last eased value.
            tf_Mission.localScale = Vector3.one;
        }

    }
}
