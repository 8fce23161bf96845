/*
 * Shop page that lists card sleeve series in a drumroll and sells their products. On open it
 * requests sleeve purchase info, loads series images, builds the drumroll and selects a series
 * chosen from saved preferences. Selecting a series loads its reward images and card objects into
 * a small reference-counted cache, then refills the product scroll. Tapping a plate opens a detail
 * or buy-means dialog, which can lead to a confirm popup and a buy request guarded by a busy flag.
 * After a purchase or a result-code error, the info is fetched again, and the drumroll is rebuilt
 * only if the series list changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;
using ResultCode = Cute.NetworkTask.ResultCode;

public class CardSleevePurchasePage : BaseShopPurchasePage
{
	private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
	private static Cute.ResourcesManager ResourcesManager { get { return Cute.Toolbox.ResourcesManager; } }
	[SerializeField] private GameObject SleevePurchaseDialog;
	[SerializeField] private PurchaseConfirm _PrefabDialogPurchaseConfirm;
	[SerializeField] private CardSleeveDetailWindow _PrefabDialogSleeveDetail;
	[SerializeField] private ShopDrumrollScrollManager m_drumrollManager;

	/// <summary>
	/// Not assigned in this class, so it keeps the int default 0, the first entry of seriesList;
	/// GetViewSeriesId treats that entry as the newest series.
	/// </summary>
	private readonly int DEFAULT_INDEX;
	private SleeveSeriesPurchaseInfo _selectSeriesInfo;
	private CardSleevePlate _selectPlate;
	private SleeveProductInfo _purchaseProductInfo;

	/// <summary>
	/// Each dialog field also acts as a guard: its create method returns early while the field is
	/// non-null, so repeated taps do not stack a second copy.
	/// </summary>
	private DialogBase _dialogPurchaseConfirm;
	private DialogBase _dialogSelectBuyMeans;
	private DialogBase _dialogProductDetail;
	private DialogBase _dialogCrystalShortage;
	
	/// <summary>
	/// True while a buy request is in flight. It is cleared by the success and failure callbacks,
	/// and by the result-code-error callback except for code 110. StartBuySleeve ignores calls
	/// while it is set.
	/// </summary>
	private bool _isBuyConnect = false;

	/// <summary>
	/// Card asset paths taken from ResourcesManager.CardListAssetPathList after each card load;
	/// onClose releases them as one group.
	/// </summary>
	private List<string> _loadCardResource = new List<string>();
	/// <summary>
	/// Hidden card objects keyed by their ids, filled in loadRewards and passed to plates and
	/// dialogs; a later load for the same id replaces the entry.
	/// </summary>
	private Dictionary<int, UIBase_CardManager.CardObjData> _cardPool = new Dictionary<int, UIBase_CardManager.CardObjData>();

	public override void onFirstStart()
	{
        CreateTopBar(Data.SystemText.Get("Shop_0002"),
			() =>
		    {
				MyPageMenu.Instance.GoToShopSupply();

			});

		base.onFirstStart();
	}

	/// <summary>
	/// Both callers read Data.SleevePurchaseInfo inside the callback, so that data is only used
	/// once the request has finished.
	/// </summary>
	private void StartGetSleeveInfo(Action<ResultCode> callbackOnSuccess)
	{
		SleevePurchaseInfoTask task = new SleevePurchaseInfoTask();
		task.SetParameter();
		StartCoroutine(NetworkManager.Connect(task, callbackOnSuccess));
	}

	/// <summary>
	/// Chooses the series to show, in priority order: an id stored at scene transition, which is
	/// consumed by resetting it to -1, or else the last purchased series. When the newest id (entry
	/// 0) differs from the stored newest id, both stored ids become the newest. Example: stored 10
	/// and newest 12 make 12 the shown series unless a transition id is pending.
	/// </summary>
	private int GetViewSeriesId()
	{
		var latestSeriesId = Data.SleevePurchaseInfo.seriesList[0].series_id;
		var prefLatesteSeriesId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LATEST_SLEEVE_SERIES_ID);
		// 最新のシリーズ情報が更新されていた場合は、最新ラインナップを見せる
		if(latestSeriesId != prefLatesteSeriesId)
		{
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LATEST_SLEEVE_SERIES_ID, latestSeriesId);
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_SLEEVE_SERIES_ID, latestSeriesId);
		}

		// 場面遷移直後ならその情報を優先する
		var transView = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.SCENE_TRANSITION_VIEW_SLEEVE_SERIES_ID);
		if(transView > -1)
		{
			PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.SCENE_TRANSITION_VIEW_SLEEVE_SERIES_ID, -1);
			return transView;
		}

		// それ以外は最後に購入したシリーズを見せる
		return PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_SLEEVE_SERIES_ID);
	}

	/// <summary>
	/// The error code is not checked. If no series images come back, the scene is marked ready
	/// without a drumroll. Otherwise the drumroll is built around the preferred index, and the
	/// scene is marked ready only after that series' products have loaded.
	/// </summary>
	private void OnSleeveInfoRequestFinished(ResultCode error)
	{
		var seriesIdList = GetSeriesIdList();
		var seriesDataDic = GetSeriesDataDictionary();
		StartCoroutine(loadSeriesImages(Cute.ResourcesManager.AssetLoadPathType.ShopSleeve, seriesIdList, seriesDataDic, () =>
		{
			if(_drumrollSeriesImageList.Count <= 0)
			{
				UIManager.GetInstance().OnReadyViewScene(true);
				return;
			}

			var viewSeriesId = GetViewSeriesId();
			// An id missing from the current list gives -1, which falls back to DEFAULT_INDEX.
			var seriesIndex = Data.SleevePurchaseInfo.seriesList.FindIndex((data)=>{ return (data.series_id == viewSeriesId);});
			if(seriesIndex < 0)
			{
				seriesIndex = DEFAULT_INDEX;
			}

			var seriesList = Data.SleevePurchaseInfo.seriesList;
			// Items are paired by position, so _drumrollSeriesImageList must follow the order of
			// seriesList.
			var drumrollList = _drumrollSeriesImageList.Select((tex, index) => new ShopDrumrollScrollManager.DrumrollItem(tex, seriesList[index].IsNew)).ToList();
			StartCoroutine(m_drumrollManager.CreateDrumrollScroll_Coroutine(drumrollList, seriesIndex, onSelectSeries, () =>
				{
					onSelectSeries(seriesIndex, () =>
					{
						UIManager.GetInstance().OnReadyViewScene(true);
					});
				}));
		}));
	}

	private List<int> GetSeriesIdList()
	{
		return Data.SleevePurchaseInfo.seriesList.ConvertAll((SleeveSeriesPurchaseInfo info) => info.series_id);
	}

	private Dictionary<int, BaseSeriesData> GetSeriesDataDictionary()
	{
		// Copies the master entries so they are typed as BaseSeriesData; the keys come from a
		// dictionary, so Add never meets a duplicate.
		Dictionary<int, BaseSeriesData> dic = new Dictionary<int, BaseSeriesData>();
		foreach(var elem in Data.Master.SleeveSeriesIdDic)
		{
			dic.Add(elem.Key, elem.Value);
		}
		return dic;
	}

	private void BackToMyPage()
	{
		var param = new UIManager.ChangeViewSceneParam();
		param.NotWait();
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
	}

	protected override void onOpen()
	{
		base.onOpen();
		// Reset so that each open starts with an empty list before the images load.
		_loadedResourceList = new List<string>();
		StartGetSleeveInfo(OnSleeveInfoRequestFinished);
	}

	protected override void onClose()
	{
		base.onClose();
		if (_loadCardResource != null)
		{
			// Releases the card assets gathered by loadRewards; the pooled objects in _cardPool
			// are not cleared here.
			ResourcesManager.RemoveAssetGroup(_loadCardResource);
			_loadCardResource.Clear();
		}
	}

	public override void assetBundleEnd()
	{
		// StartCoroutine only runs WaitForSetup up to its first yield, so base.assetBundleEnd is
		// called without waiting for IS_LOAD_ALLDONE.
		StartCoroutine(WaitForSetup());
		base.assetBundleEnd();
	}

	IEnumerator WaitForSetup()
	{
		while (!Global.IS_LOAD_ALLDONE)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Overload passed to the drumroll as the selection callback; it runs no completion action.
	/// </summary>
	private void onSelectSeries(int seriesIndex)
	{
		onSelectSeries(seriesIndex, null);
	}

	private void onSelectSeries(int seriesIndex, Action onFinish)
	{
		// 選択したシリーズの情報
		var seriesInfo = Data.SleevePurchaseInfo.seriesList[seriesIndex];
		_selectSeriesInfo = seriesInfo;

		// シリーズロゴ画像とb文章を切り替える
		_titleLogoTexture.mainTexture = _seriesTitleImageList[seriesIndex];
		_labelSeriesDescription.text = Data.Master.SleeveSeriesIdDic[seriesInfo.series_id].Introduction;

		// _cacheSeriesIdList and _cacheRefCountList are parallel lists, so the same index gives a
		// series and its reference count.
		int cacheIndex = _cacheSeriesIdList.IndexOf(seriesInfo.series_id);
		if (cacheIndex != -1)
		{
			// リソースロード済みなので参照数を増やしてスクロールリストを切り替える
			_cacheRefCountList[cacheIndex]++;
			ResetProductListScroll(seriesInfo.productList.Count);
			onFinish.Call();
		}
		else
		{
			// キャッシュがいっぱいか？
			if (_cacheSeriesIdList.Count >= 4)
			{
				// 参照数が最も小さいキャッシュを削除する
				int minRefCount = _cacheRefCountList[0];
				int minRefCountCacheIndex = 0;
				for (int i = 1; i < _cacheRefCountList.Count; i++)
				{
					if (minRefCount <= _cacheRefCountList[i])
					{
						continue;
					}
					minRefCount = _cacheRefCountList[i];
					minRefCountCacheIndex = i;
				}
				DeleteCacheSeriesByCashIndex(minRefCountCacheIndex);
			}

			// 必要となるリソースの読み込みを開始する
			List<ShopCommonRewardInfo> listRewardInfo = new List<ShopCommonRewardInfo>();
			seriesInfo.productList.ForEach(
				(SleeveProductInfo s) =>
				{
					listRewardInfo.AddRange(s.rewardInfoList);
				});

			// The series joins the cache only when its load completes, so selecting it again
			// during the load starts a second load.
			StartCoroutine(loadRewards(listRewardInfo, () =>
			{
				// 今見てるリストと違ってたら更新しない。ここに到達する頃にはキャッシュに乗っているので、次選択されたら更新する
				if (_selectSeriesInfo == seriesInfo)
				{
					ResetProductListScroll(seriesInfo.productList.Count);
				}
				_cacheSeriesIdList.Add(seriesInfo.series_id);
				_cacheRefCountList.Add(1);
				onFinish.Call();
			}));
		}
	}

	/// <summary>
	/// Rebuilds the reward image paths for the cached series from the current seriesList and
	/// releases that group. If the series is no longer listed, an empty group is released and only
	/// the cache entry is dropped. Both parallel lists are trimmed at the same index to keep them
	/// aligned.
	/// </summary>
	private void DeleteCacheSeriesByCashIndex(int cacheIndex)
	{
		List<string> listResource = new List<string>();
		SleeveSeriesPurchaseInfo series = Data.SleevePurchaseInfo.seriesList.Find(
			(SleeveSeriesPurchaseInfo m) => m.series_id == _cacheSeriesIdList[cacheIndex]);
		if (series != null)
		{
			series.productList.ForEach((SleeveProductInfo product) =>
			{
				for(int i = 0; i < product.rewardInfoList.Count; ++i)
				{
					listResource.Add(ShopCommonUtility.GetRewardImagePath(product.rewardInfoList[i]));
				}
			});
		}
		ResourcesManager.RemoveAssetGroup(listResource);
		_cacheSeriesIdList.RemoveAt(cacheIndex);
		_cacheRefCountList.RemoveAt(cacheIndex);
		for (int i = 0; i < listResource.Count; i++)
		{
			_cacheResourceList.Remove(listResource[i]);
		}
	}

	private IEnumerator loadRewards(List<ShopCommonRewardInfo> listRewardInfo, Action callBack = null)
	{
		// The loading overlay stays up until the asset group has loaded.
		UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
		List<string> listResource = new List<string>();
		//Cardアイテムのリスト
		List<int> Card2DList = new List<int>();

		for (int j = 0; j < listRewardInfo.Count; j++)
		{
			var rewardInfo = listRewardInfo[j];
			listResource.Add(ShopCommonUtility.GetRewardImagePath(listRewardInfo[j]));
			if(rewardInfo.Type == (long)NetworkTaskDefine.RewardType.CARD)
			{
				Card2DList.Add((int)rewardInfo.UserGoodsId);
			}

			// スリーブ画像のパスも取得する
			long sleeveId = ResourcesManager.GetExistingSleeveId(listRewardInfo[j].UserGoodsId);
			Sleeve sleeve = Data.Master.SleeveMgr.Get(sleeveId);
			if (sleeve.IsPremiumSleeve)
			{
				UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref listResource, sleeve);
			}
		}

		//カードデータから、カードオブジェクトを呼んでおく
		UIManager.GetInstance().CardLoadSelect(null, Card2DList, gameObject.layer, true, () =>
		{
			_loadCardResource.AddRange(ResourcesManager.CardListAssetPathList);
			ResourcesManager.CardListAssetPathList.Clear();
			foreach (UIBase_CardManager.CardObjData tempCardObjData in UIManager.GetInstance().getCardList2DObjs())
			{
				tempCardObjData.CardObj.SetActive(false);
				_cardPool[tempCardObjData.ids] = tempCardObjData;
			}
		}, false, CardMaster.CardMasterId.Default);
		
		yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(listResource, null, true));

		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		//読み込んだ事を記録しておく処理と消す処理
		for (int i = 0; i < listResource.Count; i++)
		{
			_cacheResourceList.Add(listResource[i]);
		}
		callBack.Call();
	}


	/// <summary>
	/// Fills a plate for realIndex; any index outside the selected series' product list, including
	/// -1, hides the plate. The buy button is an EventDelegate bound by name to onPushBuyButton,
	/// with the plate as its argument.
	/// </summary>
	protected override void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if(_selectSeriesInfo == null)
		{
			return;
		}

		if(realIndex < _selectSeriesInfo.productList.Count && realIndex >= 0)
		{
			go.SetActive(true);
			var plate = go.GetComponent<CardSleevePlate>();
			var buttonFunc = new EventDelegate(this, "onPushBuyButton");
			buttonFunc.parameters[0].value = plate;
			plate.SetData(_selectSeriesInfo.productList[realIndex], _cardPool, buttonFunc, () => _onTapSleeveImage(plate));
		}
		else
		{
			go.SetActive(false);
		}
	}

	private void _onTapSleeveImage(CardSleevePlate sleevePlate)
	{
		if(_dialogProductDetail != null)
		{
			return;
		}

		_dialogProductDetail = UIManager.GetInstance().CreateDialogClose(false, false);
		_dialogProductDetail.SetSize(DialogBase.Size.M);
		_dialogProductDetail.SetTitleLabel(Data.SystemText.Get("Dia_BuySleeve_003_Title"));
		_dialogProductDetail.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		_dialogProductDetail.SetLayer("Loading");
		var sleeveDetailWindow = Instantiate(_PrefabDialogSleeveDetail).GetComponent<CardSleeveDetailWindow>();
		_dialogProductDetail.SetObj(sleeveDetailWindow.gameObject);
		sleeveDetailWindow.SetData(sleevePlate.ProductInfo, _cardPool);
	}

	private void onPushBuyButton(CardSleevePlate sleevePlate)
	{
		// The plate is kept so that _ReloadSleeveInfo can refresh it after the purchase.
		_selectPlate = sleevePlate;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		createSleeveSelectBuyMeansDialog(sleevePlate.ProductInfo);
	}

	private void createSleeveSelectBuyMeansDialog(SleeveProductInfo productInfo)
	{
		if (_dialogSelectBuyMeans != null)
		{
			return;
		}
		//スリーブ選択ダイアログ作成
		_dialogSelectBuyMeans = UIManager.GetInstance().CreateDialogClose(false, false);
		_dialogSelectBuyMeans.SetSize(DialogBase.Size.M);
		_dialogSelectBuyMeans.SetTitleLabel(Data.SystemText.Get("Dia_BuySleeve_001_Title"));
		_dialogSelectBuyMeans.SetReturnMsg(null, "", "", "", "");
		_dialogSelectBuyMeans.SetLayer("Loading");
		Action onCrystalButton = null;
		Action onRupyButton = null;
		// Free products get a single OK button that buys directly. Paid products get crystal and
		// rupy actions, each of which opens a confirm popup.
		if (productInfo.saleInfo.isFree)
		{
			_dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			_dialogSelectBuyMeans.SetButtonText(Data.SystemText.Get("Shop_0082"));
			_dialogSelectBuyMeans.onPushButton1 = () =>
			{
				StartBuySleeve(ShopCommonUtility.SalesType.free, productInfo);
			};
		}
		else
		{
			_dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.NONE);
			onCrystalButton = () =>
			{
				createPurchaseConfirmDialog(productInfo, ShopCommonUtility.SalesType.crystal);
			};
			onRupyButton = () =>
			{
				createPurchaseConfirmDialog(productInfo, ShopCommonUtility.SalesType.rupy);
			};
		}
		var menu = Instantiate(SleevePurchaseDialog).GetComponent<CardSleeveSelectBuyMeansDialog>();
		_dialogSelectBuyMeans.SetObj(menu.gameObject);
		menu.Init(productInfo, _dialogSelectBuyMeans, _cardPool, onCrystalButton, onRupyButton);
	}

	private void createPurchaseConfirmDialog(SleeveProductInfo productInfo, ShopCommonUtility.SalesType costType)
	{
		if (_dialogPurchaseConfirm != null)
		{
			return;
		}

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// IsHaveEnoughCost is given a shortage action that opens a single crystal shortage popup;
		// the confirm popup is created only when it returns true.
		if (ShopCommonUtility.IsHaveEnoughCost(productInfo.saleInfo, costType, () =>
		{
			if (_dialogCrystalShortage == null)
			{
				_dialogCrystalShortage = ShopCommonUtility.CreateCrystalShortagePopup();
			}
			}))
		{
			_dialogPurchaseConfirm = ShopCommonUtility.CreatePurchaseConfirmPopup(productInfo.saleInfo, costType, _PrefabDialogPurchaseConfirm,
				() =>
				{
					StartBuySleeve(costType, productInfo);
				});
			_dialogPurchaseConfirm.SetTitleLabel(Data.SystemText.Get("Dia_BuySleeve_001_Title"));
		}
	}
	private void StartBuySleeve(ShopCommonUtility.SalesType costType, SleeveProductInfo productInfo)
	{
		// サーバとの通信実行中は何もさせない
		if (_isBuyConnect)
		{
			return;
		}
		_isBuyConnect = true;
		_purchaseProductInfo = productInfo;

		UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
		SleeveBuyTask task = new SleeveBuyTask();
		// The series id comes from _selectSeriesInfo, the series currently selected, not from the
		// product.
		task.SetParameter(_selectSeriesInfo.series_id, productInfo.product_id, costType);
		StartCoroutine(NetworkManager.Connect(task, onSuccessPurchase, _OnFailurePurchase, _OnResultCodeError));
	}

	private void _OnFailurePurchase(ResultCode code)
	{
		_isBuyConnect = false;
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
	}
	private void _OnResultCodeError(int code)
	{
		// For code 110 this method neither clears _isBuyConnect nor closes the loading overlay.
		if(code == 110)
		{
			return;
		}

		_isBuyConnect = false;
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		// After other result-code errors the info is fetched again, so the page reflects the
		// server's current state.
		_ReloadSleeveInfo();
	}

	private void onSuccessPurchase(ResultCode code)
	{
		_isBuyConnect = false;
		MyPageMenu.Instance.UpdateCrystalCount();
		MyPageMenu.Instance.UpdateRupyCount();

		// 次回表示前に作成したシリーズにするため予約しておく
		PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_SLEEVE_SERIES_ID, _selectSeriesInfo.series_id);

		// Newlines are stripped from the product name before the success popup shows it.
		if (_purchaseProductInfo.saleInfo.name != null)
		{
			ShopCommonUtility.CreatePurchaseSuccess(_purchaseProductInfo.saleInfo.name.Replace("\n", ""));
		}

		// 情報を再取得し、差分判定して更新する
		_ReloadSleeveInfo();
	}

	private void _ReloadSleeveInfo()
	{
		// 対象シーズン検出用の変数
		List<SleeveSeriesPurchaseInfo> oldSeriesList = new List<SleeveSeriesPurchaseInfo>(Data.SleevePurchaseInfo.seriesList);
		StartGetSleeveInfo((error)=>
		{
			// スリーブ個数に変化を受けたかのフラグ
			bool changeSleeveCount = false;

			// シリーズの再表示をする
			List<SleeveSeriesPurchaseInfo> seriesList = Data.SleevePurchaseInfo.seriesList;
			// changeSleeveCount becomes true when any position holds a different series id or the
			// count changes. Example: old [5,4] and new [6,5,4] differ at position 0 and in count.
			for(int i = 0; i < seriesList.Count; ++i)
			{
				// シリーズ数に変化があった場合のチェック
				if(i >= oldSeriesList.Count)
				{
					changeSleeveCount = true;
				}
				else if(oldSeriesList[i].series_id != seriesList[i].series_id)
				{
					changeSleeveCount = true;
				}
				if(seriesList[i].series_id == _selectSeriesInfo.series_id)
				{
					// 購入したものが選ばれたものならそれを再表示する
					if(_selectPlate.ProductInfo.product_id == _purchaseProductInfo.product_id)
					{
						_selectSeriesInfo = seriesList[i];
						var prodIndex = _selectSeriesInfo.productList.FindIndex((p)=>p.product_id == _selectPlate.ProductInfo.product_id);
						OnInitializeItem(_selectPlate.gameObject, 0, prodIndex);
					}
					// 手前のシリーズも再表示するため通知する
					else
					{
						onSelectSeries(i);
					}
				}
			}
			// スリーブ数に変化があった場合の再チェック
			if(oldSeriesList.Count != seriesList.Count)
			{
				changeSleeveCount = true;
			}

			// Cleared so that the next purchase starts from a fresh selection.
			_purchaseProductInfo = null;
			_selectPlate = null;
			// スリーブ数が増えていた場合は引き抜きのリストも更新する
			if(changeSleeveCount)
			{
				var seriesIdList = GetSeriesIdList();
				var seriesDataDic = GetSeriesDataDictionary();
				StartCoroutine(loadSeriesImages(Cute.ResourcesManager.AssetLoadPathType.ShopSleeve, seriesIdList, seriesDataDic, () =>
				{
					var newSeriesList = Data.SleevePurchaseInfo.seriesList;
					var drumrollList = _drumrollSeriesImageList.Select((tex, index) => new ShopDrumrollScrollManager.DrumrollItem(tex, newSeriesList[index].IsNew)).ToList();
					StartCoroutine(m_drumrollManager.CreateDrumrollScroll_Coroutine(drumrollList, DEFAULT_INDEX, onSelectSeries, ()=>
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
