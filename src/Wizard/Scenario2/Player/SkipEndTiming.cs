namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// None disables the forced skip end; the other values name where the skip stops.
    /// </summary>
    public enum SkipEndTiming
    {
        None, // しない
        ScenarioEnd, // シナリオ終了時
        Choice,      // 選択肢だけ送る場合
        EndMark, // ERRとかルート分岐。選択肢の制御文から送ることが最前提
    }
}
