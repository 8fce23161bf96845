using System;
using Wizard;
using UnityEngine;

/// <summary>
/// The filter menu of a card list: the favourite toggles chosen there are added to a list's
/// filter; OnValidate tells the list when the choice changes.
/// </summary>
public class FilterController : MonoBehaviour
{
	[SerializeField] private UIToggle _favoriteOnToggle;
	[SerializeField] private UIToggle _favoriteOffToggle;

	private IFormatBehavior _formatBehavior;
	private UIBase_CardManager.FilterParameter.FavoriteBit _favorite = UIBase_CardManager.FilterParameter.FavoriteBit.ALL;

	public event Action OnValidate;

	public void Initialize(IFormatBehavior formatBehavior)
	{
		_formatBehavior = formatBehavior;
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
		return filterParameter;
	}

	//! Back to no choice; with isNotify the list is told.
	public void Reset(bool isNotify)
	{
		_favoriteOnToggle.value = true;
		_favoriteOffToggle.value = true;
		_favorite = UIBase_CardManager.FilterParameter.FavoriteBit.ALL;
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
}
