// Stand-in for ModestTree (Zenject's helpers): src/ only imports the namespace and calls none of its members, so it holds the LinqExtensions class alone.
namespace ModestTree
{
	public static class LinqExtensions
	{
	}
}
