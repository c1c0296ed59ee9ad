/*
 * Holds one quest reward entry read from an SFS object, including its nested gift object and
 * opened state.
 */
using System;
using Sfs2X.Entities.Data;
using Script.Data.Enum;

public class DCharQuestReward
{
    public readonly byte reward_id;
    public readonly DGiftObject giftobject;
    public readonly Boolean isOpend;
	public readonly E_RaidBoxType raidBoxType;

    public DCharQuestReward(ISFSObject obj)
    {
        reward_id = SFSObjectUtil.GetByte(obj, "1");
        giftobject = new DGiftObject(obj.GetSFSObject("2"));
        isOpend = SFSObjectUtil.GetByte(obj, "3") == 1;

		// Key 4 is optional; when it is absent, raidBoxType keeps the enum's default value.
		if(obj.ContainsKey("4"))
		{
			raidBoxType = SFSObjectUtil.GetByte(obj, "4").ToEnum<E_RaidBoxType>();
		}
    }

    public override string ToString()
    {
        return "reward_id = " + reward_id + ", isOpend = "+ isOpend + ", raidBoxType = " + raidBoxType;
    }
}
