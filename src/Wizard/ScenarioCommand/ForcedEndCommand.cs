/*
 * Ends the scenario forcibly. The command is flagged as an end command when it is built, and
 * executing it in any mode asks the view to end with the forced end type.
 */
namespace Wizard.ScenarioCommand
{
  public class ForcedEndCommand : CommandBase
  {
    public ForcedEndCommandArgs Args { get; }
    public ForcedEndCommand(CommandCtorParam param) : base(param, typeof(ForcedEndCommandArgs))
    {
      Args = (ForcedEndCommandArgs)BaseArgs;
      Info.IsEnd = true;
    }

    protected override void DerivedExecute(CommandExecutionMode mode)
    {
      ChangeNextScene();
    }

    private void ChangeNextScene()
    {
      ScenarioView.End(ScenarioEndType.Forced);
    }
  }

  public class ForcedEndCommandArgs : CommandArgsBase
  {
    public ForcedEndCommandArgs(System.Collections.Generic.Dictionary<int, string> argDatas)
    {
      // Only the delay and cancel-delay arguments are read.
      var argActs = new System.Action<string>[]
      {
        value => SetDelayTime(value),
        value => SetIsCancelDelayExec(value)
      };

      SetArgs(argActs, argDatas);
    }
  }
}
