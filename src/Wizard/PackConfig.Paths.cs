namespace Wizard
{
	public partial class PackConfig
	{
		/// <summary>The poster as an object path (to load it).</summary>
		public string GetPackPosterTexturePath() { return GetPackPosterTexturePath(true); }

		/// <summary>The bonus poster as an object path (to load it).</summary>
		public string GetPackBounsPosterTexturePath() { return GetPackBounsPosterTexturePath(true); }

		/// <summary>The title logo as an object path (to load it).</summary>
		public string GetPackTitleLogoTexturePath() { return GetPackTitleLogoTexturePath(true); }

		/// <summary>The icon as an object path (to load it).</summary>
		public string GetPackIconTexturePath() { return GetPackIconTexturePath(true); }
	}
}
