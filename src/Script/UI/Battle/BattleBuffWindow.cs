/*
 * Turns on one marker for each stage buff flag set in StageManager.StageBuffType, once, at init. A
 * stage with Buff1 and Buff3 set shows markers 01 and 03 and hides 02 and 04. Later changes to the
 * buff type are not reflected.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.GameSystem.Manager;

namespace Script.UI.Battle
{
    public class BattleBuffWindow : Script.UI.Base.WindowObject
    {
        protected override void init()
        {
            E_StageBuffType type = StageManager.Instance.StageBuffType;

            // Each flag is tested by masking, so any combination of the four markers can be
            // visible at once.
            GetUIContainer.Get<Transform>("MisstionBuff01").gameObject.SetActive((type & E_StageBuffType.Buff1) != 0);
            GetUIContainer.Get<Transform>("MisstionBuff02").gameObject.SetActive((type & E_StageBuffType.Buff2) != 0);
            GetUIContainer.Get<Transform>("MisstionBuff03").gameObject.SetActive((type & E_StageBuffType.Buff3) != 0);
            GetUIContainer.Get<Transform>("MisstionBuff04").gameObject.SetActive((type & E_StageBuffType.Buff4) != 0);
        }
        protected override void destroy()
        {
        }
        protected override void overrideShowWindow(bool show)
        {
        }
        protected override void onLocalize()
        {

        }
    }
}
