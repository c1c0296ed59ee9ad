/*
 * Non-skippable town tutorial that starts by advancing to its first step. On end it saves Town,
 * shows a notice with the chapter name built from the chapter-title basis value at index 1, and
 * starts FirstDungeon once the notice's callback runs.
 */
using UnityEngine;
using System;
using Script.UI.TouchNotice;
using Script.Data.Enum;

namespace Script.UI.Tutorial
{
	/// <summary>
	/// 마을 입장
	/// </summary>
	public class Tutorial_Town : BaseTutorial
	{
		public override bool IsTutorialSkipable
		{
			get { return false; }
		}

		protected override void _startTutorial ()
		{
			NextStep();
		}
		
		protected override void _endTutorial ()
		{
			_saveTutorial(Data.Enum.E_TutorialType.Town);
			string chapterName = LanguageUtil.ToLanguageText(Data.Enum.BasisType.CHAPT_TITLE_LANG_ID.GetInt(1));
			TouchNoticeUIManager.ShowDescriptionNotice(LocalUtil.ToText( E_LocalizeKey.A938, new object[]{ chapterName }), ()=> {
				nextTutorial();
			});
		}

		protected override void _sendMessage (string methodName)
		{
			SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
		
		void nextTutorial() {
			_startNextTutorial(Data.Enum.E_TutorialType.FirstDungeon);
		}
	}
}
