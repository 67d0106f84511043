/*
 * Converts between Unix-second timestamps held as text and DateTime values in the machine's local
 * time zone.
 */
using System;

/// <summary>
/// 时间戳（Unix 秒，文本形式）与本地时间的互换。
/// </summary>
public static class TimeHelper
{
    /// <summary>
    /// "1483200000" -> 2017-01-01 00:00 (UTC+8 本地时间)。
    /// </summary>
    public static DateTime TimeStampToDateTime(string timeStamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(long.Parse(timeStamp)).LocalDateTime;
    }

    public static string DateTimeToTimeStamp(DateTime time)
    {
        // A DateTime of local or unspecified kind is taken as local time before conversion.
        return new DateTimeOffset(time).ToUnixTimeSeconds().ToString();
    }
}
