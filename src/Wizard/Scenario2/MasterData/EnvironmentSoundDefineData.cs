/*
 * Pairs an environment sound definition Id with its file name, read from the first two cells.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class EnvironmentSoundDefineData
	{
		public string Id { get; }
		
		public string FileName { get; }
		
		public EnvironmentSoundDefineData(IReadOnlyList<string> values)
		{
			Id = values[0];
			FileName = values[1];
		}
	}
}
