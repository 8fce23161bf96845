// Stand-in for Coffee's UIExtensions (UIEffect): src/ only imports the namespace and calls none of its members, so it holds the UIEffect component alone.
namespace Coffee.UIExtensions
{
	public class UIEffect : UnityEngine.MonoBehaviour
	{
	}
}
