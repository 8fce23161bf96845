/*
 * Defines a command that stores a jump destination tag on the base command at construction and
 * does nothing in Execute.
 */
using System;
using System.Collections.Generic;

namespace Wizard.Scenario2.Player
{
	public class TagJumpCommand : CommandBase
	{
		public TagJumpCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			TagJumpCommandArgs tagJumpCommandArgs = new TagJumpCommandArgs(parameter.CommandArgDict);
			base.JumpDestinationTag = tagJumpCommandArgs.JumpDestinationTag;
		}

		public override void Execute(bool isSkip)
		{
		}
	}

	public class TagJumpCommandArgs
	{
		public string JumpDestinationTag { get; private set; }

		public TagJumpCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Only key 0 is valid. The tag string is stored as given and stays null if key 0 is
			// absent.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.JumpDestinationTag = value
			};
			foreach (KeyValuePair<int, string> pair in argDict)
			{
				setters[pair.Key](pair.Value);
			}
		}
	}
}
