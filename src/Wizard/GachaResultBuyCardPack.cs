/*
 * Shows the cards drawn from a pack as pages of rarity rows and pages through them. Init counts
 * the copies of each card id, sorts the unique cards from legendary down to bronze, splits them
 * into pages of at most two rows and builds one indicator per page. ViewCardList shows a page,
 * loading its card objects through the card manager when they are not cached, and CompleteLoadCard
 * places them into the rarity grids and preloads the next page. Paging by button or flick is
 * ignored until the first preload ends and while the center loading overlay is up. A leader skin
 * effect is loaded once for marked cards and released on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard
{
	public class GachaResultBuyCardPack : UIBase
	{
		//--------------------------------
		// define
		//--------------------------------
		private const int MAX_ROW_IN_PAGE = 2;
		private const float CARD_SCALE = 0.55f;
		private const string FREE_PACK_LEADER_SKIN_EFFECT = "gch_result_skin_1";

		//--------------------------------
		// private variables
		//--------------------------------
		readonly int[] MAX_COLUMN_RARELITY = new int[] { 8, 8, 8, 8 };
		/// <summary>
		/// These are the grid Y offsets: -6 when a page shows two rarity rows and -15 when it shows
		/// one, as chosen at the end of AddCardObjToGrid.
		/// </summary>
		readonly Vector3 GRID_LOCAL_POSITION = Vector3.up * (-6f);
		readonly Vector3 GRID_ONLY_ONE_LOCAL_POSITION = Vector3.up * (-15f);

		readonly Vector3 NEW_LABEL_POSITION = Vector3.up * (-150f);

		/// <summary>
		/// Holds the cards of each page, built once by DividCardListEachPages; page n is at index n
		/// - 1.
		/// </summary>
		List<List<CardPack>> m_CardPackListPerPage = new List<List<CardPack>>();
		/// <summary>
		/// Holds the card objects already created for each page, keyed by the 1-based page number.
		/// Entries are only added, so each page is loaded once and reused when it is shown again.
		/// </summary>
		Dictionary<int, List<UIBase_CardManager.CardObjData>> m_Page_LoadedCard_Dictionary = new Dictionary<int, List<UIBase_CardManager.CardObjData>>();
		/// <summary>
		/// Counts the copies of each card id in the drawn list; LoadCardList shows this number on
		/// each card.
		/// </summary>
		Dictionary<int, int> m_CardId_Num_Dictionary = new Dictionary<int, int>();
		[SerializeField] private UIButton m_buttonNext;
		[SerializeField] private UIButton m_buttonPrev;
		/// <summary>
		/// The 1-based number of the page on show.
		/// </summary>
		int currentPage;
		/// <summary>
		/// True while the center loading overlay is up; Update and both paging handlers ignore
		/// input then.
		/// </summary>
		bool m_isCenterLoading;
		/// <summary>
		/// Set only when the preload started by CompleteLoadCard finishes, so paging stays off
		/// until page 2 is ready. With a single page it stays false.
		/// </summary>
		bool m_isInitLoadFinish;

		/// <summary>
		/// Collects the asset paths of every loaded page; the dialog takes this list on close and
		/// releases the paths together.
		/// </summary>
		List<string> m_LoadedAssetPathList = new List<string>();

		CardDetailUI m_cardDetailUI = null;
		[SerializeField] private UIGrid gridLegendary;
		[SerializeField] private UIGrid gridGold;
		[SerializeField] private UIGrid gridSilver;
		[SerializeField] private UIGrid gridBronze;
		[SerializeField] private GameObject cardObjPool;
		[SerializeField] private GameObject parentLegendary;
		[SerializeField] private GameObject parentGold;
		[SerializeField] private GameObject parentSilver;
		[SerializeField] private GameObject parentBronze;
		[SerializeField] private UILabel labelLegendary;
		[SerializeField] private UILabel labelGold;
		[SerializeField] private UILabel labelSilver;
		[SerializeField] private UILabel labelBronze;
		[SerializeField] private GameObject m_RarityParentRow1;
		[SerializeField] private GameObject m_RarityParentRow2;
		[SerializeField] private UIToggle m_IndicatorBase;
		List<UIToggle> m_IndicaatorList = new List<UIToggle>();
		/// <summary>
		/// Card ids marked as a free pack leader skin; these cards get the effect when placed.
		/// </summary>
		List<int> _specialEffectCardList = new List<int>();
		/// <summary>
		/// True from starting an effect until its material is set; LoadCardList waits on it before
		/// creating the next page's cards.
		/// </summary>
		bool _isWaitingEffectMaterial = false;
		bool _isLoadEffectFinish = false;
		/// <summary>
		/// Holds the path of the effect asset, filled once by LoadEffect and released by
		/// DisposeEffect.
		/// </summary>
		List<string> _loadEffectList = new List<string>();
		[SerializeField] private UITexture _particleTexture;
		UIParticleEffectGroup _particleGroup;
		List<GameObject> _effectList = new List<GameObject>();
		public bool IsFlickEnable { get; set; }
		public bool IsLoading { get; private set; }

		public List<string> _loadedAssetPathList
		{
			get { return m_LoadedAssetPathList; }
		}

		public bool IsDialogCloseStart { get; set; }

		//--------------------------------
		// event
		//--------------------------------

		private void Update()
		{
			if (m_isCenterLoading)
			{
				return;
			}

			if (!m_isInitLoadFinish)
			{
				return;
			}

			// フリック判定
			if (GameMgr.GetIns().GetInputMgr().IsFlick() && IsFlickEnable)
			{
				// A flick toward negative x goes to the next page, and any other flick goes to the
				// previous one.
				if (GameMgr.GetIns().GetInputMgr().GetFlickVec().x < 0)
				{
					OnNextButton();
				}
				else
				{
					OnPrevButton();
				}
			}
		}

		//--------------------------------
		// function
		//--------------------------------
		public void Init(List<CardPack> cardPackList, CardDetailUI cardDetailUI)
		{
			m_cardDetailUI = cardDetailUI;
			IsFlickEnable = true;

			// Keeps the first CardPack for each id and counts its copies. For example, ids 5, 5, 7
			// give the counts {5: 2, 7: 1} and the unique list 5, 7.
			List<CardPack> listWithoutDuplicate = new List<CardPack>();
			for (int i = 0; i < cardPackList.Count; i++)
			{
				int m_SearchCardId = cardPackList[i].card_id;
				if (m_CardId_Num_Dictionary.ContainsKey(m_SearchCardId))
				{
					m_CardId_Num_Dictionary[m_SearchCardId]++;
				}
				else
				{
					m_CardId_Num_Dictionary.Add(m_SearchCardId, 1);
					listWithoutDuplicate.Add(cardPackList[i]);
				}
			}

			// Scans the full list, so a leader skin drawn twice adds its id twice.
			foreach (var cardPack in cardPackList)
			{
				if (cardPack.IsFreePackLeaderSkin)
				{
					_specialEffectCardList.Add(cardPack.card_id);
				}
			}

			// Groups the cards by rarity from 4 down to 1, each group in card manager order; cards
			// with a rarity outside 1 to 4 are dropped here.
			List<CardPack> sortedCardList = new List<CardPack>();

			// レジェンダリー
			sortedCardList.AddRange(SortCardList(listWithoutDuplicate.FindAll(m => m.rarity == 4)));

			// ゴールド
			sortedCardList.AddRange(SortCardList(listWithoutDuplicate.FindAll(m => m.rarity == 3)));

			// シルバー
			sortedCardList.AddRange(SortCardList(listWithoutDuplicate.FindAll(m => m.rarity == 2)));

			// ブロンズ
			sortedCardList.AddRange(SortCardList(listWithoutDuplicate.FindAll(m => m.rarity == 1)));

			// The pages must exist before the indicators are built, because the indicator count
			// comes from them.
			DividCardListEachPages(sortedCardList);

			//================================
			// ページインジケーター生成
			//================================
			GameObject indicatorGridRoot = m_IndicatorBase.transform.parent.gameObject;

			// インジケータ数が、1以下なら表示しない
			if (m_CardPackListPerPage.Count <= 1)
			{
				// With one page no indicator is built and m_IndicaatorList stays empty, which
				// ViewCardList checks before using it.
				indicatorGridRoot.SetActive(false);
				return;
			}

			indicatorGridRoot.SetActive(true);

			// 作っておいたBaseをリストに追加する
			m_IndicaatorList.Add(m_IndicatorBase);

			// インジケータをPage数分作る
			for (int i = 1; i < m_CardPackListPerPage.Count; i++)
			{
				// The base toggle serves as page 1's indicator, so only the later pages get a
				// clone under the same grid.
				UIToggle indicator = NGUITools.AddChild(indicatorGridRoot, m_IndicatorBase.gameObject).GetComponent<UIToggle>();
				m_IndicaatorList.Add(indicator);
			}

			// Gridなのでリポジション
			indicatorGridRoot.GetComponent<UIGrid>().Reposition();
		}

		public IEnumerator ViewCardList(int page)
		{
			// Pages are 1-based. Prev is shown when a lower page exists, and Next when a higher
			// one does.
			currentPage = page;

			if (page > 1)
			{
				m_buttonPrev.gameObject.SetActive(true);
			}
			else
			{
				m_buttonPrev.gameObject.SetActive(false);
			}

			if (page < m_CardPackListPerPage.Count)
			{
				m_buttonNext.gameObject.SetActive(true);
			}
			else
			{
				m_buttonNext.gameObject.SetActive(false);
			}

			if (m_IndicaatorList.Count > 1)
			{
				// Turning on this page's toggle marks it as the current page.
				m_IndicaatorList[page - 1].value = true;
			}

			// 表示していたカードをグリッドから剥がす
			RemoveCardObjFromGrid(gridLegendary);
			RemoveCardObjFromGrid(gridGold);
			RemoveCardObjFromGrid(gridSilver);
			RemoveCardObjFromGrid(gridBronze);

			// 既にロード済み？
			if (m_Page_LoadedCard_Dictionary.ContainsKey(page))
			{
				// A cached page is placed at once.
				CompleteLoadCard();
			}
			else if (IsLoading)
			{
				// 中央ロード開始
				SetCenterLoading(true);

				// 無限ロード演出
				labelLegendary.gameObject.SetActive(false);
				// The rarity labels stay hidden during the wait, and AddCardObjToGrid sets them
				// again afterward.
				labelGold.gameObject.SetActive(false);
				labelSilver.gameObject.SetActive(false);
				labelBronze.gameObject.SetActive(false);

				// ロード完了待ち
				while (IsLoading)
				{
					yield return null;
				}

				// The running load is the preload of the first uncached page, which is the only
				// uncached page that paging can reach, so this page's entry exists once the wait
				// ends.
				CompleteLoadCard();
			}
			else
			{
				// ロード開始
				yield return StartCoroutine(LoadCardList(page, CompleteLoadCard));
			}
		}

		private void CompleteLoadCard()
		{
			// Places currentPage rather than a parameter, so the page number must be stored before
			// this runs.
			AddCardObjToGrid(m_Page_LoadedCard_Dictionary[currentPage]);

			// 中央ロード終了
			SetCenterLoading(false);

			// Preloads only while pages remain and the cached count equals the current page. With
			// 3 pages, showing page 1 loads page 2, showing page 2 loads page 3, and page 3 loads
			// nothing.
			if (m_Page_LoadedCard_Dictionary.Count < m_CardPackListPerPage.Count)
			{
				// 次ページを先読み
				if (m_Page_LoadedCard_Dictionary.Count == currentPage)
				{
					if (!IsLoading)
					{
						// The first time this preload finishes, it enables paging.
						StartCoroutine(LoadCardList(currentPage + 1, () => m_isInitLoadFinish = true));
					}
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Releases the effect asset and the particle group along with the view.
			DisposeEffect();
		}

		private IEnumerator LoadEffect()
		{
			// The effect loads once per view, so later pages pass straight through.
			if (_isLoadEffectFinish) yield break;

			_loadEffectList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(FREE_PACK_LEADER_SKIN_EFFECT, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));
			yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadEffectList, () => { }, true));
			_isLoadEffectFinish = true;
		}

		private void DisposeEffect()
		{
			// An empty path list means nothing was loaded.
			if (_loadEffectList.Count == 0) return;

			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadEffectList);
			_loadEffectList.Clear();
			ReleaseParticleEffectGroup();
		}

		private IEnumerator LoadCardList(int page, System.Action callback = null)
		{
			// 既にロード済みだった場合は処理を中断
			// ここでコールバックを呼ばないと後続の処理が再生されないことに注意
			if (m_Page_LoadedCard_Dictionary.ContainsKey(page))
			{
				callback.Call();
				yield break;
			}

			//ロード開始
			IsLoading = true;

			// The effect is loaded before any card that needs it is placed.
			if (_specialEffectCardList.Count > 0)
			{
				yield return LoadEffect();
			}

			while (_isWaitingEffectMaterial)
			{
				yield return null;
			}

			// Page n maps to index n - 1.
			var idList = m_CardPackListPerPage[page - 1].ConvertAll(conv => conv.card_id);
			yield return null;

			UIManager.GetInstance().CardLoadGachaPack(gameObject, idList, 24, true, 3000011);
			// Polls each frame until the card manager reports that both creation and assets are
			// done.
			while (!UIManager.GetInstance().getUIBase_CardManager().getCreateEndFlag() || !UIManager.GetInstance().getUIBase_CardManager().isAssetAllReady)
			{
				yield return null;
			}

			var cardObjList = UIManager.GetInstance().getCardList2DObjs();
			// Caches the objects under this page before they are set up, so ViewCardList and
			// CompleteLoadCard can find them.
			m_Page_LoadedCard_Dictionary.Add(page, cardObjList);

			// The shared path lists are copied and then cleared, so the next load records only its
			// own assets.
			m_LoadedAssetPathList.AddRange(Cute.Toolbox.ResourcesManager.CardListAssetPathList);

			Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();
			Cute.Toolbox.ResourcesManager.Card2DAssetPathList.Clear();

			var cardList = m_Page_LoadedCard_Dictionary[page];
			for (int i = 0; i < cardList.Count; i++)
			{
				var card = cardList[i].CardObj;
				CardListTemplate cardTemplate = card.GetComponent<CardListTemplate>();

				// Shows how many copies of this id were drawn, using the count built in Init.
				cardTemplate.SetNum(m_CardId_Num_Dictionary[cardList[i].ids], 0);

				// The collider matches the card texture, so a click anywhere on the card opens the
				// detail view.
				card.AddComponent<BoxCollider>().size = cardTemplate._cardTexture.localSize;
				UIEventListener.Get(card).onClick = m_cardDetailUI.OnPushCardDetailOn;

				// The card is parked in the pool until AddCardObjToGrid moves the page into the
				// grids.
				card.transform.parent = cardObjPool.transform;
				card.transform.localPosition = Vector3.zero;

				//当たり判定持った時に表示がおかしくなる為、一度取得しなおしてsetActive
				card.SetActive(false);
				card.SetActive(true);
			}

			// ロード終了
			IsLoading = false;

			// Runs whatever follows the load, such as CompleteLoadCard or setting the preload
			// flag.
			callback.Call();
		}

		void SetCenterLoading(bool isVisible)
		{
			// This flag is what gates input; the overlay itself comes from UIManager.
			m_isCenterLoading = isVisible;

			if (isVisible)
			{
				UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
			}
			else
			{
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			}
		}

		public void OnNextButton()
		{
			// ロード中は操作無視
			if (m_isCenterLoading)
			{
				return;
			}

			if (!m_isInitLoadFinish)
			{
				return;
			}

			// Paging is also blocked while the dialog is closing or a card detail is open.
			if (IsDialogCloseStart)
			{
				return;
			}

			if (m_cardDetailUI.GetIsDetailOn())
			{
				return;
			}

			// Stays within the last page; ViewCardList then stores the same value in currentPage
			// again.
			if (currentPage < m_CardPackListPerPage.Count)
			{
				currentPage = ++currentPage;
				StartCoroutine(ViewCardList(currentPage));
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
			}
		}

		public void OnPrevButton()
		{
			// ロード中は操作無視
			if (m_isCenterLoading)
			{
				return;
			}

			if (!m_isInitLoadFinish)
			{
				return;
			}

			if (IsDialogCloseStart)
			{
				return;
			}

			if (m_cardDetailUI.GetIsDetailOn())
			{
				return;
			}

			// Stops at page 1.
			if (currentPage > 1)
			{
				currentPage = --currentPage;
				StartCoroutine(ViewCardList(currentPage));
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
			}
		}

		private List<CardPack> SortCardList(List<CardPack> cardList)
		{
			// カードidを抽出し、ソート
			List<int> cardidList = cardList.ConvertAll(conv => conv.card_id);
			// Only the ids are sorted. Find then maps each id back to its CardPack, and there is
			// one per id because Init removed duplicates.
			cardidList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(cardidList, CardMaster.CardMasterId.Default);

			// カードpackに戻す
			cardList = cardidList.ConvertAll(conv => cardList.Find(find => find.card_id == conv));
			return cardList;
		}

		private void DividCardListEachPages(List<CardPack> cardPackList)
		{
			// カードリストから、ページ分割されたものを作っておく
			// 列要素は、MAX_COLUMN_RARELITYで対応
			List<CardPack> cardPackListPerPage = new List<CardPack>();

			// rarity値
			int rare = cardPackList[0].rarity;

			// The first card's rarity seeds rare, so at least one card is needed. A row holds up
			// to 8 cards of one rarity, and each new rarity starts a new row, so a two-row page
			// holds at most two rarities. For 10 gold then 3 silver, gold 1 to 8 fill row 1, gold
			// 9 and 10 fill row 2, and silver 1 makes row 3, which starts page 2.
			int row = 1;
			int column = 0;
			for (int i = 0; i < cardPackList.Count; i++)
			{
				// 最大列レアリティなものだけ有効なのでそれを超えるならスキップ
				if (cardPackList[i].rarity <= MAX_COLUMN_RARELITY.Length)
				{
					//--------------------------------
					// 行処理
					//--------------------------------
					// 列を増やす
					column++;

					// レアリティが切り替わる時は、
					// 列は1にして、指定レアリティの最大列にいっても
					// 列は1になる
					if (rare != cardPackList[i].rarity)
					{
						// 行を増やす
						row++;
						// A new rarity always starts at column 1 of a new row.
						column = 1;
						rare = cardPackList[i].rarity;
					}
					else
					{
						// レアリティが同じなら
						// 最大列を超えたら
						if (column > MAX_COLUMN_RARELITY[rare - 1])
						{
							// 行を増やす
							row++;
							// 列を1にして、行を増やす
							column = 1;
						}
					}

					//--------------------------------
					// リスト処理
					//--------------------------------
					// 最大行を超えたら
					if (row > MAX_ROW_IN_PAGE)
					{
						// The card that overflowed opens the new page on row 1 and keeps its
						// column.
						row = 1;
						// ページ分割されたリストを追加
						m_CardPackListPerPage.Add(cardPackListPerPage);

						// リストを初期化
						cardPackListPerPage = new List<CardPack>();
						cardPackListPerPage.Add(cardPackList[i]);
					}
					else
					{
						// ページに収まる要素であれば追加
						cardPackListPerPage.Add(cardPackList[i]);
					}
				}
			}

			// 要素数が0でないのであれば、2次元ページリストに追加
			if (cardPackListPerPage.Count > 0)
			{
				// Adds the last, partly filled page.
				m_CardPackListPerPage.Add(cardPackListPerPage);
			}
		}

		private void RemoveCardObjFromGrid(UIGrid gridObj)
		{
			// Cards go back to the pool rather than being destroyed, so cached pages can be placed
			// again.
			List<Transform> children = gridObj.GetChildList();
			for (int i = 0; i < children.Count; i++)
			{
				children[i].parent = cardObjPool.transform;
				children[i].localPosition = Vector3.zero;
			}
		}

		void ReleaseParticleEffectGroup()
		{
			// Does nothing when no group exists, so it can run on every page change.
			if (_particleGroup != null)
			{
				UIParticleEffectManager.Instance.Remove(_particleGroup);
				_particleGroup = null;
			}
		}

		private void AddCardObjToGrid(List<UIBase_CardManager.CardObjData> cardObjList)
		{
			//================================
			// 必要なグリッドを判別
			//================================
			bool isRareBronze = false;
			bool isRareSilver = false;
			bool isRareGold = false;
			bool isRareLegendary = false;

			//================================
			// カード表示済みのエフェクトが存在した場合は、削除する
			//================================
			foreach (var effect in _effectList)
			{
				Destroy(effect);
			}
			_effectList.Clear();

			// Each page gets a fresh particle group, so the previous page's group is removed
			// first.
			ReleaseParticleEffectGroup();

			//================================
			// カードをグリッドに追加
			//================================
			for (int i = 0; i < cardObjList.Count; i++)
			{
				CardParameter cardParameter;
				// The rarity comes from the card master by id, not from the CardPack.
				cardParameter = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(cardObjList[i].ids);

				GameObject card = cardObjList[i].CardObj;
				switch (cardParameter.Rarity)
				{
					case 1:
						isRareBronze = true;
						gridBronze.AddChild(card.transform);
						card.transform.localScale = Vector3.one * CARD_SCALE;
						break;

					case 2:
						isRareSilver = true;
						gridSilver.AddChild(card.transform);
						card.transform.localScale = Vector3.one * CARD_SCALE;
						break;

					case 3:
						isRareGold = true;
						gridGold.AddChild(card.transform);
						card.transform.localScale = Vector3.one * CARD_SCALE;
						break;

					case 4:
						isRareLegendary = true;
						gridLegendary.AddChild(card.transform);
						card.transform.localScale = Vector3.one * CARD_SCALE;
						break;
				}

				if (_specialEffectCardList.Contains(cardObjList[i].ids))
				{
					// Holds the next load in LoadCardList until this effect's material is set.
					_isWaitingEffectMaterial = true;

					if (_particleGroup == null)
					{
						// One group is shared by all marked cards on the page.
						_particleGroup = UIParticleEffectManager.Instance.CreateNewGroup(_particleTexture);
					}

					var param = new Effect2dCreateParam
					{
						Parent = card.gameObject,
						EffectName = FREE_PACK_LEADER_SKIN_EFFECT,
						InitActive = false,
						UnloadAssetList = _loadEffectList,
						MaterialSetEndCallback = () => _isWaitingEffectMaterial = false
					};

					_particleGroup.StartEffect(param, true);
				}

				card.transform.localPosition += Vector3.back;

				//================================
				// 新規取得の判定
				//================================
				if (GameMgr.GetIns().GetDataMgr().IsNewCard(cardObjList[i].ids))
				{
					// NEWマークの位置をY軸-150に移動する
					CardListTemplate cardTemplate = card.GetComponent<CardListTemplate>();
					cardTemplate._newLabel.transform.localPosition = NEW_LABEL_POSITION;
				}

				card.SetActive(true);
			}

			//================================
			// ラベルを表示させるグリッド
			//================================
			{
				SystemText systemText = Data.SystemText;

				// A label is shown only for the rarities placed on this page.
				labelLegendary.gameObject.SetActive(isRareLegendary);
				if (isRareLegendary)
				{
					labelLegendary.text = systemText.Get("Card_Rarity_0004");
				}

				labelGold.gameObject.SetActive(isRareGold);
				if (isRareGold)
				{
					labelGold.text = systemText.Get("Card_Rarity_0003");
				}

				labelSilver.gameObject.SetActive(isRareSilver);
				if (isRareSilver)
				{
					labelSilver.text = systemText.Get("Card_Rarity_0002");
				}

				labelBronze.gameObject.SetActive(isRareBronze);
				if (isRareBronze)
				{
					labelBronze.text = systemText.Get("Card_Rarity_0001");
				}
			}

			// The highest rarity present goes in row 1, and its grid is kept so its Y offset can
			// be set. With no cards at all, bronze is picked.
			UIGrid singleRarityRow = null;

			//================================
			// 一行目に表示
			//================================
			if (isRareLegendary)
			{
				parentLegendary.transform.parent = m_RarityParentRow1.transform;
				parentLegendary.transform.localPosition = Vector3.zero;
				singleRarityRow = gridLegendary;
			}
			else if (isRareGold)
			{
				parentGold.transform.parent = m_RarityParentRow1.transform;
				parentGold.transform.localPosition = Vector3.zero;
				singleRarityRow = gridGold;
			}
			else if (isRareSilver)
			{
				parentSilver.transform.parent = m_RarityParentRow1.transform;
				parentSilver.transform.localPosition = Vector3.zero;
				singleRarityRow = gridSilver;
			}
			else
			{
				parentBronze.transform.parent = m_RarityParentRow1.transform;
				parentBronze.transform.localPosition = Vector3.zero;
				singleRarityRow = gridBronze;
			}

			//================================
			// もう一つのGridは２段目に表示
			//================================
			if ((isRareBronze && isRareSilver) ||
				(isRareBronze && isRareGold) ||
				(isRareBronze && isRareLegendary))
			{
				// A second rarity, always the lower one, goes in row 2, and both grids take the
				// two-row offset. For example, gold with silver puts gold in row 1 and silver in
				// row 2.
				parentBronze.transform.parent = m_RarityParentRow2.transform;
				parentBronze.transform.localPosition = Vector3.zero;

				singleRarityRow.transform.localPosition = GRID_LOCAL_POSITION;
				gridBronze.transform.localPosition = GRID_LOCAL_POSITION;
				return;
			}
			else if ((isRareSilver && isRareGold) ||
					 (isRareSilver && isRareLegendary))
			{
				parentSilver.transform.parent = m_RarityParentRow2.transform;
				parentSilver.transform.localPosition = Vector3.zero;

				singleRarityRow.transform.localPosition = GRID_LOCAL_POSITION;
				gridSilver.transform.localPosition = GRID_LOCAL_POSITION;
				return;
			}
			else if (isRareGold && isRareLegendary)
			{
				parentGold.transform.parent = m_RarityParentRow2.transform;
				parentGold.transform.localPosition = Vector3.zero;

				singleRarityRow.transform.localPosition = GRID_LOCAL_POSITION;
				gridGold.transform.localPosition = GRID_LOCAL_POSITION;
				return;
			}
			else
			{
				// Only one rarity is on the page, so its grid takes the single-row offset.
				singleRarityRow.transform.localPosition = GRID_ONLY_ONE_LOCAL_POSITION;
			}
		}
	}
}
