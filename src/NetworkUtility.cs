/*
 * Converts a stored tick count into elapsed time: whole seconds measured against
 * TimeUtil.GetAbsoluteTime(), or fractional milliseconds measured against DateTime.Now. A stored
 * value of 0 means no start was recorded and yields 0.
 */
using Cute;

using System.Net.NetworkInformation;
using System.Net.Sockets;

/// <summary>
/// ネットワーク通信に関する共通処理をバラバラにならない様に一箇所に集約させるデータベース
/// </summary>
public static class NetworkUtility
{
    /// <summary>
    /// 経過秒数
    /// </summary>
    public static int GetTimeSpanSecond(long oldTimer)
    {
        if (oldTimer == 0)
            return 0;
        var timer = TimeUtil.GetAbsoluteTime();
        var timeSpanTicks = (timer.Ticks - oldTimer);
        var ts = new System.TimeSpan(timeSpanTicks);
        // The cast truncates toward zero, so 1.9 seconds gives 1.
        return (int)ts.TotalSeconds;
    }
    /// <summary>
    /// 経過ミリ秒数
    /// </summary>
    public static float GetTimeSpanMilliSecond(long oldTimer)
    {
        if (oldTimer == 0)
            return 0;
        var timer = System.DateTime.Now;
        var timeSpanTicks = (timer.Ticks - oldTimer);
        var ts = new System.TimeSpan(timeSpanTicks);
        return (float)ts.TotalMilliseconds;
    }
}
