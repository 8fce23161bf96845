/*
 * Defines a command that sets the base TransitionWaitTime from an optional time argument; Execute
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
	public class TransitionConditionCommand : CommandBase
	{
		private readonly TransitionConditionCommandArgs _args;

		public TransitionConditionCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new TransitionConditionCommandArgs(parameter.CommandArgDict);
			// An absent time becomes a wait of 0 rather than null; for example, "2.5" gives 2.5.
			base.TransitionWaitTime = ((!this._args.Time.HasValue) ? 0f : this._args.Time.Value);
		}

		public override void Execute(bool isSkip)
		{
		}
	}

	public class TransitionConditionCommandArgs
	{
		public float? Time { get; private set; }

		public TransitionConditionCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			Action<string>[] setters = new Action<string>[]
			{
				value => { },
				value => this.Time = float.Parse(value, CultureInfo.InvariantCulture)
			};
			foreach (KeyValuePair<int, string> pair in argDict)
			{
				setters[pair.Key](pair.Value);
			}
		}
	}
}
