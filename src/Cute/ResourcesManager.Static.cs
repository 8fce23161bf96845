using System;
using System.Collections;
using System.Collections.Generic;

namespace Cute
{
	//! Files that name the manager through an alias (using ResourcesManager = ...) call it by the
	//! type's name; these calls go to the instance that Toolbox holds.
	public static class ResourcesManagerStatic
	{
		extension(ResourcesManager)
		{
			public static string GetAssetTypePath(string name, ResourcesManager.AssetLoadPathType type, bool isObjectPath = false)
			{
				return Toolbox.ResourcesManager.GetAssetTypePath(name, type, isObjectPath);
			}

			public static IEnumerator LoadAssetAsync(string path, Action onFinish = null)
			{
				return Toolbox.ResourcesManager.LoadAssetAsync(path, onFinish);
			}

			//! unloadUnusedAssetFlag: loaded as a temporary group, released with the next unload.
			public static IEnumerator LoadAssetGroupAsync(List<string> paths, Action onFinish = null, bool isWarning = true, bool unloadUnusedAssetFlag = false)
			{
				return Toolbox.ResourcesManager.LoadAssetGroupAsync(paths, onFinish, isWarning, unloadUnusedAssetFlag);
			}

			public static UnityEngine.Object LoadObject(string path, bool isWarning = true, bool isInstantiate = false)
			{
				return Toolbox.ResourcesManager.LoadObject(path, isWarning, isInstantiate);
			}

			public static T LoadObject<T>(string path, bool isWarning = true, bool isInstantiate = false) where T : UnityEngine.Object
			{
				return Toolbox.ResourcesManager.LoadObject<T>(path, isWarning, isInstantiate);
			}

			public static void RemoveAsset(string path)
			{
				Toolbox.ResourcesManager.RemoveAsset(path);
			}

			public static void RemoveAssetGroup(List<string> paths)
			{
				Toolbox.ResourcesManager.RemoveAssetGroup(paths);
			}
		}
	}
}
