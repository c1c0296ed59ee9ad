using System;

namespace Script.UI.Tutorial.DetailData
{
    [Serializable]
    public class Arrow
    {
        public int ArrowCount;
        public float CellWidth;
        public string WidgetPath;

        /// <summary>
        /// Default dialog width and text key are used when none is set in the inspector.
        /// </summary>
        public bool IsDepthMask = false;

        /// <summary>
        /// 튜토리얼 실행시 조작 차단 여부
        /// </summary>
        public bool IsBlock = true;

        /// <summary>
        ///   튜토리얼이 알수 없는 이유로 끝나지 않는 현상을 방지 합니다
        /// </summary>
        public bool IsButtonNext = true;

  
    }
}
