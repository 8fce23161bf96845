/*
 * Builds a narration line. Text for the message window and the log is looked up by text ID.
 * Whether a voice ID was given decides between voiced and voiceless window data and log data.
 * Execute plays the voice when one is set and playback is not being skipped.
 */
using System;
using System.Collections.Generic;
using Wizard.Scenario2.MasterData;
using Wizard.Scenario2.Player.MessageWindowData;

namespace Wizard.Scenario2.Player
{
	public class NarrationCommand : CommandBase
	{
		private readonly NarrationCommandArgs _args;

		public NarrationCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new NarrationCommandArgs(parameter.CommandArgDict);
			MasterDataManager masterDataManager = base.Player.MasterDataManager;
			IndividualTextMasterData individualTextMasterData = masterDataManager.IndividualTextMasterData;
			string textId = this._args.TextId;
			string messageWindowText = individualTextMasterData.GetMessageWindowText(textId);
			string logText = individualTextMasterData.GetLogText(textId);
			string voiceId = this._args.VoiceId;
			// A null VoiceId, which happens when key 1 is absent, selects the voiceless variant;
			// any non-null voice ID selects the narration variant.
			base.MessageWindowData = ((voiceId != null) ? ((IMessageWindowData)new Wizard.Scenario2.Player.MessageWindowData.NarrationData(messageWindowText, this._args.TypewriterSpeed)) : ((IMessageWindowData)new Wizard.Scenario2.Player.MessageWindowData.VoicelessNarrationData(messageWindowText, this._args.TypewriterSpeed)));
			this.MessageTextId = textId;
			// The log entry follows the same choice, and the voiced variant stores the voice ID
			// together with the index and log text.
			base.MessageLogData = ((this._args.VoiceId != null) ? ((IMessageLogData)new NarrationLogData(base.Index, logText, this._args.VoiceId)) : ((IMessageLogData)new VoicelessNarrationLogData(base.Index, logText)));
		}

		public override void Execute(bool isSkip)
		{
			// On skip the voice is not played, but the window and log data built in the
			// constructor are unchanged.
			if (!isSkip && this._args.VoiceId != null)
			{
				base.Player.ViewManager.VoiceManager.PlayVoice(this._args.VoiceId);
			}
		}
	}

	public class NarrationCommandArgs
	{
		public string TextId { get; private set; }

		public string VoiceId { get; private set; }

		public int? TypewriterSpeed { get; private set; }

		public NarrationCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Key 0 is the text ID, key 1 the voice ID and key 2 the typewriter speed.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.TextId = value,
				value => this.VoiceId = value,
				value => this.TypewriterSpeed = int.Parse(value)
			};
			foreach (KeyValuePair<int, string> pair in argDict)
			{
				setters[pair.Key](pair.Value);
			}
		}
	}
}
