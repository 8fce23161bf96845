/*
 * Builds and runs the card keyword filter dialog. Create wraps an instantiated prefab in a size-M
 * closable dialog and hands it the saved keyword list and the set of keywords that exist. Start
 * then builds one category per master-data category, dropping keywords that are not in that set
 * and pre-checking saved ones. Toggle changes only raise a flag, and Update turns that flag into a
 * new filter list, calling OnChange when the checked set differs from the saved one. Create must
 * run before Start, because Start reads the fields that Create sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;
using Cute;

public class CardDetailFilterDialog : MonoBehaviour
{
	private const int DIALOG_PANEL_DEPTH = 15;

	[SerializeField]
	private CardDetailFilterCategory	_categoryOriginal;
	
	[SerializeField]
	private CardDetailFilterKeyWord		_keywordOriginal;
	
	[SerializeField]
	private FlexibleGrid				_grid;

	[SerializeField]
	private UIButton					_resetButton;
	
	private List<CardDetailFilterCategory>	_allCategory = new List<CardDetailFilterCategory>();

	public Action OnChange
	{
		get;
		set;
	}

	private List<string> _saveList;

	private bool _initializeFinish = false;
	private bool _isChanged = false;

	private Dictionary<string, bool> _existKeyWordDictionary;

	public static CardDetailFilterDialog Create(GameObject prefab, List<string> saveList, Dictionary<string, bool> existKeyWordDictionary)
	{
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Card_0227"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		dialog.SetPanelDepth(DIALOG_PANEL_DEPTH, false);
		GameObject filterObject = UnityEngine.Object.Instantiate(prefab);
		dialog.SetObj(filterObject);
		
		CardDetailFilterDialog filter = filterObject.GetComponent<CardDetailFilterDialog>();
		filter.Dialog = dialog;
		filter._saveList = saveList;
		filter._existKeyWordDictionary = existKeyWordDictionary;
		
		return filter;
	}

	public DialogBase Dialog
	{
		get;
		private set;
	}

	/// <summary>
	/// A null saved list means nothing is pre-checked.
	/// </summary>
	private bool IsCheckedInSaveList(string keyword)
	{
		if(_saveList == null)
		{
			return false;
		}
		
		return _saveList.Contains(keyword);
	}

	private void Start()
	{
		_categoryOriginal.gameObject.SetActive(false);
		_keywordOriginal.gameObject.SetActive(false);

        var masterData = Wizard.Data.Master;
        //カテゴリ情報を使用して生成
        foreach (string categoryName in masterData.CardFilterKeyWord.CategoryList)
		{
			var keyList = masterData.CardFilterKeyWord.GetCategory(categoryName);
            AddCategory(Wizard.Data.SystemText.Get(categoryName), keyList);
		}

		// The grid is repositioned once, after all categories are added, rather than once per
		// category.
		_grid.Reposition();

		UIEventListener.Get(_resetButton.gameObject).onClick = (GameObject g) => 
		{
			OnClickResetButton();
		};
		
		// Until this flag is set, toggle events raised while saved keywords are pre-checked are
		// not counted as user changes.
		_initializeFinish = true;
	}
	
	private void AddCategory(string categoryName, List<String> keyList)
	{
        var masterData = Wizard.Data.Master;

		List<string> existKeyList = new List<string>();
		foreach (var key in keyList)
		{
			string keyword = masterData.BattleKeyWordTitleDic[key];
			// A null dictionary keeps every keyword in the category; otherwise a keyword is kept
			// only if its title is a key.
			if(_existKeyWordDictionary == null || _existKeyWordDictionary.ContainsKey(keyword))
			{
				existKeyList.Add(key);
			}
		}

		// A category left with no keywords gets no header at all.
		if(existKeyList.Count == 0)
		{
			return;
		}

		GameObject categoryObj = NGUITools.AddChild(_grid.gameObject, _categoryOriginal.gameObject);
		CardDetailFilterCategory category = categoryObj.GetComponent<CardDetailFilterCategory>();
		_allCategory.Add(category);

		category.name = "category_" + categoryName;
		category.gameObject.SetActive(true);
		category.Initialize(categoryName);

        foreach (var key in existKeyList)
		{
			string keyword = masterData.BattleKeyWordTitleDic[key];
			CardDetailFilterKeyWord keywordObj = UnityEngine.Object.Instantiate(_keywordOriginal.gameObject).GetComponent<CardDetailFilterKeyWord>();
			keywordObj.gameObject.SetActive(true);
			keywordObj.Initialize(keyword);
			// Only marks a change; the comparison and the OnChange call happen in Update.
			keywordObj.OnValueChange = () => 
			{
				if(_initializeFinish)
				{
					_isChanged = true;
				}
			};
			
			category.AddChild(keywordObj);
			
			// Saved entries are matched against the keyword title, the same string GetFilterList
			// later returns.
			if(IsCheckedInSaveList(keyword))
			{
				keywordObj.SetChecked();
			}
		}
	}
	
	/// <summary>
	/// Handling the flag here means several toggle events in one frame, such as a reset clearing
	/// many toggles, produce one comparison and at most one OnChange call.
	/// </summary>
	private void Update()
	{
		if(_isChanged)
		{
			_isChanged = false;

			List<string> filterList = GetFilterList();

			if(!IsSameList(_saveList, filterList))
			{
				// The new list becomes the baseline for the next comparison.
				_saveList = filterList;
                Cute.EventExtension.Call(OnChange);
			}
		}
	}

	private int GetListCount(List<string> list)
	{
		if(list == null)
		{
			return 0;
		}

		return list.Count;
	}

	/// <summary>
	/// Compares contents without regard to order, and treats null and empty as equal. For example,
	/// a saved null list and a new null list count as the same, while null and ["a"] differ because
	/// the counts are 0 and 1.
	/// </summary>
	private bool IsSameList(List<string> list1, List<string> list2)
	{
		if(GetListCount(list1) == 0 && GetListCount(list2) == 0)
		{
			return true;
		}
		
		if(GetListCount(list1) != GetListCount(list2))
		{
			return false;
		}
		
		// Both lists are non-null here, because matching counts that are not both zero rule out
		// null.
		foreach(string v in list1)
		{
			if(list2.Contains(v) == false)
			{
				return false;
			}
		}
		
		foreach(string v in list2)
		{
			if(list1.Contains(v) == false)
			{
				return false;
			}
		}
		
		return true;
	}
	
	private void OnClickResetButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		// Resetting the toggles fires their change events, so Update picks up the cleared state
		// without a separate call.
		foreach(CardDetailFilterCategory category in _allCategory)
		{
			category.Reset();
		}
	}

	/// <summary>
	/// Returns null rather than an empty list when nothing is checked. Otherwise it returns the
	/// checked titles in category order, then keyword order.
	/// </summary>
	public List<string> GetFilterList()
	{
		List<string> keyWordList = null;
		
		foreach(CardDetailFilterCategory category in _allCategory)
		{
			foreach(CardDetailFilterKeyWord keyWord in category.AllKeyWord)
			{
				if(keyWord.IsEnableKeyWord)
				{
					if(keyWordList == null)
					{
						keyWordList = new List<string>();
					}

					keyWordList.Add(keyWord.KeyWord);
				}
			}
		}

		return keyWordList;
	}
}
