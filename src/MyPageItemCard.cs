/*
 * Drives the card item on the my-page menu, which opens either a deck-edit submenu or the full
 * card list. Initialize wires the fixed deck-format buttons once, and Show resets the panel each
 * time it appears: it picks a deck menu layout, toggles the special-format buttons and fills the
 * prerelease label. Pressing the deck button recomputes that layout, slides the deck-edit menu in,
 * and may start a first-time tutorial. The tutorial coroutine loads tutorial effect assets, waits
 * for the tips to close and then places a tap effect. OnDisable and OnDestroy undo the tutorial's
 * changes and release the loaded assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DeckListWizard = Wizard.DeckListUI;
using ConvertTimeWizard = Wizard.ConvertTime;
using static Cute.Toolbox;

public class MyPageItemCard : MyPageItem
{
	// @Override
	public override void Initialize(MyPageMenu parent)
	{
		// Base setup runs first, so the parent menu and shared panel state exist before handlers
		// and positions are recorded.
		base.Initialize(parent);
		// These handlers are added only here, so they are registered once per instance; Show does
		// not touch them.
		foreach (UIButton button in this._deckUnlimitedButtons)
		{
			button.onClick.Add(new EventDelegate(OnPushDeckEditUnlimited));
		}

		foreach (UIButton button in this._deckRotationButtons)
		{
			button.onClick.Add(new EventDelegate(OnPushDeckEditRotation));
		}
        foreach (UIButton button in this._deckIntroductionButtons)
        {
            button.onClick.Add(new EventDelegate(this.OnPushDeckIntroduction));
        }
        this._deckPreRotationButton.onClick.Add(new EventDelegate(this.OnClickDeckEditPreRotation));
        this._deckCrossoverButton.onClick.Add(new EventDelegate(this.OnClickDeckEditCrossover));
        this._deckMyRotationButton.onClick.Add(new EventDelegate(this.OnClickDeckEditMyRotation));
		this.InitializeRotationPeriodLabel();
        // Records the deck-edit menu's starting position, which Show restores after slide
        // animations have moved it.
        SaveDefaultPosition(_deckEditMenuRoot);
	}

    public override void Show(bool skipCardAnimation = false)
	{
        base.Show(skipCardAnimation: skipCardAnimation);
        this._deckEditMenuRoot.SetActive(false);
        // A special-format button shows only while that format's period is open and at least one
        // deck group of that format exists.
        this._deckCrossoverButton.gameObject.SetActive(this.IsEnableSpecialFormat(Wizard.Format.Crossover));
        this._deckMyRotationButton.gameObject.SetActive(this.IsEnableSpecialFormat(Wizard.Format.MyRotation));
        this._deckMenuType = this.GetDeckMenuType();
        this.SetupDeckMenuType();
        RestoreCardPanelPosition();
		StartCardPanelAppearAnimation();
        // デッキボタン
        this._deckButton.onClick.Clear();
        this._deckButton.onClick.Add(new EventDelegate(() => this.OnPushDeckButton()));
        // カード一覧ボタン
        this._cardListButton.onClick.Clear();
        this._cardListButton.onClick.Add(new EventDelegate(() => this.OnPushCardListButton()));
        this.RestoreDefaultPosition(this._deckEditMenuRoot);

        // Only the two prerelease states write the label; with NONE it keeps whatever text it
        // already had.
        switch (Wizard.Prerelease.Status)
        {
            case Wizard.Prerelease.eStatus.PRE_ROTATION:
                this._preReleaseTimeLimitLabel.text = Wizard.Data.SystemText.Get("MyPage_0048", new string[]{
                    ConvertTimeWizard.ToLocal(Wizard.Prerelease.Instance.EndTime, ConvertTimeWizard.FORMAT.TIME_DATE_LONG)
                });
                break;
            case Wizard.Prerelease.eStatus.DISPLAY_DECK_ONLY:
                this._preReleaseTimeLimitLabel.text = Wizard.Data.SystemText.Get("MyPage_0070");
                break;
            case Wizard.Prerelease.eStatus.NONE:
                break;
        }
        // Only the Default layout may show the pre-rotation button, and GetDeckMenuType returns
        // Default whenever prerelease is active.
        if (this._deckMenuType == DeckMenuType.Default)
        {
            // ロタ先行
            bool isActivePreRotationButton = Wizard.Prerelease.Status != Wizard.Prerelease.eStatus.NONE;
            this._deckPreRotationButton.gameObject.SetActive(isActivePreRotationButton);
            // When the pre-rotation button is visible, the rotation buttons move up to y 145,
            // otherwise they sit at y 49; x and z are kept as they were.
            int buttonPositonUp = isActivePreRotationButton ? this.DECK_MENU_TOP_BUTTON_POSITION_Y_PREROTATION : this.DECK_MENU_TOP_BUTTON_POSITION_Y;
            foreach (var button in this._deckRotationButtons)
            {
                var trans = button.transform;
                var pos = trans.localPosition;
                trans.localPosition = new Vector3(pos.x, buttonPositonUp, pos.z);
            }
        }
        UIManager.GetInstance().CheckFirstTips(Wizard.FirstTips.TipsType.Card);
	}

    /// <summary>
    /// Builds one rotation-period text from the first and latest rotation pack names and numbers,
    /// and puts it on every period label.
    /// </summary>
    private void InitializeRotationPeriodLabel()
    {
        string firstCardPackName = Wizard.Data.Master.CardSetNameMgr.Get(Wizard.Data.Load.data.RotationFirstCardPackId.ToString()).ShortName;
        string latestCardPackName = Wizard.Data.Master.CardSetNameMgr.Get(Wizard.Data.Load.data.RotationLatestCardPackId.ToString()).ShortName;
        // Pack numbers are the ids minus 10000, so with ids 10003 and 10012 the text gets 3 and
        // 12.
        int first = Wizard.Data.Load.data.RotationFirstCardPackId - 10000;
        int latest = Wizard.Data.Load.data.RotationLatestCardPackId - 10000;
        string rotationPeriod = Wizard.Data.SystemText.Get("MyPage_0115", new string[] {
            firstCardPackName,
            latestCardPackName,
            first.ToString(),
            latest.ToString()
        });
        foreach (var label in _rotationPeriodLabel)
        {
            label.text = rotationPeriod;
        }
    }

    /// <summary>
    /// Unity calls this when the item is disabled, so a tutorial cut short still stops its tap
    /// effect and gets the crystal button back.
    /// </summary>
    private void OnDisable()
    {
        // 初回tipsエフェクトの破棄
        if (this._firstTipsEffect != null)
        {
            this._firstTipsEffect.Stop();
        }

        if (this._tipsCrystalChanged)
        {
            this.TopBar.BuyCrystalButton.isEnabled = true;
            this._tipsCrystalChanged = false;
        }
    }

    /// <summary>
    /// デッキボタン押下
    /// </summary>
    private void OnPushDeckButton()
    {
		// カード移動中は押せないようにする
		if (IsCardMoving)
			return;
        // The layout is worked out again on each press, because special-format periods and banners
        // can change while the page is open.
        _deckMenuType = GetDeckMenuType();
        this.SetupDeckMenuType();
        Parent.SetDefaultBackButtonHandler();
        CardAnimation.OnClicked(0);
        this.ShowDeckMenu();

        // After rotation, the after-rotation tutorial runs only while its tips have not been
        // finished. It locks the back key and the crystal button, then marks the before-rotation
        // tips as finished so both do not run.
        if (Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.FIRST_TIPS_AFTER_ROTATION_USER_FLAG))
        {
            // ローテーション後の初回のみチュートリアルを起動
            if (Wizard.FirstTips.IsFirstTipsOpen(Wizard.FirstTips.TipsType.DeckAfterFormatUser))
            {
                Wizard.FirstTips.TipsType type = Wizard.FirstTips.TipsType.DeckAfterFormatUser;
                Wizard.FirstTips tips = UIManager.GetInstance().CheckFirstTips(type);
                if (tips != null)
                    tips.IsEnableBackKeyChange = false;

                this.TopBar.BuyCrystalButton.isEnabled = false;
                _tipsCrystalChanged = true;

                StartCoroutine(this.FirstTipsCoroutine(type));
                // ローテーション前ボタンのアニメーションは止める
                Wizard.FirstTips.SaveFinishFirstTips(Wizard.FirstTips.TipsType.DeckBeforeFormatUser);
                this.SetDeckTutorialMode(true);
            }
        } else {
            // ローテーション前のチュートリアル
            if (Wizard.FirstTips.IsFirstTipsOpen(Wizard.FirstTips.TipsType.DeckBeforeFormatUser))
            {
                UIManager.GetInstance().CheckFirstTips(Wizard.FirstTips.TipsType.DeckBeforeFormatUser);
            }
        }

        // Turning the root off and on makes Unity run OnDisable and OnEnable on components under
        // it, restarting them from scratch.
        this._deckEditMenuRoot.SetActive(false);
        this._deckEditMenuRoot.SetActive(true);
    }

    /// <summary>
    /// Coroutine that shows the post-tutorial dialog only after both the tips are closed and the
    /// tutorial effect data has loaded, in whichever order those finish.
    /// </summary>
    private IEnumerator FirstTipsCoroutine(Wizard.FirstTips.TipsType type)
    {
        bool finishLoad = false;
        // Asset names are kept in _loadAssetList so OnDestroy can release them as a group.
        this._loadAssetList.AddRange(GameMgr.GetIns().GetEffectMgr().InitCommonEffect(
            "Json/EffectTutorialData", noUnloadUnusedAssets: true,
            finishCallback: () => finishLoad = true));

        while (Wizard.FirstTips.IsFirstTipsOpen(type)) yield return null;
        while (!finishLoad) yield return null;

        var dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_Home_001_Title"));
        dialog.SetText(Wizard.Data.SystemText.Get("FirstTips_0035"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        // A high panel depth keeps the dialog drawn above the my-page panels.
        dialog.SetPanelDepth(3000);
        dialog.OnClose = () =>
        {
            // The tap effect goes on the anchor for the current layout, so _firstTipsPositions
            // needs an entry for each DeckMenuType value (indices 0 to 2). Parenting the effect to
            // that anchor makes it follow the anchor's movement.
            var pos = this._firstTipsPositions[(int)this._deckMenuType].TransformPoint(0f, 0f, 0f);
            this._firstTipsEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, pos, MyPageItemSoroPlay.EFFECT_ROTATION);
            this._firstTipsEffect.Play(pos, MyPageItemSoroPlay.EFFECT_ROTATION);
            this._firstTipsEffect.transform.parent = this._firstTipsPositions[(int)this._deckMenuType];
        };
    }

    /// <summary>
    /// Greys out every deck button except the rotation ones and locks the footer and back button,
    /// so the rotation entry is the one left standing out during the tutorial.
    /// </summary>
    private void SetDeckTutorialMode(bool isTutorial)
    {
        var footer = UIManager.GetInstance()._Footer;
        for (int i = 0; i < footer._underButtons.Length; i++)
        {
            footer.SetButtonEnableColorChange(i, !isTutorial);
        }

        foreach (var button in this._deckUnlimitedButtons)
        {
            UIManager.SetObjectToGrey(button.gameObject, isTutorial);
        }
        foreach (var button in this._deckIntroductionButtons) {
            var go = button.gameObject;
            UIManager.SetObjectToGrey(go, isTutorial);
        }
        UIManager.SetObjectToGrey(this._deckPreRotationButton.gameObject, isTutorial);
        UIManager.SetObjectToGrey(this._deckCrossoverButton.gameObject, isTutorial);
        UIManager.SetObjectToGrey(this._deckMyRotationButton.gameObject, isTutorial);
        this.TopBar.SetBackButtonEnable(!isTutorial);
    }

    /// <summary>
    /// Activates only the root for the current layout; roots are indexed by the enum's value, and
    /// null entries are skipped for layouts with no root of their own.
    /// </summary>
    private void SetupDeckMenuType()
    {
        foreach (DeckMenuType type in System.Enum.GetValues(typeof(DeckMenuType))) {
            var root = this._deckEditMenuTypeRoots[(int)type];
            if (root == null) {
                continue;
            }
            root.SetActive(type == this._deckMenuType);
        }
    }

    /// <summary>
    /// The period check runs first, so deck groups are only cloned and searched while the format is
    /// in period.
    /// </summary>
    private bool IsEnableSpecialFormat(Wizard.Format format) {
        if (!DeckListWizard.CheckSpecialFormatPeriod(format)) {
            return false;
        }

        return Wizard.DeckListUtility.DeckGroupDataBaseClone().Any(
            (Wizard.DeckGroup deckgroup) => deckgroup.DeckFormat == format);
    }

    /// <summary>
    /// Priority order: any prerelease state forces Default, then an open Crossover or MyRotation
    /// format, then a deck-introduction banner, else Default.
    /// </summary>
    private DeckMenuType GetDeckMenuType()
    {
        if (Wizard.Prerelease.Status != Wizard.Prerelease.eStatus.NONE) {
            return DeckMenuType.Default;
        }
        
        if (this.IsEnableSpecialFormat(Wizard.Format.Crossover) || this.IsEnableSpecialFormat(Wizard.Format.MyRotation))
        {
            return DeckMenuType.CrossoverWithDeckIntroduction;
        }
        // A banner counts when its click action is either of the two deck-introduction keys.
        bool isExistDeckIntroductionBanner = Wizard.Data.MyPage.data._bannerList.Any((info) =>
        {
            return info.Click == "deck_intro_rotation" || info.Click == "deck_intro_unlimited";
        });
        if (isExistDeckIntroductionBanner) {
            return DeckMenuType.WithDeckIntroduction;
        }
        return DeckMenuType.Default;
    }

    /// <summary>
    /// カード一覧ボタン押下
    /// </summary>
    private void OnPushCardListButton()
    {
		// カード移動中は押せないようにする
		if (IsCardMoving)
			return;
        // Index 1 is the card-list panel, matching the 0 passed for the deck panel.
        CardAnimation.OnClicked(1);
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CardAllList, null, null);
    }

    /// <summary>
    /// デッキメニュー表示
    /// </summary>
    private void ShowDeckMenu()
    {
        // Switches the item into its deck submenu: the back button becomes active and the title
        // changes.
        IsEnableFooterCurrentMenu = true;
        Parent.SetBackButtonEnable();

        // デッキボタンはタップ不可に
        _deckButton.onClick.Clear();

        TopBar.SetTitleLabel(Wizard.Data.SystemText.Get("MyPage_0014"));

        // The deck panel slides left and the card-list panel fades out, making room for the edit
        // menu that comes in from the right.
        MoveCardPanelLeftPosition(_deckButton.gameObject);
		// カードリストを消す
        FadeOutCardPanelAndNonActive(_cardListButton.GetComponent<MyPageCardPanel>());

		// デッキ編集メニューを表示
		_deckEditMenuRoot.SetActive(true);
		AppearAnimationFromRight(_deckEditMenuRoot);
	}

    /// <summary>
    /// ローテーション無し編集クリック
    /// </summary>
    private void OnPushDeckEditUnlimited()
    {
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        Wizard.DeckListUI.ChangeSceneToDeckList(Wizard.Format.Unlimited);
	}

    /// <summary>
    /// ローテーション考慮編集クリック
    /// </summary>
    private void OnPushDeckEditRotation()
    {
		// The scene change is requested before the tutorial tap effect is destroyed.
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		Wizard.DeckListUI.ChangeSceneToDeckList(Wizard.Format.Rotation);

        // ローテーション後の初回起動時：エフェクト削除
        if (_firstTipsEffect != null)
        {
            // The reference is not cleared, so OnDisable may still see it as set.
            GameObject.Destroy(_firstTipsEffect.gameObject);
        }
	}

    /// <summary>
    /// ローテ先行デッキ編集クリック
    /// </summary>
    private void OnClickDeckEditPreRotation()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        Wizard.DeckListUI.ChangeSceneToDeckList(Wizard.Format.PreRotation);
    }

    private void OnClickDeckEditCrossover()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        Wizard.DeckListUI.ChangeSceneToDeckList(Wizard.Format.Crossover);
    }

    private void OnClickDeckEditMyRotation()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        Wizard.DeckListUI.ChangeSceneToDeckList(Wizard.Format.MyRotation);
    }

    private void OnPushDeckIntroduction() {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        // Always opens the introduction as Rotation with -1, whichever introduction button was
        // pressed.
        DeckIntroduction.Create(this._deckIntroductionPrefab, this.gameObject, -1, Wizard.Format.Rotation);
    }

	/// <summary>
	/// メニューアイテム内の機能を使ってカード一覧へこの画面を移動
	/// </summary>
	public void GoToCardDeck()
	{
		// Public route into the deck submenu that skips the moving-card check and tutorial logic
		// of OnPushDeckButton.
		ShowDeckMenu();
	}

    private void OnDestroy()
    {
        // Releases only when something was loaded, which happens only after the after-rotation
        // tutorial has started.
        if (this._loadAssetList.Count > 0)
        {
            ResourcesManager.RemoveAssetGroup(this._loadAssetList);
        }
    }

    // @Field
	[SerializeField] UIButton _deckButton;
	[SerializeField] UIButton _cardListButton;
    [SerializeField] GameObject _deckEditMenuRoot;
    /// <summary>
    /// Indexed by DeckMenuType value; one active at a time, set by SetupDeckMenuType.
    /// </summary>
    [SerializeField] GameObject[] _deckEditMenuTypeRoots;
    [SerializeField] UIButton[] _deckUnlimitedButtons;
    /// <summary>
    /// Both greying in tutorial mode and the Y repositioning in Show leave these buttons alone or
    /// treat them apart from the others.
    /// </summary>
    [SerializeField] UIButton[] _deckRotationButtons;
    [SerializeField] UILabel[] _rotationPeriodLabel;
    [SerializeField] UIButton _deckPreRotationButton;
    [SerializeField] UIButton _deckCrossoverButton;
    [SerializeField] UIButton _deckMyRotationButton;
    [SerializeField] UIButton[] _deckIntroductionButtons;
    [SerializeField] GameObject _deckIntroductionPrefab;
    /// <summary>
    /// Tap-effect anchors, one per DeckMenuType, indexed by the enum value.
    /// </summary>
    [SerializeField] Transform[] _firstTipsPositions;
    [SerializeField] UILabel _preReleaseTimeLimitLabel;
    // 初回チュートリアルエフェクト (ローテーション後の初回起動画面)
    private Effect _firstTipsEffect;
    // 初回チュートリアル中だけ、クリスタル表示の変更等を行う
    private bool _tipsCrystalChanged = false;
    /// <summary>
    /// Y position used when the pre-rotation button takes the old top slot.
    /// </summary>
    private readonly int DECK_MENU_TOP_BUTTON_POSITION_Y_PREROTATION = 145;
    private readonly int DECK_MENU_TOP_BUTTON_POSITION_Y = 49;
    /// <summary>
    /// Layout picked by GetDeckMenuType; read by SetupDeckMenuType and by the tutorial dialog's
    /// close handler.
    /// </summary>
    private MyPageItemCard.DeckMenuType _deckMenuType;

    /// <summary>
    /// Values are used as array indices, so their order must match the two serialized arrays
    /// indexed by them.
    /// </summary>
    enum DeckMenuType {
        Default,
        WithDeckIntroduction,
        CrossoverWithDeckIntroduction,
    }

    /// <summary>
    /// Names of assets loaded for the tutorial effect; it only grows and is released in OnDestroy.
    /// </summary>
    private List<string> _loadAssetList = new List<string>();

    #region 定数

	// カード
	private const int CARD_INDEX_DECK = 0;
	private const int CARD_INDEX_CARD_LIST = 1;

	#endregion

}
