/*
 * Runs a scripted tutorial as a queue of steps. StartTutorial copies the serialized
 * TutorialDataList into the queue, drops the list and lets the subclass begin. After that, each
 * NextStep call takes one step off the queue and raises the matching show callback. A step with a
 * delay is held back by a coroutine, which calls NextStep itself once the delay ends. EndTutorial
 * lets the subclass finish, then destroys the game object that Awake kept alive across scene
 * loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Script.UI.Tutorial.DetailData;
using Script.Data.Enum;
using Script.GameSystem.Manager;

namespace Script.UI.Tutorial
{
    public abstract class BaseTutorial : MonoBehaviour
    {
        public System.Action<Dialog> onShowDialog { get; set; }
        public System.Action<Arrow> onShowArrow { get; set; }
        public System.Action<MoveCamera> onMoveCamera { get; set; }
        public System.Action<int, ArrowDialog> onShowArrowDialog { get; set; }
        public abstract bool IsTutorialSkipable { get; }

        /// <summary>
        /// Filled in the inspector and read once in init, then cleared and set to null, so after
        /// the start the queue holds the only copy.
        /// </summary>
        public List<TutorialData> TutorialDataList = new List<TutorialData>();

        private Queue<TutorialData> tutorialDataQueue = new Queue<TutorialData>();

        private bool isDelay = false;
        /// <summary>
        /// Counts consecutive ArrowDialog steps, and every other step type resets it to 0. For
        /// example, three ArrowDialog steps in a row pass 1, 2 and 3 to onShowArrowDialog.
        /// </summary>
        private int countOfArrowDialogStep;

        private GameObject myGameObject;
        private void Awake()
        {
            myGameObject = this.gameObject;
            DontDestroyOnLoad(myGameObject);
        }

        /// <summary>
        ///   튜토리얼이 시작될때 호출됩니다
        /// </summary>
        protected abstract void _startTutorial();

        /// <summary>
        ///   튜토리얼이 끝날때 호출됩니다
        /// </summary>
        protected abstract void _endTutorial();

        /// <summary>
        ///   튜토리얼 중에 실행할 메서드
        /// </summary>
        protected abstract void _sendMessage(string methodName);

        public void StartTutorial()
        {
            init();
            _startTutorial();
        }

        /// <summary>
        ///   다음 스탭으로 넘어 갑니다.
        /// </summary>
        public void NextStep()
        {
            // Calls made during a delay are refused, so a step cannot be skipped or run twice
            // while the coroutine is waiting.
            if(isDelay == true)
            {
                Constants.LogError("잘못된 데이터 : 딜레이 중에 호출 되었습니다");
                return;
            }

            // Running out of steps ends the tutorial instead of leaving it stuck.
            if (tutorialDataQueue.Count == 0)
            {
                Constants.LogError("다음 스텝이 존재하지 않습니다");
                this.EndTutorial();
                return;
            }

            TutorialData tutorialData = tutorialDataQueue.Peek();

            float delayTime = tutorialData.DelayTime;

            if(delayTime > 0)
            {
                // Example: a step with DelayTime 2 is peeked and its delay set to 0. After 2
                // seconds delayAction calls NextStep, which now dequeues and runs the same step.
                tutorialData.ResetDelayTime(); // DelayTime 데이터를 초기화 시켜주어 다음 스탭에서 다시 작동 되는걸 방지

                this.StartCoroutine("delayAction", delayTime);
                return;
            }


            tutorialData = tutorialDataQueue.Dequeue();

            // 메서드 명이 존재하면 실행합니다
            if(string.IsNullOrEmpty((tutorialData.MethodName)) == false)
            {
                // The step's named method runs before its show callback is raised.
                _sendMessage(tutorialData.MethodName);
            }

            switch (tutorialData.StepType)
            {
                case E_StepType.None:
                    countOfArrowDialogStep = 0;
                    break;
                case E_StepType.Dialog:
                    countOfArrowDialogStep = 0;
                    CustomUtils.Execute(onShowDialog, tutorialData.mDialogData);
                    break;
                case E_StepType.Arrow:
                    countOfArrowDialogStep = 0;
                    CustomUtils.Execute(onShowArrow, tutorialData.mArrowData);
                    break;
                case E_StepType.MoveCamera:
                    countOfArrowDialogStep = 0;
                    CustomUtils.Execute(onMoveCamera, tutorialData.mMoveCamera);
                    break;
                case E_StepType.ArrowDialog:
                    ++countOfArrowDialogStep;
                    CustomUtils.Execute(onShowArrowDialog, countOfArrowDialogStep, tutorialData.mArrowDialogData);
                    break;
                default:
                    Constants.LogError("Setp Type Error = ", tutorialData.StepType);
                    break;
            }
           
        }
        public void EndTutorial()
        {
            _endTutorial();
            dataReset(); 

            // The bool cast is Unity's existence check, so an object that is already destroyed is
            // not destroyed again.
            if ((bool)myGameObject)
            {
                Destroy(myGameObject);
            }
        }

        /// <summary>
        ///   다음 튜토리얼을 실행합니다
        /// </summary>
        protected void _startNextTutorial(E_TutorialType tutorialType)
        {
            if (TutorialManager.Instance == null)
            {

                return;
            }

            TutorialManager.Instance.NextTutorial(tutorialType);
        }

        /// <summary>
        ///   튜토리얼 진행상태 저장
        /// </summary>
        protected bool _saveTutorial(E_TutorialType tutorialType)
        {
            if (TutorialManager.Instance == null)
            {
                return false;
            }

            return TutorialManager.Instance.SaveTutorial(tutorialType);
        }

        private void init()
        {
            for (int i = 0; i < TutorialDataList.Count; i++)
            {
                tutorialDataQueue.Enqueue(TutorialDataList[i]);
            }

            // The list is cleared only after its items are queued; the queue keeps its own
            // references to them.
            dataReset();
        }

        private IEnumerator delayAction(float delayTime)
        {
            isDelay = true;
            yield return new WaitForSeconds(delayTime);
            // The flag is cleared before NextStep runs, so that call is not refused.
            isDelay = false;
            NextStep();
        }

        /// <summary>
        ///   튜토리얼에 사용했던 데이터를 제거합니다
        /// </summary>
        private void dataReset()
        {
            // Guards a second call, because the list is null after the first one.
            if(TutorialDataList == null)
            {
                return;
            }

            TutorialDataList.Clear();
            TutorialDataList = null;
        }
    }

}
