using Script.Data.Enum;
using Script.UI.Tutorial.DetailData;
using System;

namespace Script.UI.Tutorial
{
    [Serializable]
    public class TutorialData
    {
        public E_StepType StepType;

        /// <summary>
        /// Wait before this step runs; NextStep clears it the first time, so the wait happens only
        /// once.
        /// </summary>
        public float DelayTime;

        // 일회성으로 사용하고 싶으면 ResetDelayTime() 를 호출하면 된다.
        public string MethodName;
        // 대화창 데이터
        public Dialog mDialogData;

        // 튜토리얼 대화창 데이터
        public Arrow mArrowData;

        public MoveCamera mMoveCamera;

        public ArrowDialog mArrowDialogData;

        /// <summary>
        ///   딜레이 값을 초기화 시켜줍니다
        /// </summary>
        public void ResetDelayTime()
        {
            // This changes the shared serialized object, so the delay is gone for any later use of
            // the same data.
            this.DelayTime = 0f;
        }
    }
}
