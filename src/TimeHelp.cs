/*
 * Static time helpers. s_serverCurrentTime is seeded once with the local Unix time in
 * milliseconds, and GetServerCurrentTime returns it unchanged.
 */
using System;



public class TimeHelp
{
    public static long s_serverCurrentTime = GetSystemTime();
    public static long s_networdDelay = long.MinValue;
    public static long s_timeAdjuster = long.MinValue;

    public static Int64 GetSystemTime()
    {
        // Subtracting the 1970-01-01 ticks from UtcNow ticks gives time since the Unix epoch,
        // which is then converted to milliseconds.
        TimeSpan span = new TimeSpan(DateTime.UtcNow.Ticks - new System.DateTime(1970, 1, 1).Ticks);
        return span.Ticks / TimeSpan.TicksPerMillisecond;
    }

    public static long GetServerCurrentTime()
    {
        return s_serverCurrentTime;
    }

    public static string longToStr(long time)
    {
        int seconds = (int)(time / 1000);
        // For example, 3725000 ms is 3725 s and gives "1:2:5". The parts are not zero-padded, and
        // hours do not wrap at 24.
        return seconds / 3600 + ":" + seconds / (60) % 60 + ":" + seconds % 60;
    }
}
