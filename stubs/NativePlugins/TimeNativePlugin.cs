// Stand-in for the device's native time plugin: the time the device has run since boot, which
// (unlike the clock) the user cannot set back.
public static class TimeNativePlugin
{
    public static double GetDeviceOperatingTime()
    {
        return System.Environment.TickCount64 / 1000.0;
    }
}
