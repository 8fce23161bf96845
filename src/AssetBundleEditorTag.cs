using System;
using System.Linq;

/// <summary>
/// The categories the asset bundles are tagged with: one per asset folder (the asset path types,
/// named as ResourcesManager names their folders). The asset manager is told them at start-up.
/// </summary>
public static class AssetBundleEditorTag
{
	public class Category
	{
		public readonly string name;

		public Category(string name)
		{
			this.name = name;
		}
	}

	public static readonly Category[] categoryNameList = Enum.GetNames(typeof(Cute.ResourcesManager.AssetLoadPathType))
		.Select(typeName => new Category(typeName.ToLowerInvariant()))
		.ToArray();
}
