/*
 * Condition deciding whether a scenario choice is displayed.
 */
namespace Wizard.Scenario2.Player
{
    public enum ChoiceDisplayCondition
    {
        None,
        AnotherEndingReleased, // 別エンディング解放済み
    }
}
