/*
 * Shows up to five shop rewards (sleeves, emblems and cards) as item views under a caller-given
 * parent, and reuses those views across calls. SetRewardItems caps the list, groups it as sleeves,
 * then emblems, then cards, hides everything from the previous call, and then fills per-type pools
 * of items cloned from the serialized templates. Cards also get a fresh clone of a pooled card
 * object on each call, and the next call destroys it. A reward set of exactly one sleeve, two
 * emblems and two cards counts as a special layout, and CheckSpecialLayout moves the parent's
 * first five children to fixed spots. A card detail panel built in Start opens when a card frame
 * is clicked, if card colliders are enabled.
 */
namespace Wizard
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class CardSleeveRewardView : MonoBehaviour
	{
		/// <summary>
		/// Cap applied by GetViewRewardList before any sorting or counting.
		/// </summary>
		private const int MAX_VIEW_REWARD = 5;

		[SerializeField]
		private CardSleeveRewardItem _sleeveItemOriginal;

		[SerializeField]
		private CardSleeveRewardItem _emblemItemOriginal;

		[SerializeField]
		private CardSleeveRewardItem _cardItemOriginal;

		[SerializeField]
		private bool _enableAlreadyGetCheck;

		[SerializeField]
		private bool _isEnablePremiumShader;

		[SerializeField]
		private bool _isEnableHaveCardCount = true;

		[SerializeField]
		private bool _isEnableCardClickCollider;

		[SerializeField]
		private int _cardDepthOffset;

		[SerializeField]
		private GameObject _cardDetailPrefab;

		/// <summary>
		/// Static, so every instance shares it; InitializeCardDetail sets it before it is passed to
		/// the detail panel.
		/// </summary>
		private static int DetailLayer;

		/// <summary>
		/// Card objects cloned from cardPool, one per shown card; HideAllItems destroys and clears
		/// them, so unlike the item pools they are never reused.
		/// </summary>
		private List<GameObject> _cloneCardList = new List<GameObject>();

		private CardDetailUI _cardDetail;

		/// <summary>
		/// Per-type pools that only grow; the n-th reward of a type always reuses the n-th entry.
		/// </summary>
		private List<CardSleeveRewardItem> _sleeveItemList = new List<CardSleeveRewardItem>();
		private List<CardSleeveRewardItem> _emblemItemList = new List<CardSleeveRewardItem>();
		private List<CardSleeveRewardItem> _cardItemList = new List<CardSleeveRewardItem>();

		/// <summary>
		/// Applied to the parent's children 0 to 4 by sibling index, paired entry for entry with
		/// SPECIAL_LAYOUT_SCALE.
		/// </summary>
		private readonly Vector3[] SPECIAL_LAYOUT_POSITION = new Vector3[] {
			new Vector3(-303.0f, 0.0f, 0.0f),
			new Vector3(-122.0f, 46.0f, 0.0f),
			new Vector3(-51.0f, -51.0f, 0.0f),
			new Vector3(127.0f, 0.0f, 0.0f),
			new Vector3(303.0f, 0.0f, 0.0f)
		};

		private readonly Vector3[] SPECIAL_LAYOUT_SCALE = new Vector3[] {
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(0.9f, 0.9f, 1.0f),
			new Vector3(0.9f, 0.9f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f)
		};

		/// <summary>
		/// Child indexes whose name labels get the position and width at the same slot of the two
		/// arrays below.
		/// </summary>
		private readonly int[] LABEL_OVERRIDE_INDEX = new int[] { 1, 2 };

		private readonly Vector3[] LABEL_OVERRIDE_POSITION = new Vector3[] {
			new Vector3(38, -181, 0),
			new Vector3(-41, -124, 0),
		};

		private readonly int[] LABEL_OVERRIDE_WIDTH = { 170, 170 };

		/// <summary>
		/// Returns the items in sorted order; reward types other than the three handled produce no
		/// item and are left out of the result.
		/// </summary>
		public List<CardSleeveRewardItem> SetRewardItems(List<ShopCommonRewardInfo> infoList, GameObject parent, Dictionary<int, UIBase_CardManager.CardObjData> cardPool)
		{
			List<ShopCommonRewardInfo> viewInfoList = GetViewRewardList(infoList);
			List<ShopCommonRewardInfo> sortedRewardList = SortRewardList(viewInfoList);

			// Hides items left over from a longer previous list and destroys the old card clones
			// before the pools are reused.
			HideAllItems();

			int sleeveCount = 0;
			int emblemCount = 0;
			int cardCount = 0;
			List<CardSleeveRewardItem> itemList = new List<CardSleeveRewardItem>();

			for (int i = 0; i < sortedRewardList.Count; i++)
			{
				CardSleeveRewardItem item = null;
				switch ((UserGoods.Type)sortedRewardList[i].Type)
				{
					case UserGoods.Type.Card:
						// Post-increment passes the current card index (0 for the first card) and
						// then counts it.
						item = CreateCard(parent, sortedRewardList[i], cardCount++, cardPool);
						break;
					case UserGoods.Type.Sleeve:
						if (sleeveCount < _sleeveItemList.Count)
						{
							item = _sleeveItemList[sleeveCount];
						}
						else
						{
							item = NGUITools.AddChild(parent, _sleeveItemOriginal.gameObject).GetComponent<CardSleeveRewardItem>();
							// Only new sleeve clones get z = 10; reused items keep their current
							// position.
							item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 10.0f);
							_sleeveItemList.Add(item);
						}

						if (_enableAlreadyGetCheck)
						{
							bool alreadyGet = Data.Master.SleeveMgr.Get(sortedRewardList[i].UserGoodsId).IsAcquired;
							item.SetArleadyGetVisible(alreadyGet);
						}

						sleeveCount++;
						break;
					case UserGoods.Type.Emblem:
						if (emblemCount < _emblemItemList.Count)
						{
							item = _emblemItemList[emblemCount];
						}
						else
						{
							item = NGUITools.AddChild(parent, _emblemItemOriginal.gameObject).GetComponent<CardSleeveRewardItem>();
							_emblemItemList.Add(item);
						}

						if (_enableAlreadyGetCheck)
						{
							var emblem = Data.Master.EmblemMgr.Get(sortedRewardList[i].UserGoodsId);
							item.SetArleadyGetVisible(emblem.IsAcquired);
						}

						emblemCount++;
						break;
				}

				if (item != null)
				{
					// CreateCard has already activated card items.
					if (sortedRewardList[i].Type != (int)UserGoods.Type.Card)
					{
						item.gameObject.SetActive(true);
					}

					item.SetReward(sortedRewardList[i]);
					itemList.Add(item);
				}
			}

			return itemList;
		}

		/// <summary>
		/// Counts only the first five rewards, so the five rewards must be exactly 1 sleeve, 2
		/// emblems and 2 cards; for example 2 sleeves, 1 emblem and 2 cards is not special.
		/// </summary>
		public bool IsSpecialLayout(List<ShopCommonRewardInfo> infoList)
		{
			List<ShopCommonRewardInfo> viewInfoList = GetViewRewardList(infoList);
			SortRewardList(viewInfoList);

			int sleeveCount = viewInfoList.Count(reward => reward.Type == (int)UserGoods.Type.Sleeve);
			int emblemCount = viewInfoList.Count(reward => reward.Type == (int)UserGoods.Type.Emblem);
			int cardCount = viewInfoList.Count(reward => reward.Type == (int)UserGoods.Type.Card);

			return sleeveCount == 1 && emblemCount == 2 && cardCount == 2;
		}

		/// <summary>
		/// Assumes the parent's children are in the same order as the sorted rewards and that there
		/// are at least five of them.
		/// </summary>
		public void CheckSpecialLayout(GameObject parent, List<ShopCommonRewardInfo> infoList)
		{
			if (!IsSpecialLayout(infoList))
			{
				return;
			}

			List<ShopCommonRewardInfo> viewInfoList = GetViewRewardList(infoList);
			List<ShopCommonRewardInfo> sortedRewardList = SortRewardList(viewInfoList);

			for (int i = 0; i < SPECIAL_LAYOUT_POSITION.Length; i++)
			{
				Transform trans = parent.transform.GetChild(i);
				trans.localPosition = SPECIAL_LAYOUT_POSITION[i];
				trans.localScale = SPECIAL_LAYOUT_SCALE[i];
			}

			for (int i = 0; i < LABEL_OVERRIDE_INDEX.Length; i++)
			{
				int index = LABEL_OVERRIDE_INDEX[i];
				CardSleeveRewardItem goods = parent.transform.GetChild(index).gameObject.GetComponent<CardSleeveRewardItem>();
				if (goods != null)
				{
					goods.ChangeNameLabelPosition(LABEL_OVERRIDE_POSITION[i]);
					goods.ChangeNameLabelWidth(LABEL_OVERRIDE_WIDTH[i]);
					// Children 1 and 2 are both emblems in the special set (sleeve, emblem,
					// emblem, card, card), and they are given their reward again after the label
					// changes.
					goods.SetReward(sortedRewardList[index]);
				}
			}
		}

		private void Start()
		{
			this.InitializeCardDetail();
		}

		/// <summary>
		/// The item shell comes from the card pool; the card visual is a new clone of
		/// cardPool[UserGoodsId], and the Dictionary indexer throws if that id is missing.
		/// </summary>
		private CardSleeveRewardItem CreateCard(GameObject parent, ShopCommonRewardInfo viewReward, int cardCount, Dictionary<int, UIBase_CardManager.CardObjData> cardPool)
		{
			CardSleeveRewardItem item;

			if (cardCount < _cardItemList.Count)
			{
				item = _cardItemList[cardCount];
			}
			else
			{
				item = NGUITools.AddChild(parent, _cardItemOriginal.gameObject).GetComponent<CardSleeveRewardItem>();
				item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 10.0f);
				_cardItemList.Add(item);
			}

			item.gameObject.SetActive(true);

			var cardObjOriginal = cardPool[(int)viewReward.UserGoodsId];
			GameObject cardObj = NGUITools.AddChild(item.CardObjectParent, cardObjOriginal.CardObj);
			cardObj.SetActive(true);
			_cloneCardList.Add(cardObj);

			CardListTemplate template = cardObj.GetComponent<CardListTemplate>();
			template.AddDepth(_cardDepthOffset);

			if (!_isEnablePremiumShader)
			{
				template.ReplaceMaterialToTexture();
			}

			// Read only by the already-acquired branch below.
			int currentCardNum = GameMgr.GetIns().GetDataMgr().GetPossessionCardNum((int)viewReward.UserGoodsId, false);
			if (_isEnableHaveCardCount)
			{
				// Shows the reward quantity viewReward.Num, not the owned count.
				template.SetNum(viewReward.Num, 0);
			}
			else
			{
				template.HideNum();
			}

			template._newLabel.gameObject.SetActive(false);

			if (_enableAlreadyGetCheck)
			{
				// Counts as acquired when at least one copy is owned; the clone is greyed and its
				// frame is drawn one depth higher.
				bool alreadyGet = currentCardNum > 0;
				item.SetArleadyGetVisible(alreadyGet);
				UIManager.SetObjectToGrey(cardObj, alreadyGet);
				template._frameSprite.depth = template._frameSprite.depth + 1;
			}

			if (_isEnableCardClickCollider)
			{
				var frameSpriteObj = template._frameSprite.gameObject;
				// A collider sized to the frame sprite; it goes away with the clone when
				// HideAllItems destroys it.
				BoxCollider collider = frameSpriteObj.AddComponent<BoxCollider>();
				collider.size = template._frameSprite.localSize;

				// Captures the pool source object, so the detail panel shows the un-greyed
				// original. Its buttons are switched off on each click, and nothing happens if no
				// detail panel was built.
				UIEventListener.Get(frameSpriteObj).onClick += g =>
				{
					if (_cardDetail != null)
					{
						GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO);

						_cardDetail.IsShowFlavorTextButton = false;
						_cardDetail.IsShowEvolutionButton = false;
						_cardDetail.IsShowVoiceButton = false;

						_cardDetail.gameObject.SetActive(true);
						_cardDetail.ShowCardDetail(cardObjOriginal.CardObj);
					}
				};
			}

			return item;
		}

		/// <summary>
		/// Without a prefab _cardDetail stays null, which turns card clicks into no-ops. The panel
		/// is parented here and hidden until a click.
		/// </summary>
		private void InitializeCardDetail()
		{
			if (this._cardDetailPrefab == null)
			{
				return;
			}

			DetailLayer = LayerMask.NameToLayer("Detail");
			this._cardDetail = GameObject.Instantiate(this._cardDetailPrefab).GetComponent<CardDetailUI>();
			this._cardDetail.transform.parent = this.transform;
			this._cardDetail.transform.localPosition = Vector3.zero;
			this._cardDetail.transform.localScale = Vector3.one;
			this._cardDetail.Initialize(DetailLayer, CardMaster.CardMasterId.Default, null);
			this._cardDetail.IsShowFlavorTextButton = true;
			this._cardDetail.IsShowVoiceButton = true;
			this._cardDetail.IsShowEvolutionButton = true;
			this._cardDetail.gameObject.SetActive(false);
		}

		/// <summary>
		/// 上位最大５件の報酬情報だけを格納したリストを返す
		/// </summary>
		private List<ShopCommonRewardInfo> GetViewRewardList(List<ShopCommonRewardInfo> infoList)
		{
			// Capping comes before sorting, so a sleeve in sixth place is dropped even though
			// sorting would move it first.
			List<ShopCommonRewardInfo> viewList = new List<ShopCommonRewardInfo>();

			for (int i = 0; i < infoList.Count; i++)
			{
				if (i >= MAX_VIEW_REWARD)
				{
					break;
				}

				viewList.Add(infoList[i]);
			}

			return viewList;
		}

		/// <summary>
		/// Groups rewards stably and drops other types; for example [Card A, Sleeve B, Emblem C,
		/// Card D] becomes [B, C, A, D].
		/// </summary>
		private List<ShopCommonRewardInfo> SortRewardList(List<ShopCommonRewardInfo> infoList)
		{
			List<ShopCommonRewardInfo> sortedList = new List<ShopCommonRewardInfo>();
			sortedList.AddRange(infoList.FindAll((ShopCommonRewardInfo info) =>
			{
				return info.Type == (int)UserGoods.Type.Sleeve;
			}));

			sortedList.AddRange(infoList.FindAll((ShopCommonRewardInfo info) =>
			{
				return info.Type == (int)UserGoods.Type.Emblem;
			}));

			sortedList.AddRange(infoList.FindAll((ShopCommonRewardInfo info) =>
			{
				return info.Type == (int)UserGoods.Type.Card;
			}));

			return sortedList;
		}

		private void HideAllItems()
		{
			// Only the card template is null-checked, so the sleeve and emblem templates must be
			// assigned.
			_sleeveItemOriginal.gameObject.SetActive(false);
			_emblemItemOriginal.gameObject.SetActive(false);
			if (_cardItemOriginal != null)
			{
				_cardItemOriginal.gameObject.SetActive(false);
			}

			for (int i = 0; i < _sleeveItemList.Count; i++)
			{
				_sleeveItemList[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < _emblemItemList.Count; i++)
			{
				_emblemItemList[i].gameObject.SetActive(false);
			}

			foreach (CardSleeveRewardItem card in _cardItemList)
			{
				card.gameObject.SetActive(false);
			}

			foreach (GameObject card in _cloneCardList)
			{
				// Unity destroys these at the end of the frame; clearing the list drops the
				// references right away.
				GameObject.Destroy(card);
			}

			_cloneCardList.Clear();
		}
	}
}
