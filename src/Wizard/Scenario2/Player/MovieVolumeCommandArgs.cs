/*
 * Defines a command that sets the movie manager's volume from a parsed float, with the same delay
 * and cancel settings as the other commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
	public class MovieVolumeCommand : CommandBase
	{
		private readonly MovieVolumeCommandArgs _args;

		public MovieVolumeCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new MovieVolumeCommandArgs(parameter.CommandArgDict);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
		}

		public override void Execute(bool isSkip)
		{
			// This also runs on skip, so the volume still ends up at the scripted level after
			// skipping.
			base.Player.ViewManager.MovieManager.SetVolume(this._args.Volume);
		}
	}

	public class MovieVolumeCommandArgs
	{
		public float Volume { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public MovieVolumeCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Key 0 is the volume, key 1 the delay and key 2 the cancel flag. Both floats parse
			// with invariant culture, so "0.5" reads as one half in any locale.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.Volume = float.Parse(value, CultureInfo.InvariantCulture),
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
