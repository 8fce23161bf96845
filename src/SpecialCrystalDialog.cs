/*
 * Shows a paged dialog of special crystal offers inside a DialogBase that Create builds and hides.
 * Create stores the prefab and callbacks in static fields so the dialog can be rebuilt after the
 * birthday prompt is cancelled. Initialize preloads background textures, waits for PaymentPC's
 * product list, keeps only offers that have a price and time left, and then shows an error, opens
 * the regular crystal dialog, or shows the chosen page. Buying goes through the static
 * ShowPayment, which reads the static offer list, and a consumed purchase triggers a server call
 * before the finish dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard;

public partial class SpecialCrystalDialog : MonoBehaviour
{
    private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
    /// <summary>
    /// Same value as the literal passed to ErrorDialog.Dialog.Create in Initialize and ShowPayment.
    /// </summary>
    private const int TIME_LIMIT_ERROR_CODE = 4305;
    /// <summary>
    /// Same value as the 70-unit horizontal drag threshold in InitializeDragEvent.
    /// </summary>
    private const float FLICK_MARGIN = 70f;

    [SerializeField]
    private UITexture _tipsTexture;

    [SerializeField]
    private GameObject _jpnOnlyRoot;

    [SerializeField]
    private UIDragScrollView _dragScrollView;

    [SerializeField]
    private UIButton _fundSettlementButton;

    [SerializeField]
    private UIButton _legalButton;

    [SerializeField]
    private UILabel _priceLabel;

    [SerializeField]
    private UILabel _timeLimitLabel;

    [SerializeField]
    private UILabel _purchaseCountLabel;

    [SerializeField]
    private GameObject _buyFinishDialogPrefab;

    [SerializeField]
    private GameObject _rootObject;

    [SerializeField]
    private UIButton _arrowLeftButton;

    [SerializeField]
    private UIButton _arrowRightButton;

    [SerializeField]
    private GameObject _dragObject;

    private bool _isDragging;

    private int _selectIndex;

    private DialogBase _dialog;

    private bool _finishGetProduct;

    /// <summary>
    /// Static, with the callbacks below, so OnCancelBirthdayDialog can call Create again with the
    /// same arguments.
    /// </summary>
    private static GameObject _originalPrefab;

    private static string _productName;

    private static System.Action _saveOnCancel;

    private static System.Action _saveOnFinish;

    private List<string> _assetList = new List<string>();

    private string _defaultOpen = string.Empty;

    /// <summary>
    /// Set by SetDefaultOpenPage before Create, which copies it into the new instance and clears
    /// it, so a request applies to one opening only.
    /// </summary>
    private static string _defaultOpenPageStatus = string.Empty;

    private static string saveScrollToProductId;

    /// <summary>
    /// Static so the static purchase path can look up the offer by index; set to null when the
    /// dialog closes on an error.
    /// </summary>
    private static List<SpecialCrystalInfo> _specialCrystalInfo = null;

    /// <summary>
    /// Copied from the serialized prefab in Initialize so the static ShowBuyFinishDialog can reach
    /// it.
    /// </summary>
    private static GameObject _finishDialogPrefab;

    public static void Create(GameObject prefab, string scrollToProductId, System.Action onCancel, System.Action onFinish)
    {
        _originalPrefab = prefab;
        _saveOnCancel = onCancel;
        _saveOnFinish = onFinish;
        saveScrollToProductId = scrollToProductId;
        SystemText systemText = Data.SystemText;
        // Start on the new instance runs later, so _dialog and _defaultOpen are assigned below
        // before Initialize reads them.
        GameObject dialogObject = Instantiate(prefab);
        SpecialCrystalDialog specialDialog = dialogObject.GetComponent<SpecialCrystalDialog>();
        specialDialog._defaultOpen = _defaultOpenPageStatus;
        _defaultOpenPageStatus = string.Empty;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetButtonText(systemText.Get("Dia_BuyCrystal_004_Button"), systemText.Get("MyPage_0054"));
        // Button 1 buys the selected page; button 2 opens the regular crystal dialog with the same
        // scroll target and callbacks.
        dialog.onPushButton1 = delegate
        {
            specialDialog.OnClickBuyButton();
        };
        dialog.onPushButton2 = delegate
        {
            BuyCrystal.InstantiateCrystalDialog(scrollToProductId, false, onCancel, onFinish);
        };
        dialog.onCloseWithoutSelect = delegate
        {
            // Closing without a choice finalizes the PaymentPC instance that Initialize
            // initialized.
            PaymentPC.GetInstance().finalize();
        };
        dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
        // Kept hidden until Initialize has the product list, so the dialog never shows without
        // offers.
        dialog.SetDisp(isDisp: false);
        dialog.gameObject.SetActive(false);
        specialDialog._dialog = dialog;
        specialDialog._rootObject.SetActive(value: false);
    }

    public static void SetDefaultOpenPage(string openPageStatus)
    {
        _defaultOpenPageStatus = openPageStatus;
    }

    private string CorrectPriceText(string price)
    {
        // For example, a formatted price "4.99" becomes the Shop_0083 text followed by "$4.99".
        return Data.SystemText.Get("Shop_0083") + "$" + price;
    }

    private void Start()
    {
        // The coroutine is hosted on UIManager, so deactivating this object, as
        // CloseDialogOnErrorFinish does, does not stop it.
        UIManager.GetInstance().StartCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        _finishDialogPrefab = _buyFinishDialogPrefab;
        UIManager.GetInstance().createInSceneCenterLoading();
        // The back key is turned off during loading and restored to this saved value once the
        // dialog is shown.
        bool isBackKey = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;
        foreach (SpecialCrystalInfo info in Data.Load.data._userCrystalCount.SpecialCrystalInfo)
        {
            string bgFileName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(info.DialogBGImageFileName, Cute.ResourcesManager.AssetLoadPathType.SpecialCrystal);
            _assetList.Add(bgFileName);
        }
        // Every background is loaded up front so ChangeSelectSpecialCrystal can load any page at
        // once; OnDestroy releases the same group.
        yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroup(_assetList));
        _ = Data.SystemText;
        PaymentPC paymentImpl = PaymentPC.GetInstance();
        paymentImpl.initialize();
        // Either handler sets _finishGetProduct and unsubscribes both, which ends the wait below.
        paymentImpl.ProductListSucceeded += OnSuccessGetProductList;
        paymentImpl.ProductListFailed += OnFailedGetProductList;
        while (!_finishGetProduct)
        {
            yield return null;
        }
        _specialCrystalInfo = new List<SpecialCrystalInfo>();
        foreach (SpecialCrystalInfo info2 in Data.Load.data._userCrystalCount.SpecialCrystalInfo)
        {
            // For example, an offer with a price but a RemainTime.Second of 0 is dropped.
            if (paymentImpl.FormatProductPriceList.ContainsKey(info2.ProductId) && info2.RemainTime.Second > 0)
            {
                _specialCrystalInfo.Add(info2);
            }
        }
        UIManager.GetInstance().closeInSceneCenterLoading();
        _dialog.gameObject.SetActive(value: true);
        _dialog.SetDisp(isDisp: true);
        _dialog.SetObj(base.gameObject);
        _rootObject.SetActive(value: true);
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = isBackKey;
        // A requested page that is not among the shown offers closes the dialog with the
        // time-limit error; with no such request and no offers, the regular crystal dialog opens
        // instead.
        if (!string.IsNullOrEmpty(_defaultOpen) && !_specialCrystalInfo.Exists((SpecialCrystalInfo info) => info.Status == _defaultOpen))
        {
            CloseDialogOnErrorFinish();
            global::Wizard.ErrorDialog.Dialog.Create(4305);
        }
        else if (_specialCrystalInfo.Count == 0)
        {
            CloseDialogOnErrorFinish();
            BuyCrystal.InstantiateCrystalDialog(null, false, _saveOnCancel, _saveOnFinish);
        }
        else
        {
            UpdateRemainTimeLabel();
            UIEventListener.Get(_arrowLeftButton.gameObject).onClick = delegate
            {
                OnClickButtonLeft();
            };
            UIEventListener.Get(_arrowRightButton.gameObject).onClick = delegate
            {
                OnClickButtonRight();
            };
            // With a single offer there is nothing to page through, and InitializeDragEvent skips
            // wiring for the same reason.
            if (_specialCrystalInfo.Count <= 1)
            {
                _arrowLeftButton.gameObject.SetActive(value: false);
                _arrowRightButton.gameObject.SetActive(value: false);
            }
            _jpnOnlyRoot.gameObject.SetActive(value: false);
            _dragScrollView.enabled = false;
            InitializeDragEvent();
            // Falls back to page 0 when _defaultOpen is empty or matches nothing; with statuses A,
            // B and C and a request for B, page 1 opens.
            int showIndex = 0;
            for (int i = 0; i < _specialCrystalInfo.Count; i++)
            {
                if (_specialCrystalInfo[i].Status == _defaultOpen)
                {
                    showIndex = i;
                    break;
                }
            }
            ChangeSelectSpecialCrystal(showIndex);
        }
    }

    private void CloseDialogOnErrorFinish()
    {
        base.gameObject.SetActive(value: false);
        _dialog.SetDisp(isDisp: false);
        _dialog.Close();
        // Clearing the static list stops Update from refreshing the label of a closed dialog.
        _specialCrystalInfo = null;
    }

    private void InitializeDragEvent()
    {
        if (_specialCrystalInfo.Count <= 1)
        {
            return;
        }
        UIEventListener.Get(_dragObject).onDragStart = delegate
        {
            _isDragging = true;
        };
        UIEventListener.Get(_dragObject).onDragEnd = delegate
        {
            _isDragging = false;
        };
        // A single drag delta of at least 70 units to the right pages left, and one of at least 70
        // to the left pages right; clearing _isDragging limits each drag to one page turn.
        UIEventListener.Get(_dragObject).onDrag = delegate (GameObject obj, Vector2 delta)
        {
            if (delta.x >= 70f)
            {
                if (_isDragging)
                {
                    OnClickButtonLeft();
                    _isDragging = false;
                }
            }
            else if (delta.x <= -70f && _isDragging)
            {
                OnClickButtonRight();
                _isDragging = false;
            }
        };
        // A positive scroll pages left; any other value, zero included, pages right, again once
        // per drag.
        UIEventListener.Get(_dragObject).onScroll = delegate (GameObject obj, float delta)
        {
            if (delta > 0f)
            {
                if (_isDragging)
                {
                    OnClickButtonLeft();
                    _isDragging = false;
                }
            }
            else if (_isDragging)
            {
                OnClickButtonRight();
                _isDragging = false;
            }
        };
    }

    private void UpdateRemainTimeLabel()
    {
        if (_specialCrystalInfo != null && _selectIndex <= _specialCrystalInfo.Count)
        {
            SpecialCrystalInfo specialCrystalInfo = _specialCrystalInfo[_selectIndex];
            _timeLimitLabel.text = specialCrystalInfo.RemainTime.GetShowText();
        }
    }

    private void Update()
    {
        // Refreshes the remaining-time text every frame so the countdown stays current.
        UpdateRemainTimeLabel();
    }

    private void OnSuccessGetProductList()
    {
        _finishGetProduct = true;
        ClearPaymentHandler();
    }

    private void OnFailedGetProductList()
    {
        _finishGetProduct = true;
        ClearPaymentHandler();
        // The flag is set first, so Initialize still resumes after the error dialog is shown and
        // the wrapper is closed.
        BuyCrystal.PaymentListErrorDialog();
        _dialog.Close();
    }

    private void ClearPaymentHandler()
    {
        PaymentPC paymentImpl = PaymentPC.GetInstance();
        paymentImpl.ProductListSucceeded -= OnSuccessGetProductList;
        paymentImpl.ProductListFailed -= OnFailedGetProductList;
    }

    private void OnClickFundSettingButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.FUND_SETTLEMENT);
    }

    private void OnClickLegalButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.LEGALTEXT);
    }

    private void OnDestroy()
    {
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_assetList);
        _assetList.Clear();
    }

    private void OnClickBuyButton()
    {
        // The checks run in order: loot box regulation, then a missing birthday, and only then
        // payment for the selected page.
        if (PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.SPECIAL_CRYSTAL))
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            LootBoxDialogUtility.CreateLootBoxRegulationDialog(PlayerStaticData.LootBoxType.SPECIAL_CRYSTAL);
            return;
        }
        if (CreateItemList.IsBirthdayNotInput())
        {
            ShowBirthdayInputDialog();
            return;
        }
        ShowPayment(_selectIndex);
    }

    private void ShowBirthdayInputDialog()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        // Cancel rebuilds this dialog from the saved Create arguments; decide pays for the page
        // that is selected when the birthday is confirmed.
        BuyCrystal.CreateBuyCrystal(false, null, true, OnCancelBirthdayDialog, delegate
        {
            OnDecideBirthday(_selectIndex);
        }, isSpecialCrystal: true);
    }

    private static void OnCancelBirthdayDialog()
    {
        Create(_originalPrefab, saveScrollToProductId, _saveOnCancel, _saveOnFinish);
    }

    private static void OnDecideBirthday(int index)
    {
        ShowPayment(index);
    }

    /// <summary>
    /// Indexes the static offer list, so Initialize must have filled it and index must be within
    /// range.
    /// </summary>
    private static void ShowPayment(int index)
    {
        SpecialCrystalInfo info = _specialCrystalInfo[index];
        System.Action purchaceSuccess = delegate
        {
            OnCunsumePurchageSuccess(info);
        };
        // An offer missing from ProductPriceList shows the time-limit error instead of starting a
        // purchase.
        if (!PaymentPC.GetInstance().ProductPriceList.ContainsKey(info.ProductId))
        {
            global::Wizard.ErrorDialog.Dialog.Create(4305);
        }
        else
        {
            PaymentPC.GetInstance().purchaceStart(info.ProductId, false);
            // The handler closes over this offer, so a consumed purchase finishes with the offer
            // that was selected here.
            PaymentPC.GetInstance().ConsumePurchaseSucceeded += purchaceSuccess;
        }
    }

    private static void OnCunsumePurchageSuccess(SpecialCrystalInfo info)
    {
        OnFinishPayment(info);
    }

    private static void OnPurchageFinishSuccess(SpecialCrystalInfo info)
    {
        OnFinishPayment(info);
    }

    private static void OnFinishPayment(SpecialCrystalInfo info)
    {
        UIManager.GetInstance().StartCoroutine(OnFinishPaymentCoroutine(info));
    }

    private static IEnumerator OnFinishPaymentCoroutine(SpecialCrystalInfo info)
    {
        // Input is blocked until the server call reports success, and only then is the finish
        // dialog shown.
        UIManager.GetInstance().OpenNotTouch();
        SpecialCrystalTaskInfo taskInfo = new SpecialCrystalTaskInfo();
        bool taskSuccess = false;
        UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(taskInfo, delegate
        {
            taskSuccess = true;
        }));
        while (!taskSuccess)
        {
            yield return null;
        }
        UIManager.GetInstance().offNotTouch();
        ShowBuyFinishDialog(info);
    }

    private static void ShowBuyFinishDialog(SpecialCrystalInfo info)
    {
        System.Action purchaceSuccess = delegate
        {
            OnPurchageFinishSuccess(info);
        };
        PaymentImpl.GetInstance().ConsumePurchaseSucceeded -= purchaceSuccess;
        // The finish dialog is skipped for a refunded receipt; _productName holds the name from
        // the last page shown with a price.
        if (!PaymentImpl.GetInstance().IsRefundedReceipt)
        {
            SpecialCrystalBuyFinishDialog.Create(_finishDialogPrefab, info, _productName);
        }
    }

    private void OnClickButtonLeft()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
        // Paging wraps around: with 3 offers, left from page 0 gives page 2 and right from page 2
        // gives page 0.
        _selectIndex--;
        if (_selectIndex < 0)
        {
            _selectIndex = _specialCrystalInfo.Count - 1;
        }
        ChangeSelectSpecialCrystal(_selectIndex);
    }

    private void OnClickButtonRight()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
        _selectIndex++;
        if (_selectIndex >= _specialCrystalInfo.Count)
        {
            _selectIndex = 0;
        }
        ChangeSelectSpecialCrystal(_selectIndex);
    }

    private void ChangeSelectSpecialCrystal(int page)
    {
        _selectIndex = page;
        PaymentPC paymentImpl = PaymentPC.GetInstance();
        SpecialCrystalInfo info = _specialCrystalInfo[_selectIndex];
        // The price comes from a linear search by product ID; with no match the label is blanked
        // and _productName keeps its earlier value.
        Dictionary<string, string> priceList = paymentImpl.FormatProductPriceList;
        _dialog.SetTitleLabel(info.DialogTitle);
        if (priceList != null)
        {
            bool isGetPrice = false;
            foreach (KeyValuePair<string, string> price in priceList)
            {
                if (price.Key == info.ProductId)
                {
                    _priceLabel.text = CorrectPriceText(price.Value);
                    isGetPrice = true;
                    break;
                }
            }
            if (!isGetPrice)
            {
                _priceLabel.text = string.Empty;
            }
            else
            {
                // Indexes ProductNameList directly, so any product with a formatted price needs a
                // name entry as well.
                _productName = paymentImpl.ProductNameList[info.ProductId];
            }
            _purchaseCountLabel.text = Data.SystemText.Get("MyPage_0060", info.AvailablePurchaseCount.ToString());
        }
        // Loads the page background from the group preloaded in Initialize, using the same file
        // name and path type.
        _tipsTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(info.DialogBGImageFileName, Cute.ResourcesManager.AssetLoadPathType.SpecialCrystal, isRemove: true)) as Texture;
    }
}
