/*
 * Runs the story world-selection screen: it refreshes the selected story through a network task,
 * loads world resources and then shows either the world panels or the section buttons of one
 * world. InitCoroutine sets everything up when the screen opens, and later changes go through
 * ChangeState, which moves between None, WorldSelection and SectionSelection and plays the sounds
 * and animations for each change. The top bar's back button is wired through two fields:
 * ChangeState stores the wanted delegate, and Update passes it to the top bar only when its
 * reference changes. A static RedirectSectionId can skip this screen entirely and jump straight to
 * a section's next scene.
 */
using System.Collections;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Story;

namespace Wizary.StorySelectionWorld {
  public sealed class StorySelectionWorldScene : UIBase {
    [SerializeField] private ResourceManager _resourceManager;
    [SerializeField] private BackgroundView _backgroundView;
    [SerializeField] private WorldPanelView _worldPanelView;
    [SerializeField] private GameObject _sectionButtonViewParentObject;
    [SerializeField] private SectionButtonView _sectionButtonViewPrefab;

    /// <summary>
    /// Seconds to wait after a fade-in or entrance animation before the another-ending appearance
    /// animation plays on the section buttons.
    /// </summary>
    private static readonly float ANOTHER_ENDING_APPEARANCE_ANIMATION_START_DELAY = 0.2f;

    /// <summary>
    /// Only ever None before the first transition; ChangeState throws if asked to return to None
    /// from any other state.
    /// </summary>
    private State _state = State.None;
    private TopBar _topBar;
    /// <summary>
    /// Last delegate passed to the top bar; MonitorBackButtonClickEvent compares against it so the
    /// top bar is updated once per change rather than every frame.
    /// </summary>
    private EventDelegate _beforeBackButtonClickEvent;
    private EventDelegate _backButtonClickEvent;
    /// <summary>
    /// Text id of a pending chapter-clear message; consumed and set to null the first time the
    /// dialog is shown.
    /// </summary>
    private string _lastChapterClearTextId;

    private SelectedWorldInfo _selectedWorldInfo;
    private SectionButtonView _sectionButtonView;
    private Coroutine _animationCoroutine;

    /// <summary>
    /// Read and cleared once by InitCoroutine, so a redirect that fails is not tried again the next
    /// time the screen opens.
    /// </summary>
    public static int? RedirectSectionId { private get; set; }

    private void Update() {
      MonitorBackButtonClickEvent();
    }

    public override void onFirstStart() {
      _topBar = CreateTopBar();
      InitFooter();

      base.onFirstStart();
    }

    protected override void onOpen() {
      base.onOpen();
      StartCoroutine(InitCoroutine());
    }

    private TopBar CreateTopBar() {
      var title = Data.SystemText.Get("Story_0059");
      var viewScene = UIManager.ViewScene.MyPage;
      var changeViewSceneParam = new UIManager.ChangeViewSceneParam {
        MyPageMenuIndex = 1,
        IsCutCardMotion = true
      };

      return UIManager.GetInstance().CreateTopBar(gameObject, title, viewScene, false, changeViewSceneParam);
    }

    private void InitFooter() {
      IsShowFooterMenu = true;

      var footer = UIManager.GetInstance()._Footer;
      footer.UpdateCurrentIndex((int)Footer.Category.Story);
      footer.TurnOffStoryBadgeIcon(true);
    }

