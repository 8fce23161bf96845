/*
 * Builds a scenario command that fades the scene out to white: the constructor parses positional
 * string arguments into FadeOutWhiteCommandArgs and copies the delay settings onto the base
 * command, and Execute runs the fade.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
	public class FadeOutWhiteCommand : CommandBase
	{
		private readonly FadeOutWhiteCommandArgs _args;

		public FadeOutWhiteCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new FadeOutWhiteCommandArgs(parameter.CommandArgDict);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
		}

		public override void Execute(bool isSkip)
		{
			Fade fade = base.Player.ViewManager.SceneManager.Fade;
			// When skipping, a duration of 0 is passed so the fade does not run for the scripted
			// time.
			float overrideTime = (!isSkip) ? this._args.Time : 0f;
			fade.FadeOut(Color.white, overrideTime);
		}
	}

	public class FadeOutWhiteCommandArgs
	{
		public float Time { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public FadeOutWhiteCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Each dictionary key picks a setter by position: 0 is the time, 1 the delay, 2 the
			// cancel flag. A key of 3 or more throws, and absent keys keep their defaults.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.Time = float.Parse(value, CultureInfo.InvariantCulture),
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
