/*
 * Declares the item option kinds as fixed, byte-keyed instances of an enhanced enum. Each carries
 * a Korean label, buff timing data and a unit that says how the raw option value is scaled.
 * Display text comes from a language id looked up by key through BasisType, with the scaled value
 * formatted into it. Options with a positive duration convert through ToBuffOption to the option
 * their buff applies, and each option's icon path is built from its key.
 */
using System;
using EnhancedEnum;
using UnityEngine;

namespace Script.Data.Enum
{
    // 아이템 옵션 타입
    public class ItemOptionType : EnumBaseType<ItemOptionType, byte, string>
    {
        /// <summary>
        /// Composite format that pads the key to three digits, so key 7 gives PetSkill_007 at the
        /// end of the path.
        /// </summary>
        public const string PATH = "Public/Texture/PetSkillIcon/PetSkill_{0:000}"; // 버프 아이콘 경로

        /// <summary> 버프 쿨타임 </summary>
        public readonly int CoolTime;

        /// <summary> 버프 유지 시간 </summary>
        public readonly float Duration;

        /// <summary> 쿨타임 끝나자마자 작동하는 버프 여부 </summary>
        public readonly bool IsActiveDelay;

        /// <summary>
        /// Drives the scaling in getPercentage: INTEGER values pass through, PERMILLE values are
        /// divided by ten, and any other unit, such as STRING or BOOLEAN, yields zero.
        /// </summary>
        private readonly DataUnit unit;

        /// <summary>
        /// duration arrives as an int and widens into the float Duration field, so every duration
        /// built here is a whole number.
        /// </summary>
        public ItemOptionType(byte key, string value, int coolTime, int duration, bool isActiveDelay, DataUnit unit) : base(key, value)
        {
            CoolTime = coolTime;
            Duration = duration;
            IsActiveDelay = isActiveDelay;

            this.unit = unit;
        }

