/*
 * Plays a prefab animation and holds the scenario in a waiting state until the animation's end
 * callback puts it back into EXEC.
 */
using Wizard.ScenarioAnimation;

namespace Wizard.ScenarioCommand
{
  public class AnimationCommand : CommandBase
  {
    private readonly AnimationBase _animation;

    public AnimationCommandArgs Args { get; }
    public AnimationCommand(CommandCtorParam param) : base(param, typeof(AnimationCommandArgs))
    {
      Args = (AnimationCommandArgs)BaseArgs;
      // The animation is created when the command is built, before it executes.
      _animation = ScenarioView.CreateAnimation(Args.PrefabName);
    }

    protected override void DerivedExecute(CommandExecutionMode mode)
    {
      // In skip mode nothing plays and the scenario state is left unchanged.
      if (mode != CommandExecutionMode.Skip)
      {
        PlayAnimation();
      }
    }

    private void PlayAnimation()
    {
      _animation.Play(() => OnEndAnimation());

      // The waiting state is set after Play starts, and OnEndAnimation later restores EXEC.
      ScenarioSystem.SetState(Scenario.STATE.TRANSWAIT_END_ANIMATION);
    }

    private void OnEndAnimation()
    {
      ScenarioSystem.SetState(Scenario.STATE.EXEC);
    }
  }

  public class AnimationCommandArgs : CommandArgsBase
  {
    public string PrefabName { get; private set; }

    public AnimationCommandArgs(System.Collections.Generic.Dictionary<int, string> argDatas)
    {
      var argActs = new System.Action<string>[]
      {
        value => PrefabName = value,
        value => SetDelayTime(value),
        value => SetIsCancelDelayExec(value)
      };

      SetArgs(argActs, argDatas);
    }
  }
}
