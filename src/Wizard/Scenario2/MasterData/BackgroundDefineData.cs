/*
 * Holds one background definition read from a row of cells: Id, back file name and front file
 * name. A cell of "-" leaves that file name null.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.MasterData
{
	public class BackgroundDefineData
	{
		private static readonly string NONE_STRING = "-";
		
		public string Id { get; }
		public string BackFileName { get; }
		public string FrontFileName { get; }

		public BackgroundDefineData(IReadOnlyList<string> values)
		{
			Id = values[0];
			if (values[1] != NONE_STRING)
			{
				BackFileName = values[1];
			}
			if (values[2] != NONE_STRING)
			{
				FrontFileName = values[2];
			}
		}

	}
}
