/*
 * Account tab of the settings screen. init caches the widgets, wires six buttons and starts
 * loading the profile picture, and onLocalize writes the login id, player name and client version
 * into localized formats. Character change and logout first ask for confirmation in a yes/no box.
 * Notice and contact open in-game web views, while intro and credit open a localized address in
 * the external browser.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.UI.Webview;
using System.Linq;
using UnityEngine;

namespace Script.UI.Setting
{
	public class AccountWindow : WindowObject
	{
		private UITexture texture;
		private UIButtonHelper btnCharacterChange;
		private UIButtonHelper btnNotice;
		private UIButtonHelper btnContact;
		private UIButtonHelper btnIntro;
		private UIButtonHelper btnLogout;
		private UIButtonHelper btnCredit;
		private UILabel labelID;
		private UILabel labelCharName;
		private UILabel labelDragonica;
		private UILabel labelVersion;
		private UILabel labelContact;

		protected override void init()
		{
			this.texture = base.GetUIContainer.Get<UITexture>("texture");
			this.btnCharacterChange = base.GetUIContainer.Get<UIButtonHelper>("btnCharacterChange");
			this.btnNotice = base.GetUIContainer.Get<UIButtonHelper>("btnNotice");
			this.btnContact = base.GetUIContainer.Get<UIButtonHelper>("btnContact");
			this.btnIntro = base.GetUIContainer.Get<UIButtonHelper>("btnIntro");
			this.btnLogout = base.GetUIContainer.Get<UIButtonHelper>("btnLogOut");
			this.btnCredit = base.GetUIContainer.Get<UIButtonHelper>("btnCredit");
			this.labelID = base.GetUIContainer.Get<UILabel>("labelID");
			this.labelCharName = base.GetUIContainer.Get<UILabel>("labelCharName");
			this.labelDragonica = base.GetUIContainer.Get<UILabel>("labelGameName");
			this.labelVersion = base.GetUIContainer.Get<UILabel>("labelVersion");
			this.labelContact = base.GetUIContainer.Get<UILabel>("labelContact");
			EventDelegate.Add(this.btnCharacterChange.onClick, new EventDelegate.Callback(this.onClickedBtnCharacterChange));
			EventDelegate.Add(this.btnNotice.onClick, new EventDelegate.Callback(this.onClickedBtnNotice));
			EventDelegate.Add(this.btnContact.onClick, new EventDelegate.Callback(this.onClickedBtnContact));
			EventDelegate.Add(this.btnIntro.onClick, new EventDelegate.Callback(this.onClickedBtnIntro));
			EventDelegate.Add(this.btnLogout.onClick, new EventDelegate.Callback(this.onClickLogout));
			EventDelegate.Add(this.btnCredit.onClick, new EventDelegate.Callback(this.onClickCredit));
			this.setTexture();
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			// Each lookup uses an empty string when its singleton is missing, so the formatted
			// text still appears with that slot empty.
			this.labelID.text = string.Format(LocalUtil.ToText(E_LocalizeKey.A149), (!(NonCreateSingleton<LoginManager>.Instance == null)) ? NonCreateSingleton<LoginManager>.Instance.LoginID : string.Empty);
			this.labelCharName.text = string.Format(LocalUtil.ToText(E_LocalizeKey.A150), (!(SaveDataManager.Instance == null)) ? SaveDataManager.Instance.m_PlayerName : string.Empty);
			this.labelVersion.text = string.Format(LocalUtil.ToText(E_LocalizeKey.A152), (!(NonCreateSingleton<NetworkManager>.Instance == null)) ? NonCreateSingleton<NetworkManager>.Instance.DN_VERSION : string.Empty);
			// The first four buttons are given a localize key, and the last two are given text
			// that is already translated.
			this.btnCharacterChange.LocalKey = E_LocalizeKey.A145;
			this.btnNotice.LocalKey = E_LocalizeKey.A146;
			this.btnContact.LocalKey = E_LocalizeKey.A147;
			this.btnIntro.LocalKey = E_LocalizeKey.A148;
			this.btnLogout.ButtonText = LocalUtil.ToText(E_LocalizeKey.A902);
			this.btnCredit.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1178);
			this.labelDragonica.text = LocalUtil.ToText(E_LocalizeKey.A151);
			this.labelContact.text = LocalUtil.ToText(E_LocalizeKey.A153);
		}

		private void onClickedBtnCharacterChange()
		{
			// Only a yes answer calls goToCharChange.
			MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A1120), new EventDelegate.Callback(this.goToCharChange), null, LocalUtil.ToText(E_LocalizeKey.A145), null, null, true);
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
		}

		private void onClickedBtnNotice()
		{
			// The login id is encrypted with the network manager's key and IV, converted to Base64
			// and then URL-escaped, because Base64 can contain '+', '/' and '=' characters that
			// would break the query string. The language code is sent in a second parameter.
			WebViewUIManager.CreateUI(string.Concat(new string[]
			{
				"http://notice.example/notice/",
				"?id=",
				WWW.EscapeURL(NonCreateSingleton<NetworkManager>.Instance.GetEncrypterWithKeyIvToBase64(NonCreateSingleton<LoginManager>.Instance.LoginID)),
				"&lang=",
				NonCreateSingleton<OptionManager>.Instance.LanguageByCountry
			}), null);
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
		}

		private void onClickedBtnContact()
		{
			WebViewUIManager.CreateUI("http://events.example/mobile/DragonicaMobile/", null);
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
		}

		private void onClickedBtnIntro()
		{
			// The address comes from the localization table, so each language can point to its own
			// page.
			Application.OpenURL(LocalUtil.ToText(E_LocalizeKey.A1140));
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
		}

		private void goToCharChange()
		{
			// Settings close first. Without a LoadingManager the player stays in the current
			// scene, with settings closed.
			UIManagerSingleton<SettingUIManager>.DestroyUI(null);
			if (LoadingManager.Instance == null)
			{
				return;
			}
			// Loads the "Char_Create" scene with a fade in and out.
			LoadingManager.Instance.LoadLevel("Char_Create", E_FADE_EFFECT.FadeInOut, true, false);
		}

		private void onClickLogout()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
			MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A926), new EventDelegate.Callback(this.sendLogout), null, LocalUtil.ToText(E_LocalizeKey.A902), null, null, true);
		}

		private void onClickCredit()
		{
			Application.OpenURL(LocalUtil.ToText(E_LocalizeKey.A1179));
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
		}

		private void setTexture()
		{
			// Without a CharacterManager, neither the placeholder nor the profile picture is
			// loaded.
			if (CharacterManager.Instance == null)
			{
				return;
			}
			// The placeholder is set first so that something is shown until a downloaded profile
			// picture arrives.
			UICustomUtils.SetTexture(this.texture, "Public/Texture/Basic/JobIcon/No Image", false);
			Singleton<ImageDownloadManager>.Instance.ImageFromURL(NonCreateSingleton<LoginManager>.Instance.ProfileURL, this.texture, false, false);
		}

		private void sendLogout()
		{
			// Called only from the confirmation box opened in onClickLogout.
			NonCreateSingleton<LoginManager>.Instance.Logout();
		}
	}
}
