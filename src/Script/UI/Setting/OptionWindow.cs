/*
 * Option panel that shows the current OptionManager settings on paired toggles and a language
 * popup, and writes changes back. Graphic mode, BGM, effect sound and language take effect as soon
 * as they change, through handlers registered in init. Push alarm and auto action are snapshotted
 * when the window opens and compared again in destroy, so only a net change is committed. If
 * OptionManager is missing, the toggles are neither filled nor wired.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.Setting
{
	public class OptionWindow : WindowObject
	{
		#region Private Field

		// UI
		private UIToggleHelper	graphicLow;
		private UIToggleHelper	graphicMedium;
		private UIToggleHelper	graphicHigh;
		private UIToggleHelper	bgmOn;
		private UIToggleHelper	bgmOff;
		private UIToggleHelper	effectSoundOn;
		private UIToggleHelper	effectSoundOff;
		private UIToggleHelper	messageOn;
		private UIToggleHelper	messageOff;
		private UIToggleHelper	autoActionOn;
		private UIToggleHelper	autoActionOff;
		private UILabel			labelGraphic;
		private UILabel			labelLanguage;
		private UILabel			labelBGM;
		private UILabel			labelEffectSound;
		private UILabel			labelMessage;
		private UILabel			labelAutoAction;
		private UIPopupList		uiPopupList;

		// Value
		private bool		preMessageOn;
		private bool		preControllerOn;
		
		#endregion

		#region Functions

		protected override void init ()
		{
			graphicLow			= GetUIContainer.Get<UIToggleHelper>("graphicLow");
			graphicMedium		= GetUIContainer.Get<UIToggleHelper>("graphicMedium");
			graphicHigh			= GetUIContainer.Get<UIToggleHelper>("graphicHigh");
			bgmOn				= GetUIContainer.Get<UIToggleHelper>("bgmOn");
			bgmOff				= GetUIContainer.Get<UIToggleHelper>("bgmOff");
			effectSoundOn		= GetUIContainer.Get<UIToggleHelper>("effectSoundOn");
			effectSoundOff		= GetUIContainer.Get<UIToggleHelper>("effectSoundOff");
			messageOn			= GetUIContainer.Get<UIToggleHelper>("messageOn");
			messageOff			= GetUIContainer.Get<UIToggleHelper>("messageOff");
			autoActionOn		= GetUIContainer.Get<UIToggleHelper>("autoActionOn");
			autoActionOff		= GetUIContainer.Get<UIToggleHelper>("autoActionOff");
			labelGraphic		= GetUIContainer.Get<UILabel>("labelGraphic");
			labelLanguage		= GetUIContainer.Get<UILabel>("labelLanguage");
			labelBGM			= GetUIContainer.Get<UILabel>("labelBGM");
			labelEffectSound	= GetUIContainer.Get<UILabel>("labelEffectSound");
			labelMessage		= GetUIContainer.Get<UILabel>("labelMessage");
			labelAutoAction		= GetUIContainer.Get<UILabel>("labelAutoAction");
			uiPopupList			= GetUIContainer.Get<UIPopupList>("uiPopupList");

			// PopupList
			uiPopupList.Clear();
			uiPopupList.AddItem("한국어",		"Korean");
			uiPopupList.AddItem("English",		"English");
			uiPopupList.AddItem("ภาษาไทย",		"Thai");
			uiPopupList.AddItem("tiếng Việt",	"Vietnamese");
			uiPopupList.AddItem("Bahasa Indonesia",	"Indonesian");

			// Finds the entry whose data equals the active localization language and shows it as
			// selected, so the popup opens on the current language.
			int index = uiPopupList.itemData.FindIndex((a) =>{
				return (string)a == NGUILocalization.instance.currentLanguage;
			});
			uiPopupList.value = uiPopupList.items[index];

			if (OptionManager.Instance != null) {
				// Save
				preMessageOn = OptionManager.Instance.PushAlarm;
				preControllerOn = OptionManager.Instance.AutoTargeting;

				// Apply
				setToggle(bgmOn, 			bgmOff,			OptionManager.Instance.BGMVolume == 1.0f);
				setToggle(effectSoundOn,	effectSoundOff,	OptionManager.Instance.EffectVolume == 1.0f);
				setToggle(messageOn,		messageOff,		preMessageOn);
				setToggle(autoActionOn,		autoActionOff,	preControllerOn);
				
				// GraphicTown
				switch (OptionManager.Instance.TownGraphicMode)
				{
					case OptionManager.E_TownGraphicMode.High: 
						graphicHigh.value = true;
						graphicMedium.value = false;
						graphicLow.value = false;
						break;
					case OptionManager.E_TownGraphicMode.Middle: 
						graphicHigh.value = false;
						graphicMedium.value = true;
						graphicLow.value = false;
						break;
					case OptionManager.E_TownGraphicMode.Low: 
						graphicHigh.value = false;
						graphicMedium.value = false;
						graphicLow.value = true;
						break;
				}



				// These handlers are added after the initial toggle values are set above, so those
				// assignments do not reach them. Message and auto action toggles get no handler
				// and are read only in destroy.
				EventDelegate.Add(graphicLow.onChange,	onChangeTgGraphicLow);
				EventDelegate.Add(graphicMedium.onChange,	onChangeTgGraphicMiddle);
				EventDelegate.Add(graphicHigh.onChange,	onChangeTgGraphicHigh);
				EventDelegate.Add(bgmOn.onChange,		onChangeTgBGM);
				EventDelegate.Add(effectSoundOn.onChange,	onChangeTgEffectSound);
			}
			EventDelegate.Add(uiPopupList.onChange,	onChangePopupList);
		}

		protected override void destroy ()
		{
			// Save
			if (OptionManager.Instance == null)
				return;

			// Push
			checkMessgae();

			// Controller
			checkController();
		}

		protected override void overrideShowWindow (bool show)
		{
		}

		/// <summary>
		/// Section labels get their text directly, while toggles get a key; all four On toggles
		/// share one key and all four Off toggles share another.
		/// </summary>
		protected override void onLocalize ()
		{
			labelGraphic.text			= LocalUtil.ToText(E_LocalizeKey.A154);
			labelLanguage.text			= LocalUtil.ToText(E_LocalizeKey.A155);
			labelBGM.text				= LocalUtil.ToText(E_LocalizeKey.A156);
			labelEffectSound.text		= LocalUtil.ToText(E_LocalizeKey.A157);
			labelMessage.text			= LocalUtil.ToText(E_LocalizeKey.A158);
			labelAutoAction.text		= LocalUtil.ToText(E_LocalizeKey.A159);

			graphicLow.LocalKey			= E_LocalizeKey.A160;
			graphicMedium.LocalKey		= E_LocalizeKey.A161;
			graphicHigh.LocalKey		= E_LocalizeKey.A162;

			E_LocalizeKey onKey = E_LocalizeKey.A163;
			E_LocalizeKey offKey = E_LocalizeKey.A164;

			bgmOn.LocalKey				= onKey;
			bgmOff.LocalKey				= offKey;
			effectSoundOn.LocalKey		= onKey;
			effectSoundOff.LocalKey		= offKey;
			messageOn.LocalKey			= onKey;
			messageOff.LocalKey			= offKey;
			autoActionOn.LocalKey		= onKey;
			autoActionOff.LocalKey		= offKey;
		}

		private void onChangeTgGraphicLow()
		{
			// onChange fires for a toggle turning off as well as one turning on; checking the
			// current toggle's value lets only the newly selected one set the mode.
			if (UIToggle.current.value)
				OptionManager.Instance.TownGraphicMode = OptionManager.E_TownGraphicMode.Low;
		}

		private void onChangeTgGraphicMiddle()
		{
			if (UIToggle.current.value)
				OptionManager.Instance.TownGraphicMode = OptionManager.E_TownGraphicMode.Middle;
		}

		private void onChangeTgGraphicHigh()
		{
			if (UIToggle.current.value)
				OptionManager.Instance.TownGraphicMode = OptionManager.E_TownGraphicMode.High;
		}

		private void onChangeTgBGM()
		{
			// Only bgmOn is subscribed; volume is all or nothing, 1.0 when On is selected and 0.0
			// otherwise.
			OptionManager.Instance.BGMVolume = bgmOn.value ? 1.0f : 0.0f;
		}

		private void onChangeTgEffectSound()
		{
			OptionManager.Instance.EffectVolume = effectSoundOn.value ? 1.0f : 0.0f;
		}

		private void onChangePopupList()
		{
			if (NGUILocalization.instance == null)
				return;

			string key = UIPopupList.current.value;
			// The stored key is the selected item's data, the second argument given to AddItem,
			// not its display text; localization is reassigned only when the key differs from the
			// active language.
			key = (string)UIPopupList.current.data;
			OptionManager.Instance.Language = key;

			if (NGUILocalization.instance.currentLanguage != key)
				NGUILocalization.instance.currentLanguage = key;
		}

		private void setToggle(UIToggleHelper toggleOn, UIToggleHelper toggleOff, bool isOn)
		{
			if (isOn)
				toggleOn.value = true;
			else
				toggleOff.value = true;
		}

		private void checkMessgae()
		{
			// Example: opened with PushAlarm true and closed with Off selected, false differs from
			// the snapshot, so PushAlarm becomes false and unregistration runs; switching off and
			// back on before closing sends nothing.
			bool currentMessageOn = messageOn.value;

			if (currentMessageOn == preMessageOn)
				return;

			OptionManager.Instance.PushAlarm = currentMessageOn;
			sendProtocol_Push(currentMessageOn);
		}

		private void checkController()
		{
			bool currentController = autoActionOn.value;
			
			if (currentController == preControllerOn)
				return;
			
			OptionManager.Instance.AutoTargeting = currentController;
		}
		
		private void sendProtocol_Push(bool isPush)
		{
			// OptionManager has already been updated before this call, so a missing
			// PushNotification skips only the server registration step.
			if (PushNotification.Instance == null)
				return;


			if (isPush)
				PushNotification.Instance.RegisterGameServer();
			else
				PushNotification.Instance.UnRegisterGameServer();
		}
		
		#endregion
	}
}
