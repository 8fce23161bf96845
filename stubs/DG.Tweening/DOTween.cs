// Stand-in for DOTween (DG.Tweening): src/ only imports the namespace and calls none of its members, so it holds the DOTween class alone.
namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
