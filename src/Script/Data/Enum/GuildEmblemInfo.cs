/*
 * Pairs numbered guild emblem colour slots with Color32 values, tagging each as an icon colour or
 * a background colour, and builds texture resource paths for emblem images. Both colour sets reuse
 * keys 1 to 9, so GetEmblemColor matches on the tag and the key together rather than on the key
 * alone. GetEmblemPath joins the folder, a per-type prefix and a two-digit number.
 */
using EnhancedEnum;
using UnityEngine;

namespace Script.Data.Enum
{
    public class GuildEmblemInfo : EnumBaseType<GuildEmblemInfo, int, Color32>
    {

        /// <summary>
        /// Separates the two colour sets that share the same key numbers.
        /// </summary>
        public readonly E_GuildEmblem colorType;

        public GuildEmblemInfo(int key, Color32 value, E_GuildEmblem colorType) : base(key, value)
        {
            this.colorType = colorType;
        }

        /// <summary>
        /// GetEmblemPath joins the folder and one of the two prefixes below with a two-digit
        /// number.
        /// </summary>
        public static readonly string EmblemPath = "Public/Texture/GuildEmblem/";
        public static readonly string EmblemIcon = "GuildEmblem_Icon_";
        public static readonly string EmblemBg = "GuildEmblem_Bg_";

        public static readonly GuildEmblemInfo IconColor1 = new GuildEmblemInfo(1, new Color32(254, 254, 254, 255), E_GuildEmblem.Icon);
        public static readonly GuildEmblemInfo IconColor2 = new GuildEmblemInfo(2, new Color32(152, 152, 152, 255), E_GuildEmblem.Icon);
        public static readonly GuildEmblemInfo IconColor3 = new GuildEmblemInfo(3, new Color32(17, 17, 17, 255), E_GuildEmblem.Icon);
        public static readonly GuildEmblemInfo IconColor4 = new GuildEmblemInfo(4, new Color32(231, 56, 38, 255), E_GuildEmblem.Icon);
        public static readonly GuildEmblemInfo IconColor5 = new GuildEmblemInfo(5, new Color32(241, 134, 40, 255), E_GuildEmblem.Icon);
        public static readonly GuildEmblemInfo IconColor6 = new GuildEmblemInfo(6, new Color32(235, 200, 36, 255), E_GuildEmblem.Icon);
        public static readonly GuildEmblemInfo IconColor7 = new GuildEmblemInfo(7, new Color32(110, 214, 59, 255), E_GuildEmblem.Icon);
        public static readonly GuildEmblemInfo IconColor8 = new GuildEmblemInfo(8, new Color32(58, 159, 245, 255), E_GuildEmblem.Icon);
        public static readonly GuildEmblemInfo IconColor9 = new GuildEmblemInfo(9, new Color32(155, 98, 243, 255), E_GuildEmblem.Icon);

        /// <summary>
        /// The background set reuses keys 1 to 9 from the icon set, so a lookup by key alone cannot
        /// tell the two sets apart.
        /// </summary>
        public static readonly GuildEmblemInfo BgColor1 = new GuildEmblemInfo(1, new Color32(108, 13, 13, 255), E_GuildEmblem.Background);
        public static readonly GuildEmblemInfo BgColor2 = new GuildEmblemInfo(2, new Color32(131, 69, 18, 255), E_GuildEmblem.Background);
        public static readonly GuildEmblemInfo BgColor3 = new GuildEmblemInfo(3, new Color32(132, 101, 31, 255), E_GuildEmblem.Background);
        public static readonly GuildEmblemInfo BgColor4 = new GuildEmblemInfo(4, new Color32(0, 89, 0, 255), E_GuildEmblem.Background);
        public static readonly GuildEmblemInfo BgColor5 = new GuildEmblemInfo(5, new Color32(1, 104, 97, 255), E_GuildEmblem.Background);
        public static readonly GuildEmblemInfo BgColor6 = new GuildEmblemInfo(6, new Color32(71, 25, 138, 255), E_GuildEmblem.Background);
        public static readonly GuildEmblemInfo BgColor7 = new GuildEmblemInfo(7, new Color32(193, 193, 193, 255), E_GuildEmblem.Background);
        public static readonly GuildEmblemInfo BgColor8 = new GuildEmblemInfo(8, new Color32(35, 35, 35, 255), E_GuildEmblem.Background);
        public static readonly GuildEmblemInfo BgColor9 = new GuildEmblemInfo(9, new Color32(0, 0, 0, 255), E_GuildEmblem.Background);

        /// <summary>
        /// Scans every instance and returns the first one whose tag and key both match; a number
        /// with no entry, such as 0 or 10, falls through to white, which converts to Color32 (255,
        /// 255, 255, 255).
        /// </summary>
        public static Color32 GetEmblemColor(E_GuildEmblem type, int no)
        {
            foreach (var itr in GetBaseValues())
            {
                if (itr.colorType == type && itr.Key == no) return itr.Value;
            }

            return Color.white;
        }

        /// <summary>
        /// Any type other than Background uses the icon prefix. The "00" format pads to two digits,
        /// so Background and 3 give "Public/Texture/GuildEmblem/GuildEmblem_Bg_03", and 123 prints
        /// as "123". The number is not checked against the defined colour slots.
        /// </summary>
        public static string GetEmblemPath(E_GuildEmblem type, int no)
        {
            string emblemName = (type == E_GuildEmblem.Background ? EmblemBg : EmblemIcon);
            return EmblemPath + emblemName + no.ToString("00");
        }
    }

}
