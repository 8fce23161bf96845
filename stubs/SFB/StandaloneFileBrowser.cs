// Stand-in for StandaloneFileBrowser (SFB): there is no window to pick a file in, so the panel answers as a person who cancels (no paths).
namespace SFB
{
	public struct ExtensionFilter
	{
		public string Name;
		public string[] Extensions;

		public ExtensionFilter(string filterName, params string[] filterExtensions)
		{
			Name = filterName;
			Extensions = filterExtensions;
		}
	}

	public static class StandaloneFileBrowser
	{
		public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
		{
			return new string[0];
		}
	}
}
