/*
 * Reads a message definition from cells: the Id, a character name text Id from the third cell, and
 * a character Id from the fourth, where "-" leaves it null. The second cell is not read.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class MessageDefineData
	{
		private static readonly string NONE_STRING = "-";
		
		public string Id { get; }
		public string CharacterNameTextId { get; }
		public string CharacterId { get; }
		
		public MessageDefineData(IReadOnlyList<string> values)
		{
			Id = values[0];
			CharacterNameTextId = values[2];
			if (values[3] != NONE_STRING)
			{
				CharacterId = values[3];
			}
		}
	}
}
