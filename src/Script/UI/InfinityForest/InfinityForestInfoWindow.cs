/*
 * Info tab of the infinity forest UI. Each time it is shown, it loads the first quest returned for
 * the infinity dungeon's begin chapter and reruns onLocalize. onLocalize writes that quest's name,
 * description and battle point cost, along with fixed localized headings.
 */
namespace Script.UI.InfinityForest
{
	using Common;
	using Data;
	using Script.Data.Enum;
	using Script.Data.Manager;
	using Script.Data.Quest;
	using Sfs2X.Entities.Data;
	using Base;
	using UnityEngine;
	using Town;

	public class InfinityForestInfoWindow : WindowObject
	{
		QuestData questData;

		UIIconLabel labelNeedAP;

		protected override void init()
		{
			labelNeedAP = GetUIContainer.Get<UIIconLabel>("labelNeedAp");
		}
		
		protected override void destroy()
		{
		}
		
		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				questData = QuestDataManager.Instance.GetAllQuestModeQuestList(QuestDungeonType.INFINITY_DUNGEON.BeginChapter, 1)[0];
				onLocalize();
			}
		}

		protected override void onLocalize()
		{
			// When no quest is loaded, the quest labels and the AP label keep their prior text,
			// but the AP label is still made pixel-perfect below.
			if (questData != null)
			{
				GetUIContainer.Get<UILabel>("labelStageName").text = questData.QuestName;
				GetUIContainer.Get<UILabel>("labelStoryDescription").text = questData.QuestDescription;
				labelNeedAP.LabelText = questData.battle_point.ToString();
				labelNeedAP.IconSpriteName = "Goods Icon BattlePoint";
			}
			labelNeedAP.MakePixelPerfect();

			GetUIContainer.Get<UILabel>("labelReward").text = LocalUtil.ToText(E_LocalizeKey.A252);
			GetUIContainer.Get<UILabel>("labelStory").text = LocalUtil.ToText(E_LocalizeKey.A750);

			GetUIContainer.Get<UILabel>("labelPlay").text = LocalUtil.ToText(E_LocalizeKey.A1180);
			GetUIContainer.Get<UILabel>("labelPlayDescription").text = LocalUtil.ToText(E_LocalizeKey.A1181);
		}
	}
}
