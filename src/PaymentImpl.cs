/*
 * Runs in-app purchases through the Payment plugin from one persistent component. initialize
 * fetches the server item list and then starts the plugin with this object as its callback; when
 * the plugin is ready, the store is asked for prices, which fill the price maps and raise
 * ProductListSucceeded. purchaceStart asks the server whether the purchase may start and then
 * hands the product to the store. Store results arrive through the IPaymentCallback methods, which
 * forward to the ev* handlers. inProcessingPurchaseTransaction blocks overlapping purchases until
 * an outcome handler clears it, and a 30-second timer driven by Update shows timeout dialogs.
 */
using System;
using System.Collections.Generic;
using Cute;
using NetworkTask = Cute.NetworkTask;
using static Cute.Toolbox;
// using Cute.Payment;  (no such namespace; nothing here used it)
using UnityEngine;
using Wizard;

/// <summary>
/// Get this component through GetInstance; Awake does not set the static instance, so a copy added
/// by hand never becomes the shared one.
/// </summary>
public class PaymentImpl : PaymentBase, IPaymentCallback
{
	private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
	/// <summary>
	/// Records the screen the purchase flow started from; checkTimeOut shows the product-list
	/// timeout dialog only when this is SHOP_PLUS.
	/// </summary>
	public enum PaymentOriginalScreen
	{
		SHOP_PLUS,
		MYPAGE,
		NONE
	};

	/// <summary>
	/// initialize and finalize set all of these subscriber lists to null, so listeners must
	/// subscribe after initialize has been called.
	/// </summary>
	public event Action ProductListSucceeded;
	public event Action ProductListFailed;
	public event Action<string> FinishFailureEvent;
	public event Action<NetworkTask.ResultCode> purchaseFinishSuccessEvent;
	public event Action<NetworkTask.ResultCode> purchaseFinishHttpErrorEvent;
	public event Action<int> purchaseFinishResultCodeErrorEvent;
	public event Action purchaseRetryResultEvent;
	public event Action ConsumePurchaseSucceeded;

	public PaymentUI paymentUI{ get; private set; }
	/// <summary>
	/// Both are set from the currencyCode of the last SKU in evGetProductListSucceeded, and the
	/// country code is also saved as the region code when it is non-empty.
	/// </summary>
	public string StoreProductCountryCode { get; private set; }
	public string StoreProductCurrencyCode { get; private set; }
	public bool IsRefundedReceipt { get; private set; }

    /// <summary>
    /// initialize resets this to empty, and the store is queried with whatever ids it holds when
    /// the plugin reports that initialization succeeded.
    /// </summary>
    public List<string> ProductIdList;
	public List<string> IdList;
	public Dictionary<string, string> ProductPriceList;
	public Dictionary<string, string> FormatProductPriceList;
	public Dictionary<string, string> ProductNameList;
	public Dictionary<string, string> ProductTextList;
	public Dictionary<string, string> ProductPurchaseLimitList;
	public Dictionary<string, string> ProductPurchaseNumberList;
	public Dictionary<string, string> ProductCsvIdList;
	public Dictionary<string, string> ProductImageNameList;
	public Dictionary<string, bool> ProductIsSpecialShop;
	public Dictionary<string, int> ProductCurrentPurchaseCount;
	public Dictionary<string, int> ProductPurchaseLimitCount;
	public Dictionary<string, string> ProductEndTime;
    /// <summary>
    /// Dedup state for sendPaymentErrorLog: the time, method and message of the last log actually
    /// written, plus how many identical calls have been suppressed since.
    /// </summary>
    private long lastLogTimeTicks = System.DateTime.Now.Ticks;
	private string lastErrorMethod;
	private string lastErrorMessage;
	private int sameLogCount = 0;
	public PaymentOriginalScreen PaymentFromScreen;
	public List<PaymentSkuInfo> skuInfos;
	/// <summary>
	/// Filled by evPurchaseSucceeded and cleared by evConsumePurchaseSucceeded; OnFinishSuccess
	/// consumes every entry in one call.
	/// </summary>
	public List<PaymentPurchase> lastSucceededPurchases = new List<PaymentPurchase>();
	public string selectedStoreProductId;
	public int resumePurchaseTransactionCount;
	/// <summary>
	/// While true, evGetProductListSucceeded leaves the loading indicator running.
	/// </summary>
	public bool inProcessingResumePurchaseTransaction;
	/// <summary>
	/// Guards against overlapping purchases: purchaceStart sets it, the failure, cancel and consume
	/// handlers and finalize clear it, and initialize refuses to run while it is set.
	/// </summary>
	public bool inProcessingPurchaseTransaction;
	public bool isPaymentListErrorDialogOpen;

