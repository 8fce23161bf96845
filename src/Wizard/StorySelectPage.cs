/*
 * Drives the story section selection screen. On open it asks the server for the latest section
 * data, then either jumps straight to the section stored in the static SelectSectionId or builds
 * the page. Building sets up the top bar and footer, loads section button images (plus a
 * limited-story background and effect when entered that way), then creates buttons in pages of
 * six, each page a UIGrid placed under one parent. Paging slides that parent by one cell width per
 * page with a tween, driven by drags, arrow buttons and an indicator. Loaded asset paths are kept
 * in _loadPathList and released on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// ストーリー選択ページ
    /// </summary>
    public class StorySelectPage : UIBase
    {
        // Variables
        private readonly List<string> _loadPathList = new List<string>();
        /// <summary>
        /// Texture and effect names are only used when the page is entered as a limited story.
        /// </summary>
        private readonly string _limitedStoryBgTextureName = "bg_limited_story";
        private readonly string _limitedStoryBgEffectName = "cmn_bg_limited_story_1";
        /// <summary>
        /// Local scale given to the instantiated limited-story background effect.
        /// </summary>
        private readonly Vector3 EFFECT_SCALE = new Vector3(320.0f, 320.0f, 320.0f);
        private TopBar _topBar;
        /// <summary>
        /// One UIGrid per page, in creation order; page n uses index n-1.
        /// </summary>
        private readonly List<UIGrid> _sectionTableList = new List<UIGrid>();
        private readonly List<StorySectionBtn> _sectionBtnList = new List<StorySectionBtn>();
        /// <summary>
        /// Resting position of page 1; every page position is computed as an offset from it.
        /// </summary>
        private Vector3 _parentFirstPos;
        /// <summary>
        /// Pages are numbered from 1.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// True while a page tween runs, which blocks further page changes.
        /// </summary>
        private bool _isChangePage;
        /// <summary>
        /// Copied from SelectedStoryInfo before it is cleared, so the chapter clear dialog can
        /// still be shown after the fade-in.
        /// </summary>
        private string _lastChapterClearTextId;

        // Constants
        private const int NO_SECTION_ID = -1;
        private const int PROLOGUE_SECTION_ID = 0;
        /// <summary>
        /// Button capacity of one page grid.
        /// </summary>
        private const int MAX_NUM_BTN_IN_TABLE = 6;
        /// <summary>
        /// Horizontal drag delta needed in a single drag event to turn the page.
        /// </summary>
        private const float DRAG_DEGREE = 70.0f;
        /// <summary>
        /// Page slide tween length in seconds.
        /// </summary>
        private const float MOVE_PAGE_DURATION = 0.2f;

        // Editor Variables
        [SerializeField] private GameObject _backGroundObj;
        [SerializeField] private UIAnchor _backGroundEffectAnchor;
        [SerializeField] private UIGrid _sectionTableParent;
        [SerializeField] private UIGrid _originalSectionTable;
        [SerializeField] private StorySectionBtn _originalSectionBtn;
        [SerializeField] private BoxCollider _flickCollider;
        [SerializeField] private BoxCollider _leftButton;
        [SerializeField] private BoxCollider _rightButton;
        [SerializeField] private UIPageIndicator _indicator;
        [SerializeField] private GameObject _mainStoryBgRoot;
        [SerializeField] private GameObject _limitedStoryBgRoot;
        [SerializeField] private UITexture _limitedStoryBgTexture;
        [SerializeField] private GameObject _bgEffectRoot;

        /// パブリック変数
        public static int SelectSectionId = NO_SECTION_ID;

        /// Properties

        private Story.SelectedStoryInfo SelectedStoryInfo
        {
            get
            {
                // Shared story selection state held in Data, not owned by this page.
                return Data.SelectedStoryInfo;
            }
        }

        private UIManager.ViewScene ChapterSelectionView
        {
            get
            {
                return SelectedStoryInfo.ChapterSelectionView;
            }
        }

        private bool IsEntranceLimitedStory
        {
            get
            {
                // Decides both which background root is shown and whether the limited-story assets
                // are loaded.
                return SelectedStoryInfo.StoryEntranceType == Story.StoryEntranceType.LimitedStory;
            }
        }

        /// 初回アップデート前処理
        public override void onFirstStart()
        {
            // The background is moved to the FrontUI layer, and the effect anchor then takes the
            // camera that renders its own layer.
            _backGroundObj.SetLayer(LayerMask.NameToLayer("FrontUI"), true);
            _backGroundEffectAnchor.uiCamera = NGUITools.FindCameraForLayer(_backGroundEffectAnchor.gameObject.layer);
            IsShowFooterMenu = true;

            // 親クラス
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            base.onOpen();
            // Captures the chapter clear text id and clears section-level info before the server
            // request is built from SelectedStoryInfo.
            ResetSelectedStoryInfo();

            _mainStoryBgRoot.SetActive(!IsEntranceLimitedStory);
            _limitedStoryBgRoot.SetActive(IsEntranceLimitedStory);

            // サーバーから最新のセクション情報を取得
            var task = new StorySectionTask(SelectedStoryInfo);
            task.SetParameter(false);
            // The response value is ignored; InitOrRedirect runs when the connection callback
            // fires.
            StartCoroutine(Toolbox.NetworkManager.Connect(task, _ =>
            {
                InitOrRedirect();
            }));
        }

        /// @brief Close直前処理
        /// @details Updateを抜けた直後に呼び出し
        protected override void onClose()
        {
            Final();

            // 親クラス
            base.onClose();
        }

        //--------------------------------
        // Private Functions
        //--------------------------------

        private void InitOrRedirect()
        {
            // リダイレクト
            StorySectionData sectionData = null;
            // The static id is consumed once and reset, so a later open of this page builds
            // normally instead of redirecting again.
            if (SelectSectionId != NO_SECTION_ID)
            {
                sectionData = Data.StoryWorldDataManager.FindSectionData(SelectSectionId);
                SelectSectionId = NO_SECTION_ID;
            }

            // An id that matches no section data falls back to normal initialization.
            if (sectionData != null)
            {
                ChangeViewBySectionData(sectionData, true);
            }
            else
            {
                // リダイレクトでない場合は初期化
                Init();
            }
            // Runs on both paths, so the footer story badge is turned off even when redirecting.
            UIManager.GetInstance()._Footer.TurnOffStoryBadgeIcon(true);
        }

        /// 初期化
        private void Init()
        {
            // 上部バー初期化
            InitTopBar();

            // フッター初期化
            InitFooter();

            // ページシステム初期化
            InitStorySelect();
        }

        /// <summary>
        /// Releases every asset path recorded during loading, including the paths returned for the
        /// background effect.
        /// </summary>
        private void Final()
        {
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadPathList);
            _loadPathList.Clear();
        }

        /// 上部バー初期化
        private void InitTopBar()
        {
            // The top bar's back target is MyPage, opened at menu index 1 with the card motion
            // cut.
            var param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 1;
            param.IsCutCardMotion = true;
            _topBar = UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Story_0059"), UIManager.ViewScene.MyPage, false, param, false);
            // Puts the top bar on the MyPage layer.
            _topBar.gameObject.layer = LayerMask.NameToLayer("MyPage");
        }

        /// フッター初期化
        private void InitFooter()
        {
            // Footer index 1 matches the MyPageMenuIndex given to the top bar.
            UIManager uiMgr = UIManager.GetInstance();

            // 戻るシーンをマイページに
            uiMgr.setBackScene(gameObject, UIManager.ViewScene.MyPage);
            uiMgr._Footer.UpdateCurrentIndex(1);
        }

        private void InitStorySelect()
        {
            // Must be read before any ChangePage call moves the parent.
            _parentFirstPos = _sectionTableParent.transform.localPosition;

            // Handlers are added rather than replaced, so each run of InitStorySelect adds another
            // set.
            UIEventListener.Get(_flickCollider.gameObject).onDrag += OnDragPanel;
            UIEventListener.Get(_rightButton.gameObject).onClick += _ => { NextPage(); };
            UIEventListener.Get(_leftButton.gameObject).onClick += _ => { PrevPage(); };

            // Buttons are created only after all images are loaded, so their textures are
            // available when SetData runs.
            StartCoroutine(LoadImages(() =>
            {
                SetSectionBtn();
                // The indicator gets one dot per created page grid, starting on page 1.
                _indicator.Init(_sectionTableList.Count, 1);
                // Opens on page 1 with the slide tween, which also sets the arrow visibility for
                // the first time.
                ChangePage(1);

                // OnFinishFadeIn runs once the view has faded in, so any clear dialog appears over
                // the finished page.
                UIManager.GetInstance().OnReadyViewScene(true, null, OnFinishFadeIn);
            }));
        }

        /// <summary>
        /// dir is the drag delta of one event: 80 goes to the previous page, -80 to the next, and
        /// 50 changes nothing.
        /// </summary>
        private void OnDragPanel(GameObject obj, Vector2 dir)
        {
            if (dir.x >= DRAG_DEGREE)
            {
                PrevPage();
                return;
            }

            if (dir.x <= -DRAG_DEGREE)
            {
                NextPage();
            }
        }

        private void NextPage()
        {
            if (ChangePage(_currentPage + 1))
            {
                // The slide sound plays only when the page actually changed.
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
            }
        }

        private void PrevPage()
        {
            if (ChangePage(_currentPage - 1))
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
            }
        }

        /// <summary>
        /// Returns false while a tween runs or when the page is out of range, so repeated input
        /// during the slide is dropped. Example: with cellWidth 800, page 3 targets _parentFirstPos
        /// shifted 1600 to the left.
        /// </summary>
        private bool ChangePage(int page, bool isAnimation = true)
        {
            if (_isChangePage)
            {
                return false;
            }

            if (!IsValidPage(page))
            {
                return false;
            }

            _currentPage = page;
            Vector3 pos = _parentFirstPos + (Vector3.left * _sectionTableParent.cellWidth * (page - 1));
            if (isAnimation)
            {
                TweenPosition tweenPosition = TweenPosition.Begin(_sectionTableParent.gameObject, MOVE_PAGE_DURATION, pos);
                // The flag is cleared by the tween's finish callback, which releases the lock
                // after MOVE_PAGE_DURATION.
                _isChangePage = true;
                tweenPosition.SetOnFinished(() => _isChangePage = false);
            }
            else
            {
                _sectionTableParent.transform.localPosition = pos;
                _isChangePage = false;
            }
            // Arrows show only when a neighbouring page exists, so page 1 hides the left arrow and
            // the last page hides the right.
            _rightButton.gameObject.SetActive(IsValidPage(page + 1));
            _leftButton.gameObject.SetActive(IsValidPage(page - 1));
            _indicator.UpdateIndicator(page);

            return true;
        }

        private bool IsValidPage(int page)
        {
            // Valid pages run from 1 to the grid count; with no grids no page is valid.
            return _sectionTableList.Count > 0 && page > 0 && page <= _sectionTableList.Count;
        }

        private void ChangeViewBySectionData(StorySectionData inSectionData, bool isRedirect = false)
        {
            // The prologue section goes to the tutorial area instead of a chapter list.
            if (inSectionData.Id == PROLOGUE_SECTION_ID)
            {
                OnClickTutorialSectionBtn();
                return;
            }

            SelectedStoryInfo.SetSection(inSectionData);
            // Marks the upcoming battles as story battles before leaving this page.
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.Story;

            var changeParam = new UIManager.ChangeViewSceneParam();
            if (isRedirect == true)
            {
                // A redirect changes scene with no wait time.
                changeParam.WaitTime = 0.0f;
            }
            // 隊長選択へ遷移
            if (inSectionData.IsLeaderSelect)
            {
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage, changeParam, ClassSelectionPageParam.CreateStorySelect());
                return;
            }
            // 章選択へ遷移
            UIManager.GetInstance().ChangeViewScene(ChapterSelectionView, changeParam);
        }

        private void OnClickTutorialSectionBtn()
        {
            // The tutorial uses a fixed section id and a fixed section character id instead of
            // server section data.
            SelectedStoryInfo.SetSection(StorySection.TUTORIAL_SECTION_ID);
            SelectedStoryInfo.SetSectionChara(500008);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect);
        }

        private IEnumerator LoadImages(Action callBack)
        {
            var sectionDatas = Data.StoryWorldDataManager.SectionDatas;
            var resMgr = Toolbox.ResourcesManager;

            var assetList = new List<string>();
            // Each section needs two images, its ImageName with "_off" and with "_on" appended.
            for (int i = 0; i < sectionDatas.Count; ++i)
            {
                var imageName = sectionDatas[i].ImageName;
                assetList.Add(resMgr.GetAssetTypePath(string.Format("{0}_off", imageName), ResourcesManager.AssetLoadPathType.UiStory));
                assetList.Add(resMgr.GetAssetTypePath(string.Format("{0}_on", imageName), ResourcesManager.AssetLoadPathType.UiStory));
            }

            // 限定ストーリーの場合は背景もロード
            if (IsEntranceLimitedStory)
            {
                assetList.Add(resMgr.GetAssetTypePath(_limitedStoryBgTextureName, ResourcesManager.AssetLoadPathType.UiStory));
                assetList.Add(resMgr.GetAssetTypePath(_limitedStoryBgEffectName, ResourcesManager.AssetLoadPathType.Effect2D));
            }

            // Waits for the whole group, and only then records the paths for release in Final.
            yield return StartCoroutine(resMgr.LoadAssetGroupAsync(assetList));
            _loadPathList.AddRange(assetList);

            // 限定ストーリーの場合の背景処理
            if (IsEntranceLimitedStory)
            {
                var isLoadBGEffect = false;

                // エフェクトは生成して親にSetしてからShader変更と親側のSetActive操作をしないと何故かShaderが戻るのでこの順番にしている
                var effectObject = Instantiate(resMgr.LoadObject<GameObject>(resMgr.GetAssetTypePath(_limitedStoryBgEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true)));
                effectObject.transform.SetParent(_bgEffectRoot.transform);
                effectObject.transform.localScale = EFFECT_SCALE;

                // 背景画像を差し替え
                _limitedStoryBgTexture.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath(_limitedStoryBgTextureName, ResourcesManager.AssetLoadPathType.UiStory, true)) as Texture;

                // SetUIParticleShader returns more paths to release and calls back when ready; the
                // loop below yields one frame at a time until then.
                _loadPathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectObject, () => isLoadBGEffect = true, false, false));
                while (!isLoadBGEffect)
                {
                    yield return null;
                }
                // The effect is activated only after its shader setup has finished.
                effectObject.SetActive(true);
            }

            // Runs on both branches once loading finishes.
            callBack.Call();
        }

        /// ボタンコンテナを生成
        private void SetSectionBtn()
        {
            var sectionDatas = Data.StoryWorldDataManager.SectionDatas;

            // Page grouping counts _sectionBtnList, so clearing it makes the first button start a
            // new grid.
            _sectionBtnList.Clear();
            for (int i = 0; i < sectionDatas.Count; ++i)
            {
                // data is declared inside the loop body, so each lambda captures its own section.
                var data = sectionDatas[i];
                Action onClickSectionBtn;
                // Spoiler sections show a confirmation dialog first; the others change view
                // directly.
                if (data.IsSpoiler)
                {
                    onClickSectionBtn = () => CreateSpoilerConfirmationDialog(data);
                }
                else
                {
                    onClickSectionBtn = () => ChangeViewBySectionData(data);
                }

                CreateSectionBtn(data, onClickSectionBtn);
            }

            // The template button is hidden so only its clones are visible.
            _originalSectionBtn.gameObject.SetActive(false);
            for (int i = 0; i < _sectionTableList.Count; i++)
            {
                // Each page lays out its buttons first, then the parent places the pages side by
                // side.
                _sectionTableList[i].Reposition();
            }
            _sectionTableParent.Reposition();
        }

        /// ネタバレ確認ダイアログを生成
        /// <param name="inSectionData">ネタバレ確認後の設定データ。呼び来元で一時変数を渡したいので名称にIn付けしてます</param>
        public void CreateSpoilerConfirmationDialog(StorySectionData inSectionData)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetTitleLabel(systemText.Get("Story_0080"));
            dialog.SetButtonText(systemText.Get("Story_0081"));
            var title = inSectionData.Name;
            // Newlines in the section name become spaces before it is put into the dialog text.
            title = title.Replace("\n", " ");
            var text = systemText.Get("Story_0076",
                title, Data.Master.GetStorySectionTitleText(inSectionData.SpoilerMessage));
            dialog.SetText(text);
            // Confirming continues exactly as a normal section click would.
            dialog.onPushButton1 = () => ChangeViewBySectionData(inSectionData);
        }

        /// セクションボタン作成
        private void CreateSectionBtn(StorySectionData sectionData, Action onClickSectionBtn)
        {
            // 1テーブルに6オブジェクトまで作成する
            if (_sectionBtnList.Count % MAX_NUM_BTN_IN_TABLE == 0)
            {
                // A new grid starts when the button count is a multiple of six: buttons 0, 6 and
                // 12 each open a page, so the seventh button is the first one on page 2.
                _sectionTableList.Add(NGUITools.AddChild(_sectionTableParent.gameObject, _originalSectionTable.gameObject).GetComponent<UIGrid>());
            }
            // Every new button goes into the most recently created grid.
            var obj = NGUITools.AddChild(_sectionTableList[_sectionTableList.Count - 1].gameObject, _originalSectionBtn.gameObject);
            var sectionBtn = obj.GetComponent<StorySectionBtn>();
            // Both limited and event story API types are shown with the limited style.
            var isLimitedStory = sectionData.StoryApiType == Story.StoryApiType.LimitedStory ||
                sectionData.StoryApiType == Story.StoryApiType.EventStory;

            sectionBtn.SetData(sectionData, onClickSectionBtn, isLimitedStory);
            sectionBtn.DispNewMark(sectionData.IsNew);
            _sectionBtnList.Add(sectionBtn);

            // Drags that start on a button also turn pages, so flicking works across the buttons.
            UIEventListener.Get(obj.gameObject).onDrag += OnDragPanel;
        }

        /// ダイアログを出す前にネタバレのダイアログを挟むストーリーの為、ダイアログ表示を遷移後に
        private void OnFinishFadeIn()
        {
            // The dialog is shown at most once per captured id, since the id is cleared
            // afterwards.
            if (_lastChapterClearTextId != null)
            {
                var systemText = Data.SystemText;
                var dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                dialog.SetTitleLabel(systemText.Get("Common_0021"));
                dialog.SetButtonText(systemText.Get("Common_0004"));
                dialog.SetText(systemText.Get(_lastChapterClearTextId));
                // Closing the dialog goes on to the prebuilt deck confirmation check.
                dialog.OnClose = () => AreaSelectUI.CheckPreBuildDeckConfirmDialog();
                _lastChapterClearTextId = null;
            }
        }

        private void ResetSelectedStoryInfo()
        {
            // Must run before the clear call below, which discards the info this id was read from.
            _lastChapterClearTextId = SelectedStoryInfo.LastChapterClearTextId;
            SelectedStoryInfo.ClearInfoForSectionSelectionScene();
        }
    }
}
