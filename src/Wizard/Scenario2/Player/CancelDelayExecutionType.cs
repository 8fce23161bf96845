namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Column value of a command: whether a delayed execution is dropped when the player moves on
    /// to the next line.
    /// </summary>
    public enum CancelDelayExecutionType
    {
        NotCancel, // 移動しても実行する
        Cancel, // 次の行に移動時に中止
    }
}