	/// <summary>
	/// Both are reset by each purchaceStart. Success stops evPurchaseFailed's cancel callback from
	/// showing a failure, and cancel lets only the first failure of a purchase send a cancel task.
	/// </summary>
	private bool _receivePaymentSuccess;
	private bool _receivePaymentCancel;

	/// <summary>
	/// Handlers call paymentUI without a null check, so it has to exist before any callback
	/// arrives.
	/// </summary>
	private void Awake()
	{
		if (paymentUI == null)
		{
			paymentUI = new PaymentUI();
		}
	}
	
	private void Update()
	{
		if (isCountTime)
		{
			checkTimeOut();
		}
	}

	/// <summary>
	/// Created lazily on a new GameObject that survives scene loads, so the one component outlives
	/// scene changes and keeps running its coroutines.
	/// </summary>
	private static PaymentImpl instance;
	public static PaymentImpl GetInstance()
	{
		
		if (instance == null)
		{
			GameObject obj = new GameObject("PaymentImpl");
			GameObject.DontDestroyOnLoad(obj);
			instance = obj.AddComponent<PaymentImpl>();
		}
		return instance;
	}

	/// <summary>
	/// Both item-list error paths, transport failure and server result code, end in
	/// ProductListFailed, so listeners handle them the same way.
	/// </summary>
	private void OnItemListFailure(NetworkTask.ResultCode code)
	{
		Debug.LogError("OnItemListFailure" + code.ToString());
        Debug.LogError("プロダクトIDリストリクエストが失敗しました。やり直してください。");

        this.ProductListFailed.Call ();
	}

	private void OnItemListResultCodeError(int code)
	{
		Debug.LogError("OnItemListResultCodeError" + code.ToString());

        this.ProductListFailed.Call ();
	}

	/// <summary>
	/// Consumes all accumulated purchases at once, taking the order id from the first one only. Two
	/// purchases give a two-element id array and the first order id; with none, an empty array and
	/// an empty string are sent.
	/// </summary>
	private void OnFinishSuccess(NetworkTask.ResultCode code)
	{
		string[] productIds = new string[lastSucceededPurchases.Count];
		for (int i = 0; i < lastSucceededPurchases.Count; i++)
		{
			productIds[i] = lastSucceededPurchases[i].getProductId();
		}
		string orderId = (lastSucceededPurchases.Count > 0) ? lastSucceededPurchases[0].getOrderId() : "";
		Payment.consumePurchase(productIds, orderId);
	}

	/// <summary>
	/// Ends the transaction on an HTTP failure after stopping the indicator and passes the result
	/// code to listeners; OnFinishResultCodeError does the same for a server result code.
	/// </summary>
	private void OnFinishFailure(NetworkTask.ResultCode code)
	{
		paymentUI.StopLoading ();
		Debug.LogError("OnFinishFailure:" + code.ToString());
		if(purchaseFinishHttpErrorEvent != null){
			purchaseFinishHttpErrorEvent.Invoke(code);
		}
		inProcessingPurchaseTransaction = false;
	}

	private void OnFinishResultCodeError(int resultCode)
	{
		paymentUI.StopLoading ();
		Debug.LogError("OnFinishResultCodeError" + resultCode.ToString());
		Debug.LogError("チェック不正です。");
		if(purchaseFinishResultCodeErrorEvent != null){
			purchaseFinishResultCodeErrorEvent.Invoke(resultCode);
		}
		inProcessingPurchaseTransaction = false;
	}

