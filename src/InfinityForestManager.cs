using UnityEngine;

/// <summary>
/// 하루살이의 숲 스테이지 오브젝트들 관리
/// (배치 몬스터 생성2 참조)
/// </summary>
public class InfinityForestManager : NonCreateSingleton<InfinityForestManager>
{


}
