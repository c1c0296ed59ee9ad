/*
 * Shows the three mission goals of the current quest with a checkmark and highlight colour for
 * each one cleared. The panel is hidden on failure or when the quest is not in Mode2.
 */
using UnityEngine;
using Script.GameSystem.Manager;

namespace Script.UI.StageResult
{
	public class UIMissionInfo : FindComponent
	{
		[SerializeField]
		UILabel labelMission;
		[SerializeField]
		UILabel labelMission01;
		[SerializeField]
		UILabel labelMission02;
		[SerializeField]
		UILabel labelMission03;

		[SerializeField]
		GameObject goCheckMission01;
		[SerializeField]
		GameObject goCheckMission02;
		[SerializeField]
		GameObject goCheckMission03;

		GameObject myGameObject;

		/// <summary>
		/// Label colours for a goal not cleared and for a cleared one.
		/// </summary>
		Color ColorNomal = new Color32(162, 135, 78, 255);
		Color ColorClear = new Color32(254, 217, 15, 255);

		void Awake()
		{
			myGameObject = gameObject;
		}

		public void ShowUI(bool isFail)
		{
			labelMission.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A744);
			if (isFail)
			{
				setActive( false );
				return;
			}
			// Works without a StageManager; questData is then null and the panel is hidden below.
			var questData = NonCreateSingleton<StageManager>.Instance != null ? NonCreateSingleton<StageManager>.Instance.mQuestData : null;

			bool enable = questData != null ? questData.quest_mode == Data.Enum.E_QuestMode.Mode2 : false;
			if (!enable)
			{
				setActive(false);
				return;
			}
			setActive(true);

			int id = 1;
			// Converts per-mille to a whole percent by integer division, e.g. 255 gives 25.
			int boss = questData != null ? questData.hp_permilli / 10 : 0;
			int attack = questData != null ? questData.attack_count : 0;
			labelMission01.text = LocalUtil.ToText( Data.Enum.E_LocalizeKey.A1092, id );
			labelMission02.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A724, boss);
			labelMission03.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A725, attack);

			// Each clear flag drives both the checkmark and the label colour of the matching goal;
			// a missing StageManager counts as not cleared.
			bool isFever = NonCreateSingleton<StageManager>.Instance != null ? NonCreateSingleton<StageManager>.Instance.IsClearMissionFever : false;
			bool isHP = NonCreateSingleton<StageManager>.Instance != null ? NonCreateSingleton<StageManager>.Instance.IsClearMissionHP : false;
			bool isHit = NonCreateSingleton<StageManager>.Instance != null ? NonCreateSingleton<StageManager>.Instance.IsClearMissionHit : false;
			CustomUtils.SetActive(goCheckMission01, isFever);
			CustomUtils.SetActive(goCheckMission02, isHP);
			CustomUtils.SetActive(goCheckMission03, isHit);

			labelMission01.color = !isFever ? ColorNomal : ColorClear;
			labelMission02.color = !isHP ? ColorNomal : ColorClear;
			labelMission03.color = !isHit ? ColorNomal : ColorClear;
		}

		void setActive(bool isActive)
		{
			CustomUtils.SetActive(myGameObject, isActive);
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);

			// Checkmark objects are found by path under each mission label.
			goCheckMission01 = FindByName("Description/LabelMission01/Sprite");
			goCheckMission02 = FindByName("Description/LabelMission02/Sprite");
			goCheckMission03 = FindByName("Description/LabelMission03/Sprite");
		}
	}
}
