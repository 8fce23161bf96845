// Stand-in for LWF (the Flash animation player): src/ only imports the namespace and calls none of its members, so it holds the Movie class alone.
namespace LWF
{
	public class Movie
	{
	}
}
