/*
 * Runs purchases through Steam from one persistent component. It fetches the server item list,
 * asks the server whether a purchase may start, and after a refund warning sends a
 * SteamMicroTxnInitTask. Steam's authorization callback is pumped by SteamAPI.RunCallbacks in each
 * Update and triggers the finish request, which shows the result popup and raises
 * ConsumePurchaseSucceeded. purchaceFinish sends the same finish request without Steam order data.
 * No in-progress flag is kept, so nothing blocks a second purchaceStart.
 */
using System;
using System.Collections.Generic;
using Cute;
using NetworkTask = Cute.NetworkTask;
using static Cute.Toolbox;
using UnityEngine;
using Steamworks;
using Wizard;

public class PaymentPC : PaymentBase
{
	private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
	/// <summary>
	/// initialize and finalize set these to null, so listeners must subscribe after initialize.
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
	/// Set by purchaceStart and read by the Steam authorization callback, so it names the last
	/// product started.
	/// </summary>
	public string selectedStoreProductId;
	/// <summary>
	/// Held in a field so the Steam callback registration stays referenced for the life of the
	/// component.
	/// </summary>
	protected Callback<MicroTxnAuthorizationResponse_t> m_MicroTxnAuthorizationResponse;

	private void Awake()
	{
		if (paymentUI == null)
		{
			paymentUI = new PaymentUI();
		}

		m_MicroTxnAuthorizationResponse = Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
	}
	
	/// <summary>
	/// Only authorized transactions are finished; a denied one gets no response here. The app id
	/// and order id are sent to the server as strings.
	/// </summary>
	private void OnMicroTxnAuthorizationResponse(MicroTxnAuthorizationResponse_t pCallback)
	{
		if(Convert.ToBoolean(pCallback.m_bAuthorized))
		{
			PaymentPCFinishTask task = new PaymentPCFinishTask();
			task.SetParameter(selectedStoreProductId,pCallback.m_unAppID.ToString(),pCallback.m_ulOrderID.ToString());

			
			StartCoroutine(NetworkManager.Connect( task, 
				(NetworkTask.ResultCode code) => {
					string productName = "";
					ProductNameList.TryGetValue(selectedStoreProductId, out productName);
					
					// The ProductIsSpecialShop indexer throws KeyNotFoundException for a product
					// it lacks; special-shop products skip the default popup.
					if(!ProductIsSpecialShop[selectedStoreProductId]){
						paymentUI.PurchaseFinished (productName, 0 ,0);
					}

					if(this.ConsumePurchaseSucceeded != null){
						this.ConsumePurchaseSucceeded();
					}
				},
				paymentUI.PurchaseFailedPC,
		        null,
		        
		        true, false,true, true));
		}
    	
	}

	private void Update()
	{
		if (isCountTime)
		{
			checkTimeOut();
		}
		
		// Steam delivers callbacks, including the authorization response, only while RunCallbacks
		// is pumped, so it is called every frame.
		SteamAPI.RunCallbacks();
	}

	private static PaymentPC instance;
	public static PaymentPC GetInstance()
	{
		
		if (instance == null)
		{
			GameObject obj = new GameObject("PaymentPC");
			GameObject.DontDestroyOnLoad(obj);
			instance = obj.AddComponent<PaymentPC>();
		}
		return instance;
	}

	private void OnItemListFailure(NetworkTask.ResultCode code)
	{
		Debug.LogError("OnItemListFailure" + code.ToString());
        Debug.LogError("プロダクトIDリストリクエストが失敗しました。やり直してください。");
		if(ProductListFailed != null){
			ProductListFailed();
		}
	}

	private void OnItemListResultCodeError(int code)
	{
		Debug.LogError("OnItemListResultCodeError" + code.ToString());
		if(ProductListFailed != null){
			ProductListFailed();
		}
	}

	private void OnFinishResultCodeError(int resultCode)
	{
		Debug.LogError("OnFinishResultCodeError" + resultCode.ToString());
		Debug.LogError("チェック不正です。");
		if(purchaseFinishResultCodeErrorEvent != null){
			purchaseFinishResultCodeErrorEvent.Invoke(resultCode);
		}
	}

