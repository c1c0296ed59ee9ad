using Script.Data.Manager;

namespace Script.UI.ContentsShop.Data
{
    public enum E_ContentsShopTab
    {
        Upgrade = 0,
        Decompose,
        Enchant,
        Costume,
        Pet,
    }

    /// <summary>
    /// Same members and order as GoldShop's E_ServerReceiveType, so the two stay aligned by value
    /// only while both lists keep the same order.
    /// </summary>
    public enum E_ServerReceiveType
    {
        None = 0,
        ItemUpgrade,    // 아이템 강화
        ItemBigUpgrade, // 아이템 강화 대박
        ItemUpgradeNext,    // 아이템 추가 강화
        ItemDecompose,  // 아이템 분해
        SoulEnchant,    // 소울 강화
        ChangeOption,   // 옵션 변경
        ChangeOptionFail,   // 옵션 변경 실패
        CostumeCompose, // 의상 합성
        PetGrowth,      // 펫 성장
        PetBigGrowth,   // 펫 성장 대박
        PetEvolution,   // 펫 진화
    }
}
