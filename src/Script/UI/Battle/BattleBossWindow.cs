/*
 * Shows the boss's HP bar, portrait, name and HP-line count during battle, and swaps that bar for
 * a cut-scene animation when the stage manager raises its boss cut-scene event. init looks up
 * every widget by name and subscribes to StageManager.onBossCutScene, and destroy removes that
 * handler. Battle code feeds the display through the public setters; the window keeps no boss
 * state of its own beyond the widgets' current values.
 */
using UnityEngine;
using Script.GameSystem.Manager;

namespace Script.UI.Battle
{
    public class BattleBossWindow : Script.UI.Base.WindowObject
    {
        private UISlider hpSlider;
        private UISlider hpBackSlider;
        private UISprite spriteHP;
        private UISprite spriteHPBack;
        private UISprite spriteBossImage;

        private UILabel labelHpLine;
        private UILabel labelBossName;

        private GameObject goBossHP;
        private Animation animationBossCutScene;
        private UILabel labelCutSceneBossName;

        protected override void init()
        {
            this.hpSlider = GetUIContainer.Get<UISlider>("SliderBar1");
            this.hpBackSlider = GetUIContainer.Get<UISlider>("SliderBar2");
            this.spriteHP = GetUIContainer.Get<UISprite>("SpriteBar1");
            this.spriteHPBack = GetUIContainer.Get<UISprite>("SpriteBar2");
            this.spriteBossImage = GetUIContainer.Get<UISprite>("Icon");

            this.labelHpLine = GetUIContainer.Get<UILabel>("LabelLineNumber");
            this.labelBossName = GetUIContainer.Get<UILabel>("LabelBossName");

            this.goBossHP = GetUIContainer.Get<Transform>("goBossHP").gameObject;
            this.animationBossCutScene = GetUIContainer.Get<Animation>("animationBossCutScene");
            this.labelCutSceneBossName = GetUIContainer.Get<UILabel>("labelCutSceneBossName");

            // The line-count label starts empty, so no multiplier shows until SetBossLine is given
            // a value above one.
            labelHpLine.text = string.Empty;

            // 광역 알리미
            if (StageManager.Instance != null)
            {
                // If StageManager has no instance when init runs, the window never reacts to cut
                // scenes, because this subscription is not retried later.
                StageManager.Instance.onBossCutScene += onBossCutScene;
            }
        }
        protected override void destroy()
        {
            if (StageManager.Instance != null)
            {
                StageManager.Instance.onBossCutScene -= onBossCutScene;
            }
        }
        protected override void overrideShowWindow(bool show)
        {
            // Runs on both show and hide and re-snaps the portrait to its sprite's size.
            UICustomUtils.MakePixelPerfect(spriteBossImage, true);
        }
        protected override void onLocalize()
        { 
        }
        /// <summary>
        /// Showing the special sprite makes the background 30 units taller (168 to 198), and hiding
        /// it shrinks the background back.
        /// </summary>
        public void SetActiveSprSpecial(bool b)        {            GetUIContainer.Get<UISprite>("SprSpecial").enabled = b;            GetUIContainer.Get<UISprite>("back").height = b?198:168;        }
        private void onBossCutScene(bool isBossCutScene)
        {
            // Only the start of a cut scene shows this window and plays the animation; the end of
            // a cut scene does not stop or hide the animation here.
            if (isBossCutScene)
            {
                ShowWindow(true);
                animationBossCutScene.gameObject.SetActive(true);
                animationBossCutScene.Play("BossCutScene2");
            }

            // During a cut scene the HP group and the buff and accompany windows are hidden, and
            // they return when the flag goes false.
            bool b = !isBossCutScene;
            CustomUtils.SetActive(goBossHP, b);
            Script.UI.Base.UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleBuffWindow>().ShowWindow(b);
            Script.UI.Base.UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleAccompanyWindow>().ShowWindow(b);
        }
        /// <summary>
        /// 텍스쳐 변경
        /// </summary>
        public void SetTexture(string textureName)
        {
            spriteBossImage.spriteName = textureName;
            UICustomUtils.MakePixelPerfect(spriteBossImage, true);
        }
        /// <summary>
        /// 보스 이름
        /// </summary>
        public void SetBossName(string bossName)
        {
            labelBossName.text = bossName;
            // Both labels get the name, so the cut-scene banner always matches the bar.
            labelCutSceneBossName.text = bossName;
        }
        public bool IsCurrentBoss(string bossName)
        {
            // The check compares against the label text, so it is only as current as the last
            // SetBossName call.
            return labelBossName.text == bossName;
        }
        /// <summary>
        /// 컬러 변경
        /// </summary>
        public void SetColor(Color color, Color backColor)
        {
            spriteHP.color = color;
            spriteHPBack.color = backColor;
        }
        /// <summary>
        /// 보스 라인
        /// </summary>
        public void SetBossLine(int hpLine)
        {
            // A value of 3 gives "x 3"; a value of 1, 0 or less clears the label.
            labelHpLine.text = hpLine > 1 ? "x " + hpLine : string.Empty;
        }
        /// <summary>
        /// 체력 사이즈
        /// </summary>
        public void SetSize(float size)
        {
            // Negative sizes are ignored, and the slider keeps its last value.
            if (size >= 0f)
            {
                // The value goes straight to the slider as its fill amount.
                hpSlider.value = size;
            }
        }

    }
}
