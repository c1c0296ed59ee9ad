/*
 * Shows one VIP level's benefit list together with that level's title and an experience note
 * compared against the player's own level. The owning window picks the level through
 * UpdateVIPLevel. A subscription to the manager's level event redraws the same shown level
 * whenever the player's own level changes.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using UnityEngine;

namespace Script.UI.VIP.Sub
{
    public class BenefitsInfo : FindComponent
    {
        [SerializeField]
        private CompareBenefitsInfo nowBenefits;

        /// <summary>
        /// Level being displayed; it stays 0 until UpdateVIPLevel is called.
        /// </summary>
        private int showVIPLevel;

        private void Start()
        {
            if (VIPManager.Instance != null)
                VIPManager.Instance.onUpdateVIPLevel += this.onUpdateVIPLevel;
        }

        private void OnDestroy()
        {
            if (VIPManager.Instance != null)
                VIPManager.Instance.onUpdateVIPLevel -= this.onUpdateVIPLevel;
        }

        //VIP 레벨이 갱신되었을때(최초 getUserData를 받은시점을 확인 VIP레벨업했을때도 사용)
        private void onUpdateVIPLevel(int myVIPLevel)
        {
            // Each early return leaves the labels as they were last drawn.
            if (VIPManager.Instance == null)
                return;

            if (Data.Manager.VIPDataManager.Instance == null)
                return;

            Data.DNData.VIPGradeData vipGradeData = Data.Manager.VIPDataManager.Instance.GetVIPGradeData(this.showVIPLevel);
            if (vipGradeData == null)
                return;

            int needExp = vipGradeData.NeedExp;
            //보여줘야할 VIPLevel 혜택 정보를 넘겨줌
            this.nowBenefits.SetData(Data.Manager.VIPDataManager.Instance.GetVIPBenefitsData(this.showVIPLevel));
            this.nowBenefits.TextLabelVIPLevel = LocalUtil.ToText(E_LocalizeKey.A559, this.showVIPLevel);
            // Example: a player at level 2 viewing level 4 gets the needed-exp line with level 4's
            // NeedExp, viewing level 2 gets the A681 text, and viewing level 1 clears the label.
            if (this.showVIPLevel > myVIPLevel)
                this.nowBenefits.TextLabelNeedExp = "[ff0000]" + LocalUtil.ToText(E_LocalizeKey.A558) + " : " + needExp;
            else if (this.showVIPLevel == myVIPLevel)
                this.nowBenefits.TextLabelNeedExp = "[00ff00]" + LocalUtil.ToText(E_LocalizeKey.A681);
            else
                this.nowBenefits.TextLabelNeedExp = string.Empty;
        }

        public void UpdateVIPLevel(int vipLevel)
        {
            this.showVIPLevel = vipLevel;
            int myVIPLevel = VIPManager.Instance != null ? VIPManager.Instance.VIPLevel : 0;
            this.onUpdateVIPLevel(myVIPLevel);
        }

        public override void Find()
        {
            // Binds the serialized field first, then lets the nested list bind its own labels.
            FindComponentUtil.FindField<CompareBenefitsInfo>(this);

            if (this.nowBenefits != null)
                this.nowBenefits.Find();
        }
    }
}
