/*
 * Drives the shop tab of the my-page menu. It shows three card panels (supply, card, crystal), and
 * tapping a panel opens a submenu of purchase buttons. Initialize wires the purchase buttons once.
 * Show resets both submenus, rebinds the panel buttons, sets the appeal badges and starts a
 * coroutine that loads the supply panel texture. ShowSupplyMenu and ShowCardMenu clear their own
 * panel's click handler and refresh maintenance plates from Data.MaintenanceCodeList. At one
 * tutorial step most controls are greyed out and a guide effect leads the user to card pack
 * purchase.
 */
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;

/// <summary>
/// マイページアイテム(ショップ)
/// </summary>
//-----------------------------------------------------------------------------
public class MyPageItemShop : MyPageItem
{
    /// <summary>「〜アピール」を出現させるまでの遅延時間（カードパネル「右に移動 --> 中央に移動」アニメーション中にオブジェクトが出現し始める対応）
    const float SET_ACTIVE_APPEAL_OBJ_DELAY_TIME = 0.15f;

    // カードパネル.
    [SerializeField] ShopSupplyCardPanel _supplyCardPanel;
    /// <summary>
    /// Badge on the supply panel; ShowCardPanelAppeal fills it with whichever of the sleeve and
    /// leader skin appeals PriorizeAppealInfo picks.
    /// </summary>
    [SerializeField] ShopPanelAppealItem _supplyAppealItem;
    [SerializeField] MyPageCardPanel _cardPackCardPanel;
    /// <summary>
    /// Badge on the card panel, filled from the card pack and build deck appeals; it is hidden
    /// while the pre-rotation card purchase campaign is shown.
    /// </summary>
    [SerializeField] ShopPanelAppealItem _cardPackAppealItem;
    [SerializeField] MyPageCardPanel _crystalCardPanel;

    // ボタン.
    [SerializeField] UIButton _supplyButton;
    [SerializeField] UIButton _buyCardSleeveButton;
    [SerializeField] ShopPanelAppealItem _sleeveAppealItem;
    [SerializeField] UIButton _buyLeaderSkinButton; 
    [SerializeField] ShopPanelAppealItem _skinAppealItem;
    [SerializeField] UIButton _buyItemButton;
    [SerializeField] DialogItemPurchase _itemPurchaseDialog;
    [SerializeField] SpotCardExchangeDialog _dialogSpotCardExchange;

    /// <summary>
    /// Hidden at the start of Show and activated only by ShowSupplyMenu; its default position is
    /// saved in Initialize and restored on every Show.
    /// </summary>
    [SerializeField] GameObject _supplyMenuRoot;

    [SerializeField] UIButton _cardButton;

    [SerializeField] GameObject _cardMenuRoot;
    [SerializeField] UIButton _buyCardPackButton;
    [SerializeField] ShopPanelAppealItem _packAppealItem;
    [SerializeField] UIButton _buyDeckButton;
    [SerializeField] ShopPanelAppealItem _deckAppealItem;
    [SerializeField] UIButton _exchangeSpotCardButton;
    /// <summary>
    /// Card submenu root; it is handled the same way as _supplyMenuRoot, but ShowCardMenu activates
    /// it.
    /// </summary>
    [SerializeField] GameObject _cardPackMenuRoot;

    [SerializeField] UIButton _crystalButton;

    // メンテナンスプレート.
    CardPanelMaintenancePlate _buyCardSleeveMaintenancePlate;
    /// <summary>
    /// These plates start null and are reassigned each time their menu opens, because
    /// SetMaintenanceVisible receives the plate held so far and returns the one to keep.
    /// </summary>
    CardPanelMaintenancePlate _buyLeaderSkinMaintenancePlate;
    CardPanelMaintenancePlate _buyItemMaintenancePlate;
    CardPanelMaintenancePlate _buyCardPackMaintenancePlate;
    CardPanelMaintenancePlate _buyBuildDeckMaintenancePlate;
    CardPanelMaintenancePlate _exchangeSpotCardMaintenancePlate;
    [SerializeField] UILabel _supplyMaintenanceBaseLabel;   // メンテナンスプレートを表示する深度の参照先.
    const string SLEEVE_BTN_SPRITE_NAME_BASE = "btn_supply_sleeve";  // 基本対応時の特別カードスリーブ購入ボタンのスプライト名.
    const string SKIN_BTN_SPRITE_NAME_BASE = "btn_supply_skin";      // 基本対応時の特別リーダースキン購入ボタンのスプライト名.

