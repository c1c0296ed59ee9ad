/*
 * Holds an account key and its unlock time, read from fields "1" and "2" of an ISFSObject or
 * passed in directly.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class DUserLineInviteLock
{
	public readonly string account_key;
	public readonly long unlock_datetime;

	public DUserLineInviteLock( ISFSObject obj )
	{
		account_key = obj.GetUtfString( "1" );
		unlock_datetime = obj.GetLong("2");
	}

    public DUserLineInviteLock( string account_key, long unlock_datetime )
	{
		this.account_key = account_key;
		this.unlock_datetime = unlock_datetime;
	}
}
