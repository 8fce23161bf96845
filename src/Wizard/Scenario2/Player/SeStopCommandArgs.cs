/*
 * Defines a command that stops a sound effect by the resource ID of an SeHandle built from the
 * file name, with an optional fade-out time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
	public class SeStopCommand : CommandBase
	{
		private readonly SeStopCommandArgs _args;

		private readonly SeHandle _handle;

		public SeStopCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new SeStopCommandArgs(parameter.CommandArgDict);
			// Unlike SePlayCommand, this handle is not added to ResourceHandles; it is used only
			// for its ResourceId.
			this._handle = new SeHandle(this._args.FileName);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
		}

		public override void Execute(bool isSkip)
		{
			// A skip leaves the sound alone, because Stop is not called.
			if (!isSkip)
			{
				base.Player.ViewManager.SeManager.Stop(this._handle.ResourceId, this._args.FadeOutTime);
			}
		}
	}

	public class SeStopCommandArgs
	{
		public string FileName { get; private set; }

		public float? FadeOutTime { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public SeStopCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Key 0 is the file name, 1 the fade-out, 2 the delay and 3 the cancel flag. Without
			// key 1, FadeOutTime is null and that null is passed to Stop.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.FileName = value,
				value => this.FadeOutTime = float.Parse(value, CultureInfo.InvariantCulture),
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
