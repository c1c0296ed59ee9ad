/*
 * Lists VIP benefit kinds. Each has a byte key, a localization key and a data unit, and the data
 * unit decides how its description text is built. GetByKey looks a benefit up through the base
 * class. GetDescription turns a benefit and an optional amount into display text.
 */
using UnityEngine;
using System;
using Script.Data.Enum;
using EnhancedEnum;

namespace Script.Data.Enum
{
	public class VIPBenefitsType : EnumBaseType<VIPBenefitsType, byte, E_LocalizeKey>
	{
		public VIPBenefitsType(byte key, E_LocalizeKey value, DataUnit unit) : base(key, value)
		{
			this.unit = unit;
		}

		public static VIPBenefitsType NONE_BENEFITS =  new VIPBenefitsType(0, E_LocalizeKey.A630, DataUnit.BOOLEAN);
		public static VIPBenefitsType STAGE_CLEAR_CARD_COUNT = new VIPBenefitsType(1, E_LocalizeKey.A621, DataUnit.INTEGER);
		public static VIPBenefitsType AUTO_BALLTE_USEABLE = new VIPBenefitsType(2, E_LocalizeKey.A622, DataUnit.BOOLEAN);
		public static VIPBenefitsType MAX_ACTIONPOINT_INCREASE = new VIPBenefitsType(3,E_LocalizeKey.A623, DataUnit.INTEGER);
		public static VIPBenefitsType AUTU_PORTION_USABLE = new VIPBenefitsType(4, E_LocalizeKey.A624, DataUnit.BOOLEAN);
		public static VIPBenefitsType STAGE_CLEAR_EXP_INCREASE = new VIPBenefitsType(5, E_LocalizeKey.A625, DataUnit.INTEGER);
		public static VIPBenefitsType STAGE_CLEAR_GOLD_INCREASE= new VIPBenefitsType(6, E_LocalizeKey.A626, DataUnit.INTEGER);
		public static VIPBenefitsType VIPSHOP_USEABLE = new VIPBenefitsType(7, E_LocalizeKey.A627, DataUnit.BOOLEAN);
		public static VIPBenefitsType MAX_BP_INCREASE = new VIPBenefitsType(8, E_LocalizeKey.A715, DataUnit.INTEGER);
		public static VIPBenefitsType LEAGUE_REMATCH_TIME_DECREASE =  new VIPBenefitsType(9, E_LocalizeKey.A629, DataUnit.INTEGER);
        public static VIPBenefitsType RAID_INCREASE =  new VIPBenefitsType(10, E_LocalizeKey.A719, DataUnit.INTEGER);
        public static VIPBenefitsType HARD_INCREASE =  new VIPBenefitsType(11, E_LocalizeKey.A720, DataUnit.INTEGER);
       
		public static VIPBenefitsType GetByKey(byte key)
		{
			return GetBaseByKey(key);
		}


		private readonly DataUnit unit;

		/// <summary>
		/// Converts the number to a string and calls the string overload. The default of 0 suits
		/// boolean benefits, whose text ignores the amount.
		/// </summary>
		public string GetDescription(int value = 0)
		{
			return GetDescription(value.ToString());
		}

		public string GetDescription(string value)
		{
			// A boolean benefit is described by its localization key alone. Every other unit
			// passes the amount to LocalUtil.ToText together with the key.
			if (unit == DataUnit.BOOLEAN)
                return LocalUtil.ToText(Value);

            return LocalUtil.ToText(Value, value);
		}
	}
}
