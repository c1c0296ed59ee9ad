/*
 * A skill option that counts down per frame. Its cool time is converted from milliseconds to
 * seconds, while its duration is counted down in the same units the option type gives.
 */
using UnityEngine;

using Script.Data;
using Script.Data.Manager;
using Script.Data.Item;
using Script.Data.DNData;
using Script.Data.Enum;

using static Constants;
using static Constants.Resource;
using static Constants.StatusEnum;

namespace Script.Data.Item
{
	public class InProgressSkillOption : SkillOption
	{
		public readonly Transform TF_Attacker;

		private float coolTime;
		private float duration;

		public InProgressSkillOption(ItemOptionType optionType, Transform tf_Attacker, int value) 
			: base(optionType, value, 0)
		{
			this.TF_Attacker = tf_Attacker;
			// The 0.001 factor turns milliseconds into seconds; for example, a CoolTime of 3000
			// gives 3 seconds.
			coolTime = OptionType.CoolTime * 0.001f;
			duration = OptionType.Duration;
		}

		/// <summary>
		/// Call this once per frame. It subtracts Time.deltaTime and returns false once the total
		/// elapsed time reaches the cool time; duration is only reduced while it is still positive.
		/// </summary>
		public bool IsProgress()
		{
			float deltaTime = Time.deltaTime;

			coolTime -= deltaTime;
			if (duration > 0)
				duration -= deltaTime;

			return coolTime > 0;
		}

		/// <summary>
		/// Unlike the base version, this returns null once the duration has run out, and otherwise
		/// builds the info with the flag set to true.
		/// </summary>
		public override ItemInfoData ToItemInfoData()
		{
			return duration > 0 ? new ItemInfoData(this, true) : null;
		}
	}
}
