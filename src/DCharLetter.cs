/*
 * Holds one received mail entry read from numbered SFS keys and exposes its sequence and receive
 * time through the IDMail interface.
 */
using UnityEngine;

using Sfs2X.Entities.Data;
using Script.GameSystem.Manager;
using Script.Data.Manager;

public class DCharLetter : IDMail {
	public int seq;					//	시퀀스
	public int fuid;				//	보낸사람UID
	public int fcid;				//	보낸사람CID
	public string name;				//	보낸사람 닉네임
	public string content;			//	내용
	public bool isSeal;				//	1: block
	public byte gift_type;
	public int gift;
	public byte gift_option;
	public short count;
	public byte read;				//	0:읽지않음, 1:읽음
	public short valid_hour;		//	보관시간(단위:h),없으면 무제한
	public long insert_dt;
	/// <summary>
	/// Not filled by the constructor; it stays null unless assigned after construction.
	/// </summary>
	public string ProfileURL;

	public DCharLetter(ISFSObject obj)
	{
		seq = SFSObjectUtil.GetInt(obj, "1");
		fuid = SFSObjectUtil.GetInt(obj, "2");
		fcid = SFSObjectUtil.GetInt(obj, "3");
		name = SFSObjectUtil.GetString(obj, "4");
		content = SFSObjectUtil.GetString(obj, "5");
		// Only a byte value of exactly 1 marks the letter blocked; any other value leaves isSeal
		// false.
		isSeal = SFSObjectUtil.GetByte(obj, "6") == 1;
		gift_type = SFSObjectUtil.GetByte(obj, "7");
		gift = SFSObjectUtil.GetInt(obj, "8");
		gift_option = SFSObjectUtil.GetByte(obj, "9");
		count = SFSObjectUtil.GetShort(obj, "10");
		read = SFSObjectUtil.GetByte(obj, "11");
		valid_hour = SFSObjectUtil.GetShort(obj, "12");
		insert_dt = SFSObjectUtil.GetLong(obj, "13");
	}

    public int GetSeq()
    {
        return this.seq;
    }

    /// <summary>
    /// insert_dt is returned unchanged as the receive date.
    /// </summary>
    public long GetReceiveDate()
    { 
        return this.insert_dt; 
    }
}
