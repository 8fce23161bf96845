/*
 * Drives a deck-confirmation dialog that can open a full card list for the chosen deck.
 * SetDeckData must come before a card list is requested, because it builds the format behavior the
 * card detail needs. Start fills the labels unless SetText already did, and shows or hides the
 * simple-stage toggle. A click runs a network task, then builds a card detail and card list, and a
 * coroutine loads the deck's card assets, hides every dialog and shows the list. DeckViewClose
 * undoes this, and OnDestroy releases whatever is still held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard;
using Wizard.Dialog.Setting;
using Wizard.RoomMatch;

using UnityEngine;

public partial class DeckDecisionUI : MonoBehaviour
{
    /// <summary>
    /// When true, the small QR texture is set on the card list just before it is shown.
    /// </summary>
    public bool IsCanShowQRCode = true;

	[SerializeField]
	private UILabel _textForOneLine;
    [SerializeField]
    private UILabel _descTextLabel;
    [SerializeField]
    private UILabel _deckNameTextLabel;
	[SerializeField]
	private ItemToggle m_simpleStageToggle;

    [SerializeField]
    private GameObject _uiCardListPrefab;

    [SerializeField]
    private GameObject _cardDetailPrefab;

    [SerializeField]
    private UILabel _optionLabel; // オプションラベル

    // カードリスト読み込みを安全にアンロードする為に使用する
    protected List<string> _loadCardAssetList = null;


    /// <summary>
    /// This field is static, so every instance shares it. Start sets it to the MyPage layer, and
    /// the click handler uses that value for the card detail and the list.
    /// </summary>
    protected static int DetailLayer;

    /// <summary>
    /// カード詳細のZ位置
    /// </summary>
    protected const float CARD_DETAIL_Z = -300.0f;

    /// <summary>
    /// デッキデータ
    /// </summary>
    public DeckData DeckData { get; private set; }

    /// <summary>
    /// デッキ名を設定
    /// </summary>
    public string DeckName { get; set; }

    /// <summary>
    /// Set by SetText so that a later Start keeps the supplied text instead of overwriting it with
    /// the default entries.
    /// </summary>
    private bool _textSetEnd = false;

    #region 公開参照

        /// <summary>
        /// オプションラベル(有る無しのvisibleを切り替えて利用する)
        /// </summary>
        public UILabel OptionLabel
        {
            get { return _optionLabel; }
        }

        /// <summary>
        /// カードリスト作成用コールバック
        /// </summary>
        public Action<UICardList> CardListCustomize { get; set; }

        /// <summary>
        /// カード詳細
        /// </summary>
        protected CardDetailUI CardDetail { get; set; }


        /// <summary>
        /// カードリスト
        /// </summary>
        protected UICardList UiCardList { get; set; }

        /// <summary>
        /// カード詳細作成用コールバック
        /// </summary>
        public Action<CardDetailUI> CardDetailCustomize { get; set; }

        /// <summary>
        /// シンプルステージ設定を表示するか
        /// </summary>
        public bool IsShowSimpleStageOption { get; set; }

    #endregion

    //-------------------------------
    // ■初期化系
    //-------------------------------  

    private ConventionDeckList conventionDeckList;

    /// <summary>
    /// 初期化
    /// </summary>
    public void SetDeckData(DeckData deck, ConventionDeckList deckList)
    {
        this.DeckData = deck;
        this.conventionDeckList = deckList;
        // Chosen from the deck's format and the convention list. The click handler later reads its
        // card master id, so this call must come first.
        _formatBehavior = FormatBehaviorManager.Create(deck.Format, deckList);
    }

    /// <summary>
    /// 開始時の初期化
    /// </summary>
    public virtual void Start()
    {
        DetailLayer = LayerMask.NameToLayer("MyPage");
        var widget = GetComponent<UIWidget>();

        if( !_textSetEnd )
        {
            _descTextLabel.text = Wizard.Data.SystemText.Get("Card_0006");
            _deckNameTextLabel.text = Wizard.Data.SystemText.Get("Card_0299", DeckName);
            SetTextLabelesState( string.IsNullOrEmpty( _descTextLabel.text ), string.IsNullOrEmpty( _deckNameTextLabel.text ) );
        }
        
        // シンプルステージON/OFFのトグル表示
        if( this.IsShowSimpleStageOption )
        {
            this.SettingToggle_SimpleStage();
            // The pivot follows whether the toggle is present: centered with it, bottom-anchored
            // without it.
            widget.pivot = UIWidget.Pivot.Center;
        }
        else
        {
            m_simpleStageToggle.gameObject.SetActive( false );
            widget.pivot = UIWidget.Pivot.Bottom;
        }
    }



	/// <summary> 非同期レスポンスからの文章入力用 (特定ダイアログでのみ使用する) </summary>
	public void SetText( string descText, string cardDeckText )
	{
        _textForOneLine.text = descText;
		_descTextLabel.text = descText;
		_deckNameTextLabel.text = cardDeckText;
        // Uses the same visibility rules as Start. The one-line label also receives the
        // description, and that label is what stays visible when only the deck text is empty.
        SetTextLabelesState( string.IsNullOrEmpty( descText ), string.IsNullOrEmpty( cardDeckText ) );
		_textSetEnd = true;
	}

    protected void OnDestroy()
    {
        // Releases assets and destroys the list and detail if the view was still open. The detail
        // is parented to this object's grandparent, so it is not removed along with this object.
        if (_loadCardAssetList != null)
        {
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
            _loadCardAssetList = null;
        }

        if (UiCardList != null)
        {
            Destroy(UiCardList.gameObject);
            UiCardList = null;
        }
        if (CardDetail != null)
        {
            Destroy(CardDetail.gameObject);
            CardDetail = null;
        }
    }

	/// <summary>
	/// The toggle starts from the stored simple-stage preference, and every change writes its
	/// current value back. The separator line is turned on only when isSperatorUse is true.
	/// </summary>
	protected ItemToggle SettingToggle_SimpleStage( bool isSperatorUse = true )
	{
		var systemText = Wizard.Data.SystemText;
		var toggle = m_simpleStageToggle;
		toggle.SetTitleLabel( systemText.Get( "OtherConfig_0022" ) );
        
        toggle.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.SIMPLE_STAGE ), true );

		toggle.AddChangeCallback( ()=>
			{
				bool isOn = toggle.GetValue();

                PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.SIMPLE_STAGE, isOn );
			} );

		if( isSperatorUse )
		{
			toggle.SetActive_SeparatorLine( true );
		}

		return toggle;
	}
    
    //-------------------------------
    // ■デッキ選択処理
    //-------------------------------

    private IFormatBehavior _formatBehavior;

	/// <summary>
	/// デッキ選択してカードリスト表示へ行くボタンを押したときの処理
	/// </summary>
	public void OnClickCreateCardList()
	{
        var task = new CheckTimeSlipRotationPeriodTask();
        // All detail and list creation happens inside the completion callback of this network
        // task.
        StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, resultCode =>
        {
            UIManager.GetInstance().createInSceneCenterLoading( false, false, true);
            // The detail and list are built only when absent, so repeated clicks reuse them until
            // DeckViewClose or OnDestroy clears the fields.
            if (CardDetail == null)
            {
                CardDetail =
                    UnityEngine.Object.Instantiate(_cardDetailPrefab).GetComponent<CardDetailUI>();
                // Placed under this object's grandparent at z = -300 with unit scale, then given
                // the shared detail layer recursively.
                CardDetail.transform.parent = transform.parent.parent;
                CardDetail.transform.localPosition = new Vector3(0.0f, 0.0f, CARD_DETAIL_Z);
                CardDetail.transform.localScale = Vector3.one;
                CardDetail.Initialize(DetailLayer, _formatBehavior.CardMasterId, _formatBehavior);
                CardDetail.IsShowFlavorTextButton = true;
                CardDetail.IsShowVoiceButton = true;
                CardDetail.IsShowEvolutionButton = true;
                CardDetail.IsCardTextDialogLayerSet = false;
                CardDetailCustomize.Call(CardDetail);
                UIManager.GetInstance().SetLayerRecursive(CardDetail.gameObject.transform, DetailLayer);
            }

            if (UiCardList == null)
            {
                bool isSystemDialogClose = false;
                UiCardList = UnityEngine.Object.Instantiate(_uiCardListPrefab).GetComponent<UICardList>();

                var scene = UIManager.GetInstance().GetCurrentScene();
                // On MyPage or QuestSelectionPage the list renders with the MyPage UI camera and
                // isSystemDialogClose stays false. Every other scene leaves the camera unset and
                // passes true.
                switch(scene)
                {
                    case UIManager.ViewScene.MyPage:
                    case UIManager.ViewScene.QuestSelectionPage:
                        UiCardList.SetCamera(UIManager.GetInstance().MyPageUICameraObj.GetComponent<Camera>());
                        break;
                    default:
                        isSystemDialogClose = true;
                        break;
                }
                // Limit handed to the list's Init: 40 for most formats, 35 when the deck format is
                // Windfall.
                int maxLimit = 40;
                if(this.DeckData.Format == Format.Windfall) {
                    maxLimit = 35;
                }
                UiCardList.Init(transform.parent.parent.gameObject, CardDetail, null, DeckViewClose, LayerMask.LayerToName(DetailLayer), isSystemDialogClose, null, maxLimit);
                UiCardList.SetActive(false);
            }

            CardListCustomize.Call(UiCardList);

            CardDetail.gameObject.SetActive(false);
            StartCoroutine(CardLoadCoroutine(DeckData));
        }));        
    }

	/// <summary>
	/// カードデータをロードするコルーチン
	/// </summary>
	private IEnumerator CardLoadCoroutine(DeckData inDeckData)
	{
		RoomBase.StartDialogLoading();

		var cardList = inDeckData.GetCardIdList();
        var deckName = inDeckData.GetDeckName();

        //カードデータのアセット読み込み
        UiCardList.RemoveData();
        // Cleared while assets load and set back to true once the list is shown.
        UiCardList._loadingEnd = false;

		// Stored in the field so DeckViewClose or OnDestroy can release exactly this asset group
		// later.
		_loadCardAssetList = UiCardList.GetLoadFileList(cardList as List<int>);
		yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList));

        //読込み終わり後の処理
        UiCardList.SetDeck(inDeckData,this.conventionDeckList);
        yield return null;

        //UIを非表示に
        DialogSetDisp(false);//Main UIの非表示

        if (IsCanShowQRCode)
        {
            UiCardList.SetQRSmallTexture();
        }
        UiCardList.SetActive(true);//選択したデッキの情報表示
        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        UiCardList._loadingEnd = true;
        
		RoomBase.FinishDiloagLoading();
	}

    /// <summary>
    /// Passed to the list as its close callback. It reverses the load by hiding the list, releasing
    /// the asset group and showing all dialogs again.
    /// </summary>
    protected void DeckViewClose()
    {
        UiCardList.SetActive(false);
        if (_loadCardAssetList != null)
        {
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
            _loadCardAssetList = null;
        }
        DialogSetDisp(true);
        //カード詳細は最後に破棄する
        Destroy(UiCardList.gameObject);
        Destroy(CardDetail.gameObject);

        // Clearing both fields makes the next click build a fresh detail and list.
        UiCardList = null;
        CardDetail = null;
	}

	protected void DialogSetDisp(bool inDisp)
	{
        //全てのダイアログ
        UIManager.GetInstance().ActiveChangeDialogAll(inDisp);
	}


    /// <summary>
    /// Example: with description text and an empty deck name, the description and deck-name labels
    /// hide and the one-line label stays. With both non-empty, only the one-line label hides. With
    /// both empty, all three hide.
    /// </summary>
    private void SetTextLabelesState( bool noDescText, bool noDeckNameText )
    {
        if( noDescText && noDeckNameText )
        {
            this._textForOneLine.gameObject.SetActive( false );
            this._descTextLabel.gameObject.SetActive( false );
            this._deckNameTextLabel.gameObject.SetActive( false );
		}
        else if( noDeckNameText )
        {
            this._descTextLabel.gameObject.SetActive( false );
            this._deckNameTextLabel.gameObject.SetActive( false );
        }
        else
        {
            this._textForOneLine.gameObject.SetActive( false );
        }
    }

}
