using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The card loads UIManager runs for every screen: it builds 2D card objects through the one
/// UIBase_CardManager it keeps, and hands out the lists of the last load (the general list,
/// the deck list of the home screen and the selected cards).
/// </summary>
public partial class UIManager
{
	private UIBase_CardManager _uiBaseCardManager;
	private List<UIBase_CardManager.CardObjData> _cardListObjs = new List<UIBase_CardManager.CardObjData>();
	private List<UIBase_CardManager.CardObjData> _selectCardListObjs;
	private int _cardLoadCount;

	public UIBase_CardManager getUIBase_CardManager()
	{
		if (_uiBaseCardManager == null)
		{
			GameObject cardManagerObject = new GameObject("UIBase_CardManager");
			cardManagerObject.transform.parent = transform;
			_uiBaseCardManager = cardManagerObject.AddComponent<UIBase_CardManager>();
		}
		return _uiBaseCardManager;
	}

	//! The card objects of the last load; the screens copy them and clear the list.
	public List<UIBase_CardManager.CardObjData> getCardList2DObjs()
	{
		return getUIBase_CardManager().CardList2DObjs;
	}

	//! The cards of the deck the home screen loaded last.
	public List<UIBase_CardManager.CardObjData> getCardListObjs()
	{
		return _cardListObjs;
	}

	//! The cards of the last selection load; null until one has finished.
	public List<UIBase_CardManager.CardObjData> getSelectCardListObjs()
	{
		return _selectCardListObjs;
	}

	//! True when no card load is running.
	public bool isCardCreatEnd()
	{
		UIBase_CardManager cardManager = getUIBase_CardManager();
		return _cardLoadCount == 0 && cardManager.getCreateEndFlag() && cardManager.isAssetAllReady;
	}

	/// <summary>
	/// Builds one 2D card per id under parent (or under the card manager), on the given layer.
	/// isLoadAssets keeps the loaded art paths in ResourcesManager.CardListAssetPathList for the
	/// caller to release; isSelectList puts the result in the selection list instead of the
	/// shared one. onFinish runs once every card is built.
	/// </summary>
	public void CardLoadSelect(GameObject parent, IList<int> cardIds, int layer, bool isLoadAssets = false, Action onFinish = null, bool isSelectList = false, CardMaster.CardMasterId cardMasterId = CardMaster.CardMasterId.Default)
	{
		if (isSelectList)
		{
			_selectCardListObjs = null;
		}
		StartCoroutine(CardLoad(parent, cardIds == null ? null : new List<int>(cardIds), layer, isLoadAssets, onFinish, isSelectList, cardMasterId, -1));
	}

	/// <summary>Builds the cards of an opened pack, shown with the pack's sleeve.</summary>
	public void CardLoadGachaPack(GameObject parent, List<int> cardIds, int layer, bool isLoadAssets, long sleeveId)
	{
		StartCoroutine(CardLoad(parent, cardIds, layer, isLoadAssets, null, false, CardMaster.CardMasterId.Default, sleeveId));
	}

	/// <summary>Loads the cards of the deck shown on the home screen into getCardListObjs.</summary>
	public void MyPageHomeCardLoadDeck(GameObject parent, DeckData deck, int layer)
	{
		_cardListObjs = new List<UIBase_CardManager.CardObjData>();
		if (deck == null)
		{
			return;
		}
		// The ring has a place for each of 40 cards (MyPageCharaMenu), as a full deck holds: a shorter deck's cards fill them in turn.
		List<int> ids = new List<int>(deck.GetCardIdList());
		for (int i = 0; i < ids.Count && ids.Count < 40; i++) { ids.Add(ids[i]); }
		StartCoroutine(CardLoad(parent, ids, layer, true, null, false, CardMaster.CardMasterId.Default, -1, _cardListObjs));
	}

