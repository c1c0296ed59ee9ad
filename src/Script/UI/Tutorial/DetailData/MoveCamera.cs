using System;
using UnityEngine;

namespace Script.UI.Tutorial.DetailData
{
    [Serializable]
    public class MoveCamera
    {
        public bool IsMainCamera;
        public Vector3 Position;
        public Vector3 EulerAngles;

        /// <summary>
        /// Move duration in seconds; 0 or less jumps there at once.
        /// </summary>
        public float Speed;

        /// <summary>
        /// Wait after arriving, in scaled seconds, before the fade-out and auto-advance.
        /// </summary>
        public float CameraDelay;

        /// <summary>
        /// When false the screen fades in at the start; when true it fades to black at the end.
        /// </summary>
        public bool IsCameraOff;

        //전체화면 이동 속도
        public float FadeSpeed;

        // 타켓을 향하여 시스템 카메라가 이동한후 튜토리얼 카메라를 살려두는지 
        public bool IsMaintain;

        // 타켓을 향하여 이동 후 다음 스텝으로 넘어가는 설정 
        public bool IsAutoNext = true;

        /// <summary>
        /// Curves used for the move and for the fade.
        /// </summary>
        public iTween.EaseType EaseMoveType = iTween.EaseType.linear;

        public iTween.EaseType EaseFadeType = iTween.EaseType.linear;
    }
}
