/*
 * Skippable equipment-upgrade tutorial that starts by advancing a step; on end it saves Upgrade as
 * done, then starts the NONE tutorial type.
 */
using UnityEngine;

namespace Script.UI.Tutorial
{
	/// <summary>
	/// 장비 강화 튜토리얼 (마을 씬)
	/// </summary>
	public class Tutorial_Upgrade : BaseTutorial
	{
		public override bool IsTutorialSkipable
		{
			get { return true; }
		}

		protected override void _startTutorial ()
		{
			NextStep();
		}
		
		protected override void _endTutorial ()
		{
			_saveTutorial(Data.Enum.E_TutorialType.Upgrade);
			_startNextTutorial(Data.Enum.E_TutorialType.NONE);
		}
		
		protected override void _sendMessage (string methodName)
		{
			SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