    private IEnumerator InitCoroutine() {
      // Must run before the clear call below, because it reads SectionData and
      // LastChapterClearTextId from the same SelectedStoryInfo object.
      BackupSelectedStoryInfo();

      Data.SelectedStoryInfo.ClearInfoForSectionSelectionScene();

      yield return StorySectionTaskCoroutine(Data.SelectedStoryInfo);

      if (RedirectSectionId != null) {
        var sectionId = RedirectSectionId.Value;
        RedirectSectionId = null;

        // On success the coroutine ends here, so world resources are never loaded and no state
        // change happens on this screen.
        if (TryRedirectNextScene(sectionId)) {
          yield break;
        }
      }

      var worldDatas = Data.StoryWorldDataManager.WorldDatas;
      yield return _resourceManager.LoadCoroutine(worldDatas);

      _backgroundView.Init(_resourceManager.GetBackgroundTexture());

      _worldPanelView.Init(
        _resourceManager,
        worldDatas,
        OnClickWorldPanel);

      // From None to None nothing plays; the call stores a null back-button delegate before the
      // view is reported ready.
      ChangeState(State.None);
      UIManager.GetInstance().OnReadyViewScene();

      // 次シーンのアニメーションの描画を被せないように、すこし待ってからアニメーションを再生する
      yield return new WaitUntil(() => UIManager.GetInstance().IsFadeIn);
      yield return new WaitForSeconds(ANOTHER_ENDING_APPEARANCE_ANIMATION_START_DELAY);

      // A world was recovered from the previous section, so the screen reopens on that world's
      // section buttons with the short animation; otherwise it starts at world selection.
      var newState = _selectedWorldInfo == null ? State.WorldSelection : State.SectionSelection;
      ChangeState(newState);
    }

    /// <summary>
    /// Remembers the world that contains the last played section so the screen can reopen focused
    /// on that section; if there is no section or no matching world, _selectedWorldInfo stays null.
    /// </summary>
    private void BackupSelectedStoryInfo() {
      var sectionData = Data.SelectedStoryInfo.SectionData;
      if (sectionData != null) {
        var sectionId = sectionData.Id;
        var worldData = Data.StoryWorldDataManager.FindWorldDataBySectionId(sectionId);
        if (worldData != null) {
          _selectedWorldInfo = new SelectedWorldInfo(worldData.Id, sectionId);
        }
      }

      _lastChapterClearTextId = Data.SelectedStoryInfo.LastChapterClearTextId;
    }

    /// <summary>
    /// Waits for the connection, then keeps yielding one frame at a time until the task reports
    /// success, so initialisation does not continue past this point otherwise.
    /// </summary>
    private static IEnumerator StorySectionTaskCoroutine(SelectedStoryInfo storyInfo) {
      var task = new StorySectionTask(storyInfo);
      task.SetParameter(false);
      yield return Cute.Toolbox.NetworkManager.Connect(task);
      while (!task.IsResultSuccess) {
        yield return null;
      }
    }

    /// <returns>リダイレクトされたか</returns>
    private static bool TryRedirectNextScene(int sectionId) {
      var sectionData = Data.StoryWorldDataManager.FindSectionData(sectionId);
      // Sections under maintenance are not redirected to; InitCoroutine then shows the normal
      // world selection instead.
      if (sectionData != null && !sectionData.IsUnderMaintenance) {
        GotoNextScene(sectionData, true);
        return true;
      }

      return false;
    }

    private void ChangeState(State newState) {
      // Stopping a running section animation first lets a state change, such as pressing back,
      // interrupt it; its finish callback is then skipped, so the field is cleared here.
      if (_animationCoroutine != null) {
        StopCoroutine(_animationCoroutine);
        _animationCoroutine = null;
      }

      switch (_state) {
        case State.None:
          switch (newState) {
            case State.None:
              break;
            case State.WorldSelection:
              GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
              _worldPanelView.PlayEntranceAnimation();
              break;
            case State.SectionSelection:
              GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SWITCH_MENU_CARD);
              _sectionButtonView = CreateSectionButtonView(_selectedWorldInfo);
              // Entering section selection directly from None, after returning to this screen,
              // uses the short animation, which is also the only path that can show the
              // chapter-clear dialog.
              _animationCoroutine = StartCoroutine(PlaySectionSelectionStateStartAnimationShortVersionCoroutine(
                finishCallback: () => { _animationCoroutine = null; }
              ));
              break;
            default:
              throw new System.NotImplementedException();
          }

          break;

        case State.WorldSelection:
          switch (newState) {
            case State.WorldSelection:
              break;
            case State.None:
              throw new System.NotImplementedException();
            case State.SectionSelection:
              GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MENU_CARD);
              _sectionButtonView = CreateSectionButtonView(_selectedWorldInfo);
              _animationCoroutine = StartCoroutine(PlaySectionSelectionStateStartAnimationCoroutine(
                finishCallback: () => { _animationCoroutine = null; }
              ));
              break;
            default:
              throw new System.NotImplementedException();
          }

