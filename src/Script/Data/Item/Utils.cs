/*
 * Extension methods that map an E_CoinType to its display colour and sprite name. Gold, Dia,
 * FriendPoint and SkillPoint each have their own entry; any other value gets white or an empty
 * string.
 */
using static Constants.StatusEnum;
using UnityEngine;

namespace Script.Data.Item
{
    internal static class Utils
    {
        public static Color GetColor(this E_CoinType coinType)
        {
            switch (coinType)
            {
                case E_CoinType.Gold:
                    // Color32 uses channel values from 0 to 255, and converting it to Color
                    // divides each by 255; for example, 253 becomes about 0.992.
                    return new Color32(253, 227, 13, 255);

                case E_CoinType.Dia:
                    return new Color32(44, 254, 254, 255);

                case E_CoinType.FriendPoint:
                    return new Color32(242, 58, 254, 255);

                case E_CoinType.SkillPoint:
                    return new Color32(147, 221, 246, 255);
            }

            // Every coin type not listed above falls back to white.
            return Color.white;
        }

        public static string GetSpriteName(this E_CoinType coinType)
        {
            switch (coinType)
            {
                case E_CoinType.Gold:
                    return "Goods Icon Gold";
                case E_CoinType.Dia:
                    return "Goods Icon Dia";
                case E_CoinType.FriendPoint:
                    return "Goods Icon FriendPoint";
                case E_CoinType.SkillPoint:
                    return "Icon SkillPoint";
            }

            // Coin types not listed above return an empty sprite name.
            return string.Empty;
        }
    }
}
