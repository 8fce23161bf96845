// Stand-in for UniRx: src/ only imports the namespace and calls none of its members, so it holds the Observable class alone.
namespace UniRx
{
	public static class Observable
	{
	}
}
