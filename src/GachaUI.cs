/*
 * Drives the shop card-pack screen. It fetches pack info from the server, preloads every pack's
 * textures and fills a drum-roll picker split into rotation and unlimited formats. Each purchase
 * button runs through cost checks, count selection and confirmation dialogs, and ends in a
 * pack-open request. A successful request stores the pack as last bought and hands the screen to
 * CardPackManager for the opening. The next pass through GetPackInfoTask and
 * LoadCardPack_Coroutine then shows the result, reward, mission-reward, card-point and achievement
 * dialogs in a fixed chain. State shared across these steps lives in fields such as _packOpenData,
 * _isPackOpen, _openedPackId and _isBuyConnect, and the tutorial step read from Data.Load decides
 * whether a guided purchase runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;
using static UIBase_CardManager;

/// <summary>
/// ショップのカードパック一覧とカードパック購入時のカード演出Wizard
/// </summary>
public class GachaUI : UIBase
{
    /// <summary>
    /// Purchase mode of one child gacha, read from PackChildGachaInfo.PackType.
    /// OnClickPurchaseButton, GetAblePackNumByGachaInfo, GetMinimumPurchasePackNum and the
    /// confirmation dialog each switch on it. A value with no case in OnClickPurchaseButton (NONE,
    /// CRYSTAL, TICKET, RUPY) makes the purchase button only play its sound.
    /// </summary>
    public enum CardPackType
    {
        NONE = 0,        //購入不可能なパック
        CRYSTAL = 1,     //クリスタル(無料交換チケット分の購入はここ)
        CRYSTAL_MULTI = 2,   //周回パック(クリスタル)
        DAILY = 3,     //日替わり(クリスタル)
        TICKET = 4,          //チケット(サイドストーリー)
        TICKET_MULTI = 5,    //周回パック(サイドストーリー)
        RUPY = 6,            //ルピー
        RUPY_MULTI = 7,      //周回パック(ルピー)
        CRYSTAL_SPECIAL = 8,   //SPパック(クリスタル)
        CRYSTAL_SELECT_SKIN = 9, // 選択パック(クリスタル)
        FREE_PACKS = 10, //無料パック(1回券)
        FREE_PACK_WITH_SKIN = 11, //無料パック(1回券) + 顕現カード同行
        ROTATION_STARTER_PACK = 12,
        CRYSTAL_ACQUIRE_SKIN_CARD_PACK = 13, // 指定顕現カード排出パック
    }

    /// <summary>
    /// Set to the view in onFirstStart and returned by GetInstance, so callers get null until the
    /// first start has run.
    /// </summary>
    private static GachaUI _gachaUiInstance;

    private const int DEPTH_REWARD_DIALOG_PANEL = 600;     //導入前は周回必要数ダイアログ
    private const int DEPTH_REWARD_DIALOG_INNER = 610;     //導入前はカードパック配布フレーム
    private const int DEPTH_SELECT_BUY_NUM_DIALOG = 610;    //購入枚数選択ダイアログ
    private const int DEPTH_TUTORIAL_BUY_CONFIRM = 1000;     //チュートリアル購入確認ポップアップ
    private const int DEPTH_TUTORIAL_LEGEND_PACK_DETAIL_MESSAGE_DIALOG = 1000; // レジェンド交換チケットパック詳細ダイアログ

    private const int SORTING_ORDER_TUTORIAL_LEGEND_PACK_DETAIL_MESSAGE_DIALOG = 37; // レジェンド交換チケットパック詳細ダイアログソートオーダー
    private const int ORDER_REWARD_DIALOG = 2;
    public const int BASIC_PACK_ID_START = 10000; // 通常カードパック(ドロップ&プレミアム)カードパックIDの最小値
    private const int BASIC_PACK_ID_END = 14999; // 通常カードパック(ドロップ&プレミアム)カードパックIDの最大値

    public const int ADDITIONAL_PACK_ID_START = 15000; // 追加カードパックカードパックIDの最小値
    private const int ADDITIONAL_PACK_ID_END = 15999; // 追加カードパックカードパックIDの最大値

    /// <summary>
    /// The range check in IsTsSkinPickupPackId excludes the start and includes the end, so 16001
    /// through 16999 match and 16000 does not.
    /// </summary>
    private const int TS_SKIN_PICKUP_PACK_ID_START = 16000;
    private const int TS_SKIN_PICKUP_PACK_ID_END = 16999;

    private const int TS_ROTATION_TICKET_PACK_ID_START = 80000; // タイムスリップローテーションカードパックカードパックIDの最小値
    /// <summary>
    /// When a scene parameter asks for this id, GetViewPackId replaces it with the first loaded
    /// pack inside the TS rotation range (80001 to 89001), so the caller need not know which pack
    /// is current.
    /// </summary>
    private const int TS_ROTATION_TICKET_ID = 80001;
    private const int TS_ROTATION_TICKET_PACK_ID_END = 89001; // タイムスリップローテーションカードパックカードパックIDの最大値

    /// <summary>
    /// A scene parameter asking for this id is likewise swapped by GetViewPackId for the first
    /// loaded pack that IsLegendPackId accepts.
    /// </summary>
    public const int LEGEND_PACK_GACHA_ID = 90001;  // レジェンド交換チケットパックガチャIDの最小値

    /// <summary>
    /// Step-up packs come in two ranges. GetViewPackId maps a last purchase from the first range
    /// (97001 to 97999) to the loaded pack in the second (98001 to 98999), so the picker lands on
    /// the second stage.
    /// </summary>
    private const int TS_STEPUP_GACHA_FIRST_ID_START = 97000;
    private const int TS_STEPUP_GACHA_FIRST_ID_END = 97999;
    private const int TS_STEPUP_GACHA_SECOND_ID_START = 98000;
    private const int TS_STEPUP_GACHA_SECOND_ID_END = 98999;

    // TSスーパーレジェンドガチャ
    private const int TS_LEGEND_PACK_GACHA_ID = 99000;
    private const int DEFAULT_DRUMROLL_INDEX = 0; //ドラムロールの画像の初期入力インデックス

    /// <summary>
    /// Upper bound on packs per purchase. GetAblePackNumByGachaInfo clamps every paid multi type to
    /// it, e.g. 3000 crystals at cost 100 would allow 30 but yield 10.
    /// </summary>
    private const int MAX_CARD_PACK_NAM = 10; //購入枚数
    private const int DAILY_BUY_PACK_NAM = 1;     //購入枚数

    /// <summary>
    /// Fixed count for SP, select-skin and acquire-skin purchases. CheckBuyPackWithCrystal
    /// multiplies the cost by it, so a cost of 100 needs at least 1000 crystals.
    /// </summary>
    public const int SPECIAL_CARD_PACK_NUM = 10;       // SPパックの枚数
    /// <summary>
    /// Minimum count GetMinimumPurchasePackNum returns for starter sets; it is used only for the
    /// crystal balance check.
    /// </summary>
    public const int ROTATION_STARTER_PACK_NUM = 10; //ローテーション初心者セットの枚数

    [SerializeField] private UIToggle _skipToggleBtn;
    [SerializeField] private CardPackManager _cardPackManager;
    [SerializeField] private GameObject _cardPackTopPanel;
    [SerializeField] private GameObject _backGroundObj;
    [SerializeField] private UIAnchor _particleAnchor;

    // ========================================
    // カードパックをめくった際のカード詳細Wizard用
    [SerializeField] private CardDetailUI _cardDetailPrefab;
    private CardDetailUI _cardDetailDialog;
    [SerializeField] private GameObject _cardPackOpenUiPanel;
    // ========================================

    [SerializeField] private PurchaseConfirm _prefabDialogPurchaseConfirm;
    [SerializeField] private GachaSelectBuyNumPopup _prefabDialogSelectBuyNumber;
    [SerializeField] private GachaResultBuyCardPackDialog _gachaResultDialog;
    [SerializeField] private GameObject _prefabRewardDialog;

    /// <summary>
    /// Asset paths loaded for this view: pack textures added in LoadCardPack_Coroutine and card
    /// assets moved in by onClose. The list is also handed to the pack-area layout through
    /// ShowPackLayout. UnloadAssets releases the whole group and empties it.
    /// </summary>
    private List<string> _loadList = new List<string>();

    private bool _isSkipOpen = false; //カードパックオートオープン有効か

    private GameObject _cardPackTopBar;
    private TopBar _topBar;

    /// <summary>
    /// Server result of the last pack-open request, set in PurchasePack's success callback.
    /// LoadCardPack_Coroutine reads it to show the result and reward dialogs and then clears it, so
    /// those dialogs appear once per purchase.
    /// </summary>
    private PackOpenDetail _packOpenData = null;

    [SerializeField] private ShopDrumrollScrollManager _drumrollManager;
    [SerializeField] private GameObject _scrollStopCollider;
    /// <summary>
    /// Pack id of the most recent purchase request; ShowGachaPointExchangeable looks it up after
    /// the opening has finished.
    /// </summary>
    private int _openedPackId;
    /// <summary>
    /// Set in PurchasePack when the point-holding pack was not yet exchangeable before buying.
    /// ShowGachaPointExchangeable consumes it once, so the exchange prompt can only follow a
    /// purchase that started below the threshold.
    /// </summary>
    private bool _isCheckGachaPointConfirmDialog = false;
    /// <summary>
    /// Becomes true on the first successful purchase in this view and is not reset in this class.
    /// It makes GetViewPackId reopen on the last bought pack, enables the back key after the
    /// rebuild, and lets onClose and SuccessPurchasePack clean up leftover card objects.
    /// </summary>
    private bool _isPackOpen = false;
    /// <summary>
    /// Keeps the rotation starter set in the rotation list after it has been opened in this view,
    /// even once its open count has reached the limit.
    /// </summary>
    private bool _isRotationStarterCardPackOpen = false;
    /// <summary>
    /// Guards PurchasePack against a second request while one is in flight; it is cleared in both
    /// the success and the error callback.
    /// </summary>
    private bool _isBuyConnect = false;

    /// <summary>
    /// True while the rotation format is shown. SetFormat writes it and GetCurrentFormatPackList
    /// reads it to pick the list.
    /// </summary>
    private bool _isRotation = true;
    [SerializeField] private UIButton _rotationBtn;
    [SerializeField] private UIButton _unlimitedBtn;
    [SerializeField] private GameObject _rotationBadge;
    [SerializeField] private GameObject _unlimitedBadge;
    /// <summary>
    /// Sprite names that SetFormat swaps onto the two format buttons to mark which format is
    /// active.
    /// </summary>
    private const string FORMAT_BTN_ROTATION_ON = "btn_gacha_timesliprotation_on";
    private const string FORMAT_BTN_ROTATION_OFF = "btn_gacha_timesliprotation_off";
    private const string FORMAT_BTN_UNLIMITED_ON = "btn_gacha_unlimited_on";
    private const string FORMAT_BTN_UNLIMITED_OFF = "btn_gacha_unlimited_off";

    [SerializeField]
    private GachaPointExchangeDialog _gachaPointExchangeDialog;

    /// <summary>
    /// Tutorial flag captured at first start from tutorial step 41; ShowTutorialFinishTips clears
    /// it once the finish tips have been shown.
    /// </summary>
    private bool _isTutorial;
    private TimerMgr _timerManager;
    [SerializeField]
    private GachaPackAreaLayout _packAreaLayout;

    [SerializeField]
    private NotificatonAnimation _notificationAnimationPrefab;
    [SerializeField]
    private GameObject _achieveLog;
    private NotificatonAnimation _notificationAnimation;

    /// <summary>
    /// True from SuccessPurchasePack until the next CreateCardPackTop, i.e. while the opening
    /// sequence owns the screen.
    /// </summary>
    public bool IsDuringPackOpen { get; private set; } = false;
    
    /// <summary>
    /// Class last picked in the starter-set dialog, fed back to it as the initial choice; it stays
    /// NONE until SetSelectedClassId is called.
    /// </summary>
    private int _localSelectedClassId = (int)CardBasePrm.ClanType.NONE;

    [SerializeField]
    public GameObject StarterClassSelectDialog;

    public static GachaUI GetInstance()
    {
        return _gachaUiInstance;
    }
    
    /// <summary>
    /// Format for the appeal-image asset name, filled with the pack id for packs whose
    /// IsShowAppealImage is set.
    /// </summary>
    public const string APPEAL_IMAGE = "card_pack_{0}_poster_sub";
    
    /// <summary>
    /// Sets up the view once. It registers the singleton, builds a top bar whose back action
    /// returns to the shop card menu of My Page, and creates the card detail dialog. It then
    /// restores the auto-open toggle, wires the two format buttons and the pack-area callbacks, and
    /// at tutorial step 41 shows the guided purchase message.
    /// </summary>
    public override void onFirstStart()
    {
        _gachaUiInstance = this;
        IsShowFooterMenu = true;
        _timerManager = new TimerMgr();

        _backGroundObj.layer = LayerMask.NameToLayer("FrontUI");

        SystemText systemText = Data.SystemText;
        var changeViewSceneParam = new UIManager.ChangeViewSceneParam()
        {
            MyPageMenuIndex = (int)MyPageMenu.Menu.SHOP_CARD_PACK,
            IsCutCardMotion = true,
            OnFinishChangeView = () =>
            {
                MyPageMenu.Instance.GoToShopCard();
            }
        };
        _topBar = UIManager.GetInstance().CreateTopBar(this.gameObject, systemText.Get("Shop_0001"), UIManager.ViewScene.MyPage, true, changeViewSceneParam);
        _cardPackTopBar = _topBar.gameObject;
        _cardPackTopBar.SetActive(true);


        // カードパックをめくった際のカード詳細Wizard用
        if (_cardDetailDialog == null)
        {
            // The open-UI panel is moved to the Detail layer, and the detail dialog is created
            // once under this view, hidden, with flavor text, voice and evolution buttons enabled.
            // The same instance is shared with the pack area, the reward dialogs, the result
            // dialog and CardPackManager.
            var layer = LayerMask.NameToLayer("Detail");
            UIManager.GetInstance().SetLayerRecursive(_cardPackOpenUiPanel.transform, layer);
            _cardDetailDialog = Instantiate(_cardDetailPrefab);
            _cardDetailDialog.transform.parent = transform;
            _cardDetailDialog.transform.localPosition = Vector3.zero;
            _cardDetailDialog.transform.localScale = Vector3.one;
            _cardDetailDialog.gameObject.SetActive(false);
            _cardDetailDialog.Initialize(layer);
            _cardDetailDialog.IsShowFlavorTextButton = true;
            _cardDetailDialog.IsShowVoiceButton = true;
            _cardDetailDialog.IsShowEvolutionButton = true;
        }

        // The toggle is set before its change handler is added below, so restoring the saved value
        // plays no toggle sound.
        if (PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN))
		{
			_isSkipOpen = true;
			_skipToggleBtn.value = true;
		}
		else
		{
			_isSkipOpen = false;
			_skipToggleBtn.value = false;
		}
        
        EventDelegate.Add(_skipToggleBtn.onChange, this.OnChangeSkipBtn);

        //カードパックのパーティクルはメインカメラに対して設定する
        _particleAnchor.uiCamera = UIManager.GetInstance().getCamera();
        _particleAnchor.enabled = true;

        // Each format button ignores a click on the format already shown. Otherwise it switches
        // format and hides the drum roll at once with a zero-duration alpha tween. It then
        // rebuilds the picker at index 0 with fade false, so OnReadyViewScene is not called a
        // second time.
        _rotationBtn.onClick.Add(new EventDelegate(() =>
        {
            if (_isRotation) {
                return;
            }
            SetFormat(Format.Rotation);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);            
            TweenAlpha.Begin(_drumrollManager.gameObject, 0f, 0f);
            CreateCardPackTop(DEFAULT_DRUMROLL_INDEX, false);
        }));
        _unlimitedBtn.onClick.Add(new EventDelegate(() =>
        {
            if (!_isRotation) {
                return;
            }
            SetFormat(Format.Unlimited);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            TweenAlpha.Begin(_drumrollManager.gameObject, 0f, 0f);
            CreateCardPackTop(DEFAULT_DRUMROLL_INDEX, false);
        }));

        // The guided purchase runs only when the tutorial step equals 41 at first start; onOpen
        // ends tutorial mode once the step has reached 100.
        _isTutorial = Data.Load.data._userTutorial.TutorialStep == 41;
        if (_isTutorial)
        {
            ShowTutorialBuyCardPackDialog();
        }

        ShowFirstTips();

        // The pack area shares the detail dialog and the timer, and its exchange and purchase
        // buttons call back into this view.
        _packAreaLayout.SetCardDetailDialog(_cardDetailDialog);
        _packAreaLayout.SetTimer(_timerManager);
        _packAreaLayout.SetOnClickExchangePackPoint(OnPushExchangeGachaPoint);

        _packAreaLayout.SetOnClickPurchaseButton(OnClickPurchaseButton);

        base.onFirstStart();
    }

    /// <summary>
    /// Skipped in tutorial. ShowTutorialFinishTips instead records the exchange tips as finished
    /// once the guided purchase ends.
    /// </summary>
    private void ShowFirstTips()
    {
        if (_isTutorial)
        {
            return;
        }

        UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.GachaPointExchange, () =>
        {

        });
    }


    /// <summary>
    /// Drives the shared timer every frame; onClose disposes it.
    /// </summary>
    public override void onMove()
    {
        _timerManager.Update();
        base.onMove();
    }

    /// <summary>
    /// Shows the first tutorial message at the tutorial depth and sorting order; when it closes,
    /// the pack area highlights its ticket purchase button.
    /// </summary>
    private void ShowTutorialBuyCardPackDialog()
    {
        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetText(Wizard.Data.SystemText.Get("Tutorial_0013"), isHideText: false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.gameObject.SetLayer(this.gameObject.layer);
        dialog.SetBackViewLayer(this.gameObject.layer);
        dialog.SetPanelDepth(DEPTH_TUTORIAL_LEGEND_PACK_DETAIL_MESSAGE_DIALOG);
        dialog.SetPanelSortingOrder(SORTING_ORDER_TUTORIAL_LEGEND_PACK_DETAIL_MESSAGE_DIALOG);
        MyPageMenu.Instance.SetGuideToOkOnlyDialog(dialog);
        dialog.OnClose = () =>
        {
            _packAreaLayout.SetTutorialTicketPurchasebutton();
        };
    }

    /// <summary>
    /// Runs each time the view opens. It refreshes the rupy and crystal counts, shows the top bar
    /// and footer, and ends tutorial mode if the step has moved to 100. It then starts the pack
    /// info request that rebuilds the picker.
    /// </summary>
    protected override void onOpen()
    {
        base.onOpen();
		UIManager.GetInstance().UpDateRupyNum();
		UIManager.GetInstance().UpDateCrystalNum();
        if (_cardPackTopBar != null)
        {
            _cardPackTopBar.SetActive(true);
        }
        UIManager.GetInstance().ShowFooterMenu(true);
        if (_isTutorial && Data.Load.data._userTutorial.TutorialStep == 100)
        {
            SetTutorialMode(false);
            UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();
            UIManager.GetInstance()._Footer.UpdateSoloPlayBadgeIcon();
        }

        GetPackInfoTask();
    }

    /// <summary>
    /// Saves the auto-open choice. If a pack was opened during this visit, it destroys leftover
    /// card objects and moves the card asset paths from the resources manager into _loadList, so
    /// UnloadAssets releases them together with the pack textures.
    /// </summary>
    protected override void onClose()
    {
        base.onClose();
		PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN, _isSkipOpen);

        //オートで回っていた場合は動作を終了させる
        if (_isPackOpen)
        {
            List<CardObjData> list = UIManager.GetInstance().getCardList2DObjs();
            if (list.Count > 0)
            {
                list.ForEach(g => { Destroy(g.CardObj); });
            }

            if (Cute.Toolbox.ResourcesManager.CardListAssetPathList.Count > 0)
            {
                _loadList.AddRange(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
                Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();
            }

            MyPageMenu.SetEnableReloadCard();
        }

        _timerManager.Dispose();
        UnloadAssets();
        UIManager.GetInstance().DestroyView(UIManager.ViewScene.Gacha);
    }

    private void UnloadAssets()
    {
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadList);
        _loadList.Clear();
        _packAreaLayout.ClearPackBannerResources();
    }

    // 排出順ドラムロールリスト作成
    private void GetPackInfoTask()
    {
        bool isNotGetFinishedRewardList = (Data.Load.data._userTutorial.TutorialStep != 100); // 4-10終わってなければ倉庫に報酬があっても受け取らず進める
        // The API that leaves finished rewards unclaimed is chosen until tutorial step 100. On
        // reply the picker is loaded and built, and the footer shop badge is updated. This method
        // is also the callback after a point exchange, so the whole list is reloaded then.
        PackInfoTask task = new PackInfoTask(
            isNotGetFinishedRewardList 
                ? ApiType.Type.GetCrystalPackInfoNotGetFinishedRewardList 
                : ApiType.Type.GetCrystalPackInfo
            );
        task.SetParameter();
        
        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (r) =>
        {
            StartLoadCardPack(task.PackFirstTransitionData);
            UIManager.GetInstance()._Footer.SetShopBadgeIconVisible(task.NeedsFooterBadgeIcon);
        }));
    }

    /// <summary>
    /// Switches to My Page without waiting.
    /// </summary>
    private void BackToMyPage()
    {
        UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
        changeViewSceneParam.NotWait();
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, changeViewSceneParam);
    }

    /// <summary>
    /// Captures whether the tutorial has just ended before loading. Once all pack textures are in
    /// memory, it chooses the format and drum-roll index and builds the picker.
    /// </summary>
    private void StartLoadCardPack(PackInfoTask.PackFirstTransition packFirstTransition)
    {
        bool isTurorialEnd = _isTutorial && Data.Load.data._userTutorial.TutorialStep == 100;

        StartCoroutine(LoadCardPack_Coroutine(() => {

            var index = SetFormatAndGetIndex(isTurorialEnd, packFirstTransition);
            CreateCardPackTop(index);
        }));
    }

    /// <summary>
    /// Picks the pack to show, switches to its format and returns its index in that format's list.
    /// If the pack is not in the list, index 0 is used and that pack counts as shown. Example: a
    /// stored id at position 3 of the unlimited list sets the unlimited format and returns 3. The
    /// first-transition pack is marked viewed only when it is the one finally shown.
    /// </summary>
    private int SetFormatAndGetIndex(bool isTutorialEnd, PackInfoTask.PackFirstTransition packFirstTransition)
    {
        int viewPackId = GetViewPackId(isTutorialEnd, packFirstTransition);
        SetFormat(GetFormatByViewPackId(viewPackId));
        var packList = GetCurrentFormatPackList();
        var index = packList.FindIndex(data => data.PackId == viewPackId);
        if (index < 0)
        {
            index = DEFAULT_DRUMROLL_INDEX;
            viewPackId = packList[index].PackId;
        }
        if (packFirstTransition != null && packFirstTransition.PackId == viewPackId)
        {
            packFirstTransition.SaveViewed();
        }
        return index;
    }

    // ビューで最後に見たパックを設定する
    private int GetViewPackId(bool isTutorialEnd, PackInfoTask.PackFirstTransition packFirstTransition)
    {
        // The first matching case wins. Tutorial step 41 gives the legend pack, and a
        // just-finished tutorial gives the TS rotation ticket pack and stores it as last purchase.
        // After a purchase in this view the last bought pack is used. Then come a scene parameter
        // override, then a pack the server reports as updated, and finally the stored last
        // purchase.
        if (Data.Load.data._userTutorial.TutorialStep == 41)
        {
            return GetCurrentLegendPackId();
        }
        else if (isTutorialEnd)
        {
            int packId = GetCurrentTsRotationTicketPackId(); // 「タイムスリップリメンバー」を初期選択
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, packId);
            if (packFirstTransition != null)
            {
                packFirstTransition.SaveViewed();
            }
            return packId;
        }
        else if (_isPackOpen)
        {
            var packId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID);
            // Example: a last purchase of 97005 is replaced by whichever pack in 98001 to 98999 is
            // loaded; if none is loaded, 97005 stays.
            if (IsTsStepupFirstPackId(packId))
            {
                // TSステップアップ1が引かれるたびにTSステップアップ2に上書きされていると目当てのパックを引けなくなるので
                // TSステップアップはUIでの表示をTSステップアップ2に統一する
                if (Data.PackInfo.dataList.Find(p => IsTsStepupSecondPackId(p.PackId)) is PackConfig tsStepupSecondPackConfig)
                {
                    packId = tsStepupSecondPackConfig.PackId;
                }
            }
            return packId;
        }

        // A scene parameter may ask for a pack; the legend and TS rotation marker ids are
        // translated to the pack of that kind currently loaded.
        var sceneData = UIManager.GetInstance().GetCurrentSceneParam<GachaUIParam>();
        if (sceneData.EnableOverRideDefaultPackId)
        {
            int overrideDefaultPackId = sceneData.OverrideDefaultPackId;
            if (overrideDefaultPackId == LEGEND_PACK_GACHA_ID)
            {
                return GetCurrentLegendPackId();
            }
            if (overrideDefaultPackId == TS_ROTATION_TICKET_ID)
            {
                return GetCurrentTsRotationTicketPackId();
            }
            // For a base pack with an attached additional pack, the additional pack is chosen in
            // two cases. One is when it is the updated pack, and it is then stored under both
            // keys. The other is when it was the last pack bought in that family. Otherwise the
            // request falls through to the skin pickup check and then to the base id itself.
            if (GetAdditionalPackByBasePackId(overrideDefaultPackId) is PackConfig additionalPack)
            {
                if (packFirstTransition != null &&
                    packFirstTransition.IsUpdate() &&
                    additionalPack.PackId == packFirstTransition.PackId)
                {
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, packFirstTransition.PackId);
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID_IN_EXIST_ADDITIONALPACK, packFirstTransition.PackId);
                    return packFirstTransition.PackId;
                }
                if (additionalPack.PackId == PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID_IN_EXIST_ADDITIONALPACK))
                {
                    return additionalPack.PackId;
                }
            }
            if (GetTsSkinPickupPackByBasePackId(overrideDefaultPackId) is PackConfig tsSkinPack)
            {
                return tsSkinPack.PackId;
            }
            return overrideDefaultPackId;
        }

        // A server-reported updated pack wins over the stored choice and becomes the stored
        // choice, also under the additional-pack key when it is an additional pack.
        if (packFirstTransition != null && packFirstTransition.IsUpdate())
        {
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, packFirstTransition.PackId);
            if (IsAdditionalPackId(packFirstTransition.PackId))
            {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID_IN_EXIST_ADDITIONALPACK, packFirstTransition.PackId);
            }
            return packFirstTransition.PackId;
        }

        return PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID);
    }

    /// <summary>
    /// An id of -1 yields rotation. Any other id yields unlimited only when IsUnlimitedCardPackId
    /// accepts it, so ids outside the basic range still open the rotation format.
    /// </summary>
    private Format GetFormatByViewPackId(int viewPackId)
    {
        if (viewPackId != -1)
        {
            return IsUnlimitedCardPackId(viewPackId) ? Format.Unlimited : Format.Rotation;
        }
        return Format.Rotation;
    }

    /// <summary>
    /// Before the picker is built, replays the results of the previous purchase if there was one.
    /// It then queues every pack's poster, title logo, icon, drum-roll logo, optional bonus poster
    /// and appeal image, plus the shared vertical bar image. callback is invoked once the whole
    /// group has loaded.
    /// </summary>
    private IEnumerator LoadCardPack_Coroutine(Action callback)
    {
        var resMgr = Cute.Toolbox.ResourcesManager;
        bool needTutorialTips = _isTutorial;
        bool isSkipped = _cardPackManager.IsSkipped;
        // With auto-open on, the cards were not flipped one by one, so the result dialog lists
        // them. Its close shows the mission rewards and tutorial finish tips, and the tips are
        // suppressed further down. The loop waits for the dialog to finish loading before the
        // loading overlay is removed.
        if (isSkipped && _packOpenData != null)
        {
            needTutorialTips = false;

            _gachaResultDialog.Create(_packOpenData, _cardDetailDialog);
            _gachaResultDialog.AddOnClose(() =>
            {
                CreateRewardFromMisshonDialog(needTutorialTips);
                ShowTutorialFinishTips();
            });

            while (_gachaResultDialog.IsLoading)
            {
                yield return null;
            }
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        }

        // Purchase rewards come first; while their dialog is up, flicking the result dialog is
        // blocked. Without rewards and without the skipped result dialog, the mission reward chain
        // starts directly.
        if (_packOpenData != null)
        {
            if (_packOpenData.reward_list.Count > 0)
            {
                _gachaResultDialog.IsFlickEnable = false;
                CreateRewardDialog(needTutorialTips, isSkipped);
            }
            else if (!isSkipped)
            {
                CreateRewardFromMisshonDialog(needTutorialTips);
            }
        }

        // Cleared so that a rebuild without a new purchase shows none of these dialogs again.
        _packOpenData = null;

        List<PackConfig> packConfigList = Data.PackInfo.dataList;
        for (int i = 0; i < packConfigList.Count; i++)
        {
            PackConfig packConfig = packConfigList[i];
            _loadList.Add(packConfig.GetPackPosterTexturePath(false));
            _loadList.Add(packConfig.GetPackTitleLogoTexturePath(false));
            _loadList.Add(packConfig.GetPackIconTexturePath(false));
            _loadList.Add(packConfig.GetPackDrumrollLogoTexturePath(false));
            // The bonus poster is loaded only for prerelease packs that are not count limited.
            if (packConfig.IsPrerelease && !packConfig.PrereleasePurchaseInfo.IsCountLimitedPrerelease)
            {
                _loadList.Add(packConfig.GetPackBounsPosterTexturePath(false));
            }
            if (packConfig.IsShowAppealImage)
            {
                var appealImage = Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                    string.Format(APPEAL_IMAGE, packConfig.PackId),
                    Cute.ResourcesManager.AssetLoadPathType.ShopCardPack
                    );
                _loadList.Add(appealImage);
            }
        }

        const string VERTICAL_BAR_IMAGE = "cmn_shop_icon_1";
        _loadList.Add(resMgr.GetAssetTypePath(VERTICAL_BAR_IMAGE, Cute.ResourcesManager.AssetLoadPathType.Effect2D));

        resMgr.StartCoroutine_LoadAssetGroupAsync(_loadList, () =>
        {
            callback.Call();
        });
    }


    /// <summary>
    /// Shows mission rewards from the last pack open in an OK dialog when there are any. Closing
    /// it, or having no rewards, leads to the card-point dialog, then the tutorial finish tips when
    /// needed, then the exchange prompt, then the achievement log. Both branches end in the same
    /// chain; rewards only add one dialog in front.
    /// </summary>
    private void CreateRewardFromMisshonDialog(bool needTutorialTips)
    {
        // 配布枚数ダイアログ
        if (Data.PackOpen.data.AchievedInfo != null && Data.PackOpen.data.AchievedInfo._rewards.Count > 0)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Story_0029"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            //黒い影部分の処理
            dialog.gameObject.layer = LayerMask.NameToLayer("MyPage");
            dialog.SetBackViewLayer(LayerMask.NameToLayer("MyPage"));

            dialog.SetPanelSortingOrder(ORDER_REWARD_DIALOG);

            // The dialog and its back view are placed at z -1 so they draw in front, with depth
            // 600 for the dialog and 610 for the reward panel inside it.
            dialog.gameObject.transform.localPosition = Vector3.back;
            dialog.SetBackViewPosition(Vector3.back);
            dialog.SetPanelDepth(DEPTH_REWARD_DIALOG_PANEL);
            dialog.OnClose = () =>
            {
                //CPが付与されたダイアログを表示させる
                DialogCreator.ShowCpAppliedDialog(Data.PackOpen.data.AchievedInfo._lotteryData, () =>
                {
                    if (needTutorialTips)
                    {
                        ShowTutorialFinishTips();
                    }

                    ShowGachaPointExchangeable(() =>
                    {
                        UIManager.GetInstance().StartCoroutine(ShowAchieveLog(Data.PackOpen.data.NotificatonAnimationParams));
                    });
                });
            };

            // The reward list is a child panel with its own depth and sorting order; it is fed one
            // reward at a time and finished with EndCreate.
            RewardBase rewardBase = NGUITools.AddChild(dialog.gameObject, _prefabRewardDialog.gameObject).GetComponent<RewardBase>();
            rewardBase.GetComponent<UIPanel>().depth = DEPTH_REWARD_DIALOG_INNER;
            rewardBase.GetComponent<UIPanel>().sortingOrder = ORDER_REWARD_DIALOG;
            rewardBase.SetCardDetailUI(_cardDetailDialog);


            for (int i = 0; i < Data.PackOpen.data.AchievedInfo._rewards.Count; i++)
            {
                rewardBase.AddReward(Data.PackOpen.data.AchievedInfo._rewards[i]);
            }

            rewardBase.EndCreate();
        }
        else
        {
            DialogCreator.ShowCpAppliedDialog(Data.PackOpen.data.AchievedInfo._lotteryData, () =>
            {
                if (needTutorialTips)
                {
                    ShowTutorialFinishTips();
                }

                ShowGachaPointExchangeable(() =>
                {
                    UIManager.GetInstance().StartCoroutine(ShowAchieveLog(Data.PackOpen.data.NotificatonAnimationParams));
                });
            });
        }
    }

    /// <summary>
    /// Shows purchase rewards from _packOpenData in the same layout as the mission reward dialog.
    /// Closing it unblocks the result dialog's flick and, when opening was not skipped, continues
    /// to the mission reward chain. On the skipped path the result dialog starts that chain
    /// instead.
    /// </summary>
    private void CreateRewardDialog(bool needTutorialTips, bool isSkipped)
    {
        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);

        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_BuyCard_004_Title"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        //黒い影部分の処理
        dialog.gameObject.layer = LayerMask.NameToLayer("MyPage");
        dialog.SetBackViewLayer(LayerMask.NameToLayer("MyPage"));

        dialog.SetPanelSortingOrder(ORDER_REWARD_DIALOG);

        dialog.gameObject.transform.localPosition = Vector3.back;
        dialog.SetBackViewPosition(Vector3.back);
        dialog.SetPanelDepth(DEPTH_REWARD_DIALOG_PANEL);
        
        dialog.OnClose = () =>
        {
            _gachaResultDialog.IsFlickEnable = true;
            if (!isSkipped)
            {
                CreateRewardFromMisshonDialog(needTutorialTips);
            }
        };

        var rewardBase = NGUITools.AddChild(
            dialog.gameObject, _prefabRewardDialog.gameObject).GetComponent<RewardBase>();
        rewardBase.GetComponent<UIPanel>().depth = DEPTH_REWARD_DIALOG_INNER;
        rewardBase.GetComponent<UIPanel>().sortingOrder = ORDER_REWARD_DIALOG;
        rewardBase.SetCardDetailUI(_cardDetailDialog);

        for (int i = 0; i < _packOpenData.reward_list.Count; i++)
        {
            rewardBase.AddReward(_packOpenData.reward_list[i]);
        }

        rewardBase.EndCreate();
    }

    /// <summary>
    /// Runs once. It clears the tutorial flag, shows the card-pack shop tips and re-enables the
    /// back key when they close. It also records the point-exchange tips as seen, so ShowFirstTips
    /// will not show them afterwards.
    /// </summary>
    private void ShowTutorialFinishTips()
    {
        if (_isTutorial)
        {
            _isTutorial = false;
            UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.ShopCardPack, () =>
            {
                GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
            });
            FirstTips.SaveFinishFirstTips(FirstTips.TipsType.GachaPointExchange);
        }
    }

    //カードパック排出開始
    private void CreateCardPackTop(int index, bool fade = true)
    {
        // Rebuilds the picker for the current format with index as the selected pack;
        // IsDuringPackOpen is cleared because the top screen is being shown again.
        IsDuringPackOpen = false;
        if (!_cardPackTopPanel.activeSelf)
        {
            _cardPackTopPanel.SetActive(true);
        }

        UpdateUserItemCount();

        var packList = GetCurrentFormatPackList();

        List<ShopDrumrollScrollManager.DrumrollItem> drumrollItem = new List<ShopDrumrollScrollManager.DrumrollItem>();

        //カードパック種類ドラムロール
        foreach (var packData in packList)
        {
            var texture = Cute.Toolbox.ResourcesManager.LoadObject(packData.GetPackDrumrollLogoTexturePath(true)) as Texture;
            bool isPrerelease = false;
            bool isNew = false;
            // At tutorial step 41 no item shows a prerelease or new mark; otherwise a prerelease
            // item does not also show new.
            if (Data.Load.data._userTutorial.TutorialStep != 41)
            {
                isPrerelease = packData.IsPrerelease;
                isNew = !isPrerelease && packData.IsNew;
            }
            drumrollItem.Add(new ShopDrumrollScrollManager.DrumrollItem(texture, isNew, isPrerelease));
        }

        // Whichever format is active, currentFormatPackList ends up as the rotation list and
        // opponentFormatPackList as the unlimited list. So _rotationBadge and _unlimitedBadge each
        // follow their own format's tickets.
        var currentFormatPackList = default(List<PackConfig>);
        var opponentFormatPackList = default(List<PackConfig>);
        if (_isRotation)
        {
            currentFormatPackList = packList;
            opponentFormatPackList = GetPackList(false);
        }
        else
        {
            currentFormatPackList = GetPackList(true);
            opponentFormatPackList = packList;
        }
        
        _rotationBadge.SetActive(false);
        // The rotation badge lights if any non-prerelease rotation pack has its ticket in the
        // inventory; the unlimited check does not look at prerelease.
        for (int i = 0; i < currentFormatPackList.Count; i++)
        {
            if (PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Item, currentFormatPackList[i].GetTicketId()) > 0
                && !currentFormatPackList[i].IsPrerelease) {
                _rotationBadge.gameObject.SetActive(true);
                break;
            }
        }
        _unlimitedBadge.SetActive(false);
        for (int i = 0; i < opponentFormatPackList.Count; i++)
        {
            if (PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Item, opponentFormatPackList[i].GetTicketId()) > 0) {
                _unlimitedBadge.gameObject.SetActive(true);
                break;
            }
        }

        // After the scroll is built, drum-roll items are matched to packList by index, so the item
        // order must equal the pack list order.
        StartCoroutine(
            _drumrollManager.CreateDrumrollScroll_Coroutine(
                drumrollItem, index, ChangePackTop, () =>
                {
                    SetEnableScroll(true);
                    for (int i = 0; i < packList.Count; ++i)
                    {
                        PackConfig packConfig = packList[i];
                        int userCnt = PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Item, packConfig.GetTicketId());
                        var item = _drumrollManager.ItemList[i].GetComponent<ShopDrumrollScrollItem>();
                        var activeBadge = userCnt > 0;
                        // A prerelease pack with zero remaining ticket or rupy purchases hides its
                        // badge even when tickets are held.
                        if (packConfig.IsPrerelease) {
                            if (packConfig.PrereleasePurchaseInfo.TicketRupyCountRemain == 0) {
                                activeBadge = false;
                            }
                        }
                        item.SetActiveBadge(activeBadge);

                        // During tutorial step 41, every pack except legend packs is greyed out.
                        if (Data.Load.data._userTutorial.TutorialStep == 41)
                        {
                            UIManager.SetObjectToGrey(item.gameObject, !IsLegendPackId(packConfig.PackId));
                        }
                    }
                    ChangePackTop(index);
                    // Only the fade path reports the view as ready; format switches rebuild with
                    // fade false and skip it.
                    if (fade)
                    {
                        if (_isPackOpen)
                        {
                            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
                        }
                        UIManager.GetInstance().OnReadyViewScene();
                    }

                    if (Data.Load.data._userTutorial.TutorialStep == 41)
                    {
                        SetTutorialMode(true);
                    }

                    StartCoroutine(ShowTimeslipResurgentFirstTips());
                })
            );
    }

    /// <summary>
    /// Shows the resurgent-card tips only outside the tutorial and only in the unlimited format,
    /// after waiting until the point-exchange tips and any other first tips have closed.
    /// </summary>
    private IEnumerator ShowTimeslipResurgentFirstTips()
    {
        if (_isTutorial) {
            yield break;
        }
        if (_isRotation) {
            yield break;
        }

        // 交換チップが表示中の場合は終了を待つ
        while (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.GachaPointExchange) ||
            UIManager.GetInstance().IsActiveFirstTips() == true) {
            yield return null;
        }
		
        UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.TimeslipResurgentCard, null);
    }

    /// <summary>
    /// Greys out or restores every control that could leave the guided purchase: unlimited button,
    /// back button, skip toggle, rate button, crystal purchase, scrolling and footer buttons.
    /// Leaving tutorial mode also tells My Page the tutorial is over. The toggle's check sprite
    /// alpha is then set from _isSkipOpen (1 or 0); in tutorial the check is hidden.
    /// </summary>
    private void SetTutorialMode(bool isTutorial)
    {
        UIManager.SetObjectToGrey(_unlimitedBtn.gameObject, isTutorial);
        UIManager.SetObjectToGrey(_topBar.BackButton.gameObject, isTutorial);
        UIManager.SetObjectToGrey(_skipToggleBtn.gameObject, isTutorial);
        _packAreaLayout.SetToGrayRateButton(isTutorial);
        _topBar.BuyCrystalButton.isEnabled = !isTutorial;
        SetEnableScroll(!isTutorial);
        var footer = UIManager.GetInstance()._Footer;
        for (int i = 0; i < footer._underButtons.Length; ++i)
        {
            footer.SetButtonEnableColorChange(i, !isTutorial);
        }
        footer.SetButtonEnable((int)Footer.Button.SINGLE_PLAY, !isTutorial);
        float alpha;
        if (!isTutorial)
        {
            MyPageMenu.Instance.FinishTutorialMode();
            alpha = _isSkipOpen ? 1f : 0f;
        }
        else
        {
            alpha = 0f;
        }
        _skipToggleBtn.activeSprite.gameObject.GetComponent<UISprite>().alpha = alpha;
    }

    /// <summary>
    /// Enabling the scroll deactivates the scroll-stop collider and disabling it activates the
    /// collider; if no collider is assigned, nothing changes.
    /// </summary>
    private void SetEnableScroll(bool enable)
    {
        if (_scrollStopCollider != null)
        {
            _scrollStopCollider.SetActive(!enable);
        }
    }


    /// <summary>
    /// ユーザーの所持しているゲーム内通過表示の更新
    /// </summary>
    public void UpdateUserItemCount()
    {
        _packAreaLayout.UpdateRupyCount(PlayerStaticData.UserRupyCount);
        _packAreaLayout.UpdateCrystalCount(PlayerStaticData.UserCrystalCount);
    }

    // スキップボタン
    private void OnChangeSkipBtn()
    {
        // Returns when the toggle already matches the stored state, so only real changes play the
        // on or off sound. The value is written to preferences in onClose.
        if (_skipToggleBtn.value == _isSkipOpen)
        {
            return;
        }
        if (_skipToggleBtn.value)
        {
			_isSkipOpen = true;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
        }
        else
        {
			_isSkipOpen = false;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
        }
    }

    /// <summary>
    /// Asks whether to exchange card points now. The blue button opens the exchange dialog for
    /// openedPackConfig, and onFinish runs from the dialog's close handler.
    /// </summary>
    private void GhachaPointConfirmDialog(PackConfig openedPackConfig, Action onFinish = null)
    {
        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetTitleLabel(Data.SystemText.Get("Shop_0171"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetText(Data.SystemText.Get("Shop_0172"), isHideText: false);
        dialog.SetLayer("MyPage");

        dialog.SetPanelSortingOrder(ORDER_REWARD_DIALOG);

        dialog.gameObject.transform.localPosition = Vector3.back;
        dialog.SetBackViewPosition(Vector3.back);
        dialog.SetPanelDepth(DEPTH_REWARD_DIALOG_PANEL);
        dialog.OnClose = () =>
        {
            onFinish.Call();
        };
        dialog.SetButtonText(Data.SystemText.Get("Shop_0154"));
        dialog.onPushButton1 = () =>
        {
            OnPushExchangeGachaPoint(openedPackConfig);
        };
    }

    private List<PackConfig> GetCurrentFormatPackList()
    {
        return GetPackList(_isRotation);
    }

    /// <summary>
    /// Rotation list: packs flagged to hide when unaffordable appear only when buyable. A starter
    /// set appears while opens stay below its limit (limit 1, opened 0) or once opened in this
    /// view. Every other pack appears unless it is unlimited. Unlimited list: only ids that
    /// IsUnlimitedCardPackId accepts.
    /// </summary>
    private List<PackConfig> GetPackList(bool rotation)
    {
        if (rotation)
        {
            Func<PackConfig, bool> rotationCheck = (packInfo) =>
            {
                // ローテーション初心者セットが引ける場合はこのフラグをオンにして、
                // 他ローテーションパックを引ける状態に関わらずローテーション初心者セットを表示する。
                if (packInfo.IsHideNotEnoughBuy) {
                    return packInfo.EnableBuyPack();
                } else if (packInfo.IsRotationStarterCardPack) {
                    return packInfo.OpenCountLimit > packInfo.OpenCount || _isRotationStarterCardPackOpen;
                } else {
                    return !IsUnlimitedCardPackId(packInfo.PackId);
                }
            };

            return Data.PackInfo.dataList.FindAll(data => rotationCheck(data));
        }
        else
        {
            return Data.PackInfo.dataList.FindAll(data => IsUnlimitedCardPackId(data.PackId));
        }
    }

    private bool ContainsRotationCardSet(int parentGachaId)
    {
        // True when the id is in the loaded rotation set list, or in the prerelease rotation list
        // while prerelease status is PRE_ROTATION.
        if (Data.Load.data.RotationCardSetList.Contains(parentGachaId))
        {
            return true;
        }
        // プレリリースのローテセットリストも含む
        if (Prerelease.Status == Prerelease.eStatus.PRE_ROTATION
            && Prerelease.Instance.RotationCardSetList.Contains(parentGachaId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 通常カードパック(ドロップ&プレミアム)かどうかを返す
    /// </summary>
    /// <param name="packId"></param>
    /// <returns></returns>
    private bool IsBasicPackId(int packId)
    {
        // Start is exclusive and end inclusive, so 10001 to 14999 count as basic packs.
        return BASIC_PACK_ID_START < packId && packId <= BASIC_PACK_ID_END;
    }

    /// <summary>
    /// 追加カードパックかどうかを返す
    /// </summary>
    /// <param name="packId"></param>
    /// <returns></returns>
    public static bool IsAdditionalPackId(int packId)
    {
        // Matches 15001 to 15999.
        return ADDITIONAL_PACK_ID_START < packId && packId <= ADDITIONAL_PACK_ID_END;
    }

    public static bool IsTsSkinPickupPackId(int packId)
    {
        return TS_SKIN_PICKUP_PACK_ID_START < packId && packId <= TS_SKIN_PICKUP_PACK_ID_END;
    }

    public static bool IsTsStepupPackId(int packId)
    {
        // True for either step-up stage range.
        return IsTsStepupFirstPackId(packId) || IsTsStepupSecondPackId(packId);
    }

    private static bool IsTsStepupFirstPackId(int packId)
    {
        return TS_STEPUP_GACHA_FIRST_ID_START < packId && packId <= TS_STEPUP_GACHA_FIRST_ID_END;
    }

    private static bool IsTsStepupSecondPackId(int packId)
    {
        return TS_STEPUP_GACHA_SECOND_ID_START < packId && packId <= TS_STEPUP_GACHA_SECOND_ID_END;
    }

    /// <summary>
    /// タイムスリップローテーションカードパックかどうかを返す
    /// </summary>
    /// <param name="packId"></param>
    /// <returns></returns>
    private bool IsTsRotationTicketPackId(int packId)
    {
        // Matches 80001 to 89001, a range that includes TS_ROTATION_TICKET_ID.
        return TS_ROTATION_TICKET_PACK_ID_START < packId && packId <= TS_ROTATION_TICKET_PACK_ID_END;
    }

    /// <summary>
    /// レジェンド交換チケットパックかどうかを返す
    /// </summary>
    /// <param name="packId"></param>
    /// <returns></returns>
    private bool IsLegendPackId(int packId)
    {
        // Example: 90001 and every id from 99000 upward match; 90002 and 98000 do not.
        return packId == LEGEND_PACK_GACHA_ID || TS_LEGEND_PACK_GACHA_ID <= packId;
    }

    private int GetCurrentTsRotationTicketPackId()
    {
        // Returns the id of the first loaded pack in the TS rotation range, in the order of the
        // loaded pack list.
        return Data.PackInfo.dataList.FirstOrDefault(p => IsTsRotationTicketPackId(p.PackId)).PackId;
    }

    private int GetCurrentLegendPackId()
    {
        // Returns the id of the first loaded pack that IsLegendPackId accepts, in the order of the
        // loaded pack list.
        return Data.PackInfo.dataList.FirstOrDefault(p => IsLegendPackId(p.PackId)).PackId;
    }

    // 指定した通常カードパック（ドロップ&プレミアム）に紐づく追加カードパックを返す
    private PackConfig GetAdditionalPackByBasePackId(int basePackId)
    {
        // Among packs whose BasePackId equals the argument, returns the first additional pack, or
        // null when there is none.
        var packs = Data.PackInfo.dataList.FindAll(p => p.BasePackId == basePackId);
        return packs?.FirstOrDefault(p => IsAdditionalPackId(p.PackId));
    }

    private PackConfig GetTsSkinPickupPackByBasePackId(int basePackId)
    {
        // Among packs whose BasePackId equals the argument, returns the first TS skin pickup pack,
        // or null when there is none.
        var packs = Data.PackInfo.dataList.FindAll(p => p.BasePackId == basePackId);
        return packs?.FirstOrDefault(p => IsTsSkinPickupPackId(p.PackId));
    }

    /// <summary>
    /// Unlimited means a basic pack id that is in neither the loaded rotation set list nor, during
    /// PRE_ROTATION, the prerelease rotation list. Example: 12000 in neither list is unlimited,
    /// while 15500 is outside the basic range and so is not.
    /// </summary>
    private bool IsUnlimitedCardPackId(int packId)
    {
        if (!IsBasicPackId(packId))
        {
            return false;
        }
        if (Data.Load.data.RotationCardSetList.Contains(packId))
        {
            return false;
        }
        if (Prerelease.Status == Prerelease.eStatus.PRE_ROTATION
            && Prerelease.Instance.RotationCardSetList.Contains(packId))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sets only the format flag and the button sprites; callers rebuild the picker themselves.
    /// </summary>
    private void SetFormat(Format format)
    {
        _isRotation = format == Format.Rotation;
        if (format == Format.Rotation)
        {
            _rotationBtn.normalSprite = FORMAT_BTN_ROTATION_ON;
            _unlimitedBtn.normalSprite = FORMAT_BTN_UNLIMITED_OFF;
        }
        else
        {
            _rotationBtn.normalSprite = FORMAT_BTN_ROTATION_OFF;
            _unlimitedBtn.normalSprite = FORMAT_BTN_UNLIMITED_ON;
        }
    }

    private void ShowGachaPointExchangeable(Action onFinish = null)
    {
        // Runs once per flagged purchase. It finds the opened pack and, for SP packs, switches to
        // the pack that holds the points, then asks about an exchange if those points are now
        // exchangeable. Every other path calls onFinish at once, so the achievement log still
        // follows.
        if (!_isCheckGachaPointConfirmDialog)
        {
            onFinish.Call();
            return;
        }
        _isCheckGachaPointConfirmDialog = false;

        var openedPackInfo = Data.PackInfo.dataList.FirstOrDefault(data => data.PackId == _openedPackId);

        if (openedPackInfo == null || openedPackInfo.GachaPointData == null)
        {
            onFinish.Call();
            return;
        }

        PackConfig pack;
        if (openedPackInfo.IsSpecialCardPack)
        {
            pack = Data.PackInfo.dataList.FirstOrDefault(data => data.PackId == openedPackInfo.GachaPointData.GachaPointPackId);
        }
        else
        {
            pack = openedPackInfo;
        }

        if (pack.GachaPointData == null)
        {
            onFinish.Call();
            return;
        }

        if (pack.GachaPointData.IsExchangeableGachaPoint)
        {
            GhachaPointConfirmDialog(pack, onFinish);
        }
        else
        {
            onFinish.Call();
        }
    }

    /// <summary>
    /// The exchange dialog is given GetPackInfoTask, so a finished exchange reloads pack info and
    /// rebuilds the picker.
    /// </summary>
    private void OnPushExchangeGachaPoint(PackConfig packConfig)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        _gachaPointExchangeDialog.CreateGachaPointExchangeDialog(packConfig, GetPackInfoTask);
    }

    /// <summary>
    /// index refers to the current format's list, the same list the drum roll was built from.
    /// </summary>
    private void ChangePackTop(int index)
    {
        //カードパック内容を最新の状態に変更する
        PackConfig packConfig = GetCurrentFormatPackList()[index];
        _packAreaLayout.ShowPackLayout(packConfig, _loadList);
    }

    /// <summary>
    /// Routes a purchase by pack type. Crystal types first pass the regulation and balance check.
    /// Multi types open the count selector, while SP and daily go straight to confirmation with a
    /// fixed count of 10 or 1. Skin packs go to skin selection and starter sets to class selection.
    /// Ticket and rupy multi skip the crystal check.
    /// </summary>
    private void OnClickPurchaseButton(PackConfig packConfig, PackChildGachaInfo gachaInfo)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        switch (gachaInfo.PackType)
        {
            case CardPackType.CRYSTAL_SPECIAL:
                if (!CheckBuyPackWithCrystal(gachaInfo))
                {
                    break;
                }
                CreatePurchasePackConfirmDialog(packConfig, gachaInfo, SPECIAL_CARD_PACK_NUM);
                break;
            case CardPackType.DAILY:
                if (!CheckBuyPackWithCrystal(gachaInfo))
                {
                    break;
                }
                CreatePurchasePackConfirmDialog(packConfig, gachaInfo, DAILY_BUY_PACK_NAM);
                break;
            case CardPackType.CRYSTAL_SELECT_SKIN:
                if (!CheckBuyPackWithCrystal(gachaInfo))
                {
                    break;
                }
                PurchaseSelectSkinCard(packConfig, gachaInfo);
                break;
            case CardPackType.CRYSTAL_ACQUIRE_SKIN_CARD_PACK:
                if (!CheckBuyPackWithCrystal(gachaInfo))
                {
                    break;
                }
                PurchaseAcquireSkinCard(packConfig, gachaInfo);
                break;
            case CardPackType.CRYSTAL_MULTI:
                if (!CheckBuyPackWithCrystal(gachaInfo))
                {
                    break;
                }
                CreateSelectBuyNumDialog(packConfig, gachaInfo);
                break;
            case CardPackType.ROTATION_STARTER_PACK:
                if (!CheckBuyPackWithCrystal(gachaInfo))
                {
                    break;
                }
                StarterPackClassSelect(packConfig, gachaInfo);
                break; 
            case CardPackType.TICKET_MULTI:
                CreateSelectBuyNumDialog(packConfig, gachaInfo);
                break;
            case CardPackType.RUPY_MULTI:
                CreateSelectBuyNumDialog(packConfig, gachaInfo);
                break;
            case CardPackType.FREE_PACKS:
            case CardPackType.FREE_PACK_WITH_SKIN:
                // Free packs in the starter category still need a class choice; other free packs
                // confirm the whole bundle of PackCountBuyPer.
                if (packConfig.Category == PackCategory.RotationStarterCardPack)
                {
                    StarterPackClassSelect(packConfig, gachaInfo);
                } 
                else
                {
                    CreatePurchasePackConfirmDialog(packConfig, gachaInfo, gachaInfo.PackCountBuyPer);
                }
                break;
        }
    }
    
    /// <summary>
    /// Hosts the class-select panel in a dialog, passing the remembered class and PurchasePack as
    /// the buy action; SetSelectedClassId keeps the choice for the next opening.
    /// </summary>
    private void StarterPackClassSelect(PackConfig packConfig, PackChildGachaInfo info)
    {
        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        var starterClassSelectPanel = Instantiate(StarterClassSelectDialog);
        dialog.SetObj(starterClassSelectPanel);
        starterClassSelectPanel.GetComponent<Wizard.StarterClassSelectDialog>().Init(dialog,
            packConfig, info, _localSelectedClassId, PurchasePack,  SetSelectedClassId);
    }

    private void SetSelectedClassId(int classId)
    {
        _localSelectedClassId = classId;
    }
    

    private bool CheckBuyPackWithCrystal(PackChildGachaInfo gachaInfo)
    {
        // ガチャサーバならここまで来るか怪しそうだけど、一応制限かけとく
        if (PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.GACHA))
        {
            LootBoxDialogUtility.CreateLootBoxRegulationDialog(PlayerStaticData.LootBoxType.GACHA);
            return false;
        }

        int minPackNum = GetMinimumPurchasePackNum(gachaInfo);
        if (PlayerStaticData.UserCrystalCount < gachaInfo.Cost * minPackNum)
        {
            // クリスタルが足りない
            ShopCommonUtility.CreateCrystalShortagePopup();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Opens the count selector capped by GetAblePackNumByGachaInfo; the selector calls
    /// CreatePurchasePackConfirmDialog with the chosen count. At tutorial step 41 the dialog moves
    /// to this view's layer, cannot be closed and shows the guide.
    /// </summary>
    private void CreateSelectBuyNumDialog(PackConfig packConfig, PackChildGachaInfo info)
    {
        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(Data.SystemText.Get("Dia_BuyCard_002_Title"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
        dialog.SetReturnMsg();
        dialog.SetPanelDepth(DEPTH_SELECT_BUY_NUM_DIALOG);


        int maxBuyPackNum = GetAblePackNumByGachaInfo(packConfig, info);
        var prefab = Instantiate(_prefabDialogSelectBuyNumber);
        dialog.SetObj(prefab.gameObject);
        prefab.Init(dialog, packConfig, info, maxBuyPackNum, CreatePurchasePackConfirmDialog);
        if (Data.Load.data._userTutorial.TutorialStep == 41)
        {
            dialog.gameObject.SetLayer(this.gameObject.layer);
            dialog.SetBackViewLayer(this.gameObject.layer);
            dialog.SetDialogNoClose();
            prefab.SetTutorialGuide();
        }
    }

    private void CreatePurchasePackConfirmDialog(PackConfig packConfig, PackChildGachaInfo gachaInfo, int buyPackNum)
    {
        // Checks the count against the current maximum and returns without a dialog when the count
        // is too high or nothing can be bought. It then builds the confirmation, whose first
        // button calls PurchasePack; the content depends on the pack type, with a card point
        // preview for point-earning packs.
        int maxBuyPackNum = GetAblePackNumByGachaInfo(packConfig, gachaInfo);
        if (buyPackNum > maxBuyPackNum || maxBuyPackNum <= 0)
        {
            return;
        }

        SystemText systemText = Data.SystemText;

        DialogBase dialog = ShopCommonUtility.CreateBasePopupPurchaseConfirm(new EventDelegate(() =>
        {
            PurchasePack(packConfig, gachaInfo, buyPackNum);
        }));
        dialog.SetTitleLabel(Data.SystemText.Get("Dia_BuyCard_001_Title"));
        dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;

        // At tutorial step 41 only the purchase button stays active and a finger guide points at
        // it; the guide is reset when the dialog starts closing.
        if (Data.Load.data._userTutorial.TutorialStep == 41)
        {
            dialog.SetButtonDisable(false, true, false, false);
            dialog.SetDialogNoClose();
            dialog.gameObject.SetLayer(this.gameObject.layer);
            dialog.SetBackViewLayer(this.gameObject.layer);
            dialog.SetPanelDepth(DEPTH_TUTORIAL_BUY_CONFIRM);

            //指の画像
            MyPageMenu.Instance.SetGuideEffect(dialog.Btn1GameObject.transform, new Vector3(-110, 0, 0), -90);

            dialog.OnCloseStart = () =>
            {
                MyPageMenu.Instance.ResetFirstGuide();
            };
        }

        var prefab = Instantiate(_prefabDialogPurchaseConfirm);
        dialog.SetObj(prefab.gameObject);

        string descText = systemText.Get("Shop_0043", packConfig.Title, buyPackNum.ToString());

        // Total shown cost, e.g. cost 100 times 10 packs gives 1000.
        int costNum = gachaInfo.Cost * buyPackNum;
        switch (gachaInfo.PackType)
        {
            case CardPackType.CRYSTAL_MULTI:
                prefab.SetClystalConfirmDialog(costNum, descText, PlayerStaticData.UserCrystalCount, packConfig.ExpirtyInfo);
                ChangePurchaceConfirmDialogLayout(prefab, packConfig.PackId);
                break;
            case CardPackType.DAILY:
                prefab.SetClystalConfirmDialog(costNum, descText, PlayerStaticData.UserCrystalCount, packConfig.ExpirtyInfo);
                ChangePurchaceConfirmDialogLayout(prefab, packConfig.PackId);
                dialog.SetTitleLabel(Data.SystemText.Get("Dia_BuyCard_003_Title"));
                break;
            case CardPackType.TICKET_MULTI:
                var texture = Cute.Toolbox.ResourcesManager.LoadObject(packConfig.GetPackIconTexturePath(true)) as Texture;
                prefab.SetTicketConfirmDialog(costNum, descText, gachaInfo.CostGoodsCount, texture);
                break;
            case CardPackType.RUPY_MULTI:
                prefab.SetRupyConfirmDialog(costNum, descText, PlayerStaticData.UserRupyCount);
                break;
            case CardPackType.CRYSTAL_SPECIAL:
                string descTextpack = systemText.Get("Shop_0101", packConfig.Title);
                prefab.SetClystalConfirmDialog(costNum, descTextpack, PlayerStaticData.UserCrystalCount, packConfig.ExpirtyInfo);
                ChangePurchaceConfirmDialogLayout(prefab, packConfig.PackId);

                dialog.SetTitleLabel(packConfig.Title);
                break;
            case CardPackType.FREE_PACKS:
            case CardPackType.FREE_PACK_WITH_SKIN:
                prefab.SetFreePacksConfirmDialog(descText, costNum, gachaInfo.AvailableCount, gachaInfo.PackCountBuyPer, gachaInfo.CampaignName);
                break;
        }

        if (packConfig.GachaPointData != null)
        {
            GachaPointData gachaPointData = packConfig.GachaPointData;
            int increaseGachaPoint = gachaPointData.IncreaseGachaPoint;
            if (gachaInfo.OverrideIncreaseGachaPoint > 0)
            {
                increaseGachaPoint = gachaInfo.OverrideIncreaseGachaPoint;
            }

            // SP packs add points once per purchase and others add them per pack, e.g. 1 point per
            // pack times 10 packs gives 10. A positive override from the gacha info replaces the
            // pack's rate.
            int addCp = packConfig.IsSpecialCardPack ? increaseGachaPoint : increaseGachaPoint * buyPackNum;
            // 上限があるのはクリスタル購入だけ
            if (packConfig.IsPrerelease
                && (gachaInfo.PackType == CardPackType.CRYSTAL_MULTI || gachaInfo.PackType == CardPackType.CRYSTAL_SPECIAL))
            {
                // Prerelease crystal purchases cap the prerelease points: current 95 plus 10
                // against a limit of 100 gives an after value of 100. isMax is true only when the
                // points were already at the limit before buying.
                int preReleasePointCurrent = packConfig.PrereleasePurchaseInfo.PreReleasePointCurent;
                int preReleasePointAfter = preReleasePointCurrent + addCp;
                bool isMax = preReleasePointCurrent == packConfig.PrereleasePurchaseInfo.PreReleasePointLimit;
                if (preReleasePointAfter > packConfig.PrereleasePurchaseInfo.PreReleasePointLimit)
                {
                    preReleasePointAfter = packConfig.PrereleasePurchaseInfo.PreReleasePointLimit;
                }
                StartCoroutine(
                    prefab.SetCardPackPointWithPreRelease(gachaPointData.GachaPoint, gachaPointData.GachaPoint + addCp, preReleasePointCurrent, preReleasePointAfter, isMax)
                );
            }
            else
            {
                StartCoroutine(prefab.SetCardPackPoint(gachaPointData.GachaPoint, gachaPointData.GachaPoint + addCp));
            }
        }

        // フリーパックは購入見込みを配色する
        if (gachaInfo.PackType == CardPackType.FREE_PACKS || gachaInfo.PackType == CardPackType.FREE_PACK_WITH_SKIN)
        {
            prefab.SetFreePacksLayout();
        }
    }

    private void ChangePurchaceConfirmDialogLayout(PurchaseConfirm purchaseConfirm, int packId)
    {
        // パック名が長い方なら幅を調整
        if (packId == 94001)
        {
            purchaseConfirm.ChangePurchaceConfirmTextWidth();
        }
    }

    /// <summary>
    /// Largest count for one purchase. Rupy: balance / cost capped at 10, and for prerelease by
    /// remaining purchases. Crystal: balance / cost capped at 10, and for count-limited prerelease
    /// by GetAbleBuyPackNum. Ticket: held tickets / cost, capped likewise. Free: the whole bundle
    /// if one cost is covered, else 0. Example: 250 rupies at cost 100 gives 2. Other types give 0.
    /// </summary>
    private int GetAblePackNumByGachaInfo(PackConfig packConfig, PackChildGachaInfo gachaInfo)
    {
        int num = 0;
        switch (gachaInfo.PackType)
        {
            case CardPackType.RUPY_MULTI:
                num = Mathf.Min(PlayerStaticData.UserRupyCount / gachaInfo.Cost, MAX_CARD_PACK_NAM);
                if (packConfig.IsPrerelease) {
                    num = Mathf.Min(num, packConfig.PrereleasePurchaseInfo.TicketRupyCountRemain);
                }
                break;
            case CardPackType.CRYSTAL_MULTI:
            case CardPackType.DAILY:
            case CardPackType.CRYSTAL_SPECIAL:
            case CardPackType.CRYSTAL_SELECT_SKIN:
            case CardPackType.CRYSTAL_ACQUIRE_SKIN_CARD_PACK:
                num = Mathf.Min((PlayerStaticData.UserCrystalCount / gachaInfo.Cost), MAX_CARD_PACK_NAM);
                if (packConfig.IsPrerelease && packConfig.PrereleasePurchaseInfo.IsCountLimitedPrerelease) {
                    num = Mathf.Min(num, packConfig.PrereleasePurchaseInfo.GetAbleBuyPackNum());
                }
                break;
            case CardPackType.TICKET_MULTI:
                num = Mathf.Min((gachaInfo.CostGoodsCount / gachaInfo.Cost), MAX_CARD_PACK_NAM);
                if (packConfig.IsPrerelease) {
                    num = Mathf.Min(num, packConfig.PrereleasePurchaseInfo.TicketRupyCountRemain);
                }
                break;
            case CardPackType.FREE_PACKS:
            case CardPackType.FREE_PACK_WITH_SKIN:
                num = (gachaInfo.AvailableCount / gachaInfo.Cost > 0) ? gachaInfo.PackCountBuyPer : 0;
                break;
        }
        return num;
    }

    /// <summary>
    /// Smallest purchase the crystal check must cover: 1 for multi and daily types, 10 for SP and
    /// skin packs, the bundle size for free packs, and 10 for starter sets. Other types give 0.
    /// </summary>
    private int GetMinimumPurchasePackNum(PackChildGachaInfo gachaInfo)
    {
        int num = 0;
        switch (gachaInfo.PackType)
        {
            case CardPackType.CRYSTAL_MULTI:
            case CardPackType.DAILY:
            case CardPackType.TICKET_MULTI:
            case CardPackType.RUPY_MULTI:
                num = 1;
                break;
            case CardPackType.CRYSTAL_SPECIAL:
            case CardPackType.CRYSTAL_SELECT_SKIN:
            case CardPackType.CRYSTAL_ACQUIRE_SKIN_CARD_PACK:
                num = SPECIAL_CARD_PACK_NUM;
                break;
            case CardPackType.FREE_PACKS:
            case CardPackType.FREE_PACK_WITH_SKIN:
                num = gachaInfo.PackCountBuyPer;
                break;
            case CardPackType.ROTATION_STARTER_PACK:
                num = ROTATION_STARTER_PACK_NUM;
                break;
        }
        return num;
    }

    private void PurchaseSelectSkinCard(PackConfig packConfig, PackChildGachaInfo gachaInfo)
    {
        // Fetches which skins the player owns, per class, for this pack. If any class has an owned
        // skin, the player is asked whether to exclude them; otherwise the selector opens with
        // nothing excluded by default.
        var task = new GetSelectSkinOwnedStatusTask();
        task.SetParameter(packConfig.PackId);

        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (code) =>
        {
            bool hasSkinAny = false;
            // Walks every class from MIN up to but not including MAX, reading each one from the
            // dictionary, so the reply must contain every class.
            for (var classId = CardBasePrm.ClanType.MIN; classId < CardBasePrm.ClanType.MAX; ++classId)
            {
                var cardList = task.SkinCardListInClassDic[classId];
                hasSkinAny |= cardList.Any(x => x.HasSkin);
            }
            if (hasSkinAny)
            {
                // 所持している顕現がある場合は交換に含めるか確認を表示する
                ConfirmExcludeHasSkinCard(packConfig, gachaInfo, task.SkinCardListInClassDic);
            }
            else
            {
                // 所持している顕現が無い場合は選択画面へ
                CreateSelectSkinCardDialog(packConfig, gachaInfo, task.SkinCardListInClassDic, false);
            }
        }));
    }

    /// <summary>
    /// The blue button opens the selector with owned skins excluded by default, and the gray one
    /// opens it without; both lead to the same selector.
    /// </summary>
    private void ConfirmExcludeHasSkinCard(PackConfig packConfig, PackChildGachaInfo gachaInfo, Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>> skinCardDict)
    {
        var systemText = Data.SystemText;

        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        dialog.SetSize(DialogBase.Size.S);
        dialog.SetTitleLabel(systemText.Get("Shop_0207"));
        dialog.SetText(systemText.Get("Shop_0208"), false);
        var unite = Resources.Load("UI/layoutParts/Dialog/DialogSubText") as GameObject;
        var obj = Instantiate(unite) as GameObject;
        dialog.SetObj(obj);
        var dialogSubText = obj.GetComponent<DialogSubText>();
        var label = dialogSubText.LabelSubText;
        label.color = LabelDefine.TEXT_COLOR_CREAM;
        label.fontSize = 18;
        label.gameObject.transform.AddPositionY(-16);
        dialogSubText.SetSubText(systemText.Get("Shop_0209"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
        dialog.SetButtonText(systemText.Get("Shop_0210"), systemText.Get("Shop_0211"));
        dialog.SetButtonDelegate(() =>
        {
            CreateSelectSkinCardDialog(packConfig, gachaInfo, skinCardDict, true);
        }, () =>
        {
            CreateSelectSkinCardDialog(packConfig, gachaInfo, skinCardDict, false);
        }, null, null);
    }

    private void CreateSelectSkinCardDialog(PackConfig packConfig, PackChildGachaInfo gachaInfo, Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>> skinCardDict, bool isDefaultExclude)
    {
        SelectSkinCardDialog.Create(skinCardDict, selectStateDict =>
        {
            CreateSelectSkinConfirmDialog(packConfig, gachaInfo, selectStateDict);
        }, isDefaultExclude);
    }

    private void CreateSelectSkinConfirmDialog(PackConfig packConfig, PackChildGachaInfo gachaInfo, Dictionary<int, bool> _selectCardStateDict)
    {
        // Cards marked true are listed in the confirmation. On confirming, the ones marked false
        // are sent as excluded ids with a fixed count of 10.
        var selectCardIds = _selectCardStateDict.Where(x => x.Value).Select(x => x.Key).ToList();

        SelectCardPurchaseConfirmDialog.Create(packConfig, gachaInfo, SPECIAL_CARD_PACK_NUM, selectCardIds, () =>
        {
            var excludeCardIds = _selectCardStateDict.Where(x => !x.Value).Select(x => x.Key).ToArray();

            PurchasePack(packConfig, gachaInfo, SPECIAL_CARD_PACK_NUM, excludeCardIds);
        });
    }
    private void PurchaseAcquireSkinCard(PackConfig packConfig, PackChildGachaInfo gachaInfo)
    {
        // Fetches ownership as the select-skin path does, then lets the player pick one target
        // card, with no exclusion step.
        var task = new GetSelectSkinOwnedStatusTask();
        task.SetParameter(packConfig.PackId);

        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (code) =>
        {
            CreateAcquireSkinCardDialog(packConfig, gachaInfo, task.SkinCardListInClassDic);
        }));
    }

    private void CreateAcquireSkinCardDialog(PackConfig packConfig, PackChildGachaInfo gachaInfo, Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>> skinCardDict)
    {
        SelectSkinCardDialog.Create(skinCardDict, null, false, true, (targetCardId, hasTargetSkin) =>
        {
            CreateAcquireSkinCardConfirmDialog(packConfig, gachaInfo, targetCardId, hasTargetSkin);
        });
    }

    private void CreateAcquireSkinCardConfirmDialog(PackConfig packConfig, PackChildGachaInfo gachaInfo, int targetCardId, bool hasTargetSkin)
    {
        // Confirms a 10-pack purchase aimed at the chosen card and passes targetCardId, which
        // makes PurchasePack use the acquire-skin parameters.
        SelectCardPurchaseConfirmDialog.Create(packConfig, gachaInfo, SPECIAL_CARD_PACK_NUM, new List<int>() { targetCardId }, () =>
        {
            PurchasePack(packConfig, gachaInfo, SPECIAL_CARD_PACK_NUM, targetCardId: targetCardId);
        }, isAcquireSkinCardPack: true, hasTargetSkin: hasTargetSkin);
    }

    private void PurchasePack(PackConfig packConfig, PackChildGachaInfo gachaInfo, int packNum, int[] excludeCardIds = null, CardBasePrm.ClanType selectedClassId = CardBasePrm.ClanType.NONE, int? targetCardId = null)
    {
        // After the guard, the back key is disabled, the screen fades out and loading is shown
        // before the parameters are picked. A usable class selects starter-set parameters,
        // otherwise a target card selects acquire-skin parameters, otherwise the normal set is
        // sent with possibly empty exclusions. Success stores the result and starts the opening;
        // failure clears the guard, closes loading and fades back in.
        if (_isBuyConnect)
        {
            return;
        }
        _isBuyConnect = true;
        
        if (excludeCardIds == null)
        {
            excludeCardIds = new int[] { };
        }
        
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;
        UIManager.GetInstance().CreatFadeClose(() =>
        {
            UIManager.GetInstance().createInSceneLoading(false, false, true);

            PackOpenTask task = null;
            // The task's flag is false only at tutorial step 100 and true at every other step.
            if (Data.Load.data._userTutorial.TutorialStep == 100)
            {
                task = new PackOpenTask(false, packConfig);
            }
            else
            {
                task = new PackOpenTask(true, packConfig);
            }
            
            if (CardBasePrm.ClanTypeIsUseable(selectedClassId)) {
                task.SetStarterPackParameter(packConfig.PackId, gachaInfo.GachaId, packConfig.GachaType, packNum, excludeCardIds, (int)selectedClassId);
            }
            else if (targetCardId.HasValue) {
                task.SetAcquireSkinCardPackParameter(packConfig.PackId, gachaInfo.GachaId, packConfig.GachaType, packNum, targetCardId.Value);
            } else {
                task.SetParameter(packConfig.PackId, gachaInfo.GachaId, packConfig.GachaType, packNum, excludeCardIds);
            }

            _openedPackId = packConfig.PackId;
            _isCheckGachaPointConfirmDialog = false;

            // TS skin pickup packs hold points on themselves and other packs on their point pack.
            // If that pack cannot exchange yet, the flag asks ShowGachaPointExchangeable to check
            // again after the opening.
            if (packConfig.GachaPointData != null)
            {
                int gachaPointPackId = IsTsSkinPickupPackId(packConfig.PackId) ? packConfig.PackId : packConfig.GachaPointData.GachaPointPackId;
                var buyPackData = Data.PackInfo.dataList.FirstOrDefault(data => data.PackId == gachaPointPackId);
                if (!buyPackData.GachaPointData.IsExchangeableGachaPoint)
                {
                    _isCheckGachaPointConfirmDialog = true;
                }
            }

            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (r) =>
            {
                _isBuyConnect = false;
                _packOpenData = Data.PackOpen.data;
                // The opening is told a special card is present when the reply reports a special
                // effect or a free pack leader skin.
                SuccessPurchasePack(packConfig, task.IsSpecialEffect || task.IsExistFreePackLeaderSkin);
            }, null, OnFailedErrorCodePackOpen));
        }
        );
    }

    private void OnFailedErrorCodePackOpen(int errorCode)
    {
        _isBuyConnect = false;
        ToolboxGame.UIManager.closeInSceneLoading();
        UIManager.GetInstance().CreatFadeOpen();
    }

    /// <summary>
    /// Destroys cards left from an earlier auto-open and records the pack as last purchased, also
    /// under the additional-pack key when its base pack has an additional pack. It marks this view
    /// as having opened packs and hands off to CardPackManager. The ready callback releases the
    /// shop textures and hides the top screen before the pack is instantiated;
    /// LoadCardPack_Coroutine reloads them when the picker is built again.
    /// </summary>
    private void SuccessPurchasePack(PackConfig packConfig, bool isCoutainSpecialCard)
    {
        //オートで回っていた場合は動作を終了させる
        List<CardObjData> list = UIManager.GetInstance().getCardList2DObjs();
        if (list.Count > 0 && _isPackOpen)
        {
            list.ForEach(g => { Destroy(g.CardObj); });
        }

        // 引いたパックを保存する
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, packConfig.PackId);
        if (GetAdditionalPackByBasePackId(packConfig.BasePackId) != null)
        {
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID_IN_EXIST_ADDITIONALPACK, packConfig.PackId);
        }

        _isPackOpen = true;
        if (packConfig.IsRotationStarterCardPack) {
            _isRotationStarterCardPackOpen = true;
        }
        IsDuringPackOpen = true;
        _cardPackManager.Init(_isSkipOpen, _cardDetailDialog, UIManager.ViewScene.Gacha, isCoutainSpecialCard, () =>
        {
            UnloadAssets();
            _cardPackTopBar.SetActive(false);
            _cardPackTopPanel.SetActive(false);
            UIManager.GetInstance().ShowFooterMenu(false);
            _cardPackManager.StartInstantiateCardPack(packConfig);
        });
    }

    private IEnumerator ShowAchieveLog(List<NotificatonAnimation.Param> paramList)
    {
        // Replaces any previous achievement animation with a new one under _achieveLog and waits
        // while it plays paramList.
        if (_notificationAnimation != null)
        {
            Destroy(_notificationAnimation.gameObject);
            _notificationAnimation = null;
        }

        _notificationAnimation =
            NGUITools.AddChild(_achieveLog, _notificationAnimationPrefab.gameObject).GetComponent<NotificatonAnimation>();

        yield return StartCoroutine(_notificationAnimation.Exec(paramList));
    }
}
