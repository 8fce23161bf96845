/*
 * Builds and runs a paged dialog that shows purchase rewards. Create picks a prefab by layout and
 * reward count, wraps it in a close-button dialog, and calls Initialize. Initialize works out the
 * page count and start page, then starts a coroutine that loads reward images and card objects
 * before it builds one item per reward and shows the start page. Prev/next buttons and horizontal
 * drags all go through ShowPrevPage or ShowNextPage to ShowPage. Card objects and loaded asset
 * paths are kept in fields so that OnDestroy can destroy the cards and release the assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public partial class PurchaseRewardDialog : MonoBehaviour
    {
        /// <summary>
        /// Pages are numbered from 1; using &lt;= also treats an index of 0 as the first page.
        /// </summary>
        private bool IsFirstPage => _currentPageIndex <= 1;
        private bool IsLastPage => _currentPageIndex >= _lastPageIndex;
        /// <summary>
        /// Size of the BoxCollider that SetCardObj adds to each card object so the card can receive
        /// clicks and drags.
        /// </summary>
        private readonly Vector3 CARDOBJECT_COLLIDER_SIZE = new Vector3(175f, 230f, 1);

        /// <summary>
        /// Grid cell width for the large-font layout; SetRewards applies it after any count-based
        /// scaling, so it replaces the scaled width.
        /// </summary>
        private const int LARGE_FONT_GRID_WIDTH = 275;

        /// <summary>
        /// Chooses the prefab in GetPrefabPath; TITLE_BOTTOM_LARGE_FONT also sets the grid width
        /// and changes the last SetUserGoods argument for rewards that are not cards.
        /// </summary>
        public enum Layout
        {
            NORMAL,
            TITLE_BOTTOM,
            TITLE_BOTTOM_LARGE_FONT,
        }

        [SerializeField]
        private UIGrid _itemGrid;
        [SerializeField]
        private GameObject _purchaseRewardItemOriginal;
        // The prefab's rewards a page (4, as InitializePage and ShowPage count their pages).
        [SerializeField]
        private int _rewardNumParPage = 4;
        [SerializeField]
        private UIButton _btnPrevPage;
        [SerializeField]
        private UIButton _btnNextPage;
        [SerializeField]
        private BoxCollider _flickCollider;
        [SerializeField]
        private UIPageIndicator _indicator;
        [SerializeField]
        private GameObject _centerLine;
        [SerializeField]
        private GameObject _attachPointBottom;

        /// <summary>
        /// Drag distance on x that turns a page in OnDrag: +70 or more goes back a page, and -70 or
        /// less goes forward.
        /// </summary>
        private const float FLICK_MARGIN = 70f;
        /// <summary>
        /// Added to the depth of every card widget and used as the frame depth, so card objects
        /// draw above the dialog's own widgets.
        /// </summary>
        private const int CARD_OBJECT_DEPTH = 23;
        private const int CARD_TEXTURE_DEPTH = 21;

        /// <summary>
        /// The page shown, from 1 to _lastPageIndex; InitializePage sets the start value and
        /// ShowPage updates it.
        /// </summary>
        private int _currentPageIndex = 1;
        private int _lastPageIndex = 1;
        /// <summary>
        /// Set when a drag starts and cleared after one page turn, so a single drag turns at most
        /// one page.
        /// </summary>
        private bool _flickStart;
        /// <summary>
        /// Reward item instances in list order; item i is on page i / _rewardNumParPage + 1.
        /// </summary>
        private List<GameObject> _rewardObjectsList = new List<GameObject>();
        private List<UIBase_CardManager.CardObjData> _cardObjList;
        private CardDetailUI _cardDetail;
        private string _detailDialogTitleOverride;
        /// <summary>
        /// Asset paths loaded by this dialog; LoadResources skips paths already listed here, and
        /// OnDestroy releases them.
        /// </summary>
        protected List<string> _loadedResourceList = new List<string>();
        private DialogBase _dialog;

        #region Layout prefabs
        private const string PATH_NORMAL_LAYOUT = "UI/layoutParts/Dialog/PurchaseRewardDialog";
        private const string PATH_LAYOUT_10 = "UI/layoutParts/Dialog/PurchaseRewardDialog10";

        private const string PATH_NORMAL_LAYOUT_TITLE_BOTTOM = "UI/layoutParts/Dialog/PurchaseRewardDialogTitleBottom";
        private const string PATH_LAYOUT_10_TITLE_BOTTOM = "UI/layoutParts/Dialog/PurchaseRewardDialog10TitleBottom";

        private const string PATH_LAYOUT_TITLE_BOTTOM_LARGE_FONT = "UI/layoutParts/Dialog/PurchaseRewardDialogTitleBottomLargeFont";
        #endregion

        private PurchaseRewardDialog.Layout _layout;

        /// <summary>
        /// Example: with NORMAL and 12 rewards the count is not below 10, so PATH_LAYOUT_10 is
        /// used; with TITLE_BOTTOM and 5 rewards, PATH_NORMAL_LAYOUT_TITLE_BOTTOM is used. The
        /// large-font layout ignores the count.
        /// </summary>
        private static string GetPrefabPath(List<PurchaseRewardInfo> purchaseRewardsList, PurchaseRewardDialog.Layout layout)
        {
            if (layout == PurchaseRewardDialog.Layout.TITLE_BOTTOM_LARGE_FONT)
                return PATH_LAYOUT_TITLE_BOTTOM_LARGE_FONT;

            if (layout == Layout.TITLE_BOTTOM)
            {
                if (purchaseRewardsList.Count < 10)
                    return PATH_NORMAL_LAYOUT_TITLE_BOTTOM;

                return PATH_LAYOUT_10_TITLE_BOTTOM;
            }

            if (purchaseRewardsList.Count < 10)
                return PATH_NORMAL_LAYOUT;

            return PATH_LAYOUT_10;
        }

        /// <summary>
        /// CreateDialog has to run before Initialize because it creates _dialog, which this method
        /// returns. The reward items themselves appear later, when the loading coroutine finishes.
        /// </summary>
        public static DialogBase Create(List<PurchaseRewardInfo> purchaseRewardsList, CardDetailUI cardDetail, bool useLargeDetailDialog, PurchaseRewardDialog.Layout layout, GameObject attachBottomObj = null, string detailDialogTitleOverride = null, bool isPaging = false)
        {
            var obj = UnityEngine.Object.Instantiate(Resources.Load(GetPrefabPath(purchaseRewardsList, layout))) as GameObject;
            var dialog = obj.GetComponent<PurchaseRewardDialog>();
            dialog.CreateDialog();

            dialog.Initialize(purchaseRewardsList, cardDetail, useLargeDetailDialog, attachBottomObj, detailDialogTitleOverride, isPaging, layout);

            return dialog._dialog;
        }

        private void CreateDialog()
        {
            // The dialog takes this prefab's GameObject as its content through SetObj.
            _dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            _dialog.SetSize(DialogBase.Size.M);
            _dialog.SetTitleLabel(Data.SystemText.Get("Shop_0142"));
            _dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            _dialog.SetObj(this.gameObject);
        }

        private void Initialize(List<PurchaseRewardInfo> purchaseRewardsList, CardDetailUI cardDetail, bool useLargeDetailDialog, GameObject attachBottomObj, string detailDialogTitleOverride, bool isPaging, PurchaseRewardDialog.Layout layout)
        {
            _detailDialogTitleOverride = detailDialogTitleOverride;
            _layout = layout;
            if (attachBottomObj != null)
            {
                // Parents the caller's object under the bottom attach point and resets its local
                // position and scale so it sits exactly on that point.
                attachBottomObj.transform.parent = _attachPointBottom.transform;
                attachBottomObj.transform.localPosition = Vector3.zero;
                attachBottomObj.transform.localScale = Vector3.one;
            }

            _cardDetail = cardDetail;

            // Runs before loading so the page count, indicator and input handlers are ready;
            // ShowPage in the callback then uses the start page chosen here.
            InitializePage(purchaseRewardsList);

            UIManager.GetInstance().createInSceneCenterLoading();

            // The loading overlay stays up until images and cards are loaded, the items are built
            // and the first page is shown.
            StartCoroutine(LoadResources(purchaseRewardsList, () =>
            {
                SetRewards(purchaseRewardsList, useLargeDetailDialog, isPaging);
                ShowPage(_currentPageIndex);

                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
            }));
        }

        /// <summary>
        /// Each purchase gets one item, built from its first RewardInfo only. For card rewards,
        /// GetCardObj looks up the card object that LoadCardObject produced, so this must run after
        /// loading has finished.
        /// </summary>
        private void SetRewards(List<PurchaseRewardInfo> purchaseRewardsList, bool useLargeDetailDialog, bool isPaging)
        {
            int purchaseRewardCount = purchaseRewardsList.Count;
            for (int i = 0; i < purchaseRewardCount; i++)
            {
                var item = NGUITools.AddChild(_itemGrid.gameObject, _purchaseRewardItemOriginal.gameObject);
                var purchaseInfo = purchaseRewardsList[i];
                var rewardInfo = purchaseInfo.RewardInfoList[0];
                var purchaseRewardItem = item.GetComponent<PurchaseRewardItem>();
                if (rewardInfo.Type == (int)UserGoods.Type.Card)
                {
                     var cardObj = this.GetCardObj(rewardInfo.UserGoodsId);
                     purchaseRewardItem.SetUserGoods(purchaseInfo, useLargeDetailDialog, cardObj, isPaging, true);
                }
                else
                {
                    purchaseRewardItem.SetUserGoods(purchaseInfo, useLargeDetailDialog, null, isPaging, _layout != Layout.TITLE_BOTTOM_LARGE_FONT);
                }

                // Items keep the title override to use in the detail dialog they open.
                purchaseRewardItem.DetailDialogTitleOverride = _detailDialogTitleOverride;
                _rewardObjectsList.Add(item);
            }

            // Scaling by count: with 3 rewards, items are scaled 1.5 and cells 1.25; with 1 or 2
            // rewards, both are scaled 1.5; with 4, items are scaled 1.25 and cells stay the same.
            if (purchaseRewardCount <= 4)
            {
                var scale = (purchaseRewardCount <= 3) ? 1.5f : 1.25f;
                foreach (var rewardObject in _rewardObjectsList)
                {
                    rewardObject.GetComponent<PurchaseRewardItem>().SetScale(scale);
                }

                if (purchaseRewardCount <= 3)
                {
                    var gridScale = (purchaseRewardCount == 3) ? 1.25f : 1.5f;
                    _itemGrid.cellWidth *= gridScale;
                    _itemGrid.cellHeight *= gridScale;
                }
            }

            if (_layout == Layout.TITLE_BOTTOM_LARGE_FONT)
            {
                _itemGrid.cellWidth = LARGE_FONT_GRID_WIDTH;
            }
        }

        private void InitializePage(List<PurchaseRewardInfo> rewardsList)
        {
            // Integer ceiling of count / per page. With 4 per page: 9 rewards give 8/4+1 = 3
            // pages, 8 give 7/4+1 = 2, and an empty list gives -1/4+1 = 1, because C# division
            // truncates toward zero.
            _lastPageIndex = (((rewardsList.Count) - 1) / _rewardNumParPage) + 1;
            _currentPageIndex = _lastPageIndex; // Default display latest page.

            // Starts on the page of the first reward with IsGet false. For example, index 5 with 4
            // per page gives page 2. If every reward is claimed, the last page is kept.
            for (int i = 0; i < rewardsList.Count; i++)
            {
                var reward = rewardsList[i];
                if (reward.IsGet == false)
                {
                    _currentPageIndex = (i / _rewardNumParPage) + 1;
                    break;
                }
            }

            _indicator.Init(_lastPageIndex, 1);

            // Flick and button handlers are attached only when there is more than one page.
            if (_lastPageIndex > 1)
            {
                _flickCollider.gameObject.SetActive(true);
                UIEventListener.Get(_flickCollider.gameObject).onDragStart += OnDragStart;
                UIEventListener.Get(_flickCollider.gameObject).onDrag += OnDrag;

                UIEventListener.Get(_btnPrevPage.gameObject).onClick += (g) => { ShowPrevPage(); };
                UIEventListener.Get(_btnNextPage.gameObject).onClick += (g) => { ShowNextPage(); };
            }

            // With only a few rewards, the grid is centred in place and the centre line is hidden.
            if (rewardsList.Count <= 4)
            {
                _itemGrid.transform.localPosition = Vector3.zero;
                _itemGrid.pivot = UIWidget.Pivot.Center;
                _centerLine.SetActive(false);
            }
        }

        /// <summary>
        /// Hides every item, then shows only the current page's range and refreshes the buttons and
        /// the indicator.
        /// </summary>
        private void ShowPage(int pageIndex)
        {
            _currentPageIndex = pageIndex;

            for (int i = 0; i < _rewardObjectsList.Count; i++)
            {
                _rewardObjectsList[i].gameObject.SetActive(false);
            }

            // Example: page 3 of 9 rewards with 4 per page gives startIndex 8 and lastIndex
            // min(12, 9) = 9, so only item 8 is shown.
            int startIndex = (_currentPageIndex - 1) * _rewardNumParPage;
            int lastIndex = Mathf.Min(startIndex + _rewardNumParPage, _rewardObjectsList.Count);
            for (int i = startIndex; i < lastIndex; i++)
            {
                _rewardObjectsList[i].gameObject.SetActive(true);
            }

            // Repositioning after the visibility changes makes the grid lay out the newly shown
            // items.
            _itemGrid.Reposition();

            _btnPrevPage.gameObject.SetActive(!IsFirstPage);
            _btnNextPage.gameObject.SetActive(!IsLastPage);
            _indicator.UpdateIndicator(_currentPageIndex);
        }

        /// <summary>
        /// Guard against going below page 1; the slide sound plays only when the page actually
        /// changes.
        /// </summary>
        private void ShowPrevPage()
        {
            if (IsFirstPage)
                return;

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
            ShowPage(_currentPageIndex - 1);
        }

        /// <summary>
        /// Guard against going past the last page; the slide sound plays only when the page
        /// actually changes.
        /// </summary>
        private void ShowNextPage()
        {
            if (IsLastPage)
                return;

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
            ShowPage(_currentPageIndex + 1);
        }

        private void OnDragStart(GameObject obj)
        {
            _flickStart = true;
        }

        /// <summary>
        /// Compares the x of each drag delta reported after the drag started with FLICK_MARGIN.
        /// Smaller moves change nothing and do not reset the flag.
        /// </summary>
        private void OnDrag(GameObject obj, Vector2 dir)
        {
            if (_flickStart == false)
                return;

            if (dir.x >= FLICK_MARGIN)
            {
                _flickStart = false;
                ShowPrevPage();
            }
            else if (dir.x <= -FLICK_MARGIN)
            {
                _flickStart = false;
                ShowNextPage();
            }
        }

        /// <summary>
        /// Collects image paths for every RewardInfo of every purchase, not only the first one.
        /// Item, degree, sleeve and emblem rewards add paths; other types, cards included, add none
        /// here. It then loads the group, records the paths, loads card objects, and finally
        /// invokes onFinish.
        /// </summary>
        private System.Collections.IEnumerator LoadResources(List<PurchaseRewardInfo> purchaseRewardsList, System.Action onFinish)
        {
            var rewardPathList = new List<string>();

            for (int i = 0; i < purchaseRewardsList.Count; i++)
            {
                for (int j = 0; j < purchaseRewardsList[i].RewardInfoList.Count; j++)
                {
                    var rewardInfo = purchaseRewardsList[i].RewardInfoList[j];

                    string path = string.Empty;

                    switch ((UserGoods.Type)rewardInfo.Type)
                    {
                        case UserGoods.Type.Item:
                            var imageName = UserGoods.GetUserGoodsImageName(UserGoods.Type.Item, rewardInfo.UserGoodsId);
                            path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(imageName, Cute.ResourcesManager.AssetLoadPathType.Item);
                            break;

                        case UserGoods.Type.Degree:
                            // Every degree reward maps to the same image, name id 0, so the
                            // de-duplication below keeps a single path.
                            path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(UserGoods.GetUserGoodsImageName(UserGoods.Type.Degree, 0), Cute.ResourcesManager.AssetLoadPathType.Item);
                            break;

                        case UserGoods.Type.Sleeve:
                            // The resolved sleeve id is used both for the texture path and for the
                            // master lookup; premium sleeves add their extra paths straight into
                            // rewardPathList.
                            var getId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(rewardInfo.UserGoodsId);
                            path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(getId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture);
                            var sleeve = Data.Master.SleeveMgr.Get(getId);
                            if (sleeve.IsPremiumSleeve)
                            {
                                UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref rewardPathList, sleeve);
                            }
                            break;

                        case UserGoods.Type.Emblem:
                            path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(rewardInfo.UserGoodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M);
                            break;
                    }

                    // Skips types that produced no path, paths already queued, and paths this
                    // dialog has already loaded.
                    if (path != string.Empty && !rewardPathList.Contains(path) && !_loadedResourceList.Contains(path))
                        rewardPathList.Add(path);
                }
            }

            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(rewardPathList));
            // Recorded only after the load completes, so that OnDestroy releases them.
            _loadedResourceList.AddRange(rewardPathList);

            yield return StartCoroutine(LoadCardObject(purchaseRewardsList));

            Cute.EventExtension.Call(onFinish);
        }

        /// <summary>
        /// Ends at once when no card is rewarded, leaving _cardObjList null. Otherwise it requests
        /// the card objects and then polls once per frame until the card manager reports both
        /// creation and assets as done.
        /// </summary>
        private System.Collections.IEnumerator LoadCardObject(List<PurchaseRewardInfo> purchaseRewardsList)
        {
            var cardIdsList = GetCardIdList(purchaseRewardsList);
            if (cardIdsList.Count == 0)
                yield break;

            var uiCardMgr = UIManager.GetInstance().getUIBase_CardManager();

            // Layer number passed to CardLoadSelect for the requested cards.
            var silhouetteLayerNumber = LayerMask.NameToLayer("MyPage");
            UIManager.GetInstance().CardLoadSelect(this.gameObject, cardIdsList, silhouetteLayerNumber);

            // カード生成終了待ち
            while (uiCardMgr.getCreateEndFlag() == false || uiCardMgr.isAssetAllReady == false)
            {
                yield return null;
            }

            SetCardObj();
        }

        /// <summary>
        /// Returns card ids in first-seen order with no duplicates, taken from every RewardInfo and
        /// cast from the stored id to int.
        /// </summary>
        private List<int> GetCardIdList(List<PurchaseRewardInfo> purchaseRewardsList)
        {
            var returnList = new List<int>();
            for (int i = 0; i < purchaseRewardsList.Count; i++)
            {
                var info = purchaseRewardsList[i];
                for (int j = 0; j < info.RewardInfoList.Count; j++)
                {
                    var rewardInfo = info.RewardInfoList[j];
                    if (rewardInfo.Type == (int)UserGoods.Type.Card)
                    {
                        if (returnList.Contains((int)rewardInfo.UserGoodsId) == false)
                            returnList.Add((int)rewardInfo.UserGoodsId);
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Prepares the card objects returned by the UI manager: hides them, hides their count and
        /// new label, shifts their draw depth, and adds a collider whose click opens card detail.
        /// They are shown again when SetRewards hands them to the items.
        /// </summary>
        private void SetCardObj()
        {
            _cardObjList = UIManager.GetInstance().getCardList2DObjs();
            if (_cardObjList == null)
                return;

            for (int i = 0; i < _cardObjList.Count; i++)
            {
                var cardObj = _cardObjList[i].CardObj;

                if (null == cardObj) continue;
                cardObj.SetActive(false);

                var template = cardObj.GetComponent<CardListTemplate>();
                template.HideNum();
                template._newLabel.gameObject.SetActive(false);

                var sprites = cardObj.GetComponentsInChildren<UITexture>(true);
                for (int n = 0; n < sprites.Length; ++n)
                {
                    // Raising each depth by the same amount keeps the widgets' order within the
                    // card.
                    sprites[n].depth += CARD_OBJECT_DEPTH;
                }

                var labels = cardObj.GetComponentsInChildren<UILabel>(true);
                for (int n = 0; n < labels.Length; ++n)
                {
                    labels[n].depth += CARD_OBJECT_DEPTH;
                }

                // Set directly after the shift so the card texture (21) draws below the frame
                // (23).
                template._frameSprite.depth = CARD_OBJECT_DEPTH;
                template._cardTexture.depth = CARD_TEXTURE_DEPTH;
                var collider = cardObj.AddComponent<BoxCollider>();
                collider.size = CARDOBJECT_COLLIDER_SIZE;
                // Assigning with = replaces any earlier click handler on the card; the drag
                // handlers are added with += and only when there is more than one page, so that
                // dragging over a card can also turn the page.
                UIEventListener.Get(cardObj).onClick = _cardDetail.OnPushCardDetailOn;

                if (_lastPageIndex > 1)
                {
                    UIEventListener.Get(cardObj).onDragStart += OnDragStart;
                    UIEventListener.Get(cardObj).onDrag += OnDrag;
                }
            }
        }

        /// <summary>
        /// Returns the first entry whose ids equals userGoodsId, or null if none matches.
        /// </summary>
        private GameObject GetCardObj(long userGoodsId)
        {
            GameObject cardObj = null;
            for (int i = 0; i < _cardObjList.Count; i++)
            {
                if (_cardObjList[i] != null && userGoodsId == _cardObjList[i].ids)
                {
                    cardObj = _cardObjList[i].CardObj;
                    break;
                }
            }
            return cardObj;
        }

        /// <summary>
        /// Destroys the card objects this dialog set up and releases every asset path it loaded, so
        /// neither outlives the dialog.
        /// </summary>
        private void OnDestroy()
        {
            if (_cardObjList != null)
            {
                for (int i = 0; i < _cardObjList.Count; i++)
                {
                    if (null == _cardObjList[i].CardObj) continue;
                    UnityEngine.Object.Destroy(_cardObjList[i].CardObj.gameObject);
                }
                _cardObjList.Clear();
            }

            if (_loadedResourceList.Count > 0)
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
                _loadedResourceList.Clear();
            }
        }
    }
}
