using System.Collections.Generic;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
    /// <summary>
    /// The deck editor: the deck's cards against the cards the player owns, adding and taking out
    /// copies within the format's rules, naming the deck and saving it to the server.
    /// </summary>
    public class DeckCardEditUI : UIBase
    {
        //! The held cards' page: two lines of eight cards, as the card list lays a page (CardSelectListUI_Positioning), above the deck's cards.
        private const int PAGE_COLUMN_NUM = 8;
        private static readonly Vector2 PAGE_CELL_SIZE = new Vector2(150f, 210f);
        private const float PAGE_TOP = 255f;
        //! The deck's kinds under the page: lines of ten plates, as many lines as the deck's kinds fill.
        private const int SELECTION_COLUMN_NUM = 10;
        private static readonly Vector2 SELECTION_CELL_SIZE = new Vector2(120f, 60f);
        private const float SELECTION_TOP = -90f;
        //! A drag across a card of at least this much in a frame turns the page, as the card list's flicker.
        private const float PAGE_DRAG_DISTANCE = 70f;

        private static DeckData _editDeck;
        private static ConventionDeckList _editConventionDeckList;
        private static DeckData _buildDeckSource;
        private static string _buildDeckName;

        [SerializeField] private UILabel _deckNameLabel;
        [SerializeField] private UILabel _cardNumLabel;
        [SerializeField] private UIButton _saveButton;
        [SerializeField] private SubClassSelectDialog _prefabClassSelectDialog;
        [SerializeField] private Transform _parentPagingObj;
        //! The deck's cards, one plate a kind with its copies; a click takes a copy out.
        [SerializeField] private Transform _parentSelectionObj;
        //! The filter menu of the cards shown, opened by the filter button.
        [SerializeField] private FilterController _prefabFilter;
        [SerializeField] private UIButton _btnFilter;

        private FilterController _filter;
        //! The page of held cards shown (0 the first), and whether the finger now down has turned it already.
        private int _page;
        private bool _isPageTurned;

        private CardBundleController _bundle;
        private string _deckName;
        private TopBar _topBar;

        /// <summary>A free or rank match's deck choice brought the player here: the save goes back to it.</summary>
        public bool IsBattleRetry { get; set; }

        public CardBundleController Bundle
        {
            get { return _bundle; }
        }

        public string DeckName
        {
            get { return _deckName; }
            set
            {
                _deckName = value;
                SetLabel(_deckNameLabel, value);
            }
        }

        /// <summary>The deck the editor opens next (and the convention's pool, for convention decks).</summary>
        public static void SetDeckEditParameter(DeckData deck, ConventionDeckList conventionDeckList = null)
        {
            _editDeck = deck;
            _editConventionDeckList = conventionDeckList;
            _buildDeckSource = null;
            _buildDeckName = null;
        }

        /// <summary>
        /// The editor opens a bought build deck: the new deck takes the build deck's cards and
        /// name.
        /// </summary>
        public static void SetBuildDeckEditParameter(DeckData buildDeck, string deckName, DeckData editDeck)
        {
            _editDeck = editDeck;
            _editConventionDeckList = null;
            _buildDeckSource = buildDeck;
            _buildDeckName = deckName;
        }

        public static void SendConfigUpdateFoilPreferred(bool isFoilPreferred)
        {
            var task = new ConfigUpdateFoilPreferredTask();
            task.SetParameter(isFoilPreferred);
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null));
        }

        public static void SendConfigUpdatePrizePreferred(bool isPrizePreferred)
        {
            var task = new ConfigUpdatePrizePreferredTask();
            task.SetParameter(isPrizePreferred);
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null));
        }

        protected override void onOpen()
        {
            base.onOpen();
            if (_editDeck == null)
            {
                return;
            }
            if (_buildDeckSource != null)
            {
                _editDeck.SetCardIdList(_buildDeckSource.GetCardIdList());
                _editDeck.SetDeckClassID(_buildDeckSource.GetDeckClassID());
                _editDeck.SetDeckName(_buildDeckName);
            }
            IFormatBehavior behavior = FormatBehaviorManager.Create(_editDeck.Format, _editConventionDeckList);
            _bundle = new CardBundleController(_editDeck, behavior);
            _page = 0;
            _filter = Instantiate(_prefabFilter);
            _filter.transform.parent = transform;
            _filter.Initialize(behavior);
            _filter.InitializeFilterForAllCardList(null);
            _filter.Hide();
            _filter.OnValidate += ShowCards;
            _topBar = _topBar ?? UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("MyPage_0014"), UIManager.ViewScene.DeckList);
            DeckName = string.IsNullOrEmpty(_editDeck.GetDeckName()) ? CreateDefaultDeckName() : _editDeck.GetDeckName();
            UpdateCardNum();
            if (_saveButton != null)
            {
                _saveButton.onClick.Clear();
                _saveButton.onClick.Add(new EventDelegate(OnPushSave));
            }
            UIManager.GetInstance().OnReadyViewScene();
            // A new deck takes its class first (the class picker leaves out none); then the cards held of its class and the neutral ones are shown, a click adding a copy.
            if (_editDeck.GetDeckClassID() == (int)CardBasePrm.ClanType.ALL && _bundle.TotalCardNum == 0)
            {
                SubClassSelectDialog.Create(_editDeck, _prefabClassSelectDialog, new List<int>(), OnSelectClass);
            }
            else
            {
                ShowCards();
            }
        }

        private void OnSelectClass(int classId)
        {
            _editDeck.SetDeckClassID(classId);
            DeckName = CreateDefaultDeckName();
            ShowCards();
        }

        private string CreateDefaultDeckName()
        {
            return DeckUtil.CreateDefaultDeckName(new ClassSet((CardBasePrm.ClanType)_editDeck.GetDeckClassID(), (CardBasePrm.ClanType)_editDeck.GetDeckSubClassID()), _bundle.FormatBehavior.UseSubClass, new List<string>(), _editDeck.Format, null);
        }

        //! The filter button: the filter menu over the editor; its choice shows at once.
        public void OnBtnFilter()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(Data.SystemText.Get("Card_0021"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetObj(_filter.gameObject);
            _filter.Show();
            dialog.OnClose = () =>
            {
                _filter.Hide();
                _filter.transform.parent = transform;
            };
        }

        //! The held cards of the deck's class and the neutral ones, a page of them (CardBundleControllerBase.PAGE_CARD_NUM) at a time; a drag across a card turns the page.
        private void ShowCards()
        {
            foreach (Transform old in _parentPagingObj)
            {
                Destroy(old.gameObject);
            }
            var creator = new CardCreator();
            CardMaster master = CardMaster.GetInstance(_bundle.FormatBehavior.CardMasterId);
            var held = _filter.GetFilterParameter(new UIBase_CardManager.FilterParameter { Own = 1 });
            var ids = new List<int>();
            foreach (int id in UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(held, _bundle.FormatBehavior, null, true, false))
            {
                CardBasePrm.ClanType clan = master.GetCardParameterFromId(id).Clan;
                if (clan == CardBasePrm.ClanType.ALL || (int)clan == _editDeck.GetDeckClassID())
                {
                    ids.Add(id);
                }
            }
            _page = Mathf.Clamp(_page, 0, Mathf.Max(0, (ids.Count - 1) / CardBundleControllerBase.PAGE_CARD_NUM));
            for (int i = 0; i < CardBundleControllerBase.PAGE_CARD_NUM && _page * CardBundleControllerBase.PAGE_CARD_NUM + i < ids.Count; i++)
            {
                int id = ids[_page * CardBundleControllerBase.PAGE_CARD_NUM + i];
                GameObject plate = creator.Create(id, _parentPagingObj, _bundle.FormatBehavior.CardMasterId);
                plate.transform.localPosition = CellPosition(i, PAGE_COLUMN_NUM, PAGE_CELL_SIZE, PAGE_TOP);
                plate.GetComponent<CardListTemplate>().SetNum(_bundle.FormatBehavior.GetPossessionCardNum(id, true));
                UIEventListener listener = UIEventListener.Get(plate);
                listener.onClick = g => AddCard(id);
                listener.onPress = (g, isPressed) => _isPageTurned = _isPageTurned && !isPressed;
                listener.onDrag = (g, delta) => TurnPage(delta, ids.Count);
            }
            ShowDeckCards();
        }

        //! A leftward drag shows the next page, a rightward one the page before; once a drag.
        private void TurnPage(Vector2 delta, int cardNum)
        {
            int page = _page + (delta.x <= -PAGE_DRAG_DISTANCE ? 1 : delta.x >= PAGE_DRAG_DISTANCE ? -1 : 0);
            if (_isPageTurned || page == _page || page < 0 || page * CardBundleControllerBase.PAGE_CARD_NUM >= cardNum)
            {
                return;
            }
            _isPageTurned = true;
            _page = page;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
            ShowCards();
        }

        //! The place of the index-th cell of a grid centred across the editor, its first line at top.
        private static Vector3 CellPosition(int index, int columnNum, Vector2 cellSize, float top)
        {
            return new Vector3((index % columnNum - (columnNum - 1) * 0.5f) * cellSize.x, top - index / columnNum * cellSize.y, 0f);
        }

        //! The deck's kinds in the selection area, each with its copies in the deck.
        private void ShowDeckCards()
        {
            foreach (Transform old in _parentSelectionObj)
            {
                Destroy(old.gameObject);
            }
            var creator = new CardCreator();
            int index = 0;
            foreach (KeyValuePair<int, int> card in _bundle.CloneCardNumDict())
            {
                int id = card.Key;
                GameObject plate = creator.Create(id, _parentSelectionObj, _bundle.FormatBehavior.CardMasterId);
                plate.transform.localPosition = CellPosition(index++, SELECTION_COLUMN_NUM, SELECTION_CELL_SIZE, SELECTION_TOP);
                plate.GetComponent<CardListTemplate>().SetNum(card.Value);
                UIEventListener.Get(plate).onClick = g => RemoveCard(id);
            }
        }

        public int AddCard(int cardId)
        {
            int cardNum = _bundle.InsertToSelectionArea(new CardObject(cardId));
            UpdateCardNum();
            ShowDeckCards();
            return cardNum;
        }

        public int RemoveCard(int cardId)
        {
            int cardNum = _bundle.RemoveFromSelectionArea(new CardObject(cardId));
            UpdateCardNum();
            ShowDeckCards();
            return cardNum;
        }

        public void OnPushSave()
        {
            if (_bundle == null || !_bundle.IsSavable)
            {
                return;
            }
            StartCoroutine(_bundle.Save(_deckName, OnSaved));
        }

        private void OnSaved(bool isSuccess)
        {
            if (!isSuccess)
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            if (IsBattleRetry)
            {
                // A battle retry goes back to the match's deck choice (free or rank match, as it came) on the battle page.
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, new UIManager.ChangeViewSceneParam { MyPageMenuIndex = MyPageMenu.BATTLE_INDEX, IsCutCardMotion = true, OnFinishChangeView = () => MyPageMenu.Instance.BattleMenu.ShowMatchDeckSelect(_editDeck.Format, GameMgr.GetIns().GetDataMgr().m_BattleType) });
                return;
            }
            DeckListUI.ChangeSceneToDeckList(_editDeck.Format);
        }

        private void UpdateCardNum()
        {
            if (_bundle == null)
            {
                return;
            }
            SetLabel(_cardNumLabel, _bundle.TotalCardNum + "/" + _bundle.FormatBehavior.DeckCardNumMax);
            if (_saveButton != null)
            {
                _saveButton.isEnabled = _bundle.IsSavable;
            }
        }

        private static void SetLabel(UILabel label, string text)
        {
            if (label != null)
            {
                label.text = text ?? string.Empty;
            }
        }
    }
}
