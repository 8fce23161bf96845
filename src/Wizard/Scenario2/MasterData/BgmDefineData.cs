/*
 * Pairs a BGM definition Id with its file name, taken from the first two cells.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class BgmDefineData
	{
		public string Id { get; }

		public string FileName { get; }
		
		public BgmDefineData(IReadOnlyList<string> values)
		{
			Id = values[0];
			FileName = values[1];
		}
	}
}
