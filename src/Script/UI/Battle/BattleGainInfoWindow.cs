/*
 * Shows the gold and dropped-item totals, plus dungeon points and the wave number, during battle.
 * Gold and item totals arrive through StageManager events, and each update flashes a 0.3-second
 * alpha tween. Points and wave are set through public calls. When a boss cut scene starts, the
 * window hides itself and remembers that it did, so it only reappears if it was visible before.
 * InitGainInfoWindow picks the layout for the dungeon type.
 */
using UnityEngine;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.Battle
{
    public class BattleGainInfoWindow : Script.UI.Base.WindowObject
    {
        private UILabel labelGold;
        private UILabel labelDropItem;
        private UILabel labelPoint;
        private UILabel labelWave;
        private TweenAlpha tweenGold;
        private TweenAlpha tweenItem;

        // 보스 시점 대응.
        private bool isHideWindow = false;
        /// <summary>
        /// Parent of the gold label; it is turned on or off as a whole by dungeon type.
        /// </summary>
        private GameObject gainInfo;
        
        protected override void init()
        {
            // 게인 인포
            labelGold = GetUIContainer.Get<UILabel>("labelGold");
            // The first line of code in init looks up the gold label by name.
            labelDropItem = GetUIContainer.Get<UILabel>("labelDropItem");
            labelPoint = GetUIContainer.Get<UILabel>("labelPoint");
            labelWave = GetUIContainer.Get<UILabel>("labelWave");
            gainInfo = labelGold.transform.parent.gameObject;

            tweenGold = GetUIContainer.Get<TweenAlpha>("GoldEffect");
            tweenItem = GetUIContainer.Get<TweenAlpha>("ItemEffect");

            // Each tween disables its own component when it finishes, so it sits idle until the
            // next Begin call restarts it.
            tweenGold.AddOnFinished(() => tweenGold.enabled = false);
            tweenItem.AddOnFinished(() => tweenItem.enabled = false);
            
            // 광역 알리미
            if (StageManager.Instance != null)
            {
                StageManager.Instance.onGainGold += onGainGold;
                StageManager.Instance.onGainItem += onGainItem;
                StageManager.Instance.onBossCutScene += onBossCutScene;
            }

            // 게인 인포 초기화.
            onGainGold(0);
            // The initial calls show "X 0" for gold and items and "Wave : 1" even when no
            // StageManager exists; these calls also trigger the two flash tweens once.
            onGainItem(0);
            onGainPoint(0);
            onNowWave(1);
        }
        protected override void destroy()
        {
            if (StageManager.Instance != null)
            {
                StageManager.Instance.onGainGold -= onGainGold;
                StageManager.Instance.onGainItem -= onGainItem;
                StageManager.Instance.onBossCutScene -= onBossCutScene;
            }
        }
        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
        }

        public void InitGainInfoWindow(QuestDungeonType dungeonType)
        {
            // A dungeon type without a drop reward hides the whole counter group.
            gainInfo.SetActive(dungeonType.isDropReward);

            // The infinity dungeon shows points and wave and moves the item label to (-122, -70).
            // Every other type hides them and moves the label to (-34, 0).
            if (dungeonType == QuestDungeonType.INFINITY_DUNGEON)
            {
                CustomUtils.SetActive(labelPoint.gameObject, true);
                CustomUtils.SetActive(labelWave.gameObject, true);
                labelDropItem.transform.localPosition = new Vector3(-122f, -70f, 0f);
            }
            else
            {
                CustomUtils.SetActive(labelPoint.gameObject, false);
                CustomUtils.SetActive(labelWave.gameObject, false);
                labelDropItem.transform.localPosition = new Vector3(-34f, 0f, 0f);
            }
        }

        private void onGainItem(int totalGainItem)
        {
            labelDropItem.text = getTextCount(totalGainItem);
            // Fades the item effect to alpha 0 over 0.3 seconds.
            TweenAlpha.Begin(tweenItem.gameObject, 0.3f, 0f);
        }
        public void onGainGold(int totalGainGold)
        {
            labelGold.text = getTextCount(totalGainGold);
            TweenAlpha.Begin(tweenGold.gameObject, 0.3f, 0f);
        }
        public void onGainPoint(int totalGainPoint)
        {
            // The point total is formatted through the localized text for this key.
            labelPoint.text = LocalUtil.ToText(E_LocalizeKey.A1153, totalGainPoint);
        }
        public void onNowWave(int nowWave)
        {
            // A wave of 3 gives "Wave : 3"; the text is not localized.
            labelWave.text = string.Format("Wave : {0}", nowWave);
        }

        //보스컷신시 노출되는 문제.
        private void onBossCutScene(bool isBossCutScene)
        {
            if (isBossCutScene)
            {
                // Hides only if the window was visible, and records that it did.
                if (IsShow)
                {
                    isHideWindow = true;
                    ShowWindow(false);
                }
            }
            else
            {
                // Restores only a window this handler hid, so a window hidden for another reason
                // stays hidden after the cut scene.
                if (isHideWindow)
                {
                    isHideWindow = false;
                    ShowWindow(true);
                }
            }
        }

        private string getTextCount(int count)
        {
            // A count of 12 gives "X 12".
            return "X " + count;
        }
    }
}
