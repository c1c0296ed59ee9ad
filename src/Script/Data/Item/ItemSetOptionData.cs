/*
 * Describes one item set bonus table entry, identified by set type, grade group and item level. It
 * maps the number of equipped set pieces to the SkillOption that this count unlocks. The
 * constructor sets only the identity, and SetSkillOption fills the map one piece count at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager;

namespace Script.Data.Item
{
    public class ItemSetOptionData
    {
        #region 멤버변수(데이터)
        public readonly E_ItemSetType item_set_type;
        public readonly E_ItemGradeGroup item_grade_group;
        public readonly short item_level;
        private Dictionary<int, SkillOption> itemSetSkillOptionDic = new Dictionary<int, SkillOption>();
        #endregion 멤버변수(데이터)

        #region 생성자
        /// <summary>
        /// The bonus map starts empty; call SetSkillOption for each piece count.
        /// </summary>
        public ItemSetOptionData(DNItemSetOptionData data)
        {
            item_set_type = Constants.ToEnum<E_ItemSetType>(data.item_set_type);
            item_grade_group = Constants.ToEnum<E_ItemGradeGroup>(data.item_grade_group);
            item_level = data.item_level;
        }
        #endregion 생성자

        #region 프로퍼티
        /// <summary>
        /// Returns the live dictionary, so changes made through it affect this object.
        /// </summary>
        public Dictionary<int, SkillOption> ItemSetSkillOptionDic
        {
            get
            {
                return itemSetSkillOptionDic;
            }
        }

        #endregion 프로퍼티

        #region 기능함수(Method)
        /// <summary>
        /// Adds the bonus for set_count. If that count already exists it returns AlreadyExistedKey
        /// and keeps the first entry. An unknown or NONE option type returns WrongKey. For example,
        /// (2, a valid type, 50) stores SkillOption(type, 50) under key 2 and returns Success.
        /// </summary>
        public E_ResultKey SetSkillOption(byte set_count, byte item_option_type, short option_value)
        {
            if (ItemSetSkillOptionDic.ContainsKey(set_count))
            {
                return E_ResultKey.AlreadyExistedKey;
            }

            Script.Data.Enum.ItemOptionType option = Script.Data.Enum.ItemOptionType.GetByKey(item_option_type);
            if (null == option || option == Script.Data.Enum.ItemOptionType.NONE)
            {
                return E_ResultKey.WrongKey;
            }

            ItemSetSkillOptionDic.Add(set_count, new SkillOption(option, option_value));
            return E_ResultKey.Success;
        }
        #endregion 기능함수
    }
}
