/*
 * Runs the shop page that sells prebuilt decks grouped into series. Opening the page fetches
 * purchase info from the server, loads ticket icons and series images, builds a drumroll series
 * selector, and fills a scrolling list of product plates for the chosen series. A purchase goes
 * through a payment-method dialog, a confirm dialog and a buy request. On success it shows lottery
 * or reward dialogs, offers to copy the bought cards into an empty deck slot, and refetches the
 * info to refresh the view. _isBuyConnect, _purchaseProductInfo, _selectSeriesInfo and _buyTask
 * carry state between these asynchronous steps. Static fields let another page ask for a product's
 * dialog to open automatically on the next load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Lottery;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; the static using inside the namespace gives the manager)
// using NetworkManager = Cute.Toolbox.NetworkManager;  (an alias can't name Toolbox's field; the static using inside the namespace gives the manager)

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	using static Cute.Toolbox;
	/// <summary>
	/// Fields and helpers such as _wrapContent, _drumrollSeriesImageList, _seriesTitleImageList,
	/// the _cache* lists, loadSeriesImages and ResetProductListScroll are not declared in this
	/// class and are used as inherited from the page base.
	/// </summary>
	public class BuildDeckPurchasePage : BaseShopPurchasePage
	{
		/// <summary>
		/// Series index used when the remembered series is not in the fetched list, and whenever
		/// the drumroll is rebuilt after the series list changes.
		/// </summary>
		private const int DEFAULT_INDEX = 0;
		/// <summary>
		/// Layer, sorting order and depth for the product detail dialog; the reward dialog below
		/// uses the same three values.
		/// </summary>
		private const string LAYER_DIALOG_PRODUCT_DETAIL = "MyPage";
		private const int SORTODER_DIALOG_PRODUCT_DETAIL = 2;
		private const int DEPTH_DIALOG_PRODUCT_DETAIL = 140;
		private const string LAYER_DIALOG_PURCHASE_REWARD = "MyPage";
		private const int SORTODER_DIALOG_PURCHASE_REWARD = 2;
		private const int DEPTH_DIALOG_PURCHASE_REWARD = 140;

		[SerializeField] private GameObject _prefabDialogSelectBuyMeans;
		[SerializeField] private PurchaseConfirm _prefabDialogPurchaseConfirm;
		[SerializeField] private BuildDeckDetailWindow _prefabDialogBuildDeckDetail;
		[SerializeField] private CardDetailUI _cardDetailPrefab;
		/// <summary>
		/// Created once in onFirstStart and shared by the card list and the series reward dialog.
		/// </summary>
		private CardDetailUI _cardDetail;
		[SerializeField] private UICardList _cardListPrefab;
		private UICardList _uiCardListClass;
		[SerializeField] private ShopDrumrollScrollManager _drumrollManager;
		[SerializeField] private UIButton _btnSeriesRewards;
		[SerializeField] private UIAnchor _achiveAnchor;

		/// <summary>
		/// Series whose products fill the list. onSelectSeries compares it by reference to notice
		/// that the user switched series while thumbnails were loading.
		/// </summary>
		private BuildDeckSeriesPurchaseInfo _selectSeriesInfo;
		/// <summary>
		/// Product picked in the payment dialog. The confirm dialog and onSuccessPurchase read it,
		/// and the reload callback clears it.
		/// </summary>
		private BuildDeckProductInfo _purchaseProductInfo;
		/// <summary>
		/// These three are copied from the purchased product in ShowCreateDeckDialog and consumed
		/// by SetUpDeckDataAndChangeViewDeckEdit.
		/// </summary>
		private string _purchaseDeckName = string.Empty;
		private int _purchaseDeckClassId;
		private List<int> _purchaseDeckCardIds;
		/// <summary>
		/// Plate whose buy button was pressed. It stays null when the dialog was opened
		/// automatically, which makes the reload reselect the whole series.
		/// </summary>
		private BuildDeckPlate _selectPlate;

		// 開いているダイアログキープ用
		DialogBase _dialogPurchaseConfirm;
		/// <summary>
		/// Each create method checks its field first and returns early while it is set, so repeated
		/// taps do not stack duplicate dialogs.
		/// </summary>
		DialogBase _dialogSelectBuyMeans;
		DialogBase _dialogProductDetail;
		// クリスタル不足ダイアログキープ用
		DialogBase _dialogCrystalShortage;

		/// <summary>
		/// Last buy request; its lottery, reward and notification results drive the dialog chain
		/// after a successful purchase.
		/// </summary>
		private BuildDeckBuyTask _buyTask = null;
		/// <summary>
		/// Re-entry guard for the buy request. It is cleared on success, on failure and on
		/// result-code errors other than 110; for 110 it is left set.
		/// </summary>
		private bool _isBuyConnect = false;

		//他ページからの遷移引き数用フラグ
		private static int _autoShowBuildDeckProductId;
		/// <summary>
		/// Static so the request survives until this page next loads. GetViewSeriesId reads it to
		/// pick the product's series, and it is cleared once the view is ready.
		/// </summary>
		private static bool _autoShowBuildDeckEnable = false;

		//デッキ作成ダイアログ応答用変数
		private Format _deckCreateFormat;

		//他ページからの遷移引き数用情報
		private int _addShowSeriesId;

		//リソースロード用
		private List<string> _loadResource = new List<string>();

		[SerializeField] private NotificatonAnimation _notificationAnimationPrefab;
		[SerializeField] private GameObject _achieveLog;
		private NotificatonAnimation _notificationAnimation;

		/// <summary>
		/// Entry point for other pages. It records a product id so the next info load scrolls to
		/// that product's series and opens its payment dialog.
		/// </summary>
		public static void BuildDeckConfirmDialogShow(int productID)
		{
			_autoShowBuildDeckEnable = true;
			_autoShowBuildDeckProductId = productID;
		}

		/// <summary>
		/// One-time setup: the card detail view is built first because the card list is initialised
		/// with it. The base setup runs last.
		/// </summary>
		public override void onFirstStart()
		{
			_cardDetail = Instantiate(_cardDetailPrefab);

			_cardDetail.transform.parent = transform;
			_cardDetail.transform.localPosition = Vector3.zero;
			_cardDetail.transform.localScale = Vector3.one;
			// The detail view renders on the "Detail" layer, the same layer name passed to the
			// card list below.
			_cardDetail.Initialize(LayerMask.NameToLayer("Detail"), CardMaster.CardMasterId.Default, null);
			_cardDetail.gameObject.SetActive(false);

			_uiCardListClass = Instantiate(_cardListPrefab).GetComponent<UICardList>();
			_uiCardListClass.SetActive(false);
			_uiCardListClass.Init(gameObject, _cardDetail, null, null, "Detail");

			// The top bar's back action returns to the card shop.
			CreateTopBar(Wizard.Data.SystemText.Get("Shop_0116"), () => MyPageMenu.Instance.GoToShopCard());

			// The achievement anchor is bound to the MyPage UI camera so the achievement log is
			// positioned in that camera's view.
			_achiveAnchor.uiCamera = UIManager.GetInstance().MyPageUICameraObj.GetComponent<Camera>();

			base.onFirstStart();
		}

		/// <summary>
		/// Each open refetches purchase info; the visible UI is built in
		/// OnBuildDeckInfoRequestFinished.
		/// </summary>
		protected override void onOpen()
		{
			base.onOpen();

			_loadedResourceList = new List<string>();
			StartGetBuildDeckInfo(OnBuildDeckInfoRequestFinished);
		}

		/// <summary>
		/// Closing releases the ticket icons and lottery textures loaded by this page.
		/// </summary>
		protected override void onClose()
		{
			base.onClose();

			DisposeResource();
		}

		/// <summary>
		/// Clearing the list after release keeps a later dispose from releasing the same paths
		/// again.
		/// </summary>
		private void DisposeResource()
		{
			ResourcesManager.RemoveAssetGroup(_loadResource);
			_loadResource.Clear();
		}

		/// <summary>
		/// Sends _addShowSeriesId with the request. The callback reads the result from
		/// Wizard.Data.BuildDeckPurchaseInfo, not from the task.
		/// </summary>
		private void StartGetBuildDeckInfo(Action<NetworkTask.ResultCode> callbackOnSuccess)
		{
			var task = new BuildDeckPurchaseInfoTask();
			task.SetParameter(_addShowSeriesId);
			StartCoroutine(NetworkManager.Connect(task, callbackOnSuccess));
		}

		/// <summary>
		/// Returns at once while a buy request is in flight, so a double tap sends one request.
		/// </summary>
		private void StartBuyBuildDeck(ShopCommonUtility.SalesType costType, int id)
		{
			if (_isBuyConnect)
			{
				return;
			}

			_isBuyConnect = true;
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

			_buyTask = new BuildDeckBuyTask();
			_buyTask.SetParameter(id, costType);
			// The lambda captures costType so onSuccessPurchase can tell whether tickets were
			// spent.
			StartCoroutine(NetworkManager.Connect(_buyTask, (NetworkTask.ResultCode error) => onSuccessPurchase(error, costType), _OnFailurePurchase, _OnResultCodeError));
		}

		// 遷移してきたページの情報を元に、デフォルトで開くシリーズを決定
		private int GetViewSeriesId()
		{
			// 購入履歴を更新
			int LatestDeckSeriesId = Wizard.Data.BuildDeckPurchaseInfo.seriesList[0]._seriesId;
			// Precedence: auto-show product's series, then a series id passed through prefs by the
			// deck detail screen, then the last purchased series. Indexing seriesList[0] needs a
			// non-empty list; the caller only gets here after series images loaded.
			int RecordedLatestDeckSeriesId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LATEST_DECK_SERIES_ID);
			// Example: recorded latest 10, server's first series 12 → both prefs become 12, so the
			// default view jumps to the new series.
			if (LatestDeckSeriesId != RecordedLatestDeckSeriesId)
			{
				// 最新のシリーズが更新されていたら、自動で表示されるページを更新する
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LATEST_DECK_SERIES_ID, LatestDeckSeriesId);
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_DECK_SERIES_ID, LatestDeckSeriesId);
			}

			// 自動で表示すべきページが指定されている
			if (_autoShowBuildDeckEnable)
			{
				return Wizard.Data.BuildDeckPurchaseInfo.GetSeriesId(_autoShowBuildDeckProductId);
			}

			// デッキ詳細画面から遷移してきた
			int specifySeriesId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.SCENE_TRANSITION_VIEW_DECK_SERIES_ID);
			// -1 means no series was passed; the value is reset after use so it applies only once.
			if (specifySeriesId > -1)
			{ // 設定値は使用したので指定リセット
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.SCENE_TRANSITION_VIEW_DECK_SERIES_ID, -1);
				return specifySeriesId;
			}

			// 前回の購入したデッキをデフォルトとする
			return PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_DECK_SERIES_ID);
		}

		/// <summary>
		/// The result code is ignored. The previous icon group is released first because this
		/// callback also runs on every reopen.
		/// </summary>
		private void OnBuildDeckInfoRequestFinished(NetworkTask.ResultCode error)
		{
			// 既にリソース群を持っていたら解放する
			DisposeResource();

			List<int> seriesIdList = GetSeriesIdList();
			Dictionary<int, BaseSeriesData> seriesMasterDic = GetSeriesDataDictionary();
			List<BuildDeckSeriesPurchaseInfo> seriesList = Wizard.Data.BuildDeckPurchaseInfo.seriesList;

			foreach (BuildDeckSeriesPurchaseInfo info in seriesList)
			{
				foreach (BuildDeckProductInfo productInfo in info.productList)
				{
					var sale = productInfo.saleInfo;
					// Two icon paths are collected for each product that has a ticket price and a
					// known ticket item id.
					if (sale.costTicket.HasValue)
					{
						if (sale.costTicketItemId.HasValue)
						{
							_loadResource.Add(ShopCommonUtility.GetTicketIconPath(sale.costTicketItemId.Value.ToString(), isMobile: false));
							_loadResource.Add(ShopCommonUtility.GetTicketIconRightDownPath(sale.costTicketItemId.Value.ToString(), isMobile: false));
						}
					}
				}
			}

			// Chain: ticket icons, then series images, then drumroll, then series selection, then
			// view ready, then the optional auto-open dialog.
			StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadResource, () =>
			{
				StartCoroutine(loadSeriesImages(Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeck, seriesIdList, seriesMasterDic, onFinish: () =>
				{
					if (_drumrollSeriesImageList.Count > 0)
					{
						int viewSeriesId = GetViewSeriesId();
						// FindIndex returns -1 for a series id missing from the list, for example
						// a stale pref, so index 0 is shown.
						int seriesIndex = seriesList.FindIndex(data => data._seriesId == viewSeriesId);
						if (seriesIndex < 0)
						{ seriesIndex = DEFAULT_INDEX; }
						// Image i is paired with seriesList[i]'s new flag, relying on the images
						// coming back in seriesIdList order.
						var drumrollItemList = _drumrollSeriesImageList
							.Select((tex, i) => new ShopDrumrollScrollManager.DrumrollItem(tex, seriesList[i]._isNew))
							.ToList();
						StartCoroutine(_drumrollManager.CreateDrumrollScroll_Coroutine(drumrollItemList, seriesIndex, onSeriesSelect: onSelectSeries, onDrumrollAbsorbFinish: () =>
						{
							onSelectSeries(seriesIndex, onFinish: () =>
							{
								UIManager.GetInstance().OnReadyViewScene();

								// 表示が遷移してきたときのみ幕が開ききる前に表示できるため、ビューが用意できてから表示する
								if (_autoShowBuildDeckEnable)
								{
									// The flag is cleared before the lookup so the dialog opens
									// once; an unknown product id opens nothing.
									_autoShowBuildDeckEnable = false;
									BuildDeckProductInfo info = Wizard.Data.BuildDeckPurchaseInfo.GetProductInfo(_autoShowBuildDeckProductId);
									if (info != null)
									{
										createBuildDeckSelectBuyMeansDialog(info);
									}
								}
							});
						}));
					}
					else
					{
						// With no series images there is no drumroll; the scene is only marked
						// ready.
						UIManager.GetInstance().OnReadyViewScene();
					}
				}));
			}));
		}

		private List<int> GetSeriesIdList()
		{
			return Wizard.Data.BuildDeckPurchaseInfo.seriesList.ConvertAll(info => info._seriesId);
		}

		/// <summary>
		/// Copies the master series entries into a base-typed dictionary for loadSeriesImages. Keys
		/// come from a dictionary, so Add cannot hit a duplicate.
		/// </summary>
		private Dictionary<int, BaseSeriesData> GetSeriesDataDictionary()
		{
			Dictionary<int, BaseSeriesData> result = new Dictionary<int, BaseSeriesData>();
			foreach (KeyValuePair<int, BuildDeckSeries> pair in Wizard.Data.Master.BuildDeckSeriesIdDic)
			{
				result.Add(pair.Key, pair.Value);
			}
			return result;
		}

		/// <summary>
		/// One-argument overload matching the drumroll's onSeriesSelect callback.
		/// </summary>
		private void onSelectSeries(int seriesIndex)
		{
			onSelectSeries(seriesIndex, null);
		}

		/// <summary>
		/// Updates title, description and reward button, then shows the products. Up to 4 series'
		/// thumbnails stay cached with use counts. A hit bumps the count; a miss with 4 cached
		/// evicts the least-used one first.
		/// </summary>
		private void onSelectSeries(int seriesIndex, System.Action onFinish)
		{
			BuildDeckSeriesPurchaseInfo seriesInfo = Wizard.Data.BuildDeckPurchaseInfo.seriesList[seriesIndex];
			_selectSeriesInfo = seriesInfo;

			_titleLogoTexture.mainTexture = _seriesTitleImageList[seriesIndex];
			_labelSeriesDescription.text = seriesInfo._introduction;

			if (seriesInfo.SeriesRewardList.Count > 0)
			{
				_btnSeriesRewards.gameObject.SetActive(true);
				// Cleared before adding so the button does not collect handlers from earlier
				// series.
				_btnSeriesRewards.onClick.Clear();
				_btnSeriesRewards.onClick.Add(new EventDelegate(() => OnClickSeriesRewardButton(seriesIndex)));
			}
			else
			{
				_btnSeriesRewards.gameObject.SetActive(false);
			}

			int findIndex = _cacheSeriesIdList.IndexOf(seriesInfo._seriesId);
			if (findIndex != -1)
			{
				++_cacheRefCountList[findIndex];
				ResetProductListScroll(seriesInfo.productList.Count);
				onFinish?.Call();
			}
			else
			{
				if (_cacheSeriesIdList.Count >= 4)
				{
					// キャッシュ数が不足していて、かつキャッシュに無いシリーズの場合は、キャッシュを削除する
					int minRefCount = _cacheRefCountList[0];
					int cashIndexLimit = 0;
					// The strict comparison keeps the earliest of tied counts. Example: counts
					// [3,1,2,1] → index 1 is evicted.
					for (int i = 1; i < _cacheRefCountList.Count; ++i)
					{
						if (minRefCount > _cacheRefCountList[i])
						{
							minRefCount = _cacheRefCountList[i];
							cashIndexLimit = i;
						}
					}
					DeleteCacheSeriesByCashIndex(cashIndexLimit);
				}

				// キャッシュに無かったのでシーンにロードする
				UIManager.GetInstance().LoadingViewManager.CreateInSceneCenter(false, false, true);
				// loadBuildDecks reads _selectSeriesInfo, which was just set, so it loads this
				// series' thumbnails.
				StartCoroutine(loadBuildDecks(callBack: () =>
				{
					UIManager.GetInstance().LoadingViewManager.CloseInSceneCenter(true, false);
					// 表示が最終ページでないままページを変更していた場合、一覧表示は上書きしない
					if (_selectSeriesInfo == seriesInfo)
					{
						ResetProductListScroll(seriesInfo.productList.Count);
					}
					// The cache entry is recorded even if the user has moved on to another series.
					_cacheSeriesIdList.Add(seriesInfo._seriesId);
					_cacheRefCountList.Add(1);
					onFinish?.Call();
				}));
			}
		}

		/// <summary>
		/// Rebuilds the thumbnail paths the same way loadBuildDecks did, releases them and removes
		/// the cache entry. If the series is no longer in the fetched list, no assets are released
		/// but the entry is still removed.
		/// </summary>
		private void DeleteCacheSeriesByCashIndex(int cacheIndex)
		{
			List<string> addonResourcePathList = new List<string>();

			BuildDeckSeriesPurchaseInfo purchaseInfo = Wizard.Data.BuildDeckPurchaseInfo.seriesList.Find(m => m._seriesId == _cacheSeriesIdList[cacheIndex]);
			if (purchaseInfo != null)
			{
				for (int i = 0; i < purchaseInfo.productList.Count; ++i)
				{
					addonResourcePathList.Add(ResourcesManager.GetAssetTypePath(purchaseInfo.productList[i].saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));
				}
			}

			ResourcesManager.RemoveAssetGroup(addonResourcePathList);
			_cacheSeriesIdList.RemoveAt(cacheIndex);
			_cacheRefCountList.RemoveAt(cacheIndex);
			for (int i = 0; i < addonResourcePathList.Count; ++i)
			{
				_cacheResourceList.Remove(addonResourcePathList[i]);
			}
		}

		/// <summary>
		/// Loads every product thumbnail of the selected series as one group, then records the
		/// paths in _cacheResourceList for later eviction.
		/// </summary>
		private IEnumerator loadBuildDecks(Action callBack = null)
		{
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

			// プロダクトのサムネイルをリソースから読み込む
			List<string> listResource = new List<string>();
			List<BuildDeckProductInfo> products = _selectSeriesInfo.productList;
			for (int i = 0; i < products.Count; ++i)
			{
				listResource.Add(ResourcesManager.GetAssetTypePath(products[i].saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));
			}

			yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(listResource));

			UIManager.GetInstance().closeInSceneCenterLoading(true, false);

			for (int i = 0; i < listResource.Count; ++i)
			{
				_cacheResourceList.Add(listResource[i]);
			}

			callBack?.Call();
		}

		/// <summary>
		/// Called by the wrapping list for each visible item. An index outside the product range
		/// hides the item; the reload passes -1 for plates whose product is gone.
		/// </summary>
		protected override void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			if (_selectSeriesInfo == null)
			{ return; }
			if (realIndex >= _selectSeriesInfo.productList.Count || realIndex < 0)
			{
				go.SetActive(false);
				return;
			}

			go.SetActive(true);
			BuildDeckPlate plate = go.GetComponent<BuildDeckPlate>();
			// The delegate targets onPushBuyButton by name, and the plate is bound as its one
			// parameter, so that method must keep a single BuildDeckPlate parameter.
			EventDelegate deleg = new EventDelegate(this, nameof(onPushBuyButton));
			deleg.parameters[0].value = plate;
			plate.SetData(_selectSeriesInfo.productList[realIndex], deleg, () => _onTapBuildDeckImage(plate));
		}

		/// <summary>デッキタップ時</summary>
		private void _onTapBuildDeckImage(BuildDeckPlate plate)
		{
			if (_dialogProductDetail != null)
			{
				return;
			}

			_dialogProductDetail = UIManager.GetInstance().CreateDialogClose(readDepth: false, hideActiveBackViews: false);
			_dialogProductDetail.SetSize(DialogBase.Size.M);
			_dialogProductDetail.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_003_Title"));
			_dialogProductDetail.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			_dialogProductDetail.gameObject.layer = LayerMask.NameToLayer(LAYER_DIALOG_PRODUCT_DETAIL);
			_dialogProductDetail.SetBackViewLayer(LayerMask.NameToLayer(LAYER_DIALOG_PRODUCT_DETAIL));
			_dialogProductDetail.SetDepthAndSortingOrder(DEPTH_DIALOG_PRODUCT_DETAIL, SORTODER_DIALOG_PRODUCT_DETAIL);

			BuildDeckDetailWindow window = Instantiate(_prefabDialogBuildDeckDetail).GetComponent<BuildDeckDetailWindow>();
			_dialogProductDetail.SetObj(window.gameObject);
			window.SetSingleData(_uiCardListClass, plate.ProductInfo);
			_dialogProductDetail.OnClose = window.OnCloseWindow;
		}

		/// <summary>
		/// Remembers the plate so the post-purchase reload can refresh plates in place instead of
		/// reselecting the series.
		/// </summary>
		private void onPushBuyButton(BuildDeckPlate plate)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			_selectPlate = plate;
			createBuildDeckSelectBuyMeansDialog(plate.ProductInfo);
		}

		private void OnClickSeriesRewardButton(int seriesIndex)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

			DialogBase dialog = PurchaseRewardDialog.Create(Wizard.Data.BuildDeckPurchaseInfo.seriesList[seriesIndex].SeriesRewardList, _cardDetail, false);
			dialog.SetLayer(LAYER_DIALOG_PURCHASE_REWARD);
			dialog.SetDepthAndSortingOrder(DEPTH_DIALOG_PURCHASE_REWARD, SORTODER_DIALOG_PURCHASE_REWARD);
		}


		/// <summary>購入手段選択ダイアログ作成</summary>
		private void createBuildDeckSelectBuyMeansDialog(BuildDeckProductInfo pInfo)
		{
			if (_dialogSelectBuyMeans != null)
			{
				return;
			}

			bool is_purchased = pInfo.is_purchased;

			DialogBase baseDialog = _createBaseDialogForSelectBuyMeans(pInfo.saleInfo);
			BuildDeckSelectBuyMeansDialog content = Instantiate(_prefabDialogSelectBuyMeans).GetComponent<BuildDeckSelectBuyMeansDialog>();
			_dialogSelectBuyMeans = baseDialog;

			baseDialog.SetObj(content.gameObject);
			System.Action purchaseAtCrystal = null, purchaseAtRupy = null, purchaseAtTicket = null;

			if (pInfo.saleInfo.isFree)
			{
				baseDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				baseDialog.SetButtonText(Wizard.Data.SystemText.Get("Shop_0082"));

				baseDialog.onPushButton1 = () =>
				{
					_purchaseProductInfo = pInfo;
					UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
					StartBuyBuildDeck(ShopCommonUtility.SalesType.free, pInfo.product_id);
				};
			}
			else
			{
				baseDialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);

				purchaseAtCrystal = () =>
				{
					_purchaseProductInfo = pInfo;
					_createPurchaseConfirmDialog(pInfo.saleInfo, ShopCommonUtility.SalesType.crystal, () =>
					{
						StartBuyBuildDeck(ShopCommonUtility.SalesType.crystal, pInfo.product_id);
					});
				};

				purchaseAtRupy = () =>
				{
					_purchaseProductInfo = pInfo;
					_createPurchaseConfirmDialog(pInfo.saleInfo, ShopCommonUtility.SalesType.rupy, () =>
					{
						StartBuyBuildDeck(ShopCommonUtility.SalesType.rupy, pInfo.product_id);
					});
				};

				purchaseAtTicket = () =>
				{
					_purchaseProductInfo = pInfo;
					_createPurchaseConfirmDialog(pInfo.saleInfo, ShopCommonUtility.SalesType.ticket, () =>
					{
						StartBuyBuildDeck(ShopCommonUtility.SalesType.ticket, pInfo.product_id);
					});
				};
			}

			content.Init(pInfo, baseDialog, purchaseAtCrystal, purchaseAtRupy, purchaseAtTicket);
		}

		/// <summary>購入手段選択ダイアログ基礎作成</summary>
		private DialogBase _createBaseDialogForSelectBuyMeans(ShopCommonSaleInfo info)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(readDepth: false, hideActiveBackViews: false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_001_Title"));
			dialog.SetReturnMsg(null, "");

			return dialog;
		}

		/// <summary>購入確認ダイアログ作成</summary>
		private void _createPurchaseConfirmDialog(ShopCommonSaleInfo info, ShopCommonUtility.SalesType costType, System.Action buyApiFunc)
		{
			if (_dialogPurchaseConfirm != null)
			{
				return;
			}

			// 支払額を持っているかチェックし、持っていなければ購入ダイアログを作成しない
			if (ShopCommonUtility.IsHaveEnoughCost(info, costType, () =>
 			{
 				if (_dialogCrystalShortage == null)
 				{
 					_dialogCrystalShortage = ShopCommonUtility.CreateCrystalShortagePopup();
 				}
 			}))
			{
				// The extra confirmation text is added only when the deck contains cards outside
				// rotation.
				string confirmMessageId = _purchaseProductInfo.ContainsOnlyRotationCards() ? null : "Shop_0139";
				var confirmDialog = ShopCommonUtility.CreatePurchaseConfirmPopup(info, costType, _prefabDialogPurchaseConfirm, buyApiFunc, confirmMessageId);
				confirmDialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_002_Title"));
				_dialogPurchaseConfirm = confirmDialog;
			}
		}

		/// <summary>
		/// Transport failure: the guard and loading are cleared with no reload.
		/// </summary>
		private void _OnFailurePurchase(NetworkTask.ResultCode code)
		{
			_isBuyConnect = false;
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		}

		private void _OnResultCodeError(int code)
		{
			if (code == 110)
			{
				// すでに購入済み
				//前回の操作からデッキの購入ができるようになっていた場合と
				//二重押しで購入できた場合のいずれかで入る
				//レアカードを完売させてしまったが後者に入った場合レアカードが多い情報が表示されてしまう
				//多少二度押しした際の表示がおかしくなってしまうがクライアント側では対応が難しいので許容
				//続きの処理は進めないと購入状況が画面で反映されない
			}
			else
			{
				// Other error codes clear the guard and refetch so the view matches the server.
				_isBuyConnect = false;
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
				_ReloadBuildDeckInfo();
			}
		}

		/// <summary>
		/// Skips straight to onFinish when the lottery gave no rewards. The title ends up as the
		/// last non-empty reward message.
		/// </summary>
		private void ShowRewardDialog(Action onFinish)
		{
			if (_buyTask.LotteryRewardList.Count == 0)
			{
				onFinish.Call();
				return;
			}

			DialogBase diaReward = UIManager.GetInstance().CreateDialogClose(readDepth: false, hideActiveBackViews: false);
			diaReward.SetSize(DialogBase.Size.M);
			diaReward.SetTitleLabel(Wizard.Data.SystemText.Get("Story_0029"));
			diaReward.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			var dialogContent = UIManager.GetInstance().GetRewardDialogPrefab();
			RewardBase contentClass = NGUITools.AddChild(diaReward.gameObject, dialogContent.gameObject).GetComponent<RewardBase>();
			foreach (ReceivedReward reward in _buyTask.LotteryRewardList)
			{
				contentClass.AddReward(reward);
				if (!string.IsNullOrEmpty(reward.reward_message))
				{
					diaReward.SetTitleLabel(reward.reward_message);
				}
			}
			contentClass.EndCreate();
			diaReward.OnClose = () =>
			{
				onFinish.Call();
			};
		}

		/// <summary>
		/// The lottery texture path joins _loadResource so it is released when the page closes.
		/// Order: lottery dialog, then reward dialog, then onFinish.
		/// </summary>
		private void ShowLotteryApplyDialog(Action onFinish)
		{
			UIManager.GetInstance().LoadingViewManager.CreateInSceneCenter(false, false, true);
			var path = LotteryApplyDialog.GetLotteryTexturePath(_buyTask.LotteryData, false);
			_loadResource.Add(path);
			StartCoroutine(ResourcesManager.LoadAssetAsync(path, () =>
			{
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
				LotteryApplyDialog.Create(_buyTask.LotteryData, false).OnClose = () =>
				{
					ShowRewardDialog(() =>
					{
						onFinish.Call();
					});
				} ;
			}));
		}

		/// <summary>
		/// The product is saved before the reload because the reload callback nulls
		/// _purchaseProductInfo while these dialogs may still be pending.
		/// </summary>
		private void onSuccessPurchase(NetworkTask.ResultCode error, ShopCommonUtility.SalesType salesType)
		{
			_isBuyConnect = false;
			var savePurchaseProductInfo = _purchaseProductInfo;

			if (_purchaseProductInfo != null)
			{
				// 購入済み
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_DECK_SERIES_ID, _selectSeriesInfo._seriesId);
				if (salesType == ShopCommonUtility.SalesType.ticket)
				{
					_addShowSeriesId = _selectSeriesInfo._seriesId;
				}

				// A lottery takes precedence; mission rewards are shown only when there is no
				// lottery.
				if (!_buyTask.LotteryData.IsEnable && _buyTask.MissionRewardList.Count == 0) // 抽選、達成報酬は無い（シリーズ報酬は内部で表示）
				{ // 通常ダイアログ
					ShowCreateDeckDialog(savePurchaseProductInfo);
				}

				else if (_buyTask.LotteryData.IsEnable) // あたり
				{
					ShowLotteryApplyDialog(() =>
					{
						ShowCreateDeckDialog(savePurchaseProductInfo);
					});
				}
				else if (_buyTask.MissionRewardList.Count > 0) // 抽選外れ
				{
					ShowMissionRewardDialog(() =>
					{
						ShowCreateDeckDialog(savePurchaseProductInfo);
					});
				}
			}

			// The reload always runs, in parallel with the dialog chain.
			_ReloadBuildDeckInfo();
		}

		/// <summary>
		/// Offers to turn the purchase into a deck. The text depends on series rewards first, then
		/// on resurgent cards; newlines are stripped from the name for the message. Decks with
		/// resurgent cards go straight to Rotation, others choose a format.
		/// </summary>
		private void ShowCreateDeckDialog(BuildDeckProductInfo savePurchaseProductInfo)
		{
			DialogBase diaChange = UIManager.GetInstance().CreateDialogClose(readDepth: false, hideActiveBackViews: false);
			bool HasResurgentCard = savePurchaseProductInfo.HasResurgentCard;
			string bodyMessage = string.Empty;
			if (_buyTask._seriesRewardList.Count > 0)
			{
				bodyMessage = Wizard.Data.SystemText.Get("Shop_0144", savePurchaseProductInfo.saleInfo.name.Replace("\n", ""));
			}
			else
			{
				bodyMessage = HasResurgentCard
					? Wizard.Data.SystemText.Get("Shop_0256", savePurchaseProductInfo.saleInfo.name.Replace("\n", ""))
					: Wizard.Data.SystemText.Get("Shop_0124", savePurchaseProductInfo.saleInfo.name.Replace("\n", ""));
			}

			diaChange.SetText(bodyMessage);
			diaChange.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_004_Title"));
			diaChange.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			diaChange.SetButtonText(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_001_Button"));
			_purchaseDeckName = savePurchaseProductInfo.saleInfo.name;
			_purchaseDeckClassId = savePurchaseProductInfo.leader_id;
			_purchaseDeckCardIds = savePurchaseProductInfo.CardIdList;
			if (HasResurgentCard)
			{
				diaChange.onPushButton1 = () =>
				{
					CheckEmptyDeck(Format.Rotation);
				};
			}
			else
			{
				diaChange.onPushButton1 = OpenSelectFormatDialog;
			}
			diaChange.onPushButton2 = () =>
			{
				diaChange.CloseWithoutSelect();
			};
			// Closing without a choice plays the achievement log; clearing the params makes it
			// play only once.
			diaChange.onCloseWithoutSelect = () =>
			{
				UIManager.GetInstance().StartCoroutine(ShowAchieveLog(_buyTask.NotificatonAnimationParams));
				_buyTask.NotificatonAnimationParams = null;
			};
		}

		/// <summary>
		/// Lists the mission rewards of the purchase and continues with onFinish when closed.
		/// </summary>
		private void ShowMissionRewardDialog(Action onFinish)
		{
			DialogBase diaReward = UIManager.GetInstance().CreateDialogClose(readDepth: false, hideActiveBackViews: false);
			diaReward.SetSize(DialogBase.Size.M);
			diaReward.SetTitleLabel(Wizard.Data.SystemText.Get("Story_0029"));
			diaReward.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			diaReward.OnClose = () =>
			{
				onFinish.Call();
			};
			var dialogContent = UIManager.GetInstance().GetRewardDialogPrefab();
			RewardBase contentClass = NGUITools.AddChild(diaReward.gameObject, dialogContent.gameObject).GetComponent<RewardBase>();
			for (int i = 0; i < _buyTask.MissionRewardList.Count; i++)
			{
				contentClass.AddReward(_buyTask.MissionRewardList[i]);
			}
			contentClass.EndCreate();
		}

		/// <summary>
		/// Does nothing for null params, and replaces any animation still on screen before playing
		/// the new one.
		/// </summary>
		private IEnumerator ShowAchieveLog(List<NotificatonAnimation.Param> paramList)
		{
			if (paramList == null)
				yield break;

			if (_notificationAnimation != null)
			{
				Destroy(_notificationAnimation.gameObject);
				_notificationAnimation = null;
			}
			_notificationAnimation = NGUITools.AddChild(_achieveLog, _notificationAnimationPrefab.gameObject).GetComponent<NotificatonAnimation>();
			yield return StartCoroutine(_notificationAnimation.Exec(paramList));
		}

		/// <summary>
		/// Asks the server for a free deck slot in the chosen format; the response goes to
		/// OnSuccessDeckListCheck.
		/// </summary>
		private void CheckEmptyDeck(Format format)
		{
			_deckCreateFormat = format;
			EmptyDeckInfoTask task = new EmptyDeckInfoTask();
			task.SetParameter(_deckCreateFormat);
			StartCoroutine(NetworkManager.Connect(task, OnSuccessDeckListCheck));
		}

		/// <summary>
		/// The first added button maps to onPushButton1 (Unlimited), the second to onPushButton2
		/// (Rotation).
		/// </summary>
		private void OpenSelectFormatDialog()
		{
			DialogBase diaChange = UIManager.GetInstance().CreateDialogClose(readDepth: false, hideActiveBackViews: false);
			var SystemText = Wizard.Data.SystemText;
			diaChange.SetText(SystemText.Get("Shop_0138"));
			diaChange.SetTitleLabel(SystemText.Get("Dia_BuyBuildDeck_004_Title"));
			diaChange.AddButton(DialogBase.ButtonType.Blue, true, SystemText.Get("Common_0155"));
			diaChange.AddButton(DialogBase.ButtonType.Blue, true, SystemText.Get("Common_0154"));
			diaChange.onPushButton1 = () =>
			{
				CheckEmptyDeck(Format.Unlimited);
			};
			diaChange.onPushButton2 = () =>
			{
				CheckEmptyDeck(Format.Rotation);
			};
			diaChange.onCloseWithoutSelect = () =>
			{
				UIManager.GetInstance().StartCoroutine(ShowAchieveLog(_buyTask.NotificatonAnimationParams));
				_buyTask.NotificatonAnimationParams = null;
			};
		}

		//空きデッキ取得成功
		private void OnSuccessDeckListCheck(NetworkTask.ResultCode errorcode)
		{
			// With a free slot the deck editor opens; otherwise a dialog leads to the deck list in
			// the chosen format.
			if (Wizard.Data.EmptyDeckInfo.CanDeckCreate)
			{
				SetUpDeckDataAndChangeViewDeckEdit();
			}
			else
			{
				DialogBase diaChange = UIManager.GetInstance().CreateDialogClose(readDepth: false, hideActiveBackViews: false);
				diaChange.SetText(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_005_Body"));
				diaChange.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_005_Title"));
				diaChange.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				diaChange.SetButtonText(Wizard.Data.SystemText.Get("Dia_BuyBuildDeck_005_Button"));
				diaChange.onPushButton1 = () =>
				{
					UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
					param.IsUpdateFooterMenuTexture = true;
					DeckListUI.ChangeSceneToDeckList(_deckCreateFormat, param);
				};
			}
		}

		//デッキの作成→表示に遷移
		private void SetUpDeckDataAndChangeViewDeckEdit()
		{
			//作りたいデッキの情報設定
			var confData = new DeckData(Format.Max, DeckAttributeType.Invalid);
			confData.SetDeckClassID(_purchaseDeckClassId);
			confData.SetDeckSleeveID(3000011L);
			confData.SetDeckIsComplete(true);
			confData.SetCardIdList(_purchaseDeckCardIds);

			//編集したい空きデッキの情報設定
			var editDeckData = new DeckData(_deckCreateFormat, DeckAttributeType.CustomDeck);
			// Target is the empty slot id returned by the empty-deck request.
			editDeckData.SetDeckID(Wizard.Data.EmptyDeckInfo.EmptyDeckID);

			DeckCardEdit.DeckCardEditUI.SetBuildDeckEditParameter(confData, _purchaseDeckName, editDeckData);
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
		}

		/// <summary>ビルドデッキ情報を取得しなおし可能なものの画像だけ切り替えなおす</summary>
		private void _ReloadBuildDeckInfo()
		{
			// 最新のユーザーデータに更新
			if (MyPageMenu.Instance != null)
			{
				MyPageMenu.Instance.UpdateCrystalCount();
				MyPageMenu.Instance.UpdateRupyCount();
			}
			else
			{
				UIManager.GetInstance().UpDateCrystalNum();
			}
			// The copy is taken before the request so the comparison sees the pre-request order.
			List<BuildDeckSeriesPurchaseInfo> oldSeriesList = new List<BuildDeckSeriesPurchaseInfo>(Wizard.Data.BuildDeckPurchaseInfo.seriesList);

			// 再取得
			StartGetBuildDeckInfo(e =>
			{
				bool isSeriesCountChangedFlag = false;
				List<BuildDeckSeriesPurchaseInfo> newSeriesList = Wizard.Data.BuildDeckPurchaseInfo.seriesList;
				for (var index = 0; index < newSeriesList.Count; index++)
				{
					// Example: old ids [5,4], new [6,5,4] → index 0 differs, so the drumroll is
					// rebuilt. A shorter new list is caught by the count check below.
					if (index >= oldSeriesList.Count || oldSeriesList[index]._seriesId != newSeriesList[index]._seriesId)
					{
						isSeriesCountChangedFlag = true;
					}
					if (newSeriesList[index]._seriesId == _selectSeriesInfo._seriesId)
					{
						if (_selectPlate != null)
						{
							// Same product bought from a plate: the series object is swapped and
							// visible plates are rebound in place, keeping the scroll position;
							// otherwise the series is reselected.
							if (_selectPlate.ProductInfo.product_id == _purchaseProductInfo.product_id)
							{
								_selectSeriesInfo = newSeriesList[index];
								var wrapContentPlateList = _wrapContent.gameObject.GetComponentsInChildren<BuildDeckPlate>();
								foreach (var plate in wrapContentPlateList)
								{
									var initIndex = _selectSeriesInfo.productList.FindIndex(p => p.product_id == plate.ProductInfo.product_id);
									OnInitializeItem(plate.gameObject, 0, initIndex);
								}
							}
							else
							{
								onSelectSeries(index);
							}

						}
						else
						{
							onSelectSeries(index);
						}
					}
				}
				if (oldSeriesList.Count != newSeriesList.Count)
				{
					isSeriesCountChangedFlag = true;
				}
				// Purchase state is cleared for the next buy.
				_purchaseProductInfo = null;
				_selectPlate = null;
				if (isSeriesCountChangedFlag)
				{
					List<int> seriesIdList = GetSeriesIdList();
					Dictionary<int, BaseSeriesData> seriesMasterDic = GetSeriesDataDictionary();
					StartCoroutine(loadSeriesImages(Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeck, seriesIdList, seriesMasterDic, onFinish: () =>
					{
						var drumrollItemList = _drumrollSeriesImageList
							.Select((tex, i) => new ShopDrumrollScrollManager.DrumrollItem(tex, newSeriesList[i]._isNew))
							.ToList();

						// After a series change, the drumroll is rebuilt at the default series and
						// the loading indicator closes once it settles.
						StartCoroutine(_drumrollManager.CreateDrumrollScroll_Coroutine(drumrollItemList, DEFAULT_INDEX, onSeriesSelect: onSelectSeries, onDrumrollAbsorbFinish: () =>
						{
							onSelectSeries(DEFAULT_INDEX);
							UIManager.GetInstance().closeInSceneCenterLoading(true, false);
						}));
					}));
				}
				else
				{
					UIManager.GetInstance().closeInSceneCenterLoading(true, false);
				}
			});
		}

	}
}
