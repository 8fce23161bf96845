/*
 * Holds one category's keyword toggles under a labelled header. The dialog calls Initialize with
 * the display name, then AddChild once per keyword, and Reset clears every keyword added so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDetailFilterCategory : MonoBehaviour
{
	[SerializeField]
	private UILabel _categoryName;

	[SerializeField]
	private UIGrid _grid;

	public List<CardDetailFilterKeyWord> AllKeyWord
	{
		get;
		private set;
	}

	private void Awake()
	{
		AllKeyWord = new List<CardDetailFilterKeyWord>();
	}

	public void Initialize(string name)
	{
		_categoryName.text = name;
	}

	public void Reset()
	{
		foreach(var v in AllKeyWord)
		{
			v.Reset();
		}
	}

	public void AddChild(CardDetailFilterKeyWord keyword)
	{
		// Parents the keyword under the grid and resets its scale, then re-lays out the grid so
		// the new child gets its slot.
		keyword.transform.parent = _grid.transform;
		keyword.transform.localScale = Vector3.one;

		_grid.Reposition();

		AllKeyWord.Add(keyword);
	}
}
