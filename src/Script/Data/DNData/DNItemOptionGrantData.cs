/*
 * Holds one row of the option grant table and turns its option type into a short description.
 * GetSimpleDesc gets the option type from item_option_type and returns null if it is unknown. For
 * NONE it returns an empty string, and for any other type it returns the language text for that
 * option.
 */
using Script.Data.Enum;

namespace Script.Data.DNData
{
    public class DNItemOptionGrantData : Assets.src.datas.DNData
    {
        public short item_option_index;
        public byte item_option_type;
        public short soul_value;
        public short soul_count;

        private readonly string[] primaryKey = new string[] { "item_option_type", "level" };
        private readonly string tableName = Constants.Resource.E_DataType.ItemOptionGrantData.ToString();

        public override string[] getPrimaryKey()
        {
            return primaryKey;
        }

        public override string getTableName()
        {
            return tableName;
        }

        public ItemOptionType GetItemOptionType
        {
            get { return ItemOptionType.GetByKey(item_option_type); }
        }

        /// <summary>
        /// With isDetail, a space and soul_value are added to the end; for example, soul_value 15
        /// gives the description followed by " 15".
        /// </summary>
        public string GetSimpleDesc(bool isDetail)
        {
            ItemOptionType optionType = GetItemOptionType;
            if (optionType == null)
                return null;
            if (optionType == ItemOptionType.NONE)
                return string.Empty;

            string desc = getSimpleDesc(optionType.Key);
            if (isDetail)
                return desc + " " + soul_value;
            return desc;
        }

        private string getSimpleDesc(byte optionKey)
        {
            // The option key picks a language id from ITEM_OPTION_DESC_LANG_ID, and LanguageUtil
            // then turns that id into display text.
            int languageId = BasisType.ITEM_OPTION_DESC_LANG_ID.GetInt(optionKey);
            return LanguageUtil.ToLanguageText(languageId);
        }
    }
}
