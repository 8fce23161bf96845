/*
 * Defines a command that switches the view manager to a ViewType parsed from an integer argument,
 * with delay settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
	public class ViewChangeCommand : CommandBase
	{
		private readonly ViewChangeCommandArgs _args;

		public ViewChangeCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new ViewChangeCommandArgs(parameter.CommandArgDict);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
		}

		public override void Execute(bool isSkip)
		{
			// This runs even when skipping, so the view still changes.
			base.Player.ViewManager.SetView(this._args.ViewType);
		}
	}

	public class ViewChangeCommandArgs
	{
		public ViewType ViewType { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public ViewChangeCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Key 0 is cast straight from int to ViewType, and a C# enum cast does not reject
			// numbers that have no named member. Key 1 is the delay and key 2 the cancel flag.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.ViewType = (ViewType)int.Parse(value),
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
