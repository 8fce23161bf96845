/*
 * Forwards each loading call to a single LoadingViewManager that is made on first use, and counts
 * touch-blocking openings so that only the last matching close removes the centre loading. The
 * prefab fields are public so they can be assigned in the scene.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// The loading views, kept by LoadingViewManager from the prefabs held here.
/// </summary>
public partial class UIManager
{
	public LoadingInScene LoadingInScenePrefab = null;
	public LoadingInScene LoadingInSceneMatchingPrefab = null;
	public LoadingInScene LoadingInSceneBattlePrefab = null;
	public LoadingInScene LoadingInSceneCenterPrefab = null;
	public LoadingInScene LoadingForNetworkOfflinePrefab = null;
	public LoadingDownLoad LoadingInDownLoadPrefab = null;

	private LoadingViewManager _loadingViewManager;
	private int _loadingCount;

	public LoadingViewManager LoadingViewManager
	{
		get
		{
			// Created on first read, so every wrapper below works with the same manager.
			if (_loadingViewManager == null)
			{
				_loadingViewManager = new LoadingViewManager();
			}
			return _loadingViewManager;
		}
	}

	public bool isOpenLoading()
	{
		return LoadingViewManager.IsOpenAny();
	}

	public void createInSceneLoading(bool setCaption = false, bool notCollider = false, bool force = true, int playIndex = -1)
	{
		LoadingViewManager.CreateInScene(setCaption, notCollider, force, playIndex);
	}

	public void closeInSceneLoading(bool force = true)
	{
		LoadingViewManager.CloseInScene(force);
	}

	public void createInSceneCenterLoading(bool notBlack = false, bool notCollider = false, bool force = true, string overrideText = null)
	{
		LoadingViewManager.CreateInSceneCenter(notBlack, notCollider, force, overrideText);
	}

	public void closeInSceneCenterLoading(bool force = true, bool disableCollider = false)
	{
		LoadingViewManager.CloseInSceneCenter(force, disableCollider);
	}

	public LoadingInScene createInSceneLoadingMatching(bool notBlack = false, bool notCollider = false)
	{
		return LoadingViewManager.CreateInSceneMatching(notBlack, notCollider);
	}

	public LoadingInScene CloseInSceneLoadingMatching()
	{
		return LoadingViewManager.CloseInSceneMatching();
	}

	public LoadingInScene createInSceneLoadingBattle(bool notBlack = false, bool notCollider = false)
	{
		return LoadingViewManager.CreateInSceneBattle(notBlack, notCollider);
	}

	public LoadingInScene CloseInSceneLoadingBattle()
	{
		return LoadingViewManager.CloseInSceneBattle();
	}

	//! 触れなくする (a transparent loading that only blocks touches).
	public void OpenNotTouch()
	{
		// The count goes up before opening, so each OpenNotTouch needs one offNotTouch. The call
		// passes notBlack true, notCollider false and force false, in the order that
		// createInSceneCenterLoading uses.
		_loadingCount++;
		LoadingViewManager.CreateInSceneCenter(true, false, false, null);
	}

	public void offNotTouch()
	{
		// The count stops at zero, so an extra offNotTouch never makes it negative; it closes
		// again instead.
		if (_loadingCount > 0)
		{
			_loadingCount--;
		}
		// For example, two opens make the count 2; the first close leaves 1 and the view stays,
		// and the second close reaches 0 and closes with force false and disableCollider true.
		if (_loadingCount == 0)
		{
			LoadingViewManager.CloseInSceneCenter(false, true);
		}
	}
}
