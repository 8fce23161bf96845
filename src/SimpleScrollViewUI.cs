using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertical list of plates in a clipped scroll view: the caller says how many plates and fills
/// each (index, plate) from its own data. Plates are clones of the plate original laid out by the
/// grid one row a cell; the view can be shown or hidden, moved to bring a plate to the top, centre
/// or bottom, and centred when every plate fits.
/// </summary>
public class SimpleScrollViewUI : MonoBehaviour
{
	public enum VerticalMovement
	{
		Top,
		Center,
		Bottom,
	}

	/// <summary>
	/// Columns a row when the list shows the cards of an acquired skin card pack.
	/// </summary>
	private const int ACQUIRE_SKIN_CARD_PACK_COLUMN = 4;

	private const float SPRING_STRENGTH = 13f;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private GameObject _plateOriginal;

	private readonly List<GameObject> _plateList = new List<GameObject>();

	/// <summary>
	/// The plates made so far, in order (active or not).
	/// </summary>
	public int ScrollObjectNum
	{
		get { return _plateList.Count; }
	}

	/// <summary>
	/// The plates showing data, in order.
	/// </summary>
	public List<GameObject> ActivePlateList
	{
		get { return _plateList.FindAll(p => p != null && p.activeSelf); }
	}

	public void SetVisiable(bool isVisible)
	{
		_scrollView.gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// Shows plateNum plates, filled by onInitPlate(index, plate); plates made before are reused
	/// and those left over hidden. The view goes back to its top.
	/// </summary>
	public void CreateScrollView(int plateNum, Action<int, GameObject> onInitPlate)
	{
		if (_plateOriginal.activeSelf)
		{
			_plateOriginal.SetActive(false);
		}
		for (int i = _plateList.Count; i < plateNum; i++)
		{
			GameObject plate = NGUITools.AddChild(_grid.gameObject, _plateOriginal);
			plate.name = _plateOriginal.name + i.ToString("000");
			_plateList.Add(plate);
		}
		for (int i = 0; i < _plateList.Count; i++)
		{
			bool isUse = i < plateNum;
			_plateList[i].SetActive(isUse);
			if (isUse && onInitPlate != null)
			{
				onInitPlate(i, _plateList[i]);
			}
		}
		_grid.hideInactive = true;
		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	/// <summary>
	/// Rows of plates (the grid's columns taken into account).
	/// </summary>
	private int RowCount
	{
		get
		{
			int count = ActivePlateList.Count;
			int perLine = Mathf.Max(1, _grid.maxPerLine);
			return (count + perLine - 1) / perLine;
		}
	}

	private float ContentHeight
	{
		get { return RowCount * _grid.cellHeight; }
	}

	private float ViewHeight
	{
		get { return _scrollView.panel.GetViewSize().y; }
	}

	/// <summary>
	/// Whether all plates fit in the view without scrolling.
	/// </summary>
	public bool IsAllPlateWithinPanel()
	{
		return ContentHeight <= ViewHeight;
	}

	/// <summary>
	/// Puts the plates in the middle of the view (for lists shorter than the view).
	/// </summary>
	public void CenteringPlate()
	{
		Vector3 position = _grid.transform.localPosition;
		position.y = (ContentHeight - ViewHeight) * 0.5f;
		_grid.transform.localPosition = position;
	}

	/// <summary>
	/// Scrolls so that the plate's row is at the top, the centre or the bottom of the view, kept
	/// within the list. With isAnimation the panel springs there, else it jumps.
	/// </summary>
	public void MovePlateByIndex(int index, VerticalMovement movement, bool isAnimation)
	{
		int perLine = Mathf.Max(1, _grid.maxPerLine);
		float rowTop = (index / perLine) * _grid.cellHeight;
		float offset = rowTop;
		switch (movement)
		{
			case VerticalMovement.Center:
				offset = rowTop - (ViewHeight - _grid.cellHeight) * 0.5f;
				break;
			case VerticalMovement.Bottom:
				offset = rowTop - (ViewHeight - _grid.cellHeight);
				break;
		}
		offset = Mathf.Clamp(offset, 0f, Mathf.Max(0f, ContentHeight - ViewHeight));

		Transform panelTransform = _scrollView.panel.transform;
		Vector3 start = panelTransform.localPosition;
		// How far the list's top already lies above the view's top.
		Vector4 clip = _scrollView.panel.finalClipRegion;
		float scrolled = _scrollView.bounds.max.y - (clip.y + clip.w * 0.5f);
		Vector3 target = new Vector3(start.x, start.y + offset - scrolled, start.z);
		if (isAnimation)
		{
			SpringPanel.Begin(_scrollView.panel.gameObject, target, SPRING_STRENGTH);
			return;
		}
		_scrollView.DisableSpring();
		_scrollView.MoveRelative(target - start);
	}

	/// <summary>
	/// The card list of an acquired skin card pack: several cards a row.
	/// </summary>
	public void SetScrollViewLayoutByAcquireSkinCardPack()
	{
		_grid.arrangement = UIGrid.Arrangement.Horizontal;
		_grid.maxPerLine = ACQUIRE_SKIN_CARD_PACK_COLUMN;
		_grid.Reposition();
	}
}
