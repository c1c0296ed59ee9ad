/*
 * Read-only copy of one reward row's display fields, taking the month as an int supplied by the
 * caller rather than the helper's text field; dia_shop_code is not carried over.
 */
using Script.Data.DNData;

namespace Script.Data.DiaShopFirstReward
{
	public class DiaShopFirstRewardData
	{
		public readonly int std_yymm;
		public readonly int name_id;
		public readonly int description_id;
		public readonly int dia;
		public readonly string hot_icon;
		public readonly string event_icon;

		public DiaShopFirstRewardData(int yymm, DiaShopFirstRewardDataHelper data)
		{
			std_yymm = yymm;
			name_id = data.name_id;
			description_id = data.description_id;
			dia = data.dia;
			hot_icon = data.hot_icon;
			event_icon = data.event_icon;
		}
	}
}
