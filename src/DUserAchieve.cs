/*
 * Holds one user's progress on one achievement, built from server fields "1" to "3" or passed in
 * directly, and looks up its AchievementData on first access.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.Data.Achieve;
using Script.Data.Manager;

public class DUserAchieve
{
	public readonly int Achieve_id;
	public readonly short Progress;
	public E_CompleteType AchieveState;

	AchievementData achieveData;

	public AchievementData mAchieveData
	{
		get
		{
			// The lookup repeats while the cache is null, so a missing manager or unknown id gives
			// null and is tried again on the next access.
			if( achieveData == null )
			{
				achieveData = ( null == NonCreateSingleton<AchievementDataManager>.Instance ) == false ? NonCreateSingleton<AchievementDataManager>.Instance.GetAchievement( Achieve_id ) : null;
			}
			return achieveData;
		}
	}

	public DUserAchieve( ISFSObject obj )
	{
		Achieve_id = SFSObjectUtil.GetInt( obj, "1" );
		Progress = SFSObjectUtil.GetShort( obj, "2" );
		AchieveState = Constants.ToEnum<E_CompleteType>( SFSObjectUtil.GetByte( obj, "3" ) );
	}

	public DUserAchieve( int achieveID, int progress = 0, E_CompleteType state = E_CompleteType.Progressing )
	{
		Achieve_id = achieveID;
		// Values outside the short range wrap on this cast.
		Progress = ( short )progress;
		AchieveState = state;
	}
}
