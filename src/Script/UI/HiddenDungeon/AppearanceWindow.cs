/*
 * Hidden dungeon appearance popup with a title and close and enter buttons. Showing it plays the
 * S26 sound. Each button click plays the select sound and then, on the first click only, raises
 * onClose or onEnter, which the owning manager supplies.
 */
namespace Script.UI.HiddenDungeon
{
	using System;

	using UnityEngine;   
	
	using Script.Data.Enum;
	using Script.UI.Base;
	using Script.UI.Common;
	using Script.Data.Manager;

	public class AppearanceWindow : WindowObject
	{
		UILabel labelTitle;
		UIButtonHelper closeBtn;
		UIButtonHelper enterBtn;

		/// <summary>
		/// Shared by both buttons and not reset in this class, so after either callback runs, every
		/// later click only plays the sound.
		/// </summary>
		bool isBtnClick = false;

		public Action onClose { get; set; }
		public Action onEnter { get; set; }

		protected override void init()
		{
			labelTitle = GetUIContainer.Get<UILabel>("LabelTitle");
			closeBtn = GetUIContainer.Get<UIButtonHelper>("CloseButton");
			enterBtn = GetUIContainer.Get<UIButtonHelper>("EnterButton");

			EventDelegate.Add(closeBtn.onClick, onClickedClose);
			EventDelegate.Add(enterBtn.onClick, onClickedEnter);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				_playEffect(E_SoundPath.S26);
			}
		}

		protected override void onLocalize()
		{
			labelTitle.text = LocalUtil.ToText(E_LocalizeKey.A912);
			closeBtn.LocalKey = E_LocalizeKey.A96;					// 닫기
			enterBtn.LocalKey = E_LocalizeKey.A913;					// 입장
		}

		void onClickedClose()
		{
			_playEffect(E_SoundPath.BtnSelect01);

			if (isBtnClick)
			{
				return;
			}
			isBtnClick = true;

			onClose.Execute();
		}

		void onClickedEnter()
		{
			_playEffect(E_SoundPath.BtnSelect01);

			if (isBtnClick)
			{
				return;
			}
			isBtnClick = true;

			onEnter.Execute();
		}
	}
}
