/*
 * Shows decks as swipeable pages of up to nine deck frames, grouped by deck group with a numbered
 * header per page. Initialize wires the flick area, the arrow buttons and the optional info
 * button, and builds two reusable deck tables. It then calls UpdateDeckView, which loads the skin
 * and sleeve textures the decks need before PageData.CreatePageList splits the groups into pages.
 * ChangePage moves the current index and updates the title, indicator and arrows, and reports the
 * page's format. The two tables alternate so one page slides out while the next slides in, and
 * loaded asset paths are kept for release.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.DeckSelect.FirstDisplayPageIndexGetter;

namespace Wizard
{
    /// <summary>
    /// デッキ選択ページ
    /// </summary>
    public class DeckSelectUI : MonoBehaviour
    {
        /// <summary>
        /// Optional settings for Initialize; a null argument is replaced by an instance with every
        /// property at its default, which hides the info button and uses
        /// DefaultFirstDisplayPageIndexGetter.
        /// </summary>
        public class InitOptions
        {
            /// <summary>
            /// Called on each deck frame right after it is refreshed with page data, so callers can
            /// adjust the frame further.
            /// </summary>
            public System.Action<DeckUI> OnUpdateDeckUICustomize { get; set; }
            public System.Action OnClickInfoButton { get; set; }
            /// <summary>
            /// Passed to the first-page getter as the deck whose page should be shown first.
            /// </summary>
            public DeckData PrimaryFirstDisplayDeck { get; set; }
            public bool CanUseNonPossessionCard { get; set; }
            public IFirstDisplayPageIndexGetter FirstDisplayPageIndexGetter { get; set; }
            public int? LongTextTitlePosition { get; set; }
        }

        /// <summary>
        /// One page of the selection: the deck entries shown together, the group's format and
        /// attribute, and the header text built for that page.
        /// </summary>
        public class PageData
        {
            public Format Format { get; private set; }
            public DeckAttributeType AttributeType { get; private set; }
            public string GroupName { get; private set; }
            public List<DeckUI.DeckViewData> DeckViewList { get; private set; }

            /// <summary>
            /// デッキグループ情報から、PageData のリストを構築する。
            /// 使われていないデッキからなるPageDataは含まない。
            /// </summary>
            public static List<PageData> CreatePageList(List<DeckGroup> deckGroupList, bool isVisibleCreateNew)
            {
                // Each group's view list is cut into runs of MAXNUM_DECK_PER_TABLE (9) entries,
                // one page per run. Example: 20 entries open pages at indexes 0, 9 and 18 with
                // headers numbered 1, 2 and 3, unless entry 18 is Empty; then the loop stops,
                // entries 18 and 19 are dropped and the group has 2 pages.
                var pageList = new List<PageData>();

                foreach (DeckGroup deckGroup in deckGroupList)
                {
                    List<DeckUI.DeckViewData> dataList = DeckUI.DeckViewData.CreateDeckViewList(deckGroup.DeckDataList, isVisibleCreateNew);

                    // A group whose entries are all Empty, or which has no entries, yields no
                    // page.
                    if (!dataList.Any(d => d.ViewType != DeckUI.eViewType.Empty))
                    {
                        continue;
                    }

                    int groupIndex = 0;

                    for (int j = 0; j < dataList.Count; j++)
                    {
                        //自分のクラスの最初のデッキがくる場合
                        if (j % MAXNUM_DECK_PER_TABLE == 0)
                        {
                            // An Empty entry at the start of a run ends this group, so no page
                            // begins with an empty slot.
                            if (dataList[j].ViewType == DeckUI.eViewType.Empty)
                            {
                                break;
                            }
                            groupIndex++;

                            // groupIndex counts pages within this group only, so header numbering
                            // restarts at 1 for each group.
                            string groupName = DeckListUtility.DeckListHeader(deckGroup.AttributeType, groupIndex);
                            pageList.Add(new PageData(new List<DeckUI.DeckViewData>(), deckGroup.DeckFormat, deckGroup.AttributeType, groupName));
                        }

                        // j == 0 always either opens a page or breaks, so Last() here is always
                        // this group's current page.
                        pageList.Last().AddDeckViewList(dataList[j]);
                    }
                }

                return pageList;
            }

            private PageData(List<DeckUI.DeckViewData> deckViewList, Format format, DeckAttributeType attributeType, string groupName)
            {
                DeckViewList = deckViewList;
                Format = format;
                AttributeType = attributeType;
                GroupName = groupName;
            }

            private void AddDeckViewList(DeckUI.DeckViewData deckViewData)
            {
                DeckViewList.Add(deckViewData);
            }
        }

        /// <summary>
        /// A grid of MAXNUM_DECK_PER_TABLE deck frames cloned from one template; the selector keeps
        /// two and refills whichever is about to be shown.
        /// </summary>
        private class DeckTable
        {
            public GameObject Obj { get; private set; }
            List<DeckUI> _deckUIList = new List<DeckUI>();
            private System.Action<DeckUI> _onUpdateDeckUICustomize;

            public DeckTable(UIGrid uiGrid, DeckUI originalDeckUI, System.Action<DeckUI> onClick, System.Action<Vector2> onDrag, System.Action<DeckUI> onUpdateDeckUICustomize)
            {
                _onUpdateDeckUICustomize = onUpdateDeckUICustomize;

                for (int i = 0; i < MAXNUM_DECK_PER_TABLE; i++)
                {
                    // Each frame is a child of the grid, sends clicks to onClick and drag deltas
                    // to onDrag so swiping over a frame pages like swiping the background, and
                    // starts hidden until data is assigned.
                    DeckUI deckUI = NGUITools.AddChild(uiGrid.gameObject, originalDeckUI.gameObject).GetComponent<DeckUI>();
                    deckUI.Initialize(onClick);

                    UIEventListener.Get(deckUI.gameObject).onDrag += (GameObject g, Vector2 v) => { Cute.EventExtension.Call(onDrag, v); };
                    _deckUIList.Add(deckUI);

                    deckUI.gameObject.SetActive(false);
                }

                // Asks the grid to lay out its new children.
                uiGrid.repositionNow = true;

                Obj = uiGrid.gameObject;
                Obj.SetActive(true);
            }

            /// <summary>
            /// Shows the first deckViewList.Count frames with the given entries and hides the rest;
            /// entries past the ninth are not shown since only nine frames exist. The customize
            /// callback runs after UpdateView, so it sees the refreshed frame.
            /// </summary>
            public void UpdateDeckViewList(List<DeckUI.DeckViewData> deckViewList, bool canUseNonPossessionCard)
            {
                for (int i = 0; i < _deckUIList.Count; i++)
                {
                    if (deckViewList.Count > i)
                    {
                        var deckUI = _deckUIList[i];
                        deckUI.gameObject.SetActive(true);
                        deckUI.UpdateView(deckViewList[i], canUseNonPossessionCard);
                        Cute.EventExtension.Call(_onUpdateDeckUICustomize, deckUI);
                    }
                    else
                    {
                        _deckUIList[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        private enum ChangeMoveDirection
        {
            NONE,
            RIGHT,
            LEFT,
        }

        const int MAXNUM_DECK_PER_TABLE = 9;    //1テーブルあたりのデッキ最大数 9
        /// <summary>
        /// Compared in OnDragPanel with the x component of each drag delta: 70 or more goes back a
        /// page, -70 or less goes forward.
        /// </summary>
        const float DRAG_DEGREE = 70.0f;          //スワイプを読み取る角度
        /// <summary>
        /// Tables are placed at local x = -1400, 0 or +1400.
        /// </summary>
        const float PAGE_INTERVAL = 1400f;      //ページ間の距離
        const float MOVE_PAGE_DURATION = 0.2f;  //ページが移動するまでの時間

        [SerializeField] private DeckUI _deckFrameOriginal;
        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private UnityEngine.GameObject _deckTableRoot;
        [SerializeField] private UIPageIndicator _pageIndicatorOriginal;
        private UIPageIndicator _pageIndicator;
        [SerializeField] private UnityEngine.GameObject _pageIndicatorRoot;
        /// <summary>
        /// Both grids must be assigned, since Initialize builds one table from each.
        /// </summary>
        [SerializeField] private UIGrid[] _deckTableGrids = new UIGrid[2];
        [SerializeField] private UIButton _leftButton;
        [SerializeField] private UIButton _rightButton;
        [SerializeField] private BoxCollider _flickCollider;
        [SerializeField] private UILabel _noDeckText;
        [SerializeField] private UILabel _cautionLabel;
        [SerializeField] private UIPanel _panel;
        [SerializeField] private UIButton _infoButton;
        /// <summary>
        /// Double buffer: _deckTableIndex (0 or 1) marks the table on screen, and ChangeDeckTable
        /// flips it with 1 - index.
        /// </summary>
        private DeckTable[] _deckTables = new DeckTable[2];
        int _deckTableIndex = 0;
        private System.Action<DeckData> OnSelectDeck;
        private System.Action<Format> OnChangePage;
        private static readonly Vector3 VIEW_PAGE_POSITION = Vector3.zero;
        private static readonly Vector3 OUTSIDE_RIGHT_PAGE_POSITION = VIEW_PAGE_POSITION + Vector3.right * PAGE_INTERVAL;
        private static readonly Vector3 OUTSIDE_LEFT_PAGE_POSITION = VIEW_PAGE_POSITION + Vector3.left * PAGE_INTERVAL;
        /// <summary>
        /// Set in OnDestroy so an asset load finishing after destruction builds no pages.
        /// </summary>
        bool _isOnDestroy = false;
        /// <summary>
        /// Paths loaded by the latest LoadResources call, released by DeleteResource.
        /// </summary>
        List<string> _resourcePathList;

        /// <summary>
        /// 現在表示しているPageIndex(0始まり)
        /// </summary>
        private int _currentPageIndex;

        private List<PageData> _pageList;
        /// <summary>
        /// True while a slide tween runs; ChangePage and ChangeDeckTable ignore requests until the
        /// incoming table's tween ends.
        /// </summary>
        public bool IsPageMoving { get; private set; }
        /// <summary>
        /// Set once the first page build completes; before that, LoadResources skips releasing
        /// assets and CreateDeckGroupPages skips destroying the indicator.
        /// </summary>
        private bool _isInitialized = false;
        private bool _canUseNonPossessionCard;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize(List<DeckGroup> deckGroupList,
                               Format format,
                               bool isVisibleCreateNew,
                               System.Action<DeckData> onSelectDeck,
                               System.Action<Format> onChangePage,
                               System.Action onInitializeFinish,
                               InitOptions initOptions = null)
        {
            // A null options object behaves like an empty one.
            initOptions = initOptions ?? new InitOptions();
            _infoButton.gameObject.SetActive(initOptions.OnClickInfoButton != null);
            _canUseNonPossessionCard = initOptions.CanUseNonPossessionCard;

            //デッキ一覧フレームタッチ時
            UIEventListener.Get(_flickCollider.gameObject).onDrag += (GameObject g, Vector2 v) => { OnDragPanel(v); };

            //右ページボタン
            UIEventListener.Get(_rightButton.gameObject).onClick += (GameObject g) => { NextPage(); };

            //左ページボタン
            UIEventListener.Get(_leftButton.gameObject).onClick += (GameObject g) => { PrevPage(); };

            //infoボタン
            if (initOptions.OnClickInfoButton != null)
            {
                // Plays the button sound before forwarding to the caller's handler.
                UIEventListener.Get(_infoButton.gameObject).onClick += (GameObject g) =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                    initOptions.OnClickInfoButton.Call();
                };
            }

            OnSelectDeck = onSelectDeck;
            OnChangePage = onChangePage;

            // Both tables are built once with the same handlers; later page changes only refill
            // and move them.
            _deckTables[0] = new DeckTable(_deckTableGrids[0], _deckFrameOriginal, OnClickDeck, OnDragPanel, initOptions.OnUpdateDeckUICustomize);
            _deckTables[1] = new DeckTable(_deckTableGrids[1], _deckFrameOriginal, OnClickDeck, OnDragPanel, initOptions.OnUpdateDeckUICustomize);

            _cautionLabel.gameObject.SetActive(false);

            // _isInitialized flips only after the first pages are built, so the first
            // LoadResources and CreateDeckGroupPages treat the view as fresh.
            System.Action onFinish = () =>
            {
                _isInitialized = true;
                onInitializeFinish.Call();
            };

            UpdateDeckView(deckGroupList, format, isVisibleCreateNew, onFinish, initOptions.PrimaryFirstDisplayDeck, initOptions.FirstDisplayPageIndexGetter);
        }

        /// <summary>
        /// Rebuilds all pages: gathers every group's decks, loads their textures asynchronously,
        /// then creates pages and runs onSettingDeckListFinish. After Initialize it can be called
        /// again to replace the pages, and the previous asset group is released first.
        /// </summary>
        public void UpdateDeckView(List<DeckGroup> deckGroupList, Format format, bool isVisibleCreateNew, System.Action onSettingDeckListFinish = null, DeckData primaryFirstDisplayDeck = null, IFirstDisplayPageIndexGetter firstDisplayPageIndexGetter = null)
        {
            var deckDataList = new List<DeckData>();

            foreach (DeckGroup deckGroup in deckGroupList)
            {
                deckDataList.AddRange(deckGroup.DeckDataList);
            }

            LoadResources(deckDataList, () =>
            {
                // The load can finish after this component is destroyed; the callback then returns
                // without building pages or calling onSettingDeckListFinish.
                if (_isOnDestroy)
                {
                    return;
                }

                firstDisplayPageIndexGetter = firstDisplayPageIndexGetter ?? new DefaultFirstDisplayPageIndexGetter();

                CreateDeckGroupPages(deckGroupList, isVisibleCreateNew, format, primaryFirstDisplayDeck, firstDisplayPageIndexGetter);
                onSettingDeckListFinish.Call();
            });
        }

        public void ShowCautionText(string cautionText)
        {
            // An empty string hides the label.
            _cautionLabel.gameObject.SetActive(cautionText != string.Empty);
            _cautionLabel.text = cautionText;
        }

        /// <summary>
        /// Refreshes the visible table's frames from the current page's data without moving it;
        /// pages must exist, as _pageList is indexed directly.
        /// </summary>
        public void UpdateAllDeckUICurrentPage()
        {
            _deckTables[_deckTableIndex].UpdateDeckViewList(_pageList[_currentPageIndex].DeckViewList, _canUseNonPossessionCard);
        }

        private void OnClickDeck(DeckUI deckUI)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            OnSelectDeck.Call(deckUI.Deck);
        }

        /// <summary>
        /// dir is one drag event's delta. Example: dir.x = 85 calls PrevPage, dir.x = -90 calls
        /// NextPage, dir.x = -40 does nothing.
        /// </summary>
        private void OnDragPanel(Vector2 dir)
        {
            if (dir.x >= DRAG_DEGREE)
            {
                PrevPage();
            }
            else if(dir.x <= -DRAG_DEGREE)
            {
                NextPage();
            }
        }

        /// <summary>
        /// ページ送り
        /// </summary>
        private void NextPage()
        {
            // With one page or none nothing moves; past the last page ChangePage rejects the
            // index, so paging does not wrap.
            if (_pageList.Count <= 1) { return; }
            ChangePage(_currentPageIndex + 1, ChangeMoveDirection.RIGHT);
        }

        /// <summary>
        /// ページ戻し
        /// </summary>
        private void PrevPage()
        {
            if (_pageList.Count <= 1) { return; }
            ChangePage(_currentPageIndex - 1, ChangeMoveDirection.LEFT);
        }

        /// <summary>
        /// Collects one texture path per distinct skin and per distinct sleeve across the decks,
        /// plus extra paths for premium sleeves. It then loads them as one group behind a loading
        /// overlay and calls onFinish.
        /// </summary>
        private void LoadResources(List<DeckData> deckDataList, System.Action onFinish)
        {
            if (_isInitialized)
            {
                DeleteResource();
            }
            _resourcePathList = new List<string>();
            List<int> skinIdList = new List<int>(deckDataList.Count);
            List<long> sleeveIdList = new List<long>(deckDataList.Count);
            foreach (var deckData in deckDataList)
            {
                // Decks with no cards add no textures.
                if (deckData.IsNoCard()) { continue; }

                int skinId = deckData.GetSkinId(false);
                if (!skinIdList.Contains(skinId))
                {
                    skinIdList.Add(skinId);
                    _resourcePathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(deckData.GetSkinId(false).ToString(), Cute.ResourcesManager.AssetLoadPathType.DeckListTexture));
                }

                // The sleeve ID passes through GetExistingSleeveId before deduplication, so raw
                // IDs that map to the same sleeve load it once.
                long sleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(deckData.GetDeckSleeveID());
                if (!sleeveIdList.Contains(sleeveId))
                {
                    sleeveIdList.Add(sleeveId);
                    _resourcePathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture));
                    Sleeve sleeve = Data.Master.SleeveMgr.Get(sleeveId);
                    if (sleeve.IsPremiumSleeve)
                    {
                        // Appends to _resourcePathList by reference, so these paths are released
                        // with the rest.
                        UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref _resourcePathList, sleeve);
                    }
                }
            }

            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            // The coroutine runs on the UIManager, not on this component.
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_resourcePathList, () =>
            {
                UIManager.GetInstance().closeInSceneCenterLoading(true);
                onFinish.Call();
            }, true));
        }

        private void CreateDeckGroupPages(List<DeckGroup> deckGroupList, bool isVisibleCreateNew, Format format, DeckData primaryFirstDisplayDeck, IFirstDisplayPageIndexGetter firstDisplayPageIndexGetter)
        {
            _pageList = PageData.CreatePageList(deckGroupList, isVisibleCreateNew);

            // With no pages, the tables, title, indicator, arrows and flick area are hidden and
            // the no-deck text is shown.
            bool hasDeck = _pageList.Count > 0;

            //デッキが無いときの処理
            _deckTableRoot.SetActive(hasDeck);
            _noDeckText.gameObject.SetActive(!hasDeck);
            _titleLabel.gameObject.SetActive(hasDeck);

            // The template stays hidden; a fresh clone is made on each rebuild so Init starts from
            // the new page count.
            _pageIndicatorOriginal.gameObject.SetActive(false);
            _pageIndicatorRoot.gameObject.SetActive(hasDeck);
            if (hasDeck)
            {
                if (_isInitialized && _pageIndicator != null)
                {
                    Object.Destroy(_pageIndicator.gameObject);
                }
                _pageIndicator = NGUITools.AddChild(_pageIndicatorRoot, _pageIndicatorOriginal.gameObject).GetComponent<UIPageIndicator>();
                _pageIndicator.gameObject.SetActive(true);
            }

            _flickCollider.gameObject.SetActive(hasDeck);
            // Initial arrow state; ChangePage then narrows it to the current position.
            _rightButton.gameObject.SetActive(_pageList.Count > 1);
            _leftButton.gameObject.SetActive(_pageList.Count > 1);

            if (hasDeck)
            {
                _currentPageIndex = firstDisplayPageIndexGetter.Get(_pageList, format, primaryFirstDisplayDeck, _canUseNonPossessionCard);
                // The indicator counts from 1, so page index 0 shows as 1.
                _pageIndicator.Init(_pageList.Count, _currentPageIndex + 1);
                // NONE places the chosen page directly with no slide.
                ChangePage(_currentPageIndex, ChangeMoveDirection.NONE);
            }
            else
            {
                // The format is reported even with no pages, so callers hear of it in both cases.
                OnChangePage.Call(format);
            }
        }

        /// <summary>
        /// The index and title change before the tables swap, then the indicator, the arrows
        /// (hidden at either end) and onChangePage follow. Example with 3 pages moving to index 2:
        /// the left arrow shows, the right arrow hides and the indicator shows 3.
        /// </summary>
        private void ChangePage(int nextPageIndex, ChangeMoveDirection moveDirection)
        {
            if (IsPageMoving) { return; }
            if (!IsValidPageIndex(nextPageIndex)) { return; }

            PageData nextPageData = _pageList[nextPageIndex];

            _currentPageIndex = nextPageIndex;
            _titleLabel.text = nextPageData.GroupName;

            ChangeDeckTable(nextPageData, moveDirection);

            _pageIndicator.UpdateIndicator(_currentPageIndex + 1);
            _leftButton.gameObject.SetActive(0 < nextPageIndex);
            _rightButton.gameObject.SetActive(nextPageIndex < (_pageList.Count - 1));

            OnChangePage.Call(nextPageData.Format);
        }

        /// <summary>
        /// Accepts 0 to Count - 1.
        /// </summary>
        private bool IsValidPageIndex(int pageIndex)
        {
            if (_pageList.Count <= pageIndex) { return false; }
            if (pageIndex < 0) { return false; }

            return true;
        }

        /// <summary>
        /// Fills the off-screen table with the next page, then makes it the current table.
        /// </summary>
        private void ChangeDeckTable(PageData nextPageData, ChangeMoveDirection moveDirection)
        {
            if (IsPageMoving) { return; }
            var currentDeckTable = _deckTables[_deckTableIndex];
            _deckTableIndex = 1 - _deckTableIndex;
            DeckTable nextDeckTable = _deckTables[_deckTableIndex];

            nextDeckTable.UpdateDeckViewList(nextPageData.DeckViewList, _canUseNonPossessionCard);

            //ページを移動させずに更新する場合
            if (moveDirection == ChangeMoveDirection.NONE)
            {
                // No slide: the new table sits in view and the old one is parked off-screen right.
                nextDeckTable.Obj.transform.localPosition = VIEW_PAGE_POSITION;
                currentDeckTable.Obj.transform.localPosition = OUTSIDE_RIGHT_PAGE_POSITION;
            }
            else
            {
                // RIGHT slides the old table to x = -1400 while the new one comes in from +1400;
                // LEFT mirrors this. Both tweens last 0.2 seconds.
                bool isMoveRight = moveDirection == ChangeMoveDirection.RIGHT;
                currentDeckTable.Obj.transform.localPosition = VIEW_PAGE_POSITION;
                nextDeckTable.Obj.transform.localPosition = isMoveRight ? OUTSIDE_RIGHT_PAGE_POSITION : OUTSIDE_LEFT_PAGE_POSITION;

                IsPageMoving = true;
                TweenPosition.Begin(currentDeckTable.Obj, MOVE_PAGE_DURATION, isMoveRight ? OUTSIDE_LEFT_PAGE_POSITION : OUTSIDE_RIGHT_PAGE_POSITION);
                // Only the incoming tween clears IsPageMoving; both tweens share one duration.
                TweenPosition.Begin(nextDeckTable.Obj, MOVE_PAGE_DURATION, VIEW_PAGE_POSITION)
                    .SetOnFinished(() =>
                    {
                        IsPageMoving = false;
                    });
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
            }
        }

        /// <summary>
        /// The flag is set before assets are released so a pending load callback stops.
        /// </summary>
        private void OnDestroy()
        {
            _isOnDestroy = true;
            DeleteResource();
        }

        /// <summary>
        /// Releases the last loaded group and empties the list, so a second call releases nothing.
        /// </summary>
        private void DeleteResource()
        {
            if (_resourcePathList != null)
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_resourcePathList);
                _resourcePathList.Clear();
            }
        }

        /// <summary>
        /// Sets the draw depth of the selector's panel.
        /// </summary>
        public void SetPanelDepth(int depth)
        {
            _panel.depth = depth;
        }
    }
}
