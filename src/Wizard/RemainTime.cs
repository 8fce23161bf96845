using System;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The time left until a server time (a sale's or an event's end), counted from the server
    /// time of the reply that gave it and carried on by the local clock.
    /// </summary>
    public class RemainTime
    {
        private readonly double _endUnixTime;
        private readonly double _serverUnixTime;
        private readonly float _receiveSinceTime;

        public DateTime EndTime { get; private set; }

        /// <param name="endTime">The end as the server writes it ("yyyy-MM-dd HH:mm:ss", server time).</param>
        /// <param name="serverUnixTime">The server's time of the reply, in unix seconds.</param>
        public RemainTime(string endTime, double serverUnixTime)
        {
            DateTime end;
            EndTime = DateTime.TryParse(endTime, out end) ? end : DateTime.MinValue;
            _endUnixTime = EndTime == DateTime.MinValue ? 0d : ConvertTime.DateTimeToUnixTime(EndTime);
            _serverUnixTime = serverUnixTime;
            _receiveSinceTime = Time.realtimeSinceStartup;
        }

        /// <summary>Seconds left now; 0 or less once the end has passed.</summary>
        public int Second
        {
            get
            {
                double now = _serverUnixTime + (Time.realtimeSinceStartup - _receiveSinceTime);
                double left = _endUnixTime - now;
                if (left > int.MaxValue)
                {
                    return int.MaxValue;
                }
                return (int)Math.Floor(left);
            }
        }

        /// <summary>The server's time now, in unix seconds.</summary>
        public double NowUnixTime
        {
            get { return _serverUnixTime + (Time.realtimeSinceStartup - _receiveSinceTime); }
        }

        public bool IsOver
        {
            get { return Second <= 0; }
        }

        /// <summary>The time left in its largest unit: days, hours or minutes.</summary>
        public string GetShowText()
        {
            int second = Math.Max(0, Second);
            TimeSpan span = TimeSpan.FromSeconds(second);
            if (span.TotalDays >= 1)
            {
                return (int)span.TotalDays + " days left";
            }
            if (span.TotalHours >= 1)
            {
                return (int)span.TotalHours + " hours left";
            }
            return Math.Max(1, (int)Math.Ceiling(span.TotalMinutes)) + " min left";
        }

        /// <summary>
        /// The time left in its largest unit, with the screen's own texts: dayTextKey, hourTextKey
        /// or minuteTextKey, each taking the count as {0}.
        /// </summary>
        public string GetShowText(string dayTextKey, string hourTextKey, string minuteTextKey)
        {
            int second = Math.Max(0, Second);
            TimeSpan span = TimeSpan.FromSeconds(second);
            if (span.TotalDays >= 1)
            {
                return Data.SystemText.Get(dayTextKey, ((int)span.TotalDays).ToString());
            }
            if (span.TotalHours >= 1)
            {
                return Data.SystemText.Get(hourTextKey, ((int)span.TotalHours).ToString());
            }
            return Data.SystemText.Get(minuteTextKey, Math.Max(1, (int)Math.Ceiling(span.TotalMinutes)).ToString());
        }
    }
}
