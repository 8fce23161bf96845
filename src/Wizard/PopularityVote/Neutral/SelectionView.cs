/*
 * Paged picker for candidate cards. SelectionPageInfoManager holds the current page number and
 * cards, and this view shows that state. It also draws pagination dots and hides or shows the
 * previous and next buttons. A page change can come from a click, a held button (checked each
 * frame in Update) or a drag on any item. Each change runs one animation coroutine, and no other
 * change can start until it ends. Selected-mark objects, one per vote slot, are moved onto
 * whichever shown item matches each filled slot. Init must run before any paging or UpdateView
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class SelectionView : MonoBehaviour
    {
        [SerializeField] private GameObject _pageRoot;
        [SerializeField] private SelectionPage _page;
        [SerializeField] private SelectionPageChangeAnimation _pageChangeAnimation;
        [SerializeField] private GameObject _paginationDotsRoot;
        [SerializeField] private PaginationDots _paginationDotsPrefab;
        [SerializeField] private UIButton _previousPageButton;
        [SerializeField] private UIButton _nextPageButton;
        [SerializeField] private SelectionItemSelectedMark _itemSelectedMarkPrefab;
        [Header("Parameters")]
        [SerializeField] private bool _isPageLoop;
        /// <summary>
        /// Minimum horizontal delta of one drag event that turns a page; a smaller move does
        /// nothing.
        /// </summary>
        [SerializeField] private float _pageChangeDragDistance = 30f;
        
        private SelectionPageInfoManager _pageInfoManager;
        private PaginationDots _paginationDots;
        private Action _pageChangeCallback;
        /// <summary>
        /// Set by the button press events and read every frame, so holding a button keeps paging:
        /// one change per finished animation.
        /// </summary>
        private bool _isPressPreviousPageButton;
        private bool _isPressNextPageButton;
        /// <summary>
        /// Non-null only while a change animation runs; used as the lock that rejects new page
        /// changes.
        /// </summary>
        private Coroutine _pageChangeCoroutine;
        /// <summary>
        /// Nullable so that the first UpdateView always differs from the manager's page and fills
        /// the page.
        /// </summary>
        private int? _displayingPageNumber;
        private SelectionItemSelectedMark[] _itemSelectedMarks;
        
        public bool IsChangingPage => _pageChangeCoroutine != null;

        private void Awake()
        {
            EventDelegate.Set(_previousPageButton.onClick, OnClickPreviousPageButton);
            EventDelegate.Set(_nextPageButton.onClick, OnClickNextPageButton);
            UIEventListener.Get(_previousPageButton.gameObject).onPress = (_, state) => _isPressPreviousPageButton = state;
            UIEventListener.Get(_nextPageButton.gameObject).onPress = (_, state) => _isPressNextPageButton = state;
        }

        private void Update()
        {
            if (_isPressPreviousPageButton)
                ChangePreviousPage();
            else if (_isPressNextPageButton)
                ChangeNextPage();
        }

        public void Init(
            Action pageChangeCallback,
            Action<CardInfo> itemClickCallback,
            int maxSelectNum,
            IEnumerable<CardInfo> candidateCardInfos)
        {
            _pageChangeCallback = pageChangeCallback;
            // Created first because the dot count below depends on its page count.
            _pageInfoManager = new SelectionPageInfoManager(candidateCardInfos, _page.MaxItemNum, _isPageLoop);
            _page.Init(itemClickCallback);
            _paginationDots = CreatePaginationDots(_paginationDotsRoot, _paginationDotsPrefab, _pageInfoManager.PageNum);
            // One mark per selectable slot, parented to this view and indexed like the slot list
            // given later to UpdateView.
            _itemSelectedMarks = CreateItemSelectedMarks(gameObject, _itemSelectedMarkPrefab, maxSelectNum);
            SetPageDragCallback();
            // Fills the first page and sets the dots and buttons, because _displayingPageNumber is
            // still null here.
            UpdateView();
        }

        private static PaginationDots CreatePaginationDots(GameObject parent, PaginationDots prefab, int pageNum)
        {
            var child = NGUITools.AddChild(parent, prefab.gameObject);
            var paginationDots = child.GetComponent<PaginationDots>();
            paginationDots.Init(pageNum, 20, 24, 12);
            return paginationDots;
        }

        private void SetPageDragCallback()
        {
            // Passing true also picks up colliders on inactive items, so items shown later can
            // still be dragged.
            var itemColliders = _pageRoot.GetComponentsInChildren<BoxCollider>(true);
            foreach (var itemCollider in itemColliders)
            {
                // Assignment replaces any onDrag handler these objects already had.
                UIEventListener.Get(itemCollider.gameObject).onDrag = OnDragPage;
            }
        }

        private static SelectionItemSelectedMark[] CreateItemSelectedMarks(GameObject parent, SelectionItemSelectedMark prefab, int markNum)
        {
            var createdMarks = new SelectionItemSelectedMark[markNum];
            for (var i = 0; i < markNum; i++)
            {
                var child = NGUITools.AddChild(parent, prefab.gameObject);
                var mark = child.GetComponent<SelectionItemSelectedMark>();
                mark.Init(i);
                createdMarks[i] = mark;
            }
            return createdMarks;
        }

        private void OnClickPreviousPageButton()
        {
            ChangePreviousPage();
        }

        private void OnClickNextPageButton()
        {
            ChangeNextPage();
        }

        private void OnDragPage(GameObject _, Vector2 delta)
        {
            // Positive x (dragging right) goes back a page. With the default 30, a delta.x of 35
            // goes to the previous page, -35 to the next, and 20 does nothing.
            if (delta.x >= _pageChangeDragDistance)
                ChangePreviousPage();
            else if (delta.x <= -_pageChangeDragDistance)
                ChangeNextPage();
        }

        private void ChangePreviousPage()
        {
            if (_pageChangeCoroutine != null)
                return;
            if (!_pageInfoManager.CanChangePreviousPage)
                return;
            // The callback clears the lock when the animation ends; until then the guard above
            // ignores repeated clicks, drags and held-button frames.
            _pageChangeCoroutine = StartCoroutine(ChangePageWithAnimationCoroutine(false, () => _pageChangeCoroutine = null));
        }

        private void ChangeNextPage()
        {
            if (_pageChangeCoroutine != null)
                return;
            if (!_pageInfoManager.CanChangeNextPage)
                return;
            _pageChangeCoroutine = StartCoroutine(ChangePageWithAnimationCoroutine(true, () => _pageChangeCoroutine = null));
        }

        private IEnumerator ChangePageWithAnimationCoroutine(bool isNextPage, Action finishCallback)
        {
            // ページ変更音再生
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);

            // The manager moves to the new page before the animation starts, so the dots and
            // buttons update at once while the old content is still fading out.
            if (isNextPage)
                _pageInfoManager.ChangeNextPage();
            else
                _pageInfoManager.ChangePreviousPage();
            
            UpdatePaginationDots();
            UpdatePageChangeButtons();

            yield return _pageChangeAnimation.DisappearCoroutine(isNextPage);
            // The content is swapped between the two halves of the animation, while the page is
            // hidden.
            UpdateView();
            yield return _pageChangeAnimation.AppearCoroutine(isNextPage);
            
            finishCallback.Call();
        }

        private void CancelPageChanging()
        {
            if (_pageChangeCoroutine == null)
                return;
            // A stopped coroutine never reaches its finish callback, so the lock is cleared and
            // the animation reset here by hand.
            StopCoroutine(_pageChangeCoroutine);
            _pageChangeCoroutine = null;
            _pageChangeAnimation.ResetState();
        }

        public void ChangePageContainsCard(CardInfo cardInfo)
        {
            CancelPageChanging();
            
            // Cancelling first stops an unfinished animation from swapping content over the page
            // chosen here.
            _pageInfoManager.ChangePageContainsCard(cardInfo);
            
            // UpdateView returns false when the card was already on the shown page, so the shake
            // sound plays instead of the move sound.
            var sound = UpdateView()
                ? Se.TYPE.SYS_TARGET_MOVE
                : Se.TYPE.SYS_SCREEN_SHAKE;
            UpdatePaginationDots();
            UpdatePageChangeButtons();
            GameMgr.GetIns().GetSoundMgr().PlaySe(sound, false);
        }

        /// <summary>
        /// Returns whether the shown page changed; the page-change callback fires only in that
        /// case.
        /// </summary>
        private bool UpdateView()
        {
            // ページが変わっていなければ何もしない
            if (_displayingPageNumber == _pageInfoManager.CurrentPageNumber)
                return false;
            _displayingPageNumber = _pageInfoManager.CurrentPageNumber;

            _page.ChangePageContents(_pageInfoManager.CurrentPageCardInfos);
            _pageChangeCallback.Call();
            
            UpdatePaginationDots();
            UpdatePageChangeButtons();
            
            return true;
        }

        private void UpdatePaginationDots()
        {
            _paginationDots.SetActivePageNumber(_pageInfoManager.CurrentPageNumber);
        }

        private void UpdatePageChangeButtons()
        {
            UpdatePreviousPageButton();
            UpdateNextPageButton();
        }

        private void UpdatePreviousPageButton()
        {
            var canChange = _pageInfoManager.CanChangePreviousPage;
            _previousPageButton.gameObject.SetActive(canChange);
            // Clears a held state once the button hides, so that it does not resume paging when
            // the button comes back.
            if (_isPressPreviousPageButton && !canChange)
                _isPressPreviousPageButton = false;
        }

        private void UpdateNextPageButton()
        {
            var canChange = _pageInfoManager.CanChangeNextPage;
            _nextPageButton.gameObject.SetActive(canChange);
            if (_isPressNextPageButton && !canChange)
                _isPressNextPageButton = false;
        }

        public void UpdateView(IReadOnlyList<VoteSlotInfo> slotInfos)
        {
            UpdateItemSelectedMarks(slotInfos);
        }

        private void UpdateItemSelectedMarks(IReadOnlyList<VoteSlotInfo> slotInfos)
        {
            // slotInfos needs at least as many entries as there are marks. A filled slot whose
            // card is not on the current page leaves its mark unlinked and hidden.
            for (var i = 0; i < _itemSelectedMarks.Length; i++)
            {
                var mark = _itemSelectedMarks[i];
                var slotInfo = slotInfos[i];
                if (slotInfo.HasCard)
                {
                    var item = _page.FindItem(slotInfo.CardInfo);
                    if (item != null)
                    {
                        mark.LinkItem(item);
                        mark.gameObject.SetActive(true);
                        continue;
                    }
                }
                
                mark.UnlinkItem();
                mark.gameObject.SetActive(false);
            }
        }
    }
}
