/*
 * Holds one raw row of the dia shop first-reward table as public fields, and gives the DNData base
 * its table name and its two-column key, std_yymm plus dia_shop_code. getStdYYMM turns the text
 * month column into a number.
 */
using Assets.src.datas;
using static Constants;
using static Constants.Resource;

namespace Script.Data.DNData
{
	public class DiaShopFirstRewardDataHelper : Assets.src.datas.DNData
	{
		public string std_yymm;
		public string dia_shop_code;
		public int name_id;
		public int description_id;
		public int dia;
		public string hot_icon;
		public string event_icon;

		private readonly string[] primaryKey = new string[] {
			"std_yymm", "dia_shop_code"
		};

		/// <summary>
		/// The table name is the enum member's name as text, so renaming that member changes the
		/// name this row reports.
		/// </summary>
		private readonly string tableName = E_DataType.DiaShopFirstRewardData.ToString();

		public DiaShopFirstRewardDataHelper() : base() { }

		public override string[] getPrimaryKey()
		{
			return this.primaryKey;
		}

		public override string getTableName()
		{
			return this.tableName;
		}

		/// <summary>
		/// Returns -1 when CustomUtils.IsNumber rejects the text, for example "abc", instead of
		/// letting int.Parse throw; otherwise returns the parsed value, so "1234" gives 1234.
		/// </summary>
		public int getStdYYMM()
		{
			return !CustomUtils.IsNumber(this.std_yymm) ?
				-1 : int.Parse(this.std_yymm);
		}
	}
}
