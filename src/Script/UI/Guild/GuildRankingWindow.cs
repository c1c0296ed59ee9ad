/*
 * Guild ranking window. init binds the guild labels, exp slider, name input, search button and
 * emblem by container key, and registers the input-submit, search and close handlers. onLocalize
 * fills the title, the input's placeholder and the search button text from localize keys. SetData
 * writes the guild's name, master, level, points and rank into the labels. Closing plays the back
 * sound and destroys the whole GuildRankingUIManager rather than just hiding this window.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.Data.Enum;
	
	using Script.UI.Base;
	using Script.UI.Common;

	public class GuildRankingWindow : WindowObject
	{
		private UILabel labelUIName, labelGuildName, labelGuildMasterName;
		private UILabel labelGuildLevel, labelGuildPoint, labelGuildRank;
		private UISlider sliderGuildExp;
		private UIInput inputGuildName;
		private UIButtonHelper btnSearch;
		private GuildEmblem guildEmblem;

		protected override void init()
		{
			labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
			labelGuildName = GetUIContainer.Get<UILabel>("labelGuildName");
			// The field is bound to the container key "labelGuildMaster", not to its own name.
			labelGuildMasterName = GetUIContainer.Get<UILabel>("labelGuildMaster");
			labelGuildLevel = GetUIContainer.Get<UILabel>("labelGuildLevel");
			labelGuildPoint = GetUIContainer.Get<UILabel>("labelGuildPoint");
			labelGuildRank = GetUIContainer.Get<UILabel>("labelGuildRank");
			sliderGuildExp = GetUIContainer.Get<UISlider>("slider");
			inputGuildName = GetUIContainer.Get<UIInput>("inputGuildName");
			btnSearch = GetUIContainer.Get<UIButtonHelper>("btnSearch");
			guildEmblem = GetUIContainer.Get<GuildEmblem>("guildEmblem");

			EventDelegate.Add(inputGuildName.onSubmit, onInputGuildName);
			EventDelegate.Add(btnSearch.onClick, onClickSearch);

			EventDelegate.Add(GetUIContainer.Get<UIButton>("btnClose").onClick, () => {
				_playEffect(E_SoundPath.BtnBack01);
				UIManagerSingleton<GuildRankingUIManager>.DestroyUI();
			});
		}

		protected override void destroy() { }
		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A1194);
			// defaultText is the text the NGUI input shows while nothing has been typed.
			inputGuildName.defaultText = LocalUtil.ToText(E_LocalizeKey.A1208);
			btnSearch.ButtonText = LocalUtil.ToText(E_LocalizeKey.A442);
		}

		public void SetData()
		{
			labelGuildName.text = "길드이름";
			labelGuildMasterName.text = "길마이름";
			labelGuildLevel.text = "23";
			labelGuildPoint.text = LocalUtil.ToText(E_LocalizeKey.A1200, 1234);
			labelGuildRank.text = LocalUtil.ToText(E_LocalizeKey.A1207, 1234);
		}

		void onInputGuildName()
		{
		}
		void onClickSearch()
		{
		}
	}
}
