/*
 * One row of the league ranking list, filled from a LeagueCharacterInfo. It shows the rank number,
 * a rank icon and the score, and passes the character to its CharInfo. It then chooses the
 * background and the score panel by whether the row is the player's own character: the personal
 * win and loss panel for the player's row, and the opponent battle history panel for every other
 * row.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Script.UI.League
{
    public class LeagueBattleBar : BaseLocalizeLabel, IWrapContent<LeagueCharacterInfo>
    {
        [SerializeField]
        UILabel labelRank = null;
        [SerializeField]
        UILabel labelPoint = null;
        [SerializeField]
        CharInfo characterInfo = null;
        [SerializeField]
        OtherBattleHistory otherScore = null;
        [SerializeField]
        MyBattleHistory myScore = null;
        [SerializeField]
        UISprite IconRank = null;
        [SerializeField]
        UISprite background = null;

        GameObject myGameObject = null;

        protected override void Awake()
        {
            myGameObject = gameObject;
            base.Awake();
        }

        protected override void onLocalize()
        {
            
        }

        public override void Find()
        {
            // UISprite fields are not looked up here, so IconRank and background must come from
            // serialized values.
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<CharInfo>(this);
            FindComponentUtil.FindField<OtherBattleHistory>(this);
            FindComponentUtil.FindField<MyBattleHistory>(this);
        }

        public void SetActive(bool isActive)
        {
            myGameObject.SetActive(isActive);
        }

        public void SetData(LeagueCharacterInfo data)
        {
            labelRank.text = data.Ranking.ToString();
            // The sprite name comes straight from the rank, so rank 3 uses "rank_3", and the atlas
            // needs one sprite for each rank shown.
            IconRank.spriteName = string.Format("rank_{0}", data.Ranking);
            labelPoint.text = LocalUtil.ToText(E_LocalizeKey.A537, data.m_DLeagueChar.score);

            // The profile button is enabled only when at least one battle history exists for the
            // row.
            characterInfo.SetData(data.m_DLeagueChar, data.m_DLeagueBattleAttackHistory != null || data.m_DLeagueBattleDefenceHistory != null);

            // Compares the row's character id with the logged-in character's id, and hides
            // whichever panel is not used.
            if (data.m_DLeagueChar.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
            {
                background.spriteName = "BarBG09";
                myScore.SetData(data);
                otherScore.SetActive(false);
            }
            else
            {
                background.spriteName = "BarBG04";
                otherScore.SetData(data);
                myScore.SetActive(false);
            }
        }
    }
}
