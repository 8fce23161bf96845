/*
 * Holds a movie definition's file name, taken from the first cell.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class MovieDefineData
	{
		public string FileName { get; }
		
		public MovieDefineData(IReadOnlyList<string> values)
		{
			FileName = values[0];
		}
	}
}
