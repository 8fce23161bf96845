using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.DeckCardEdit;

/// <summary>
/// The cards of a paged card list: each card's object is made once and kept, so turning back to
/// a page shows the same objects. CreateCards shows a page's cards in order (ObjectList),
/// hiding the others.
/// </summary>
public class CachingCardBundle
{
	private readonly Dictionary<int, CardObject> _cache = new Dictionary<int, CardObject>();
	private readonly List<CardObject> _shown = new List<CardObject>();
	private CardCreator _creator;
	private readonly Transform _parent;
	private readonly UITexture _sleeveOriginal;
	private readonly float _scale;
	private readonly IFormatBehavior _formatBehavior;
	private readonly bool _isIncludingSpotCard;

	public event Action<CardObject> OnCreateCard;

	public CachingCardBundle(CardCreator creator, Transform parent, UITexture sleeveOriginal, float scale, IFormatBehavior formatBehavior, bool isIncludingSpotCard)
	{
		_creator = creator;
		_parent = parent;
		_sleeveOriginal = sleeveOriginal;
		_scale = scale;
		_formatBehavior = formatBehavior;
		_isIncludingSpotCard = isIncludingSpotCard;
	}

	//! The cards shown now, kinds in page order.
	public int CountKind
	{
		get { return _shown.Count; }
	}

	public List<GameObject> ObjectList
	{
		get { return _shown.Select(c => c.CardObj).ToList(); }
	}

	public CardObject FindWithIndex(int index)
	{
		return _shown[index];
	}

	public CardObject FindWithCardId(int cardId)
	{
		return _shown.FirstOrDefault(c => c.CardId == cardId);
	}

	//! A new creator for the cards made from now on; the screen calls it every frame (onMove), so the cards made stay.
	public void UpdateCardCreator()
	{
		_creator = new CardCreator();
	}

	/// <summary>Makes the objects of the cards not yet cached; onLoaded gets the ones made.</summary>
	public void Load(List<int> cardIds, bool isShow, Action<List<UIBase_CardManager.CardObjData>> onLoaded)
	{
		var created = new List<UIBase_CardManager.CardObjData>();
		foreach (int cardId in cardIds)
		{
			if (!_cache.ContainsKey(cardId))
			{
				CardObject card = Make(cardId);
				card.CardObj.SetActive(isShow);
				created.Add(new UIBase_CardManager.CardObjData(card.CardObj, cardId, _formatBehavior.CardMasterId));
			}
		}
		onLoaded.Call(created);
	}

	/// <summary>
	/// Shows the cards of a page in order, made where not cached; the others are hidden. The
	/// sleeves are ready first (onCreateSleeve), then every card (onFinish).
	/// </summary>
	public void CreateCards(List<int> cardIds, bool isShow, bool isHideOthers, Action onCreateSleeve, Action onFinish, Action<CardObject> onCreateEach, float timeLimit, bool isAsync)
	{
		if (isHideOthers)
		{
			foreach (CardObject card in _cache.Values)
			{
				card.CardObj.SetActive(false);
			}
		}
		_shown.Clear();
		foreach (int cardId in cardIds)
		{
			CardObject card;
			if (!_cache.TryGetValue(cardId, out card))
			{
				card = Make(cardId);
			}
			card.CardObj.SetActive(isShow);
			_shown.Add(card);
			onCreateEach.Call(card);
		}
		onCreateSleeve.Call();
		onFinish.Call();
	}

	public void DestroyAll()
	{
		foreach (CardObject card in _cache.Values)
		{
			UnityEngine.Object.Destroy(card.CardObj);
		}
		_cache.Clear();
		_shown.Clear();
	}

	private CardObject Make(int cardId)
	{
		GameObject cardObject = _creator.Create(cardId, _parent, _formatBehavior.CardMasterId);
		cardObject.transform.localScale = Vector3.one * _scale;
		CardObject card = new CardObject(cardId, cardObject);
		card.MainCardNum = _formatBehavior.GetPossessionCardNum(cardId, false);
		card.SubCardNum = _isIncludingSpotCard ? _formatBehavior.GetPossessionCardNum(cardId, true) - card.MainCardNum : 0;
		_cache[cardId] = card;
		OnCreateCard.Call(card);
		return card;
	}
}
