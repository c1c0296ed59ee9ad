/*
 * Defines item kinds as byte-keyed enhanced enum instances whose value is a localization key. Each
 * kind is paired with the ItemPos it is equipped into and the CreateType used to refresh the
 * character view. The classification properties either compare against specific instances or defer
 * to the ItemPos groups. Kinds without a position, such as beauty items, boxes and materials, hold
 * null and fail the position-based checks.
 */
using System;

using UnityEngine;

using Script.GameSystem.Manager;

namespace Script.Data.Enum
{
    //아이템 타입
    [Serializable]
    public class ItemType : EnhancedEnum.EnumBaseType<ItemType, byte, E_LocalizeKey>
    {
        /// <summary> 장착 위치 </summary>
        public readonly ItemPos mItemPos;
        /// <summary> AI Util 캐릭터 창 갱신용 타입 </summary>
        public readonly CreateType mCreateType;

        public ItemType(byte key, E_LocalizeKey value, ItemPos itemPos, CreateType createType) : base(key, value)
        {
            mItemPos = itemPos;
            mCreateType = createType;
        }

        /// <summary>
        /// Keys start at 1, so no instance has key 0. All eight weapon kinds share ItemPos.WEAPON
        /// and CreateType.WeaponRight.
        /// </summary>
        public static ItemType ONEHAND_SWORD = new ItemType(1, E_LocalizeKey.A210, ItemPos.WEAPON, CreateType.WeaponRight);
        public static ItemType TWOHAND_SWORD = new ItemType(2, E_LocalizeKey.A211, ItemPos.WEAPON, CreateType.WeaponRight);
        public static ItemType SHIELD = new ItemType(3, E_LocalizeKey.A212, ItemPos.SHIELD, CreateType.Shield);
        public static ItemType STAFF = new ItemType(4, E_LocalizeKey.A213, ItemPos.WEAPON, CreateType.WeaponRight);
        public static ItemType SPEAR = new ItemType(5, E_LocalizeKey.A214, ItemPos.WEAPON, CreateType.WeaponRight);
        public static ItemType CLAW = new ItemType(6, E_LocalizeKey.A215, ItemPos.WEAPON, CreateType.WeaponRight);
        public static ItemType KATAR = new ItemType(7, E_LocalizeKey.A216, ItemPos.WEAPON, CreateType.WeaponRight);
        public static ItemType BOW = new ItemType(8, E_LocalizeKey.A217, ItemPos.WEAPON, CreateType.WeaponRight);
        public static ItemType CROSSBOW = new ItemType(9, E_LocalizeKey.A218, ItemPos.WEAPON, CreateType.WeaponRight);
        /// <summary>
        /// Armor, accessories and potions pass null for the create type.
        /// </summary>
        public static ItemType ARMOR = new ItemType(10, E_LocalizeKey.A298, ItemPos.ARMOR, null);
        public static ItemType EARRINGS = new ItemType(11, E_LocalizeKey.A299, ItemPos.EARRINGS, null);
        public static ItemType RING = new ItemType(12, E_LocalizeKey.A300, ItemPos.RING, null);
        public static ItemType BRACELET = new ItemType(13, E_LocalizeKey.A301, ItemPos.BRACELET, null);
        public static ItemType NECKLACE = new ItemType(14, E_LocalizeKey.A302, ItemPos.NECKLACE, null);
        public static ItemType HP = new ItemType(15, E_LocalizeKey.A303, ItemPos.HP, null);
        public static ItemType MP = new ItemType(16, E_LocalizeKey.A304, ItemPos.MP, null);
        public static ItemType C_WEAPON = new ItemType(17, E_LocalizeKey.A305, ItemPos.C_WEAPON, CreateType.WeaponRight);
        public static ItemType C_ARMOR = new ItemType(18, E_LocalizeKey.A306, ItemPos.C_ARMOR, CreateType.Armor);
        public static ItemType C_HELMET = new ItemType(19, E_LocalizeKey.A307, ItemPos.C_HELMET, CreateType.Helmet);
        public static ItemType C_BAG = new ItemType(20, E_LocalizeKey.A308, ItemPos.C_BAG, CreateType.Bag);
        public static ItemType PET = new ItemType(21, E_LocalizeKey.A171, ItemPos.PET, CreateType.Pet);
        /// <summary>
        /// Beauty kinds have a create type but no position, and DYE reuses CreateType.Hair.
        /// </summary>
        public static ItemType HAIR = new ItemType(22, E_LocalizeKey.A309, null, CreateType.Hair);
        public static ItemType FACE = new ItemType(23, E_LocalizeKey.A310, null, CreateType.Face);
        public static ItemType DYE = new ItemType(24, E_LocalizeKey.A311, null, CreateType.Hair);
        /// <summary>
        /// These four have neither a position nor a create type.
        /// </summary>
        public static ItemType BOX = new ItemType(25, E_LocalizeKey.A312, null, null);
        public static ItemType CONSUME = new ItemType(26, E_LocalizeKey.A176, null, null);
        public static ItemType RECIPE_STUFF = new ItemType(27, E_LocalizeKey.A313, null, null);
        public static ItemType UPGRADE = new ItemType(28, E_LocalizeKey.A314, null, null);

