/*
 * Popup for one guild member. init looks up its labels, icon texture and four action buttons by
 * name in the UI container and hooks each button's click. onLocalize sets the fixed title text.
 * SetData writes the character name, the level and class line and three localized point values,
 * then labels the three action buttons. Both of these read fields that init assigns, so init has
 * to run first.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.Data.Enum;
	
	using Script.UI.Base;
	using Script.UI.Common;

	/// <summary>
	/// Popup showing one guild member's details and the mandate, grade-up and ban actions; closing
	/// it tears down its GuildMemberInfoUIManager.
	/// </summary>
	public class GuildMemberInfoWindow : WindowObject
	{
		private UITexture charIcon;
		private UILabel labelUIName, labelCharName, labelCharInfo;
		private UILabel labelHavePoint, labelGivePoint, labelGiveDia;

		private UIButtonHelper btnCharInfo, btnMandate, btnGradeUp, btnBan;

		protected override void init()
		{
			labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
			labelCharName = GetUIContainer.Get<UILabel>("labelCharName");
			labelCharInfo = GetUIContainer.Get<UILabel>("labelCharInfo");
			labelHavePoint = GetUIContainer.Get<UILabel>("labelHavePoint");
			labelGivePoint = GetUIContainer.Get<UILabel>("labelGivePoint");
			labelGiveDia = GetUIContainer.Get<UILabel>("labelGiveDia");

			// The icon texture is found under the container key "iconWidgetWidget", so the child
			// must carry that name.
			charIcon = GetUIContainer.Get<UITexture>("iconWidgetWidget");

			btnCharInfo = GetUIContainer.Get<UIButtonHelper>("btnCharInfo");
			btnMandate = GetUIContainer.Get<UIButtonHelper>("btnMandate");
			btnGradeUp = GetUIContainer.Get<UIButtonHelper>("btnGradeUp");
			btnBan = GetUIContainer.Get<UIButtonHelper>("btnBan");

			EventDelegate.Add(btnCharInfo.onClick, onClickCharInfo);
			EventDelegate.Add(btnMandate.onClick, onClickMandate);
			EventDelegate.Add(btnGradeUp.onClick, onClickGradeUp);
			EventDelegate.Add(btnBan.onClick, onClickBan);

			EventDelegate.Add(GetUIContainer.Get<UIButton>("btnClose").onClick, () => {
				_playEffect(E_SoundPath.BtnBack01);
				UIManagerSingleton<GuildMemberInfoUIManager>.DestroyUI();
			});
		}

		protected override void destroy() { }
		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			labelUIName.text = "길드원 정보";
		}

		public void SetData()
		{
			labelCharName.text = "캐릭터 네임(더미)";
			// Gives "Lv.45/" followed by the class text, from the format string filled with 45 and
			// the literal.
			labelCharInfo.text = string.Format("Lv.{0}/{1}", 45, "나이트(더미)");
			labelHavePoint.text = LocalUtil.ToText(E_LocalizeKey.A1200, 1234);
			labelGivePoint.text = LocalUtil.ToText(E_LocalizeKey.A1201, 1234);
			labelGiveDia.text = LocalUtil.ToText(E_LocalizeKey.A1202, 1234);

			// With this flag set to false here, the conditional below always takes the A1204 text;
			// A1205 would be used only if it were true.
			bool hasPromoterAuthority = false;

			btnMandate.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1203);
			btnGradeUp.ButtonText = !hasPromoterAuthority ?
				LocalUtil.ToText(E_LocalizeKey.A1204):LocalUtil.ToText(E_LocalizeKey.A1205);
			btnBan.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1206);
		}

		/// <summary>
		/// Each of the four action handlers plays only the BtnSelect01 sound.
		/// </summary>
		void onClickCharInfo()
		{
			_playEffect(E_SoundPath.BtnSelect01);
			
		}
		void onClickMandate()
		{
			_playEffect(E_SoundPath.BtnSelect01);
		}
		void onClickGradeUp()
		{
			_playEffect(E_SoundPath.BtnSelect01);
		}
		void onClickBan()
		{
			_playEffect(E_SoundPath.BtnSelect01);
		}
	}
}
