/*
 * Applies a server update object to the client's character state and records how much each value
 * changed. The constructor reads keys "1" to "11". For gold, dia, skill points and friend points
 * it subtracts the stored value before overwriting it, so each added field holds a delta. Level
 * and exp are captured before they are overwritten, so exp gained across a level-up can be
 * computed. ShowGetItem then builds one touch notice from the positive deltas, reading only the
 * fields the constructor filled.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Sfs2X.Entities.Data;
using System.Text;

/// <summary>
/// 주로 서버에서 보상 얻은 변경내역 처리 때 사용됨.
/// </summary>
public class CharUpdateData
{
    /// <summary>
    /// Each delta is the server value minus the stored value at construction, and it stays 0 when
    /// its key is absent. For example, stored gold 500 and key "2" = 750 give addedGold 250. A
    /// lower server value gives a negative delta.
    /// </summary>
    private int addedGold;       //변경된 값
    private int addedDia;
    private int addedExp;
    private int addedSkillPoint;
    private int addedFriendPoint;
    private int addedItem;

    /// <summary>
    /// Level and exp as they were before keys "4" and "5" overwrite them; PreLevel and PreExp
    /// expose them.
    /// </summary>
    private int preLevel;       //이전 값
    private int preExp;


    public CharUpdateData(ISFSObject sfsObject)
    {
        if (sfsObject == null)
        {
            // With a null object every field stays 0, so ShowGetItem would show only its closing
            // line.
            return;
        }

        // 1 items 아이템
        addedItem = InventoryManager.Instance.ProcessCharItemUpdate(sfsObject, "1", true);
        // UpdateItem runs after the item count from key "1" is stored in addedItem.
        InventoryManager.Instance.UpdateItem();

        // 2 gold 캐릭터(골드)
        if (sfsObject.ContainsKey("2"))
        {
            int curGold = sfsObject.GetInt("2");
            Constants.DNLog.AddDebug("gold", curGold);
            // The delta must be taken before the write; reversed, it would always be 0.
            addedGold = curGold - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold;
            SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = curGold;
        }

        // 3 dia 다이아
        if (sfsObject.ContainsKey("3"))
        {
            int curDia = sfsObject.GetInt("3");
            Constants.DNLog.AddDebug("dia", curDia);
            addedDia = curDia - SaveDataManager.Instance.SaveData.Dia;
            SaveDataManager.Instance.SaveData.Dia = curDia;
        }

        // This must be read before key "4" is applied, or preLevel would equal the new level.
        preLevel = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Level;

        // 4 level 캐릭터(레벨)
        if (sfsObject.ContainsKey("4"))
        {
            // Level arrives as a short and is widened to int.
            int curLevel = sfsObject.GetShort("4");
            SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Level = curLevel;
            Constants.DNLog.AddDebug("level", curLevel);
        }

        preExp = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;

        // 5 exp_point 캐릭터(경험치)
        if (sfsObject.ContainsKey("5"))
        {
            int curExp = sfsObject.GetInt("5");
            SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp = curExp;
            Constants.DNLog.AddDebug("expPoint", curExp);
        }

        // Both the old and the new level/exp pairs are passed, so exp is counted across level
        // boundaries. If neither key "4" nor key "5" was sent, the two pairs are identical.
        addedExp = StatusDataManager.Instance.GetAccumulateExp(preLevel, preExp, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Level, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp);

        // 6 skill_pt 캐릭터(스킬포인트)
        if (sfsObject.ContainsKey("6"))
        {
            int skillPoint = sfsObject.GetInt("6");
            Constants.DNLog.AddDebug("skillPoint", skillPoint);
            // The skill point delta is measured against SkillManager, not the save data.
            addedSkillPoint = skillPoint - SkillManager.Instance.SkillPoint;
            SkillManager.Instance.SkillPoint = skillPoint;
        }

        // 7 friend_point 캐릭터(우정포인트)
        if (sfsObject.ContainsKey("7"))
        {
            int friendPoint = sfsObject.GetInt("7");
            Constants.DNLog.AddDebug("friendPoint", friendPoint);
            addedFriendPoint = friendPoint - SaveDataManager.Instance.SaveData.FriendPoint;
            SaveDataManager.Instance.SaveData.FriendPoint = friendPoint;
        }

        // 8 action_point 캐릭터(활동력)
        if (sfsObject.ContainsKey("8"))
        {
            // Action and battle points and their refill times are written through directly, with
            // no delta kept.
            ActionPointManager.Instance.ActionPoint = sfsObject.GetInt("8");
        }

        // 9 action_dt 캐릭터(활동력 리필 시간)
        if (sfsObject.ContainsKey("9"))
        {
            ActionPointManager.Instance.ActionPointTime = sfsObject.GetLong("9");
        }

        // 10 battle_point 캐릭터(배틀포인트)
        if (sfsObject.ContainsKey("10"))
        {
            ActionPointManager.Instance.BattlePoint = sfsObject.GetInt("10");
        }

        // 11 battle_dt 캐릭터(배틀포인트 리필 시간)
        if (sfsObject.ContainsKey("11"))
        {
            ActionPointManager.Instance.BattlePointTime = sfsObject.GetLong("11");
        }
    }

    public int AddedGold
    {
        get { return addedGold; }
    }

    public int AddedExp
    {
        get { return addedExp; }
    }

    public int AddedDia
    {
        get { return addedDia; }
    }

    public int AddedFriend
    {
        get { return addedFriendPoint; }
    }

    public int PreLevel
    {
        get { return preLevel; }
    }

    public int PreExp
    {
        get { return preExp; }
    }

    // 획득한 아이템 보여주기
    public void ShowGetItem()
    {
        // Only positive deltas are appended, in the order gold, dia, friend points, exp, items,
        // each using its own localized format.
        var sb = new StringBuilder();
        if (addedGold > 0)
        {
            sb.Append(LocalUtil.ToText(E_LocalizeKey.A387, new object[] { addedGold }));
        }

        if (addedDia > 0)
        {
            sb.Append(LocalUtil.ToText(E_LocalizeKey.A388, new object[] { addedDia }));
        }

        if (addedFriendPoint > 0)
        {
            sb.Append(LocalUtil.ToText(E_LocalizeKey.A389, new object[] { addedFriendPoint }));
        }

        if (addedExp > 0)
        {
            sb.Append(LocalUtil.ToText(E_LocalizeKey.A390, new object[] { addedExp }));
        }

        if (addedItem > 0)
        {
            sb.Append(LocalUtil.ToText(E_LocalizeKey.A391, new object[] { addedItem }));
        }

        // The closing localized line is always appended after a blank line, even when no reward
        // line was added.
        sb.Append("\n\n" + LocalUtil.ToText(E_LocalizeKey.A667));

        LocalUtil.ShowTouchNotice(sb.ToString());
    }
}
