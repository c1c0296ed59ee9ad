/*
 * Guild skill window. init binds the title, close button, attack and defense skill trees, buff
 * list, point labels, reset button and exp bar, hooks the close and reset clicks, and shows zero
 * skill points. Showing the window calls updateWindow. The close click hands control to the
 * OnClose callback set by the owning manager. onLocalize writes fixed text to the title, buff and
 * point labels and the reset button.
 */
namespace Script.UI.Guild
{
	using Script.UI.Base;
	using UnityEngine;
    using System;
    using Script.UI.Common;

	public class GuildSkillWindow : WindowObject
	{
		private UILabel labelUIName;
		private UIButton btnClose;
		private UIGuildSkillTree attack;
		private UIGuildSkillTree defense;
		private UIIconLabelList buffList;
		private UILabel labelGuildBuff;
		private UILabel labelGuildSkillPoint;
		private UILabel labelGuildSkillPointValue;
		private UIButtonHelper btnRest;
		private GuildContentExpBar expBar;

		/// <summary>
		/// GuildSkillUIManager sets this to DestroyUI, so the close button tears down the whole
		/// manager.
		/// </summary>
		public Action OnClose { get; set; }

		protected override void init()
		{
			labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
			btnClose = GetUIContainer.Get<UIButton>("btnClose");
			attack = GetUIContainer.Get<UIGuildSkillTree>("attack");
			defense = GetUIContainer.Get<UIGuildSkillTree>("defense");
			buffList = GetUIContainer.Get<UIIconLabelList>("buffList");
			labelGuildBuff = GetUIContainer.Get<UILabel>("labelGuildBuff");
			labelGuildSkillPoint = GetUIContainer.Get<UILabel>("labelGuildSkillPoint");
			labelGuildSkillPointValue = GetUIContainer.Get<UILabel>("labelGuildSkillPointValue");
			btnRest = GetUIContainer.Get<UIButtonHelper>("btnRest");
			expBar = GetUIContainer.Get<GuildContentExpBar>("expBar");

			EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
			EventDelegate.Add(btnRest.onClick, onClickedBtnRest);

			// This call must come after labelGuildSkillPointValue is assigned above, since it
			// writes to that label.
			updateGuildSkillPoint(0);
		}

		protected override void destroy() {}
		
		protected override void overrideShowWindow(bool show)
		{

			if (show)
			{
				updateWindow();
			}
		}

		protected override void onLocalize()
		{
			labelUIName.text = "길드 스킬(로컬)";
			labelGuildBuff.text = "길드 버프(로컬)";
			labelGuildSkillPoint.text = "길드 스킬 포인트(로컬)";
			btnRest.ButtonText = "초기화(로컬)";
		}

		void onClickedBtnClose()
		{
			OnClose.Execute();
		}

		void onClickedBtnRest()
		{
		}

		void updateWindow()
		{
			
		}

		void updateGuildSkillPoint(int guildSkillPoint)
		{
			labelGuildSkillPointValue.text = guildSkillPoint.ToString();
		}


	}
}
