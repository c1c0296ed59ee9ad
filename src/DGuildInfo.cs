/*
 * Holds a guild's ranking entry and computes membership and experience figures from its level.
 * Member capacity starts at ten and grows by two per level. The experience cost of each level is
 * level × capacity × 500. Cumulative sums of these costs turn the total exppoint into progress
 * within the current level.
 */
using Sfs2X.Entities.Data;

using Script.Data.Enum;


public class DGuildInfo
{
    // 길드의 최대 등급
    private const int MAX_LEVEL = 10;

    public int ranking        ;  
    public int guild_id       ;  
    public string name        ;  
    public byte level         ;  
    public int exppoint       ;  
    public string master_name ;  
    public byte member_count  ;  
    public string introduction;  
    public int rank_score     ;

    public string RankText
    {
        get; private set;
    }

    public DGuildInfo(ISFSObject obj)
    {
        ranking                 = SFSObjectUtil.GetInt   (obj, "1");  
        guild_id                = SFSObjectUtil.GetInt   (obj, "2");  
        name                    = SFSObjectUtil.GetString(obj, "3");  
        level                   = SFSObjectUtil.GetByte  (obj, "4");  
        exppoint                = SFSObjectUtil.GetInt   (obj, "5");  
        master_name             = SFSObjectUtil.GetString(obj, "6");  
        member_count            = SFSObjectUtil.GetByte  (obj, "7");  
        introduction            = SFSObjectUtil.GetString(obj, "8");  
        rank_score              = SFSObjectUtil.GetInt   (obj, "9");  
    }

    public int GetMaxMemberCount()
    {
        return getMaxMemberCount(level);
    }

    public bool IsMemberFull()
    {
        // Uses <= so a count above capacity also counts as full.
        return GetMaxMemberCount() <= member_count;
    }

    public int GetNeedExp()
    {
        // 다음 경험치가 없는 경우 
        //  0 을 리턴
        if (level == MAX_LEVEL)
        {
            return 0;
        }
        // Experience needed to go from this level to the next. Example: level 2 gives 3 × (10 +
        // 2×3) × 500 = 24000.
        return (level + 1) * getMaxMemberCount(level + 1) * 500;
    }

    /// <summary>
    /// Recursively sums the cost of every level from 1 up to the given level. Example: level 2
    /// gives 1×12×500 + 2×14×500 = 20000.
    /// </summary>
    private int getNeedExp(int level)
    {
        if (level == 0)
        {
            return 0;
        }

        int tempNeedExp = level * getMaxMemberCount(level) * 500;
        return tempNeedExp + getNeedExp(level - 1);
    }

    public int GetExp()
    {
        // Subtracts what all levels up to the current one cost, leaving the experience earned
        // inside the current level.
        return exppoint - getNeedExp(level);
    }

    private int getMaxMemberCount(int level)
    {
        return MAX_LEVEL + level * 2;
    }

    public void UpdateRankText(bool isSearch)
    {
        if (isSearch)
        {
            // In search results, a guild with no positive rank score shows "-" instead of a
            // ranking.
            RankText = rank_score <= 0 ? "-" : getRankingText();
        }
        else
        {
            RankText = getRankingText();
        }
    }

    private string getRankingText()
    {
        // Places the ranking number before a fixed Korean suffix.
        return string.Format("{0}위(로컬)", ranking);
    }
}
