/*
 * Defines a command that plays a sound effect. The constructor wraps the file name in an SeHandle
 * and adds it to the command's resource handles. Execute plays the sound by the handle's resource
 * ID, with a start time and an optional fade-in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
	public class SePlayCommand : CommandBase
	{
		private readonly SePlayCommandArgs _args;

		private readonly SeHandle _handle;

		public SePlayCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new SePlayCommandArgs(parameter.CommandArgDict);
			this._handle = new SeHandle(this._args.FileName);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
			base.ResourceHandles.Add(this._handle);
		}

		public override void Execute(bool isSkip)
		{
			// When skipping, the sound is not played at all.
			if (!isSkip)
			{
				base.Player.ViewManager.SeManager.Play(this._handle.ResourceId, this._args.StartTime, this._args.FadeInTime);
			}
		}
	}

	public class SePlayCommandArgs
	{
		public string FileName { get; private set; }

		public float StartTime { get; private set; }

		public float? FadeInTime { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public SePlayCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Key 0 is the file name, 1 the start time, 2 the fade-in, 3 the delay and 4 the
			// cancel flag. FadeInTime stays null when key 2 is absent, and StartTime defaults to
			// 0.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.FileName = value,
				value => this.StartTime = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.FadeInTime = float.Parse(value, CultureInfo.InvariantCulture),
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
