using System.Collections.Generic;
using Cute;
using Wizard;

/// <summary>
/// The card manager's part for premium sleeves, which also need frame and rarity assets.
/// </summary>
public partial class UIBase_CardManager
{
	/// <summary>
	/// Appends a premium sleeve's frame and rarity asset paths to the list (once each), so they
	/// load and unload with the sleeve texture. Other sleeves add nothing.
	/// </summary>
	public void AddPremireSleevePath(ref List<string> pathList, Sleeve sleeve)
	{
		if (sleeve == null || !sleeve.IsPremiumSleeve)
		{
			return;
		}
		if (pathList == null)
		{
			pathList = new List<string>();
		}
		ResourcesManager resources = Toolbox.ResourcesManager;
		string[] names = { sleeve.sleeve_id + "_frame", sleeve.sleeve_id + "_rarity" };
		foreach (string name in names)
		{
			string path = resources.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.SleeveTexture);
			if (!pathList.Contains(path))
			{
				pathList.Add(path);
			}
		}
	}
}
