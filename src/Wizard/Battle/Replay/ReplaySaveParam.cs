namespace Wizard.Battle.Replay
{
    /// <summary>Values a replay stores as numbers.</summary>
    public static class ReplaySaveParam
    {
        /// <summary>Why a card left the field; the replay plays the matching destruction.</summary>
        public enum DestroyType
        {
            OTHER,
            WHEN_DESTROY,
            DESTROYED_BY_SELF,
            BURIAL_RITE,
            CHANT_DESTROY,
            EVOLVE_DESTROY,
            EVOLVE_DESTROY_WHEN_DESTROY,
        }
    }
}
