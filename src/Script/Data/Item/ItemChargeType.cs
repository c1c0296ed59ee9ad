namespace Script.Data.Item
{
    /// <summary>
    /// Currency an expansion is paid with, sent as a byte.
    /// </summary>
    public enum ItemChargeType : byte
    {
        GOLD,
        DIA,
    }
}
