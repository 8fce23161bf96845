using Cute;

/// <summary>
/// An asset's name to its path in the asset tree of its kind (as ResourcesManager.GetAssetTypePath).
/// </summary>
public static class AssetPathStringExtension
{
	public static string GetAssetTypePath(this string name, ResourcesManager.AssetLoadPathType type, bool isObjectPath = false)
	{
		return Toolbox.ResourcesManager.GetAssetTypePath(name, type, isObjectPath);
	}
}
