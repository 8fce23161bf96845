// Stand-in for RSG promises (C-Sharp-Promise): src/ only imports the namespace and calls none of its members, so it holds the IPromise interface alone.
namespace RSG
{
	public interface IPromise
	{
	}
}
