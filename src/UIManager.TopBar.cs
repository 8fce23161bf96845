using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The top bars that screens make through UIManager; the crystal and rupy counts of every live
/// bar are refreshed from here.
/// </summary>
public partial class UIManager
{
	//! トップバーの元.
	public TopBar TopBarPrefab = null;

	private readonly List<TopBar> _topBars = new List<TopBar>();

	/// <summary>
	/// Makes a top bar under parent: its title, the screen its back button returns to (with
	/// param), whether the crystal counts show and whether the back key works.
	/// </summary>
	public TopBar CreateTopBar(GameObject parent, string title, ViewScene backScene, bool isShowCrystal = false, ChangeViewSceneParam param = null, bool isBackKeyEnabled = true)
	{
		TopBar topBar = NGUITools.AddChild(parent, TopBarPrefab.gameObject).GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.name = "TopBar";
		topBar.Initialize(title, backScene, isShowCrystal, param, isBackKeyEnabled);
		_topBars.RemoveAll(x => x == null);
		_topBars.Add(topBar);
		return topBar;
	}

	public void UpDateCrystalNum()
	{
		UpdateTopBars();
	}

	public void UpDateRupyNum()
	{
		UpdateTopBars();
	}

	//! 演出前のルピ数を表示しておく.
	public void UpdateLastRupyNum(int rupy)
	{
		_topBars.RemoveAll(x => x == null);
		foreach (TopBar topBar in _topBars)
		{
			topBar.SetRupyNum(rupy);
		}
	}

	private void UpdateTopBars()
	{
		_topBars.RemoveAll(x => x == null);
		foreach (TopBar topBar in _topBars)
		{
			topBar.UpdateCurrency();
		}
	}
}
