/*
 * Starts successful and fails for good once CheckHit has counted more hits than the limit;
 * ResetHitCount restores success and zeroes the count.
 */
using System;
using UnityEngine;

public class MissionHitCountInfo : BaseMissionInfo
{
	private int totalHitCount;

	public MissionHitCountInfo()
	{
	}

	public override void Init( int limit, Action<bool> onSuccess )
	{
		base.Init( limit, onSuccess );

		totalHitCount = 0;
		IsSuccess = true;
	}

	public void CheckHit()
	{
		if( !IsSuccess )
			return;

		IsSuccess = ( ++totalHitCount <= _limit );
	}

	public void ResetHitCount()
	{
		IsSuccess = true;
		totalHitCount = 0;
	}
}
