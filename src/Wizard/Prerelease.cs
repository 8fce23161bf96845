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
    }
}
