/*
 * Shows or hides the message window through ScenarioView.SetActiveMessageWindow, whatever the
 * execution mode.
 */
namespace Wizard.ScenarioCommand
{
    // メッセージボックスの表示・非表示を変更するコマンド
    public class TextboxDisplayCommand : CommandBase
    {
        public TextboxDisplayCommandArgs Args { get; }      // 引数

        public TextboxDisplayCommand(CommandCtorParam param) : base(param, typeof(TextboxDisplayCommandArgs))
        {
            this.Args = this.BaseArgs as TextboxDisplayCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // メッセージウィンドウの表示・非表示を変更する
            this.SetActive(this.Args.IsDisplay);
        }

        //------------------
        // 内部メソッド
        //------------------

        // 表示・非表示設定に合わせて、メッセージウィンドウの表示・非表示を変更する
        private void SetActive(ScenarioFormat.SHOW isDisplay)
        {
            // Only SHOW.ON shows the window. Any other value, including one outside the enum,
            // hides it.
            ScenarioView.SetActiveMessageWindow(isDisplay == ScenarioFormat.SHOW.ON);
        }
    }
}