        /// <summary>
        /// Keys run from 0 to 57 in declaration order, and GetByKey looks an instance up by this
        /// key through the base class.
        /// </summary>
        public static ItemOptionType NONE = new ItemOptionType(0, "없음", 0, 0, false, DataUnit.STRING);
        public static ItemOptionType STR_PER = new ItemOptionType(1, "힘 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType STR_ADD = new ItemOptionType(2, "힘 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType INT_PER = new ItemOptionType(3, "지능 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType INT_ADD = new ItemOptionType(4, "지능 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType DEX_PER = new ItemOptionType(5, "민첩 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType DEX_ADD = new ItemOptionType(6, "민첩 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType CON_PER = new ItemOptionType(7, "체력 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType CON_ADD = new ItemOptionType(8, "체력 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType HP_PER = new ItemOptionType(9, "HP +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType HP_ADD = new ItemOptionType(10, "HP +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType MP_PER = new ItemOptionType(11, "MP +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType MP_ADD = new ItemOptionType(12, "MP +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType MIN_ATK_ADD = new ItemOptionType(13, "최소 공격력 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType MIN_ATK_PER = new ItemOptionType(14, "최소 공격력 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType MAX_ATK_ADD = new ItemOptionType(15, "최대 공격력 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType MAX_ATK_PER = new ItemOptionType(16, "최대 공격력 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType ATK_ADD = new ItemOptionType(17, "공격력 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType ATK_PER = new ItemOptionType(18, "공격력 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType SKILL_ATK_PER = new ItemOptionType(19, "스킬 공격력 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType DEF_ADD = new ItemOptionType(20, "방어력 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType DEF_PER = new ItemOptionType(21, "방어력 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType CRI_PER = new ItemOptionType(22, "치명타 확률 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType CRI_REG_PER = new ItemOptionType(23, "치명타 저항 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType CRI_DAMAGE_ADD = new ItemOptionType(24, "치명타 데미지 +{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType CRI_DAMAGE_PER = new ItemOptionType(25, "치명타 데미지 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType ACCURACY_PER = new ItemOptionType(26, "명중률 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType DODGE_PER = new ItemOptionType(27, "회피율 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType MOVE_SPEED = new ItemOptionType(28, "이동속도 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        /// <summary>
        /// The four heal options have a cool time of 30000 and IsActiveDelay set, but zero
        /// duration, so they are not buff options.
        /// </summary>
        public static ItemOptionType HEAL_HP_ADD = new ItemOptionType(29, "캐릭터 HP회복 {0}", 30000, 0, true, DataUnit.INTEGER);
        public static ItemOptionType HEAL_HP_PER = new ItemOptionType(30, "캐릭터 HP회복 {0}%", 30000, 0, true, DataUnit.PERMILLE);
        public static ItemOptionType HEAL_MP_ADD = new ItemOptionType(31, "캐릭터 MP회복 {0}", 30000, 0, true, DataUnit.INTEGER);
        public static ItemOptionType HEAL_MP_PER = new ItemOptionType(32, "캐릭터 MP회복 {0}%", 30000, 0, true, DataUnit.PERMILLE);
        public static ItemOptionType COOLDOWN_TIME_DEC = new ItemOptionType(33, "스킬 쿨타임 -{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType COOLDOWN_TIME_DEC_PER = new ItemOptionType(34, "스킬 쿨타임 -{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType NEED_MP_DEC = new ItemOptionType(35, "스킬 필요MP -{0}", 0, 0, false, DataUnit.INTEGER);
        public static ItemOptionType NEED_MP_DEC_PER = new ItemOptionType(36, "스킬 필요MP -{0}%", 0, 0, false, DataUnit.PERMILLE);
        /// <summary>
        /// These three hit-triggered boosts have Duration 10, which makes them buff options;
        /// ToBuffOption maps them to ATK_PER, CRI_PER and CRI_DAMAGE_PER.
        /// </summary>
        public static ItemOptionType BLOW_ATK_PER = new ItemOptionType(37, "타격시 5% 확률로 공격력 +{0}%", 10000, 10, false, DataUnit.PERMILLE);
        public static ItemOptionType BLOW_CRI_PER = new ItemOptionType(38, "타격시 5% 확률로 치명타 확률 +{0}%", 10000, 10, false, DataUnit.PERMILLE);
        public static ItemOptionType BLOW_CRI_ADD_PER = new ItemOptionType(39, "타격시 5% 확률로 치명타 공격력 +{0}%", 10000, 10, false, DataUnit.PERMILLE);
        /// <summary>
        /// The status-effect triggers have a cool time but zero duration, so IsBuffOption is false
        /// and ToBuffOption returns NONE for them.
        /// </summary>
        public static ItemOptionType BLOW_BURN_PER = new ItemOptionType(40, "타격시 {0}% 확률로 화상", 5000, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType BLOW_STUN_PER = new ItemOptionType(41, "타격시 {0}% 확률로 스턴", 5000, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType BLOW_SLOW_PER = new ItemOptionType(42, "타격시 {0}% 확률로 느려짐", 5000, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType BLOW_FROZEN_PER = new ItemOptionType(43, "타격시 {0}% 확률로 빙결", 5000, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType BLOW_STEAL_HP_PER = new ItemOptionType(44, "스킬 타격시 5% 확률로 데미지 {0}% HP로 흡수", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType BLOW_STEAL_MP_PER = new ItemOptionType(45, "스킬 타격시 5% 확률로 데미지 {0}% MP로 흡수", 0, 0, false, DataUnit.PERMILLE);
        /// <summary>
        /// Of the being-hit triggers, the first four carry Duration 10 and are buff options;
        /// BEATK_REFLECT_PER and BEATK_STUN_PER have none.
        /// </summary>
        public static ItemOptionType BEATK_ATK_PER = new ItemOptionType(46, "피격시 5% 확률로 공격력 +{0}%", 10000, 10, false, DataUnit.PERMILLE);
        public static ItemOptionType BEATK_SUPERARMOR_PER = new ItemOptionType(47, "피격시 {0}% 확률로 슈퍼아머", 10000, 10, false, DataUnit.PERMILLE);
        public static ItemOptionType BEATK_DODGE_PER = new ItemOptionType(48, "피격시 5% 확률로 회피 +{0}%", 10000, 10, false, DataUnit.PERMILLE);
        public static ItemOptionType BEATK_MOVE_PER = new ItemOptionType(49, "피격시 5% 확률로 이동속도 +{0}%", 10000, 10, false, DataUnit.PERMILLE);
        public static ItemOptionType BEATK_REFLECT_PER = new ItemOptionType(50, "피격시 {0}% 확률로 피해량의 50% 피해반사", 10000, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType BEATK_STUN_PER = new ItemOptionType(51, "피격시 {0}% 확률로 상대에게 스턴", 5000, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType ADD_GOLD_PER = new ItemOptionType(52, "스테이지 완료시 골드 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType ADD_EXP_PER = new ItemOptionType(53, "스테이지 완료시 경험치 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType EQUIP_LEVEL_DEC = new ItemOptionType(54, "착용 제한 레벨 -{0}", 0, 0, false, DataUnit.INTEGER);
        /// <summary>
        /// BOOLEAN unit, so getPercentage would give 0; isNotValue makes GetItemOptionTypeText
        /// return the text without formatting a value in.
        /// </summary>
        public static ItemOptionType AUTO_GOLD = new ItemOptionType(55, "드랍 골드 자동 습득", 0, 0, false, DataUnit.BOOLEAN);
        public static ItemOptionType BLOCK_PER = new ItemOptionType(56, "막기 확률 +{0}%", 0, 0, false, DataUnit.PERMILLE);
        public static ItemOptionType BARRIER = new ItemOptionType(57, "베리어 +{0}", 0, 0, false, DataUnit.INTEGER);

        public static ItemOptionType GetByKey(byte key)
        {
            return GetBaseByKey(key);
        }

        /// <summary>
        /// The language text acts as the format string. Example: a PERMILLE option with value 125
        /// is formatted with 12.5, while an INTEGER option with 125 is formatted with 125.
        /// </summary>
        public string GetItemOptionTypeText(int value)
        {
            int langId = BasisType.ITEM_OPTION_TYPE_LANG_ID.GetInt(Key);
            string text = langId.ToLanguageText();

            // NONE and AUTO_GOLD skip formatting and return the looked-up text unchanged.
            if (isNotValue)
            {
                return text;
            }
            else
            {
                return string.Format(text, getPercentage(value));
            }
        }

        /// <summary>
        /// Applies the same scaling as the text path and returns it as a number, so a PERMILLE
        /// value of 1234 comes back as 123.4.
        /// </summary>
        public float GetItemOptionTypeValue(int value)
        {
            return getPercentage(value);
        }

        /// <summary>
        /// Example: PERMILLE 1234 becomes 123.4 after multiplying by 0.1 and rounding to one
        /// decimal place. Units other than INTEGER and PERMILLE, including STRING for NONE and
        /// BOOLEAN for AUTO_GOLD, give 0.
        /// </summary>
        private float getPercentage(float input)
        {
            if (this.unit == DataUnit.INTEGER)
            {
                return input;
            }
            else if (this.unit == DataUnit.PERMILLE)
            {
                return (float)Math.Round(input * 0.1, 1); // 소수점 1자리 반올림
            }

            return 0.0f;
        }
        /// <summary>
        /// This overload returns only the multiplier: 1 for INTEGER, 0.1 for PERMILLE and 1 for any
        /// other unit, whereas the scaled overload gives 0 for other units.
        /// </summary>
        public float getPercentage()
        {
            if (this.unit == DataUnit.INTEGER)
            {
                return 1f;
            }
            else if (this.unit == DataUnit.PERMILLE)
            {
                return 0.1f;
            }

            return 1f;
        }

        /// <summary>
        /// Marks the two options whose text is shown without a value formatted into it.
        /// </summary>
        private bool isNotValue => this == NONE || this == AUTO_GOLD;

        /// <summary> 지속 옵션 여부 </summary>
        public bool IsBuffOption
        {
            get
            {
                return Duration > 0f;
            }
        }

        // 지속 옵션인 경우 버프 옵션 타입 반환
        public ItemOptionType ToBuffOption
        {
            get
            {
                // Non-buff options return NONE first, so only options with Duration above zero
                // reach the checks below.
                if (!IsBuffOption)
                {
                    return NONE;
                }
                // 타격 (일정 증가치)
                if (this == BLOW_ATK_PER)
                {
                    return ATK_PER;
                }
                if (this == BLOW_CRI_PER)
                {
                    return CRI_PER;
                }
                if (this == BLOW_CRI_ADD_PER)
                {
                    return CRI_DAMAGE_PER;
                }
                // 피격 (일정 증가치)
                if (this == BEATK_ATK_PER)
                {
                    return ATK_PER;
                }
                // The super armor trigger maps to itself rather than to a plain stat option.
                if (this == BEATK_SUPERARMOR_PER)
                {
                    return BEATK_SUPERARMOR_PER;
                }
                if (this == BEATK_DODGE_PER)
                {
                    return DODGE_PER;
                }
                if (this == BEATK_MOVE_PER)
                {
                    return MOVE_SPEED;
                }

                // Every instance above with a positive duration is matched earlier, so with the
                // current set this line is reached only by an instance outside it.
                return NONE;
            }
        }

        /// <summary> 아이콘 경로 </summary>
        public string IconPath
        {
            get
            {
                // NONE has no icon, so a caller gets null instead of a path for key 0.
                if (this == NONE)
                {
                    return null;
                }

                return string.Format(PATH, Key);
            }
        }

        /// <summary>
        /// Uses a second lookup, ITEM_OPTION_DESC_LANG_ID, so the description comes from a
        /// different language id than the option text and has no value formatted into it.
        /// </summary>
        public string GetSimpleDescription()
        {
            int langId = BasisType.ITEM_OPTION_DESC_LANG_ID.GetInt(Key);
            return langId.ToLanguageText();
        }
    }
}
