/*
 * Skippable tutorial. Starting runs its first step, and ending saves Decompose and passes NONE to
 * TutorialManager. Step method names go to this object through SendMessage, and a missing receiver
 * is allowed.
 */
using Script.Data.Enum;
using UnityEngine;

namespace Script.UI.Tutorial
{
    public class Tutorial_Decompose : BaseTutorial
    {
        public override bool IsTutorialSkipable { get { return true; } }

        protected override void _startTutorial()
        {
            NextStep();
        }

        protected override void _endTutorial()
        {
            _saveTutorial(E_TutorialType.Decompose);
            _startNextTutorial(E_TutorialType.NONE);
        }
        protected override void _sendMessage(string methodName)
        {
            SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
