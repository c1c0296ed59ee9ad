using System.Collections.Generic;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.Battle
{
    /// <summary>
    /// Drives the battle screen's boss bar for one boss. The HP is split into lines of equal size;
    /// the bar shows the current line, its colour and the next line's colour behind it, and the
    /// number of lines left.
    /// </summary>
    public class BossHPController : MonoBehaviour
    {
        private string bossName;
        private int currentHP;
        private int maxHP = 1;
        private int hpLine = 1;
        private List<Color> lineColorList = new List<Color>();

        private static BattleBossWindow window
        {
            get
            {
                BattleUIManager manager = UIManagerSingleton<BattleUIManager>.Instance;
                return manager == null ? null : manager.GetWindow<BattleBossWindow>();
            }
        }

        /// <summary>
        /// Names the bar after this boss; a reward boss (one with no trigger to show its bar) shows
        /// the bar at once.
        /// </summary>
        public void SetBossImageName(string name, Constants.StatusEnum.E_Monster bossType, bool isRewardBossHP)
        {
            bossName = name;
            BattleBossWindow bossWindow = window;
            if (bossWindow == null)
                return;

            bossWindow.SetBossName(name);
            bossWindow.SetTexture(bossType.BossIconName());
            if (isRewardBossHP)
                bossWindow.ShowWindow(true);
        }

        public void SetHP(int currentHP, int maxHP, int hpLine, List<Color> lineColorList)
        {
            this.currentHP = currentHP;
            this.maxHP = Mathf.Max(1, maxHP);
            this.hpLine = Mathf.Max(1, hpLine);
            this.lineColorList = lineColorList ?? new List<Color>();
            updateBar();
        }

        /// <summary>
        /// When another boss has taken the bar since, it is named after this one again (only when
        /// the name is given).
        /// </summary>
        public void AdjustHP(int currentHP, string name = null, Constants.StatusEnum.E_Monster bossType = Constants.StatusEnum.E_Monster.NONE)
        {
            this.currentHP = currentHP;
            BattleBossWindow bossWindow = window;
            if (name != null && bossWindow != null && bossWindow.IsCurrentBoss(name) == false)
                SetBossImageName(name, bossType, false);
            updateBar();
        }

        private void updateBar()
        {
            BattleBossWindow bossWindow = window;
            if (bossWindow == null)
                return;

            // For example 1000 HP on 4 lines at 620 HP: 3 lines left, the current one 48% full.
            float lineHP = (float)maxHP / hpLine;
            int linesLeft = Mathf.Clamp(Mathf.CeilToInt(currentHP / lineHP), 1, hpLine);
            float fill = (currentHP - (linesLeft - 1) * lineHP) / lineHP;

            bossWindow.SetBossLine(linesLeft);
            if (lineColorList.Count > 0)
            {
                Color front = lineColorList[(linesLeft - 1) % lineColorList.Count];
                Color back = linesLeft > 1 ? lineColorList[(linesLeft - 2) % lineColorList.Count] : Color.clear;
                bossWindow.SetColor(front, back);
            }
            bossWindow.SetSize(Mathf.Clamp01(fill));
        }
    }
}
