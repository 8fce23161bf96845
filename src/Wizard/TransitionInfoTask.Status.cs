namespace Wizard
{
    public partial class TransitionInfoTask
    {
        /// <summary>The account transfer state the answer's status gives.</summary>
        public static class TransiteParam
        {
            /// <summary>No transfer code was ever issued: one can be made.</summary>
            public const int NEW_TRANSITION = 1;

            /// <summary>A code is issued and not yet used: it can be deleted and issued again.</summary>
            public const int RE_TRANSITION = 2;

            /// <summary>The account was received from another device.</summary>
            public const int HAS_RECEIVED = 3;
        }
    }
}
