/*
 * Selects whether a scenario command runs normally or skipped.
 */
namespace Wizard.ScenarioCommand
{
    public enum CommandExecutionMode
    {
        Normal, // 通常の実行モード
        Skip    // スキップ時の実行モード
    }
}
