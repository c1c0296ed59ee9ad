using System;
using System.Collections.Generic;
using Script.Data.DNData;

namespace Script.Data.Stage
{
	/// <summary>
	/// 몬스터 AI
	/// </summary>
	public class MonsterAIData
	{
		/// <summary>
		/// ai 대응, 캐릭터 accessaddkey
		/// </summary>
		public readonly AI.AIMode e_AIMode;

		/// <summary>
		/// 방어구역 반경
		/// </summary>
		public readonly float Cognizance;

		/// <summary>
		/// 구역1반경
		/// </summary>
		public readonly float Area1Distance;

		/// <summary>
		/// 구역2반경
		/// </summary>
		public readonly float Area2Distance;

		/// <summary>
		/// 기본 공격 최단 거리
		/// </summary>
		public readonly float MinAttackDistance;

		/// <summary>
		/// 기본 공격 최장 거리
		/// </summary>
		public readonly float MaxAttackDistance;

		/// <summary>
		/// 정지시간
		/// </summary>
		public readonly float StopTime;

		/// <summary>
		/// 전투 시간
		/// </summary>
		public readonly float AttackAbleTime;

		/// <summary>
		/// 공격 쿨 타임
		/// </summary>
		public readonly float AttackCoolTime;

		/// <summary>
		/// 공격 선딜
		/// </summary>
		public readonly float AttackBeforeDelay;

		/// <summary>
		/// 공격 후딜
		/// </summary>
		public readonly float AttackAfterDelay;

		/// <summary>
		/// 공격 중 타겟 변경
		/// </summary>
		public readonly float TargetChangeTime;

		/// <summary>
		/// 피격 쿨다운
		/// </summary>
		public readonly float DamageCoolDown;

		/// <summary>
		/// 원거리
		/// </summary>
		public readonly string ThrowObject;

		/// <summary>
		/// 스킬 사용가능시간
		/// </summary>
		public readonly float SkillAbleTime;

		/// <summary>
		/// 기본1 - 스킬 결정여부
		/// </summary>
		public readonly int Area1DecisionSkill;

		/// <summary>
		/// 스킬
		/// </summary>
		public readonly List<int> SkillList;

		/// <summary>
		/// 기본2 - 스킬 결정여부
		/// </summary>
		public readonly int Area2DecisionSkill;

		/// <summary>
		/// 정찰 시간 간격
		/// </summary>
		public readonly float TimeCheckTime;

		/// <summary>
		/// 정찰 결정수
		/// </summary>
		public readonly int DecisionPoint;

		/// <summary>
		/// 생명력 자연 재생여부
		/// </summary>
		public readonly bool RecoveryUse;

		/// <summary>
		/// 생명력 자연 재생속도
		/// </summary>
		public readonly float RecoverySpeed;

		/// <summary>
		/// 생명력 자연 재생수치
		/// </summary>
		public readonly int RecoveryValue;

		/// <summary>
		/// 페이즈 전환 hp
		/// </summary>
		public readonly int PhaseChange;

		/// <summary>
		/// 다음 ai
		/// </summary>
		public readonly int PhaseNextAI;

		/// <summary>
		/// The separator must be the same one the table uses in the skill column.
		/// </summary>
		public MonsterAIData( char[] separator, MonsterAIDataHelper helperData )
		{
			e_AIMode = Constants.ToEnum<AI.AIMode>( helperData.ai_mode );
			Cognizance = helperData.cognizance;
			Area1Distance = helperData.area1_distance;
			MinAttackDistance = helperData.min_attack_distance;
			MaxAttackDistance = helperData.max_attack_distance;
			StopTime = helperData.stop_time;
			AttackAbleTime = helperData.attackable_time;
			AttackCoolTime = helperData.attack_cool_time;
			AttackBeforeDelay = helperData.attack_before_delay;
			AttackAfterDelay = helperData.attack_after_delay;
			TargetChangeTime = helperData.target_change_time;
			DamageCoolDown = helperData.damage_cool_down;

			#region 원거리 공격
			// An empty value leaves ThrowObject null rather than empty.
			if( !string.IsNullOrEmpty( helperData.throw_object ) )
				ThrowObject = helperData.throw_object;
			#endregion

			#region 스킬
			SkillAbleTime = helperData.skillable_time;
			Area1DecisionSkill = helperData.area1_decision_skill;
			Area2Distance = helperData.area2_distance;

			// Always created, so it is empty rather than null when the column is blank.
			SkillList = new List<int>();
			if( !string.IsNullOrEmpty( helperData.skill ) )
			{
				string[] split = helperData.skill.Split( separator, StringSplitOptions.RemoveEmptyEntries );
				for( int i = 0; i < split.Length; i++ )
				{
					// Pieces that are not numbers are dropped silently.
					if( CustomUtils.IsNumber( split[i] ) )
						SkillList.Add( int.Parse( split[i] ) );

				}
			}

			Area2DecisionSkill = helperData.area2_decision_skill;
			#endregion

			#region 정찰
			TimeCheckTime = helperData.time_check_time;
			DecisionPoint = helperData.decision_point;
			#endregion

			#region 생명력 자연 재생
			// Only the value 1 means true; any other value is false.
			RecoveryUse = helperData.recovery_use == 1;
			RecoverySpeed = helperData.recovery_speed;
			RecoveryValue = helperData.recovery_value;
			#endregion

			#region 페이즈
			PhaseChange = helperData.phase_change;
			PhaseNextAI = helperData.phase_next_ai;
			#endregion
		}
	}
}
