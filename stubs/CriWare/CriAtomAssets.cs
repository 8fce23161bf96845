// Stand-in for CRI's CriWare.Assets namespace (ACB assets): src/ only imports it, so it holds the asset type alone.
namespace CriWare.Assets
{
	public class CriAtomAcbAsset : UnityEngine.ScriptableObject
	{
	}
}
