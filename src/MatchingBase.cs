using System;

/// <summary>
/// What every matching (rank, free, room, two pick, colosseum...) must say for itself: how it asks
/// the server for a match, what the owner's side does when a match is found, and where the
/// player goes back to choose a deck.
/// </summary>
public abstract class MatchingBase
{
    public abstract void DoMatching(Action onFinished, int need_init, Matching.DO_MATCHING_LOG log);

    protected abstract void SettingOwnerToMatchingState();

    protected abstract void GotoDeckSelectScene();
}
