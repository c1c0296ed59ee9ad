using System;
using UnityEngine;

/// <summary>
/// 주어진 시간에 대비해 남은 시간을 감소하여 반환해주는 클래스
/// </summary>
public class RemainTime<T> where T : IConvertible
{
    /// <summary> 남은 시간 </summary>
    T remainTime;

    float savedTime;

    bool isZero;

    /// <summary>
    /// 받은 시간으로 <see cref="RemainTime{T}"/>를 갱신합니다.
    /// </summary>
    /// <param name="remainTime">초기화 할 시간</param>
    public RemainTime(T remainTime)
    {
        this.remainTime = remainTime;

        // Real time since startup keeps counting while timeScale is 0, so pausing the game does
        // not pause this countdown.
        savedTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 남은 시간을 반환합니다. 남은 시간이 0이면 더이상 시간을 초기화 해주지 않습니다.
    /// </summary>
    /// <returns>늘 감소되어 있는 <see cref="RemainTime{T}"/></returns>
    public T RemainingTime
    {
        get
        {
            if (isZero)
            {
                // Once the countdown reaches zero it stays at zero, and the clock is not read
                // again.
                return convertor(0);
            }

            // The start value is read as whole seconds as a long. For example, 10 with 3.4 s
            // passed gives 6.6, which converts back to an int T as 7, since ChangeType rounds.
            float timeStamp = Convert.ToInt64(remainTime);
            float curTime = Time.realtimeSinceStartup - savedTime;
            isZero = timeStamp < curTime;
            return convertor(!isZero ? (timeStamp - curTime) : (float)0);
        }
    }

    private T convertor(object time)
    {
        return (T)Convert.ChangeType(time, typeof(T));
    }
}
