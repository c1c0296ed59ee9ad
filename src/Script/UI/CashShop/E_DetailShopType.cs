namespace Script.UI.CashShop
{
    /// <summary>
    /// Members start at 1 and line up with the first six E_ShopType values, from Diamond to
    /// Consumable.
    /// </summary>
    public enum E_DetailShopType
    {
        Detail01 = 1,     // 다이아 바로 구매
        Detail02 = 2,     // 골드 바로 구매 / 특정 스테이지 해금 (리그-타임 서클)
        Detail03 = 3,     // 장비 바로 구매
        Detail04 = 4,     // 꾸밈 바로 구매
        Detail05 = 5,     // 잠민 바로 구매 / 미용실
        Detail06 = 6,     // 포션 바로 구매
    }
}
