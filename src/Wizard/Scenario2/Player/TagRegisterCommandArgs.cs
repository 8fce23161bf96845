/*
 * Defines a command that records a tag on the base command, read from argument key 0, and has an
 * empty Execute.
 */
using System;
using System.Collections.Generic;

namespace Wizard.Scenario2.Player
{
	public class TagRegisterCommand : CommandBase
	{
		public TagRegisterCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			TagRegisterCommandArgs tagRegisterCommandArgs = new TagRegisterCommandArgs(parameter.CommandArgDict);
			base.Tag = tagRegisterCommandArgs.Tag;
		}

		public override void Execute(bool isSkip)
		{
		}
	}

	public class TagRegisterCommandArgs
	{
		public string Tag { get; private set; }

		public TagRegisterCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Any key other than 0 throws, and without key 0 the tag remains null.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.Tag = value
			};
			foreach (KeyValuePair<int, string> pair in argDict)
			{
				setters[pair.Key](pair.Value);
			}
		}
	}
}
