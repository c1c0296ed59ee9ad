/*
 * Fetches the previous league's standings from the server and shows them in a scrolling list.
 * ShowWindow() sends the request, and the window opens only in the response callback, once a grade
 * is returned. The callback builds one LeagueCharacterInfo per character and attaches its attack
 * and defence battle records. It then ranks and sorts the list, totals the local player's wins and
 * losses against the others, and hands the list to the wrap-content helper.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.UI.Base;
using static Protocol;
using Sfs2X.Entities.Data;
using Script.Data.Enum;


namespace Script.UI.League
{
	public class LeagueBeforeResultWindow : WindowObject
	{
		/// <summary>
		/// Binds the LeagueBattleBar rows to entries of leagueCharacterInfoList when setData runs.
		/// </summary>
		private UIWrapContentTwoHelper<LeagueBattleBar, LeagueCharacterInfo> content;
		
		private UILabel labelLeagueName;

		private UISprite leagueIcon;
		
		/// <summary>
		/// Reused across responses and cleared before each rebuild, so earlier results do not pile
		/// up.
		/// </summary>
		private List<LeagueCharacterInfo> leagueCharacterInfoList = new List<LeagueCharacterInfo> ();

		protected override void init ()
		{
			content = new UIWrapContentTwoHelper<LeagueBattleBar, LeagueCharacterInfo>(GetUIContainer.Get<UIWrapContentAdvancedTwo> ("Wrapcontent"));
			labelLeagueName = GetUIContainer.Get<UILabel> ("LabelLeagueName");
			leagueIcon = GetUIContainer.Get<UISprite> ("Icon");
			EventDelegate.Add (GetUIContainer.Get<UIButton> ("BtnClose").onClick, () => {
				ShowWindow(false);
				SoundManager.Instance.PlayEffect (E_SoundPath.BtnBack01);
			});
		}

		protected override void destroy ()
		{
		}

		protected override void onLocalize ()
		{
		}
		/// <summary>
		/// The request carries an empty SFSObject; everything else happens in
		/// onReceiveBeforeLeagueTable.
		/// </summary>
		public void ShowWindow ()
		{	
			LEAGUE_TABLE_PRE.Send (SFSObject.NewInstance (), onReceiveBeforeLeagueTable);
		}

		protected override void overrideShowWindow (bool show)
		{
		}

		
		/// <summary>
		/// Passes the ranked, sorted list to the scroll view; the two flags are forwarded as they
		/// are to UIWrapContentTwoHelper.SetData.
		/// </summary>
		private void setData ()
		{
			content.SetData (leagueCharacterInfoList, true, false);
		}
	
		private void onReceiveBeforeLeagueTable (bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess) {
				E_LeagueGradeType grade = E_LeagueGradeType.None;
				// Key "1" holds the grade byte. Without it the window stays hidden and only a
				// notice is shown.
				if (sfsObject.ContainsKey ("1")) {
					grade = (E_LeagueGradeType)sfsObject.GetByte ("1");
					ShowWindow (true);
				} else {
					TouchNotice.TouchNoticeUIManager.ShowDescriptionNotice (LocalUtil.ToText (E_LocalizeKey.A705));
					return;
				}
				leagueIcon.spriteName = grade.LeagueGradeIconToString ();
				// The league number in the title is LeagueNo - 1, so it names the league before
				// the current one.
				labelLeagueName.text = LocalUtil.ToText (E_LocalizeKey.A528, UIManagerSingleton<LeagueUIManager>.Instance.LeagueNo - 1, getGradeName (grade));
				labelLeagueName.gradientTop = grade.LeagueGradeGradientTopToColor ();
				labelLeagueName.gradientBottom = grade.LeagueGradeGradientBottomToColor ();
				leagueCharacterInfoList.Clear ();
				if (sfsObject.ContainsKey ("2")) {
					var sfsArrayList = sfsObject.GetSFSArray ("2");
					for (int i = 0; i < sfsArrayList.Count; i++) {
						var leagueChar = new DLeagueChar (sfsArrayList.GetSFSObject (i));
						LeagueCharacterInfo charInfo = new LeagueCharacterInfo ();
						charInfo.m_DLeagueChar = leagueChar;
						leagueCharacterInfoList.Add (charInfo);
					}
				}
				
				if (sfsObject.ContainsKey ("3")) {
					var sfsArrayList = sfsObject.GetSFSArray ("3");
					for (int i = 0; i < sfsArrayList.Count; i++) {
						var leagueBattle = new DLeagueBattleHistory (sfsArrayList.GetSFSObject (i));
						// A record is matched to a character by battle_cid == cid, and a record
						// with no match is dropped. A later record of the same play type replaces
						// an earlier one for that character.
						LeagueCharacterInfo oldChar = leagueCharacterInfoList.Find (a => a.m_DLeagueChar.cid == leagueBattle.battle_cid);
						if (oldChar != null) {
							if (leagueBattle.play_type == DLeagueBattleHistory.E_PlayType.Attack) {
								oldChar.m_DLeagueBattleAttackHistory = leagueBattle;
							} else {
								oldChar.m_DLeagueBattleDefenceHistory = leagueBattle;
							}
						}
					}
				}
				
				// A character's Ranking grows once for each character with a higher score, and
				// once for each character with an equal score and a lower cid. Example:
				// scores/cids 10/5, 20/3 and 20/7 add 2, 0 and 1, so the order after sorting is
				// cid 3, 7, 5. Comparing a character with itself adds nothing, because its cid is
				// not greater than its own.
				for (int i = 0; i < leagueCharacterInfoList.Count; i++) {
					for (int j = 0; j < leagueCharacterInfoList.Count; j++) {
						if (leagueCharacterInfoList [i].m_DLeagueChar.score < leagueCharacterInfoList [j].m_DLeagueChar.score) {
							leagueCharacterInfoList [i].Ranking++;
						} else if (leagueCharacterInfoList [i].m_DLeagueChar.score == leagueCharacterInfoList [j].m_DLeagueChar.score) {
							if (leagueCharacterInfoList [i].m_DLeagueChar.cid > leagueCharacterInfoList [j].m_DLeagueChar.cid) {
								leagueCharacterInfoList [i].Ranking++;
							} 
						}
					}
				}
				
				leagueCharacterInfoList.Sort ((a, b) => a.Ranking.CompareTo (b.Ranking));
				int charId = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
				int winAtc = 0;
				int loseAtc = 0;
				int winDef = 0;
				int loseDef = 0;
				
				LeagueCharacterInfo myInfo = null;
				// The local player's entry is picked out by CharacterID. Only the other
				// characters' attack and defence game states feed the win/loss totals.
				for (int i = 0; i < leagueCharacterInfoList.Count; i++) {
					var charInfo = leagueCharacterInfoList [i];
					if (charInfo.m_DLeagueChar.cid == charId) {
						myInfo = charInfo;
					} else {
						if (charInfo.m_DLeagueBattleAttackHistory != null) {
							for (int j = 0; j < charInfo.m_DLeagueBattleAttackHistory.game_state.Length; j++) {
								if (charInfo.m_DLeagueBattleAttackHistory.game_state [j] == DLeagueBattleHistory.E_GameState.Win) {
									winAtc++;					
								} else if (charInfo.m_DLeagueBattleAttackHistory.game_state [j] == DLeagueBattleHistory.E_GameState.Lose) {
									loseAtc++;					
								}
							}
						}
						
						if (charInfo.m_DLeagueBattleDefenceHistory != null) {
							for (int j = 0; j < charInfo.m_DLeagueBattleDefenceHistory.game_state.Length; j++) {
								if (charInfo.m_DLeagueBattleDefenceHistory.game_state [j] == DLeagueBattleHistory.E_GameState.Win) {
									winDef++;			
								} else if (charInfo.m_DLeagueBattleDefenceHistory.game_state [j] == DLeagueBattleHistory.E_GameState.Lose) {
									loseDef++;							
								}
							}
						}
					}
					if (myInfo != null) {
						myInfo.m_MyInfo = new LeagueCharacterInfo.MyInfo (winAtc, loseAtc, winDef, loseDef);
					}
					setData ();
				}					
			} else {
				LocalUtil.ShowNotice (rCode.Message);
			}
		}
		
		/// <summary>
		/// Maps each grade to its localized name; any value not listed returns the literal "NONE".
		/// </summary>
		private string getGradeName (E_LeagueGradeType grade)
		{
			switch (grade) {
			case E_LeagueGradeType.None:
				return LocalUtil.ToText (E_LocalizeKey.A531);
			case E_LeagueGradeType.Beginner:
				return LocalUtil.ToText (E_LocalizeKey.A532);
			case E_LeagueGradeType.Bronze:
				return LocalUtil.ToText (E_LocalizeKey.A533);
			case E_LeagueGradeType.Silver:
				return LocalUtil.ToText (E_LocalizeKey.A534);
			case E_LeagueGradeType.Gold:
				return LocalUtil.ToText (E_LocalizeKey.A535);
			case E_LeagueGradeType.Master:
				return LocalUtil.ToText (E_LocalizeKey.A536);
			}
			return "NONE";
		}
	}
}
