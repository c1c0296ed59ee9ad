/*
 * Groups save-side player state: a chapter and stage pair, and a player holder whose constructor
 * allocates new event-dungeon and character data objects, so neither field starts out null.
 */
namespace SaveDataNamespace
{
    public struct ChapterData
    {
        public ChapterData(int chapterNum, int stageNum)
        {
            ChapterNum = chapterNum;
            StageNum = stageNum;
        }

        public int ChapterNum;
        public int StageNum;
    }

    public class PlayerData
    {
        public DCharEventDungeon m_EventDungeonInfo;
        public UserCharacterData m_UserCharacterData;

        public PlayerData()
        {
            m_EventDungeonInfo = new DCharEventDungeon();
            m_UserCharacterData = new UserCharacterData();
        }
    }
}