    // クリスタルアピールボタン.
    [SerializeField] MyPageShopCrystalApeal _crystalAppeal;
    /// <summary>
    /// Exposes the crystal appeal; ShowCardPanelAppeal hides its object during the tutorial or
    /// while Steam payment maintenance is listed.
    /// </summary>
    public MyPageShopCrystalApeal CrystalAppeal { get { return _crystalAppeal; } }
    
    // カード購入ギフトキャンペーン.
    [SerializeField] GameObject _cardBuyCampaignRoot;
    [SerializeField] UILabel _cardBuyCampaignLabel;

    // カードパネルのインデックス.
    const int CARD_INDEX_SUPPLY = 0;
    /// <summary>
    /// These indices are passed to CardAnimation.OnClicked to say which of the three panels was
    /// tapped.
    /// </summary>
    const int CARD_INDEX_CARD = 1;
    const int CARD_INDEX_CRYSTAL = 2;

    // 特別カードスリーブ対応中.
    bool IsSpecialSleeveMode { get { return Data.MyPageNotifications.data.ShopNotification.AppealSleeve.IsCollaborationPanel; } }

    // 特別リーダースキン対応中.
    bool IsSpecialSkinMode { get { return Data.MyPageNotifications.data.ShopNotification.AppealLeaderSkin.IsCollaborationPanel; } }

    // チュートリアル中
    bool IsTutorial { get { return (Data.Load.data._userTutorial.TutorialStep == (int)eUserTutorial.GET_1CARD_REACHED); } }

	/// <summary>
	/// Registers the purchase button handlers once per component. The supply and card panel buttons
	/// are bound in Show instead, because opening a submenu clears their handlers.
	/// </summary>
	public override void Initialize(MyPageMenu parent)
	{
		base.Initialize(parent);
        
        // ボタンのイベント登録.
        _buyCardSleeveButton.onClick.Add(new EventDelegate(() => OnPushBuyCardSleeve()));   // カードスリーブ購入ボタン.
        _buyLeaderSkinButton.onClick.Add(new EventDelegate(() => OnPushBuyLeaderSkin()));	// リーダースキン購入ボタン.
        _buyItemButton.onClick.Add(new EventDelegate(() => OnPushBuyItem()));               // アイテム購入ボタン.
        _buyCardPackButton.onClick.Add(new EventDelegate(() => OnPusBuyCardPack()));        // カードパック購入ボタン.
        _buyDeckButton.onClick.Add(new EventDelegate(() => OnPushBuyBuildDeck()));          // ビルドデッキ購入ボタン.
        _exchangeSpotCardButton.onClick.Add(new EventDelegate(() => OnPushExchangeSpotCard()));  // 当たりカードを１枚引けるシリアルと交換するボタン.
        _crystalButton.onClick.Add(new EventDelegate(() => OnPushBuyCrystal()));            // クリスタル交換ボタン.

        // 各パネルのデフォルト位置を保存しておく.
        SaveDefaultPosition(_cardPackMenuRoot);

        // メンテナンスを追加.
        _crystalCardPanel.MaintenanceType = NetworkDefine.MAINTENANCE_TYPE.PAYMENT_MAINTENANCE_STEAM;
        
        // 各パネルのデフォルト位置を保存しておく.
        SaveDefaultPosition(_cardPackMenuRoot);
        SaveDefaultPosition(_supplyMenuRoot);
    }