          break;

        case State.SectionSelection:
          switch (newState) {
            case State.SectionSelection:
              break;
            case State.None:
              throw new System.NotImplementedException();
            case State.WorldSelection:
              GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SWITCH_MENU);
              GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
              _worldPanelView.PlayEntranceAnimation(_selectedWorldInfo.WorldId);
              DestroySectionButtonView();
              break;
            default:
              throw new System.NotImplementedException();
          }

          break;

        default:
          throw new System.NotImplementedException();
      }

      // The stored state is updated only after the transition work, so the switch above always
      // sees the previous state.
      _state = newState;
      SetBackButtonClickEvent(newState);
    }

    private SectionButtonView CreateSectionButtonView(SelectedWorldInfo selectedWorldInfo) {
      var sectionButtonView = NGUITools.AddChild(_sectionButtonViewParentObject, _sectionButtonViewPrefab.gameObject)
        .GetComponent<SectionButtonView>();

      // Looks up by the id stored in SelectedWorldInfo; FocusSectionId is null when the world came
      // from a panel click.
      var worldData = Data.StoryWorldDataManager.FindWorldDataByWorldId(selectedWorldInfo.WorldId);

      sectionButtonView.Init(
        _resourceManager,
        worldData.SectionDatas,
        sectionButton => OnClickSectionButton(sectionButton)
      );

      sectionButtonView.FocusOn(selectedWorldInfo.FocusSectionId);

      return sectionButtonView;
    }

    private void DestroySectionButtonView() {
      if (_sectionButtonView != null) {
        Destroy(_sectionButtonView.gameObject);
        _sectionButtonView = null;
      }
    }

    /// <summary>
    /// Starts from a world id only, so the new section view has no section to focus on.
    /// </summary>
    private void OnClickWorldPanel(WorldPanel worldPanel) {
      _selectedWorldInfo = new SelectedWorldInfo(worldPanel.WorldData.Id);
      ChangeState(State.SectionSelection);
    }

    private void OnClickSectionButton(SectionButton sectionButton) {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

      var sectionData = sectionButton.SectionData;
      if (sectionData.Id == StorySection.TUTORIAL_SECTION_ID) {
        Data.SelectedStoryInfo.SetSection(StorySection.TUTORIAL_SECTION_ID);
        // The tutorial section goes to area selection with a fixed section character instead of
        // the usual next scene.
        Data.SelectedStoryInfo.SetSectionChara(500008);
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect);
      } else if (sectionData.IsSpoiler) {
        OpenSpoilerConfirmationDialog(sectionData);
      } else {
        GotoNextScene(sectionData, false);
      }
    }

    private static void GotoNextScene(StorySectionData sectionData, bool isRedirect) {
      Data.SelectedStoryInfo.SetSection(sectionData);

      var changeViewSceneParam = new UIManager.ChangeViewSceneParam();
      if (isRedirect) {
        // A redirect sets the wait time to zero so the jump happens without the usual delay.
        changeViewSceneParam.WaitTime = 0.0f;
      }

      // Leader-select sections open the class selection page; all other sections go to the chapter
      // selection view stored in SelectedStoryInfo.
      if (sectionData.IsLeaderSelect) {
        var param = ClassSelectionPageParam.CreateStorySelect();
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage, changeViewSceneParam, param);
      } else {
        UIManager.GetInstance().ChangeViewScene(Data.SelectedStoryInfo.ChapterSelectionView, changeViewSceneParam);
      }
    }

    /// <summary>
    /// Only records the wanted delegate; the other overload passes it to the top bar, which happens
    /// later from Update.
    /// </summary>
    private void SetBackButtonClickEvent(State state) {
      _backButtonClickEvent = state == State.SectionSelection
        ? new EventDelegate(() => { ChangeState(State.WorldSelection); })
        : null;
    }

    private void MonitorBackButtonClickEvent() {
      if (_backButtonClickEvent != _beforeBackButtonClickEvent) {
        SetBackButtonClickEvent(_backButtonClickEvent);
        _beforeBackButtonClickEvent = _backButtonClickEvent;
      }
    }

    private void SetBackButtonClickEvent(EventDelegate eventDelegate) {
      _topBar.SetBackButtonEvent(gameObject, UIManager.ViewScene.MyPage, eventDelegate);
    }

    private IEnumerator PlaySectionSelectionStateStartAnimationCoroutine(System.Action finishCallback) {
      _worldPanelView.PlaySelectionAnimation(_selectedWorldInfo.WorldId);
      yield return _sectionButtonView.PlayEntranceAnimationCoroutine();

      // 次シーンのアニメーションの描画を被せないように、すこし待ってからアニメーションを再生する
      yield return new WaitForSeconds(ANOTHER_ENDING_APPEARANCE_ANIMATION_START_DELAY);
      _sectionButtonView.PlayAnotherEndingAppearanceAnimation();

      finishCallback?.Call();
    }

    private IEnumerator PlaySectionSelectionStateStartAnimationShortVersionCoroutine(System.Action finishCallback) {
      bool isOpenDialog;
      _worldPanelView.PlaySelectionAnimationShortVersion(_selectedWorldInfo.WorldId);
      yield return _sectionButtonView.PlayEntranceAnimationShortVersionCoroutine();

      // The dialog's close callback resets the captured local, which ends the WaitWhile below; an
      // extra 0.1 seconds then passes before the appearance animation plays.
      isOpenDialog = OpenLastChapterClearedDialogWhenNeeded(() => { isOpenDialog = false; });
      if (isOpenDialog) {
        yield return new WaitWhile(() => isOpenDialog);
        yield return new WaitForSeconds(0.1f);
      }

      // 次シーンのアニメーションの描画を被せないように、すこし待ってからアニメーションを再生する
      yield return new WaitForSeconds(ANOTHER_ENDING_APPEARANCE_ANIMATION_START_DELAY);
      _sectionButtonView.PlayAnotherEndingAppearanceAnimation();

      finishCallback?.Call();
    }

    private bool OpenLastChapterClearedDialogWhenNeeded(System.Action closeCallback) {
      if (_lastChapterClearTextId != null) {
        OpenLastChapterClearedDialog(_lastChapterClearTextId, closeCallback);
        _lastChapterClearTextId = null;
        return true;
      }

      return false;
    }

    private static void OpenLastChapterClearedDialog(string textId, System.Action closeCallback) {
      var systemText = Data.SystemText;
      var dialog = UIManager.GetInstance().CreateDialogClose();
      dialog.SetTitleLabel(systemText.Get("Common_0021"));
      dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
      dialog.SetButtonText(systemText.Get("Common_0004"), null, null);
      dialog.SetText(systemText.Get(textId), false);
      dialog.OnClose += closeCallback;
    }

    private static void OpenSpoilerConfirmationDialog(StorySectionData sectionData) {
      var systemText = Data.SystemText;
      var dialog = UIManager.GetInstance().CreateDialogClose();
      dialog.SetTitleLabel(systemText.Get("Story_0080"));
      dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
      dialog.SetButtonText(systemText.Get("Story_0081"), null, null);
      dialog.onPushButton1 = () => GotoNextScene(sectionData, false);

      // Line breaks in the section name become spaces before it is placed into the confirmation
      // message.
      var sectionName = sectionData.Name.Replace("\n", " ");
      var spoilerMessage = Data.Master.GetStorySectionTitleText(sectionData.SpoilerMessage);
      var text = systemText.Get("Story_0076", sectionName, spoilerMessage);

      dialog.SetText(text, false);
    }

    /// <summary>
    /// Holds the chosen world and, when the screen is restored from a previous section, the section
    /// the button view should focus.
    /// </summary>
    private class SelectedWorldInfo {
      public int WorldId { get; }
      public int? FocusSectionId { get; }

      public SelectedWorldInfo(int worldId) {
        WorldId = worldId;
      }

      public SelectedWorldInfo(int worldId, int focusSectionId) {
        WorldId = worldId;
        FocusSectionId = focusSectionId;
      }
    }

    private enum State {
      None,
      WorldSelection,
      SectionSelection
    }
  }
}