        public static ItemType GetByKey(byte key)
        {
            return GetBaseByKey(key);
        }

        /// <summary> 아이템 타입 텍스트 값 </summary>
        public string ItemTypeText
        {
            get
            {
                // Value is the localization key, resolved through LocalUtil's ToText, so this
                // returns an empty string while no localization instance exists.
                return Value.ToText();
            }
        }

        /// <summary> 무기 여부 </summary>
        public bool IsWeapon
        {
            get
            {
                return this == ONEHAND_SWORD
                    || this == TWOHAND_SWORD
                    || this == STAFF
                    || this == SPEAR
                    || this == CLAW
                    || this == KATAR
                    || this == BOW
                    || this == CROSSBOW;
            }
        }

        /// <summary> 치장아이템 여부 </summary>
        public bool IsBeauty
        {
            get
            {
                return this == HAIR
                     || this == FACE
                     || this == DYE;
            }
        }

        /// <summary> 물약 여부 </summary>
        public bool IsPotion
        {
            get
            {
                return this == HP
                    || this == MP;
            }
        }

        /// <summary> 장착품 여부 </summary>
        public bool IsEquip
        {
            get
            {
                // The null check is needed because HAIR, FACE, DYE, BOX, CONSUME, RECIPE_STUFF and
                // UPGRADE have no position.
                if (mItemPos == null) return false;
                return mItemPos.IsEquipGroup;
            }
        }

        /// <summary> 코스튬품 여부 </summary>
        public bool IsCostume
        {
            get
            {
                if (mItemPos == null) return false;
                return mItemPos.IsCostumeGroup;
            }
        }

        public bool IsPet
        {
            get
            {
                // Via IsPetGroup this could also match PET_INVEN, but only PET is ever assigned as
                // a position here.
                if (mItemPos == null) return false;
                return mItemPos.IsPetGroup;
            }
        }

        /// <summary> 합성 가능 여부 </summary>
        public bool IsJoinable
        {
            get
            {
                // Every kind listed here has a null position except HP and MP.
                return IsPotion
                    || this == BOX
                    || this == CONSUME
                    || this == RECIPE_STUFF
                    || this == UPGRADE;
            }
        }

        /// <summary> 강화아이템 </summary>
        public bool IsUpgradeType
        {
            get
            {
                // Position-based, so all eight weapon kinds and ARMOR qualify, while costume kinds
                // do not, since they use the C_ positions.
                return mItemPos == ItemPos.WEAPON
                    || mItemPos == ItemPos.ARMOR;
            }
        }

        public bool IsSoulType
        {
            get
            {
                // Weapons are matched by position and the other six equipment kinds by instance,
                // so for the instances defined here this gives the same result as IsEquip.
                return mItemPos == ItemPos.WEAPON
                    || this == SHIELD
                    || this == ARMOR
                    || this == EARRINGS
                    || this == RING
                    || this == BRACELET
                    || this == NECKLACE;
            }
        }

        /// <summary> 소모아이템 </summary>
        public bool IsConsume
        {
            get
            {
                // Narrower than IsJoinable: RECIPE_STUFF and UPGRADE are joinable but not
                // consumable.
                return IsPotion
                    || this == BOX
                    || this == CONSUME;
            }
        }
    }
}