	/// <summary>
	/// Steps run in order: both submenus are hidden before the panel animation starts so they do
	/// not overlap it, panel handlers are rebound, menu roots return to their saved positions, then
	/// tutorial limits, badges and texture loading are applied.
	/// </summary>
	public override void Show(bool skipCardAnimation = false)
	{
		base.Show(skipCardAnimation);

        // 基本対応ボタンと購入ボタンはいったん隠しておく(カード移動アニメーション時に被るので).
        _supplyMenuRoot.SetActive(false);
        _cardPackMenuRoot.SetActive(false);

        // カードパネルを現在の選択位置へ戻す.
        RestoreCardPanelPosition();

        // 「基本対応」ボタン選択メニューの拡大フェードイン開始.
        StartCardPanelAppearAnimation();
        
        // ボタンのイベント登録.
        _supplyButton.onClick.Clear();
        // Clearing before adding keeps repeated Show calls from stacking duplicate delegates;
        // ShowSupplyMenu clears this handler again so the opened panel cannot retrigger.
        _supplyButton.onClick.Add(new EventDelegate(() => OnPushSupplyButton()));   // 基本対応ボタン.
        _cardButton.onClick.Clear();
        _cardButton.onClick.Add(new EventDelegate(() => OnPushCardButton()));       // カードボタン.

        // 各パネル元に戻す.
        RestoreDefaultPosition(_cardPackMenuRoot);
        RestoreDefaultPosition(_supplyMenuRoot);

        if( IsTutorial ){
            SetTutorial();
            // SetTutorial leaves the shop footer button enabled only when this object is inactive
            // in the hierarchy, so once the shop is shown it is disabled explicitly here.
            UIManager.GetInstance()._Footer.SetButtonEnableColorChange((int)MyPageMenuFooter.FOOTER_BUTTON_IDX.SHOP,false);
        }

        ShowCardPanelAppeal();
        // Runs on the UIManager instance, so Unity ties the coroutine to that object's lifetime
        // rather than to this component's.
        UIManager.GetInstance().StartCoroutine( LoadCardPanelCoroutine() );
    }

    // カードパネルを読み込む.
    IEnumerator LoadCardPanelCoroutine()
    {
        // If either the sleeve or the skin appeal is a collaboration panel, the special-resource
        // flag is checked; otherwise the default flag is. In both cases the texture is loaded and
        // attached only when the checked resource is not loaded yet.
        ShopNotification sn = Data.MyPageNotifications.data.ShopNotification;
        if(sn.AppealSleeve.IsCollaborationPanel 
            || sn.AppealLeaderSkin.IsCollaborationPanel)
        {
            if(_supplyCardPanel.IsLoadedSpecialCardPanelResource ==false)
            {
                // Each load appends a path to the shared list, and the whole list is passed to
                // LoadAssetGroupSync, so the list holds every path requested during this
                // component's life.
                _shopCardPanelResource.Add( _supplyCardPanel.GetResourcePath(false) );
                yield return ResourcesManager.LoadAssetGroupSync( _shopCardPanelResource );
                _supplyCardPanel.AttachCardPanelTexture();
            }
        }
        else
        {
            if(_supplyCardPanel.IsLoadedDefaultCardPanelResource ==false)
            {
                _shopCardPanelResource.Add( _supplyCardPanel.GetResourcePath(false) );
                yield return ResourcesManager.LoadAssetGroupSync( _shopCardPanelResource );
                _supplyCardPanel.AttachCardPanelTexture();
            }
        }
    }

    /// <summary>
    /// Holds the asset paths loaded by LoadCardPanelCoroutine so OnDestroy can release them as one
    /// group.
    /// </summary>
    List<string> _shopCardPanelResource = new List<string>();
    void OnDestroy()
    {
        // Releases every group path gathered across Show calls, then empties the list so nothing
        // is released twice.
        ResourcesManager.RemoveAssetGroup( _shopCardPanelResource );
        _shopCardPanelResource.Clear();
    }

    /// <summary>
    /// Tutorial restrictions are re-applied after new my-page data arrives, since the tutorial step
    /// is read from Data.Load on each check.
    /// </summary>
    public override void OnMyPageInfoReceive()
    {
        base.OnMyPageInfoReceive();

        if( IsTutorial ){
            // ユーザーチュートリアル.
            SetTutorial();
        }
    }

    // カードパネルチュートリアル時の演出設定.
    void SetCardPanelTutorialMode()
    {
        // Greys out the supply panel and crystal button so that only the card panel stays active
        // during the tutorial.
        UIManager.SetObjectToGrey(_supplyCardPanel.gameObject);
        UIManager.SetObjectToGrey(_crystalButton.gameObject);
    }