	#region 購入時の残留決済から起動した場合

	// 購入時残留決済リストダイアログを表示中に再決済開始時注意喚起ダイアログがキャンセルされたときに呼ばれる。
	// 再決済できないので、inProcessingPurchaseTransactionをfalseに戻す。
	public void OnPaymentCancelByRefundWarningDialog()
	{
		this.inProcessingPurchaseTransaction = false;
	}

	#endregion
	#region IPaymentCallback の実装

	/// <summary>
	/// Each plugin callback forwards to its ev* handler. Integer codes are joined to the message,
	/// so 3 and "timeout" become "3:timeout".
	/// </summary>
	public void OnInitializeSucceeded ()
	{
		this.evInitializeSucceeded ();
	}

	public void OnInitializeFailed (int errorCode, string errorMessage)
	{
		this.evInitializeFailed (errorMessage);
	}

	public void OnPurchaseFailed (string error)
	{
		this.evPurchaseFailed (error);
	}

	public void OnPurchaseFailed (int errorCode, string errorMessage)
	{
		this.evPurchaseFailed (errorCode + ":" + errorMessage);
	}

	/// <summary>
	/// The product, price and currency are dropped, and the cancel handler receives an empty
	/// string.
	/// </summary>
	public void OnPurchaseCancelled (string productId, string price, string currencyCode)
	{
		this.evPurchaseCancelled ("");
	}

	/// <summary>
	/// waitUnfinishedTransaction is not passed on.
	/// </summary>
	public void OnGetProductListSucceeded (List<PaymentSkuInfo> productInfo, bool waitUnfinishedTransaction)
	{
		this.evGetProductListSucceeded (productInfo);
	}

	public void OnGetProductListFailed (int errorCode, string errorMessage)
	{
		this.evGetProductListFailed (errorCode + ":" + errorMessage);
	}

	public void OnConsumePurchaseSucceeded ()
	{
		this.evConsumePurchaseSucceeded ();
	}

	public void OnConsumePurchaseFailed (int errorCode, string errorMessage)
	{
		this.evConsumePurchaseFailed (errorCode + ":" + errorMessage);
	}

	#endregion

	#region IPaymentCommonCallback の実装

	/// <summary>
	/// Second step of startup: once the plugin is ready, the store is queried for the ids in
	/// ProductIdList.
	/// </summary>
	public void evInitializeSucceeded ()
	{
		paymentUI.StopLoading ();

		Payment.getProductList (ProductIdList.ToArray ());
	}

	/// <summary>
	/// StopLoading runs before the battle check, so the indicator closes even when the failure is
	/// otherwise dropped.
	/// </summary>
	public void evInitializeFailed (string error)
	{
		paymentUI.StopLoading ();

		if (BattleManagerBase.GetIns () != null) {
			// 無視する。
			return;
		}

		this.sendPaymentErrorLog ("evInitializeFailed", error);

		this.ProductListFailed.Call ();
	}

	/// <summary>
	/// During a battle this returns before StopLoading, so the purchase is neither added to
	/// lastSucceededPurchases nor selected.
	/// </summary>
	public void evPurchaseSucceeded (PaymentPurchase purchase)
	{
		if (BattleManagerBase.GetIns () != null) {
			// 無視する。
			return;
		}

		paymentUI.StopLoading ();

		_receivePaymentSuccess = true;

		lastSucceededPurchases.Add (purchase);

		// Replaces the id set by purchaceStart with the store's id for the reported purchase.
		selectedStoreProductId = purchase.getProductId ();
	}

