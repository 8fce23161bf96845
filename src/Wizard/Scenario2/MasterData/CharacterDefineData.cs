/*
 * Holds a character illustration definition from three cells, in order: Id, file name and group
 * Id.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class CharacterDefineData
	{
		public string Id { get; }
		public string FileName { get; }
		public string GroupId { get; }

		public CharacterDefineData(IReadOnlyList<string> values)
		{
			Id = values[0];
			FileName = values[1];
			GroupId = values[2];
		}
	}
}
