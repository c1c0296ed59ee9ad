/*
 * Holds the data for one league list row: the character, its attack and defence battle histories,
 * an optional personal win and loss tally, and its rank, which starts at 1. The nested record's
 * four counters are fixed once constructed and each defaults to zero.
 */
using Script.UI.League;
using Script.Data.Enum;

/// <summary>
/// 대전 보기 정보
/// </summary>
public class LeagueCharacterInfo
{
    /// <summary>
    /// 내 정보
    /// </summary>
    public class MyInfo
    {
        public readonly int AttackWin;
        public readonly int AttackLose;
        public readonly int DefenceWin;
        public readonly int DefenceLose;

        public MyInfo(int attackWin = 0, int attackLose = 0, int defenceWin = 0, int defenceLose = 0)
        {
            AttackWin = attackWin;
            AttackLose = attackLose;
            DefenceWin = defenceWin;
            DefenceLose = defenceLose;
        }
    }

    /// <summary>
    /// When this is null, MyBattleHistory.SetData leaves its labels and visibility unchanged.
    /// </summary>
    public MyInfo m_MyInfo = null; 
    public DLeagueChar m_DLeagueChar = null;
    public DLeagueBattleHistory m_DLeagueBattleAttackHistory = null;
    public DLeagueBattleHistory m_DLeagueBattleDefenceHistory = null;

    /// <summary>
    /// 순위
    /// </summary>
    public int Ranking = 1;
}