    // チュートリアル用対応.
    void SetTutorial()
    {
        SetCardPanelTutorialMode();
        UIManager.SetObjectToGrey(TopBar.BackButton.gameObject);
        TopBar.BuyCrystalButton.isEnabled = false;
        Footer footer = UIManager.GetInstance()._Footer;
        for (int i = 0; i < footer._underButtons.Length; i++)
        {
            if (i == (int)MyPageMenuFooter.FOOTER_BUTTON_IDX.SHOP)
            {
                // The shop footer button stays enabled only while the shop is not in the active
                // hierarchy, leading the user into the shop; once inside, every footer button is
                // disabled.
                footer.SetButtonEnableColorChange(i, !gameObject.activeInHierarchy);
            }
            else
            {
                footer.SetButtonEnableColorChange(i, false);
            }
        }
        if( gameObject.activeInHierarchy ){
            // The guide effect points at the card pack panel only when the shop is visible, using
            // the offset and value given here.
            Parent.SetGuideEffect(_cardPackCardPanel.transform,new Vector3(-40.0f,0.0f,0.0f),-45.0f);
        }
    }

	void OnPushCardButton()
	{
        // Taps are ignored while a card panel animation is running.
        if( IsCardMoving ){ return; }
        Parent.SetDefaultBackButtonHandler();
        CardAnimation.OnClicked(CARD_INDEX_CARD,true);
        ShowCardMenu();

        // チュートリアル用演出.
        if( IsTutorial ){
            // In the tutorial, the guide effect moves from the card panel to the buy card pack
            // button inside the opened menu.
            Parent.SetGuideEffect(_buyCardPackButton.transform,Vector3.zero,-45.0f);
		}
	}

    void OnPushSupplyButton()
    {
        // The supply panel is locked during the tutorial; this check comes before the animation
        // check.
        if( IsTutorial ){ return; } // チュートリアル中は対応しない.
        if( IsCardMoving ){ return; }

        Parent.SetDefaultBackButtonHandler();
        ShowSupplyMenu();
        // Unlike OnPushCardButton, the menu is built before the panel click animation starts.
        CardAnimation.OnClicked(CARD_INDEX_SUPPLY,true);
    }

