/*
 * Parses a character effect definition from four cells: Id, file name, a fade-out time read with
 * the invariant culture, and an optional followee character Id.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.MasterData
{
	public class CharacterEffectDefineData
	{
		private static readonly string NONE_STRING = "-";
		
		public string Id { get; }
		public string FileName { get; }
		public float FadeOutTime { get; }
		public string FolloweeCharacterId { get; }

		public CharacterEffectDefineData(IReadOnlyList<string> values)
		{
			Id = values[0];
			FileName = values[1];
			FadeOutTime = float.Parse(values[2], CultureInfo.InvariantCulture);
			// A "-" cell leaves FolloweeCharacterId null, so null marks an absent followee.
			if (values[3] != NONE_STRING)
			{
				FolloweeCharacterId = values[3];
			}
		}
	}
}