	/// <summary>
	/// Code 329 goes through the purchase alert dialog; transport failures are ignored here.
	/// </summary>
	public override void purchaceStart(string ProductId, bool isFromAlert = false)
	{
		// アラート再表示判断
		if (isFromAlert == false) {
			IsAlertAgree = false;
		}
		var isAlertOn = PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.PURCHASE_ALERT);
	
		PaymentPCStartTask task = new PaymentPCStartTask();
		task.SetParameter (ProductId, IsAlertAgree, isAlertOn);

		task.SkipAllCuteResultCodeCheckErrorPopup(); //チェック用の通信エラーの共通ポップアップを発生させない
		
		StartCoroutine(NetworkManager.Connect( task,
			(NetworkTask.ResultCode code) => {
				PurchasePC(ProductId, task);
			},
			(NetworkTask.ResultCode code) => {
				// Do Nothing.
			},
			(int code) => {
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
							CallPaymentStartFromAlert (ProductId);
						}), null,null,null);
					} else {
						CallPaymentStartFromAlert (ProductId);
					}
				}
				else {
					Cute.Toolbox.NetworkManager.NetworkUI.OpenCloseOnlyErrorPopUp( code );
				}
			},
		true, false,true, true));
		// Read later by OnMicroTxnAuthorizationResponse.
		selectedStoreProductId = ProductId;
	}
	
	/// <summary>
	/// The Steam transaction is requested only after the refund warning calls back. All of its
	/// handlers are null, so the outcome arrives only through the Steam authorization callback.
	/// </summary>
	private void PurchasePC(string ProductId, PaymentPCStartTask task){
		// 注意喚起
		
		RefundWarningDialog.Start(task.NeedRefundWarningType, () => {
			
			SteamMicroTxnInitTask steamInitTask = new SteamMicroTxnInitTask();
			steamInitTask.SetParameter(ProductId);
			
			StartCoroutine(NetworkManager.Connect( steamInitTask,
				null,
				null,
				null,
			true, false,true, true));
		});
	}
	
	/// <summary>
	/// Sends the finish request with empty app and order ids and without the timeout popup; success
	/// is handled the same way as in the Steam callback.
	/// </summary>
	public void purchaceFinish(string ProductId)
	{
		PaymentPCFinishTask task = new PaymentPCFinishTask();
		task.SetParameter(ProductId,"","");
		task.SkipCuteTimeOutPopup ();
		
		StartCoroutine(NetworkManager.Connect( task, 
		(NetworkTask.ResultCode code) => {
				//「成功時の処理」
				string productName = "";
				ProductNameList.TryGetValue(ProductId, out productName);

				if(!ProductIsSpecialShop[ProductId]){
					paymentUI.PurchaseFinished (productName, 0 ,0);
				}

				if(this.ConsumePurchaseSucceeded != null){
					this.ConsumePurchaseSucceeded();
				}
			},
			paymentUI.PurchaseFailedPC,
	        null,
	        
	        true, false,true, true));
	}

	/// <summary>
	/// Success raises ProductListSucceeded directly, with no store price query, and nothing here
	/// fills the price maps.
	/// </summary>
	public  void initialize()
	{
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
		ProductEndTime = new Dictionary<string, string>();
		PaymentPCItemListTask task = new PaymentPCItemListTask();
		StartCoroutine(NetworkManager.Connect( task,
			(NetworkTask.ResultCode resultCode) => {
				// 成功時の処理
				if(this.ProductListSucceeded != null){
					this.ProductListSucceeded();
				}
			},
			// 失敗時の処理
			OnItemListFailure,
		// 通信は成功したが、サーバー側からのエラーの場合
			OnItemListResultCodeError,
		        
		        true, false, true, true));
	}

	/// <summary>
	/// Drops the subscribers and shuts down Payment; the catalog maps are kept.
	/// </summary>
	public  void finalize()
	{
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
	private float timer = 0;
	public void StartTimeCount(){
		isCountTime = true;
	}
	public void StopTimeCount(){
		isCountTime = false;
		timer = 0;
	}
	/// <summary>
	/// While counting, shows the purchase timeout every 30 s; there is no product-list variant.
	/// </summary>
	private void checkTimeOut()
	{
		timer += Time.deltaTime;
		if (timer >= 30f) {
			timer = 0;
			paymentUI.StopLoading();
			paymentUI.PurchaseTimeOut("", "", DialogBase.Size.M);
		}
	}
}