	/// <summary>
	/// Also reached through GoToShopSupply after a purchase, so it performs no tutorial or
	/// IsCardMoving checks and does not call CardAnimation.OnClicked.
	/// </summary>
	void ShowSupplyMenu()
	{
        // フラグ.
        IsEnableFooterCurrentMenu = true;

        // 戻るボタン.
        Parent.SetBackButtonEnable();
        
        // 基本対応ボタン無効化.
        _supplyButton.onClick.Clear();
        
        // ヘッダーバーのテキスト.
        TopBar.SetTitleLabel(Data.SystemText.Get("MyPage_0017"));

        // ボタンスプライト変更.
        SetSpriteSpecialBtn( _buyCardSleeveButton , SLEEVE_BTN_SPRITE_NAME_BASE , IsSpecialSleeveMode );
        // The sprite is reset on every opening, so turning off the collaboration flag restores the
        // base sprite.
        SetSpriteSpecialBtn( _buyLeaderSkinButton , SKIN_BTN_SPRITE_NAME_BASE , IsSpecialSkinMode );

        // 「〜アピール」の表示(カードパネルの右移動が終わるまで表示は非アクティブにしておく).
        _supplyAppealItem.DelaySetActiveAppealObj( false , SET_ACTIVE_APPEAL_OBJ_DELAY_TIME );
        
        // カードを右へ移動させる.
        MoveCardPanelLeftPosition(_supplyCardPanel.gameObject);
        // The other two panels fade out so that only the supply panel stays on screen.
        FadeOutCardPanelAndNonActive( _cardPackCardPanel );
        FadeOutCardPanelAndNonActive( _crystalCardPanel );
        
        // 各メニューアクティブ.
        _supplyMenuRoot.SetActive(true);
        AppearAnimationFromRight(_supplyMenuRoot);

        // メンテナンス.
        bool isMaintenanceSleeve = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SLEEVE_MAINTENANCE); // カードスリーブ購入.
        // Maintenance codes are read fresh on each opening, so a plate appears or disappears as
        // the list changes.
        bool isMaintenanceSkin = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SKIN_MAINTENANCE);     // リーダースキン購入.
        bool isMaintenanceItem = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_ITEM_MAINTENANCE);     // アイテム購入.
        // Every plate uses _supplyMaintenanceBaseLabel's depth as its drawing reference.
        _buyCardSleeveMaintenancePlate = MyPageItem.SetMaintenanceVisible( isMaintenanceSleeve , _buyCardSleeveButton , _buyCardSleeveMaintenancePlate , _supplyMaintenanceBaseLabel.depth );
        _buyLeaderSkinMaintenancePlate = MyPageItem.SetMaintenanceVisible( isMaintenanceSkin , _buyLeaderSkinButton , _buyLeaderSkinMaintenancePlate , _supplyMaintenanceBaseLabel.depth );
        _buyItemMaintenancePlate = MyPageItem.SetMaintenanceVisible( isMaintenanceItem , _buyItemButton , _buyItemMaintenancePlate , _supplyMaintenanceBaseLabel.depth );
	}


    // 特別対応時にボタン画像を変更する.
    void SetSpriteSpecialBtn( UIButton button , string buttonSpriteNameBase , bool isSpecial )
    {
        // For example, base "btn_supply_sleeve" becomes "btn_supply_sleeve_special" when isSpecial
        // is true and stays unchanged when it is false.
        button.normalSprite = isSpecial? buttonSpriteNameBase + "_special" : buttonSpriteNameBase;
    }


	/// <summary>
	/// 基本対応へ遷移する.
	/// 購入完了時に使用される.
	/// </summary>
	public void GoToShopSupply()
	{
		// Purchase-completion entry point; it skips the tutorial and animation checks made in
		// OnPushSupplyButton.
		ShowSupplyMenu();
	}


	/// <summary>
	/// カード部へ遷移する.
	/// 購入完了時に使用される.
	/// </summary>
	public void GoToShopCard()
	{
		// Purchase-completion entry point; it skips the animation check and the guide-effect step
		// made in OnPushCardButton.
		ShowCardMenu();
	}
	

	// カードスリーブ購入ボタン.
	void OnPushBuyCardSleeve()
	{
        SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
        soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        // The decide sound plays before the scene change is requested.
        UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.CardSleevePurchasePage );
	}

	// リーダースキン購入ボタン.
	void OnPushBuyLeaderSkin()
	{
        SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
        soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.ClassSkinPurchasePage );
    }

    // アイテム購入ボタン.
    void OnPushBuyItem()
    {
        SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
        soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        // Unlike the sleeve and skin buttons, this opens a dialog rather than changing the scene.
        _itemPurchaseDialog.CreateItemPurcahseDialog();
    }

	/// <summary>
	/// Also reached through GoToShopCard. During the tutorial IsEnableFooterCurrentMenu is left
	/// unchanged, which keeps footer behaviour as SetTutorial configured it.
	/// </summary>
	void ShowCardMenu()
	{
        // フラグ.
        if( IsTutorial == false ){
            IsEnableFooterCurrentMenu = true;
        }

        // 戻るボタン.
        Parent.SetBackButtonEnable();
        
		// カードボタン無効化.
        _cardButton.onClick.Clear();

        // ヘッダーのタイトル.
        TopBar.SetTitleLabel(Data.SystemText.Get("MyPage_0016"));

        // 「〜アピール」の表示(カードパネルの右移動が終わるまで表示は非アクティブにしておく).
        _cardPackAppealItem.DelaySetActiveAppealObj( false , SET_ACTIVE_APPEAL_OBJ_DELAY_TIME );

        // カードを右へ移動させる.
        RestoreCardPanelPosition();
        // RestoreCardPanelPosition runs just before this call; ShowSupplyMenu does not make that
        // call.
        MoveCardPanelLeftPosition(_cardPackCardPanel.gameObject);
        FadeOutCardPanelAndNonActive( _supplyCardPanel );
        FadeOutCardPanelAndNonActive( _crystalCardPanel );

        // 各メニューアクティブ.
        _cardPackMenuRoot.SetActive(true);
        AppearAnimationFromRight(_cardPackMenuRoot);

        // メンテナンス.
        bool isMaintenanceCardPack = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE);      // カードパック購入.
        bool isMaintenanceBuildDeck = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_BUILDDECK_MAINTENANCE);   // ビルドデッキ購入.
        bool isMaintenanceSpotExchange = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SPOTCARD_EXCHANGE);         // 当たりカード入手権と交換.
        // These plates also use the supply label's depth, so both submenus draw their plates at
        // the same depth.
        _buyCardPackMaintenancePlate = MyPageItem.SetMaintenanceVisible( isMaintenanceCardPack , _buyCardPackButton , _buyCardPackMaintenancePlate , _supplyMaintenanceBaseLabel.depth );
        _buyBuildDeckMaintenancePlate = MyPageItem.SetMaintenanceVisible( isMaintenanceBuildDeck , _buyDeckButton , _buyBuildDeckMaintenancePlate , _supplyMaintenanceBaseLabel.depth );
        _exchangeSpotCardMaintenancePlate = MyPageItem.SetMaintenanceVisible( isMaintenanceSpotExchange , _exchangeSpotCardButton , _exchangeSpotCardMaintenancePlate , _supplyMaintenanceBaseLabel.depth );

        // チュートリアル用対応.
        if( IsTutorial ){
            // During the tutorial the deck and exchange buttons are greyed out, leaving only the
            // card pack button usable.
            UIManager.SetObjectToGrey(_buyDeckButton.gameObject);
            UIManager.SetObjectToGrey(_exchangeSpotCardButton.gameObject);
            SetCardPanelTutorialMode();
        }
	}

    // パックを購入する.
    void OnPusBuyCardPack()
    {
        SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
        soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        // Opens the gacha scene with a newly built GachaUIParam.
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gacha, null, new GachaUIParam());
        // チュートリアル用演出.
        if( IsTutorial ){
            // After the tutorial purchase tap, the guide effect moves to the parent with zero
            // offset and value, and the first guide effect is hidden.
            Parent.SetGuideEffect(Parent.transform,new Vector3(0.0f,0.0f,0.0f),0.0f);
            Parent.FirstGuidEffect.gameObject.SetActive(false);
		}
    }

    // ビルドデッキを購入する.
    void OnPushBuyBuildDeck()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.BuildDeckPurchasePage);
    }

    // 当たりカードを１枚引けるシリアルを交換する.
    void OnPushExchangeSpotCard()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        _dialogSpotCardExchange.CreateSpotCardExchangeDialog();
    }

    void OnPushBuyCrystal()
    {
        // Crystal purchase is locked in the tutorial; unlike the other panel taps, IsCardMoving is
        // not checked here.
        if( IsTutorial ){ return; }
        CardAnimation.OnClicked(CARD_INDEX_CRYSTAL,true);
        // The crystal panel runs its click animation but opens no submenu; a crystal purchase view
        // is created instead.
        BuyCrystal.CreateBuyCrystal();
    }

    // キャンペーンや終了アピールを表示する.
    void ShowCardPanelAppeal()
    {
        // チュートリアル用にアピールを消しておく.
        if( IsTutorial )
        {
            // In the tutorial every badge, the crystal appeal and the campaign banner are hidden,
            // and the method returns before any maintenance or appeal data is read.
            _supplyAppealItem.SetActiveAppealObj(false);
            _cardPackAppealItem.SetActiveAppealObj(false);
            _sleeveAppealItem.SetActiveAppealObj(false);
            _skinAppealItem.SetActiveAppealObj(false);
            _packAppealItem.SetActiveAppealObj(false);
            _deckAppealItem.SetActiveAppealObj(false);
            _crystalAppeal.gameObject.SetActive(false);
            _cardBuyCampaignRoot.SetActive(false);
            return;
        }

        bool isMaintenanceSleeve = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SLEEVE_MAINTENANCE); // カードスリーブ購入.
        bool isMaintenanceSkin = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SKIN_MAINTENANCE);     // リーダースキン購入.
        bool isMaintenanceCardPack = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE);      // カードパック購入.
        bool isMaintenanceBuildDeck = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_BUILDDECK_MAINTENANCE);   // ビルドデッキ購入.
        
        ShopNotification sn = Data.MyPageNotifications.data.ShopNotification;
        // A panel badge shows one appeal chosen from the buttons it groups: sleeve and skin for
        // the supply panel, card pack and build deck for the card panel.
        ShopNotification.ShopAppealInfo supplyPanelInfo = PriorizeAppealInfo(new List<ShopNotification.ShopAppealInfo>(){sn.AppealSleeve,sn.AppealLeaderSkin});
        _supplyAppealItem.SetAppeal(supplyPanelInfo);
        ShopNotification.ShopAppealInfo cardPanelInfo = PriorizeAppealInfo(new List<ShopNotification.ShopAppealInfo>(){sn.AppealCardPack,sn.AppealBuildDeck});
        _cardPackAppealItem.SetAppeal(cardPanelInfo);

        _sleeveAppealItem.SetAppeal(sn.AppealSleeve);
        _skinAppealItem.SetAppeal(sn.AppealLeaderSkin);
        _packAppealItem.SetAppeal(sn.AppealCardPack);
        _deckAppealItem.SetAppeal(sn.AppealBuildDeck);

        // A panel badge is shown only if neither of its grouped features is under maintenance,
        // while each button badge depends on its own feature alone.
        _supplyAppealItem.SetActiveAppealObj( !isMaintenanceSleeve && !isMaintenanceSkin );
        _cardPackAppealItem.SetActiveAppealObj( !isMaintenanceCardPack && !isMaintenanceBuildDeck );
        _sleeveAppealItem.SetActiveAppealObj( !isMaintenanceSleeve );
        _skinAppealItem.SetActiveAppealObj( !isMaintenanceSkin );
        _packAppealItem.SetActiveAppealObj( !isMaintenanceCardPack );
        _deckAppealItem.SetActiveAppealObj( !isMaintenanceBuildDeck );

        // The campaign banner needs card pack purchase to be open and prerelease status
        // PRE_ROTATION; the label's parameter is the prerelease end time formatted in local time.
        if( !isMaintenanceCardPack && (Prerelease.Status==Prerelease.eStatus.PRE_ROTATION) )
        {
            _cardBuyCampaignRoot.SetActive(true);
            _cardBuyCampaignLabel.text = Data.SystemText.Get("MyPage_0048",new string[]{ConvertTime.ToLocal(Prerelease.Instance.EndTime,ConvertTime.FORMAT.TIME_DATE_LONG)});
            // This overrides the visibility set for the card panel badge a few lines earlier, so
            // the banner and that badge are never shown together.
            _cardPackAppealItem.SetActiveAppealObj(false);   // キャンペーン中はカードパックアピールを隠す.
        }else{
            _cardBuyCampaignRoot.SetActive(false);
        }

        // メンテナンス.
        NetworkDefine.MAINTENANCE_TYPE crystalExchangeType = NetworkDefine.MAINTENANCE_TYPE.PAYMENT_MAINTENANCE_STEAM;
        // This method only hides the crystal appeal, and only for this maintenance code; it never
        // reactivates it.
        if( Data.MaintenanceCodeList.Contains(crystalExchangeType) )
        {
            _crystalAppeal.gameObject.SetActive(false);
        }
    }

    // パネルに優先情報を表示させる.
    ShopNotification.ShopAppealInfo PriorizeAppealInfo(List<ShopNotification.ShopAppealInfo> appealInfoList)
    {
        // キャンペーン情報を優先.
        List<ShopNotification.ShopAppealInfo> campaignAppealInfoList = appealInfoList.FindAll( info => info.NeedsCampaignDisplay == true );
        // Campaign appeals win first; on a tie the list order decides, so with [sleeve, skin] both
        // in campaign the sleeve appeal is returned.
        if( campaignAppealInfoList.Count > 0 ){ return campaignAppealInfoList[ 0 ]; }

        // 残りの日が早い方を優先.
        List<ShopNotification.ShopAppealInfo> remainActiveInfoList = appealInfoList.FindAll( info => info.RemainTime != null );
        // Among appeals with a RemainTime, selection uses FindMin keyed on RemainTime.Second; for
        // example, sleeve at 7200 and skin at 3600 give the skin appeal the smaller key.
        if( remainActiveInfoList.Count > 0){ return SkillCompareFuncCreator.FindMin( remainActiveInfoList , info => info.RemainTime.Second ); }

        // 新規アピールのあるパネルを優先.
        ShopNotification.ShopAppealInfo newAppealInfo = appealInfoList.Find( info => info.IsNew == true );
        // アピールするものが無い場合 -> 空の情報を返す.
        if( newAppealInfo == null ){ return new ShopNotification.ShopAppealInfo(); }

        // The first IsNew appeal is returned; with none, the empty info above is returned, so
        // callers never receive null.
        return newAppealInfo;
    }
}
