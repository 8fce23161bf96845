namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Most waits appear twice: once for ordinary lines and once as a Last variant for the final
    /// line.
    /// </summary>
    public enum ExecutionStateType
    {
        CommandExecution,        // コマンド実行
        TypewriterEndWait,      // タイプライター終了待ち
        ClickWait,              // コマンド実行後のクリック待ち
        TimerEndWait,           // タイマー待ち（終了待ち）
        ChoiceEndWait,          // 選択肢の終了待ち
        AnimationEndWait,       // アニメーションの終了待ち
        MovieEndWait,           // ムービーの終了待ち
        AllCommandsEnd,         // 全コマンドの実行終了
        LastTypewriterEndWait,  // タイプライターの終了待ち（最後の行）
        ReverberationEndWait,   // 残響時間終了待ち
        AdditionalReverberationEndWait,    // 追加残響時間終了待ち
        LastTimerEndWait,    // タイマー終了待ち（最後の行）
        LastAnimationEndWait,   // アニメーションの終了待ち（最後の行）
        LastMovieEndWait, // ムービーの終了待ち（最後の行）
        LastClickWait,      // 全コマンドの実行終了　クリック待ち（最後の行）
        AllEnd,
    }
}
