using System;

/// <summary>
/// The start of the battle once both sides are loaded: the battle scene calls StartOpening and
/// the opening phase begins.
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>
    /// Runs when the opening starts, with whether the player takes the first turn. Watchers,
    /// replays and recovery set up their data handlers here.
    /// </summary>
    public event Action<bool> OnStartOpening;

    /// <summary>
    /// Starts the opening. firstAttack is the server's first-player flag in network battles
    /// (1: the player starts); solo battles keep the side decided when the battle was set up.
    /// </summary>
    public virtual void StartOpening(int firstAttack)
    {
        // The opening is under way before the handlers start: the data they play waits for its end.
        if (PhaseCreator != null && !(_currentPhase is Wizard.Battle.Phase.OpeningPhase))
            VfxMgr.RegisterSequentialVfx(ChangePhase(PhaseCreator.CreateOpeningPhase()));
        if (OnStartOpening != null)
            OnStartOpening(IsFirst);
    }
}
