/*
 * Coin types are numbered from 1, while shop modes are numbered implicitly from 0 to 5.
 */
namespace Script.Data.Item
{
    public enum E_CoinType
    {
        Gold = 1,
        Dia = 2,
        FriendPoint = 3,
        SkillPoint = 4,
        Honor = 5,
    }
    public enum E_ShopMode
    {
        Diamond = 0,
        Gold,
        Equipment,
        Costume,
        Beauty,
        Consumable,
    }
}
