/*
 * Holds an environment effect definition. It is built either from three cells (Id, file name, and
 * a fade-out time parsed with the invariant culture) or directly from those three values.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.MasterData
{
	public class EnvironmentEffectDefineData
	{
		public string Id { get; }
		public string FileName { get; }
		public float FadeOutTime { get; }

		public EnvironmentEffectDefineData(IReadOnlyList<string> values)
		{
			Id = values[0];
			FileName = values[1];
			FadeOutTime = float.Parse(values[2], CultureInfo.InvariantCulture);
		}

		public EnvironmentEffectDefineData(string id, string fileName, float fadeOutTime)
		{
			Id = id;
			FileName = fileName;
			FadeOutTime = fadeOutTime;
		}
	}
}
