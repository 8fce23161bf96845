using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
    /// <summary>
    /// Base of the screens that pick cards from a paged list of the player's cards into a
    /// selection area (the card destruction screen): the page and its buttons, the selection area,
    /// the filter menus of both, the card's simple detail, and the state of picking (a click or
    /// an upward swipe on a page card picks one copy, a click on a picked card puts one back).
    /// </summary>
    public abstract class CardSelectListUIBase : UIBase
    {
        /// <summary>The card dragging's state: whether cards in maintenance may be picked.</summary>
        public class CardDragState
        {
            public bool IsDraggableMaintenance { get; set; }
        }

        /// <summary>The selection area's editing state: its scroll view.</summary>
        public class EditState
        {
            private readonly UIScrollView _scrollView;

            public EditState(UIScrollView scrollView)
            {
                _scrollView = scrollView;
            }

            //! The selection area back at its start.
            public void ResetScroll()
            {
                if (_scrollView != null)
                {
                    _scrollView.ResetPosition();
                }
            }
        }

        private const float SWIPE_PICK_DISTANCE = 70f;

        [SerializeField] protected Transform _parentSelectionObj;
        [SerializeField] protected Transform m_parentPagingObj;
        [SerializeField] protected UITexture m_sleeveOriginal;
        [SerializeField] protected GameObject m_cardInfoOriginal;
        [SerializeField] protected UILabel _redetherNum;
        [SerializeField] protected FilterController _prefabFilter;
        [SerializeField] protected GameObject _hideFilter;
        [SerializeField] protected UIButton _btnNextPage;
        [SerializeField] protected UIButton _btnPrevPage;
        [SerializeField] protected UILabel _pageLabel;
        [SerializeField] protected UIScrollView _selectionScrollView;
        [SerializeField] protected GameObject _simpleDetailRoot;
        [SerializeField] protected UILabel _simpleDetailName;
        [SerializeField] protected UILabel _simpleDetailText;
        [SerializeField] protected string[] _effectAssetNames = new string[0];

        protected CardBundleControllerBase _cardBundle;
        protected FilterController _selectCardFilter;
        protected FilterController _pagingFilter;
        protected bool _isSelectableSpotCard = true;
        protected bool _enableSelectSameKindCardNum = true;
        protected List<string> _resourcePathList = new List<string>();
        protected readonly CardDragState _stateCardDrag = new CardDragState();
        protected EditState _stateEdit;
        protected IFormatBehavior _listFormatBehavior;
        private readonly List<GameObject> _effects = new List<GameObject>();

        public bool IsSetup { get; set; }
        public bool IsLoading { get; set; }
        //! The screen has slid in; pushes wait for it.
        public bool IsSlideEnd { get; protected set; }

        public CardSelectionList SelectionAreaList
        {
            get { return _cardBundle.SelectionAreaList; }
        }

        //! Whether an upward swipe on a basic card picks every copy held at once.
        public virtual bool IsEnableSwipeAutoSameBasicCardAdd()
        {
            return true;
        }

        /// <summary>The filter menus and page buttons of the format's list; onFinish when ready.</summary>
        protected void InitializeBase(Format format, Action onFinish)
        {
            _listFormatBehavior = FormatBehaviorManager.GetDefaultBehaviour(format);
            _selectCardFilter = CreateFilter();
            _pagingFilter = CreateFilter();
            _stateEdit = new EditState(_selectionScrollView);
            UIEventListener.Get(_btnNextPage.gameObject).onClick += g => ChangePage(1);
            UIEventListener.Get(_btnPrevPage.gameObject).onClick += g => ChangePage(-1);
            onFinish.Call();
        }

        private FilterController CreateFilter()
        {
            FilterController filter = UnityEngine.Object.Instantiate<FilterController>(_prefabFilter);
            filter.transform.parent = _hideFilter.transform;
            filter.Hide();
            return filter;
        }

        protected override void onOpen()
        {
            IsSlideEnd = false;
            base.onOpen();
        }

        protected override void onClose()
        {
            _effects.ForEach(UnityEngine.Object.Destroy);
            _effects.Clear();
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_resourcePathList);
            base.onClose();
        }

        //! The paths of the pick effects to load with the screen.
        protected List<string> GetEffectAssetPathList()
        {
            return _effectAssetNames.Select(name => Cute.Toolbox.ResourcesManager.GetAssetTypePath(name, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false)).ToList();
        }

        //! The pick effects made (hidden) from the loaded assets; onFinish when made.
        protected void SetupEffect(Action onFinish)
        {
            foreach (string name in _effectAssetNames)
            {
                GameObject prefab = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(name, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false);
                if (prefab != null)
                {
                    GameObject effect = NGUITools.AddChild(gameObject, prefab);
                    effect.SetActive(false);
                    _effects.Add(effect);
                }
            }
            onFinish.Call();
        }

        /// <summary>Picking starts: page and picked cards answer clicks, the page label and buttons follow the page.</summary>
        protected void SetupState()
        {
            for (int i = 0; i < _cardBundle.PagingList.CountKind; i++)
            {
                HookPagingCard(_cardBundle.PagingList.FindWithIndex(i));
            }
            _cardBundle.PagingList.OnCreateCard += HookPagingCard;
            _cardBundle.SelectionAreaList.OnCreateCard += card => UIEventListener.Get(card.CardObj).onClick = g => RemoveFromSelectionArea(card);
            _cardBundle.OnCreatePagingCard += UpdatePageState;
            UpdatePageState();
            IsSetup = false;
        }

        private void HookPagingCard(CardObject card)
        {
            UIEventListener listener = UIEventListener.Get(card.CardObj);
            listener.onClick = g => PickCard(card, false);
            listener.onDrag = (g, delta) =>
            {
                if (delta.y >= SWIPE_PICK_DISTANCE)
                {
                    PickCard(card, true);
                }
            };
            listener.onPress = (g, isPressed) =>
            {
                if (isPressed)
                {
                    ShowSimpleDetail(card.CardId);
                }
            };
        }

        private void PickCard(CardObject card, bool isSwipe)
        {
            if (IsSetup || IsLoading || (!_stateCardDrag.IsDraggableMaintenance && GameMgr.GetIns().GetDataMgr().IsMaintenanceCard(card.CardId)))
            {
                return;
            }
            CardParameter param = CardMaster.GetInstance(_listFormatBehavior.CardMasterId).GetCardParameterFromId(card.CardId);
            bool isAll = isSwipe && param != null && param.IsBasicCard && IsEnableSwipeAutoSameBasicCardAdd();
            while (InsertToSelectionArea(card) >= 0 && isAll)
            {
            }
        }

        private void UpdatePageState()
        {
            _pageLabel.text = (_cardBundle.CurrentPage + 1) + "/" + (_cardBundle.MaxPage + 1);
            _btnPrevPage.isEnabled = _cardBundle.CurrentPage > 0;
            _btnNextPage.isEnabled = _cardBundle.CurrentPage < _cardBundle.MaxPage;
        }

        private void ChangePage(int add)
        {
            int page = _cardBundle.CurrentPage + add;
            if (IsLoading || page < 0 || page > _cardBundle.MaxPage)
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
            _cardBundle.LoadPagingCard(page, true);
        }

        //! The simple detail (name and skill text of the card last touched) starts empty.
        protected void SetupSimpleDetail()
        {
            _simpleDetailName.text = string.Empty;
            _simpleDetailText.text = string.Empty;
        }

        private void ShowSimpleDetail(int cardId)
        {
            CardParameter param = CardMaster.GetInstance(_listFormatBehavior.CardMasterId).GetCardParameterFromId(cardId);
            if (param == null)
            {
                return;
            }
            _simpleDetailName.text = param.CardName;
            _simpleDetailText.text = param.SkillDescription;
            _simpleDetailRoot.SetActive(true);
        }

        protected void HideDetail()
        {
            _simpleDetailRoot.SetActive(false);
        }

        protected virtual void OnFinishFadeIn()
        {
            IsSlideEnd = true;
        }

        /// <summary>
        /// Opens a filter menu in a dialog; on closing, the page (its menu) or the selection area
        /// (its menu) is shown again through the choice.
        /// </summary>
        protected void ShowFilterMenu(FilterController filter, string title)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(title);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetObj(filter.gameObject);
            filter.Show();
            dialog.OnClose = () =>
            {
                filter.Hide();
                filter.transform.parent = _hideFilter.transform;
                if (filter == _pagingFilter)
                {
                    _cardBundle.FilterParameter = filter.GetFilterParameter(new UIBase_CardManager.FilterParameter());
                    FetchPagingCard();
                }
                else
                {
                    SelectionAreaList.ApplyFilter(filter.GetFilterParameter(new UIBase_CardManager.FilterParameter()));
                }
            };
        }

        public virtual int InsertToSelectionArea(CardObject card)
        {
            return _cardBundle.InsertToSelectionArea(card);
        }

        public virtual int RemoveFromSelectionArea(CardObject card)
        {
            // The page's card (when shown) gets its counts again; a picked card off the page has none to show.
            CardObject pagingCard = _cardBundle.PagingList.FindWithCardId(card.CardId);
            return _cardBundle.RemoveFromSelectionArea(pagingCard ?? new CardObject(card.CardId));
        }

        //! The page's cards show the counts held and picked again.
        protected virtual void AccordCardInfo()
        {
            _cardBundle.AccordCardInfo();
        }

        //! The page shown again from the filtered list (the current page, or the last one left).
        protected void FetchPagingCard()
        {
            _cardBundle.LoadPagingCard(_cardBundle.CurrentPage, true);
        }
    }
}
