/*
 * Applies one server item-change message to the inventory. It reads the change kind from key 0 and
 * builds a DCharItem from the same object with the player's gender. It then adds, replaces or
 * removes that item in InventoryManager, and unknown kinds are ignored.
 */
using System;
using Sfs2X.Entities.Data;
using Script.GameSystem.Job;
using Script.Data.Manager;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;

public class DCharItemUpdate 
{

    public DCharItemUpdate()
    { /* 기본 생성자 */}
    public static void UpdateHelper(ISFSObject obj, Boolean isNewCheck = true)
    {
        if (InventoryManager.Instance == null)
            return;

        E_ItemUpdateType type                           = obj.GetByte("0").ToEnum<E_ItemUpdateType>();
        DCharItem eqip                                  = new DCharItem(obj,
                                                            SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender,
                                                            isNewCheck && type == E_ItemUpdateType.Create);
    
        switch(type)
        {
        case E_ItemUpdateType.Create:
            InventoryManager.Instance.AddItemInfo(eqip);
            break;
        case E_ItemUpdateType.Update:
            // An update is applied as a removal followed by adding the freshly built item, so the
            // stored entry is replaced.
            InventoryManager.Instance.RemoveItemInfo(eqip);
            InventoryManager.Instance.AddItemInfo(eqip);
            break;
        case E_ItemUpdateType.Remove:
            InventoryManager.Instance.RemoveItemInfo(eqip);
            break;
        default:
            break;
        }
    }
}
