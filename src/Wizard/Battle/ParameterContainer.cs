namespace Wizard.Battle
{
    /// <summary>
    /// Limits of the parameters cards and players carry in a battle.
    /// </summary>
    public static class ParameterContainer
    {
    }
}
