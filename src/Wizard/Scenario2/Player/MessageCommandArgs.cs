/*
 * Builds a character dialogue line entirely in the constructor. The define ID from the arguments
 * is looked up in master data to get the speaker's name text ID and character ID. The text ID
 * yields separate message window and log texts, and these are stored on the base command as window
 * data and log data. Execute does nothing.
 */
using System;
using System.Collections.Generic;
using Wizard.Scenario2.MasterData;
using Wizard.Scenario2.Player.MessageWindowData;

namespace Wizard.Scenario2.Player
{
	public class MessageCommand : CommandBase
	{
		public MessageCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			MessageCommandArgs messageCommandArgs = new MessageCommandArgs(parameter.CommandArgDict);
			MasterDataManager masterDataManager = base.Player.MasterDataManager;
			MessageDefineData messageDefineData = masterDataManager.IndividualParamMasterData.GetMessageDefineData(messageCommandArgs.DefineId);
			IndividualTextMasterData individualTextMasterData = masterDataManager.IndividualTextMasterData;
			string characterName = masterDataManager.CharacterNameTextMasterData.GetText(messageDefineData.CharacterNameTextId);
			string textId = messageCommandArgs.TextId;
			string messageWindowText = individualTextMasterData.GetMessageWindowText(textId);
			string logText = individualTextMasterData.GetLogText(textId);
			// TypewriterSpeed stays null when key 2 is absent, and that null is passed through
			// unchanged.
			base.MessageWindowData = new Wizard.Scenario2.Player.MessageWindowData.MessageData(characterName, messageWindowText, messageCommandArgs.TypewriterSpeed);
			this.MessageTextId = textId;
			this.MessageCharacterId = messageDefineData.CharacterId;
			// The log entry records this command's index with the speaker name and log text.
			base.MessageLogData = new MessageLogData(base.Index, characterName, logText);
		}

		public override void Execute(bool isSkip)
		{
		}
	}

	public class MessageCommandArgs
	{
		public string DefineId { get; private set; }

		public string TextId { get; private set; }

		public int? TypewriterSpeed { get; private set; }

		public MessageCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Key 0 is the define ID, key 1 the text ID and key 2 the typewriter speed.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.DefineId = value,
				value => this.TextId = value,
				value => this.TypewriterSpeed = int.Parse(value)
			};
			foreach (KeyValuePair<int, string> pair in argDict)
			{
				setters[pair.Key](pair.Value);
			}
		}
	}
}
