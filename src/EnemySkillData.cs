using System.Collections.Generic;
using MiniJSON;
using System;
using Multi.Object;


/// <summary>
/// Serializable, so field names are the serialized keys; renaming one loses existing data.
/// </summary>
[Serializable]
public class EnemySkillData
{
    #region EnemySkillData Vars
    /// <summary>
    /// 스킬 ID
    /// </summary>
    public int SkillId;
    /// <summary>
    /// 스킬 이름
    /// </summary>
    public string SkillName;
    /// <summary>
    /// Idle 스킬 이름
    /// </summary>
    public string SkillIdleName;
    /// <summary>
    /// 스킬 데미지
    /// </summary>
    public int SkillDamage;
    /// <summary>
    /// 근거리 스킬 공격1개당 데미지 퍼센트
    /// </summary>
    public List<float> Power;
    /// <summary>
    /// 스킬 이펙트 이름
    /// </summary>
    public string SkillEffectName;
    /// <summary>
    /// Idle 스킬 이펙트 이름
    /// </summary>
    public string SkillIdleEffectName;
    /// <summary>
    /// 스킬 Idle대기 시간
    /// </summary>
    public float IdleDuration;
    /// <summary>
    /// 스킬 유지 시간
    /// </summary>
    public float SkillDuration;
    /// <summary>
    /// 스킬 사정거리 최소
    /// </summary>
    public float MinAreaDistance;
    /// <summary>
    /// 스킬 사정거리 최대
    /// </summary>
    public float MaxAreaDistance;
    /// <summary>
    /// 스킬 확률
    /// </summary>
    public float StateRate;
    /// <summary>
    /// 플레이어를 다운시키는지 여부
    /// </summary>
    public bool IsDownAttack;
    /// <summary>
    /// 화상상태 이상을 만드는지 여부
    /// </summary>
    public bool IsBurn;
    /// <summary>
    /// 빙결상태이상을 만드는지 여부
    /// </summary>
    public bool IsFrozen;
    /// <summary>
    /// 감속상태이상을 만드는지 여부
    /// </summary>
    public bool IsSlow;
    /// <summary>
    /// 스턴상태이상을 만드는지 여부
    /// </summary>
    public bool IsStun;
    /// <summary>
    /// 공중에뜨는 상태이상을 만드는지 여부
    /// </summary>
    public bool IsDown;
    /// <summary>
    /// 이펙트가 기본 공격 이펙트보다 나중에 나오는지 여부
    /// </summary>
    public bool IsEffectExit;
    /// <summary>
    /// 스킬 이펙트 나오는 시간
    /// </summary>
    public float EffectExitTime;

    /// <summary>
    /// 몬스터 이동 time
    /// </summary>
    public float MoveDuration;

    /// <summary>
    /// 몬스터 이동 속도
    /// </summary>
    public float MoveSpeed;

    /// <summary>
    /// 몬스터 이동 시작전 Delay time
    /// </summary>
    public float MoveDelay;
    #endregion
}
