/*
 * Holds a voice definition's file name, taken from the first cell.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class VoiceDefineData
	{
		public string FileName { get; }
		
		public VoiceDefineData(IReadOnlyList<string> values)
		{
			FileName = values[0];
		}
	}
}
