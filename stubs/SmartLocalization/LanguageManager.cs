// Stand-in for Smart Localization: src/ only imports the namespace and calls none of its members, so it holds the LanguageManager class alone.
namespace SmartLocalization
{
	public class LanguageManager
	{
	}
}