	/// <summary>
	/// Sends a PaymentCancelTask for the selected product once per purchase, then clears the
	/// transaction flag without waiting for that task.
	/// </summary>
	public void evPurchaseFailed (string error)
	{
		if (BattleManagerBase.GetIns () != null) {
			// 無視する。
			return;
		}

		paymentUI.StopLoading ();

		string message = paymentUI.GetText ("Shop_0072");

		// A repeated failure for the same purchase stops here; purchaceStart resets the flag for
		// the next purchase.
		if (_receivePaymentCancel) {
			return;
		}
		_receivePaymentCancel = true;

		PaymentCancelTask cancelTask = new PaymentCancelTask ();
		cancelTask.SetParameter (getSkuInfo (GetInstance ().selectedStoreProductId), error);
		StartCoroutine (NetworkManager.Connect (cancelTask, (NetworkTask.ResultCode code) => {

			// キャンセルエラー
			if (error.Contains ("Received a pending purchase of SKU:") == false) {
				// If a success arrived while the cancel task ran, no failure message is shown.
				if (_receivePaymentSuccess) {
					return;
				}

				// A FinishFailureEvent listener takes over the message; without one, the default
				// failure dialog is shown.
				if (FinishFailureEvent != null) {
					FinishFailureEvent (message);
				} else {
					paymentUI.PurchaseFailed ("", 0, 0);
				}
				return;
			}

			// その他
			return;

		}, (NetworkTask.ResultCode code) => {
			// GUI への反映不可能。
		}, (int code) => {
			Debug.LogError("OnPurchaseFailedCancelTaskResultCodeError" + code.ToString());
			// GUI への反映不可能。
		}, true, false, true, true));

		// Cleared as soon as the cancel task is started, so a new purchase can begin before that
		// server call completes.
		inProcessingPurchaseTransaction = false;
	}

	/// <summary>
	/// Unlike evPurchaseFailed, this has no battle or duplicate guard: each cancel sends a task
	/// and, on success, shows the cancel message.
	/// </summary>
	public void evPurchaseCancelled (string error)
	{
		paymentUI.StopLoading ();

		var message = paymentUI.GetText ("Shop_0073");

		PaymentCancelTask cancelTask = new PaymentCancelTask ();
		cancelTask.SetParameter (getSkuInfo (GetInstance ().selectedStoreProductId), error);
		StartCoroutine (NetworkManager.Connect (cancelTask, (NetworkTask.ResultCode code) => {

			if (FinishFailureEvent != null) {
				FinishFailureEvent (message);
			} else {
				paymentUI.PurchaseCancelled ("", 0, 0);
			}

		}, (NetworkTask.ResultCode code) => {
			// GUI への反映不可能。
		}, (int code) => {
			Debug.LogError("OnCancelResultCodeError" + code.ToString());
			// GUI への反映不可能。
		}, true, false, true, true));

		inProcessingPurchaseTransaction = false;
	}

	/// <summary>
	/// Rebuilds the price maps from the store list; Dictionary.Add throws if a productId appears
	/// twice. An empty list leaves both maps empty and the country and currency codes unchanged.
	/// </summary>
	public void evGetProductListSucceeded (System.Collections.Generic.List<PaymentSkuInfo> infos)
	{
		skuInfos = infos;
		string s = "アイテムリストを取得しました" + System.Environment.NewLine;
		ProductPriceList.Clear();
		FormatProductPriceList.Clear();

		int c = infos.Count;
		for (int i = 0; i < c; i++) {
			ProductPriceList.Add(infos[i].productId, infos[i].price);
			FormatProductPriceList.Add(infos[i].productId, infos[i].formattedPrice);
			StoreProductCountryCode = infos[i].currencyCode;
			StoreProductCurrencyCode = infos[i].currencyCode;
			if (!string.IsNullOrEmpty (StoreProductCountryCode)) {
				PlayerPrefsWrapper.SetValue (PlayerPrefsWrapper.CURRENT_REGION_CODE, StoreProductCountryCode);
			}
			s = s + " " + infos[i].title + " : " + infos[i].formattedPrice + System.Environment.NewLine;
		}

		if (!inProcessingResumePurchaseTransaction) {
			// 再決済リストのストアからアイテム情報を取得中はStopLoadingを呼ばない。
			// 理由：再決済リスト表示中のStopLoadingの呼出は、描画順に影響を与えてしまって、
			//       再決済リストの選択処理に支障があるので、無意味な呼び出しを行わないようにした。
			paymentUI.StopLoading ();
		}

		this.ProductListSucceeded.Call ();
	}

