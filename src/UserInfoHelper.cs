/*
 * Static helpers that turn raw item codes and skill ids into the equipment dictionary and active
 * skill list used by user-info objects. Both skip empty ids and log and skip entries that can't be
 * resolved.
 */
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.Data.Skill;
using Script.GameSystem.Job;

public class UserInfoHelper
{
    #region [공용 메서드]
    public static Dictionary<ItemPos, DCharItem> GetEquipItemDic(BaseJob.E_Gender gender, params int[] itemCodes)
    {
        Dictionary<ItemPos, DCharItem> dic = new Dictionary<ItemPos, DCharItem>();

        //장비 아이템 설정
        ItemDataManager.Instance.ReadItemList(new List<int>(itemCodes));

        int dataCount = itemCodes != null ? itemCodes.Length : 0;
        Item item;
        for (int i = 0; i < dataCount; i++)
        {
            if (itemCodes[i] == (int)E_Data.NONE) continue;
            item = ItemDataManager.Instance.GetItem(itemCodes[i]);
            if (item == null)
            {
                Constants.LogError("Item Is Null, ItemCode : ", itemCodes[i]);
                continue;
            }

            //펫을 장착부분이 없기 때문에 체크해줌.
            if(item.item_type.mItemPos == null)
            {
                continue;
            }
            
            // One item per slot: the first code wins and later ones for the same slot are logged,
            // e.g. two weapon codes keep only the first.
            if (dic.ContainsKey(item.item_type.mItemPos))
            {
                Constants.LogError("겹치는 Type 존재 :", item.item_type.mItemPos, ", 아이템 :", item.Name);
                continue;
            }
            dic.Add(item.item_type.mItemPos, new DCharItem(itemCodes[i] , gender, false));
        }

        return dic;
    }

    public static List<ActiveSkillInfoData> GetActiveSkillList(List<DCharSkillLevel> skillLevelList, params int[] skillIDs)
    {
        List<ActiveSkillInfoData> eqiupActiveSkillList = new List<ActiveSkillInfoData>();


        int dataCount = skillIDs != null ? skillIDs.Length : 0;

        DCharSkillLevel charSkillLevelData;
        SkillInfoData skillInfoData;
        ActiveSkillInfoData activeSkillInfoData;

        // skillLevelList must be non-null because Find is called on it for every nonzero id.
        for (int i = 0; i < dataCount; i += 1)
        {
            //체크
            if (skillIDs[i] == 0) continue;

            //스킬 정보 설정
            charSkillLevelData = skillLevelList.Find(data => data.skill_id == skillIDs[i]);
            // An id with no level entry gets one built from the id alone.
            if (charSkillLevelData == null) charSkillLevelData = new DCharSkillLevel(skillIDs[i]);

            skillInfoData = charSkillLevelData.ToSkillInfoData();
            if (skillInfoData == null)
            {
                Constants.LogError("skillInfoData is Null : skill = " , charSkillLevelData.skill_id);
                continue;
            }

            // Passive skills are dropped without a log; unlike FriendData.setActiveSkill there is
            // no support-player filter.
            if (skillInfoData is PassiveSkillInfoData) continue;

            activeSkillInfoData = skillInfoData as ActiveSkillInfoData;
            if (activeSkillInfoData == null)
            {
                Constants.LogError("activeSkillInfoData is Null");
                continue;
            }

            // Results keep the order of skillIDs, minus skipped ids.
            eqiupActiveSkillList.Add(activeSkillInfoData);
        }

        return eqiupActiveSkillList;
    }
    #endregion
}
