using System.Globalization;

namespace Wizard
{
	/// <summary>
	/// Reading the cells of the AI setting tables: numbers as the tables write them (spaces and
	/// quotes around them allowed; an empty or non-numeric cell reads as 0).
	/// </summary>
	public static partial class AIScriptParser
	{
		public static int ParseInt(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}
			int value;
			return int.TryParse(text.Trim().Trim('"'), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}
	}
}
