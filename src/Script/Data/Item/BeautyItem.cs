/*
 * An item whose HairColor is read from value1_min of its data row.
 */
using Script.Data;
using Script.Data.DNData;
using Script.GameSystem.Job;
using UnityEngine;
using static Constants;

namespace Script.Data.Item
{
    public class BeautyItem : Item
    {
        public readonly int HairColor;

        public BeautyItem(DNItemData data) : base(data)
        {
            HairColor = data.value1_min;
        }
    }
}
