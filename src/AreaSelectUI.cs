/*
 * Runs the story chapter-selection map. It loads chapter data and assets, builds a scrollable list
 * of released chapters, and keeps a zoomed background map, map icons and a rotating selector in
 * step with the selected chapter. onOpen starts the Setup coroutine, which waits for every loader
 * before it builds the list. Setup then stages either the new-chapter unlock sequence or the
 * opening zoom-in, and OnFadeInEnd starts whichever one was staged. onMove is the per-frame driver
 * and does nothing until both setup and fade-in are done. Tapping the chapter that is already
 * selected runs a chain of selection processings built in onOpen, and onClose releases what
 * loading acquired.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;
using UnityEngine;
using Wizard;
using Wizard.Story.ChapterSelection;
using Wizard.Story.ChapterSelection.SelectionProcessing.Main;
using Wizard.Battle.Recovery;
using Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase;

/// <summary>
///  出撃マップ
/// </summary>
public partial class AreaSelectUI : UIBase
{
  public static readonly string CUESHEETNAME_MAP = "se_st_map";

  private enum LoadStatusTutorialEffect
  {
    NotLoad,
    Loading,
    Loaded
  }

  private static readonly Vector2 CHAPTERLIST_PANEL_CLIPOFFSET = new Vector2(0.0f, -420.0f);
  private static readonly Vector2 CHAPTERLIST_PANEL_CLIPPOS = new Vector2(0.0f, 0.0f);
  private static readonly Vector2 CHAPTERLIST_PANEL_CLIPSIZE = new Vector2(1200.0f, 80.0f);
  private static readonly string ANOTHER_ENDING_APPEARANCE_EFFECT_NAME = "scn_map_world_another_bright_1";
  /// <summary>
  /// Count of released chapters, recounted by SetupChapterList. The newest released chapter sits at
  /// index nowAreaAllNum - 1, and CheckUnlockChapter compares this count with the count carried
  /// over from before.
  /// </summary>
  int nowAreaAllNum;
  #region NEW AREAUNLOCK
  // 新ストーリー解放時の演出管理
  private enum CHAPTERUNLOCK_STATE
  {
    STATE_NULL = 0,                 // 通常(有効な演出が発生してない)
    STATE_EFFECT_CLEARLABEL = 1,    // 新マス目の解放演出を再生中
    STATE_FOCUS_NEWCHAPTER = 2,     // 新マス目にフォーカスを移動中
    STATE_DISP_MAPICON = 3,         // マップアイコンを表示する(エフェクト)
  }
  /// <summary>
  /// Written only by ChangeStateUnlockChapter, so leaving a state always runs that state's exit
  /// step.
  /// </summary>
  private CHAPTERUNLOCK_STATE StateChapterUnlock;	// ステート
  /// <summary>
  /// Countdown shared by all unlock states: each Enter step loads it, and the matching Update step
  /// subtracts Time.deltaTime until it drops below zero.
  /// </summary>
  private float NewAreaTimer;	// 各演出の開始タイマー管理
  private  ChapterSelectButton _clearEffectPlayingChapter = null;
  private bool IsClearLabelDisplayed = false;
  private bool IsNewMapIconOpened = false;
  private bool IsNewMapIconFocused = false;
  const float CLEAR_EFFECT_WAIT_SEC = 1.1f;
  const float CLEAR_LABEL_DELAY_SEC = 0.4f;
  const float NEWCHAPTER_FOCUS_SEC = 1.0f;
  /// <summary>
  /// 1.0 * 0.55 = 0.55. With no extra delay the focus timer starts at 1.0, so the new map icon
  /// opens about 0.45 s into the camera move.
  /// </summary>
  const float NEWCHAPTER_FOCUS_MAPICON_ENABLE_THRESHOLD = NEWCHAPTER_FOCUS_SEC * 0.55f;
  const float MAPICON_EFFECTWAIT_SEC = 0.05f;         // 新マス目開放時のこの時間経過後にマップアイコンにエフェクトを付ける
  private bool IsPlayingUnlockChapter = false;
  /// <summary>
  /// Filled by LoadUnlockChapterResources. The same list is handed to both clear effects as their
  /// unload list and is removed as one group in UnloadUnlockChapterResources.
  /// </summary>
  private readonly List<string> _loadEffectResources = new List<string> ();
  private UnityEngine.GameObject _clearEffect;
  private UnityEngine.GameObject _alreadyReadEffect;

  // 新CHAPTER解放時の演出処理：初期化
  private void InitUnlockChapter()
  {
    // Goes through the state changer, so a close during the map-icon state still runs that state's
    // exit step and with it OnUnlockChapterEnd.
    ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE.STATE_NULL);
    NewAreaTimer = 0.0f;
    IsNewMapIconFocused = false;
    // プレイヤーアイコンを非表示にする
    SetPlayerIconVisible(false);
    IsPlayingUnlockChapter = false;
  }

  // 新CHAPTER解放時の演出リソースの読み込み
  private void LoadUnlockChapterResources(Action onFinish)
  {
    // Cleared first so that loading again does not append the two paths a second time.
    _loadEffectResources.Clear();
    _loadEffectResources.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
      "cmn_ui_clear_1", Cute.ResourcesManager.AssetLoadPathType.Effect2D));
    _loadEffectResources.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
      "cmn_ui_clear_2", Cute.ResourcesManager.AssetLoadPathType.Effect2D));
    // Both assets load as one group. CreateEffect instantiates them only after the group is ready,
    // and onFinish fires later still, once both effects report their materials set.
    Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(_loadEffectResources,
      () => {
        StartCoroutine(CreateEffect(onFinish));
      },
      true
    );
  }

  private IEnumerator CreateEffect(Action onFinish)
  {
    bool isLoadClearEffect = false;
    _clearEffect = EffectUtility.CreateEffect2D(
      new Wizard.Effect2dCreateParam() {
        Parent = gameObject,
        EffectName = "cmn_ui_clear_1",
        UnloadAssetList = _loadEffectResources,
        MaterialSetEndCallback = () => { isLoadClearEffect = true; }
      });

    bool isLoadAlreadyReadEffect = false;
    _alreadyReadEffect = EffectUtility.CreateEffect2D(
      new Wizard.Effect2dCreateParam() {
        Parent = gameObject,
        EffectName = "cmn_ui_clear_2",
        UnloadAssetList = _loadEffectResources,
        MaterialSetEndCallback = () => { isLoadAlreadyReadEffect = true; }
      });

    // Polls once per frame until both material callbacks have run. If either callback never runs,
    // onFinish is never called and LoadAndSetupResourcesAsync keeps waiting.
    while (!isLoadClearEffect || !isLoadAlreadyReadEffect)
    {
      yield return null;
    }

    Cute.EventExtension.Call(onFinish);
  }

  private void UnloadUnlockChapterResources()
  {
    Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadEffectResources);
    _loadEffectResources.Clear();
  }

  // 新マス目解放時の演出処理：更新
  private void UpdateUnlockChapter()
  {
    // STATE_NULL falls to default and does nothing, which is how the sequence stops driving
    // itself.
    switch (StateChapterUnlock)
    {
      default:
        break;
      case CHAPTERUNLOCK_STATE.STATE_EFFECT_CLEARLABEL:
        StateUnlockChapter_EffectClearLabel_Update();
        break;
      case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:
        StateUnlockChapter_FocusNewChapter_Update();
        break;
      case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:
        StateUnlockChapter_DispMapIcon_Update();
        break;
    }
  }

  // 新マス目解放されている？
  private bool CheckUnlockChapter()
  {
    // Tutorial sections never play the unlock sequence.
    if (SectionData.IsTutorialCategory)
    {
        return false;
    }

    // Without both carried-over values there is no earlier count to compare against.
    if (_beforeReleasedChapterNum == null || _beforeNextChapterId == null)
    {
      return false;
    }

    var nextChapterData = Wizard.Data.StoryInfo.FindChapterData(_beforeNextChapterId);
    // No sequence is played when the chapter that was next before is already marked as played.
    if (nextChapterData != null && nextChapterData.IsPlayedChapter)
    {
      return false;
    }

    int beforeAreaAllNum = _beforeReleasedChapterNum.Value;
    // Example: 4 chapters released before and 5 now gives true; equal counts give false.
    return (nowAreaAllNum > beforeAreaAllNum);
  }

  private int? CheckSection20UnlockChapter()
  {
    // ヒロインエリア解放時、BG切替演出のために一瞬ズームインする必要がある
    if (SectionId == 20)
    {
      // ヒロインエリア解放
      int newChapterCount = nowAreaAllNum;
      bool isSection20ChapterUnlocked = false;
      
      // A count of 10 means the newest released chapter is at index 9 (a count of 26 means index
      // 25). SelectChapter sets the matching flag when that index is selected, so this branch
      // fires until then.
      if (newChapterCount == 10 && !PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SECTION20_WERUSA_ANIMATION_PLAYED))
      {
         isSection20ChapterUnlocked = true;
      }

      // ナテラデビュー
      if (newChapterCount == 26 && !PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SECTION20_NATERA_ANIMATION_PLAYED))
      {
         isSection20ChapterUnlocked = true;
      }

      if (isSection20ChapterUnlocked)
      {
        const int UNLOCKED_CHAPTER_NUM = 2;
        // Example: a count of 10 returns 8, the second-to-last released chapter. The opening zoom
        // lands there, and the follow-up focus move can then travel to index 9.
        return newChapterCount - UNLOCKED_CHAPTER_NUM;
      }
    }

    // null means no special start; SetupBGStartMove then picks its focus with
    // GetStartFocusChapterIndex.
    return null;
  }

  private void SetupUnlockChapter()
  {
    // Starts on the chapter that was newest before the unlock; with 4 released before, index 3 is
    // selected, without sound or map-icon effect. The panels and zoomed-in scale are set
    // immediately, skipping the opening zoom.
    SelectChapter(_beforeReleasedChapterNum.Value - 1, false, true, false);
    MoveToScreenChapterList(true, true);
    UpdateChapterList(false);
    MoveToScreenTitlePanel(true, true);
    _chapterRewardPanel.MoveToScreen(true, true);
    _BG.GetBGRoot().transform.localScale = BG_SCALE_ZOOMIN;
    // A zero duration places the map on the selected icon right away.
    mapMoveTarget(0.0f);

    // プレイヤーアイコンを非表示にする
    SetPlayerIconVisible(false);

    // [CHALLENGE]目印を非表示に
    _chapterSelectButtonList[_selectChapterIndex].SetClearVisible(false);

    // 戻るボタンを非活性に
    _topBar.SetBackButtonEnable(false);
    
    // 更新可能なようにボタンを非活性に
    _mapIcon.SetActiveMapIcon(nowAreaAllNum - 1, false);
  }

  // 新マス目演出開始
  private void StartUnlockChapter()
  {
    // The Enter step of this state starts the clear effect and loads the timer. Scroll is disabled
    // so the list cannot change _selectChapterIndex mid-sequence, and the flag diverts onMove to
    // UpdateUnlockChapter and blocks taps and the list toggle.
    ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE.STATE_EFFECT_CLEARLABEL);
    SetChapterScrollEnable(false);
    IsPlayingUnlockChapter = true;
  }

  // 新マス目演出開始(クリア演出なし)
  private void StartUnlockChapterWithoutClear()
  {
    // Used for the section-20 case after the opening zoom. It skips the clear effect and goes
    // straight to moving focus to the newest chapter.
    ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER);
    SetChapterScrollEnable(false);
    IsPlayingUnlockChapter = true;
  }

  private void OnUnlockChapterEnd()
  {
    // Restores what SetupUnlockChapter and the start methods turned off: the player icon,
    // scrolling and the back button.
    SetPlayerIconVisible(_selectChapterData.IsDisplayMapIcon);
    SetChapterScrollEnable(true);

    // ビルド済みデッキ購入ポップアップ表示
    CheckPreBuildDeckConfirmDialog();

    // 戻るボタンを活性に
    _topBar.SetBackButtonEnable(true);
    
    IsPlayingUnlockChapter = false;
  }

  // ステート管理
  private void ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE newstate) 
  {
    // Re-entering the current state is ignored, so Enter steps do not rerun and timers are not
    // reset.
    if (StateChapterUnlock == newstate)
    {
			return;
		}

		// exit Proc
    switch(StateChapterUnlock)
    {
      case CHAPTERUNLOCK_STATE.STATE_EFFECT_CLEARLABEL:
        StateUnlockChapter_EffectClearLabel_Exit();
        break;
      case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:
        StateUnlockChapter_FocusNewChapter_Exit();
        break;
      case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:
        StateUnlockChapter_DispMapIcon_Exit();
        break;
    }

		// enter Proc
    switch(newstate)
    {
      case CHAPTERUNLOCK_STATE.STATE_EFFECT_CLEARLABEL:
        StateUnlockChapter_EffectClearLabel_Enter();
        break;
      case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:
        StateUnlockChapter_FocusNewChapter_Enter();
        break;
      case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:
        StateUnlockChapter_DispMapIcon_Enter();
        break;
    }

    // Assigned after the Enter step, so during Enter the field still holds the previous state.
    StateChapterUnlock = newstate;
	}
  private void StateUnlockChapter_EffectClearLabel_Update()
  {
    // Example with no extra data: the timer starts at 1.1. The clear label is shown once it drops
    // below 1.1 - 0.4 = 0.7, about 0.4 s in, and focus moves on after 1.1 s.
    NewAreaTimer -= Time.deltaTime;
    const float CLEAR_EFFECT = CLEAR_EFFECT_WAIT_SEC;
    float EffectEnableSec = _BG.ChapterExtraData == null ? CLEAR_EFFECT : CLEAR_EFFECT + _BG.ChapterExtraData.FirstClearEffectDelayTime;
    if (!IsClearLabelDisplayed && NewAreaTimer < EffectEnableSec - CLEAR_LABEL_DELAY_SEC)
    {
      _clearEffectPlayingChapter.OnFinishClearEffect();
      IsClearLabelDisplayed = true;
    }
    // IsNewMapIconFocused keeps the move from being started more than once while the delay
    // coroutine waits. It is reset by InitUnlockChapter, so this move can start once per opening
    // of the screen.
    if (NewAreaTimer < 0 && !IsNewMapIconFocused)
    {
      IsNewMapIconFocused = true;
      // With a positive move delay, the background texture for the next chapter id is applied now
      // and the state change waits in MoveDelay. Meanwhile the timer keeps going negative, and
      // only the flag stops a second start.
      if (_BG.ChapterExtraData != null && _BG.ChapterExtraData.FirstClearMoveDelayTime > 0)
      {
        _BG.SetExtraTexture(_BG.BeforeChapterId + 1);
        StartCoroutine(MoveDelay());
      }
      else
      {
        ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER);
      }
    }
  }

  private IEnumerator MoveDelay()
  {
    // The delay is read when the coroutine starts; missing extra data waits zero seconds.
    yield return new WaitForSeconds(_BG.ChapterExtraData == null ? 0f : _BG.ChapterExtraData.FirstClearMoveDelayTime);
    ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER);
  }

  private void StateUnlockChapter_EffectClearLabel_Enter()
  {
    // The background clear effect runs as its own coroutine, alongside the state timer.
    StartCoroutine(_BG.SetClearEffect());
    // If the index falls outside the button list, the playing chapter stays null and the method
    // returns before the effect and timer are set.
    if (_selectChapterIndex >= 0 && _selectChapterIndex < _chapterSelectButtonList.Count)
    {
      _clearEffectPlayingChapter = _chapterSelectButtonList[_selectChapterIndex];
      _chapterSelectButtonList[_selectChapterIndex].UpdateClearState(_selectChapterData.ClearStatus);
    }
    if(null == _clearEffectPlayingChapter)
    {
      return;
    }
    _chapterSelectButtonList[_selectChapterIndex].OnStartClearEffect();
    IsClearLabelDisplayed = false;

    // クリアエフェクト演出のSE再生
    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MAP_CLEAR);

    // クリアエフェクト演出の開始
    UnityEngine.GameObject effect = _selectChapterData.ClearStatus == StoryChapterData.ChapterClearStatus.Cleared ? _clearEffect : _alreadyReadEffect;
    // Cleared chapters get _clearEffect and any other status gets _alreadyReadEffect. The chosen
    // effect is reparented under the button's clear label, at its origin.
    effect.transform.parent = _clearEffectPlayingChapter.ClearLabelTransform;
    effect.transform.localPosition = Vector3.zero;

    effect.gameObject.SetActive(true);

    const float CLEAR_EFFECT = CLEAR_EFFECT_WAIT_SEC;
    float EffectEnableSec = _BG.ChapterExtraData == null ? CLEAR_EFFECT : CLEAR_EFFECT + _BG.ChapterExtraData.FirstClearEffectDelayTime;
    // Uses the same duration formula as the Update step, so both agree on where the 0.4 s label
    // delay is measured from.
    NewAreaTimer = EffectEnableSec;
  }

  private void StateUnlockChapter_EffectClearLabel_Exit()
  {
    // Cleared on exit, so a later entry that fails the bounds check starts from null.
    _clearEffectPlayingChapter = null;
  }

  private void StateUnlockChapter_FocusNewChapter_Update()
  {
    // Called every frame with the same duration. iTween.MoveUpdate eases the map toward the icon
    // of the newly selected chapter.
    mapMoveTarget(_BG.TransitionChapterExtraData == null ? NEWCHAPTER_FOCUS_SEC : _BG.TransitionChapterExtraData.ChapterMoveTime);
    if (!IsNewMapIconOpened)
    {
      // Checked before this frame's subtraction, so the icon opens on the first frame the timer is
      // already below 0.55.
      if (NewAreaTimer < NEWCHAPTER_FOCUS_MAPICON_ENABLE_THRESHOLD)
      {
        // Chapters without a map icon keep it hidden; the others show it with a reveal effect and
        // sound at the icon's position. Either way this runs once per entry.
        if (!_selectChapterData.IsDisplayMapIcon)
        {
          _mapIcon.SetActiveMapIcon(_selectChapterIndex, false);
        }
        else
        {
          _mapIcon.SetActiveMapIcon(_selectChapterIndex, true);
          var mapIconPos = _mapIcon.GetMapIconPos(_selectChapterIndex, false);
          GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_MAP_CHAPTER_1, mapIconPos.x, mapIconPos.y);
          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MAP_NEW_AREA_RELEASE);
        }
        IsNewMapIconOpened = true;
      }
    }

    NewAreaTimer -= Time.deltaTime;

    // When the timer runs out, the sequence moves on to the short map-icon wait.
    if (NewAreaTimer < 0)
    {
      ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON);
    }
  }

  private void StateUnlockChapter_FocusNewChapter_Enter()
  {
    // Selects the newest released chapter with isFirstClear set, which is passed on to the
    // background's chapter change. Scroll is recalculated, but no map-icon effect starts yet.
    SelectChapter(nowAreaAllNum - 1, false, true, false, true);
    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MAP_CAMERA_MOVE);
    // Example: with a move-out delay of 0.5 the timer starts at 1.5, so the icon opens after 0.95
    // s and the state ends after 1.5 s.
    NewAreaTimer =  _BG.TransitionChapterExtraData == null ? NEWCHAPTER_FOCUS_SEC : NEWCHAPTER_FOCUS_SEC + _BG.TransitionChapterExtraData.FirstClearMoveOutDelayTime;
    IsNewMapIconOpened = false;
  }

  private void StateUnlockChapter_FocusNewChapter_Exit()
  {
  }

  private void StateUnlockChapter_DispMapIcon_Update()
  {
    NewAreaTimer -= Time.deltaTime;
    if (NewAreaTimer < 0)
    {
      // After 0.05 s the icon effect starts as NotCleared. Switching to STATE_NULL then runs this
      // state's exit step, which ends the sequence.
      if(_selectChapterData.IsDisplayMapIcon)
      {
        _mapIcon.StartMapIconEffect(StoryChapterData.ChapterClearStatus.NotCleared, _selectChapterIndex);
      }

      ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE.STATE_NULL);
      return;
    }
  }

  private void StateUnlockChapter_DispMapIcon_Enter()
  {
    NewAreaTimer = MAPICON_EFFECTWAIT_SEC;
  }

  private void StateUnlockChapter_DispMapIcon_Exit()
  {
    // The only caller of OnUnlockChapterEnd; it runs on the normal end and also when
    // InitUnlockChapter resets from this state.
    OnUnlockChapterEnd();
  }
  #endregion NEW AREAUNLOCK

#region CHAPTERLIST

  public const int CHAPTERLIST_CAPACITY_DEFAULT = 8;
  const int SORTINGORDER_EFFECT_OVER = 1;
  private const float PLAYERICON_Y = -320;

  // 画面スワイプ設定
  const float TITLEPANEL_X_IN = 0f;
  const float TITLEPANEL_X_OUT = 949.0f;
  private const float CHAPTERLIST_X_IN = -200.0f;
  private const float CHAPTERLIST_X_OUT = 400;
  const int CHAPTERLISTICON_MAX = 5;
  public const float CHAPTERLISTICON_OFFSET_Y = 80.0f;
  public const int CHAPTERLISTICON_MARGIN = 50; // 章アイコンの余白
  public const float CHAPTERLIST_SCROLL_RADIUS = 200.0f;
  public const float CHAPTERLIST_SWITCH_SEC = 0.5f;

  // マップ上から遷移する場合に情報を保持するための変数
  private string _beforeNextChapterId;
  /// <summary>
  /// Released-chapter count from before the screen opened, copied in ResetSelectedStoryInfo.
  /// CheckUnlockChapter compares it with nowAreaAllNum.
  /// </summary>
  private int? _beforeReleasedChapterNum;
  /// <summary>
  /// When set and not the newest index, GetStartFocusChapterIndex focuses the chapter after it.
  /// </summary>
  private int? _beforeReplayChapterIndex;

  [SerializeField]
  GameObject PlayerIcon;

  [SerializeField]
  private GameObject _chapterRewardPanelRoot;
  private AreaSelInfo _chapterRewardPanel;

  [SerializeField]
  private GameObject _titlePanelRoot;
  private Wizard.Story.ChapterSelection.TitlePanelBase _titlePanel;

  [SerializeField]
  GameObject RightPartsRoot;

  [SerializeField]
  Wizard.ChapterSelectButton _chapterSelectButtonOriginal;

  [SerializeField]
  GameObject ChapterListRoot;
  [SerializeField]
  UIScrollView ChapterListScrollView;
  [SerializeField]
  SpringPanel ChapterListSpringPanel;

  /// <summary>
  /// One button per released chapter, in the order of the chapter data list. It is rebuilt by
  /// SetupChapterList.
  /// </summary>
  private List<Wizard.ChapterSelectButton> _chapterSelectButtonList;

  /// <summary>
  /// Scroll y of the previous frame, so sphere rotation only reacts on frames where the list
  /// actually moved.
  /// </summary>
  float ChapterListScrollYPrev;

  GameObject ChapterListTapEffectLocator;
  Effect ChapterListTapEffect;

  [SerializeField]
  private Wizard.ChapterSelectSphere _chapterSelectSphere;

  [SerializeField]
  private GameObject _chapterListScrollCollision;

  [SerializeField]
  AreaSelectBG _BG = new AreaSelectBG();

  [SerializeField]
  AreaSelectMapIcon _mapIcon = new AreaSelectMapIcon();

  /// <summary>
  /// Not serialized; onOpen initialises it and onClose unloads and terminates it.
  /// </summary>
  AreaSelectChapterEffect _chapterEffect = new AreaSelectChapterEffect();
  [SerializeField]
  GameObject _chapterEffectLocator;
  [SerializeField]
  float _chapterEffectSimulationSpeedAfterStop = 1.0f;
  
  [SerializeField]
  Wizard.Story.ChapterSelection.CommonPrefabContainer _commonPrefabContainer;

  private Wizard.ScenarioSummary _scenarioSummary;

  private int _selectChapterIndex = 0;
  private StoryChapterData _selectChapterData;

  /// <summary>
  /// onClose disposes the latest made effects only when this reached Loaded.
  /// </summary>
  private LoadStatusTutorialEffect _loadStatusTutorialEffect;

  /// <summary>
  /// This flag and IsSetupEnd both gate onMove; OnFadeInEnd sets this one and Setup sets the other.
  /// </summary>
  bool IsFadeInEnd = false;
  bool IsChapterSelectEnable = true;
  bool IsSetupEnd = false;

  private TopBar _topBar;

  bool IsUseChapterListScroll;
  bool IsUseChapterListTapEffect;
  bool IsUseChapterListSwitch;
  /// <summary>
  /// Whether the previous frame scrolled down with the wheel. When the wheel stops,
  /// UpdateChapterList resets the sphere rotation.
  /// </summary>
  bool _usedScrollWheel;
  /// <summary>
  /// Set by the top bar's back action; DelayedCall checks it before running its callback.
  /// </summary>
  bool _isBackTransitionStarted;
  
  // リソース
  List<string> _resourcePathList = new List<string>();
  /// <summary>
  /// Starts true; Setup sets it false before starting LoadAndSetupResourcesAsync, which sets it
  /// true again as its last step.
  /// </summary>
  private bool IsLoadEnd = true;
#endregion CHAPTERLIST

  private Wizard.Story.SelectedStoryInfo SelectedStoryInfo { get { return Wizard.Data.SelectedStoryInfo; } }
  private StorySectionData SectionData { get { return SelectedStoryInfo.SectionData; } }
  private int SectionId { get { return SectionData.Id; } }
  private int? SectionClassId { get { return SelectedStoryInfo.SectionClassId; } }
  /// <summary>
  /// Shared list on global story data; SetupChapterDataListTutorial replaces it for tutorial
  /// sections.
  /// </summary>
  private List<StoryChapterData> _chapterDataList { get { return Wizard.Data.StoryInfo.ChapterDataList; } }

  public bool IsUseChapterListClearedMask { get; private set; }

  /// <summary>
  /// 他画面から遷移されたときの調整パラメータを設定する。
  /// マップから周回するとき、チュートリアルをたどったときなどはここからセットされる。
  /// </summary>
  public static void SetRecoveryData(SetupConditionInfo setupInfo)
  {
    Wizard.Data.StoryInfo.IsPreBuildDeck = setupInfo.ScenarioDeckIsPreBuild;
    Wizard.Data.StoryInfo.IsTrialDeck = setupInfo.ScenarioDeckIsTrial;
    // Marks the story battle as done; onFirstStart sets this back to false.
    Wizard.Data.StoryInfo.IsStoryBattleDone = true;
    StoryNextSceneSelector.ResetHistoryOfUsingPreBuildDeck();
  }

  public override void onFirstStart()
  {
    // The template button stays hidden, and SetupChapterList clones it for each released chapter.
    _chapterSelectButtonOriginal.gameObject.SetActive(false);

    // (master)のチュートリアル用処理
    bool IsCreateTopBar = false;
    // Only the first tutorial act differs: the list does not scroll or toggle, a tap hint is
    // shown, and no top bar is made. The other two branches set the same values.
    if (SectionData.IsTutorial)
    {
      // チュートリアル第1幕
      IsUseChapterListScroll = false;
      IsUseChapterListClearedMask = true;
      IsUseChapterListTapEffect = true;
      IsUseChapterListSwitch = false;
      IsCreateTopBar = false;
    }
    else if (SectionData.IsTutorialReplay)
    {
      // チュートリアル周回第2幕以降
      IsUseChapterListScroll = true;
      IsUseChapterListClearedMask = false;
      IsUseChapterListTapEffect = false;
      IsUseChapterListSwitch = true;
      IsCreateTopBar = true;
    }
    else
    {
      // 全章の周回、通常プレイなど
      IsUseChapterListScroll = true;
      IsUseChapterListClearedMask = false;
      IsUseChapterListTapEffect = false;
      IsUseChapterListSwitch = true;
      IsCreateTopBar = true;
    }

    UIManager.GetInstance().createInSceneLoading();

    // Without a top bar, _topBar stays null.
    if (IsCreateTopBar)
    {
      _topBar = StoryChapterSelectionUtility.CreateTopBar(gameObject, SelectedStoryInfo,
        // トップバーの[戻る]が押されたら、この画面で戻ることを確実にしておく
        new UIManager.ChangeViewSceneParam()
        {
          OnChange = () => { _isBackTransitionStarted = true; },
        });
    }

    _titlePanel = CreateTitlePanel();
    _chapterRewardPanel = CreateChapterRewardPanel();

    // The sphere's click toggles the list only when switching is allowed; otherwise OnClick is
    // left as it was.
    if (IsUseChapterListSwitch)
    {
      // 章一覧/パネルの表示切り変えボタン
      _chapterSelectSphere.OnClick = () =>
      {
        OnSwitchChapterSelect();
      };
    }

    // Clears prebuilt-deck history and the battle-done flag for a fresh visit.
    StoryNextSceneSelector.ResetHistoryOfUsingPreBuildDeck();
    Wizard.Data.StoryInfo.IsStoryBattleDone = false;

    base.onFirstStart();
  }

  protected override void onClose()
  {
    // Stops the effects and releases the asset groups, sounds and unlock resources loaded during
    // setup. It then stops the zoom tween and resets the unlock state so the next onOpen starts
    // from STATE_NULL.
    GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon);
    _mapIcon.Term();

    _chapterEffect.UnLoadEffect();
    _chapterEffect.Term();

    StopEffectTap();
    // Disposes the latest made effects only if the tutorial tap effect finished loading.
    if (LoadStatusTutorialEffect.Loaded == _loadStatusTutorialEffect)
    {
      GameMgr.GetIns().GetEffectMgr().DisposeLatestMadeEffects();
      _loadStatusTutorialEffect = LoadStatusTutorialEffect.NotLoad;
    }

    // This group also holds the another-ending effect's assets, which were appended during
    // loading.
    Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_resourcePathList);
    _resourcePathList.Clear();

    GameMgr.GetIns().GetSoundMgr().UnloadSe(CUESHEETNAME_MAP);

    UnloadUnlockChapterResources();

    _BG.UnLoadBG();
    _BG.Term();

    if (_scenarioSummary != null) { _scenarioSummary.Dispose(); }

    // プレゼント配布処理を解除
    _chapterRewardPanel.ReleaseClearPresent();
    
    Cute.Toolbox.ResourcesManager.RemoveAssetGroup(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
    Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();

    InitBGStartMove();
    InitUnlockChapter();

    base.onClose();
  }

  private void OnTouchChapterListTutorial(int chapterindex)
  {
    // Tapping the selected chapter runs the selection chain. Other chapters are selectable only in
    // tutorial replay; in the first tutorial act, other taps are ignored.
    if (chapterindex == _selectChapterIndex)
    {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
      StopEffectTap();

      ExecuteSelectionProcessings();
    }
    else if (SectionData.IsTutorialReplay)
    {
      // チュートリアルトップにて周回の場合のみ、選択章切り替えを行う
      SelectChapter(chapterindex, true, true);
    }
  }

  private void SetChapterScrollEnable(bool isEnable)
  {
    // Null-safe, and skips the write when the scroll view already has the wanted state.
    if (null != ChapterListScrollView && ChapterListScrollView.enabled != isEnable)
    {
      ChapterListScrollView.enabled = isEnable;
    }

    if (_chapterSelectButtonList != null)
    {
      foreach (var button in _chapterSelectButtonList)
      {
        if (button != null)
        {
          button.SetScrollEnable(isEnable);
        }
      }
    }
  }

  private void OnTouchChapterList(int chapterindex)
  {
    // Taps are ignored while the unlock sequence plays or while the section-20 follow-up is still
    // pending.
    if (IsPlayingUnlockChapter || _unlockAfterZoom) { return; }

    if (chapterindex == _selectChapterIndex)
    {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

      ExecuteSelectionProcessings();
    }
    else
    {
      SelectChapter(chapterindex, true, true);
    }
  }

  private void OnCancelScenarioSummary()
  {
    if (IsUseChapterListTapEffect)
    {
      StartEffectTap();
    }
  }

  private void StartEffectTap()
  {
    if (!IsUseChapterListTapEffect) { return; }

    // At most one tap hint at a time; StopEffectTap clears both fields so it can start again.
    if (null != ChapterListTapEffect){ return; }

    // Anchored to the last button in the list, the last released chapter.
    ChapterListTapEffectLocator = _chapterSelectButtonList[_chapterSelectButtonList.Count - 1].TapEffectLocator;
    ChapterListTapEffect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, ChapterListTapEffectLocator);
  }

  private void StopEffectTap()
  {
    if (null == ChapterListTapEffectLocator) { return; }

    GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, ChapterListTapEffectLocator);
    ChapterListTapEffectLocator = null;
    ChapterListTapEffect = null;
  }

  // 制限領域座標を設定
  private void LimitAreaScroll()
  {
    // Example: 5 buttons give a clip height of 80 + 5 * 2 * 80 = 880.
    int ListNum = _chapterSelectButtonList.Count;
    UIPanel panel = ChapterListScrollView.transform.GetComponent<UIPanel>();
    panel.clipOffset = CHAPTERLIST_PANEL_CLIPOFFSET;
    panel.baseClipRegion = new Vector4(
      CHAPTERLIST_PANEL_CLIPPOS.x,
      CHAPTERLIST_PANEL_CLIPPOS.y,
      CHAPTERLIST_PANEL_CLIPSIZE.x,
      CHAPTERLIST_PANEL_CLIPSIZE.y + (ListNum * 2 * CHAPTERLISTICON_OFFSET_Y));
  }

  /// 章の選択画面のオンオフ
  private void OnSwitchChapterSelect()
  {
    // The toggle is ignored while either the unlock sequence or the opening zoom runs.
    if (IsPlayingUnlockChapter) { return; }
    if (_isPlayingBGStartMove) { return; }

    IsChapterSelectEnable = !IsChapterSelectEnable;

    SetChapterSelectEnable(IsChapterSelectEnable, true);
    SetChapterScrollEnable(IsChapterSelectEnable);

    SetPlayerIconVisible(IsChapterSelectEnable && _selectChapterData.IsDisplayMapIcon);
    // The background can be dragged only when the list is hidden and the chapter allows it.
    _BG.SetBGDragEnable(!IsChapterSelectEnable && _selectChapterData.IsEnableDragMapBG);

    if (IsChapterSelectEnable && _selectChapterData.IsDisplayMapIcon)
    {
      _mapIcon.StartMapIconEffect(_selectChapterData.ClearStatus, _selectChapterIndex);
    }
    else
    {
      _mapIcon.StopMapIconEffect();
    }
  }

  // 遅延処理
  private IEnumerator DelayedCall(float time, Action callback)
  {
    // After the wait, the callback is dropped if a back transition began, so no effect starts on a
    // screen being left.
    yield return new WaitForSeconds(time);

    // 無駄な演出が始まらないようにする
    if (_isBackTransitionStarted) { yield break; }

    Cute.EventExtension.Call(callback);
  }

  // チャプターリストの動作
  private void MoveToScreenRightPartsRoot(bool isIn, bool isImmediate)
  {
    float time = (isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC);

    if (isIn)
    {
      // Marquees stop while the list slides; the selected button's marquee restarts when the move
      // finishes.
      SetChapterListMarqueeDisable();
    }

    MoveToScreenObj(RightPartsRoot,
      (isIn ? CHAPTERLISTROOT_X_IN: CHAPTERLISTROOT_X_OUT), time, () => {
        if (isIn)
        {
          SetSelectedChapterMarqueeEnable();
        }
      });

    // Scrolling is re-enabled right away, or only after the slide time. This is skipped while the
    // section-20 follow-up is pending, because the unlock sequence re-enables scrolling at its
    // end.
    if (isIn && !_unlockAfterZoom)
    {
      if (isImmediate)
      {
        SetChapterScrollEnable(IsUseChapterListScroll);
      }
      else
      {
        StartCoroutine(MoveToScreenRightCallBack(time));
      }
    }
  }

  private IEnumerator MoveToScreenRightCallBack(float time)
  {
    yield return new WaitForSeconds(time);
    SetChapterScrollEnable(IsUseChapterListScroll);
  }


  // 記録一覧へ画面移動する処理
  private void MoveToScreenChapterList(bool isIn, bool isImmediate)
  {
    if (isIn)
    {
      SetChapterListMarqueeDisable();
    }

    MoveToScreenObj(ChapterListRoot, 
      (isIn ? CHAPTERLIST_X_IN : CHAPTERLIST_X_OUT), (isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC), () => {
        if (isIn)
        {
          SetSelectedChapterMarqueeEnable();
        }
      });
  }

  // タイトルパネルへ画面移動する処理
  private void MoveToScreenTitlePanel(bool isIn, bool isImmediate)
  {
    MoveToScreenObj(_titlePanel.gameObject,
      (isIn ? TITLEPANEL_X_IN : TITLEPANEL_X_OUT), (isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC));
  }

  /// 章の選択画面のオンオフ
  private void SetChapterSelectEnable(bool enable, bool isplayse)
  {
    // Sets the flag, then slides the list, title and reward panels in or out together. The scroll
    // collision is shown only with the list, and map drag only without it.
    IsChapterSelectEnable = enable;

    _chapterSelectSphere.UpdateChapterSelectStatus(IsChapterSelectEnable, IsUseChapterListSwitch);

    MoveToScreenChapterList(enable, false);
    MoveToScreenTitlePanel(enable, false);
    _chapterRewardPanel.MoveToScreen(enable, false);
    _chapterListScrollCollision.SetActive(enable);
    _BG.SetBGDragEnable(!enable);

	if (isplayse)
        {
		GameMgr.GetIns().GetSoundMgr().PlaySe(enable ? Se.TYPE.UI_TITLE_OPEN : Se.TYPE.UI_TITLE_CLOSE);
	}
  }

  private void SetChapterListMarqueeDisable()
  {
    if (_chapterSelectButtonList == null) { return; }

    foreach (var button in _chapterSelectButtonList)
    {
      button.SetMarqueeEnable(false);
    }
  }

  private void SetSelectedChapterMarqueeEnable()
  {
    if (_chapterSelectButtonList == null) { return; }

    _chapterSelectButtonList[_selectChapterIndex].SetMarqueeEnable(true);
  }

  protected override void onOpen()
  {
    // OpenNotTouch blocks input until OnFadeInEnd calls offNotTouch.
    base.onOpen();
    UIManager.GetInstance().OpenNotTouch();

    // Must run before Setup, because it copies the carried-over values that CheckUnlockChapter and
    // GetStartFocusChapterIndex read, and then clears them from the shared info.
    ResetSelectedStoryInfo();

    InitBGStartMove();
    InitUnlockChapter();

    SetChapterSelectEnable(true, false);
    SetChapterScrollEnable(false);

    _mapIcon.Init();
    _BG.Init(this);
    _chapterEffect.Init(this, transform);
    SetPlayerIconVisible(false);
    PlayerIcon.transform.localPosition = new Vector3(0f, PLAYERICON_Y, 0f);

    // The chain is built once per open, tutorial or regular, and stored for
    // ExecuteSelectionProcessings.
    _firstSelectionProcessing = CreateSelectionProcessings(SectionData.IsTutorialCategory);

    StartCoroutine(Setup());
  }

  private IEnumerator Setup()
  {
    IsSetupEnd = false;

    // データ取得
    if (SectionData.IsTutorialCategory)
    {
      SetupChapterDataListTutorial();
    }
    else
    {
      // Non-tutorial sections fetch story info, then AI master data for the chapters.
      yield return StoryChapterSelectionUtility.StoryInfoTaskCoroutine(SelectedStoryInfo);
      yield return StoryChapterSelectionUtility.LoadAiMasterCoroutine(_chapterDataList);

      // メンテナンスチャプターの期間に応じて解放条件を設定する
      StoryChapterSelectionUtility.RegisterMaintenanceChapters(_chapterDataList);

      // Looked for only when no next-chapter id was carried over; it takes the first released
      // chapter flagged for the appearance animation.
      _anotherEndingAppearanceAnimationChapterData =
        _beforeNextChapterId != null
        ? null : _chapterDataList.FirstOrDefault(x => x.IsPlayAnotherEndingAppearanceAnimation && x.IsReleased);
    }

    // リソースの読み込みも入れている
    StartCoroutine(assetSetting());

    // 背景の読み込み
    IsLoadEnd = false;
    // Resource loading, background, chapter effects and reward presents load in parallel; the loop
    // below waits on all four.
    StartCoroutine(LoadAndSetupResourcesAsync());
    _BG.LoadBG(SectionData, SectionClassId);

    _chapterEffect.LoadEffect(_chapterDataList);

    // プレゼント配布物リソースの読み込み
    _chapterRewardPanel.LoadClearPresent(_chapterDataList);

    while(!IsLoadEnd || !_chapterRewardPanel.GetLoadEnd() || !_BG.GetLoadEnd() || !_chapterEffect.GetLoadEnd())
    {
      yield return null;
    }

    SetupChapterList();
    _mapIcon.SetupMapIcon(_chapterDataList);

    // The unlock sequence and the opening zoom are mutually exclusive. The same check runs again
    // in OnFadeInEnd to start whichever was staged here.
    if (CheckUnlockChapter())
    {
      SetupUnlockChapter();
    }
    else
    {
      var section20Chapter = CheckSection20UnlockChapter();

      if (section20Chapter != null)
      {
        // Sends onMove into the focus-new-chapter state once the opening zoom ends.
        _unlockAfterZoom = true;
      }

      SetupBGStartMove(section20Chapter);
    }

    // プレゼント配布物リソースをセットする
    _chapterRewardPanel.SetClearPresent(_selectChapterData);
    _BG.SetActiveBGEffect(true);

    IsFadeInEnd = false;
    // OnFadeInEnd is called when the fade-in finishes; until then onMove does nothing.
    UIManager.GetInstance().OnReadyViewScene(true, null, OnFadeInEnd);

    _BG.SetupEnd();
    IsSetupEnd = true;
  }

  private IEnumerator LoadAndSetupResourcesAsync()
  {  
    // アセット登録(鬼門なので両方先に登録しておきます)
    _resourcePathList.Clear();
    // Headers are registered for every chapter, not only released ones.
    foreach (StoryChapterData chapterData in _chapterDataList)
    {
      _resourcePathList.Add(ChapterSelectButton.GetHeaderPath(chapterData));
    }

    if (IsUseChapterListTapEffect)
    {
      _loadStatusTutorialEffect = LoadStatusTutorialEffect.Loading;
      // The callback flips the status to Loaded; the wait loop below holds while it is Loading.
      GameMgr.GetIns().GetEffectMgr().InitCommonEffect("Json/EffectTutorialData", false, false, false, () => {
        _loadStatusTutorialEffect = LoadStatusTutorialEffect.Loaded;
      });
    }

    GameMgr.GetIns().GetSoundMgr().LoadSe(CUESHEETNAME_MAP);

    // シナリオ概要データの初期化
    _scenarioSummary = new ScenarioSummary(SectionId, SectionClassId);

    // 章、タイトルを先に読み込む
    yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_resourcePathList));

    bool isLoadedClearEffect = false;
    LoadUnlockChapterResources(() => isLoadedClearEffect = true);

    // Waits for the scenario summary, the tutorial effect, both clear effects and the title panel.
    while (!_scenarioSummary.IsValid || LoadStatusTutorialEffect.Loading == _loadStatusTutorialEffect || !isLoadedClearEffect || !_titlePanel.IsFinishInit)
    {
      yield return null;
    }

    // エフェクトロード
    if (HasAnotherEndingAppearanceAnimation)
    {
      yield return EffectMgr.LoadAndInstantiate2dEffectCoroutine(
        ANOTHER_ENDING_APPEARANCE_EFFECT_NAME,
        (createdEffect, loadedAssets) =>
        {
          _anotherEndingAppearanceEffect = createdEffect;
          createdEffect.transform.parent = transform;
          // The effect's loaded assets join _resourcePathList so onClose releases them with the
          // rest.
          _resourcePathList.AddRange(loadedAssets);
        }
      );
    }

    IsLoadEnd = true;
  }

#region UPDATE

  public override void onMove()
  {
    // Until setup and fade-in are both done, marquees are kept off and nothing else updates.
    if (!IsSetupEnd || !IsFadeInEnd)
    {
      SetChapterListMarqueeDisable();
      return;
    }

    // 「新ストーリー開放演出」中の場合
    if (IsPlayingUnlockChapter)
    {
      // エフェクトの更新
      UpdateUnlockChapter();
      UpdateChapterList(true);
      return;
    }

    UpdateChapterList(true);

    if (_isPlayingBGStartMove) { return; }

    
    // One-shot: it is cleared here, so the section-20 follow-up starts once, on the first frame
    // after the opening zoom.
    if (_unlockAfterZoom)
    {
      _unlockAfterZoom = false;
      StartUnlockChapterWithoutClear();
      return;
    }

    // 玉ボタン矢印回転更新
    // チュートリアル、周回以外の章選択なら左右矢印を更新
    UpdateTamaArrow();

    // Either the player drags the map, or the map eases toward the selected chapter's icon each
    // frame.
    if (_BG.IsBGDragEnable())
    {
      _BG.UpdateBGDrag();
    }
    //BG移動
    else
    {
      const float MAP_MOVE_SEC = 1.5f;
      float waitMoveSec = _BG.TransitionChapterExtraData == null ? MAP_MOVE_SEC : _BG.TransitionChapterExtraData.ChapterMoveTime;
      mapMoveTarget(waitMoveSec);
    }

    _mapIcon.UpdateMapIconEffectPos(_selectChapterIndex);
    
    //スクロール値取得
    float ScrollY = ChapterListScrollView.transform.localPosition.y;
    // Maps scroll to a chapter index in 80-unit steps. Example: y = 130 gives (450 - 130) / 80 =
    // 4; y = 600 gives -1, which is clamped to 0.
    int ScreenChapterIndex =  (450 - (int)ScrollY) / 80;
    
    if (ScreenChapterIndex < 0) { ScreenChapterIndex = 0; }
    else if (ScreenChapterIndex >= _chapterSelectButtonList.Count) { ScreenChapterIndex = _chapterSelectButtonList.Count - 1; }
    
    if (ScreenChapterIndex != _selectChapterIndex)
    {
      // Selected without scroll recalculation, so the user's scroll position is kept.
      SelectChapter(ScreenChapterIndex, true, false, true);
    }

    base.onMove();
  }

  private void SelectChapter(int newIndex, bool isplayse = false, bool iscalcscroll = false, bool ismapiconeffectenable = true, bool isFirstClear = false)
  {
    int beforeChapterIndex = _selectChapterIndex;

    _selectChapterIndex = newIndex;
    // Out-of-range indices fall back to 0. The chapter id lookup below uses newIndex.
    if (_selectChapterIndex < 0 || _selectChapterIndex >= _chapterDataList.Count)
    {
      _selectChapterIndex = 0;
    }

    // Selecting index 9 or 25 sets the flag that stops CheckSection20UnlockChapter from returning
    // a zoom start for that count again.
    if (SectionId == 20)
    {
      if (_selectChapterIndex == 9)
      {
        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_SECTION20_WERUSA_ANIMATION_PLAYED, true);
      }
      else if (_selectChapterIndex == 25)
      {
        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_SECTION20_NATERA_ANIMATION_PLAYED, true);
      }
    }

    var chapterId = (newIndex + 1).ToString();
    // Chapter ids are 1-based strings, so index 2 looks up "3". Single throws if no chapter, or
    // more than one, has that id.
    _selectChapterData = _chapterDataList.Single(x => x.ChapterId == chapterId);
    _BG.OnChangeSelectChapter(_selectChapterData, isFirstClear);

    if(SectionId == 20)
    {
      // ヒロインエリアではマップアイコンを表示しない設定にアイコンセット時にしている為、再設定が必要
      var changeableChapterIndices = _BG.GetChaptersWithDifferentBackgroundFrom((int.Parse(_selectChapterData.ChapterId)));
      // In section 20, icons are hidden for chapters whose background differs from the selected
      // one's, so this is recomputed on every selection.
      for (int i = 0; i < _chapterSelectButtonList.Count; i++)
      {
        var isActive = !changeableChapterIndices.Contains(i + 1);
        _mapIcon.SetActiveMapIcon(i, isActive);
      }
    }

    _mapIcon.StopMapIconEffect();
    if (ismapiconeffectenable && _selectChapterData.IsDisplayMapIcon)
    {
      _mapIcon.StartMapIconEffect(_selectChapterData.ClearStatus, _selectChapterIndex);
    }

    SetPlayerIconVisible(_selectChapterData.IsDisplayMapIcon);
    SwitchChapterEffectVisible(beforeChapterIndex);

    _chapterRewardPanel.SetClearPresent(_selectChapterData);

    if (isplayse)
    {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SCROLL);
    }

    // 選択している章番号からスクロール位置を計算して調整
    if (iscalcscroll)
    {
      // Example: index 3 gives 400 - 3 * 80 = 160, set as the list's y with the clip offset at
      // -160.
      float fncalc = CHAPTERLIST_X_OUT - (_selectChapterIndex * CHAPTERLISTICON_OFFSET_Y);
      Vector3 vecPos = ChapterListScrollView.transform.position;
      vecPos.y = fncalc;
      ChapterListScrollView.transform.localPosition = vecPos;
      ChapterListScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, -fncalc);
      if(null == ChapterListSpringPanel)
      {
        ChapterListSpringPanel = ChapterListScrollView.GetComponent<SpringPanel>();
      }
      // The spring panel is stopped so it does not pull the list away from the position just set.
      if (null != ChapterListSpringPanel)
      {
        ChapterListSpringPanel.target = Vector3.zero;
        ChapterListSpringPanel.strength = 0.0f;
        ChapterListSpringPanel.onFinished = null;
        ChapterListSpringPanel.enabled = false;
      }
    }

    // The up arrow needs a chapter after this one and the down arrow one before it; both require
    // scrolling and at least two buttons.
    _chapterSelectSphere.IsScrollUpEnable = IsUseChapterListScroll && _chapterSelectButtonList.Count > 1 && _selectChapterIndex < (_chapterSelectButtonList.Count - 1);
    _chapterSelectSphere.IsScrollDownEnable = IsUseChapterListScroll && _chapterSelectButtonList.Count > 1 && _selectChapterIndex > 0;

    _chapterSelectSphere.OnSelectChapter(IsChapterSelectEnable);
  }

  private void UpdateTamaArrow()
  {
    if (!IsChapterSelectEnable)
    {
      return;
    }

    _chapterSelectSphere.UpdateArrowAlpha();
  }

  private void UpdateChapterList(bool isinterpscale = true)
  {
    // 章一覧の更新
    for (int i = 0; i < _chapterSelectButtonList.Count; i++)
    {
      Wizard.ChapterSelectButton button = _chapterSelectButtonList[i];
      if (null != button)
      {
        button.UpdateSelectStatus(_selectChapterIndex, i, this, isinterpscale, ChapterListScrollView);
      }
    }

    if (_isPlayingBGStartMove) { return; }

    bool useScrollWheel = false;
    float fncalcscroll = ChapterListScrollView.transform.localPosition.y;
    // Rotation is updated only on frames where the scroll moved, while the mouse is held or the
    // wheel scrolls down.
    if (ChapterListScrollYPrev != fncalcscroll)
    {
      ChapterListScrollYPrev = fncalcscroll;
      fncalcscroll = 450 - (int)fncalcscroll;
      useScrollWheel = (!Input.GetMouseButton(0) && Input.mouseScrollDelta.y < 0.0f);
      if (Input.GetMouseButton(0) || useScrollWheel)
      {
        _chapterSelectSphere.UpdateRotationOnScroll(fncalcscroll, _chapterSelectButtonList.Count);
      }
    }
    // The rotation resets on mouse release or on the first frame after wheel scrolling stops.
    if (Input.GetMouseButtonUp(0) || (!useScrollWheel && _usedScrollWheel))
    {
      _chapterSelectSphere.ResetRotationOnScroll();
    }
    _usedScrollWheel = useScrollWheel;
  }

  private void OnFadeInEnd()
  {
    UIManager.GetInstance().offNotTouch();

    if (CheckUnlockChapter())
    {
      StartUnlockChapter();
    }
    else
    {
      StartBGStartMove();
      CheckPreBuildDeckConfirmDialog();
    }

    // Set last, so onMove starts its work on the next frame, after the chosen sequence has begun.
    IsFadeInEnd = true;
  }

  /// <summary>
  /// ビルド済みデッキ購入ポップアップ表示
  /// </summary>
  public static void CheckPreBuildDeckConfirmDialog()
  {
    // ビルド済みデッキ購入ポップアップの表示を削除するため、何もしない(シーン遷移を検知するとき用にShowBuildDeckBuyConfirmDialogは残しておく)
  }

  private static void ShowBuildDeckBuyConfirmDialog(int currentCount, int maxCount)
  {
    int productId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);
    // Nothing is shown once currentCount reaches maxCount; a count above zero switches to the
    // second message.
    if (currentCount >= maxCount)
    {
      return;
    }
    var systemText = Data.SystemText;
    var msg = systemText.Get("Story_0057");
    if (currentCount > 0)
    {
      msg = systemText.Get("Story_0058");
    }
    DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(msg);
    dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
    dialog.SetTitleLabel(systemText.Get("Story_0056"));
    dialog.SetButtonText(systemText.Get("Shop_0095"), systemText.Get("Common_0005"));
    // The first button opens the purchase page for the last battle deck id read from
    // PlayerPrefsWrapper.
    dialog.onPushButton1 = () => {
      BuildDeckPurchasePage.BuildDeckConfirmDialogShow(productId);
      UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.BuildDeckPurchasePage);
      UIManager.GetInstance()._Footer.UpdateCurrentIndex(5);
    };
  }
#endregion

#region CHAPTERLIST

  void SetupChapterDataListTutorial()
  {
    // Tutorials build their chapter list from master data instead of a network fetch.
    Data.StoryInfo.ChapterDataList = Data.Master.TutorialAreaSelectList.Select(x => new StoryChapterData(x)).ToList();
  }

  void SetupChapterList()
  {
    if (_chapterDataList == null)
    {
      return;
    }

    // 再描画の場合は消す
    if (_chapterSelectButtonList != null)
    {
      // On a rebuild, the old buttons are destroyed before the list is replaced.
      for (int i = 0; i < _chapterSelectButtonList.Count; i++)
      {
        GameObject.Destroy(_chapterSelectButtonList[i].gameObject);
      }
    }

    _chapterSelectButtonList = new List<ChapterSelectButton>(CHAPTERLIST_CAPACITY_DEFAULT);
    nowAreaAllNum = 0;
    for (int i = 0; i < _chapterDataList.Count; i++)
    {
      if (_chapterDataList[i].IsReleased)
      {
        ChapterSelectButton button = (ChapterSelectButton)Instantiate(_chapterSelectButtonOriginal);
        button.gameObject.SetActive(true);
        button.transform.parent = ChapterListScrollView.transform;
        // Placed by chapter-list index, not by button count. Example: i = 2 gives y = -400 + 160 =
        // -240.
        button.transform.localPosition = new Vector3(0f, BG_POS_ZOOMIN_OFFSET_Y + (i * CHAPTERLISTICON_OFFSET_Y), 0f);
        button.transform.localScale = Vector3.one;
        button.name = "chapterlist_" + i.ToString("00");
        button.SetChapterData(_chapterDataList[i], this, ChapterListScrollView);

        // Copies the loop variable so each button's click passes its own index.
        int index = i;
        button.OnClick = () =>
        {
          if (SectionData.IsTutorialCategory)
          {
            OnTouchChapterListTutorial(index);
            return;
          }
          OnTouchChapterList(index);
        };
        _chapterSelectButtonList.Add(button);
        nowAreaAllNum++;
      }
    }

    // スクロール制限
    LimitAreaScroll();

    // スクロール初期化
    ChapterListScrollView.ResetPosition();
  }


  /// 地図のスクロールを更新
  void mapMoveTarget(float time)
  {
    // Example: an icon at (100, 200) gives a target of (-60, -120 - 400 = -520), centring the icon
    // at zoom 0.6.
    Vector3 pos = _mapIcon.GetMapIconPos(_selectChapterIndex, true);

    iTween.MoveUpdate(_BG.GetBGRoot(), iTween.Hash("islocal", true,
      "x", (BG_SCALE_ZOOMIN.x * (pos.x * -1)),
      "y", (BG_SCALE_ZOOMIN.y * (pos.y * -1)) + BG_POS_ZOOMIN_OFFSET_Y,
      "time", time,
      "easetype", iTween.EaseType.easeOutExpo));
  }

  private void SetPlayerIconVisible(bool isvisible)
  {
    if (isvisible)
    {
      GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon);
    }
    else
    {
      GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon);
    }
  }

  private void SwitchChapterEffectVisible(int previousChapter)
  {
    // Nothing changes when the selected chapter's effect is already playing.
    if (_chapterEffect.GetPlayingEffect() == _selectChapterData.ChapterEffectPath)
    {
      return;
    }

    float? stopDeltaTime = null;
    // In section 20, certain chapter pairs pass a stop value so the old particles are stopped with
    // that simulation speed.
    if (SectionId == 20 && AreaBGInfoSection20.IsSpeedUpParticleTransition(previousChapter, _selectChapterIndex))
    {
      stopDeltaTime = _chapterEffectSimulationSpeedAfterStop;
    }

    _chapterEffect.StopEffect(stopDeltaTime);
    _chapterEffect.PlayEffect(_selectChapterData.ChapterEffectPath, _chapterEffectLocator.transform.localPosition);
  }

  public string GetChapterTitleStory(string chapterID)
  {
    // Returns an empty title until the scenario summary exists.
    if (_scenarioSummary == null)
    {
      return "";
    }
    return _scenarioSummary.GetData(chapterID).Title;
  }

  private TitlePanelBase CreateTitlePanel()
  {
    return Wizard.Story.ChapterSelection.StoryChapterSelectionUtility.CreateTitlePanel(
      _titlePanelRoot, _commonPrefabContainer.CharaInfoPanelPrefab, _commonPrefabContainer.SectionInfoPanelPrefab, SelectedStoryInfo);
  }

  private AreaSelInfo CreateChapterRewardPanel()
  {
    return Wizard.Story.ChapterSelection.StoryChapterSelectionUtility.CreateChapterRewardPanel(
      _chapterRewardPanelRoot, _commonPrefabContainer.ChapterRewardPanelPrefab);
  }

  private void ResetSelectedStoryInfo()
  {
    // マップから選んだ場合に、次に受け取るプレゼントを表示する
    _beforeNextChapterId = SelectedStoryInfo.NextChapterId;
    _beforeReleasedChapterNum = SelectedStoryInfo.ReleasedChapterNum;
    _beforeReplayChapterIndex = SelectedStoryInfo.ReplayChapterIndex;

    // Clears the shared info after copying, so the carried-over values affect only this opening.
    SelectedStoryInfo.ClearInfoForChapterSelectionScene();
  }

  private static IProcessing CreateSelectionProcessings(bool isTutorialCategory)
  {
    // 作った順番に注意すること
    IProcessing[] processings;
    if (isTutorialCategory)
    {
      // チュートリアル
      processings = new IProcessing[]{
        new SummaryDialogDisplay(),
        new ChapterCharaDecider(),
        new TutorialStoryStarter()
      };
    }
    else
    {
      processings = new IProcessing[]{
        new SubChapterSelectionDialogDisplay(),
        new SummaryDialogDisplay(),
        new DeckSelectionDialogDisplay(),
        new ChapterCharaDecider(),
        new DownloadInfoGetter(),
        new DownloadConfirmDialogDisplay(),
        new DeckSelectionConfirmDialogDisplay(),
        new StoryStarter()
      };
    }

    // Links each step to the next, so the returned first step leads through the rest in array
    // order.
    for (int i = 0; i < processings.Length - 1; i++)
    {
      processings[i].NextProcessing = processings[i + 1];
    }

    return processings.FirstOrDefault();
  }

  private void ExecuteSelectionProcessings()
  {
    if (_firstSelectionProcessing != null)
    {
      var parameter = CreateSelectionProcessingParameter();
      _firstSelectionProcessing.Execute(parameter);
    }
  }

  private Parameter CreateSelectionProcessingParameter()
  {
    // A record index is passed only for chapters already played.
    return new Parameter(this, _commonPrefabContainer, _scenarioSummary, SelectedStoryInfo, _selectChapterData,
      nowAreaAllNum,
      chapterRecordIndex: _selectChapterData.IsPlayedChapter ? (int?)_selectChapterIndex : null);
  }

#endregion CHAPTERLIST

  private IProcessing _firstSelectionProcessing = null;

  private StoryChapterData _anotherEndingAppearanceAnimationChapterData;
  private GameObject _anotherEndingAppearanceEffect;

  /// <summary>
  /// Set by Setup for the section-20 case; onMove clears it and starts the focus-new-chapter state.
  /// </summary>
  bool _unlockAfterZoom = false;

  // アナザー神浄化陣後特殊演出

  public static readonly Vector3 BG_SCALE_ZOOMOUT = new Vector3(0.28f, 0.28f, 0.28f);
  public static readonly Vector3 BG_POS_ZOOMOUT = new Vector3(-70.0f, -430.0f, 0.0f);
  public static readonly Vector3 BG_SCALE_ZOOMIN = new Vector3(0.6f, 0.6f, 0.6f);
  public const float BG_POS_ZOOMIN_OFFSET_Y = -400;

  const float CHAPTERLISTROOT_X_OUT = 800; 
  const float CHAPTERLISTROOT_X_IN = -25f;

  const float MAPMOVE_TIMER_IDLE = 1f; // 背景の移動秒数
  const float MAPMOVE_TIMER_ZOOMIN = 1f; // 背景の移動秒数(ズームインの方)
  const float MAPMOVE_TIMER_TOEND = 1f; // 背景の移動秒数(最新章版)

  [SerializeField]
  iTween.EaseType BG_ZOOMIN_EASETYPE = iTween.EaseType.easeInOutCubic;

  const float ANOTHER_ENDING_APPEARANCE_ANIMATION_TIME = 1.5f;

  /// <summary>
  /// True while PlayAnimationCoroutine runs; onMove, the list toggle and scroll rotation wait on
  /// it.
  /// </summary>
  bool _isPlayingBGStartMove = false;

  bool HasAnotherEndingAppearanceAnimation
  {
    get
    {
      return _anotherEndingAppearanceAnimationChapterData != null;
    }
  }

  private int GetStartFocusChapterIndex()
  {
    if (HasAnotherEndingAppearanceAnimation)
    {
      // The another-ending chapter takes priority. Its id string converts to an index, so "7"
      // gives 6.
      return int.Parse(_anotherEndingAppearanceAnimationChapterData.ChapterId) - 1;
    }
    else if (_beforeReplayChapterIndex != null && _beforeReplayChapterIndex < nowAreaAllNum - 1)
    {
      // Example: a replay index of 2 with 6 released gives 3. A replay index of 5, already the
      // newest, falls through to 5.
      return _beforeReplayChapterIndex.Value + 1;
    }
    else
    {
      return nowAreaAllNum - 1;
    }
  }

  private void InitAnotherEndingAppearanceEffect()
  {
    if (HasAnotherEndingAppearanceAnimation)
    {
      var chapterIndex = int.Parse(_anotherEndingAppearanceAnimationChapterData.ChapterId) - 1;
      InitEffect(_anotherEndingAppearanceEffect, _mapIcon.GetMapIconObject(chapterIndex));
    }
  }

  private static void InitEffect(GameObject effect, GameObject parent)
  {
    var effectTransform = effect.transform;
    var uiMgrRootScale = UIManager.GetInstance().UIManagerRoot.transform.localScale;

    effectTransform.parent = parent.transform;
    effectTransform.localPosition = Vector3.zero;
    effectTransform.localRotation = Quaternion.identity;
    // Cancels the UI root's scale, so a root scale of 0.5 gives the effect a local scale of 2.
    effectTransform.localScale = new Vector3(1 / uiMgrRootScale.x, 1 / uiMgrRootScale.y, 1 / uiMgrRootScale.z);

    UIManager.GetInstance().SetLayerRecursive(effectTransform, parent.layer);
  }

  void InitBGStartMove()
  {
    // Stops any zoom or move tween still running on the background.
    iTween.Stop(_BG.GetBGRoot());
  }

  void SetupBGStartMove(int? focus)
  {
    int chapter;
    if(focus != null)
    {
      chapter = (int)focus;
    }
    else
    {
      chapter = GetStartFocusChapterIndex();
    }

    // Selected without a map-icon effect; PlayUiEntranceAnimationCoroutine starts it after the
    // zoom.
    SelectChapter(chapter, false, true, false);

    MoveToScreenRightPartsRoot(false, true);
    _chapterRewardPanel.MoveToScreen(false, true);
    
    if (AspectCamera.SafeAreaRate < 1.0f)
    {
      // Example: on a 2436 x 1125 screen, 2436 / 1125 / 16 * 9 ≈ 1.218, so the zoomed-out scale
      // becomes about 0.341.
      float aspectScale = (float)Screen.width / Screen.height / 16.0f * 9.0f;
      _BG.GetBGRoot().transform.localScale = BG_SCALE_ZOOMOUT * aspectScale;
    }
    else
    {
      _BG.GetBGRoot().transform.localScale = BG_SCALE_ZOOMOUT;
    }
    _BG.GetBGRoot().transform.localPosition = BG_POS_ZOOMOUT;

    SetPlayerIconVisible(false);

    InitAnotherEndingAppearanceEffect();
  }

  void StartBGStartMove()
  {
    StartCoroutine(PlayAnimationCoroutine());
  }

  private IEnumerator PlayAnimationCoroutine()
  {
    // Runs a 1 s pause, a 1 s zoom, an optional 1.5 s effect and then the UI entrance, all under
    // the flag.
    _isPlayingBGStartMove = true;

    yield return new WaitForSeconds(MAPMOVE_TIMER_IDLE);

    yield return ZoomInCoroutine();

    if (HasAnotherEndingAppearanceAnimation)
    {
      yield return PlayAnotherEndingAppearanceAnimationCoroutine();
    }

    yield return PlayUiEntranceAnimationCoroutine();

    _isPlayingBGStartMove = false;
  }

  private IEnumerator ZoomInCoroutine()
  {
    float timer = MAPMOVE_TIMER_ZOOMIN;

    iTween.ScaleTo(_BG.GetBGRoot(), iTween.Hash("scale", BG_SCALE_ZOOMIN,
    "islocal", true, "time", timer, 
    "easetype", BG_ZOOMIN_EASETYPE));
    
    Vector3 pos = _mapIcon.GetMapIconPos(_selectChapterIndex, true);

    // Moves to the same target that mapMoveTarget uses, with the same duration as the scale tween,
    // so both finish together.
    iTween.MoveTo(_BG.GetBGRoot(), iTween.Hash("islocal", true,
    "x", (BG_SCALE_ZOOMIN.x * (pos.x * -1)), "y", (BG_SCALE_ZOOMIN.y * (pos.y * -1)) + BG_POS_ZOOMIN_OFFSET_Y, "time", timer,
        "easetype", BG_ZOOMIN_EASETYPE));

    yield return new WaitForSeconds(MAPMOVE_TIMER_ZOOMIN);
  }

  private IEnumerator PlayAnotherEndingAppearanceAnimationCoroutine()
  {
    _anotherEndingAppearanceEffect.SetActive(true);
    yield return new WaitForSeconds(ANOTHER_ENDING_APPEARANCE_ANIMATION_TIME);
  }

  private IEnumerator PlayUiEntranceAnimationCoroutine()
  {
    // Icon and map-icon effect appear only for chapters that display a map icon.
    SetPlayerIconVisible(_selectChapterData.IsDisplayMapIcon);

    if (_selectChapterData.IsDisplayMapIcon)
    {
      _mapIcon.StartMapIconEffect(_selectChapterData.ClearStatus, _selectChapterIndex);
    }

    StartCoroutine(assetSetting());

    MoveToScreenRightPartsRoot(true, false);
    MoveToScreenTitlePanel(true, false);
    _chapterRewardPanel.MoveToScreen(true, false);

    yield return new WaitForSeconds(MAPMOVE_TIMER_IDLE);

    // The tap hint starts one second after the panels begin sliding in, and only where the tap
    // effect is enabled.
    StartEffectTap();
  }
}
