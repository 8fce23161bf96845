/*
 * Drives the solo-play page of the my-page menu, which shows a Story card, a Practice card and,
 * while a quest is open, a Quest card between them. Show lays the cards out for whether a quest is
 * open, hands the active cards to CardAnimation and refreshes the badges, ribbon, quest band text
 * and practice handler from Data.MyPageNotifications. Pressing Story or Quest changes the view
 * scene. Pressing Practice swaps the cards for a type-select menu, whose Battle button fetches
 * practice decks and opens deck selection and whose Puzzle button opens the puzzle scene. Story,
 * Quest and Practice presses are ignored while IsCardMoving is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Cute;
using DeckSelectDialog = Wizard.DeckSelectUIDialog;
using Wizard;

/// <summary>
/// SoroPlay
/// </summary>
public class MyPageItemSoroPlay : MyPageItem
{
    /// <summary>
    /// ストーリーボタン
    /// </summary>
    [SerializeField]
    private UIButton _storyButton;
    /// <summary>
    /// 演習ボタン
    /// </summary>
    [SerializeField]
    private UIButton _practiceButton;
    /// <summary>
    /// クエストボタン
    /// </summary>
    [SerializeField]
    private UIButton _questButton;
    /// <summary>
    /// ストーリーモードのカードパネル
    /// </summary>
    [SerializeField]
    private StoryCardPanel _storyCardPanel;
    /// <summary>
    /// PRACTICEのカードパネル
    /// </summary>
    [SerializeField]
    private MyPageCardPanel _practiceCardPanel;
    /// <summary>
    /// Practice種類選択のルートオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _practiceTypeSelectRoot;
    /// <summary>
    /// Practice->バトルボタン
    /// </summary>
    [SerializeField]
    private UIButton _practiceBattleButton;
    /// <summary>
    /// Practice->パズルボタン
    /// </summary>
    [SerializeField]
    private UIButton _practiceBattlePazzle;
    /// <summary>
    /// Practice->パズルラベル
    /// </summary>
    [SerializeField]
    private UILabel _practiceTypePuzzleLabel;
    /// <summary>
    /// THEMEのカードパネル
    /// </summary>
    [SerializeField]
    private MyPageCardPanel _questCardPanel;
    /// <summary>
    /// Quest用のNEW!アイコン付き背景
    /// </summary>
    [SerializeField]
    private GameObject _questExtraIcon = null;
   /// <summary>
    /// Quest用の帯オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _questBand = null;
    /// <summary>
    /// クエスト名用の帯テキスト
    /// </summary>
    [SerializeField]
    private UILabel _questBandLabel = null;
    /// <summary>
    /// クエスト終了日表示用オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _questEndTimeRoot = null;
    /// <summary>
    /// クエスト終了日用のテキスト
    /// </summary>
    [SerializeField]
    private UILabel _questEndTimeLabel = null;
    /// <summary>
    /// Practice用NEWバッジ
    /// </summary>
    [SerializeField]
    private GameObject _practiceBadge = null;
    /// <summary>
    /// Puzzle演習用NEWバッジ
    /// </summary>
    [SerializeField]
    private GameObject _puzzleBadge = null;

    /// <summary>
    /// 左のカードの位置
    /// </summary>
    private readonly Vector3 CARD_POS_LEFT = new Vector3(-203, 0, 0);
    /// <summary>
    /// 右のカードの位置
    /// </summary>
    private readonly Vector3 CARD_POS_RIGHT = new Vector3(203, 0, 0);
    /// <summary>
    /// クエスト期間中の左のカードの位置
    /// </summary>
    private readonly Vector3 CARD_POS_QUEST_EXIST_LEFT = new Vector3(-367, 0, 0);
    /// <summary>
    /// クエスト期間中の真ん中のカードの位置
    /// </summary>
    private readonly Vector3 CARD_POS_QUEST_EXIST_CENTER = new Vector3(0, 20, 0);
    /// <summary>
    /// クエスト期間中の右のカードの位置
    /// </summary>
    private readonly Vector3 CARD_POS_QUEST_EXIST_RIGHT = new Vector3(367, 0, 0);

    /// <summary>
    /// カードの回転設定
    /// </summary>
    public static readonly Quaternion EFFECT_ROTATION = Quaternion.Euler(0, 0, -38f);

	// 自身が担当するメンテナンスプレート
	// パズル演習
	private CardPanelMaintenancePlate _puzzleMaintenancePlate = null;

    /// <summary>
    /// 初期化
    /// </summary>
    //=========================================================================
    private void Start()
    {
        // Story, Quest and the two type-select buttons get their handlers once here; the Practice
        // card's handler is instead cleared and re-added on every Show, because
        // ShowPracticeTypeSelect removes it.
        _storyButton.onClick.Add(new EventDelegate(() =>
            {
                OnPushMainStory();
            }));
        _questButton.onClick.Add(new EventDelegate(() =>
            {
                OnPushQuest();
            }));
        _practiceBattleButton.onClick.Add(new EventDelegate(() =>
        {
            OnClickPracticeTypeBattle();
        }));
        _practiceBattlePazzle.onClick.Add(new EventDelegate(() =>
        {
            OnClickPracticeTypePuzzle();
        }));
    }

    //=========================================================================
    public override void Initialize(MyPageMenu parent)
    {
        // The base setup runs before the type-select root's position is stored, and that stored
        // position is what ShowPracticeTypeSelect restores before each slide-in animation.
        base.Initialize(parent);
        SaveDefaultPosition(_practiceTypeSelectRoot);
    }

    /// <summary>
    /// 表示
    /// </summary>
    //=========================================================================
    public override void Show(bool skipCardAnimation = false)
    {
        base.Show(skipCardAnimation);

        //周りが見えるようになってからアニメ開始
        SetCardPanelAnimation();
        StartCardPanelAppearAnimation();
        // Clearing first keeps repeated Show calls from stacking handlers, so one press runs
        // OnPushPractive once.
        _practiceButton.onClick.Clear();
        _practiceButton.onClick.Add(new EventDelegate(() =>
            {
                OnPushPractive();
            }));

        // The band and end-time objects below are switched on whether or not a quest is open; the
        // end-time text is only written by SetCardPanelAnimation when a quest is open.
        UpdateQuestBadgeIcon();

        // クエスト名を更新する
        _questBandLabel.text = Data.MyPageNotifications.data.QuestOpenInfo.QuestPanelBandText;
        _questBand.SetActive(true);
        _questEndTimeRoot.SetActive(true);

        // 種類選択は非表示にしておく
        _practiceTypeSelectRoot.SetActive(false);

        // NEWバッジ表示のオンオフ
        _storyCardPanel.DispAppealRibbon(Data.MyPageNotifications.data.StoryNotification.IsDisplayRibbon);
        _storyCardPanel.DispAppealBadge(Data.MyPageNotifications.data.StoryNotification.IsDisplayBadge);
        // The Practice card badge and the Puzzle button badge both follow the same
        // IsPracticePuzzleBadgeEnable flag, so they are always on or off together.
        _practiceBadge.SetActive(Data.MyPageNotifications.data.IsPracticePuzzleBadgeEnable);
        _puzzleBadge.SetActive(Data.MyPageNotifications.data.IsPracticePuzzleBadgeEnable);

        UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.SoroPlay2);
    }

    /// <summary>
    /// カードパネルのアニメーション設定
    /// </summary>
    //=========================================================================
    private void SetCardPanelAnimation()
    {
        MyPageCardPanel panelData;
        // Each panel is activated and its EffectActive is set to false and then true, so every
        // Show passes through a false-to-true change rather than leaving the value at true.
        foreach(var cardPanelIns in CardPanelList) {
            cardPanelIns.gameObject.SetActive(true);
            cardPanelIns.EffectActive = false;
            cardPanelIns.EffectActive = true;
            cardPanelIns.CheckMaintenanceType ();
        }

        // クエスト期間中
        if(Data.MyPageNotifications.data.QuestOpenInfo.IsOpen) {
            // With a quest open the three cards spread to x = -367, 0 and 367, and the centre
            // Quest card sits 20 units higher; otherwise the Quest card is hidden and the other
            // two sit at x = -203 and 203.
            _questCardPanel.gameObject.SetActive(true);
            _storyCardPanel.transform.localPosition = CARD_POS_QUEST_EXIST_LEFT;
            _questCardPanel.transform.localPosition = CARD_POS_QUEST_EXIST_CENTER;
            _practiceCardPanel.transform.localPosition = CARD_POS_QUEST_EXIST_RIGHT;
            _questEndTimeLabel.text = Wizard.Data.SystemText.Get("MyPage_0048",ConvertTime.ToLocal(Data.MyPageNotifications.data.QuestOpenInfo.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG));
        } 
        // 通常時
        else {
            _questCardPanel.gameObject.SetActive(false);
            _storyCardPanel.transform.localPosition = CARD_POS_LEFT;
            _practiceCardPanel.transform.localPosition = CARD_POS_RIGHT;
        }

        List<GameObject> cardPanelGameObjectList = new List<GameObject>();
        // isActiveAndEnabled is false for a panel whose GameObject was deactivated above, so when
        // no quest is open the Quest card is left out and CardAnimation gets only two panels.
        for(int cnt = 0; cnt < this.CardPanelList.Length; ++cnt) {
            panelData = CardPanelList[cnt];
            if(panelData.isActiveAndEnabled == true) {
                cardPanelGameObjectList.Add(panelData.gameObject);
            }
        }
        // This runs after the positions above are assigned, so the saved defaults match the
        // current two- or three-card layout.
        SaveCardPanelDefaultPosition();
        CardAnimation.PanelClear();
        CardAnimation.SetCardPanelList(cardPanelGameObjectList.ToArray());
        CardAnimation.SetCardPanelAngle();
    }

    //=========================================================================
    private void OnPushMainStory()
    {
        if (IsCardMoving)
        {
            return;
        }

        // The press is reported to CardAnimation by the panel's Index, and SelectedStoryInfo is
        // set before the scene change so the story selection view opens with every story entrance.
        CardAnimation.OnClicked(_storyCardPanel.Index);
        Data.SelectedStoryInfo = new Wizard.Story.SelectedStoryInfo(Wizard.Story.StoryEntranceType.AllStory);
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.StorySelectionWorld, null);
    }

	/// <summary>
    /// 種類選択画面に切り替える(パズルを表示するため別メニューを表示するように変更）
    /// </summary>
    //=========================================================================
    public void GotoPracticeTypeSelect()
    {
        // Public entry to the type-select menu that skips OnPushPractive's moving-card check and
        // its CardAnimation click.
        ShowPracticeTypeSelect();
    }
    
    /// <summary>
    /// 種類選択画面に切り替える(パズルを表示するため別メニューを表示するように変更）
    /// </summary>
    //=========================================================================
    private void OnPushPractive()
    {
        // カードが回転中か取得
        if(IsCardMoving == true) {
            return;
        }
        // The click goes to CardAnimation before the cards are faded and moved in
        // ShowPracticeTypeSelect.
        CardAnimation.OnClicked(_practiceCardPanel.Index);

        ShowPracticeTypeSelect();
    }

	/// <summary>
    /// プラクティス種別表示
    /// パズルを表示するため別メニューを表示するように変更
    /// </summary>
    //=========================================================================
    private void ShowPracticeTypeSelect()
    {
        // Removing the Practice handler stops a second press while the type-select menu is open;
        // the next Show adds it back.
        _practiceButton.onClick.Clear();

		// パズル演習
		// メンテナンスに含まれていれば、ボタンを覆うようにメンテナンス中のコンポーネントを描画する
		bool puzzlePracticeIsMaintenance = Data.MaintenanceCodeList.Contains(Wizard.NetworkDefine.MAINTENANCE_TYPE.PRACTICE_PUZZLE);
		// The returned plate is stored and passed in again on the next call, so one plate is kept
		// per page; the label depth is passed as the depth at which the plate is drawn over the
		// puzzle button.
		_puzzleMaintenancePlate = SetMaintenanceVisible(
			puzzlePracticeIsMaintenance,
			_practiceBattlePazzle,
			_puzzleMaintenancePlate,
			_practiceTypePuzzleLabel.depth);

		this.TopBar.SetTitleLabel(Data.SystemText.Get("MyPage_0009"));
		IsEnableFooterCurrentMenu = true;

        // The Quest card is only faded while a quest is open, since otherwise
        // SetCardPanelAnimation has already deactivated it; the Practice card then moves to the
        // left to make room for the menu.
        FadeOutCardPanel(_storyCardPanel);
        // クエスト期間中
        if(Data.MyPageNotifications.data.QuestOpenInfo.IsOpen) {
            FadeOutCardPanel(_questCardPanel);
        }
        MoveCardPanelLeftPosition(_practiceCardPanel.gameObject);

        _practiceTypeSelectRoot.SetActive(true);
        // Resetting to the position saved in Initialize means the slide-in from the right starts
        // from the same place each time.
        RestoreDefaultPosition(_practiceTypeSelectRoot.gameObject);
        AppearAnimationFromRight(_practiceTypeSelectRoot);
        Parent.SetBackButtonEnable();
    }

    /// <summary>
    /// バトル選択が押された
    /// </summary>
    //=========================================================================
    private void OnClickPracticeTypeBattle()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.Practice;
        PracticeDeckInfoTask task = new PracticeDeckInfoTask();
        // The coroutine runs on the UIManager instance, and the deck dialog opens in the
        // completion callback, using task.DeckGroupListData and the format last saved in
        // PlayerPrefs as the starting format.
        UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode result) =>
               {
                Wizard.Format format = (Wizard.Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT);
                DeckSelectDialog.Create(Wizard.Data.SystemText.Get("Story_0017"), task.DeckGroupListData, format, DeckSelectDialog.eFormatChangeUIType.UseOtherCategory, true, (DialogBase dialog, DeckData deck) =>
                   {
                       // The dialog's callback passes the chosen deck and the dialog itself to a
                       // confirmation dialog, which handles the next step.
                       PracticeDeckSelectConfirmDialog.Create(dialog, deck);
                   });
               }));
    }

    /// <summary>
    /// パズル選択が押された
    /// </summary>
    //=========================================================================
    private void OnClickPracticeTypePuzzle()
    {
        // Unlike the Battle button, this changes the view scene directly with no network request
        // or maintenance check here.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.PracticePuzzle, null);
    }

    //---------<クエスト関連表示>----------------------------
    /// <summary>
    /// Themeが押された
    /// </summary>
    //=========================================================================
    private void OnPushQuest()
    {
        // カードが回転中か取得
        if(IsCardMoving == true) {
            return;
        }

        // The NEW background is hidden before the scene change; UpdateQuestBadgeIcon, run from
        // Show, sets it again from the notification data.
        _questExtraIcon.SetActive(false);

        CardAnimation.OnClicked(_questCardPanel.Index);

        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.QuestSelectionPage, null);
    }

    /// <summary>
    /// クエストのバッジアイコンを更新する
    /// </summary>
    public void UpdateQuestBadgeIcon()
    {
        bool isActive = false;
        // 超序盤の場合は表示しないように変更する
        if(Data.Load.data._userTutorial.TutorialStep == 100) {
            // The quest badge flag is only read when TutorialStep equals exactly 100; at any other
            // step, lower or higher, isActive stays false and the icon is hidden.
            isActive = Data.MyPageNotifications.data.QuestOpenInfo.IsDisplayBadge;
        }
        _questExtraIcon.SetActive(isActive);
    }
}
