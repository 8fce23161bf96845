/*
 * Defines a command whose only effect is to set the base command's AdditionalReverberationTime
 * from a parsed float at construction; Execute does nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
	public class ReverberationTimeAddCommand : CommandBase
	{
		private readonly ReverberationTimeAddCommandArgs _args;

		public ReverberationTimeAddCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new ReverberationTimeAddCommandArgs(parameter.CommandArgDict);
			base.AdditionalReverberationTime = this._args.Time;
		}

		public override void Execute(bool isSkip)
		{
		}
	}

	public class ReverberationTimeAddCommandArgs
	{
		public float Time { get; private set; }

		public ReverberationTimeAddCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Only key 0 is accepted, and any other key throws an IndexOutOfRangeException. If key
			// 0 is absent, the time stays 0.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.Time = float.Parse(value, CultureInfo.InvariantCulture)
			};
			foreach (KeyValuePair<int, string> pair in argDict)
			{
				setters[pair.Key](pair.Value);
			}
		}
	}
}
