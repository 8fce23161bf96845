/*
 * Switches the displayed UI type through ScenarioView.ChangeDispUiType, whatever the execution
 * mode.
 */
using System;

namespace Wizard.ScenarioCommand
{
    // UI表示切替コマンド
    public class UiChangeCommand : CommandBase
    {
        public UiChangeCommandArgs Args { get; }      // 引数

        public UiChangeCommand(CommandCtorParam param) : base(param, typeof(UiChangeCommandArgs))
        {
            this.Args = this.BaseArgs as UiChangeCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // 指定のUIを表示する
            this.ChangeUi(this.Args.Type);
        }

        //------------------
        // 内部メソッド
        //------------------

        // UIの表示を変更する
        private void ChangeUi(ScenarioFormat.DISP_UI_TYPE type)
        {
            // false is passed as the second argument for every UI type.
            ScenarioView.ChangeDispUiType(type, false);
        }
    }
}
