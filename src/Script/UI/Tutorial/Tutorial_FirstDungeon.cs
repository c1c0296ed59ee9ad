/*
 * Non-skippable tutorial for the first dungeon. It shows its first step, waits until the world map
 * UI exists plus one more second, then advances once. On end it saves its completion and, after
 * the next load finishes, starts the NONE tutorial type.
 */
using UnityEngine;
using System.Collections;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.Tutorial
{
	/// <summary>
	/// 첫 던전 시작
	/// </summary>
	public class Tutorial_FirstDungeon : BaseTutorial
	{
		public override bool IsTutorialSkipable
		{
			get { return false; }
		}

		protected override void _startTutorial ()
		{
			NextStep();
			// Started by name so it can also be stopped by name; it polls once per frame.
			StartCoroutine("checkWorldMap");
		}
		
		protected override void _endTutorial ()
		{
			_saveTutorial(E_TutorialType.FirstDungeon);
			// Adds a handler to the static loading-end event; the next tutorial only starts when a
			// load completes.
			LoadingManager.OnLoadingEnd += () => {
				_startNextTutorial(E_TutorialType.NONE);
			};
		}
		
		protected override void _sendMessage (string methodName)
		{
			SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
		private IEnumerator checkWorldMap() {
			while (!Script.UI.Base.UIManagerSingleton<Script.UI.WorldMap.WorldMapUIManager>.IsCreated) {
				yield return null;
			}
			
			yield return new WaitForSeconds(1f);
			
			NextStep();
		}
	}
}
