/*
 * Lists where an item can sit, as byte-keyed enhanced enum instances: the inventory, costume, pet
 * and storage containers, the equipment slots, the two potion slots, and the costume and pet
 * slots. The group properties classify a position by comparing instances. ItemOptionPos maps each
 * wearable slot to an E_ItemOptionPos value, and TextValue turns that value into a localized slot
 * name.
 */
using System;

namespace Script.Data.Enum
{
    /// <summary> 아이템 위치 타입 </summary>
    [Serializable]
    public class ItemPos : EnhancedEnum.EnumBaseType<ItemPos, byte, string>
    {
        public ItemPos(byte key, string value) : base(key, value)
        {
        }

        /// <summary>
        /// Keys 0 to 3 are containers; keys 4 to 17 are the slots an item occupies when worn or
        /// set.
        /// </summary>
        public static ItemPos INVEN = new ItemPos(0, "인벤");
        public static ItemPos COS_INVEN = new ItemPos(1, "코스튬인벤");
        public static ItemPos PET_INVEN = new ItemPos(2, "펫인벤");
        public static ItemPos STORAGE = new ItemPos(3, "창고");
        public static ItemPos WEAPON = new ItemPos(4, "무기");
        public static ItemPos SHIELD = new ItemPos(5, "방패");
        public static ItemPos ARMOR = new ItemPos(6, "방어구");
        public static ItemPos EARRINGS = new ItemPos(7, "귀걸이");
        public static ItemPos RING = new ItemPos(8, "반지");
        public static ItemPos BRACELET = new ItemPos(9, "팔찌");
        public static ItemPos NECKLACE = new ItemPos(10, "목걸이");
        public static ItemPos HP = new ItemPos(11, "HP물약");
        public static ItemPos MP = new ItemPos(12, "MP물약");
        public static ItemPos C_WEAPON = new ItemPos(13, "코스튬무기");
        public static ItemPos C_ARMOR = new ItemPos(14, "코스튬방어구");
        public static ItemPos C_HELMET = new ItemPos(15, "코스튬모자");
        public static ItemPos C_BAG = new ItemPos(16, "코스튬백팩");
        public static ItemPos PET = new ItemPos(17, "펫");

        public static ItemPos GetByKey(byte key)
        {
            return GetBaseByKey(key);
        }

        /// <summary> 현재 착용중인지 여부 </summary>
        public bool IsCurEquipped
        {
            // Only the four containers count as not equipped, so the HP and MP potion slots and
            // PET count as equipped.
            get
            {
                if (this == INVEN || this == COS_INVEN || this == PET_INVEN || this == STORAGE)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary> 메인옵션 문구 </summary>
        public string MainOptionTypeText
        {
            get
            {
                // WEAPON and NECKLACE show the attack label; every other position, including the
                // containers and potions, shows the defense label.
                if (this == WEAPON || this == NECKLACE)
                {
                    return E_LocalizeKey.A182.ToText(); /*공격력*/
                }
                return E_LocalizeKey.A183.ToText(); /*방어력*/
            }
        }

        /// <summary>
        /// True for the main inventory container, the seven equipment slots and both potion slots,
        /// but not for the costume, pet or storage positions.
        /// </summary>
        public bool IsInvenGroup
        {
            get
            {
                return this == INVEN
                    || this == WEAPON
                    || this == SHIELD
                    || this == ARMOR
                    || this == EARRINGS
                    || this == RING
                    || this == BRACELET
                    || this == NECKLACE
                    || this == HP
                    || this == MP;
            }
        }

        /// <summary> 장비 장착 그룹 (무기~목걸이) </summary>
        public bool IsEquipGroup
        {
            // Unlike IsInvenGroup, this excludes both the INVEN container and the potion slots.
            get
            {
                return this == WEAPON
                    || this == SHIELD
                    || this == ARMOR
                    || this == EARRINGS
                    || this == RING
                    || this == BRACELET
                    || this == NECKLACE;
            }
        }

        /// <summary> 코스튬 장착 그룹 (무기~가방) </summary>
        public bool IsCostumeGroup
        {
            get
            {
                // Includes the costume inventory container together with the four costume slots.
                return this == COS_INVEN
                    || this == C_WEAPON
                    || this == C_ARMOR
                    || this == C_HELMET
                    || this == C_BAG;
            }
        }

        public bool IsPetGroup
        {
            get
            {
                // Like the costume group, this includes the pet container as well as the slot.
                return this == PET_INVEN
                    || this == PET;
            }
        }

        public bool IsPortion
        {
            get
            {
                // Uses the non-short-circuit | on two bools, which gives the same result as ||
                // here.
                return this == HP | this == MP;
            }
        }

        public bool IsStorageGroup
        {
            get
            {
                // Storage is a group of one position.
                return this == STORAGE;
            }
        }

        /// <summary> 아이템옵션 위치 </summary>
        public E_ItemOptionPos ItemOptionPos
        {
            get
            {
                // Containers, HP and MP have no option position and fall through to None.
                if (this == WEAPON)
                {
                    return E_ItemOptionPos.WEAPON;
                }
                if (this == SHIELD)
                {
                    return E_ItemOptionPos.SHIELD;
                }
                if (this == ARMOR)
                {
                    return E_ItemOptionPos.ARMOR;
                }
                if (this == EARRINGS)
                {
                    return E_ItemOptionPos.EARRINGS;
                }
                if (this == RING)
                {
                    return E_ItemOptionPos.RING;
                }
                if (this == BRACELET)
                {
                    return E_ItemOptionPos.BRACELET;
                }
                if (this == NECKLACE)
                {
                    return E_ItemOptionPos.NECKLACE;
                }
                if (this == C_WEAPON)
                {
                    return E_ItemOptionPos.C_WEAPON;
                }
                if (this == C_ARMOR)
                {
                    return E_ItemOptionPos.C_ARMOR;
                }
                if (this == C_HELMET)
                {
                    return E_ItemOptionPos.C_HELMET;
                }
                if (this == C_BAG)
                {
                    return E_ItemOptionPos.C_BAG;
                }
                if (this == PET)
                {
                    return E_ItemOptionPos.PET;
                }

                return E_ItemOptionPos.None;
            }
        }

        public string TextValue
        {
            get
            {
                // Goes through ItemOptionPos, so positions mapped to None, including the
                // containers and potions, give null rather than text.
                switch (ItemOptionPos)
                {
                    case E_ItemOptionPos.WEAPON: return E_LocalizeKey.A484.ToText();
                    case E_ItemOptionPos.SHIELD: return E_LocalizeKey.A212.ToText();
                    case E_ItemOptionPos.ARMOR: return E_LocalizeKey.A298.ToText();
                    case E_ItemOptionPos.EARRINGS: return E_LocalizeKey.A299.ToText();
                    case E_ItemOptionPos.RING: return E_LocalizeKey.A300.ToText();
                    case E_ItemOptionPos.BRACELET: return E_LocalizeKey.A301.ToText();
                    case E_ItemOptionPos.NECKLACE: return E_LocalizeKey.A302.ToText();
                    case E_ItemOptionPos.C_WEAPON: return E_LocalizeKey.A305.ToText();
                    case E_ItemOptionPos.C_ARMOR: return E_LocalizeKey.A306.ToText();
                    case E_ItemOptionPos.C_HELMET: return E_LocalizeKey.A307.ToText();
                    case E_ItemOptionPos.C_BAG: return E_LocalizeKey.A308.ToText();
                    case E_ItemOptionPos.PET: return E_LocalizeKey.A171.ToText();
                    default: return null;
                }
            }
        }
    }
}
