namespace Wizard.ScenarioCommand
{
    /// <summary>
    /// Execute takes a mode enum where the Scenario2 ICommand takes a bool.
    /// </summary>
    public interface ICommand
    {
        CommandInfo Info { get; }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="mode">実行モード (Normal : 通常, Skip : スキップ)</param>
        void Execute(CommandExecutionMode mode);
    }
}
