/*
 * An item whose FoodExp is read from value1_min of its data row.
 */
using static Constants;
using Script.Data;
using Script.Data.DNData;
using Script.GameSystem.Job;

using UnityEngine;

namespace Script.Data.Item
{
    public class FoodItem : Item
    {
        public readonly int FoodExp;

        public FoodItem(DNItemData data) : base(data)
        {
            FoodExp = data.value1_min;
        }

    }
}
