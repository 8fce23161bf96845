namespace Cute
{
	/// <summary>
	/// Base of every request's parameters. The public fields of a subclass are posted under their
	/// own names (see NetworkTask.GetPostBody).
	/// </summary>
	public class PostParams
	{
	}
}
