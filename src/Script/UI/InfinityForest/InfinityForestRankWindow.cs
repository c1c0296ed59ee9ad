/*
 * Ranking tab of the infinity forest UI, paging rank rows from the server. init builds the
 * wrap-content helper, points its paging callback at sendProtocol and subscribes to
 * INFINITY_FOREST_INFO replies; destroy unsubscribes. The first show creates the list and requests
 * page 1. Each reply sets the quest manager's InfinityNo, passes the end time and own rank up
 * through the two callbacks, appends the rows and redraws. A failed reply shows a message and
 * destroys the whole InfinityForestUIManager.
 */
namespace Script.UI.InfinityForest
{
	using Common;	
	using Data;	
	using Script.Data.Enum;	
	using Script.Data.Manager;	
	using GameSystem.Manager;	
	using System.Collections.Generic;	
	using UnityEngine;
	using Sfs2X.Entities.Data;
	using Sfs2X.Entities;

	using Base;
	using MessageBox;

	public class InfinityForestRankWindow : WindowObject
	{
		UILabel labelUIName;						// 타이틀
		UILabel labelDescription;					// 순위는 매일 갱신됩니다.
		
		UIWrapContentTwoHelper<InfinityForestRankingBar, DInfinityForestRank> wrapContentHelper;
		
		List<DInfinityForestRank> rankList;
		/// <summary>
		/// Starts at 0 and is incremented before each request, so the requests ask for pages 1, 2,
		/// 3 and so on.
		/// </summary>
		int page;
		bool hasNext;

		public delegate void ForestRankEvent(int rank, int maxScore, short maxWave);
		public delegate void ForestEndTimeEvent(long endDT);
		public ForestRankEvent onUpdateRank { get; set; }
		public ForestEndTimeEvent onUpdateEndTime { get; set; }

		protected override void init()
		{
			labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
			labelDescription = GetUIContainer.Get<UILabel>("labelDescription");

			UIWrapContentAdvancedTwo wrapContent = GetUIContainer.Get<UIWrapContentAdvancedTwo>("wrapContent");
			wrapContentHelper = UIWrapContentTwoHelper<InfinityForestRankingBar, DInfinityForestRank>.NewInstance(wrapContent);

			wrapContentHelper.onUpdatePaging = sendProtocol;

			Protocol.INFINITY_FOREST_INFO.AddEvent(onInfinityForestInfo);
		}
		
		protected override void destroy()
		{
			Protocol.INFINITY_FOREST_INFO.RemoveEvent(onInfinityForestInfo);
		}

		protected override void onLocalize()
		{
			wrapContentHelper.PagingLocalKey = E_LocalizeKey.A870;

			labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A1169);
			labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A1156);
		}
		
		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				updateWindow(true);
			}
		}

		void updateWindow(bool isSort)
		{
			// Only the first call creates the list and sends the request. The helper is then drawn
			// right away with the empty list and redrawn when the reply arrives.
			if (rankList == null)
			{
				rankList = new List<DInfinityForestRank>();
				sendProtocol();
			}

			wrapContentHelper.SetData(rankList, isSort, hasNext);
		}

		// 프로토콜 발송
		void sendProtocol()
		{
			SFSObject sfsObject = new SFSObject();
			// page += 1 yields the new value, so with page at 0 the request carries 1 and page
			// becomes 1.
			sfsObject.PutInt(1.ToString(), page += 1);
			Protocol.INFINITY_FOREST_INFO.Send(sfsObject);
		}

		void onInfinityForestInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// 무한의 숲 차수
				if (sfsObject.ContainsKey("1"))
				{
					int infinityNo = sfsObject.GetInt("1");

					if (NonCreateSingleton<QuestManager>.Instance != null)
					{
						NonCreateSingleton<QuestManager>.Instance.InfinityNo = infinityNo;
					}
				}

				// 종료일시
				if (sfsObject.ContainsKey("2"))
				{
					long endDT = sfsObject.GetLong("2");

					if (onUpdateEndTime != null)
					{
						onUpdateEndTime(endDT);
					}
				}

				// 나의 순위(보유한 점수, 최대 웨이브, 나의 순위)
				if (sfsObject.ContainsKey("3") || sfsObject.ContainsKey("4") || sfsObject.ContainsKey("5"))
				{
					int myScore = SFSObjectUtil.GetInt(sfsObject, "3");
					short myWave = SFSObjectUtil.GetShort(sfsObject, "4");
					int myRank = SFSObjectUtil.GetInt(sfsObject, "5");

					if (onUpdateRank != null)
					{
						onUpdateRank(myRank, myScore, myWave);
					}
				}

				// 랭킹
				if (sfsObject.ContainsKey("6"))
				{
					ISFSArray arrayRank = sfsObject.GetSFSArray("6");

					for (int i = 0; i < arrayRank.Count; i++)
					{
						rankList.Add(new DInfinityForestRank(arrayRank.GetSFSObject(i)));
					}
				}

				// 다음 페이지
				hasNext = SFSObjectUtil.GetByte(sfsObject, "7") == 1;

				updateWindow(false);
			}
			else
			{
				if (rCode == ResultCode.NOT_IN_PROGRESS)
				{
					MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A1170));
				}
				else
				{
					MessageBoxUIManager.ShowOK(rCode.Message);
				}
				UIManagerSingleton<InfinityForestUIManager>.DestroyUI();
			}
		}
	}
}
