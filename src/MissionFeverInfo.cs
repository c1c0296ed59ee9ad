/*
 * Tracks a fever-count mission: each CheckFever call adds one, and success latches once the count
 * reaches the limit.
 */
using System;
using UnityEngine;

public class MissionFeverInfo : BaseMissionInfo
{
	private int totalFeverCount;

	public MissionFeverInfo()
	{
	}

	public override void Init( int limit, Action<bool> onSuccess )
	{
		base.Init( limit, onSuccess );

		totalFeverCount = 0;
		IsSuccess = false;
	}

	public void CheckFever()
	{
		if( IsSuccess )
			return;

		IsSuccess = ( ++totalFeverCount ) >= _limit;
	}
}
