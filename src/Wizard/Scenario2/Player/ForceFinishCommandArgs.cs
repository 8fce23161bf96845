/*
 * Defines a command that ends scenario playback through the player's ForceFinish; its arguments
 * carry only the execution delay and whether that delay can be cancelled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
	public class ForceFinishCommand : CommandBase
	{
		public ForceFinishCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			ForceFinishCommandArgs forceFinishCommandArgs = new ForceFinishCommandArgs(parameter.CommandArgDict);
			this.ExecutionDelayTime = forceFinishCommandArgs.ExecutionDelayTime;
			this.IsCancelDelayExecution = forceFinishCommandArgs.IsCancelDelayExecution;
			// Sets the base IsEnd flag at construction, so it is already set before Execute runs.
			base.IsEnd = true;
		}

		public override void Execute(bool isSkip)
		{
			base.Player.ForceFinish();
		}
	}

	public class ForceFinishCommandArgs
	{
		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public ForceFinishCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Key 0 parses the delay with invariant culture, and key 1 sets the cancel flag, which
			// is true only for the text "0"; other keys throw.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.IsCancelDelayExecution = int.Parse(value) == 0
			};
			foreach (KeyValuePair<int, string> pair in argDict)
			{
				setters[pair.Key](pair.Value);
			}
		}
	}
}
