/*
 * Converts between DateTime and Unix seconds, and compares dates by calendar day or by
 * Sunday-to-Saturday week. The conversions measure from the Unix epoch expressed in the current
 * time zone, so they treat DateTime values as local time.
 */
using System;

namespace GalriLor
{
public class TimeUtils
{
    public TimeUtils()
    { }
    //DateTime时间格式转换为Unix时间戳格式
    public static long DateTimeToUnix(System.DateTime time)
    {
        long result = 0;
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // The cast drops fractional seconds toward zero, so 1.9 seconds after the epoch gives 1.
        result = (long)(time - startTime).TotalSeconds;
        return result;
    }

    //DateTime时间格式转换为Unix时间戳格式
    public static long DateTimeToUnix(int year, int month, int day, int hour = 0, int min = 0, int sec = 0)
    {
        // Invalid parts, such as month 13, make the DateTime constructor throw.
        System.DateTime time = new System.DateTime(year, month, day, hour, min, sec);

        long result = 0;
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        result = (long)(time - startTime).TotalSeconds;
        return result;
    }

    //时间戳转为DateTime时间格式
    public static DateTime UnixToDateTime(long time)
    {
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Appending seven zeros multiplies by 10,000,000 ticks per second, so 86400 becomes
        // 864000000000 ticks, one day after the epoch.
        long t = long.Parse(time.ToString() + "0000000");
        TimeSpan toNow = new TimeSpan(t);
        return startTime.Add(toNow);
    }

    //判断是否是同一天
    public static bool IsSameDay(long time)
    {
        bool isSame = true;
        // Compared against local now, so the answer flips at local midnight.
        DateTime curTime = DateTime.Now;
        DateTime lastTime = UnixToDateTime(time);

        if (curTime.Year != lastTime.Year ||
            curTime.Month != lastTime.Month ||
            curTime.Day != lastTime.Day)
        {
            isSame = false;
        }
        return isSame;
    }

    //判断是否是同一周
    public static bool IsSameWeekd(DateTime ds,DateTime de)
    {
        // DayOfWeek runs from Sunday 0 to Saturday 6. Monday (1) to Friday (5), four days apart,
        // counts as the same week; Saturday (6) to Monday (1) does not.
        TimeSpan value = de - ds;
        var dayValue = value.TotalDays;    //两个时间相差的天数
        int EndWeekDays = Convert.ToInt32(de.DayOfWeek);    //本周（当前结束时间）周几
        int BeginWeekDays = Convert.ToInt32(ds.DayOfWeek);  //上周  （起始时间）周几
        //1.相差天数 >= 7 那么表示两个时间一定不是同一周
        if (dayValue >= 7f)
        {
            return false;
        }
        // Less than seven days apart, a start weekday after the end weekday means a Sunday lies between.
        if (BeginWeekDays>EndWeekDays)
        {
            return false;
        }
        return true;
    }
}
}
