/*
 * Tracks per-stage clear counts, best star counts and daily play counts for one chapter and quest
 * mode. The arrays come either from the server object or, for a locally created record, are
 * allocated on the first UpdateCount call. Locally allocated arrays are sized by the chapter's
 * quest count. Every array is indexed by stage number minus one.
 */
using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.Data.Quest;
using Script.Data.Manager;
using System.Text;

public class DCharQuestDetail
{
	public readonly byte chapt_no;
	public readonly byte quest_mode;

	public byte[] clear_count { get; private set; }
	public byte[] star_count { get; private set; }
	public byte[] daily_count { get; private set; }

	public DCharQuestDetail(ISFSObject obj)
	{
		chapt_no = SFSObjectUtil.GetByte(obj, "1");
		quest_mode = SFSObjectUtil.GetByte(obj, "2");

		clear_count = SFSObjectUtil.GetByteArray(obj, "3").Bytes;
		star_count = SFSObjectUtil.GetByteArray(obj, "4").Bytes;
		daily_count = SFSObjectUtil.GetByteArray(obj, "5").Bytes;
	}

    /// <summary>
    /// 퀘스트 클리어시 정보를 저장하는 구조
    /// </summary>
    public DCharQuestDetail(QuestData questData)
    {
        if(questData == null)
        {
            Constants.LogError("QuestData is Null");
            // Leaves the arrays null; UpdateCount allocates them later.
            return;
        }
        
        chapt_no        = questData.chapt_no;
        quest_mode      = (byte)(questData.quest_mode);
    }

	public void UpdateCount(QuestData questData, byte starCount)
	{
        if(questData ==null)
        {
            Constants.LogError("QuestData is Null");
            return;
        }

        int stageCount;
        // Allocation happens only while all three arrays are null. If QuestDataManager is missing,
        // the arrays get length 0 and no stage is ever counted.
        if (this.clear_count == null && this.star_count == null && this.daily_count == null)
        {
            stageCount = QuestDataManager.Instance == null ? 0 : QuestDataManager.Instance.GetChapterQuestCount(questData.chapt_no, questData.quest_mode);
            this.clear_count = new byte[stageCount];
            this.star_count = new byte[stageCount];
            this.daily_count = new byte[stageCount];
        }

		// Stage numbers start at 1, so stage 3 updates index 2; out-of-range stages are ignored.
		int index = questData.stage_no - 1;
		if (index >= 0 && index < daily_count.Length)
		{
			// The clear count stops at the basis limit and stars keep the best result, so 2 then 1
			// stays 2. The daily count rises by one on each call.
			if (clear_count[index] < BasisType.MISSION_CLEAR_STEP3_COUNT.GetInt()) { ++clear_count[index]; }
			if (star_count[index] < starCount) { star_count[index] = starCount; }
			++daily_count[index];
		}
	}

	public void ResetDailyCount()
	{
		// Only daily counts reset; clears and stars persist.
		if (daily_count == null) { return; }
		for (int i = 0; i < daily_count.Length; ++i)
		{
			daily_count[i] = 0;
		}
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("chaptNo = ").Append(chapt_no).Append(", questMode = ").Append(quest_mode);

		sb.AppendLine().Append("clear");
		for (int index = 0; index < clear_count.Length; ++index)
		{
			sb.Append(" [").Append(clear_count[index]).Append("]");
		}

		sb.AppendLine().Append("star");
		for (int index = 0; index < star_count.Length; ++index)
		{
			sb.Append(" [").Append(star_count[index]).Append("]");
		}

		sb.AppendLine().Append("daily");
		for (int index = 0; index < daily_count.Length; ++index)
		{
			sb.Append(" [").Append(daily_count[index]).Append("]");
		}
		return sb.ToString();
	}
}
