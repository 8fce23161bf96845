using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The prerelease of the next card set: whether it runs (and how far: decks only, or the
    /// pre-rotation format too), when it ends, whether free matches are open for it, and the card
    /// sets the pre-rotation format plays. The status comes from the home answer.
    /// </summary>
    public class Prerelease
    {
        public enum eStatus
        {
            NONE = 0,
            PRE_ROTATION = 1,
            DISPLAY_DECK_ONLY = 2,
        }

        /// <summary>Names of the "not running" status that some screens use.</summary>
        public static class STATUS
        {
            public const eStatus DISABLED = eStatus.NONE;
        }

        public static class PRE_ROTATION_STATUS
        {
            public const eStatus NONE = eStatus.NONE;
        }

        public static eStatus Status { get; set; } = eStatus.NONE;

        public static Prerelease Instance { get; private set; } = new Prerelease();

        public DateTime EndTime { get; private set; } = DateTime.MinValue;
        public bool IsEnableFreeMatch { get; private set; }
        public List<int> RotationCardSetList { get; private set; } = new List<int>();

        /// <summary>Reads a prerelease block: end_time, is_enable_free_match, rotation_card_set_list.</summary>
        public static void Parse(JsonData json)
        {
            var prerelease = new Prerelease();
            if (json != null && json.IsObject)
            {
                DateTime end;
                if (json.ContainsKey("end_time") && DateTime.TryParse(json["end_time"].ToString(), out end))
                {
                    prerelease.EndTime = end;
                }
                prerelease.IsEnableFreeMatch = json.ContainsKey("is_enable_free_match") && json["is_enable_free_match"].ToBoolean();
                JsonData sets;
                if (json.TryGetValue("rotation_card_set_list", out sets) && sets != null && sets.IsArray)
                {
                    for (int i = 0; i < sets.Count; i++)
                    {
                        prerelease.RotationCardSetList.Add(sets[i].ToInt());
                    }
                }
            }
            Instance = prerelease;
        }
    }
}
