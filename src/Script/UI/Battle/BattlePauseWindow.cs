/*
 * Battle pause menu. Showing it writes a stage-info line and pauses characters through
 * CharacterManager. Continue only calls NetworkManager.ReConnect(true). Give up asks for
 * confirmation, then either leaves the league battle or opens the stage result UI and reports a
 * mission give-up. Option opens the settings UI. The three buttons are wired once in init.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.MessageBox;
using Script.UI.Setting;
using Script.UI.StageResult;
using System.Text;
using UnityEngine;

namespace Script.UI.Battle
{
    public class BattlePauseWindow : WindowObject
    {
        private ButtonAdvancedHelper btnContinue = null;
        private ButtonAdvancedHelper btnGiveup = null;
        private ButtonAdvancedHelper btnOption = null;

        protected override void init()
        {
            btnContinue = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnContinue"));
            btnGiveup = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnQuit"));
            btnOption = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnOption"));

            EventDelegate.Add(btnContinue.GetUIButton.onClick, onBtnContinue);
            EventDelegate.Add(btnGiveup.GetUIButton.onClick, onBtnGiveup);
            EventDelegate.Add(btnOption.GetUIButton.onClick, onBtnOption);
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // League levels, and stages with no quest data, get an empty stage-info label.
                if (StageManager.Instance.mQuestData != null && !LoadingManager.LevelIsLeague)
                {
                    StringBuilder strBuilder = new StringBuilder();
                    strBuilder.Append(StageManager.Instance.mQuestData.QuestName);
                    // Only main-dungeon quests get a difficulty suffix: "QuestName / " followed by
                    // red text for Mode2 or green text otherwise, each closed by the "[-]" tag.
                    if (StageManager.Instance.mQuestData.DungeonType == QuestDungeonType.MAIN)
                    {
                        strBuilder.Append(" / ");
                        if (StageManager.Instance.mQuestData.quest_mode == E_QuestMode.Mode2)
                        {
                            strBuilder.Append("[ff0000]");
                            strBuilder.Append(LocalUtil.ToText(E_LocalizeKey.A240));
                            strBuilder.Append("[-]");
                        }
                        else
                        {
                            strBuilder.Append("[00ff00]");
                            strBuilder.Append(LocalUtil.ToText(E_LocalizeKey.A239));
                            strBuilder.Append("[-]");
                        }
                    }
                    GetUIContainer.Get<UILabel>("LabelStageInfo").text = strBuilder.ToString();
                }
                else
                {
                    GetUIContainer.Get<UILabel>("LabelStageInfo").text = string.Empty;
                }

                // The pause happens only on show; hiding the window does not resume anything here.
                CharacterManager.Instance.GamePause();
            }
        }

        protected override void onLocalize()
        {
            GetUIContainer.Get<UILabel>("LabelPause").text = LocalUtil.ToText(E_LocalizeKey.A294);
            btnContinue.ButtonText = LocalUtil.ToText(E_LocalizeKey.A295);
            btnGiveup.ButtonText = LocalUtil.ToText(E_LocalizeKey.A296);
            btnOption.ButtonText = LocalUtil.ToText(E_LocalizeKey.A297);
        }

        private void onBtnContinue()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            // Continue neither hides this window nor resumes play here; it only plays a sound and
            // calls ReConnect(true).
            NetworkManager.Instance.ReConnect(true);
        }

        private void onBtnGiveup()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            EventDelegate.Callback callback = null;
            string content = null;
            string cancelText = null;
            content = LocalUtil.ToText(E_LocalizeKey.A315);
            // The cancel label reuses the same key as the give-up button's label.
            cancelText = LocalUtil.ToText(E_LocalizeKey.A296);

            // The league or stage path is chosen from LevelIsLeague at click time, not when the
            // callback runs.
            if (LoadingManager.LevelIsLeague)
            {
                callback = delegate ()
                {
                    PvPScene.Instance.LeaveLeagueBattle();
                    ShowWindow(false);
                };
            }
            else
            {
                callback = delegate ()
                {
                    // Infinity dungeons skip MissionGiveUp, so the result UI is created without a
                    // give-up report; mQuestData is read when this callback runs.
                    UIManagerBase<StageResultUIManager>.CreateUI(delegate (StageResultUIManager instance)
                       {
                           if (StageManager.Instance.mQuestData.DungeonType != QuestDungeonType.INFINITY_DUNGEON)
                           {
                               instance.MissionGiveUp();
                           }
                       });
                    ShowWindow(false);
                };

            }

            // Only the Yes button gets a callback; the other callbacks are null.
            MessageBoxUIManager.ShowYesNo(content, callback, null, cancelText, null, null, true);
        }

        private void onBtnOption()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            // Settings open on top while the pause window stays shown.
            UIManagerBase<SettingUIManager>.CreateUI(null);
        }
    }
}
