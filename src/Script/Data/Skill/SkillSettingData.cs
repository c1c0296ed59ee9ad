/*
 * Serializable bundle of per-skill attack settings, each field labelled by a
 * TooltipCustomAttribute giving a display name and help text. It holds casting, duration,
 * knockback, status chance, camera shake, forward movement and invincibility values, and has no
 * logic of its own.
 */
using System.Collections.Generic;

namespace Script.Data.Skill
{
	/// <summary>
	/// Class for keeping all skill attack components
	/// Data for setting attacks skill(Skill info data is set in here)
	/// </summary>
	[System.Serializable]
	public class SkillSettingData
	{
		[TooltipCustomAttribute ("스킬 이름", "스킬 이름입니다.\n실제 게임내에서 사용됩니다.\n스킬 Icon 이름과 같아야 합니다.")]
		public string SkillName;

		/// <summary>
		/// Left empty, no animation plays while casting.
		/// </summary>
		[TooltipCustomAttribute ("캐스팅 애니 이름", "캐스팅 애니메이션 이름입니다.\n실제 게임내에서 사용됩니다.\n애니메이션 이름과 같아야 합니다.\n입력하지 않으면 캐스팅중에 애니메이션이 재생되지 않습니다.")]
		public string CastingAniName;

		public List<float> Power;

		[TooltipCustomAttribute ("스킬 유지 시간", "스킬 유지시간입니다.\n설정한 시간동안 사용중으로 판단합니다.")]
		public float SkillActiveTime;

		[TooltipCustomAttribute ("움직임 가능 시간", "설정한 시간후에 움직임이 가능해집니다.")]
		public float MoveableStartTime;

		[TooltipCustomAttribute ("공격중 회전 가능", "공격중 회전(방향만 바꾸기)이 가능한지 불가능한지를 설정합니다.")]
		public bool IsRotAble;

		[TooltipCustomAttribute ("이펙트 링크 해제", "이펙트가 아래 설정된 시간 후에 캐릭터와의 링크가 해제됩니다.")]
		public bool IsEffectExit;

		/// <summary>
		/// Meaningful only when IsEffectExit is true.
		/// </summary>
		[TooltipCustomAttribute ("이펙트 링크 해제 시간", "설정된 시간후에 캐릭터와의 링크가 해제됩니다.")]
		public float EffectExitTime;

		/// <summary>
		/// plusSpeed applies to ordinary hits and FinalPlusSpeed to the final hit.
		/// </summary>
		[TooltipCustomAttribute ("밀려나는 정도", "맞고 밀려나는 정도를 설정합니다.")]
		public float plusSpeed;

		[TooltipCustomAttribute ("막타 밀려나는 정도", "막타를 맞고 밀려나는 정도를 설정합니다.")]
		public float FinalPlusSpeed;

		/// <summary>
		/// A chance from 0 to 1, e.g. 0.25 for one in four.
		/// </summary>
		[TooltipCustomAttribute ("상태이상 확률", "상태이상 확률입니다. 0 ~ 1사이의 실수로 표기합니다.")]
		public float StateRate;

		/// <summary>
		/// The three shake fields work together: wait shakeDelay, then shake at shakePower for
		/// shakeTime.
		/// </summary>
		[TooltipCustomAttribute ("카메라 흔들기 지연시간", "설정한 시간 후에 카메라가 흔들립니다.")]
		public float shakeDelay;

		[TooltipCustomAttribute ("카메라 흔들기 유지시간", "카메라 흔들림 이펙트가 유지 시간입니다.")]
		public float shakeTime;

		[TooltipCustomAttribute ("카메라 흔들기 강도", "카메라가 흔들리는 강도입니다.")]
		public float shakePower;

		/// <summary>
		/// The three forward fields work together: wait moveForwardDelay, then move at
		/// moveForwardSpeed for moveForwardDuration.
		/// </summary>
		[TooltipCustomAttribute ("전방 이동 딜레이", "설정된 시간 후에 전방으로 이동합니다.")]
		public float moveForwardDelay;

		[TooltipCustomAttribute ("전방 이동 지속시간", "설정된 시간동안 전방으로 이동합니다.")]
		public float moveForwardDuration;

		[TooltipCustomAttribute ("전방 이동 속도", "전방으로 이동할때의 속도를 지정합니다.")]
		public float moveForwardSpeed;

		[TooltipCustomAttribute ("무적", "이 스킬을 사용중에는 무적입니다.")]
		public bool IsInvincible;
	}
}
