/*
 * Forwards the screens' atlas work to one UIAtlasManager that the property creates on first use,
 * so every call here shares its state. The attach calls wrap a single object in a one-item list
 * before handing it on. Loading the current screen's atlases waits one frame at a time until the
 * global load is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The screens' atlases, kept by UIAtlasManager.
/// </summary>
public partial class UIManager
{
	private UIAtlasManager _uiAtlasManager;

	public UIAtlasManager UIAtlasManager
	{
		get
		{
			if (_uiAtlasManager == null)
			{
				_uiAtlasManager = new UIAtlasManager();
			}
			return _uiAtlasManager;
		}
	}

	partial void AttachAtlasPart(GameObject target)
	{
		AttachAtlas(target, true);
	}

	partial void OnViewDestroyed(ViewScene scene)
	{
		UIAtlasManager.OnDestroyView(scene);
	}

	public string GetSceneAssetPath(UIAtlasManager.AssetBundleNames name, string singleBundleName = "", bool isLoad = false)
	{
		// A null bundle name is passed on as an empty string.
		return UIAtlasManager.GetAtlasPath(name, singleBundleName ?? "", isLoad);
	}

	public void AddResidentAtlas(UIAtlasManager.AssetBundleNames name)
	{
		UIAtlasManager.AddResidentAtlas(name);
	}

	public void RemoveResidentAtlas(UIAtlasManager.AssetBundleNames name)
	{
		UIAtlasManager.RemoveResidentAtlas(name);
	}

	public List<UIAtlas> GetAtlasList()
	{
		return UIAtlasManager.GetAtlasList();
	}

	public void AttachAtlas(GameObject target, bool isTargetChildren = true)
	{
		UIAtlasManager.AttachAtlas(new List<GameObject> { target }, isTargetChildren);
	}

	public void AttachAtlas(List<GameObject> targets, bool isTargetChildren = true)
	{
		UIAtlasManager.AttachAtlas(targets, isTargetChildren);
	}

	//! 去る画面のアトラスを外す.
	public void AssetBundleLeaveRemove(ViewScene leaveScene)
	{
		UIAtlasManager.RemoveSceneAtlas(leaveScene);
	}

	public void setAssetBundleEnd(bool isEnd)
	{
		UIAtlasManager.setAssetBundleEnd(isEnd);
	}

	public bool getAssetBundleEnd()
	{
		return UIAtlasManager.getAssetBundleEnd();
	}

	public bool IsWizardSetupFinish()
	{
		// Setup counts as finished only when the global load is done and the asset-bundle flag set
		// through setAssetBundleEnd is true.
		return Global.IS_LOAD_ALLDONE && getAssetBundleEnd();
	}

	//! 全ロードを待ってから今の画面のアトラスを読み込む.
	public void AssetBundleLoad(Action onFinish)
	{
		StartCoroutine(AssetBundleLoadCoroutine(onFinish));
	}

	private IEnumerator AssetBundleLoadCoroutine(Action onFinish)
	{
		// If the global load never finishes, LoadCurrentScene never runs and onFinish is never
		// called.
		while (!Global.IS_LOAD_ALLDONE)
		{
			yield return null;
		}
		UIAtlasManager.LoadCurrentScene(onFinish);
	}
}
