using Script.Data;
using Script.Data.Manager;
using Script.GameSystem.Manager;

namespace Script.UI.Title
{
    /// <summary>
    /// None is 0 and the steps jump from 5 to 98–100, so do not treat these values as a contiguous
    /// range.
    /// </summary>
    public enum E_ProcessType
    {
        None,
        DownloadData = 5,

        CheckAssetbundle = 98,
        LoadAnimation = 99,
        LoadData = 100,
    }
    /// <summary>
    /// 로딩 중 진행 상황에 관련된 이벤트 (이벤트 안에서 구간별 과정을 파악하기 위해 타입을 전달한다.)
    /// </summary>
    public delegate void LoadingSubProcessEvent(E_ProcessType type, float progress);
    /// <summary>
    /// 로딩 중 진행 상황에 관련된 이벤트 (이벤트 안에서 구간별 진행 상황을 파악하기 위해 이벤트 인자로 구간정보를 전달한다.)
    /// </summary>
    public delegate void LoadingTotalProcessEvent(E_ProcessType type, int start, int end);
}
