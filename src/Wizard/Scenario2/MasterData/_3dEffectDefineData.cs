/*
 * Holds a 3D effect definition from three cells: Id, file name, and a fade-out time parsed with
 * the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.MasterData
{
	public class _3dEffectDefineData
	{
		public string Id { get; }
		public string FileName { get; }
		public float FadeOutTime { get; }
		
		public _3dEffectDefineData(IReadOnlyList<string> values)
		{
			Id = values[0];
			FileName = values[1];
			FadeOutTime = float.Parse(values[2], CultureInfo.InvariantCulture);
		}
	}
}
