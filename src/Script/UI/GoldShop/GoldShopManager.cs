namespace Script.UI.GoldShop
{
    /// <summary>
    /// Members count from 0 in declaration order.
    /// </summary>
    public enum E_MaterialListType
    {
        Main = 0,
        Sub,
        Assist,
        Decompose,
    }

    /// <summary>
    /// Members count from 0 in declaration order.
    /// </summary>
    public enum E_GoldShopType
    {
        Upgrade = 0,
        Decompose,
        Soul,
        Costume,
        Pet,
    }

    /// <summary>
    /// Evolution comes out as 11 by implicit numbering after None = 0.
    /// </summary>
    public enum E_DetailType
    {
        None = 0,
        Upgrade,
        UpgradeByStone,
        UpgradeNext,
        Decompose,
        Soul,
        Option,
        Compose,
        AdvancedCompose,
        Growth,
        GrowthByFood,
        Evolution,        //진화
    }

    /// <summary>
    /// Has the same names and values as the ContentsShop copy, but the two types cannot be used in
    /// place of each other without a cast.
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
