using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// One deck frame of the deck lists: the deck's name and class, or the "create new" frame, or an
    /// empty slot. Clicks go to the callback given to Initialize.
    /// </summary>
    public class DeckUI : MonoBehaviour
    {
        public enum eViewType
        {
            Normal = 0,
            CreateNew = 1,
            Empty = 2,
        }

        /// <summary>
        /// What one frame shows: a deck, the "create new" frame or nothing.
        /// </summary>
        public class DeckViewData
        {
            public eViewType ViewType { get; private set; }
            public DeckData Deck { get; private set; }

            public DeckViewData(eViewType viewType, DeckData deck)
            {
                ViewType = viewType;
                Deck = deck;
            }

            /// <summary>
            /// Decks with cards show as Normal. The first deck slot without cards becomes the
            /// "create new" frame when it is visible; the other card-less slots are Empty.
            /// </summary>
            public static List<DeckViewData> CreateDeckViewList(List<DeckData> deckList, bool isVisibleCreateNew)
            {
                var viewList = new List<DeckViewData>();
                if (deckList == null)
                {
                    return viewList;
                }
                bool createNewAdded = false;
                foreach (DeckData deck in deckList)
                {
                    if (deck == null)
                    {
                        continue;
                    }
                    if (!deck.IsNoCard())
                    {
                        viewList.Add(new DeckViewData(eViewType.Normal, deck));
                    }
                    else if (isVisibleCreateNew && !createNewAdded)
                    {
                        viewList.Add(new DeckViewData(eViewType.CreateNew, deck));
                        createNewAdded = true;
                    }
                    else
                    {
                        viewList.Add(new DeckViewData(eViewType.Empty, deck));
                    }
                }
                // Normal decks first, then the create frame, then the empty slots.
                var ordered = new List<DeckViewData>();
                ordered.AddRange(viewList.FindAll(d => d.ViewType == eViewType.Normal));
                ordered.AddRange(viewList.FindAll(d => d.ViewType == eViewType.CreateNew));
                ordered.AddRange(viewList.FindAll(d => d.ViewType == eViewType.Empty));
                return ordered;
            }
        }

        [SerializeField] private UILabel _deckNameLabel;
        [SerializeField] private UILabel _centerLabel;
        [SerializeField] private UILabel _appealLabelLeft;
        [SerializeField] private UISprite _classIcon;
        [SerializeField] private GameObject _deckRoot;
        [SerializeField] private GameObject _createNewRoot;
        [SerializeField] private GameObject _unusableCover;
        [SerializeField] private GameObject _greyCover;

        private System.Action<DeckUI> _onClick;
        private System.Action<DeckUI> _onDoubleClick;
        private bool _isSelectable = true;

        public eViewType ViewType { get; private set; } = eViewType.Empty;
        public DeckData Deck { get; private set; }

        public void Initialize(System.Action<DeckUI> onClick, System.Action<DeckUI> onDoubleClick = null)
        {
            _onClick = onClick;
            _onDoubleClick = onDoubleClick;
            UIEventListener listener = UIEventListener.Get(gameObject);
            listener.onClick = (GameObject go) => OnClickFrame();
            listener.onDoubleClick = (GameObject go) => { if (_isSelectable && _onDoubleClick != null) _onDoubleClick(this); };
        }

        /// <summary>
        /// Shows the frame for the view data. A deck that can't be used (cards not owned) is
        /// covered unless isSkipUsableCheck is set, as for decks that other players share.
        /// </summary>
        public void UpdateView(DeckViewData viewData, bool canUseNonPossessionCard, bool isSkipUsableCheck = false)
        {
            ViewType = viewData.ViewType;
            Deck = viewData.Deck;
            ClearAllOptionUI();

            bool isNormal = ViewType == eViewType.Normal;
            SetActive(_deckRoot, isNormal);
            SetActive(_createNewRoot, ViewType == eViewType.CreateNew);

            if (isNormal && Deck != null)
            {
                SetDeckNameText(Deck.GetDeckName());
                if (_classIcon != null)
                {
                    _classIcon.spriteName = "icon_class_" + Deck.GetDeckClassID();
                }
                bool usable = isSkipUsableCheck || Deck.IsUsable(canUseNonPossessionCard);
                SetActive(_unusableCover, !usable);
            }
            else
            {
                SetDeckNameText(string.Empty);
                SetActive(_unusableCover, false);
            }
            SetSelectable(ViewType != eViewType.Empty);
        }

        /// <summary>
        /// Hides the optional labels and covers that screens put over a frame.
        /// </summary>
        public void ClearAllOptionUI(System.Action onCleared = null)
        {
            SetLabel(_centerLabel, null);
            SetLabel(_appealLabelLeft, null);
            SetColorToGrey(false);
            if (onCleared != null)
            {
                onCleared();
            }
        }

        public void SetDeckNameText(string text)
        {
            if (_deckNameLabel != null)
            {
                _deckNameLabel.text = text ?? string.Empty;
            }
        }

        public void SetSelectable(bool isSelectable)
        {
            _isSelectable = isSelectable;
            BoxCollider box = GetComponent<BoxCollider>();
            if (box != null)
            {
                box.enabled = isSelectable;
            }
            if (ViewType == eViewType.Normal)
            {
                SetColorToGrey(!isSelectable);
            }
        }

        public void SetColorToGrey(bool isGrey)
        {
            SetActive(_greyCover, isGrey);
        }

        public void SetTextCenterLabe(string text)
        {
            SetLabel(_centerLabel, text);
        }

        public void SetTextAppealLabelLeft(string text)
        {
            SetLabel(_appealLabelLeft, text);
        }

        // Not named OnClick: NGUI's click message reaches the frame's UIEventListener, which calls this once.
        private void OnClickFrame()
        {
            if (!_isSelectable || ViewType == eViewType.Empty)
            {
                return;
            }
            if (_onClick != null)
            {
                _onClick(this);
            }
        }

        private static void SetLabel(UILabel label, string text)
        {
            if (label == null)
            {
                return;
            }
            label.text = text ?? string.Empty;
            label.gameObject.SetActive(!string.IsNullOrEmpty(text));
        }

        private static void SetActive(GameObject obj, bool active)
        {
            if (obj != null)
            {
                obj.SetActive(active);
            }
        }
    }
}
