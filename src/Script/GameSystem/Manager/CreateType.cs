/*
 * Defines a fixed set of equipment and appearance slots as enhanced-enum instances, each with a
 * numeric key, a display name, a resource path prefix, a child name and a link name. String.Empty
 * marks a field a slot doesn't use, and IsCloneWeapon picks out the two left-hand weapon kinds.
 */
using EnhancedEnum;

namespace Script.GameSystem.Manager
{
    public class CreateType : EnumBaseType<CreateType>
    {
        public static CreateType Armor = new CreateType(1, "방어구", "Public/Characters/", "armor", string.Empty);
        public static CreateType WeaponRight = new CreateType(2, "무기 오른손", "Public/Item/", "weaponR", "p_wp_r_hand");
        public static CreateType Helmet = new CreateType(3, "모자", "Public/Characters/", "helmet", "p_pt_hem");
        public static CreateType Bag = new CreateType(4, "백팩", "Public/Item/", string.Empty, "Bip01 Spine1");
        public static CreateType Shield = new CreateType(5, "방패", "Public/Item/", "shield", "p_wp_shield");
        public static CreateType Face = new CreateType(6, "얼굴", "Public/Characters/Face/", "face", "p_pt_face");
        public static CreateType Hair = new CreateType(7, "머리", "Public/Characters/Hair/", "hair", "p_pt_hair");
        public static CreateType Pet = new CreateType(8, "펫", string.Empty, string.Empty, string.Empty);
        public static CreateType WeaponLeft = new CreateType(9, "무기 왼손", "Public/Item/", "weaponL", "p_wp_l_hand");

        /// <summary>
        /// Katar variants share the path and child names of the plain weapon slots but use
        /// different link names.
        /// </summary>
        public static CreateType WeaponRight_Katar = new CreateType(10, "카타르 무기 오른손", "Public/Item/", "weaponR", "Bip01 R Forearm");
        public static CreateType WeaponLeft_Katar = new CreateType(11, "카타르 무기 왼손", "Public/Item/", "weaponL", "Bip01 L Forearm");

        public static CreateType Mantle = new CreateType(12, "망토", "Public/Item/", string.Empty, "p_pt_mantle");
        public static CreateType Wing = new CreateType(13, "날개", "Public/Item/", string.Empty, "p_pt_wing");

        public readonly string Path;
        public readonly string ChildName;
        public readonly string LinkName;

        public CreateType(int key, string value, string path, string childName, string linkName)
            : base(key, value)
        {
            Path = path;
            ChildName = childName;
            LinkName = linkName;
        }

        /// <summary>
        /// Declared after the constructor, yet static fields still initialize in textual order; it
        /// shares Bag's display name but has its own key 14 and link name.
        /// </summary>
        public static CreateType BackPack = new CreateType(14, "백팩", "Public/Item/", string.Empty, "p_pt_back");

        public bool IsCloneWeapon
        {
            // True only for WeaponLeft and WeaponLeft_Katar.
            get { return this == WeaponLeft || this == WeaponLeft_Katar; }
        }
    }
}
