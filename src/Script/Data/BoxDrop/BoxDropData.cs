/*
 * Holds one box drop entry: the box item id, its sequence number, and a DGiftObject built from the
 * raw row's gift type, gift, option and count.
 */
using Assets.src.datas;
using Script.Data.DNData;

namespace Script.Data.BoxDrop
{
    public class BoxDropData
    {
        public readonly int item_id;
        public readonly short seq;
        public readonly DGiftObject giftObject;

        public BoxDropData( BoxDropDataHelper data )
        {
            item_id = data.item_id;
            seq = data.seq;
            giftObject = new DGiftObject( false, data.gift_type, data.gift, data.gift_option, data.item_count );
        }
    }
}
