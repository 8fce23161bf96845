/*
 * Redirects the scenario flow to another tag by setting Info.NextTag when the command is built, so
 * execution itself has nothing to do.
 */
namespace Wizard.ScenarioCommand
{
    // 指定のTagに移動するコマンド
    public class TagJumpCommand : CommandBase
    {
        public TagJumpCommandArgs Args { get; }       // 引数

        public TagJumpCommand(CommandCtorParam param) : base(param, typeof(TagJumpCommandArgs))
        {
            this.Args = this.BaseArgs as TagJumpCommandArgs;

            // 直接次に実行するコマンドの参照先を変更する
            this.Info.NextTag = this.Args.Tag;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // 次に実行するコマンドはコンストラクタでTag指定のものに変更済み
            // なので、ここでは何もしない
        }
    }
}
