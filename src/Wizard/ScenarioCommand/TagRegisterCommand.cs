/*
 * Records the tag from its arguments into Info.Tag when the command is built. Executing the
 * command does nothing.
 */
namespace Wizard.ScenarioCommand
{
    // 一連の実行中の位置（最新に実行したコマンドのタグ）を登録するコマンド
    public class TagRegisterCommand : CommandBase
    {
        public TagRegisterCommandArgs Args { get; }   // 引数

        public TagRegisterCommand(CommandCtorParam param) : base(param, typeof(TagRegisterCommandArgs))
        {
            this.Args = this.BaseArgs as TagRegisterCommandArgs;
            this.Info.Tag = this.Args.Tag;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // 実行時には何もしない
        }
    }
}
