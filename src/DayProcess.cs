using System;
using UnityEngine;

/// <summary>
/// 매일매일 정해진 시간에 프로토콜을 전송할때 사용합니다.
/// IsSendProtocol 함수가 true면 보내면 됩니다.
/// </summary>
public class DayProcess
{
	// 하루의 초
	private const int INTERVAL_SECONDS_OF_DAY = 24 * 3600;

	// 초기 기상 시간
	private readonly int INIT_HOUR;
	private readonly int INIT_MINUTE;
	private readonly int INIT_SECOND;

	// 걸리는 시간
	private double time_WaitInterval;
	// 처음 시작 시간
	private float time_WaitStart;

	/// <summary>
	/// Local time of day from which the daily schedule is measured.
	/// </summary>
	public DayProcess(int initHour = 00, int initMin = 00, int initSec = 00)
	{
		INIT_HOUR = initHour;
		INIT_MINUTE = initMin;
		INIT_SECOND = initSec;
	}

	/// <summary>
	/// 프로토콜 보낼수 있는지 여부
	/// </summary>
	/// <returns>true = 보낼 수 있다. </returns>
	public bool IsSendProtocol()
	{
		// 0 means not started, so the first call always returns true and starts the clock.
		if (time_WaitStart == 0)
		{
			// 타임 셋팅
			initSetTime();

			return true;
		}
		else
		{
			float waitTime = Time.realtimeSinceStartup - time_WaitStart;

			if (time_WaitInterval < waitTime)
			{
				// Steps forward in whole days, so a long gap still gives a single true. For
				// example, an interval of 3,600 s after a 100,000 s wait becomes 90,000, then
				// 176,400.
				while (time_WaitInterval < waitTime)
				{
					time_WaitInterval += INTERVAL_SECONDS_OF_DAY;
				}

				return true;
			}
			else
			{
				return false;
			}
		}
	}

	// 시간 셋팅
	void initSetTime()
	{
		// 로컬 시간 
		DateTime nowLocalTime = new DateTime(DateTime.UtcNow.Ticks + NetworkManager.Instance.DelayTime).ToLocalTime();

		// 시간에 시작 시간설정
		DateTime initLocalTimeSetting = new DateTime(nowLocalTime.Year, nowLocalTime.Month, nowLocalTime.Day, this.INIT_HOUR, this.INIT_MINUTE, this.INIT_SECOND);

		// 시간 차이
		TimeSpan timeSetting = initLocalTimeSetting.Subtract(nowLocalTime);

		time_WaitInterval = timeSetting.TotalSeconds;

		// A set time earlier today gives a negative value, which wraps to a day. For example, set
		// 06:00 and now 08:00: -7,200 becomes 79,200.
		if (time_WaitInterval < 0)
		{
			time_WaitInterval += INTERVAL_SECONDS_OF_DAY;
		}

		time_WaitStart = Time.realtimeSinceStartup;
	}
}
