using System;
using System.Collections.Generic;
using System.Globalization;
using Script.Data.DNData;

namespace Script.Data.Stage
{
	/// <summary>
	/// 몬스터 스킬 데이터
	/// </summary>
	public class MonsterSkillData
	{
		public readonly int SkillId;

		/// <summary>
		/// 이름
		/// </summary>
		public readonly string SkillName;

		/// <summary>
		/// 필살기 공격력
		/// </summary>
		public readonly int SkillDamage;

		/// <summary>
		/// 공격력 분산값
		/// </summary>
		public readonly List<float> Power;

		/// <summary>
		/// 스킬 이펙트 이름
		/// </summary>
		public readonly string SkillEffectName;

		/// <summary>
		/// 스킬 대기 애니메이션
		/// </summary>
		public readonly string SkillIdleName;

		/// <summary>
		/// 스킬 대기 이펙트
		/// </summary>
		public readonly string SkillIdleEffectName;

		/// <summary>
		/// 스킬 대기 시간
		/// </summary>
		public readonly float IdleDuration;

		/// <summary>
		/// 스킬 지속시간
		/// </summary>
		public readonly float SkillDuration;

		/// <summary>
		/// 스킬 사용 가능시작 최소거리
		/// </summary>
		public readonly float MinAreaDistance;

		/// <summary>
		/// 스킬 사용 가능시작 최대거리
		/// </summary>
		public readonly float MaxAreaDistance;

		/// <summary>
		/// 사용 확률
		/// </summary>
		public readonly float StateRate;

		/// <summary>
		/// 다운여부(추가타 조건발생 다운공격)
		/// </summary>
		public readonly bool DownAttack;

		/// <summary>
		/// 화상
		/// </summary>
		public readonly bool Burn;

		/// <summary>
		/// 빙결
		/// </summary>
		public readonly bool Fronzen;

		/// <summary>
		/// 감속
		/// </summary>
		public readonly bool Slow;

		/// <summary>
		/// 기절
		/// </summary>
		public readonly bool Stun;

		/// <summary>
		/// 넉다운
		/// </summary>
		public readonly bool Down;

		/// <summary>
		/// 이펙트 종료 시키기
		/// </summary>
		public readonly bool EffectExit;

		/// <summary>
		/// 이펙트 종료 시간
		/// </summary>
		public readonly float EffectExitTime;

		/// <summary>
		/// 움직일 duration
		/// </summary>
		public readonly float MoveDuration;

		/// <summary>
		/// 움직일 speed
		/// </summary>
		public readonly float MoveSpeed;

		/// <summary>
		/// 움직일 딜레이
		/// </summary>
		public readonly float MoveDelay;

		/// <summary>
		/// The separator splits power_divide into the damage split values.
		/// </summary>
		public MonsterSkillData( char[] separator, MonsterSkillDataHelper data )
		{
			SkillId = data.mskill_id;
			SkillName = data.name;
			SkillDamage = data.damage;
			Power = new List<float>();
			// Power stays empty, not null, when the column is blank.
			if( !string.IsNullOrEmpty( data.power_divide ) )
			{
				string[] powers = data.power_divide.Split( separator, StringSplitOptions.RemoveEmptyEntries );

				foreach( var power in powers )
					Power.Add( float.Parse( power, CultureInfo.InvariantCulture ) );
			}


			// Empty names are left null, so callers can test for null only.
			if( !string.IsNullOrEmpty( data.skill_effect_name ) )
				SkillEffectName = data.skill_effect_name;

			if( !string.IsNullOrEmpty( data.skill_idle_name ) )
				SkillIdleName = data.skill_idle_name;

			if( !string.IsNullOrEmpty( data.skill_idle_effect ) )
				SkillIdleEffectName = data.skill_idle_effect;

			IdleDuration = data.idle_duration;
			SkillDuration = data.skill_duration;
			MinAreaDistance = data.min_area_distance;
			MaxAreaDistance = data.max_area_distance;
			StateRate = data.state_rate;
			// Each flag column is true only for the value 1.
			DownAttack = data.down_attack == 1;
			Burn = data.burn == 1;
			Fronzen = data.frozen == 1;
			Slow = data.slow == 1;
			Stun = data.stun == 1;
			Down = data.down == 1;

			EffectExit = data.effect_exit == 1;
			EffectExitTime = data.effect_exit_time;

			MoveDuration = data.move_duration;
			MoveSpeed = data.move_speed;
			MoveDelay = data.move_delay;
		}
	}
}
