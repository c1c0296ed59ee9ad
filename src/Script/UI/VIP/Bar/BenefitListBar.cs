/*
 * One row of the VIP grade list, reused for different grades. SetData stores a grade, colors the
 * row against the player's current VIP level and rewrites its texts. Start subscribes to
 * VIPManager level changes so the coloring follows the player, and OnDestroy removes that handler.
 * The view button passes the stored grade to onClickedShowDetail.
 */
using Script.Data;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.VIP;
using Script.GameSystem;
using Script.GameSystem.Manager;
using Script.UI.Common;
using System;
using UnityEngine;

namespace Script.UI.VIP.Bar
{
    /// <summary>
    /// VIP 레벨별 혜택 리스트 바
    /// </summary>
    public class BenefitListBar : BaseLocalizeLabel, IWrapContent<VIPGradeData>
    {
        private GameObject myGameObject;

        [SerializeField]
        UISprite backGround;

        [SerializeField]
        private UILabel labelVIPLevel;      // VIP 레벨
        [SerializeField]
        private UILabel labelNeedExp;

        [SerializeField]
        private UIButtonHelper btnView;

        private VIPGradeData gradeData;

        public Action<VIPGradeData> onClickedShowDetail { get; set; }

        /// <summary>
        /// The grade's level, or 0 while no grade has been set.
        /// </summary>
        private int vipLevel
        {
            get { return gradeData != null ? gradeData.VIPLevel : 0; }
        }

        protected override void Awake()
        {
			base.Awake();
			// Cached here for SetActive, which therefore needs Awake to have run first.
			myGameObject = gameObject;

            EventDelegate.Add(btnView.onClick, onClickedBtnView);
        }

        void Start()
        {
            if (VIPManager.Instance != null)
            {
                // VIP 레벨 변경시 갱신
                VIPManager.Instance.onUpdateVIPLevel += onUpdateVIPLevel;
            }
        }

        protected override void OnDestroy()
        {
            if (VIPManager.Instance != null)
            {
                VIPManager.Instance.onUpdateVIPLevel -= onUpdateVIPLevel;
            }
        }

        private void onClickedBtnView()
        {
            // Passes the grade the row holds at click time, so a reused row reports whatever grade
            // it currently shows.
            CustomUtils.Execute(onClickedShowDetail, gradeData);
        }

        public void SetActive(bool isActive)
        {
            CustomUtils.SetActive(myGameObject, isActive);
        }

        public void SetData(VIPGradeData data)
        {
            gradeData = data;
            int myVipLevel = VIPManager.Instance != null ? VIPManager.Instance.VIPLevel : 0;
            onUpdateVIPLevel(myVipLevel);
            onLocalize();
        }

        /// <summary>
        /// The parameter is the player's level and shadows the property holding the row's grade
        /// level. Example with the player at 3: a row for 5 is dimmed, a row for 3 gets the
        /// gradient label in white, and a row for 1 keeps full alpha without the gradient.
        /// </summary>
        private void onUpdateVIPLevel(int vipLevel)
        {
            // 내가 이후 레벨이면
            if (this.vipLevel > vipLevel)
            {
                backGround.alpha = 0.509f;
                labelVIPLevel.applyGradient = false;
                labelNeedExp.color = labelVIPLevel.color = new Color(0.79f, 0.66f, 0.31f, 1);
            }
            else
            {
                backGround.alpha = 1;
                labelVIPLevel.applyGradient = false;
                labelVIPLevel.color = new Color(0.99f, 0.93f, 0.75f, 1);
                labelNeedExp.color = new Color(0.29f, 0.23f, 0.17f, 1);

                // 만약 내 레벨이면
                if (this.vipLevel == vipLevel)
                {
                    labelVIPLevel.applyGradient = true;
                    labelVIPLevel.color = Color.white;
                }
            }
        }

        protected override void onLocalize()
        {
            // Reads the NeedExp of the grade one level below this row, e.g. a level 4 row shows
            // level 3's value. It shows 0 when no grade data comes back or the data manager is
            // missing.
            VIPGradeData nextGradeData = null;
            if (VIPDataManager.Instance != null)
                nextGradeData = VIPDataManager.Instance.GetVIPGradeData(vipLevel - 1);

            int needExp = nextGradeData != null ? nextGradeData.NeedExp : 0;
            labelVIPLevel.text = LocalUtil.ToText(E_LocalizeKey.A559, vipLevel);
            labelNeedExp.text = LocalUtil.ToText(E_LocalizeKey.A558) + " : " + needExp;
        }

        public override void Find()
        {
            backGround = this.FindByName<UISprite>("Background");
            this.FindField<UILabel>();
            this.FindField<UIButtonHelper>();
        }
    }
}
