/*
 * Fills one league ranking row from a LeagueCharacterInfo: SetData writes the rank, score and
 * win/lose labels, picks the rank icon, shades the background for the player's own character and
 * passes the character data to the CharInfo child.
 */
using Script.Data.Enum;
using Script.UI.League;
using UnityEngine;

namespace Script.UI.TagMatch
{
	public class TagMatchRankBar : BaseLocalizeLabel, IWrapContent<LeagueCharacterInfo>
	{
		[SerializeField] private CharInfo	characterInfo = null;
		[SerializeField] private UILabel	labelRank = null;
		[SerializeField] private UILabel	labelPoint = null;
		[SerializeField] private UILabel	labelWinValue = null;
		[SerializeField] private UILabel	labelLoseValue = null;
		[SerializeField] private UISprite	IconRank = null;
		[SerializeField] private UISprite	background = null;
		
		private LeagueCharacterInfo				leagueCharInfo = null;
		
		protected override void Awake()
		{
			base.Awake();
		}

		protected override void onLocalize()
		{
		}
		
		public override void Find() 
		{
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<UISprite>(this);
			FindComponentUtil.FindField<CharInfo>(this);
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		public void SetData(LeagueCharacterInfo data)
		{
			leagueCharInfo = data;
			labelRank.text = data.Ranking.ToString();
			labelPoint.text = LocalUtil.ToText(E_LocalizeKey.A537, data.m_DLeagueChar.score);
			// The icon name is built from the ranking, so a Ranking of 3 selects the sprite
			// "rank_3".
			IconRank.spriteName = $"rank_{data.Ranking}";
			int winCount = 0;
			int loseCount = 0;
			labelWinValue.text = winCount.ToString();
			labelLoseValue.text = loseCount.ToString();
			
			// The row for the player's own character gets "BarBG09"; every other row gets
			// "BarBG04".
			background.spriteName = data.m_DLeagueChar.cid != SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID ? "BarBG04" : "BarBG09";
			
			// The second argument is true when either an attack or a defence history record is
			// present.
			characterInfo.SetData(data.m_DLeagueChar, data.m_DLeagueBattleAttackHistory != null || data.m_DLeagueBattleDefenceHistory != null);
		}
	}
}
