/*
 * Holds an SE definition's file name, taken from the first cell.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class SeDefineData
	{
		public string FileName { get; }
		
		public SeDefineData(IReadOnlyList<string> values)
		{
			FileName = values[0];
		}
	}
}
