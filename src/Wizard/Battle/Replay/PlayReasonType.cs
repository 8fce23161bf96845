namespace Wizard.Battle.Replay
{
    /// <summary>
    /// Why a card entered play, saved with a replay's play entry. A play entry without the key is
    /// an ordinary play from the hand, so the reasons start at 1.
    /// </summary>
    public enum PlayReasonType
    {
        Evolve = 1,
    }
}
