using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using UnityEngine;

/// <summary>
/// The filter menu of a card list (the card list, the deck editor, the destruction screen): the
/// classes, costs, keywords and favourite toggles chosen there are added to a list's filter;
/// OnValidate tells the list when the choice changes.
/// </summary>
public class FilterController : MonoBehaviour
{
	[SerializeField] private UIToggle _favoriteOnToggle;
	[SerializeField] private UIToggle _favoriteOffToggle;
	//! One toggle a class, neutral (0) to the last class; none on: every class.
	[SerializeField] private UIToggle[] _classToggles = new UIToggle[(int)CardBasePrm.ClanType.MAX];
	//! One toggle a cost, 0 to COST_MAX (COST_MAX and above); none on: every cost.
	[SerializeField] private UIToggle[] _costToggles = new UIToggle[UIBase_CardManager.FilterParameter.COST_MAX + 1];
	//! The keyword menu (CardDetailFilterDialog), opened by the keyword button.
	[SerializeField] private GameObject _keyWordDialogPrefab;
	[SerializeField] private UIButton _btnKeyWord;
	//! The chosen keywords, one off button each (a click takes the keyword out).
	[SerializeField] private CardDetailFilterOffButton _keyWordOffButtonOriginal;
	[SerializeField] private UIGrid _keyWordOffButtonGrid;

	private List<string> _keyWords = new List<string>();

	private IFormatBehavior _formatBehavior;
	private UIBase_CardManager.FilterParameter.FavoriteBit _favorite = UIBase_CardManager.FilterParameter.FavoriteBit.ALL;

	public event Action OnValidate;

	public void Initialize(IFormatBehavior formatBehavior)
	{
		_formatBehavior = formatBehavior;
	}

	private void Awake()
	{
		_keyWordOffButtonOriginal.gameObject.SetActive(false);
		foreach (UIToggle toggle in _classToggles.Concat(_costToggles))
		{
			EventDelegate.Add(toggle.onChange, OnChoiceChanged);
		}
	}

	//! The keyword button: the keyword menu, with the chosen keywords checked; a change is the list's.
	public void OnBtnKeyWord()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		CardDetailFilterDialog dialog = CardDetailFilterDialog.Create(_keyWordDialogPrefab, new List<string>(_keyWords), null);
		dialog.OnChange = () => SetKeyWords(dialog.GetFilterList());
	}

	private void SetKeyWords(List<string> keyWords)
	{
		_keyWords = keyWords ?? new List<string>();
		foreach (Transform old in _keyWordOffButtonGrid.transform)
		{
			Destroy(old.gameObject);
		}
		foreach (string keyWord in _keyWords)
		{
			GameObject offButtonObject = NGUITools.AddChild(_keyWordOffButtonGrid.gameObject, _keyWordOffButtonOriginal.gameObject);
			offButtonObject.SetActive(true);
			CardDetailFilterOffButton offButton = offButtonObject.GetComponent<CardDetailFilterOffButton>();
			offButton.Initialize(keyWord);
			offButton.OnClick = k => SetKeyWords(_keyWords.Where(w => w != k).ToList());
		}
		_keyWordOffButtonGrid.Reposition();
		OnValidate.Call();
	}

	//! The all-card list's menu: every favourite toggle on (nothing filtered out).
	public void InitializeFilterForAllCardList(Action onInitialized)
	{
		_favoriteOnToggle.value = true;
		_favoriteOffToggle.value = true;
		EventDelegate.Add(_favoriteOnToggle.onChange, OnToggleChanged);
		EventDelegate.Add(_favoriteOffToggle.onChange, OnToggleChanged);
		onInitialized.Call();
	}

	//! The card destruction screen's menus (its picked cards and its page): every favourite toggle on.
	public void InitializeForCardDestruct(IFormatBehavior formatBehavior, Action onInitialized)
	{
		Initialize(formatBehavior);
		InitializeFilterForAllCardList(onInitialized);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	//! The list's filter with the menu's choice added.
	public UIBase_CardManager.FilterParameter GetFilterParameter(UIBase_CardManager.FilterParameter filterParameter)
	{
		filterParameter.Favorite = _favorite;
		filterParameter.Clans = Chosen(_classToggles).Select(i => (CardBasePrm.ClanType)i).ToList();
		filterParameter.Costs = Chosen(_costToggles).ToList();
		filterParameter.KeyWords = new List<string>(_keyWords);
		return filterParameter;
	}

	//! Back to no choice; with isNotify the list is told.
	public void Reset(bool isNotify)
	{
		_favoriteOnToggle.value = true;
		_favoriteOffToggle.value = true;
		_favorite = UIBase_CardManager.FilterParameter.FavoriteBit.ALL;
		foreach (UIToggle toggle in _classToggles.Concat(_costToggles))
		{
			toggle.value = false;
		}
		_keyWords.Clear();
		if (isNotify)
		{
			OnValidate.Call();
		}
	}

	private void OnToggleChanged()
	{
		var favorite = UIBase_CardManager.FilterParameter.FavoriteBit.NONE;
		if (_favoriteOnToggle.value)
		{
			favorite |= UIBase_CardManager.FilterParameter.FavoriteBit.ON;
		}
		if (_favoriteOffToggle.value)
		{
			favorite |= UIBase_CardManager.FilterParameter.FavoriteBit.OFF;
		}
		if (favorite != _favorite)
		{
			_favorite = favorite;
			OnValidate.Call();
		}
	}

	private static IEnumerable<int> Chosen(UIToggle[] toggles)
	{
		return Enumerable.Range(0, toggles.Length).Where(i => toggles[i].value);
	}

	private List<CardBasePrm.ClanType> _clans = new List<CardBasePrm.ClanType>();
	private List<int> _costs = new List<int>();

	private void OnChoiceChanged()
	{
		List<CardBasePrm.ClanType> clans = Chosen(_classToggles).Select(i => (CardBasePrm.ClanType)i).ToList();
		List<int> costs = Chosen(_costToggles).ToList();
		if (!clans.SequenceEqual(_clans) || !costs.SequenceEqual(_costs))
		{
			_clans = clans;
			_costs = costs;
			OnValidate.Call();
		}
	}
}
