/*
 * Battle-scene intro that creates the battle UI hidden and drives it. When loading ends it pauses
 * the game and advances a step. After the fade-out it advances again and plays the start
 * animation, which unpauses when done. Outside town, each time all enemies die the tutorial
 * advances. The other private methods have no caller here; _sendMessage can reach them by name
 * through SendMessage, which also invokes private methods.
 */
using UnityEngine;
using Script.UI.Base;
using Script.UI.Battle;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.Tutorial
{
	/// <summary>
	/// 메인스토리 연출 (전투씬)
	/// BattleUI는 Tutorial로 직접 생성해서 가지고 있으면서 컨트롤함
	/// </summary>
	public class Tutorial_Intro : BaseTutorial
	{
		BattleUIManager instance;
		
		public override bool IsTutorialSkipable
		{
			get { return false; }
		}

		protected override void _startTutorial ()
		{
			// Forces quarter view and turns off mission auto attack for the intro; resume turns
			// quarter view back off.
			if (NonCreateSingleton<OptionManager>.Instance != null) {
				NonCreateSingleton<OptionManager>.Instance.IsQuarterView = true;
				NonCreateSingleton<OptionManager>.Instance.IsMissionAutoAttack = false;
			}			
			
			// The lambda parameter shadows the field, so this.instance stores the created UI for
			// showBattleUI.
			BattleUIManager.CreateUI(
				instance => {
					this.instance = instance;
					instance.SetVisible(false);

					// Order matters: pause is added before NextStep, so the game is paused before
					// the step runs.
					LoadingManager.OnLoadingEnd += pause;
					LoadingManager.OnLoadingEnd += NextStep;
					LoadingManager.OnFadeOutEnd += ()=> {
						NextStep();

						if (instance != null) {
							// Unpauses only when the start animation reports it has finished.
							instance.onFinishedAni += ()=> {
								gamePause(false);
							};
							instance.PlayStartAni(false);
						}
					};
				}
			);
		}
		
		protected override void _endTutorial ()
		{
			// Does not save by itself; goTown saves Intro before loading the town.
			_startNextTutorial(E_TutorialType.Town);
		}

		protected override void _sendMessage (string methodName)
		{
			SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
		
		/// <summary>
		/// Subscribes NextStep to the all-enemies-died event on non-town levels and removes it in
		/// town.
		/// </summary>
		void OnLevelWasLoaded(int level) {
			if (LoadingManager.LevelIsTown) {
				if (EnemyManager.Instance != null) {
					EnemyManager.Instance.onAllEnemyDied -= NextStep;
				}
			}
			else {
				if (EnemyManager.Instance != null) {
					EnemyManager.Instance.onAllEnemyDied += NextStep;
				}
			}
		}
		
		void showBattleUI() {
			showControlUI();
			
			if (instance != null) {
				instance.SetVisible(true);
			}
		}
		
		void pause() {
			gamePause(true);
		}
		
		void resume() {
			gamePause(false);
			
			if (NonCreateSingleton<OptionManager>.Instance != null) {
				NonCreateSingleton<OptionManager>.Instance.IsQuarterView = false;
			}
			
			if (UIManagerSingleton<Script.UI.Control.ControlUIManager>.Instance == null) {	
				Constants.LogError("ControlUIManager is Null");
				return;
			}
			UIManagerSingleton<Script.UI.Control.ControlUIManager>.Instance.GetJoystick.SetTutorial(false);
		}
		
		void goTown() {
			_saveTutorial(E_TutorialType.Intro);
			
			LoadingManager.OnLoadingEnd += pause;
			LoadingManager.OnFadeOutEnd += NextStep;
			LoadingManager.Instance.LoadTown(Script.GameSystem.Manager.E_FADE_EFFECT.FadeInOut, useCIRcular:true);
		}

        void showEmoticon()
        {
            if (CharacterManager.Instance == null)
                return;
            
            PlayerMulti multi = CharacterManager.Instance.m_PlayerMulti;
            if (multi == null)
                return;
            
            multi.PlayerEmoticon(MultiTownManager.E_Emoticon.Absurd);
        }
		
		void showControlUI() {
			if (UIManagerSingleton<Script.UI.Control.ControlUIManager>.Instance == null) {	
				Constants.LogError("ControlUIManager is Null");
				return;
			}
			
			UIManagerSingleton<Script.UI.Control.ControlUIManager>.Instance.SetVisible(true);
			UIManagerSingleton<Script.UI.Control.ControlUIManager>.Instance.GetJoystick.SetTutorial(true);
		}
		
		void gamePause(bool isPause) {
			if (CharacterManager.Instance == null)
				return;
			
			CharacterManager.Instance.GamePause(isPause);
		}
	}
}
