/*
 * Which ending a scenario reached: bad, normal or another.
 */
namespace Wizard.Scenario2.Player
{
    public enum ScenarioEndingType
    {
        Bad,
        Normal,
        Another,
    }
}
