using System;
using System.Globalization;

namespace Wizard
{
    /// <summary>
    /// Time conversions between the server's times (unix seconds and date texts in the server's
    /// time zone) and the player's local time, and the texts the screens show for them.
    /// </summary>
    public static class ConvertTime
    {
        public enum FORMAT
        {
            TIME_DATE_LONG,
            TIME_DATE_LONG_SPECIAL,
            TIME_DATE_SHORT,
            DATE_SHORT,
            YEAR_MONTH,
        }

        /// <summary>The server writes its date texts in UTC+9.</summary>
        public static readonly TimeSpan SERVER_UTC_OFFSET = TimeSpan.FromHours(9);

        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Unix seconds to a UTC time.</summary>
        public static DateTime UnixTimeToDateTime(long unixTime)
        {
            return UNIX_EPOCH.AddSeconds(unixTime);
        }

        /// <summary>
        /// A time to unix seconds. A time of unspecified kind (as DateTime.Parse gives for a server
        /// text) is taken as server time.
        /// </summary>
        public static double DateTimeToUnixTime(DateTime time)
        {
            return (ToUtc(time) - UNIX_EPOCH).TotalSeconds;
        }

        /// <summary>A time to unix seconds, as DateTimeToUnixTime.</summary>
        public static double ToUnixTime(this DateTime time)
        {
            return DateTimeToUnixTime(time);
        }

        /// <summary>A server time (or a UTC time) in the player's time zone.</summary>
        public static DateTime ToLocalByDateTime(DateTime time)
        {
            return ToUtc(time).ToLocalTime();
        }

        /// <summary>A local time as UTC.</summary>
        public static DateTime LocalToUtc(DateTime localTime)
        {
            if (localTime.Kind == DateTimeKind.Utc)
            {
                return localTime;
            }
            return DateTime.SpecifyKind(localTime, DateTimeKind.Local).ToUniversalTime();
        }

        /// <summary>A server time as the local time text of the format.</summary>
        public static string ToLocal(this DateTime time, FORMAT format)
        {
            return Format(ToLocalByDateTime(time), format);
        }

        /// <summary>A period "begin - end" in local time.</summary>
        public static string ToLocal(DateTime begin, DateTime end, FORMAT format)
        {
            return ToLocal(begin, format) + " - " + ToLocal(end, format);
        }

        /// <summary>A server time text ("yyyy-MM-dd HH:mm:ss") as local time text.</summary>
        public static string ToLocal(string serverTimeText, FORMAT format)
        {
            DateTime time;
            if (!DateTime.TryParse(serverTimeText, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return serverTimeText;
            }
            return ToLocal(time, format);
        }

        public static string GetLocalPeriod(DateTime begin, DateTime end, FORMAT format)
        {
            return ToLocal(begin, end, format);
        }

        /// <summary>How long ago a local time was: seconds, minutes, hours or days.</summary>
        public static string DateTimeToAgoText(DateTime localTime)
        {
            TimeSpan ago = DateTime.Now - localTime;
            if (ago.TotalMinutes < 1)
            {
                return "just now";
            }
            if (ago.TotalHours < 1)
            {
                return (int)ago.TotalMinutes + " min ago";
            }
            if (ago.TotalDays < 1)
            {
                return (int)ago.TotalHours + " h ago";
            }
            return (int)ago.TotalDays + " d ago";
        }

        private static DateTime ToUtc(DateTime time)
        {
            switch (time.Kind)
            {
                case DateTimeKind.Utc:
                    return time;
                case DateTimeKind.Local:
                    return time.ToUniversalTime();
                default:
                    return DateTime.SpecifyKind(time - SERVER_UTC_OFFSET, DateTimeKind.Utc);
            }
        }

        private static string Format(DateTime time, FORMAT format)
        {
            switch (format)
            {
                case FORMAT.TIME_DATE_LONG:
                    return time.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
                case FORMAT.TIME_DATE_LONG_SPECIAL:
                    return time.ToString("yyyy/MM/dd (ddd) HH:mm", CultureInfo.InvariantCulture);
                case FORMAT.TIME_DATE_SHORT:
                    return time.ToString("MM/dd HH:mm", CultureInfo.InvariantCulture);
                case FORMAT.DATE_SHORT:
                    return time.ToString("MM/dd", CultureInfo.InvariantCulture);
                case FORMAT.YEAR_MONTH:
                    return time.ToString("yyyy/MM", CultureInfo.InvariantCulture);
                default:
                    return time.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
