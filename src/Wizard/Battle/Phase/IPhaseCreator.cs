namespace Wizard.Battle.Phase
{
    /// <summary>
    /// Makes the phases of a kind of battle, in the order a battle passes through them.
    /// </summary>
    public interface IPhaseCreator
    {
        IPhase CreateFirstPhase();

        IPhase CreateOpeningPhase();

        IPhase CreateMulliganPhase();

        IPhase CreateMainPhase();

        IPhase CreateResultPhase();
    }
}
