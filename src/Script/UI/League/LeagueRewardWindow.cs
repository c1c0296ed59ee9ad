/*
 * Shows the league reward tab. On the first show only, it reads every LeagueRewardData row from
 * the game database and keeps the rows for a single league number. It groups those rows by grade,
 * preloads item data for item gifts, and passes each grade's rows to its LeagueRewardGradeInfo
 * panel. Later shows and hides do nothing.
 */
using Script.UI.Base;
using Script.Data.Enum;
using Script.UI.Common;
using System.Collections.Generic;
using Script.Data.DNData;
using Script.Data.Manager;

namespace Script.UI.League {
	/// <summary>
	/// 리그 보상 탭 윈도우
	/// </summary>
	public class LeagueRewardWindow : WindowObject {
		
		/// <summary>
		/// Cleared on the first show so the database read and panel setup happen only once per
		/// window instance.
		/// </summary>
		private bool isFirst = true;

		protected override void init ()
		{
		}
		
		protected override void destroy ()
		{
		}
		
		protected override void overrideShowWindow (bool show)
		{
			if(isFirst) {
				if(show) {
					isFirst = false;
					// Column names paired with a flag each, passed to ReadTable. The read ordering
					// is what lets LeagueRewardGradeInfo pick rows by position.
					Dictionary<string, bool> sortList = new Dictionary<string, bool>();
					sortList.Add("league_no", false);
					sortList.Add("league_grade", false);
					sortList.Add("ranking", true);
					sortList.Add("seq", true);

					List<LeagueRewardData> data = SQLiteManager.Instance.GameDatabase.ReadTable<LeagueRewardData>(sortList);

					Dictionary<E_LeagueGradeType, List<LeagueRewardData>> resultDic = new Dictionary<E_LeagueGradeType, List<LeagueRewardData>>();

					// The league number is the first row's value, capped at the number stored on
					// LeagueUIManager by the home tab's response. Example: first row 5 and current
					// league 3 give 3. An empty table makes data[0] throw.
					int leageNo = data[0].league_no;

					if(leageNo > UIManagerSingleton<LeagueUIManager>.Instance.LeagueNo) {
						leageNo = UIManagerSingleton<LeagueUIManager>.Instance.LeagueNo;
					}

					List<int> itemList = new List<int>();
					E_LeagueGradeType gradeType;

					for(int j = 0; j < data.Count; j++) {
						if(data[j].league_no == leageNo) {
							gradeType = Constants.ToEnum<E_LeagueGradeType>(data[j].league_grade);
							if(!resultDic.ContainsKey(gradeType)) {
								resultDic.Add(gradeType, new List<LeagueRewardData>());
							}

							resultDic[gradeType].Add(data[j]);

							if(Constants.ToEnum<E_GiftType>(data[j].gift_type) == E_GiftType.ITEM) {
								itemList.Add(data[j].gift);
							}
						}
					}

					// Item gift IDs are read here, before the panels build their DGiftObject slots
					// below.
					ItemDataManager.Instance.ReadItemList(itemList);

					// The dictionary indexer throws if a grade has no rows for the chosen league,
					// so all five grades need rows.
					GetUIContainer.Get<LeagueRewardGradeInfo>("Master").SetData(resultDic[E_LeagueGradeType.Master]);
					GetUIContainer.Get<LeagueRewardGradeInfo>("Gold").SetData(resultDic[E_LeagueGradeType.Gold]);
					GetUIContainer.Get<LeagueRewardGradeInfo>("Silver").SetData(resultDic[E_LeagueGradeType.Silver]);
					GetUIContainer.Get<LeagueRewardGradeInfo>("Bronze").SetData(resultDic[E_LeagueGradeType.Bronze]);
					GetUIContainer.Get<LeagueRewardGradeInfo>("Beginner").SetData(resultDic[E_LeagueGradeType.Beginner]);
				}
			}
		}
		
		protected override void onLocalize ()
		{
			GetUIContainer.Get<UILabel>("LabelUIName").SetText(E_LocalizeKey.A907);
			GetUIContainer.Get<UILabel>("LabelLeagueUpDown").SetText(E_LocalizeKey.A908);
			GetUIContainer.Get<UILabel>("LabelDesription1").SetText(E_LocalizeKey.A909);
			GetUIContainer.Get<UILabel>("LabelLeagueKind").SetText(E_LocalizeKey.A573);
			GetUIContainer.Get<UILabel>("Label1st").SetText(LocalUtil.ToText(E_LocalizeKey.A1010, 1));
			GetUIContainer.Get<UILabel>("Label2nd").SetText(LocalUtil.ToText(E_LocalizeKey.A1010, 2));
			GetUIContainer.Get<UILabel>("Label3rd").SetText(LocalUtil.ToText(E_LocalizeKey.A1010, 3));
			GetUIContainer.Get<UILabel>("LabelCommon").SetText(LocalUtil.ToText(E_LocalizeKey.A1010, "1~7"));
			GetUIContainer.Get<UILabel>("LabelMaster").SetText(E_LocalizeKey.A536);
			GetUIContainer.Get<UILabel>("LabelGold").SetText(E_LocalizeKey.A535);
			GetUIContainer.Get<UILabel>("LabelSilver").SetText(E_LocalizeKey.A534);
			GetUIContainer.Get<UILabel>("LabelBronze").SetText(E_LocalizeKey.A533);
			GetUIContainer.Get<UILabel>("LabelBeginner").SetText(E_LocalizeKey.A532);
		}
	}
}
