/*
 * Success is judged again on each CheckHP: HP in per-mille of max must reach the limit, e.g. 30 of
 * 120 gives 250.
 */
using System;
using UnityEngine;

public class MissionHPInfo : BaseMissionInfo
{
	public MissionHPInfo()
	{
	}

	public override void Init( int limit, Action<bool> onSuccess )
	{
		base.Init( limit, onSuccess );
		IsSuccess = true;
	}

	public void CheckHP( int cur, int max )
	{
		int result = 1000 * cur / max;
		IsSuccess = _limit <= result;
	}
}
