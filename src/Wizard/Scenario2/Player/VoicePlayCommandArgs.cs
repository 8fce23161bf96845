/*
 * Defines a command that plays a voice by ID and also hands that ID to the base command as
 * MessageLogVoiceId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
	public class VoicePlayCommand : CommandBase
	{
		private readonly VoicePlayCommandArgs _args;

		public VoicePlayCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new VoicePlayCommandArgs(parameter.CommandArgDict);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
			// This is set at construction, so the voice ID is on the command whether or not
			// Execute plays it.
			base.MessageLogVoiceId = this._args.VoiceId;
		}

		public override void Execute(bool isSkip)
		{
			// During a skip, playback is left out entirely.
			if (!isSkip)
			{
				base.Player.ViewManager.VoiceManager.PlayVoice(this._args.VoiceId);
			}
		}
	}

	public class VoicePlayCommandArgs
	{
		public string VoiceId { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public VoicePlayCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Key 0 is the voice ID, key 1 the delay and key 2 the cancel flag. VoiceId stays null
			// when key 0 is absent.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.VoiceId = value,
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
