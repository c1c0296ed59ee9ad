using System;
using System.Collections;
using Script.Data.Enum;
using Script.UI.Chat;
using Script.UI.Community;
using Script.UI.Control;
using Script.UI.LineFriend;
using Script.UI.LoginEvent;
using Script.UI.Setting;
using Script.UI.Town;
using UnityEngine;

namespace Script.GameSystem.Manager
{
	/// <summary>
	/// Changes scenes behind the loading screen: the screen fades in, the scene loads, then the
	/// screen fades out. Scripts listen to each step through the static events; the one-shot events
	/// (OnFadeInEnd, OnLoadingEnd, OnFadeOutEnd) are cleared once they have fired.
	/// </summary>
	public class LoadingManager : NonCreateSingleton<LoadingManager>
	{
		/// <summary>Seconds one fade of the loading screen takes.</summary>
		public const float FadeTime = 0.3f;

		public static event Action OnSceneChangeStart;
		public static event Action OnSceneChangeEnd;
		public static event Action OnFadeInEndEvent;
		public static Action OnFadeInEnd;
		public static Action OnLoadingEnd;
		public static Action OnFadeOutEnd;

		/// <summary>True while the loading screen covers the game.</summary>
		public static bool IsVisible { get; set; }
		/// <summary>The scene loaded; from the start of a change on, the scene it goes to.</summary>
		public static string loadedLevelName { get { return nextLevelName ?? Application.loadedLevelName; } }
		/// <summary>The scene that was loaded before the current change.</summary>
		public static string preLoadedLevelName { get; private set; } = string.Empty;
		static string nextLevelName;

		public static bool LevelIsTown { get { return IsTownName(loadedLevelName); } }
		public static bool LevelIsTitle { get { return loadedLevelName == "Title" || loadedLevelName == "Char_Create"; } }
		public static bool LevelIsLeague { get { return loadedLevelName.Contains("League"); } }
		public static bool LevelIsMission { get { return levelDungeonType == QuestDungeonType.MAIN; } }
		public static bool LevelIsRaid { get { return levelDungeonType == QuestDungeonType.RAID_DUNGEON; } }
		public static bool LevelIsDaily { get { return levelDungeonType == QuestDungeonType.DAY_DUNGEON; } }
		public static bool LevelIsTime { get { return levelDungeonType == QuestDungeonType.TIME_DUNGEON; } }
		public static bool LevelIsInfinity { get { return levelDungeonType == QuestDungeonType.INFINITY_DUNGEON; } }

		public static bool IsTownName(string levelName)
		{
			return levelName == "Town" || levelName == "Town_Destroyed";
		}

		/// <summary>Dungeon scenes are named "Ch" + chapter + "_" + stage, e.g. "Ch01_S00"; other scenes have no dungeon type.</summary>
		static QuestDungeonType levelDungeonType
		{
			get
			{
				string name = loadedLevelName;
				int chapter;
				if (!name.StartsWith("Ch") || name.Length < 4 || !int.TryParse(name.Substring(2, 2), out chapter))
					return null;
				return QuestDungeonType.GetDungeonType(chapter);
			}
		}

		bool isLoading;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Loads the scene behind the loading screen. With withLock a change already running is not
		/// interrupted by another; visible false skips the fades.
		/// </summary>
		public void LoadLevel(string levelName, E_FADE_EFFECT fadeEffect = E_FADE_EFFECT.None, bool withLock = false, bool visible = true)
		{
			if (withLock && isLoading)
				return;
			// Back to the title, or from the game to the character screen, the game goes behind the
			// loading screen.
			if (levelName == "Title" || levelName == "Char_Create" && !LevelIsTitle)
				OnFadeInEnd += leaveGame;
			StopAllCoroutines();
			StartCoroutine(loadLevel(levelName, visible ? fadeEffect : E_FADE_EFFECT.None));
		}

		/// <summary>
		/// Loads the town. The town screen opens behind the loading screen, before the town's
		/// scripts wake, so the town's pop-ups (TownEvent) find it when the scene is loaded.
		/// </summary>
		public void LoadTown(E_FADE_EFFECT fadeEffect, bool withLock = false, bool visible = true, bool useCIRcular = false, bool isUseLoadingScene = false)
		{
			if (withLock && isLoading)
				return;
			OnFadeInEnd += openTownUI;
			LoadLevel("Town", fadeEffect, withLock, visible);
		}

		static void openTownUI()
		{
			if (!TownUIManager.IsCreated)
				TownUIManager.CreateUI();
		}

		/// <summary>
		/// The character and the AI characters go (their onGoToTitle: private, and nothing
		/// subscribes them), and the screens opened in the game close: the town screen, as LoadTown
		/// opens it, and the controls on the way to the title (the login makes them again; the
		/// character screen hides them and the start with a character sets them up).
		/// </summary>
		static void leaveGame()
		{
			if (CharacterManager.Instance != null)
				CharacterManager.Instance.SendMessage("onGoToTitle");
			foreach (PlayerAI ai in FindObjectsOfType<PlayerAI>())
				ai.SendMessage("onGoToTitle");
			TownUIManager.DestroyUI();
			if (loadedLevelName == "Title")
				ControlUIManager.DestroyUI();
			ChatUIManager.DestroyUI();
			SettingUIManager.DestroyUI();
			LoginEventUIManager.DestroyUI();
			CommunityUIManager.DestroyUI();
			LineFriendUIManager.DestroyUI();
		}

		public void LoadLeagueStage(E_FADE_EFFECT fadeEffect)
		{
			LoadLevel("LeagueStage", fadeEffect);
		}

		IEnumerator loadLevel(string levelName, E_FADE_EFFECT fadeEffect)
		{
			isLoading = true;
			preLoadedLevelName = Application.loadedLevelName;
			nextLevelName = levelName;
			IsVisible = true;
			if (OnSceneChangeStart != null)
				OnSceneChangeStart();
			// The callers add their handlers after the call: with no fade the step still waits a frame.
			if (fadeEffect == E_FADE_EFFECT.FadeIn || fadeEffect == E_FADE_EFFECT.FadeInOut)
				yield return new WaitForSeconds(FadeTime);
			else
				yield return null;
			fire(ref OnFadeInEnd);
			if (OnFadeInEndEvent != null)
				OnFadeInEndEvent();

			yield return Application.LoadLevelAsync(levelName);
			nextLevelName = null;

			if (OnSceneChangeEnd != null)
				OnSceneChangeEnd();
			fire(ref OnLoadingEnd);
			if (fadeEffect == E_FADE_EFFECT.FadeOut || fadeEffect == E_FADE_EFFECT.FadeInOut)
				yield return new WaitForSeconds(FadeTime);
			IsVisible = false;
			isLoading = false;
			fire(ref OnFadeOutEnd);
		}

		/// <summary>Runs a one-shot event and clears it first, so handlers it adds wait for the next change.</summary>
		static void fire(ref Action oneShot)
		{
			Action handlers = oneShot;
			oneShot = null;
			if (handlers != null)
				handlers();
		}
	}
}