	/// <summary>
	/// As in evInitializeFailed, the indicator stops before the battle check, and the log goes
	/// through the one-minute dedup in sendPaymentErrorLog.
	/// </summary>
	public void evGetProductListFailed (string error)
	{
		paymentUI.StopLoading ();

		if (BattleManagerBase.GetIns () != null) {
			// 無視する。
			return;
		}

		this.sendPaymentErrorLog ("evGetProductListFailed", error);

		this.ProductListFailed.Call ();

		inProcessingPurchaseTransaction = false;
	}

	/// <summary>
	/// Clearing the list keeps the next consume from including these purchases again.
	/// </summary>
	public void evConsumePurchaseSucceeded ()
	{
		paymentUI.StopLoading ();
		
		lastSucceededPurchases.Clear();
		
		ConsumePurchaseSucceeded.Call ();

		inProcessingPurchaseTransaction = false;
	}

	/// <summary>
	/// After a failed consume, the purchases stay in lastSucceededPurchases.
	/// </summary>
	public void evConsumePurchaseFailed (string error)
	{
		paymentUI.StopLoading ();

		this.sendPaymentErrorLog ("evConsumePurchaseFailed", error);

		inProcessingPurchaseTransaction = false;
	}

	#endregion
	
	public void evConsumePurchaseSucceedediOS(){
	}

	// 購入完結時通信で返ってきたexAmountとexSumを、やり取りしやすい様に返す関数
	// これでポップアップも表示する
	public void TryToShowBuyResultPopUp(int amount, int sum, bool isRefundedReceipt = false)
	{
		IsRefundedReceipt = isRefundedReceipt;
		// A success listener replaces the default popup entirely, and then amount and sum go
		// unused. Without one, a product missing from ProductNameList yields a null name, because
		// TryGetValue overwrites the empty string.
		if(this.purchaseFinishSuccessEvent!=null){
			this.purchaseFinishSuccessEvent(NetworkTask.ResultCode.Success);
		}else{
			string productName = "";
			ProductNameList.TryGetValue(selectedStoreProductId, out productName);
			paymentUI.PurchaseFinished (productName, amount, sum, isRefundedReceipt);
		}
	}
	// 未消費決済のpurchase完了後の処理(ポップアップ表示)
	public void TryToShowBuyResultPopUpSecond(bool isRefundedReceipt = false)
	{
		// Always shows the default popup with zero amount and sum and then raises
		// purchaseRetryResultEvent; here listeners do not replace the popup.
		IsRefundedReceipt = isRefundedReceipt;
		string productName = "";
		ProductNameList.TryGetValue(selectedStoreProductId, out productName);
		paymentUI.PurchaseFinished (productName, 0, 0, isRefundedReceipt);

		if(this.purchaseRetryResultEvent !=null){
			this.purchaseRetryResultEvent();
		}
	}

	/// <summary>
	/// Asks the server whether the purchase may start, then hands the product to the store together
	/// with the refund-warning type the server returned. A call made while a transaction is open
	/// returns at once.
	/// </summary>
	public override void purchaceStart(string storeProductId, bool isFromAlert = false)
	{
		if(inProcessingPurchaseTransaction){
			return;
		}
		
		inProcessingPurchaseTransaction = true;

		// Per-purchase flags are reset so the outcomes of an earlier purchase do not affect this
		// one.
		_receivePaymentSuccess = false;
		_receivePaymentCancel = false;

		// アラート再表示判断
		var isAlertOn = PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.PURCHASE_ALERT);
		// A call that does not come from the alert dialog drops any earlier agreement.
		if (isFromAlert == false) {
			IsAlertAgree = false;
		}

