using Cute;

namespace Wizard
{
	/// <summary>
	/// Parameters of the game's own APIs (ApiType); posted like every PostParams.
	/// </summary>
	public class BaseParam : PostParams
	{
	}
}
