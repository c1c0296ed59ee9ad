/*
 * Shows a stage's three clear steps with their rewards and ticks off the steps reached so far.
 * Step 1 is fixed at one clear, while Awake reads the step 2 and step 3 thresholds from BasisType
 * settings, so both public setters should run after Awake. SetClearMissionGold fills the reward
 * lines, and SetClearCount updates the count label, check sprites and line colours.
 */
using UnityEngine;

using Script.Data.Enum;

namespace Script.UI.WorldMap
{
    public class UIClearDetail : FindComponent
    {
        [SerializeField]
        UILabel labelClear;
        [SerializeField]
        UILabel labelClear01;
        [SerializeField]
        UILabel labelClear02;
        [SerializeField]
        UILabel labelClear03;

        //ラベル用ベース要素
        Color ColorNomal = new Color32(162, 135,  78, 255);
        Color ColorClear = new Color32(254, 217,  15, 255);

        [SerializeField]
        GameObject goCheckClear01;
        [SerializeField]
        GameObject goCheckClear02;
        [SerializeField]
        GameObject goCheckClear03;

        /// <summary>
        /// Clear-count threshold for each step; the last two stay 0 until Awake fills them.
        /// </summary>
        int clearStep1Count = 1;
        int clearStep2Count;
        int clearStep3Count;

        void Awake()
        {
			this.clearStep2Count = BasisType.MISSION_CLEAR_STEP2_COUNT.GetInt(-1);
			this.clearStep3Count = BasisType.MISSION_CLEAR_STEP3_COUNT.GetInt(-1);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// On hard stages the gold reward, or the isOpenRaid text, sits on line one and the dia
        /// reward on line two; on normal stages the gold reward moves to line two.
        /// </summary>
        public void SetClearMissionGold(bool isHardStage, int clearMissionGold, int clearMissionDia, bool isOpenRaid)
        {
            if (isHardStage)
            {
                if (isOpenRaid)
                {
                    labelClear01.text = LocalUtil.ToText(E_LocalizeKey.A1022,clearStep1Count);
                }
                else
                {
                    labelClear01.text = LocalUtil.ToText(E_LocalizeKey.A737,clearStep1Count, clearMissionGold);
                }
                labelClear02.text = LocalUtil.ToText(E_LocalizeKey.A1023,clearStep2Count, clearMissionDia);
            }
            else
            {
                labelClear01.text = LocalUtil.ToText(E_LocalizeKey.A736,clearStep1Count);
                labelClear02.text = LocalUtil.ToText(E_LocalizeKey.A737,clearStep2Count, clearMissionGold);
            }
            labelClear03.text = LocalUtil.ToText(E_LocalizeKey.A738,clearStep3Count);
        }

        public void SetClearCount(int clearCount)
        {
            labelClear.text = LocalUtil.ToText(E_LocalizeKey.A735, clearCount, clearStep3Count);

            // Each step is checked against its own threshold; for example, with thresholds 1, 2
            // and 3 and a clearCount of 2, checks 1 and 2 show and check 3 stays hidden.
            bool isClear1st = clearCount>=clearStep1Count;
            bool isClear2nd = clearCount>=clearStep2Count;
            bool isClear3rd = clearCount>=clearStep3Count;

            CustomUtils.SetActive(goCheckClear01,isClear1st);
            CustomUtils.SetActive(goCheckClear02,isClear2nd);
            CustomUtils.SetActive(goCheckClear03,isClear3rd);

            labelClear01.color = (!isClear1st) ? ColorNomal : ColorClear;
            labelClear02.color = (!isClear2nd) ? ColorNomal : ColorClear;
            labelClear03.color = (!isClear3rd) ? ColorNomal : ColorClear;
        }

        public override void Find()
        {
            FindComponentUtil.FindField<UILabel>(this);
            // Each step's check sprite is the child named Sprite under the matching clear label.
            goCheckClear01 = FindByName("LabelClear01/Sprite");
            goCheckClear02 = FindByName("LabelClear02/Sprite");
            goCheckClear03 = FindByName("LabelClear03/Sprite");
        }
    }
}
