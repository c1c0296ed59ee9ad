/*
 * Read-only server date and time with a packed two-digit-year and month key.
 */
using UnityEngine;

public struct ServerTime
{
    public readonly short Year;
    public readonly byte Month;
    public readonly byte Day;
    public readonly byte Hour;
    public readonly byte Minute;
    public readonly byte Second;

    public readonly int YYMM;

    public ServerTime(short year, byte month, byte day, byte hour, byte minute, byte second)
    {
        Year = year;
        Month = month;
        Day = day;
        Hour = hour;
        Minute = minute;
        Second = second;

        // Drops the century and appends the month. For example, Year 2105 and Month 11 give 5 *
        // 100 + 11 = 511.
        YYMM = Year % 100 * 100 + Month;
    }
}