	/// <summary>Loads the card frame assets every card screen uses; they stay loaded.</summary>
	public IEnumerator CardLoadResident()
	{
		ResourcesManager resources = Toolbox.ResourcesManager;
		if (resources == null)
		{
			yield break;
		}
		List<string> paths = new List<string>
		{
			resources.GetAssetTypePath("cardframe_common", ResourcesManager.AssetLoadPathType.CardFrameTextureCommon),
			resources.GetAssetTypePath("cardframe_classicon", ResourcesManager.AssetLoadPathType.CardFrameClassIcon),
		};
		yield return StartCoroutine(resources.LoadAssetGroup(paths));
	}

	private IEnumerator CardLoad(GameObject parent, List<int> cardIds, int layer, bool isLoadAssets, Action onFinish, bool isSelectList, CardMaster.CardMasterId cardMasterId, long sleeveId, List<UIBase_CardManager.CardObjData> into = null)
	{
		_cardLoadCount++;
		UIBase_CardManager cardManager = getUIBase_CardManager();
		// Its readers wait on the manager until the cards are made (GachaResultBuyCardPack.ViewCardList).
		cardManager.isAssetAllReady = false;
		ResourcesManager resources = Toolbox.ResourcesManager;
		CardMaster master = CardMaster.GetInstance(cardMasterId);
		List<int> ids = cardIds ?? new List<int>();
		List<string> paths = new List<string>();
		foreach (int cardId in ids)
		{
			CardParameter param = master.GetCardParameterFromId(cardId);
			if (param != null && resources != null)
			{
				string path = resources.GetAssetTypePath(param.ResourceCardId.ToString(), ResourcesManager.AssetLoadPathType.HandCard);
				if (!paths.Contains(path))
				{
					paths.Add(path);
				}
			}
		}
		if (resources != null && sleeveId > 0)
		{
			// The pack's cards are turned over from its sleeve, which loads with them.
			paths.Add(resources.GetAssetTypePath(resources.GetExistingSleeveId(sleeveId).ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture));
		}
		if (resources != null && paths.Count > 0)
		{
			yield return StartCoroutine(resources.LoadAssetGroup(paths));
			if (isLoadAssets)
			{
				resources.CardListAssetPathList.AddRange(paths);
			}
		}
		Transform root = parent != null ? parent.transform : cardManager.transform;
		List<UIBase_CardManager.CardObjData> built = new List<UIBase_CardManager.CardObjData>();
		CardCreator creator = new CardCreator();
		foreach (int cardId in ids)
		{
			CardParameter param = master.GetCardParameterFromId(cardId);
			// The card is a copy of its hand card model (with the frame, the labels and the art), made under root.
			GameObject model = param != null && resources != null ? resources.LoadObject<GameObject>(resources.GetAssetTypePath(param.ResourceCardId.ToString(), ResourcesManager.AssetLoadPathType.HandCard), false) : null;
			GameObject card = model != null ? Instantiate(model, root) : new GameObject();
			card.name = "Card_" + cardId;
			card.transform.parent = root;
			card.layer = layer;
			CardListTemplate template = card.GetComponent<CardListTemplate>() ?? card.AddComponent<CardListTemplate>();
			UIBase_CardManager.CardObjData data = creator.SetCard(template, cardId, cardMasterId);
			template.SetFrame(param);
			if (param != null && resources != null)
			{
				string path = resources.GetAssetTypePath(param.ResourceCardId.ToString(), ResourcesManager.AssetLoadPathType.HandCard);
				template.AttachCardTexture(resources.LoadObject<Texture>(path, false));
			}
			SetLayerRecursive(card.transform, layer);
			built.Add(data);
		}
		if (into != null)
		{
			into.AddRange(built);
		}
		else if (isSelectList)
		{
			_selectCardListObjs = built;
		}
		else
		{
			cardManager.CardList2DObjs = built;
		}
		_cardLoadCount--;
		cardManager.isAssetAllReady = _cardLoadCount == 0;
		if (onFinish != null)
		{
			onFinish();
		}
	}
}
