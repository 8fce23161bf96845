/*
 * Sets what the scenario waits for before moving on by switching the scenario state. A time
 * condition also schedules the return to EXEC.
 */
using System;
using UnityEngine;

namespace Wizard.ScenarioCommand
{
  public class TransitionConditionCommand : CommandBase
  {
    public TransitionConditionCommandArgs Args { get; }
    public TransitionConditionCommand(CommandCtorParam param) : base(param, typeof(TransitionConditionCommandArgs))
    {
      Args = (TransitionConditionCommandArgs)BaseArgs;
    }

    protected override void DerivedExecute(CommandExecutionMode mode)
    {
      SetCondition(Args.Condition);
      // The time condition runs second, so its state overrides the first. For example, with the
      // message condition and TimeSec 2, the state ends as the timer wait and returns to EXEC
      // after 2 seconds.
      SetTimeCondition(Args.TimeSec);
    }

    private void SetCondition(ScenarioFormat.TRANS_CONDITION? condition)
    {
      if (condition is not null)
      {
        switch (condition)
        {
          case ScenarioFormat.TRANS_CONDITION.メッセージ終了後にタップされたら:
            ScenarioSystem.SetState(Scenario.STATE.TRANSWAIT_END_MSG);
            break;

          case ScenarioFormat.TRANS_CONDITION.動画再生が終了したら:
            ScenarioSystem.SetState(Scenario.STATE.TRANSWAIT_END_PLAYMOVIE);
            break;

          // An integer that casts to no handled condition throws at execution time.
          default: throw new ArgumentOutOfRangeException(nameof(condition));
        }
      }
    }

    private void SetTimeCondition(float? timeSec)
    {
      if (timeSec is not null)
      {
        ScenarioSystem.SetState(Scenario.STATE.TRANSWAIT_END_TIMER);
        // The callback restores EXEC after timeSec seconds, which ends the wait set just above.
        ScenarioSystem.Exec(timeSec.Value, () => { ScenarioSystem.SetState(Scenario.STATE.EXEC); }, false);
      }
    }
  }

  public class TransitionConditionCommandArgs : CommandArgsBase
  {
    public ScenarioFormat.TRANS_CONDITION? Condition { get; private set; }
    public float? TimeSec { get; private set; }

    public TransitionConditionCommandArgs(System.Collections.Generic.Dictionary<int, string> argDatas)
    {
      // The condition code comes first and the wait time in seconds second, and malformed text
      // throws.
      var argActs = new Action<string>[]
      {
        value => Condition = (ScenarioFormat.TRANS_CONDITION)int.Parse(value),
        value => TimeSec = float.Parse(value),
      };

      SetArgs(argActs, argDatas);
    }
  }
}
