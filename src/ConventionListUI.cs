/*
 * Lists conventions as plates. Show creates one plate per ConventionInfo under a layout root
 * chosen by how many there are, and routes each plate's selection back here. Selecting any plate
 * forwards it through OnSelect, then fades out every plate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大会一覧UI
/// </summary>
public class ConventionListUI : UIBase
{
	private const int SCROLL_CONVENTION_COUNT = 3;

	[SerializeField]
	private ConventionListPlate _conventionItemOriginal;
	
	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private GameObject _conventionListPlateRoot;

	[SerializeField]
	private GameObject _backGround;

	[SerializeField]
	private GameObject _layout1;

	[SerializeField]
	private GameObject[] _layout2;

	[SerializeField]
	private GameObject _scrollBar;

	public Action<ConventionInfo> OnSelect { get; set; }

	private List<ConventionListPlate> _plateList = new List<ConventionListPlate>();

	private void Awake()
	{
		_conventionItemOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// 大会一覧を表示
	/// </summary>
	/// <param name="conventionList"></param>
	public void Show(ConventionList conventionList)
	{
		var list = conventionList.List;
		int count = 0;
		foreach (var conventionInfo in list)
		{
			GameObject root = _conventionListPlateRoot;

			// One convention goes under _layout1, and two go under _layout2[0] and _layout2[1] in
			// list order. Any other count uses the scrollable plate root, so _layout2 needs at
			// least two entries.
			switch (list.Count)
			{
				case 1:
					root = _layout1;
					break;
				case 2:
					root = _layout2[count];
					break;
			}

			count++;

			GameObject convention = NGUITools.AddChild(root, _conventionItemOriginal.gameObject);
			convention.SetActive(true);
			ConventionListPlate listObj = convention.GetComponent<ConventionListPlate>();
			listObj.Initialize(conventionInfo);
			listObj.OnSelect = OnSelectConvention;

			_plateList.Add(listObj);
		}

		// The background appears only when there are more than three conventions: four shows it,
		// three does not.
		_backGround.SetActive(list.Count > SCROLL_CONVENTION_COUNT);

		_grid.Reposition();
		// The grid is laid out before the scroll view resets, so the reset uses the final plate
		// positions.
		_scrollView.ResetPosition();
	}

	//大会選択時処理
	private void OnSelectConvention(ConventionInfo convention)
	{
		Cute.EventExtension.Call(OnSelect, convention);
		foreach (var plate in _plateList)
		{
			plate.FadeOutHide();
		}
	}

	public void Hide()
	{
		// Turns off only the background and scroll bar; the created plates are left as they are.
		_backGround.SetActive(false);
		_scrollBar.SetActive(false);
	}
}
