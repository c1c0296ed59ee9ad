/*
 * Shows the player's current VIP level, experience progress and a countdown until experience can
 * next be gained. Start subscribes to the manager's level and exp events and draws both once with
 * current values, and OnDestroy removes those subscriptions. The countdown runs as a coroutine
 * that the owning window must start through StartCheckTime, since nothing here starts it.
 */
using System.Collections;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using UnityEngine;
using Script.UI.Base;

namespace Script.UI.VIP.Sub
{
    public class MyVIPInfo : BaseLocalizeLabel
    {
        [SerializeField]
        private UILabel labelVIPLevel;
        [SerializeField]
        private UILabel labelCumulativeTime;
        [SerializeField]
        private UILabel labelMyExp;
        [SerializeField]
        private UILabel labelNeedExp;
        [SerializeField]
        private UILabel labelMyExpValue;
        [SerializeField]
        private UILabel labelNeedExpValue;
        [SerializeField]
        private UIProgressBar progressBar;
        [SerializeField]
        private UILabel labelNextLevel;
        [SerializeField]
        private UILabel labelPercent;

        /// <summary>
        /// Read from the manager on every access; 0 when there is no manager, which the countdown
        /// shows as time already passed.
        /// </summary>
        private long remainTime
        {
            get { return VIPManager.Instance != null ? VIPManager.Instance.ExpGetAbleTime : 0L; }
        }

        private void Start()
        {
            if (VIPManager.Instance != null)
            {
                VIPManager.Instance.onUpdateVIPLevel += this.onUpdateVIPLevel;
                VIPManager.Instance.onUpdateVIPExp += this.onUpdateVIPExp;
            }

            int myVIPLevel = VIPManager.Instance != null ? VIPManager.Instance.VIPLevel : 0;
            int myVIPExp = VIPManager.Instance != null ? VIPManager.Instance.VIPExp : 0;
            this.onUpdateVIPLevel(myVIPLevel);
            this.onUpdateVIPExp(myVIPExp);
        }

        protected override void OnDestroy()
        {
            if (VIPManager.Instance != null)
            {
                VIPManager.Instance.onUpdateVIPLevel -= this.onUpdateVIPLevel;
                VIPManager.Instance.onUpdateVIPExp -= this.onUpdateVIPExp;
            }
        }

        public void StartCheckTime()
        {
            // Stopping by the same string name first keeps at most one countdown loop running when
            // the window is shown repeatedly.
            this.StopCoroutine("checkTime");
            this.StartCoroutine("checkTime");
        }

        protected override void onLocalize()
        {
            this.labelMyExp.text = LocalUtil.ToText(E_LocalizeKey.A557) + " :";
            this.labelNeedExp.text = LocalUtil.ToText(E_LocalizeKey.A558) + " :";
        }

        //VIP 레벨이 변경되었을때
        private void onUpdateVIPLevel(int vipLevel)
        {
            // Uses the passed level, so it also works when there is no manager.
            this.labelVIPLevel.text = "VIP" + vipLevel;
            // Shows the level after the current one as the target of the progress bar.
            this.labelNextLevel.text = "Lv." + (vipLevel+1);
        }

        //VIP 경험치가 변경되었을때
        private void onUpdateVIPExp(int vipExp)
        {
            // Example: exp 30 with NeedExp 120 gives a bar value of 0.25 and the text 30/120; a
            // NeedExp of 0 sets the bar to 0 instead of dividing by zero.
            int needExp = VIPManager.Instance != null ? VIPManager.Instance.NeedExp : 0;

            this.labelMyExpValue.text = vipExp.ToString();
            // This label shows the manager's RemainExp, not NeedExp.
            this.labelNeedExpValue.text = VIPManager.Instance != null ? VIPManager.Instance.RemainExp.ToString() : "0";

            float expPer = needExp != 0 ? (float) vipExp/(float) needExp : 0f;
            this.progressBar.value = expPer;
            this.labelPercent.text =vipExp+ "/" + needExp;
        }

        //남은시간 계산 함수 코루틴 1초마다갱신
        private IEnumerator checkTime()
        {
            // Refreshes slightly faster than once a second.
            float waitTime = 0.9f;
            while (true)
            {
                // The formatted time is replaced by the A678 text once the remaining time reaches
                // 0.
                string timeTxt;

                //남은 시간 계산
                Constants.TimeStampLeftUtcToString(remainTime, 0, out timeTxt,
                    false, LocalUtil.ToText(E_LocalizeKey.A633), 10000, 0);

                //시간이 지나서 자동증가가능할 경우
                if (remainTime == 0)
                    timeTxt = LocalUtil.ToText(E_LocalizeKey.A678);

                this.labelCumulativeTime.text = LocalUtil.ToText(E_LocalizeKey.A556, timeTxt);

                // Also asks the VIP UI manager to refresh on every tick.
                UIManagerSingleton<VIPUIManager>.Instance.RefreshUI();
                yield return new WaitForSeconds(waitTime);
            }
        }

        public override void Find()
        {
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UIProgressBar>(this);
        }
    }
}
