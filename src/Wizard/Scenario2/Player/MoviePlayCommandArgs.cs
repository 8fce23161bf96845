/*
 * Defines a command that plays a movie. The constructor starts loading the movie and registers a
 * subtitle resource handle. CanExecute holds the command back until the movie manager reports
 * ready or error, and Execute then plays the movie with the subtitle text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
	public class MoviePlayCommand : CommandBase
	{
		private readonly MoviePlayCommandArgs _args;

		private readonly MovieSubtitleHandle _subtitleHandle;

		private readonly MovieManager _movieManager;

		public override bool CanExecute
		{
			get
			{
				// An error state also lets the command pass, so a failed load does not hold it
				// back; Execute plays only if IsReady is true.
				return base.CanExecute && (this._movieManager.IsReady || this._movieManager.IsError);
			}
		}

		public MoviePlayCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new MoviePlayCommandArgs(parameter.CommandArgDict);
			this._subtitleHandle = new MovieSubtitleHandle(this._args.MovieId);
			this._movieManager = base.Player.ViewManager.MovieManager;
			// Loading starts in the constructor rather than in Execute, which gives the movie time
			// to load before the command runs.
			this._movieManager.Load(this._args.MovieId);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
			base.ResourceHandles.Add(this._subtitleHandle);
		}

		public override void Execute(bool isSkip)
		{
			// Playback happens only when not skipping and the movie is ready.
			if (!isSkip && this._movieManager.IsReady)
			{
				this._movieManager.Play(this._subtitleHandle.GetText());
			}
		}
	}

	public class MoviePlayCommandArgs
	{
		public string MovieId { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public MoviePlayCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			Action<string>[] setters = new Action<string>[]
			{
				value => this.MovieId = value,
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
