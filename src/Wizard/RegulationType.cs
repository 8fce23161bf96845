namespace Wizard
{
	/// <summary>
	/// The deck regulations that maintenance notices name, as the formats the game plays them in.
	/// </summary>
	public static class RegulationType
	{
		public const Format ROTATION = Format.Rotation;
	}
}
