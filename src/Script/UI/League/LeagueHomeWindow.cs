/*
 * Runs the league home tab: every time the window is shown it sends a LEAGUE_TABLE request, and
 * the response handler rebuilds the character ranking list, attaches each character's attack and
 * defence battle history, and tallies those results onto the local player's own entry. It also
 * stores the league number and grade on LeagueUIManager, where LeagueRewardWindow later reads the
 * number. setData then refreshes the labels, fills the wrap content and restarts a one-second
 * countdown coroutine. When the countdown loop ends, the coroutine sends the request again, which
 * starts the cycle over. The handler is registered in init and removed in destroy, so responses
 * only reach a live window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Script.UI.Base;
using Script.Data.Enum;
using Sfs2X.Entities.Data;
using Script.Data.Manager;
using Script.UI.Common;
using Script.Data.DNData;
using Sfs2X.Entities;
using static Protocol;
using Script.UI.WorldMap;

namespace Script.UI.League {

	/// <summary>
	/// 리그 홈
	/// </summary>
	public class LeagueHomeWindow : WindowObject {
		
		/// <summary>
		/// 리그 정보 구조체
		/// </summary>
		public struct LeagueInfo {
			public int LeagueNo;
			public E_LeagueGradeType LeagueGrade;
			public long LeagueEndDT;

			public LeagueInfo(int leagueNo, long leagueEndDT, byte leagueGrade){
				LeagueNo = leagueNo;
				LeagueEndDT = leagueEndDT;
				LeagueGrade = leagueGrade.ToEnum<E_LeagueGradeType>();
			}
			
			/// <summary>
			/// Field-by-field setter used on the stored struct so it can be updated in place; like
			/// the constructor, it converts the raw grade byte with ToEnum.
			/// </summary>
			public void SetLeagueInfo(int leagueNo, long leagueEndDT, byte leagueGrade){
				LeagueNo = leagueNo;
				LeagueEndDT = leagueEndDT;
				LeagueGrade = leagueGrade.ToEnum<E_LeagueGradeType>();
			}
		}

		/// <summary>
		/// 리그 전적 확인 버튼
		/// </summary>
		private UIButtonHelper btnBeforeResult = null;

		/// <summary>
		/// 리그 캐릭터 랭킹 정보 리스트
		/// </summary>
		private List<LeagueCharacterInfo> leagueCharacterInfoList = new List<LeagueCharacterInfo>();
		
		/// <summary>
		/// 리그 랭킹 정보 컨텐츠
		/// </summary>
		private UIWrapContentTwoHelper<LeagueBattleBar, LeagueCharacterInfo> content = null;

		/// <summary>
		/// 리그 아이콘 스프라이트
		/// </summary>
		private UISprite leagueIcon = null;

		/// <summary>
		/// 리그 정보
		/// </summary>
		private LeagueInfo leagueInfo;

		protected override void init ()
		{
			btnBeforeResult = GetUIContainer.Get<UIButtonHelper>("BtnBeforeResult");
			EventDelegate.Add(btnBeforeResult.onClick, onClickedBeforeResult);

			content = UIWrapContentTwoHelper<LeagueBattleBar, LeagueCharacterInfo>.NewInstance(GetUIContainer.Get<UIWrapContentAdvancedTwo>("Wrapcontent"));

			leagueIcon = GetUIContainer.Get<UISprite>("Icon");

			LEAGUE_TABLE.AddEvent(onReceiveLeagueTable);

			// The world map title window is hidden while this window exists and shown again in
			// destroy.
			if(UIManagerSingleton<WorldMapUIManager>.Instance.GetIsCreated) {
				UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().ShowWindow(false);
			}
		}
		
		protected override void destroy ()
		{
			LEAGUE_TABLE.RemoveEvent(onReceiveLeagueTable);

			if(UIManagerSingleton<WorldMapUIManager>.Instance.GetIsCreated) {
				UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().ShowWindow(true);
			}
		}

		protected override void overrideShowWindow (bool show)
		{			
			if(show) {
				// Each show re-requests the table, so the list and countdown are rebuilt from
				// fresh server data rather than cached.
				LEAGUE_TABLE.Send();
			}
		}
		
		protected override void onLocalize ()
		{
			// Before the first successful response, leagueInfo still holds the struct's default
			// values.
			GetUIContainer.Get<UILabel>("LabelLeagueName").text = LocalUtil.ToText(E_LocalizeKey.A528, leagueInfo.LeagueNo, LeagueGradeUtil.LeageGradeName(leagueInfo.LeagueGrade));
			GetUIContainer.Get<UILabel>("LabelLeagueName").gradientTop = LeagueGradeUtil.LeagueGradeGradientTopToColor(this.leagueInfo.LeagueGrade);
			GetUIContainer.Get<UILabel>("LabelLeagueName").gradientBottom = LeagueGradeUtil.LeagueGradeGradientBottomToColor(this.leagueInfo.LeagueGrade);

			btnBeforeResult.ButtonText = LocalUtil.ToText(E_LocalizeKey.A696);

			string result;
			Constants.TimeStampLeftUtcToString(leagueInfo.LeagueEndDT, 0, out result, false, LocalUtil.ToText(E_LocalizeKey.A529));
			GetUIContainer.Get<UILabel>("LabelRemainTime").text = result;
		}

		private void setData() {
			onLocalize();
			content.SetData(leagueCharacterInfoList, true, false);

			// 남은 시간 표시 코루틴 실행
			StopCoroutine("leagueEndTimeLoop");
			StartCoroutine("leagueEndTimeLoop");
		}
		
		private void onClickedBeforeResult() {
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueBeforeResultWindow>().ShowWindow();
		}

		private void onReceiveLeagueTable(bool isSuccess, SFSObject sfsObject, ResultCode rCode) {
			if(isSuccess) {
				// New LeagueCharacterInfo objects are created below on every response, so Ranking
				// counts from each object's starting value and does not build up across refreshes.
				leagueCharacterInfoList.Clear();
				// 리그 번호
				int leagueNo = sfsObject.GetInt("1");
				UIManagerSingleton<LeagueUIManager>.Instance.LeagueNo = leagueNo;

				int leagueBaseNo = leagueNo;
				// 리그 리셋 시간
				long leagueEndDT = sfsObject.GetLong("2");
				// 리그 등급
				byte leagueGrade = sfsObject.GetByte("3");
				UIManagerSingleton<LeagueUIManager>.Instance.LeagueGrade = (E_LeagueGradeType)leagueGrade;
				leagueIcon.spriteName = LeagueGradeUtil.LeagueGradeIconToString((E_LeagueGradeType)leagueGrade);
				UICustomUtils.MakePixelPerfect(leagueIcon, true);

				leagueInfo.SetLeagueInfo(leagueBaseNo, leagueEndDT, leagueGrade);

				// 캐릭터 랭킹 리스트
				if(sfsObject.ContainsKey("4")) {
					ISFSArray leagueCharList = sfsObject.GetSFSArray("4");
					for(int i = 0; i < leagueCharList.Count ; i++) {
						DLeagueChar leagueChar = new DLeagueChar(leagueCharList.GetSFSObject(i));

						LeagueCharacterInfo leagueCharacterInfo = new LeagueCharacterInfo();
						leagueCharacterInfo.m_DLeagueChar = leagueChar;

						leagueCharacterInfoList.Add(leagueCharacterInfo);
					}
				}

				// 캐릭터 전적
				if(sfsObject.ContainsKey("5")) {
					ISFSArray battleHistoryList = sfsObject.GetSFSArray("5");
					for(int i = 0; i < battleHistoryList.Count; i++) {
						DLeagueBattleHistory leagueBattleHistory = new DLeagueBattleHistory(battleHistoryList.GetSFSObject(i));

						// A history is matched to a character by battle_cid; unmatched histories
						// are dropped, Attack goes to the attack slot and every other play type to
						// the defence slot, and a later history of the same kind overwrites an
						// earlier one.
						LeagueCharacterInfo findItem = leagueCharacterInfoList.Find(a => a.m_DLeagueChar.cid == leagueBattleHistory.battle_cid);

						if(findItem != null) {
							if(leagueBattleHistory.play_type == DLeagueBattleHistory.E_PlayType.Attack) {
								findItem.m_DLeagueBattleAttackHistory = leagueBattleHistory;
							} else {
								findItem.m_DLeagueBattleDefenceHistory = leagueBattleHistory;
							}
						}
					}
				}

				if(sfsObject.ContainsKey("6")) {
					int leaguePoint = sfsObject.GetInt("6");
				}

				if(sfsObject.ContainsKey("7")) {
					E_LeagueGradeType grade = sfsObject.GetByte("7").ToEnum<E_LeagueGradeType>();
				}

				if(sfsObject.ContainsKey("8")) {
					byte rank = sfsObject.GetByte("8");
				}

				if(sfsObject.ContainsKey("9")) {
					ISFSArray giftObject = sfsObject.GetSFSArray("9");
					List<DGiftObject> dGiftObjectList = new List<DGiftObject>(giftObject.Count);
					for(int i = 0; i < giftObject.Count; i++) {
						DGiftObject gift = new DGiftObject(giftObject.GetSFSObject(i));
						dGiftObjectList.Add(gift);
					}
				}

				// 캐릭터 랭킹 순위에 따른 정렬
				for(int i = 0; i < leagueCharacterInfoList.Count; i++) {
					for(int k = 0; k < leagueCharacterInfoList.Count; k++) {
						if(leagueCharacterInfoList[i].m_DLeagueChar.score < leagueCharacterInfoList[k].m_DLeagueChar.score) {
							leagueCharacterInfoList[i].Ranking += 1;
						} else if(leagueCharacterInfoList[i].m_DLeagueChar.score == leagueCharacterInfoList[k].m_DLeagueChar.score) {
							if(leagueCharacterInfoList[i].m_DLeagueChar.cid > leagueCharacterInfoList[k].m_DLeagueChar.cid) {
								leagueCharacterInfoList[i].Ranking += 1;
							}
						}
					}
				}
				
				// After the counting above the offsets are distinct, so this sort gives a strict
				// order.
				leagueCharacterInfoList.Sort((a, b) => a.Ranking.CompareTo(b.Ranking));

				// 내 정보로 셋팅
				int myCharacterID = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;

				int myGetWin = 0;
				int myGetLose = 0;
				int myGetDefenceWin = 0;
				int myGetDefenceLose = 0;

				LeagueCharacterInfo myLeagueInfo = null;

				// Results from the histories on every other character are summed into the player's
				// attack and defence counts; the player's own entry is skipped and only receives
				// the totals.
				for(int i = 0; i < leagueCharacterInfoList.Count; i++) {
					LeagueCharacterInfo item = leagueCharacterInfoList[i];

					if(item.m_DLeagueChar.cid == myCharacterID) {
						myLeagueInfo = item;
					} else {
						// 공격으로 획득한 승점
						for(int j = 0; item.m_DLeagueBattleAttackHistory != null && j < item.m_DLeagueBattleAttackHistory.game_state.Length; j++) {
							if(item.m_DLeagueBattleAttackHistory.game_state[j] == DLeagueBattleHistory.E_GameState.Win) {
								myGetWin++;
							} else if(item.m_DLeagueBattleAttackHistory.game_state[j] == DLeagueBattleHistory.E_GameState.Lose) {
								myGetLose++;
							}
						}
						// 수비로 획득한 승점
						for(int j = 0; item.m_DLeagueBattleDefenceHistory != null && j < item.m_DLeagueBattleDefenceHistory.game_state.Length; j++) {
							if(item.m_DLeagueBattleDefenceHistory.game_state[j] == DLeagueBattleHistory.E_GameState.Win) {
								myGetDefenceWin++;
							} else if(item.m_DLeagueBattleDefenceHistory.game_state[j] == DLeagueBattleHistory.E_GameState.Lose) {
								myGetDefenceLose++;
							}
						}
					}
				}

				// If the player's cid is not in the list, the tallies are discarded.
				if(myLeagueInfo != null) {
					myLeagueInfo.m_MyInfo = new LeagueCharacterInfo.MyInfo(myGetWin, myGetLose, myGetDefenceWin, myGetDefenceLose);
				}

				setData();
			} else {
				// NOT_IN_PROGRESS closes the whole league UI before showing the notice; any other
				// failure only shows the server's message.
				if(rCode == ResultCode.NOT_IN_PROGRESS) {
					UIManagerSingleton<LeagueUIManager>.DestroyUI(null);
					LocalUtil.ShowNotice(E_LocalizeKey.A27);
				} else {
					LocalUtil.ShowNotice(rCode.Message);
				}
			}
		}

		/// <summary>
		/// Updates the remaining-time label once a second for as long as TimeStampLeftUtcToString
		/// returns true; when it returns false, it requests the table again.
		/// </summary>
		private IEnumerator leagueEndTimeLoop() {
			string result;
			while(Constants.TimeStampLeftUtcToString(leagueInfo.LeagueEndDT, 0, out result, false, LocalUtil.ToText(E_LocalizeKey.A529))) {
				GetUIContainer.Get<UILabel>("LabelRemainTime").text = result;
				yield return new WaitForSeconds(1f);
			}

			LEAGUE_TABLE.Send();
		}
	}
}
