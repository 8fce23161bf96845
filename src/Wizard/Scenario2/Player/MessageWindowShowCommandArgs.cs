/*
 * Defines a command that shows or hides the normal UI message window, parsing a visibility flag
 * and delay settings from positional string arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
	public class MessageWindowShowCommand : CommandBase
	{
		private readonly MessageWindowShowCommandArgs _args;

		public MessageWindowShowCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new MessageWindowShowCommandArgs(parameter.CommandArgDict);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
		}

		public override void Execute(bool isSkip)
		{
			// isSkip is ignored here, so the visibility state still changes during a skip.
			base.Player.ViewManager.UiManager.NormalUi.MessageWindow.SetCustomizedActive(this._args.IsActive);
		}
	}

	public class MessageWindowShowCommandArgs
	{
		public bool IsActive { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public MessageWindowShowCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Like the cancel flag, IsActive is true only when key 0 holds "0"; for example, "1"
			// yields false. Key 1 is the delay and key 2 the cancel flag.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.IsActive = int.Parse(value) == 0,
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
