namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Events fed to command execution; most come as Start and End pairs, such as TimerStart and
    /// TimerEnd.
    /// </summary>
    public enum ExecutionTriggerType
    {
        Click,      // クリック
        TypewriterStart, // タイプライター開始
        TypewriterEnd,  // タイプライター終了
        TimerStart,     // タイマー開始
        TimerEnd,       // タイマー終了
        ChoiceStart,    // 選択肢の開始
        ChoiceEnd,      // 選択肢の終了
        AnimationStart, // アニメーション開始    
        AnimationEnd,   // アニメーション終了
        MovieStart,     // ムービー開始
        MovieEnd,       // ムービー終了
        ReverberationEnd, // 残響時間終了
        AdditionalReverberationEnd, // 追加残響時間終了
        AllCommandsEnd, // 全コマンド終了
    }
}
