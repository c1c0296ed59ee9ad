/*
 * Runs the world map's title bar, made up of the title text, the back button, and a raid invite
 * button that forwards to the town window. The current Title decides both the text shown and where
 * the back button leads. onClickBack moves the title one screen up and hides the windows of the
 * screen being left. GoBack replays the back button's click handlers, so the back key and the
 * on-screen button share one path.
 */
using UnityEngine;

using Script.Data.Enum;


using Script.UI.Base;
using Script.UI.Common;
using Script.UI.InfinityForest;
using Script.UI.Town;

using Script.GameSystem.Manager;

namespace Script.UI.WorldMap
{
	public class WorldMapTitleWindow : WindowObject
	{
		public enum Title
		{
			WorldMap,
			WorldMapChapterInfo,
			BattleReady,
			Raid,
            League,
		}

		Title titleName;
		/// <summary>
		/// Setting a new value redraws the title label, and assigning the current value does
		/// nothing. For that reason onLocalize calls setTitleName directly to refresh the text
		/// after a language change.
		/// </summary>
		public Title TitleName
		{
			get
			{
				return this.titleName;
			}
			set
			{
				if (this.titleName != value)
				{
					this.titleName = value;

					setTitleName();
				}
			}
		}

		UIButtonHelper btnRaidInvite;

		/// <summary>
		/// Only BattleReady, Raid and League get a localized title; every other value leaves the
		/// label empty.
		/// </summary>
		void setTitleName()
		{
			switch (this.titleName)
			{
			case Title.WorldMap:
				GetUIContainer.Get<UILabel>("UIName").text = string.Empty;
				break;
			case Title.WorldMapChapterInfo:
				GetUIContainer.Get<UILabel>("UIName").text = string.Empty;
				break;
			case Title.BattleReady:
				GetUIContainer.Get<UILabel>("UIName").text = LocalUtil.ToText(E_LocalizeKey.A238);
				break;
			case Title.Raid:
				GetUIContainer.Get<UILabel>("UIName").text = LocalUtil.ToText(E_LocalizeKey.A458);
				break;
			case Title.League:
				GetUIContainer.Get<UILabel>("UIName").text = LocalUtil.ToText(E_LocalizeKey.A573);
				break;
			default:
				GetUIContainer.Get<UILabel>("UIName").text = string.Empty;
				break;
			}
		}

		private void onClickBtnRaidInvite()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			UIManagerSingleton<TownUIManager>.Instance.GetWindow<TownWindow>().OnClickInviteBtn();
		}

		public void RaidBtnActiveChange(bool flg)
		{
			this.btnRaidInvite.SetActive(flg);
		}

		protected override void init()
		{
			EventDelegate.Add(GetUIContainer.Get<UIButton>("BtnBack").onClick, onClickBack);

			this.btnRaidInvite = GetUIContainer.Get<UIButtonHelper>("BtnRaidInvite");
			EventDelegate.Add(this.btnRaidInvite.onClick, onClickBtnRaidInvite);
			// The invite button starts visible only when the town UI manager exists and its
			// TownWindow reports the raid button enabled. IsCreated is checked first so Instance
			// is not read when there is no town UI.
			this.btnRaidInvite.SetActive(
				UIManagerSingleton<TownUIManager>.IsCreated &&
				UIManagerSingleton<TownUIManager>.Instance.GetWindow<TownWindow>().GetRaidBtnEnable()
			);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			setTitleName();
			this.btnRaidInvite.LocalKey = E_LocalizeKey.A439;
		}

		void onClickBack()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
			var manager = UIManagerSingleton<WorldMapUIManager>.Instance;

			switch (this.titleName)
			{
			// From the top screen, if the town level is already loaded, the world map UI is
			// swapped for the town UI directly. Otherwise the town is loaded with a fade, and the
			// world map UI is destroyed once the fade-in ends.
			case Title.WorldMap:

				if (LoadingManager.LevelIsTown)
				{
					UIManagerSingleton<WorldMapUIManager>.DestroyUI();
					UIManagerSingleton<Script.UI.Town.TownUIManager>.CreateUI();
				}
				else
				{
					LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
					LoadingManager.OnFadeInEnd += () =>
					{
						UIManagerSingleton<WorldMapUIManager>.DestroyUI();
					};
				}
				break;
			case Title.WorldMapChapterInfo:
				TitleName = Title.WorldMap;

				manager.OnChangeBackgroundColor(manager.QuestMode);
				break;
			case Title.BattleReady:
			// Both go back to the chapter view. Setting TitleName redraws the label, the stage and
			// party windows are hidden, and the infinity forest UI is torn down.
			case Title.Raid:
				TitleName = Title.WorldMapChapterInfo;

				manager.GetWindow<BlurWindow>().ShowWindow(false);
				manager.GetWindow<StageInfoWindow>().ShowWindow(false);
				manager.GetWindow<TimeCircleWindow>().ShowWindow(false);
				manager.GetWindow<StageAssistWindow>().ShowWindow(false);
				manager.GetWindow<QuickButtonWindow>().ShowWindow(false);
				manager.GetWindow<PartyWindow>().ShowWindow(false);
				manager.GetWindow<PartyInviteWindow>().ShowWindow(false);
				manager.GetWindow<PartyMatchingWindow>().ShowWindow(false);
				manager.GetWindow<PartyQuickButtonWindow>().ShowWindow(false);

				manager.OnChangeBackgroundColor(manager.QuestMode);

				UIManagerSingleton<InfinityForestUIManager>.DestroyUI();
				break;
			case Title.League:
				// League goes straight back to the top screen, so the chapter info window is
				// hidden as well.
				TitleName = Title.WorldMap;

				manager.GetWindow<BlurWindow>().ShowWindow(false);
				manager.GetWindow<ChapterInfoWindow>().ShowWindow(false);
				manager.GetWindow<StageInfoWindow>().ShowWindow(false);
				manager.GetWindow<StageAssistWindow>().ShowWindow(false);
				manager.GetWindow<QuickButtonWindow>().ShowWindow(false);
				manager.GetWindow<PartyWindow>().ShowWindow(false);
				manager.GetWindow<PartyInviteWindow>().ShowWindow(false);
				manager.GetWindow<PartyMatchingWindow>().ShowWindow(false);
				manager.GetWindow<PartyQuickButtonWindow>().ShowWindow(false);

				manager.OnChangeBackgroundColor(manager.QuestMode);

				break;
			}
		}

		public void GoBack()
		{
			EventDelegate.Execute(GetUIContainer.Get<UIButton>("BtnBack").onClick);
		}
	}

}
