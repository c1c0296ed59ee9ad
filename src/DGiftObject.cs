using Sfs2X.Entities.Data;

/// <summary>
/// 아이템보내기, 시즌코스튬보내기에 필요, 
/// (아이템 보내기는 친구,길드원끼리 보내기만 쓰인다.)
/// 클래스명은 잘못만든것 같고, 아이템안에 아이템 정보를 담는다고 봐야 할 듯.
/// </summary>
public class DGiftObject 
{
    public readonly bool isSeal;
    public readonly byte gift_type;
    public readonly int  gift;
    public readonly byte gift_option;
    public readonly short item_count;

    /// <summary>
    /// When omitted, the option and the item count default to 0.
    /// </summary>
    public DGiftObject(bool _isSeal, byte _giftType, int _gift, byte _giftOption = 0, short _itemCount = 0)
    {
        isSeal = _isSeal;
        gift_type = _giftType;
        gift = _gift;
        gift_option = _giftOption;
        item_count = _itemCount;
    }

    public DGiftObject(ISFSObject obj)
    {
        // The seal state comes from whether key "0" is present, not from its value. Any value
        // stored under "0" sets isSeal to true.
        isSeal = obj.ContainsKey("0");
        gift_type   = SFSObjectUtil.GetByte(obj, "1");
        gift        = SFSObjectUtil.GetInt(obj, "2");
        gift_option = SFSObjectUtil.GetByte(obj, "3");
        item_count  = SFSObjectUtil.GetShort(obj, "4");
    }
}
