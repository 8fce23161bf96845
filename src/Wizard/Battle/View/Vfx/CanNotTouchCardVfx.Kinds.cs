namespace Wizard.Battle.View.Vfx
{
    public partial class CanNotTouchCardVfx
    {
        /// <summary>The block stands while an event narration plays over the effect.</summary>
        public bool IsEventNarration { get; private set; }

        /// <summary>The block lets the effect run through to its end before touching comes back.</summary>
        public bool IsThrough { get; private set; }

        /// <summary>
        /// A block named by what it covers; the hands are refreshed when it ends, as usual.
        /// Extra end checks lift the block as soon as one returns true.
        /// </summary>
        public CanNotTouchCardVfx(bool isThrough = false, bool isEventNarration = false, params System.Func<bool>[] endChecks)
            : this(true, false)
        {
            IsThrough = isThrough;
            IsEventNarration = isEventNarration;
            if (endChecks != null && endChecks.Length > 0)
            {
                OnCheckEnd += () => System.Array.Exists(endChecks, check => check());
            }
        }
    }
}
