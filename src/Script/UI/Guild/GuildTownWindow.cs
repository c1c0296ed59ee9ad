/*
 * Guild town window whose init binds the guild emblem and the guild level and name labels from the
 * UI container; its destroy, show and localize hooks have empty bodies.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.Data.Enum;
	
	using Script.UI.Base;
	using Script.UI.Common;
	
	public class GuildTownWindow : WindowObject
	{
		private GuildEmblem guildEmblem;
		private UILabel labelGuildLevel, labelGuildName;

		protected override void init()
		{
			guildEmblem = GetUIContainer.Get<GuildEmblem>("guildEmblem");
			labelGuildLevel = GetUIContainer.Get<UILabel>("labelGuildLevel");
			labelGuildName = GetUIContainer.Get<UILabel>("labelGuildName");
		}

		protected override void destroy() { }
		protected override void overrideShowWindow(bool show) { }

		protected override void onLocalize()
		{
		}
	}
}
