/*
 * A placeholder command, flagged as null when built, whose execution does nothing.
 */
namespace Wizard.ScenarioCommand
{
  public class NullCommand : CommandBase
  {
    public NullCommand()
    {
      Info.IsNull = true;
    }

    protected override void DerivedExecute(CommandExecutionMode mode)
    {
    }
  }
}
