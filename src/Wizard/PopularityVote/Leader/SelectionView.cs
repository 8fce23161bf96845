/*
 * Shows a paged grid of cards to choose from, with pagination dots, previous/next buttons,
 * drag-to-turn and a mark over the selected item. InitCoroutine wires up the parts and builds the
 * card pool. ChangeSectionContents must then run before any page turn, because it builds the
 * _pageInfoManager that every turn reads. A turn moves the page info first, then slides the old
 * page out, swaps the borrowed cards, slides the new page in and clears _pageChangeCoroutine,
 * which is the one lock that stops turns from overlapping. The panel uses soft clipping only while
 * a turn animates, and the card shaders are detached for that time and reattached afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class SelectionView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _pageRoot = null;

        [SerializeField]
        private UIPanel _panel = null;

        [SerializeField]
        private SelectionPage _page = null;

        [SerializeField]
        private SelectionPageChangeAnimation _pageChangeAnimation = null;

        [SerializeField]
        private GameObject _paginationDotsRoot = null;

        [SerializeField]
        private PaginationDots _paginationDotsPrefab = null;

        [SerializeField]
        private UIButton _previousPageButton = null;

        [SerializeField]
        private UIButton _nextPageButton = null;

        [SerializeField]
        private SelectionItemSelectedMark _itemSelectedMark = null;

        [SerializeField]
        private SelectionCardManager _cardManager = null;

        [Header("Parameters")]
        [SerializeField]
        private bool _isPageLoop = false;

        /// <summary>
        /// Horizontal delta that a single drag event must reach to turn a page. Smaller events are
        /// ignored and are not added together.
        /// </summary>
        [SerializeField]
        private float _pageChangeDragDistance = 30.0f;

        private SelectionPageInfoManager _pageInfoManager = null;
        private PaginationDots _paginationDots = null;

        // ページ切り替え後のコールバック
        private System.Action _pageChangeCallback = null;

        /// <summary>
        /// Set from the buttons' onPress events and polled in Update, so holding a button keeps
        /// turning pages. The flag is also cleared when its button is hidden.
        /// </summary>
        private bool _isPressPreviousPageButton = false;
        private bool _isPressNextPageButton = false;

        /// <summary>
        /// Cards currently borrowed from _cardManager for the visible page. It starts as an empty
        /// list, so the first ChangePageContents has nothing to return.
        /// </summary>
        private IReadOnlyList<CardWithInfo> _pageCards = new List<CardWithInfo>();
        /// <summary>
        /// Non-null while a page turn runs. ChangePreviousPage and ChangeNextPage start no new turn
        /// until the finish callback or CancelPageChanging sets it back to null.
        /// </summary>
        private Coroutine _pageChangeCoroutine = null;

        public bool IsChangingPage => _pageChangeCoroutine != null;

        private bool IsUseClipping => _panel.clipping == UIDrawCall.Clipping.SoftClip;


        private void Awake()
        {
            EventDelegate.Set(_previousPageButton.onClick, OnClickPreviousPageButton);
            EventDelegate.Set(_nextPageButton.onClick, OnClickNextPageButton);

            UIEventListener.Get(_previousPageButton.gameObject).onPress = (GameObject _, bool state) => _isPressPreviousPageButton = state;
            UIEventListener.Get(_nextPageButton.gameObject).onPress = (GameObject _, bool state) => _isPressNextPageButton = state;
        }

        /// <summary>
        /// While a button is held, this asks for a turn on every frame. A request made during a
        /// running turn is dropped, so holding turns one page per animation cycle. If both flags
        /// are set, previous wins.
        /// </summary>
        private void Update()
        {
            if (_isPressPreviousPageButton)
            {
                ChangePreviousPage();
            }
            else if (_isPressNextPageButton)
            {
                ChangeNextPage();
            }
        }

        /// <summary>
        /// Drag handlers are hooked only after the cards have been created, and the final
        /// SetUseClipping(false) runs while _pageCards is still empty. The page shows nothing until
        /// ChangeSectionContents is called.
        /// </summary>
        public IEnumerator InitCoroutine(
            System.Action pageChangeCallback,
            System.Action<CardInfo> itemClickCallback, 
            IEnumerable<CardInfo> allCardInfos, 
            bool isDisplayPlemiumCard,
            System.Action<CardListTemplate> cardClickCallback)
        {
            _pageChangeCallback = pageChangeCallback;

            _page.Init(itemClickCallback);

            _paginationDots = CreatePaginationDots(_paginationDotsRoot, _paginationDotsPrefab);

            _itemSelectedMark.Init(itemClickCallback);

            yield return _cardManager.CreateCardsCoroutine(allCardInfos, isDisplayPlemiumCard, cardClickCallback);

            SetPageDragCallback();

            SetUseClipping(false);
        }

        private static PaginationDots CreatePaginationDots(GameObject parent, PaginationDots prefab)
        {
            var paginationDots = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<PaginationDots>();
            paginationDots.Init(0, 20, 24, 12);
            return paginationDots;
        }

        private void SetPageDragCallback()
        {
            // The true argument includes inactive objects. Only colliders under _pageRoot at this
            // moment get the drag handler.
            foreach (var boxCollider in _pageRoot.GetComponentsInChildren<BoxCollider>(true))
            {
                UIEventListener.Get(boxCollider.gameObject).onDrag = OnDragPage;
            }
        }

        #region 改ページ
        private void OnClickPreviousPageButton()
        {
            ChangePreviousPage();
        }

        private void OnClickNextPageButton()
        {
            ChangeNextPage();
        }

        private void OnDragPage(GameObject a, Vector2 delta)
        {
            // Each drag event is judged on its own. With the default of 30, a delta.x of 35
            // (dragging right) turns back, -35 turns forward, and 20 does nothing.
            if (delta.x >= _pageChangeDragDistance)
            {
                ChangePreviousPage();
            }
            else if (delta.x <= -_pageChangeDragDistance)
            {
                ChangeNextPage();
            }
        }

        private void ChangePreviousPage()
        {
            // Nothing happens while a turn is running or when the page info forbids a move back.
            if (_pageChangeCoroutine == null && _pageInfoManager.CanChangePreviousPage)
            {
                // The finish callback releases the lock when the animation ends. The field itself
                // is assigned once StartCoroutine returns at the coroutine's first yield.
                _pageChangeCoroutine = StartCoroutine(ChangePageWithAnimationCoroutine(false, () => { _pageChangeCoroutine = null; }));
            }
        }

        private void ChangeNextPage()
        {
            if (_pageChangeCoroutine == null && _pageInfoManager.CanChangeNextPage)
            {
                _pageChangeCoroutine = StartCoroutine(ChangePageWithAnimationCoroutine(true, () => { _pageChangeCoroutine = null; }));
            }
        }

        private IEnumerator ChangePageWithAnimationCoroutine(bool isNextPage, System.Action finishCallback)
        {
            // 切り替え音声を再生
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

            // ページ情報を更新
            if (isNextPage)
            {
                // The page index moves before the animation, so the dots and buttons below already
                // show the target page while the old contents slide out.
                _pageInfoManager.ChangeNextPage();
            }
            else
            {
                _pageInfoManager.ChangePreviousPage();
            }

            // ページネーション、改ページボタンを更新
            UpdatePaginationDots();
            UpdatePageChangeButtons();

            // Turning clipping on also strips the card shaders through
            // UpdateCardsDependingClipping.
            SetUseClipping(true);

            // ページを反対方向に向かって動かして非表示にする
            yield return _pageChangeAnimation.DisappearCoroutine(isNextPage);

            // コンテンツを更新
            ChangePageContents(_pageInfoManager.CurrentPageCardInfos);

            // コンテンツを動かして表示させる
            yield return _pageChangeAnimation.AppearCoroutine(isNextPage);

            // Switching clipping off here reattaches the shaders, now to the newly borrowed cards.
            SetUseClipping(false);

            // アニメーションが終わったらコールバックを呼ぶ
            finishCallback.Call();
        }

        /// <summary>
        /// Stops a turn partway through. The finish callback will never run, so this method clears
        /// the lock itself and resets the animation and the clipping. The page info may already
        /// point at the next page while the old cards are still shown. Its only caller,
        /// ChangeSectionContents, replaces the page info straight afterwards.
        /// </summary>
        private void CancelPageChanging()
        {
            if (_pageChangeCoroutine != null)
            {
                StopCoroutine(_pageChangeCoroutine);
                _pageChangeCoroutine = null;
                _pageChangeAnimation.ResetState();
                SetUseClipping(false);
            }
        }
        #endregion

        #region セクションコンテンツ操作
        /// <summary>
        /// Rebuilds the paging for a new set of cards, with _page.MaxItemNum cards per page, after
        /// cancelling any running turn. When selectedCardInfo is given, the start page is the one
        /// that holds it.
        /// </summary>
        public void ChangeSectionContents(IEnumerable<CardInfo> cardInfos, CardInfo selectedCardInfo)
        {
            CancelPageChanging();

            // ページ持ち情報を作成
            _pageInfoManager = new SelectionPageInfoManager(cardInfos, _page.MaxItemNum, _isPageLoop);

            _paginationDots.ChangePageNum(_pageInfoManager.PageNum);

            if (selectedCardInfo != null)
            {
                // すでにカードが選択されていたらそのカードが乗っているページに初期ページ変更させる
                _pageInfoManager.ChangePageContainsCard(selectedCardInfo);
            }

            // ドット、ページ切り替えボタンを更新
            UpdatePaginationDots();
            UpdatePageChangeButtons();

            ChangePageContents(_pageInfoManager.CurrentPageCardInfos);
        }

        private void ChangePageContents(IEnumerable<CardInfo> cardInfos)
        {
            // The previous page's cards go back to the pool before new ones are borrowed.
            _cardManager.ReturnCards(_pageCards);

            _pageCards = _cardManager.BorrowCards(cardInfos);

            // Borrowed cards get the shader state that matches the panel's current clipping,
            // because a swap during a turn happens with clipping on.
            UpdateCardsDependingClipping(_pageCards, IsUseClipping);

            _page.ChangePageContents(_pageCards);

            // Runs after every content swap, on page turns and on section changes alike.
            _pageChangeCallback.Call();
        }
        #endregion

        #region クリッピング
        private void SetUseClipping(bool isUse)
        {
            _panel.clipping = isUse ? UIDrawCall.Clipping.SoftClip : UIDrawCall.Clipping.None;
            UpdateCardsDependingClipping(_pageCards, isUse);
        }

        /// <summary>
        /// Keeps shaders and soft clipping apart. True strips the shader materials, and false puts
        /// them back.
        /// </summary>
        private static void UpdateCardsDependingClipping(IEnumerable<CardWithInfo> cards, bool isUseClipping)
        {
            if (isUseClipping)
            {
                DetachShaderFromCards(cards);
            }
            else
            {
                AttachShaderToCards(cards);
            }
        }

        private static void AttachShaderToCards(IEnumerable<CardWithInfo> cards)
        {
            foreach (var cardWithInfo in cards)
            {
                var card = cardWithInfo.Card;

                // デフォルトのシェーダがついてしまっているマテリアルをつけなおす
                card.AttachShaders(CardMaster.CardMasterId.Default);

                // マテリアルを張り替えなおして再描画させる
                card.gameObject.SetActive(false);
                card.gameObject.SetActive(true);
            }
        }

        private static void DetachShaderFromCards(IEnumerable<CardWithInfo> cards)
        {
            foreach (var cardWithInfo in cards)
            {
                var card = cardWithInfo.Card;

                // シェーダ付きのマテリアルから外す
                card.ReplaceMaterialToTexture();

                // マテリアルを張り替えなおして再描画させる
                card.gameObject.SetActive(false);
                card.gameObject.SetActive(true);
            }
        }
        #endregion

        #region 表示更新
        private void UpdatePaginationDots()
        {
            _paginationDots.SetActivePageNumber(_pageInfoManager.CurrentPageNumber);
        }

        private void UpdatePageChangeButtons()
        {
            UpdatePreviousPageButton();
            UpdateNextPageButton();
        }

        /// <summary>
        /// Hiding a held button also clears its press flag. Otherwise only an onPress release from
        /// that button would clear it.
        /// </summary>
        private void UpdatePreviousPageButton()
        {
            var active = _pageInfoManager.CanChangePreviousPage;
            _previousPageButton.gameObject.SetActive(active);

            if (_isPressPreviousPageButton && !active)
            {
                _isPressPreviousPageButton = false;
            }
        }

        private void UpdateNextPageButton()
        {
            var active = _pageInfoManager.CanChangeNextPage;
            _nextPageButton.gameObject.SetActive(active);

            if (_isPressNextPageButton && !active)
            {
                _isPressNextPageButton = false;
            }
        }

        public void UpdateView(CardInfo selectedCardInfo)
        {
            UpdateItemSelectedMark(selectedCardInfo);
        }

        /// <summary>
        /// The mark is shown only when a card is selected and an item on the current page is linked
        /// to it. In every other case the mark is unlinked and hidden.
        /// </summary>
        private void UpdateItemSelectedMark(CardInfo selectedCardInfo)
        {
            if (selectedCardInfo != null)
            {
                var item = _page.FindItemLinkedCard(selectedCardInfo);

                if (item != null)
                {
                    _itemSelectedMark.LinkItem(item);
                    _itemSelectedMark.gameObject.SetActive(true);
                }
                else
                {
                    _itemSelectedMark.UnlinkItem();
                    _itemSelectedMark.gameObject.SetActive(false);
                }
            }
            else
            {
                _itemSelectedMark.UnlinkItem();
                _itemSelectedMark.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
