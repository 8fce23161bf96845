/*
 * Marks a skip end point. The flag is set when the command is built, execution does nothing, and
 * no arguments are read.
 */
namespace Wizard.ScenarioCommand
{
  public class SkipEndCommand : CommandBase
  {
    public SkipEndCommandArgs Args { get; }
    public SkipEndCommand(CommandCtorParam param) : base(param, typeof(SkipEndCommandArgs))
    {
      Args = (SkipEndCommandArgs)BaseArgs;
      Info.SkipEndType = ScenarioSkipEndType.EndMark;
    }

    protected override void DerivedExecute(CommandExecutionMode mode)
    {
    }
  }

  public class SkipEndCommandArgs : CommandArgsBase
  {
    public SkipEndCommandArgs(System.Collections.Generic.Dictionary<int, string> argDatas)
    {
      // The action array is empty, so SetArgs has nothing to assign.
      var argActs = new System.Action<string>[] { };
      SetArgs(argActs, argDatas);
    }
  }
}
