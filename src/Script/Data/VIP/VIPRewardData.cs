/*
 * Turns the three reward slots of one VIP grade row into a list of gift objects, one for each
 * filled slot, in slot order.
 */
using System.Collections.Generic;
using Script.Data.DNData;
using Script.Data.Enum;

namespace Script.Data.VIP
{
    /// <summary>
    /// The rewards given at one VIP level, from the reward slots of its grade row; empty slots are
    /// left out.
    /// </summary>
    public class VIPRewardData
    {
        readonly int vipLevel;
        readonly List<DGiftObject> giftList = new List<DGiftObject>();

        public VIPRewardData(VIPGradeData data)
        {
            vipLevel = data.VIPLevel;
            // Slots are read from 1 to 3, so a row with only slot 2 empty gives two gifts, from
            // slots 1 and 3.
            addGift(data.gift_type1, data.gift1, data.gift_option1, data.item_count1);
            addGift(data.gift_type2, data.gift2, data.gift_option2, data.item_count2);
            addGift(data.gift_type3, data.gift3, data.gift_option3, data.item_count3);
        }

        public int VIPLevel
        {
            get { return vipLevel; }
        }

        public List<DGiftObject> GiftList
        {
            get { return giftList; }
        }

        void addGift(byte giftType, int gift, byte giftOption, short itemCount)
        {
            // Only a gift_type of NONE marks an empty slot; the gift code and count of a slot are
            // not checked.
            if (giftType == (byte)E_GiftType.NONE)
            {
                return;
            }

            giftList.Add(new DGiftObject(false, giftType, gift, giftOption, itemCount));
        }
    }
}
