/*
 * Runs the crystal shop dialog. Start fills the birthday texts, hides products at their purchase
 * limit, builds a buy button per remaining product, then opens the birthday panel if the stored
 * birthday is "0" or else the product list. Birthday entry flows from BirthInputOnChange through a
 * confirmation dialog and BirthUpdateTask to OnUpdateBirthFinished, which opens the list (after a
 * minor warning if IsChildCheckDialog says so) or calls OnFinishUpdateBirthday. Each buy button's
 * name holds its product index for the purchase dialog and PaymentPC.purchaceStart; PaymentPC's
 * success event rebuilds the buttons when a product hits its limit. Update polls
 * ScrollToProductId.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Wizard;
using Cute;

/// <summary>
/// クリスタル入手画面で商品の一覧を管理するクラス
/// </summary>
public class CreateItemList : MonoBehaviour
{
	#region レイヤー
	/// <summary>
	/// ItemListObj and BirthInputObj are the two panels; Start activates exactly one of them, and
	/// the birthday path later switches to the list.
	/// </summary>
	[SerializeField]
	private GameObject ItemListObj;     	//商品一覧を表示しているゲームオブジェクト
	[SerializeField]
	private GameObject BirthInputObj;		//生年月日入力画面のゲームオブジェクト
	#endregion
	[SerializeField]
	private NguiObjs BuyButtons;    		//商品購入ボタンプレファブ
	[SerializeField]
	private UIScrollView CrystalScrollView; //商品購入のスクロールビュー
	[SerializeField]
	private UIScrollBar ScrollBar;  		//スクロールバー
	[SerializeField]
	private GameObject ButtonBase;  		//商品購入ボタン達の置かれるボタンスペース
	[SerializeField]
	private GameObject OneButtonBase;  		//商品購入ボタン達の置かれるボタンスペース（英語用）
	[SerializeField]
	private UILabel BtnInfo0Label;			//一番上のボタンの説明ラベル
	[SerializeField]
	private UILabel BtnInfo1Label;			//一番下のボタンの説明ラベル
	[SerializeField]
	private UILabel OneButtonLabel;			//ただ一つのボタンの情報を表示するラベル（英語用）
	[SerializeField]
	private TweenAlpha ItemListWindowAlpha;	//商品一覧のアルファ
	[SerializeField]
	private TweenAlpha BirthWindowAlpha;	//生年月日入力のアルファ
	[SerializeField]
	private UILabel MyCrystalNumLabel;		//持ってるクリスタルナンバー
	[SerializeField]
	private GameObject BtnFundSettlementObj;//資金決済法に基づく表示のボタン
	[SerializeField]
	private GameObject BtnLegalObj;			//特定商取引法に基づく表示のボタン
	[SerializeField]
	private UILabel BirthLabel1;			//21人以上の子供は・・・
	[SerializeField]
	private UILabel BirthLabel2;			//生年月日を入力してください
	[SerializeField]
	private UILabel BirthAgeLabel;			//利用可能年齢が決められてるよ
	[SerializeField]
	private UILabel BirthLimitLabel;		//未成年の購入は制限されてるよ
	[SerializeField]
	private UILabel BirthPriceLabel;		//ゲーム上の価格は変わらないよ
	[SerializeField]
	private UILabel BirthWarnLabel;			//この情報は保存され、再入力できないよ
	[SerializeField]
	private UILabel InputExampleLabel;		//例「20120803」と入力する場所に表示するラベル
	[SerializeField]
	private UIInput UIInputObject;			//入力可能なUIオブジェクトへの参照
	/// <summary>
	/// Switched on while a scroll tween runs so input is blocked, and switched off again by
	/// DeactivateCollider when the tween completes.
	/// </summary>
	[SerializeField]
	private GameObject _noInputCollider;
    
    /// <summary>
    /// Server Unix time in seconds and Time.realtimeSinceStartup are used as a pair:
    /// IsChildCheckDialog adds the real time elapsed since the capture to the server time, and
    /// skips the age check while the server time is still 0.
    /// </summary>
    public static int BirthDayUpdateServerTime = 0;
	public static float BirthDayUpdateRealTime = 0.0f;
 
	/// <summary>
	/// Index into PaymentPC.ProductIdList of the pressed product, parsed from the button's name.
	/// </summary>
	private int ProductIndex;
	private NetworkManager networkManager = null;

	private DateTime NowTime;//現在時刻

	/// <summary>
	/// Buy buttons in display order; PaymentSuccessed destroys them before a rebuild because
	/// InitScrollView only adds new children.
	/// </summary>
	private List<NguiObjs> _itemObjectList;//商品欄のオブジェクト達
	[HideInInspector]
	public DialogBase ParentDialogBase;//親ダイアログ
	/// <summary>
	/// When true, closing the birthday success dialog calls OnFinishUpdateBirthday instead of
	/// opening the product list.
	/// </summary>
	public bool IsOnlyInputBirthday{ get; set; }//生年月日の入力のみを行うかどうか

	public Action OnFinishUpdateBirthday { get; set; }

	/// <summary>
	/// Length a birthday input must have: four year digits followed by two month digits, as read by
	/// the Substring calls.
	/// </summary>
	private const int BIRTH_DAY_NUMBER_DIGITS = 6;
	private const int CHILD_YEAR = 18;         //何歳以下を子供とするか
	private const int CRYSTAL_LIMIT_UNDER = 2500;//未成年のクリスタル購入単価下限
	private const int CRYSTAL_LIMIT_TOP = 5000; //未成年のクリスタル購入単価上限
	private const int EN_LIMIT_UNDER = 5000; //未成年のEn購入単価下限
	private const int EN_LIMIT_TOP = 10000; //未成年のEn購入単価上限
	private const int ERROR_WINDOW_DEPTH = 50;//エラーウィンドウ
	private const string DEFAULT_BIRTH_DAY = "0";//default値の生年月日
	/// <summary>
	/// Turns the six-digit input into year/month/15 so DateTime.TryParse gets a full date; the day
	/// is fixed.
	/// </summary>
	private const string FORMAT_CONVERT_DATE_BIRTH = "{0}/{1}/15";
	private const int NGUI_SEPARATOR = 0;//商品保護欄の仕切りを表示するInfoLabelのIndex
	private const int NGUI_ITEM_SPRITE = 0;//商品画像のSpriteIndex

	/// <summary>
	/// Set from outside to request a scroll to this product; CheckScrollToItem consumes it once the
	/// scroll view is active and then clears it.
	/// </summary>
	public string ScrollToProductId;//スクロール移動先の商品ID
	/// <summary>
	/// Scroll view position applied so far during a tween, so each tween update moves only by the
	/// difference.
	/// </summary>
	private Vector3 _lastScrollPosition;
	/// <summary>
	/// Extra upward shift, in local units, added to the scroll target.
	/// </summary>
	private const float SCROLL_OFFSET = 10f;
	private const float SCROLL_DELAY = 0f;
	private const float SCROLL_DELAY_LONG = 0f;
	private const float SCROLL_TIME = 0f;

	private static CreateItemList main;
	/// <summary>
	/// CreateItemList本体を取得する
	/// </summary>
	/// <returns>The instance.</returns>
	public static CreateItemList GetInstance()
	{
		return main;
	}
    
	void Start()
	{
		// Registers this instance for GetInstance; before Start runs, GetInstance returns whatever
		// was stored last.
		main = this;
		if (networkManager == null) {
			networkManager = Toolbox.NetworkManager;
		}
		Wizard.SystemText systemText = Wizard.Data.SystemText;
		PaymentPC paymentPC = PaymentPC.GetInstance();
		// PaymentPC's purchase success event drives PaymentSuccessed, which may rebuild the list.
		paymentPC.ConsumePurchaseSucceeded += PaymentSuccessed;//購入完了

		BirthLabel1.text = systemText.Get("Shop_0029");
		BirthLabel2.text = systemText.Get("Shop_0030");
		BirthAgeLabel.text = systemText.Get("Shop_0035") + "\n" + systemText.Get("Shop_0036") + "\n" + systemText.Get("Shop_0037");
		BirthLimitLabel.text = systemText.Get("Shop_0038")+ "\n" + systemText.Get("Shop_0038")+ "\n" + systemText.Get("Shop_0040");
		string formattedTextUnderLimitOfCrystalPrice;
		string formattedTextTopLimitOfCrystalPrice;
		// In the German region the price limits use de-de grouping, so 2500 becomes 2.500;
		// elsewhere N0 follows the current culture.
		if (Wizard.Data.SystemText.RegionCode == Global.LANG_TYPE.Ger.ToString()) {
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("de-de");
			formattedTextUnderLimitOfCrystalPrice = CRYSTAL_LIMIT_UNDER.ToString("N0", culture);
			formattedTextTopLimitOfCrystalPrice = CRYSTAL_LIMIT_TOP.ToString("N0", culture);
		} else {
			formattedTextUnderLimitOfCrystalPrice = string.Format("{0:N0}", CRYSTAL_LIMIT_UNDER);
			formattedTextTopLimitOfCrystalPrice = string.Format("{0:N0}", CRYSTAL_LIMIT_TOP);
		}
		// Both lines use the same text key, one with the lower and one with the upper limit
		// inserted.
		BirthPriceLabel.text = systemText.Get("Shop_0039", formattedTextUnderLimitOfCrystalPrice) + "\n" + systemText.Get("Shop_0039", formattedTextTopLimitOfCrystalPrice);
		BirthWarnLabel.text = systemText.Get("Shop_0031");
		InputExampleLabel.text = systemText.Get("Shop_0068");
		InputExampleLabel.gameObject.SetActive (true);

		// The first dialog button stays disabled until BirthInputOnChange sees six characters or
		// the list path re-enables it.
		ParentDialogBase.SetButtonDisable(true,false,false,false);

		//既に購入している商品のリストを取得
		Dictionary<string, string> productPurchaseLimitList = paymentPC.ProductPurchaseLimitList;
		Dictionary<string, string> productPurchaseNumberList = paymentPC.ProductPurchaseNumberList;
		Dictionary<string, string> productCsvIdList = paymentPC.ProductCsvIdList;

		//非表示リストをクリア
		_notDispItemList.Clear();
		//購入している商品の購入制限数が超えていたら非表示リストに追加
		if(productPurchaseNumberList.Count != 0)
		{

			// Keys of productCsvIdList are unused; each value is looked up in the count and limit
			// maps, and these values are what InitScrollView compares against.
			foreach(KeyValuePair<string, string> item in productCsvIdList)
			{
				// A product is hidden once its count reaches its limit: limit 1 and count 1 hides
				// it, limit 3 and count 2 keeps it. Both go through int.Parse, and the limit map
				// must hold every id that has a count.
				if(productPurchaseNumberList.ContainsKey(item.Value) && int.Parse(productPurchaseLimitList[item.Value]) <= int.Parse(productPurchaseNumberList[item.Value]))
				{
					_notDispItemList.Add(item.Value);
				}
			}
		}

		//リストの生成
		InitScrollView(_notDispItemList);
		UpdateCrystalCount();
		// Only the exact string "0" counts as not entered; in that case the list stays hidden
		// behind the birthday panel.
		if(IsBirthdayNotInput())
		{
			BirthInputObj.SetActive(true);
			BirthWindowAlpha.PlayForward();
		}
		else
		{
			ItemListObj.SetActive(true);
			ItemListWindowAlpha.PlayForward();
			ParentDialogBase.SetButtonLayout (DialogBase.ButtonLayout.CloseBtn);
			ParentDialogBase.SetButtonDisable(false,false,false,false);
			ParentDialogBase.onPushButton1 = () => {ParentDialogBase.Close (); };
			//ミニロードの消去
			UIManager.GetInstance ().closeInSceneCenterLoading (true, false);
			// Reset after the list becomes active so the view starts from its reset position with
			// the bar at 0.
			CrystalScrollView.ResetPosition();
			ScrollBar.value=0;
		}
	}
    //生年月日が未入力か確認
	public static bool IsBirthdayNotInput()
	{
        return (Wizard.PlayerStaticData.UserBirthDay == DEFAULT_BIRTH_DAY);
	}

	void Update(){

		// Polled every frame so a ScrollToProductId set later is handled as soon as the scroll
		// view is active.
		CheckScrollToItem(0f);

		// Placeholder handling runs only while the stored birthday is not six characters long.
		if (Wizard.PlayerStaticData.UserBirthDay.Length != BIRTH_DAY_NUMBER_DIGITS)
		{
			//UI表示の切り替え
			if(UIInputObject.isSelected == true)
			{
				// Hidden while the field has focus, and shown again only when focus is lost with
				// the field empty, so typed text is never covered.
				InputExampleLabel.gameObject.SetActive (false);
			}
			else
			{
				if(UIInputObject.value.Length == 0)
				{
					InputExampleLabel.gameObject.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// スクロールビューに項目を追加して初期化する
	/// </summary>
	/// <param name="inDeleteIdList">購入数上限に達しているアイテムのリスト</param>
	protected void InitScrollView(List<string> inDeleteIdList = null)
	{
		PaymentPC paymentPC = PaymentPC.GetInstance();
		List<string> productIdList = paymentPC.ProductIdList;
		Dictionary<string,string> productCsvIdList = paymentPC.ProductCsvIdList;
		Dictionary<string,string> productNameList = paymentPC.ProductNameList;
		Dictionary<string,string> productPriceList = paymentPC.FormatProductPriceList;
		Dictionary<string,string> productImageNameList = paymentPC.ProductImageNameList;
		Dictionary<string,bool> productSpecialShopNameList = paymentPC.ProductIsSpecialShop;//特別価格を表示するか否かを判定

		Wizard.SystemText typeWizardSystemText = Wizard.Data.SystemText;
		float itemHriht = 0;//商品画像一個の高さ
		float yPosition = 0;//スクロールビュー上の商品画像位置

		//重複購入数上限に達した商品を表示しないようにするための変数
		int notDuplicateCount = 0;
		// Buttons are created in ProductIdList order; skipped products leave part of the capacity
		// unused.
		_itemObjectList = new List<NguiObjs>(productIdList.Count);
		for (int i = 0 ; i < productIdList.Count ; i++)
		{
			string productId = productIdList[i] ;
	
			// inDeleteIdList holds CSV ids, so the product id is mapped through productCsvIdList
			// first. The next check also skips special-price products and those without a name or
			// price.
			if(inDeleteIdList != null && inDeleteIdList.Contains(productCsvIdList[productId]))
			{
				continue;
			}

			//特別価格の商品は表示しない
			//商品情報が揃っているか判定
			if(!productSpecialShopNameList[productId] && productNameList.ContainsKey(productId) && productPriceList.ContainsKey(productId))
			{
				//スクロールビュー内部に商品購入ボタンを生成
				NguiObjs item_controller = NGUITools.AddChild(CrystalScrollView.gameObject,BuyButtons.gameObject).GetComponent<NguiObjs>();
				// The button's name is set to i, the index into productIdList rather than the
				// visible position, so BuyCrystalButtonClickCallBack parses it back for
				// StartPaymentDialog.
				_itemObjectList.Add(item_controller);
				item_controller.gameObject.SetActive(true);
				//商品の名称情報をラベルに挿入
				item_controller.labels[0].text = productNameList[productId];
				//金額情報をラベルに挿入
				item_controller.labels[1].text = typeWizardSystemText.Get("Shop_0083") + "$" + productPriceList[productId];
				//金額情報(日本語,中国語)をラベルに挿入
				item_controller.labels[2].text = typeWizardSystemText.Get("Shop_0041");

				//クリックした商品の参照をボタンオブジェクトに被せる的な
				item_controller.buttons[0].gameObject.name = i.ToString();
				//購入画面が開くアレ
				UIEventListener.Get(item_controller.buttons[0].gameObject).onClick += BuyCrystalButtonClickCallBack;

				//商品母の高さを取得
				itemHriht = item_controller.GetComponent<UISprite>().height;
				//スクロールビューで見たときの同画像のy位置管理
				yPosition = notDuplicateCount * itemHriht;
				// The offset uses notDuplicateCount, the number of buttons already placed, so
				// skipped products leave no gap: with a height of 100 the third visible button
				// sits at y = -200 whatever its index i.
				item_controller.transform.localPosition = new Vector3(0, -yPosition, 0);

				//商品画像変更
				item_controller.sprites[NGUI_ITEM_SPRITE].spriteName = productImageNameList[productId];

				//区切りの表示・非表示切り替え
				if(i == productIdList.Count-1)
				{
					// This hides the separator only when the last product id is itself shown; the
					// check after the loop covers trailing products that were skipped.
					item_controller.objs[NGUI_SEPARATOR].SetActive(false);
				}
				else
				{
					item_controller.objs[NGUI_SEPARATOR].SetActive(true);
				}
				// Counts placed buttons only.
				notDuplicateCount ++;
			}
		}

		//最後に表示される商品の区切りを非表示
		if(_itemObjectList.Count > 0)
		{
			_itemObjectList[_itemObjectList.Count-1].objs[NGUI_SEPARATOR].SetActive(false);
		}

		//リスト幅の初期化
		OneButtonBase.SetActive(false);
		// Both footer buttons start hidden; only the Korean text language shows the single button.
		ButtonBase.SetActive(false);
		//韓国語の場合はボタンを1つ表示
		if(Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Kor.ToString())
		{
			OneButtonBase.SetActive(true);
			// Placed half an item height below the top of the last button, using yPosition and
			// itemHriht left by the final placed item; with no buttons both are 0.
			OneButtonBase.transform.localPosition = new Vector3(0, -(yPosition + itemHriht / 2), 0);
			OneButtonLabel.text = Wizard.Data.SystemText.Get("Shop_0125");
		}

		// Reset after rebuilding so the view fits the new content.
		CrystalScrollView.ResetPosition();
		ScrollBar.value=0;
	}
	////商品リストの取得に失敗した時の表示
	private void _PaymentListErrorDialog()
	{
		// No dialog appears while a battle manager exists.
		if (BattleManagerBase.GetIns() != null) 
		{
			return;
		}
		DialogBase dialog2 = UIManager.GetInstance().CreateDialogClose(false,false);
		dialog2.SetTitleLabel(Wizard.Data.SystemText.Get("Shop_0094"));
		dialog2.SetText(Wizard.Data.SystemText.Get("Shop_0093"),false);
		dialog2.SetButtonLayout( DialogBase.ButtonLayout.OkBtn);
		dialog2.SetPanelDepth(100,false);
	}

	//生年月日入力で次へを押した時
	public void BirthUpdateButtonClickCallBack()
	{
		//入力した生年月日を保存
		DateOfBirth = UIInputObject.value;

		// SetReturnMsg passes BirthUpdateTask by name, so that method must keep its name; the
		// confirm button then starts the upload.
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false,false);
		dialog.SetReturnMsg (this.gameObject, "BirthUpdateTask", "", "", "");
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Shop_0070"));
		DateTime dateBirth;
		// Substring(0,4) and Substring(4,2) need at least six characters, which BirthInputOnChange
		// ensures. If the year and month do not parse, the raw input is shown instead.
		if (DateTime.TryParse (string.Format (FORMAT_CONVERT_DATE_BIRTH, DateOfBirth.Substring (0, 4), DateOfBirth.Substring (4, 2)), out dateBirth)) {
			//UTCに変換
			dateBirth = TimeZoneInfo.ConvertTimeToUtc (dateBirth);
			string localizedBirthText = Wizard.ConvertTime.ToLocal (dateBirth, Wizard.ConvertTime.FORMAT.YEAR_MONTH);
			dialog.SetText (Wizard.Data.SystemText.Get ("Shop_0071", localizedBirthText), false);
		} else {
			dialog.SetText (Wizard.Data.SystemText.Get ("Shop_0071", DateOfBirth), false);
		}
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(Wizard.Data.SystemText.Get("Dia_BuyCrystal_002_Button"));
		dialog.SetPanelDepth(100,false);
	}
	//生年月日送信
	private void BirthUpdateTask()
	{
		// Sends DateOfBirth, the value saved when the next button was pressed.
		UpdateBirthTask task = new UpdateBirthTask();
		task.SetParameter(DateOfBirth);
		// Runs the request as a coroutine on this component; OnUpdateBirthFinished receives the
		// result code.
		StartCoroutine(networkManager.Connect(task,
			OnUpdateBirthFinished,
			null,
			null,
			true,
			false,
			true,
			true
		));
	}
	//生年月日送信完了処理
	private void OnUpdateBirthFinished(NetworkTask.ResultCode code)
	{
		// Stores the field's text as the birthday; its length is now six, which stops Update's
		// placeholder handling.
		Wizard.PlayerStaticData.UserBirthDay = UIInputObject.value;

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false,false);
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyCrystal_003_Title"));
		dialog.SetText( Wizard.Data.SystemText.Get("Shop_0069"),false);
		dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn);
		dialog.SetPanelDepth(100,false);

		//アイテムリストを開かない場合はアクションを呼び出す
		if (!IsOnlyInputBirthday) {
			// Chooses what closing the success dialog does: open the list, with a minor warning if
			// needed, or only run the caller's callback.
			dialog.OnClose = BirthCloseAndItemOpen;
		} else {
			dialog.OnClose = () => {
				OnFinishUpdateBirthday.Call();
			};
		}

	}
	//生年月日を入力画面を消して商品リストを開く
	protected void BirthCloseAndItemOpen()
	{
		// Fades the birthday panel out before either the warning or the list appears.
		BirthWindowAlpha.PlayReverse();
		// IsChildCheckDialog is false while no server time is recorded, so the list then opens
		// without a warning.
		if(IsChildCheckDialog())
		{
			ChildWarningDialog();
		}else
		{
			ActivateItemList();
		}
	}

	/// <summary>
	/// ボタンの動作を登録後、アイテムリストを開く
	/// </summary>
	void ActivateItemList()
	{
		ItemListObj.SetActive(true);
		ParentDialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		ParentDialogBase.SetButtonDisable(false,false,false,false);
		ParentDialogBase.onPushButton1 = () => {ParentDialogBase.Close (); };
		ItemListWindowAlpha.PlayForward();

		// A pending ScrollToProductId is handled here as well, now that the list is active.
		CheckScrollToItem(0f);
	}

	//生年月日入力がキャンセルされたとき
	public void BirthCancelButtonClickCallBack()
	{
		ParentDialogBase.CloseWithoutSelect();
	}

	//入力欄に１文字でも入力があった時、次へボタンの有効化の処理を行う
	public void BirthInputOnChange()
	{	
		//6文字なら次へボタンを表示。それ以外は非表示
		if (UIInputObject.value.Length == BIRTH_DAY_NUMBER_DIGITS)
		{
			// Exactly six characters enable the first dialog button; any other length disables it.
			ParentDialogBase.SetButtonDisable(false,false,false,false);
		}else
		{
			ParentDialogBase.SetButtonDisable(true,false,false,false);
		}
	}

	private void ChildWarningDialog()
	{
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false,false);
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Shop_0078"));
		dialog.SetText(Wizard.Data.SystemText.Get("Shop_0079"),false);
		dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn);
		dialog.SetPanelDepth(100,false);
		// Closing the warning opens the list, so a minor still reaches the products after
		// confirming.
		dialog.OnClose = ActivateItemList;
	}
	#region PaymentSystem

	private string productId = "";
	private string DateOfBirth = "";
	/// <summary>
	/// Ids of products at their purchase limit, compared by InitScrollView against ProductCsvIdList
	/// values and removed from IdList by GetIndexFromProductId.
	/// </summary>
	private List<string> _notDispItemList = new List<string>();//非表示にする商品のリスト

	private void BuyCrystalButtonClickCallBack(GameObject g)
	{
		//決定音再生
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		// The name was set to the product's index in InitScrollView, so int.Parse recovers it.
		ProductIndex = int.Parse(g.name);
		StartPaymentDialog();
	}

	private void StartPaymentDialog()
	{
		// The productId field keeps the chosen product for StartPayment, which a dialog calls
		// later.
		productId = PaymentPC.GetInstance().ProductIdList[ProductIndex];
		//購入の確認
		Dictionary<string, string> productNameList = PaymentPC.GetInstance().ProductNameList;
		// With loot box notification on, a separate dialog using StartPayment and CancelPayment as
		// callbacks replaces the normal confirmation.
		if(PlayerStaticData.IsPurchaseNotificationOfLootBox())
		{
			LootBoxDialogUtility.CreatePurchaseNotificationLootBoxDialog(
				Data.SystemText.Get("Dia_BuyCrystal_004_Title"),
				productNameList[productId],
				StartPayment,
				CancelPayment);

			return;
		}
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false,false);
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyCrystal_004_Title"));

		dialog.SetText( Wizard.Data.SystemText.Get("Shop_0017", productNameList[productId]),false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(Wizard.Data.SystemText.Get("Dia_BuyCrystal_004_Button"));
		// StartPayment and CancelPayment are passed by name, so renaming either breaks the dialog
		// buttons.
		dialog.SetReturnMsg(this.gameObject,"StartPayment","CancelPayment","","");
		dialog.SetPanelDepth(100,false);
	}
	private void CancelPayment()
	{
		UIManager.GetInstance().WebViewHelper.DestroyWebView();
	}
	private void StartPayment()
	{
		// Starts the purchase for the product stored by StartPaymentDialog.
		PaymentPC.GetInstance().purchaceStart(productId,false);
	}

	private void PaymentSuccessed()
	{
		// Runs after every successful purchase, but the list is rebuilt only when the last bought
		// product has reached its limit, for example limit 1 and buy number 1. Any exception, such
		// as a missing limit entry or a non-numeric limit, is logged instead of thrown.
		try {
			//既に購入している商品のリストを取得
			Dictionary<string, string> productPurchaseLimitList = PaymentPC.GetInstance().ProductPurchaseLimitList;
			string lastPaymentId = Wizard.Data.Load.data._userCrystalCount._lastPaymentId;
			int lastPaymentItemBuyNumber = Wizard.Data.Load.data._userCrystalCount._lastPaymentItemBuyNumber;
			//購入した商品が購入上限数を超えていたら非表示リストに追加
			if(lastPaymentId != null && int.Parse(productPurchaseLimitList[lastPaymentId]) <= lastPaymentItemBuyNumber)
			{
				// Not added twice, since the id may already be hidden.
				if(!_notDispItemList.Contains(lastPaymentId))
				{
					_notDispItemList.Add(lastPaymentId);
				}

				for(int i = 0; i < _itemObjectList.Count; i++)
				{
					// Old buttons are destroyed first because InitScrollView adds new children
					// without removing existing ones.
					Destroy(_itemObjectList[i].gameObject);
				}
				_itemObjectList.Clear();
				InitScrollView(_notDispItemList);

			}
		}catch (Exception e) {
			LocalLog.AccumulateTraceLog ("Payment suceeded but exception is captured :" + e);
		}
	}
	#endregion
	public void UpdateCrystalCount()
	{
		MyCrystalNumLabel.text = Wizard.PlayerStaticData.UserCrystalCount.ToString();
	}

	public void FundSettlementButtonClickCallBack()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		UIManager.GetInstance().WebViewHelper.OpenWebView(Wizard.WebViewHelper.WebViewType.FUND_SETTLEMENT);
	}

	public void LegalButtonClickCallBack()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		UIManager.GetInstance().WebViewHelper.OpenWebView(Wizard.WebViewHelper.WebViewType.LEGALTEXT);
	}
    public void OneButtonClickCallBack()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        // Only the Korean text language opens a page; otherwise the press only plays the sound.
        if (Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Kor.ToString())
        {
			UIManager.GetInstance ().WebViewHelper.OpenWebView (Wizard.WebViewHelper.WebViewType.KOREA_CRYSTAL_PAGE);
		}
	}

	/// <summary>
	/// クリスタル購入の未成年チェック判定
	/// </summary>
	/// <returns><c>true</c>, if child check dialog was ised, <c>false</c> otherwise.</returns>
	public bool IsChildCheckDialog()
	{
		// Without a recorded server time the check is skipped and the player is not treated as a
		// minor.
		if (BirthDayUpdateServerTime != 0) {
			//サーバーから取得した時の生年月日と経過時間を判定
			int birthYear = int.Parse (Wizard.PlayerStaticData.UserBirthDay.Substring (0, 4));
			// UserBirthDay is read as four year digits then two month digits; int.Parse throws if
			// they are not numeric.
			int birthMonth = int.Parse (Wizard.PlayerStaticData.UserBirthDay.Substring (4, 2));

			// The birth date is taken as the first of the month, since no day is stored.
			DateTime birthDate = new DateTime (birthYear, birthMonth, 1);
			// Current time is the server time plus whole seconds of real time since it was
			// recorded; the cast drops fractions.
			DateTime nowDate = UnixTimeToDateTime (BirthDayUpdateServerTime + (int)(Time.realtimeSinceStartup - BirthDayUpdateRealTime));
			// Adding the age span to year 1, January 1 turns it into calendar years and months:
			// the resulting year minus 1 gives full years and the month minus 1 gives extra
			// months.
			DateTime unixBaseDate = new DateTime (1, 1, 1);

			TimeSpan timeSpan = nowDate - birthDate;
			// Example: a span of about 18 years and 10 days lands in year 19, month 1, giving 18
			// years and 0 months; about 17 years and 11 months gives 17.
			int diffYears = (unixBaseDate + timeSpan).Year - 1;
			int diffMonths = (unixBaseDate + timeSpan).Month - 1; 

			// Under 18 years, or 18 years and 0 extra months, counts as a minor; 18 years and 1
			// month does not.
			if ((diffYears < CHILD_YEAR) || (diffYears == CHILD_YEAR && diffMonths == 0)) {
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// サーバー情報のUnix時刻をdatetime形式にキャストする
	/// </summary>
	/// <returns>The time to date time.</returns>
	/// <param name="unixTime">Unix time.</param>
	protected DateTime UnixTimeToDateTime(int unixTime)
	{
		// Unix epoch in UTC, so the result has UTC kind.
		DateTime unixStandardDate = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);

		unixStandardDate = unixStandardDate.AddSeconds(unixTime);
		return unixStandardDate;
	}

	/// <summary>
	/// 指定商品アイテムへスクロール開始
	/// </summary>
	private void StartScrollToIndex(int index, float delay)
	{
		// Item y positions are negative offsets, so subtracting one raises the view by that
		// offset: an item at y = -300 with the view at 0 gives 300, then 310 after SCROLL_OFFSET.
		Vector3 orgPosition = CrystalScrollView.transform.localPosition;
		Vector3 pos = orgPosition - _itemObjectList[index].transform.localPosition;
		pos.y += SCROLL_OFFSET; 

		// 最後の位置を記録
		_lastScrollPosition = orgPosition;
		// 入力を無効化する
		_noInputCollider.SetActive(true);

		// iTween calls ScrollViewUpdate and DeactivateCollider on this GameObject by name, so both
		// must keep their names.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", orgPosition,
			"to",pos,
			"delay", delay,
			"time",SCROLL_TIME,
			"easetype",iTween.EaseType.easeInOutQuad,
			"onupdate", "ScrollViewUpdate",
			"oncomplete","DeactivateCollider"
		));
	}

	/// <summary>
	/// ScrollViewの移動処理
	/// </summary>
	void ScrollViewUpdate(Vector3 v)
	{
		// Moves by the difference from the last applied value, then clamps to the content bounds;
		// _lastScrollPosition follows the tween value, not the clamped position.
		CrystalScrollView.MoveRelative(v - _lastScrollPosition);
		CrystalScrollView.RestrictWithinBounds(true);
		_lastScrollPosition = v;
	}

	void DeactivateCollider()
	{
		_noInputCollider.SetActive(false);
	}

	/// <summary>
	/// 商品ID -> アイテムリストのINDEX
	/// </summary>
	private int GetIndexFromProductId(string id)
	{
		// Removes the hidden ids from IdList and returns the position of id in what remains, or -1
		// when it is absent.
		List<string> list = PaymentPC.GetInstance().IdList;
		if(_notDispItemList != null)
		{
			for(int i = 0; i < _notDispItemList.Count; i++)
			{
				list.Remove(_notDispItemList[i]);
			}
		}

		return list.FindIndex(x => x == id);
	}

	/// <summary>
	/// ProductIdで指定されたアイテムへスクロール移動
	/// ※スクロールを行わない時は一番下へ
	/// </summary>
	/// <param name="delay">スクロール移動までのDelay</param>
	void CheckScrollToItem(float delay)
	{
		// 非アクティブなら処理を呼ばない
		if (!CrystalScrollView.isActiveAndEnabled)
			return;

		// The method returns before this while the view is inactive, so the request stays pending
		// until the list is shown.
		if (!string.IsNullOrEmpty (ScrollToProductId)) 
		{	
			int index = GetIndexFromProductId(ScrollToProductId);
			// Only an index above 0 scrolls, so the first item and a missing id (-1) leave the
			// view unchanged.
			if(index > 0)
			{
				StartScrollToIndex(index, delay);
			}
			// Cleared even when no scroll started, so each request is handled once.
			ScrollToProductId = null;
		}
	}
}
