/*
 * Parses one background shake definition from five cells: Id, repeat count, cycle time, and an X
 * and Y vector. All floats are read with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.MasterData
{
	public class BackgroundShakeData
	{
		private static readonly string INFINITE_TIMES_STRING = "-";
		
		public string Id { get; }
		public int Times { get; }
		public float CycleTime { get; }
		public float VectorX { get; }
		public float VectorY { get; }
		public bool IsLoop { get; }

		public BackgroundShakeData(IReadOnlyList<string> values)
		{
			Id = values[0];
			// A count cell of "-" means endless repetition, so IsLoop becomes true and Times is
			// set to int.MaxValue without parsing. For example "-" yields int.MaxValue, while "3"
			// yields IsLoop false and Times 3.
			IsLoop = values[1] == INFINITE_TIMES_STRING;
			Times = IsLoop ? int.MaxValue : int.Parse(values[1]);
			CycleTime = float.Parse(values[2], CultureInfo.InvariantCulture);
			VectorX = float.Parse(values[3], CultureInfo.InvariantCulture);
			VectorY = float.Parse(values[4], CultureInfo.InvariantCulture);
		}
	}
}