		var task = new PaymentStartTask ();
		task.SetParameter (getSkuInfo (storeProductId), IsAlertAgree , isAlertOn);

		task.SkipAllCuteResultCodeCheckErrorPopup (); //チェック用の通信エラーの共通ポップアップを発生させない

		StartCoroutine (NetworkManager.Connect (
			task,
			(NetworkTask.ResultCode code) => {
				// 成功時の処理
				Payment.purchaseProduct (storeProductId, task.NeedRefundWarningType);
			},
			(NetworkTask.ResultCode code) => {
				inProcessingPurchaseTransaction = false;
			},
			(int code) => {
				// Cleared first so that a restart through purchaceStart from
				// CallPaymentStartFromAlert is not rejected by the guard.
				inProcessingPurchaseTransaction = false;
				if (code == 329) { // 警告表示条件に満たない場合。
					if (isAlertOn) { // 注意喚起の表示は必要な場合。

						var text = Data.SystemText;
						DialogBase dialog = UIManager.GetInstance ().CreateDialogClose (false, false);

						dialog.SetSize (DialogBase.Size.S);
						dialog.SetTitleLabel (text.Get ("ErrorHeader_0329"));
						dialog.SetText (text.Get ("Error_0329"), false);
						dialog.SetButtonText (text.Get ("Shop_0082"));
						dialog.SetFadeButtonEnabled (false);
						dialog.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
						dialog.SetPanelDepth (6000, false);
						dialog.SetPanelSortingOrder (2);
						dialog.SetButtonDelegate (new EventDelegate (delegate(){
							CallPaymentStartFromAlert (storeProductId);
						}), null,null,null);
					} else {
						CallPaymentStartFromAlert (storeProductId);
					}
				}
				else {
					// Any other server result code gets the generic close-only error popup.
					Cute.Toolbox.NetworkManager.NetworkUI.OpenCloseOnlyErrorPopUp( code );
				}
			},
			
		true, false, true, true)
		);
		// Cancel tasks and result popups look up the product by this id.
		selectedStoreProductId = storeProductId;
	}

	/// <summary>
	/// Does nothing while a purchase is open. Otherwise it drops all subscribers, empties the
	/// catalog maps and fetches the server item list; on success the plugin starts with this
	/// singleton as its callback, so OnInitializeSucceeded continues at evInitializeSucceeded.
	/// </summary>
	public void initialize ()
	{
		if(inProcessingPurchaseTransaction){
			return;
		}
		
		ProductListSucceeded = null;
		ProductListFailed = null;
		FinishFailureEvent = null;
		purchaseFinishSuccessEvent = null;
		purchaseFinishHttpErrorEvent = null;
		purchaseFinishResultCodeErrorEvent = null;
		purchaseRetryResultEvent = null;
		ConsumePurchaseSucceeded = null;
		ProductIdList = new List<string>();
		IdList = new List<string>();
		ProductNameList = new Dictionary<string, string>();
		ProductPriceList = new Dictionary<string, string>();
		FormatProductPriceList = new Dictionary<string, string>();
		ProductTextList = new Dictionary<string, string>();
		ProductPurchaseLimitList = new Dictionary<string, string>();
		ProductPurchaseNumberList = new Dictionary<string, string>();
		ProductCsvIdList = new Dictionary<string, string>();
		ProductImageNameList = new Dictionary<string, string>();
		ProductIsSpecialShop = new Dictionary<string, bool>();
		ProductCurrentPurchaseCount = new Dictionary<string, int>();
		ProductPurchaseLimitCount = new Dictionary<string, int>();
		lastSucceededPurchases = new List<PaymentPurchase>();
		ProductEndTime = new Dictionary<string, string>();
		PaymentItemListTask task = new PaymentItemListTask();

		StartCoroutine(NetworkManager.Connect( task,
			(NetworkTask.ResultCode resultCode) => {
				// 成功時の処理
				Payment.initialize(GetInstance(), "");
			},
			// 失敗時の処理
			OnItemListFailure,
		// 通信は成功したが、サーバー側からのエラーの場合
			OnItemListResultCodeError,
		        
		        true, false, true, true));
	}

	/// <summary>
	/// Unlike initialize, this runs even in the middle of a purchase. It clears the flags, counters
	/// and subscribers but keeps the catalog maps, then shuts the plugin down.
	/// </summary>
	public void finalize()
	{
		inProcessingPurchaseTransaction = false;
		inProcessingResumePurchaseTransaction = false;
		resumePurchaseTransactionCount = 0;
		ProductListSucceeded = null;
		ProductListFailed = null;
		FinishFailureEvent = null;
		purchaseFinishSuccessEvent = null;
		purchaseFinishHttpErrorEvent = null;
		purchaseFinishResultCodeErrorEvent = null;
		purchaseRetryResultEvent = null;
		ConsumePurchaseSucceeded = null;
		Payment.finalize();
	}

	private bool isCountTime = false;
	private bool isCountTimeForProductListInit = false;
	private float timer = 0;
	/// <summary>
	/// forProductListInit chooses which dialog checkTimeOut shows once 30 seconds have passed.
	/// </summary>
	public void StartTimeCount(bool forProductListInit = false){
		isCountTime = true;
		isCountTimeForProductListInit = forProductListInit;
	}
	public void StopTimeCount(){
		isCountTime = false;
		timer = 0;
	}
	/// <summary>
	/// Adds each frame's time; at 30 s it resets the timer and shows a dialog but keeps counting,
	/// so the dialog repeats every 30 s until StopTimeCount. Outside SHOP_PLUS, a product-list
	/// timeout only stops the indicator.
	/// </summary>
	private void checkTimeOut()
	{
		timer += Time.deltaTime;
		if (timer >= 30f) {
			timer = 0;
			paymentUI.StopLoading();
			if(isCountTimeForProductListInit){
				if(PaymentFromScreen == PaymentOriginalScreen.SHOP_PLUS){
					paymentUI.ProductListInitTimeOut ();
				}
			}else{
				paymentUI.PurchaseTimeOut("", "", DialogBase.Size.M);
			}
		}
	}

	/// <summary>
	/// Matches by product id in skuInfos, which evGetProductListSucceeded fills, and returns the
	/// element type's default when nothing matches.
	/// </summary>
	public PaymentSkuInfo getSkuInfo(PaymentPurchase purchase){
		return skuInfos.Find (x => x.productId == purchase.getProductId ());
	}

	public PaymentSkuInfo getSkuInfo(string productId){
		return skuInfos.Find (x => x.productId == productId);
	}

	/// <summary>
	/// True for ids that end in ".rew", such as "gem.rew".
	/// </summary>
	public bool isGoogleReward(string productId){
		return productId.EndsWith (".rew");
	}

	/// <summary>
    /// Sends the payment error log.
    /// ただし、1分以内に、前回と全く同じ場合、返信回数だけ増やして、後で、初めての来たときに、ログを送信する。
    /// </summary>
    /// <param name="method">Method.</param>
    /// <param name="message">Message.</param>
	private void sendPaymentErrorLog(string method, string message)
	{
		var ticks = System.DateTime.Now.Ticks;
		// 600000000 ticks of 100 ns each is 60 s, counted from the last log written, because
		// suppressed calls leave lastLogTimeTicks alone. The same pair at 0 s, 20 s and 70 s
		// writes one log, suppresses one call, and at 70 s writes again with the prefix "same log
		// : 1".
		if (method == lastErrorMethod && message == lastErrorMessage && ticks - lastLogTimeTicks < 600000000L) { // 1分以内に、前回と全く同じ場合
			sameLogCount++; // まとめて送信
			return;
		}
		LocalLog.AccumulateTraceLog((sameLogCount > 0 ? "same log : " + sameLogCount  + "\n" : string.Empty) + "\n method:" + method + " message: " + message);
		lastLogTimeTicks = ticks;
		lastErrorMethod = method;
		lastErrorMessage = message;
		sameLogCount = 0;
	}
}
