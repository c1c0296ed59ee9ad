using UnityEngine;

[System.Serializable]
public class QuestNumberData
{
    //현재 퀘스트 번호 저장.
    [SerializeField]
    public int QuestNumber;
    //리워드 퀘스트 번호 저장.
    [SerializeField]
    public int RewardQuestNumber;

    public QuestNumberData()
    {
    }

    public QuestNumberData(int questNumber, int rewardQuestNumber)
    {
        this.QuestNumber = questNumber;
        this.RewardQuestNumber = rewardQuestNumber;
    }

    //리워드 퀘스트가 존재하는지 아닌지 체크.
    public bool IsRemainedReward()
    {
        // Zero means no reward quest is pending.
        return RewardQuestNumber != 0 ? true : false;
    }

    //보상 퀘스트의 받은 보상의 수량보다 클 경우 1을 리턴. 작을 경우 다음 퀘스트 또는 기본 퀘스트 2를 리턴.
    public int IsReward(int questNumber)
    {
        if (IsRemainedReward())
        {
            // Returns 1 when the current quest is below the reward quest, else 2; with a pending
            // reward the argument is ignored.
            return QuestNumber < RewardQuestNumber ? 1 : 2; 
        }
        else
        {
            return questNumber > QuestNumber ? 1 : 2;
        }
    }

    //현재 마지막 퀘스트 Number 가져오기.
    public int LastQuestNumber()
    {
        // The larger of the two numbers, so 3 and 5 give 5.
        return QuestNumber <= RewardQuestNumber ? RewardQuestNumber : QuestNumber;
    }

    //챕터 퀘스트 UI 의 시작 인덱스를 확정지음. 
    public int QuestStartPoint()
    {
        int startPoint = 0;

        // With a pending reward the UI starts at that quest, otherwise one past the last; the
        // result is clamped to 0 to 4.
        startPoint = IsRemainedReward() ? RewardQuestNumber : LastQuestNumber() + 1;

        return Mathf.Clamp(startPoint, 0, 4);
    }

    public bool IsClose(int questNumber)
    {
        int remainedRewardState = IsReward(LastQuestNumber());

        // A quest is closed when it lies more than one step beyond the reference number, so with
        // reference 2, quest 4 is closed and 3 is not.
        return remainedRewardState == 1 ? (RewardQuestNumber + 1 < questNumber) : (QuestNumber + 1 < questNumber);
    }

    public bool IsClear(int questNumber)
    {
        int remainedRewardState = IsReward(LastQuestNumber());

        // Cleared means at or below the reference number chosen by IsReward.
        return remainedRewardState == 1 ? (RewardQuestNumber >= questNumber) : (QuestNumber >= questNumber);
    }
}
