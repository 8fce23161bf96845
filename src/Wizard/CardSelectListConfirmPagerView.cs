/*
 * Shows a card-id-to-count dictionary as pages of cells built from a template. Init sorts the
 * pairs by id, wires the page buttons to ShowPage relative to the current page, and shows the
 * first page. Each ShowPage call destroys the previous page's cells through ClearCells and builds
 * new ones, so _cells only ever holds the cells on screen. OnCloseView closes the card detail view
 * if it is open and drops the cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The cards of a confirmation (cards to destroy), a page at a time: each card with how many
    /// copies, page buttons, and a tap on a card for its details.
    /// </summary>
    public class CardSelectListConfirmPagerView : MonoBehaviour
    {
        [SerializeField] private NguiObjs _cellOriginal;
        [SerializeField] private UIGrid _grid;
        [SerializeField] private UIButton _prevButton;
        [SerializeField] private UIButton _nextButton;
        [SerializeField] private UILabel _pageLabel;
        [SerializeField] private int _cardNumPerPage = 8;

        private readonly List<KeyValuePair<int, int>> _cards = new List<KeyValuePair<int, int>>();
        private readonly List<GameObject> _cells = new List<GameObject>();
        private CardDetailUI _cardDetailUI;
        private int _page;

        public int PageCount
        {
            // Ceiling division: 17 cards at 8 per page gives (17 + 7) / 8 = 3. No cards gives 0,
            // which is raised to 1 so the clamp in ShowPage stays at page 0 and the label reads
            // 1/1.
            get { return Math.Max(1, (_cards.Count + _cardNumPerPage - 1) / _cardNumPerPage); }
        }

        /// <summary>Lists the cards (card id to count) in id order, then onFinish.</summary>
        public void Init(Dictionary<int, int> cardIdDict, CardDetailUI cardDetailUI, Action onFinish, CardMaster.CardMasterId cardMasterId)
        {
            _cardDetailUI = cardDetailUI;
            _cards.Clear();
            // Sorting by key fixes the order whatever order the dictionary enumerates in.
            _cards.AddRange(cardIdDict.OrderBy(pair => pair.Key));
            if (_prevButton != null)
            {
                // Clearing first keeps a repeated Init from stacking a second handler, which would
                // move two pages per tap. The lambda reads _page at tap time.
                _prevButton.onClick.Clear();
                _prevButton.onClick.Add(new EventDelegate(() => ShowPage(_page - 1)));
            }
            if (_nextButton != null)
            {
                _nextButton.onClick.Clear();
                _nextButton.onClick.Add(new EventDelegate(() => ShowPage(_page + 1)));
            }
            ShowPage(0);
            if (onFinish != null)
            {
                onFinish();
            }
        }

        public void ShowPage(int page)
        {
            // Out-of-range requests are pulled back: -1 from the first page stays 0, and 5 with 3
            // pages becomes 2.
            _page = Mathf.Clamp(page, 0, PageCount - 1);
            ClearCells();
            GameObject parent = _grid != null ? _grid.gameObject : gameObject;
            // Page 2 at 8 per page takes cards 16 to 23, and the last page may be shorter.
            foreach (KeyValuePair<int, int> card in _cards.Skip(_page * _cardNumPerPage).Take(_cardNumPerPage))
            {
                // Without a template an empty child is added, and it gets no label text.
                GameObject cell = _cellOriginal != null ? NGUITools.AddChild(parent, _cellOriginal.gameObject) : NGUITools.AddChild(parent);
                cell.SetActive(true);
                NguiObjs objs = cell.GetComponent<NguiObjs>();
                if (objs != null && objs.labels != null && objs.labels.Length > 0)
                {
                    // The card's name followed by its count, for example "×3".
                    objs.labels[0].text = UserGoods.getUserGoodsName(UserGoods.Type.Card, card.Key) + " ×" + card.Value;
                }
                // AddMissingComponent reuses a CharIdx copied from the template or adds one, then
                // stores this card's id on the cell.
                NGUITools.AddMissingComponent<CharIdx>(cell).SetCardId(card.Key);
                if (_cardDetailUI != null)
                {
                    UIEventListener.Get(cell).onClick = _cardDetailUI.OnPushCardDetailOn;
                }
                _cells.Add(cell);
            }
            if (_grid != null)
            {
                // The grid lays out its children again after the new cells are added.
                _grid.Reposition();
            }
            if (_pageLabel != null)
            {
                _pageLabel.text = (_page + 1) + "/" + PageCount;
            }
            if (_prevButton != null)
            {
                // The buttons are disabled at the ends, so neither one ever asks for a page the
                // clamp would have to correct.
                _prevButton.isEnabled = _page > 0;
            }
            if (_nextButton != null)
            {
                _nextButton.isEnabled = _page < PageCount - 1;
            }
        }

        /// <summary>When the dialog closes: the card details close too.</summary>
        public void OnCloseView()
        {
            if (_cardDetailUI != null && _cardDetailUI.gameObject.activeSelf)
            {
                _cardDetailUI.CloseDefault(false);
            }
            ClearCells();
        }

        private void ClearCells()
        {
            foreach (GameObject cell in _cells)
            {
                if (cell != null)
                {
                    // Cells already destroyed elsewhere compare equal to null and are skipped.
                    Destroy(cell);
                }
            }
            _cells.Clear();
        }
    }
}
