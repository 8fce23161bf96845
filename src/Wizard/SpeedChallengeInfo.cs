/*
 * Reads a speed challenge's schedule, dialog message and apply link from JSON. Each section is
 * optional: when a key is missing, its properties stay at their defaults, DateTime.MinValue or
 * null.
 */
using System;
using LitJson;

namespace Wizard
{
    public class SpeedChallengeInfo
    {
        public DateTime Begin { get; private set; }

        public DateTime ApplyEnd { get; private set; }

        public DateTime Announce { get; private set; }

        public DateTime End { get; private set; }

        public string Message { get; private set; }

        public string ApplyUrl { get; private set; }

        public SpeedChallengeInfo(JsonData data)
        {
            Parse(data);
        }

        private void Parse(JsonData data)
        {
            JsonData schedule;
            if (data.TryGetValue("schedule", out schedule))
            {
                // DateTime.Parse uses the current culture and throws on any text it cannot parse,
                // so one bad time string fails the whole constructor.
                Begin = DateTime.Parse(schedule["begin_time"].ToString());
                ApplyEnd = DateTime.Parse(schedule["apply_end_time"].ToString());
                Announce = DateTime.Parse(schedule["announce_time"].ToString());
                End = DateTime.Parse(schedule["end_time"].ToString());
            }
            JsonData message;
            if (data.TryGetValue("dialog_message", out message))
            {
                // Turns each literal backslash-n pair in the data into a real line break.
                Message = message.ToString().Replace("\\n", "\n");
            }
            JsonData url;
            if (data.TryGetValue("apply_url", out url))
            {
                ApplyUrl = url.ToString();
            }
        }
    }
}
