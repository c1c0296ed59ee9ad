/*
 * Turns one raw achievement row into read-only typed values. The condition string becomes a list
 * of ints and the two category numbers become their enum objects, while the text fields stay as
 * int ids.
 */
using Script.Data.DNData;
using Script.Data.Enum;
using System;
using System.Collections.Generic;

namespace Script.Data.Achieve
{
    public class AchievementData
    {
        /// <summary>업적 ID</summary>
        public readonly int achieve_id;
        /// <summary>업적 조건 ID List</summary>
        public readonly List<int> achieve_conditions;
        /// <summary>업적 대분류</summary>
        public readonly E_AchievementCategory achieve_category;
        /// <summary>업적 소분류</summary>
        public readonly E_AchievementSubCategory achieve_sub_category;
        /// <summary>업적 대분류에서 순서</summary>
        public readonly int achieve_order;
        /// <summary>업적 리워드 ID</summary>
        public readonly int reward_id;

        /// <summary>업적 이름</summary>
        public readonly int name_text;
        /// <summary>업적 설명</summary>
        public readonly int desc_text;
        /// <summary>업적 조건 설명</summary>
        public readonly int condition_desc_text;

        public AchievementData( AchievementDataHelper data )
        {
            achieve_id = data.achieve_id;

            // Always created, so a row with no condition string gives an empty list rather than
            // null.
            achieve_conditions = new List<int>();
            if ( data.achieve_conditions != null )
            {
                // Each piece between separators must be a plain integer, because int.Parse throws
                // on an empty or non-numeric piece and fails the whole row. For example, three
                // numbers joined by two separators give three entries in the same order.
                string[] values = data.achieve_conditions.Split(APIManager.SPLIT_CATEGORY);

                foreach ( var v in values )
                {
                    achieve_conditions.Add( int.Parse( v ) );
                }
            }

            achieve_category = E_AchievementCategory.GetByValue( data.achieve_category );
            achieve_sub_category = E_AchievementSubCategory.GetByValue( data.achieve_sub_category );
            achieve_order = data.achieve_order;
            reward_id = data.reward_id;

            name_text = data.name_text;
            desc_text = data.desc_text;
            condition_desc_text = data.condition_desc_text;
        }
    }
}
