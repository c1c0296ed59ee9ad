/*
 * Mail entry carrying one gift, parsed from ISFSObject fields "1" to "8"; through IDMail it
 * exposes seq as its identifier and update_dt as its receive date.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class DUserMailGift : IDMail
{
	public int seq;
	public int uid;
	public string contents;
	public byte gift_type;
	public int gift;
	public byte gift_option;
	public short count;
	public long update_dt;

	public DUserMailGift(ISFSObject obj)
	{
		seq = SFSObjectUtil.GetInt(obj,"1");
		uid = SFSObjectUtil.GetInt(obj, "2");
		contents = SFSObjectUtil.GetString(obj, "3");
		gift_type = SFSObjectUtil.GetByte(obj, "4");
		gift = SFSObjectUtil.GetInt(obj, "5");
		gift_option = SFSObjectUtil.GetByte(obj, "6");
		count = SFSObjectUtil.GetShort(obj, "7");
		update_dt = SFSObjectUtil.GetLong(obj, "8");
	}

	public int GetSeq ()
	{
		return seq;
	}
	/// <summary>
	/// The value is returned exactly as the server sent it in field "8".
	/// </summary>
	public long GetReceiveDate ()
	{
		return update_dt;
	}
}
