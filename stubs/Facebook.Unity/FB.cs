// Stand-in for the Facebook SDK for Unity (Facebook.Unity): src/ only imports the namespace and calls none of its members, so it holds the FB class alone.
namespace Facebook.Unity
{
	public static class FB
	{
	}
}
