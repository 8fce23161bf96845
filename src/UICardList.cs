using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;

/// <summary>
/// The deck view: a deck's cards as a list of card plates with the deck's name, class, format
/// icon and card count, the card detail that a plate opens, and up to three buttons (blue, red,
/// share) that the screen showing the deck fills. It also tells how many of the deck's cards the
/// player lacks and the red ether that making them costs.
/// </summary>
public class UICardList : MonoBehaviour
{
    [SerializeField] private UIScrollView _scrollView = null;
    [SerializeField] private UIGrid _cardRoot = null;
    [SerializeField] private GameObject _cardPlatePrefab = null;
    [SerializeField] private UILabel _deckNameLabel = null;
    [SerializeField] private UILabel _classNameLabel = null;
    [SerializeField] private UILabel _cardNumLabel = null;
    [SerializeField] private UISprite _formatIcon = null;
    [SerializeField] private UITexture _qrSmallTexture = null;
    [SerializeField] private UIButton _blueButton = null;
    [SerializeField] private UILabel _blueButtonLabel = null;
    [SerializeField] private UIButton _redButton = null;
    [SerializeField] private UILabel _redButtonLabel = null;
    [SerializeField] private UIButton _shareButton = null;
    [SerializeField] private UIButton _closeButton = null;
    [SerializeField] private GameObject _deckIntroductionObj = null;
    [SerializeField] private GameObject _shortageRoot = null;
    [SerializeField] private UILabel _shortageRedEtherLabel = null;
    [SerializeField] private GameObject _avatarFormatRoot = null;
    [SerializeField] private UIPanel _panel = null;

    private Action _onClose;
    private bool _isUseSort;
    private int _maxCardNum = 30;
    private ConventionDeckList _conventionDeckList;
    private Format _format = Format.None;
    private readonly List<GameObject> _cardPlates = new List<GameObject>();
    private Camera _camera;

    //! False while the screen is loading the cards of the deck to show.
    public bool _loadingEnd = true;

    public CardDetailUI CardDetail { get; private set; }
    public Action OnCardDetailOpen { get; set; }
    public Action OnCardDetailClose { get; set; }

    public DeckData Deck { get; private set; }
    public CardBasePrm.ClanType? Clan { get; private set; }
    public ClassSet ClassSet { get; private set; }
    public bool IsTwoPick { get; private set; }

    //! A convention deck shows its introduction without the player's shortage.
    //! It can also be marked so (a convention deck's introduction shown without its list).
    public bool IsConventionDeckIntroduction { get { return _conventionDeckList != null || _isConventionDeckIntroduction; } set { _isConventionDeckIntroduction = value; } }
    private bool _isConventionDeckIntroduction;

    //! Rotation decks of the "my rotation" kind show which sets they use.
    //! Setting it false hides that display for whatever deck is shown.
    public bool IsEnableMyRotationDisplay { get { return _isMyRotationDisplayAllowed && Deck != null && !string.IsNullOrEmpty(Deck.MyRotationId); } set { _isMyRotationDisplayAllowed = value; } }
    private bool _isMyRotationDisplayAllowed = true;

    //! The lack of cards is shown for the player's own decks of the player's own cards.
    public bool IsEnableShortageCardVisible { get { return Deck != null && !IsTwoPick && !IsConventionDeckIntroduction && ShortageCardNum > 0; } }

    public int ShortageCardNum { get; private set; }
    public int ShortageRedEther { get; private set; }

    public void Init(GameObject parent, CardDetailUI cardDetail, string deckName, Action onClose, string layerName,
        bool isUseSort = true, CardBasePrm.ClanType? clan = null, int max_num = FormatBehaviorManager.NORAML_MAX, int baseFont = 0)
    {
        if (parent != null)
        {
            transform.parent = parent.transform;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }
        CardDetail = cardDetail;
        _onClose = onClose;
        _isUseSort = isUseSort;
        _maxCardNum = max_num;
        SetClan(clan);
        if (!string.IsNullOrEmpty(layerName))
        {
            gameObject.SetLayer(LayerMask.NameToLayer(layerName), true);
        }
        SetDeckName(deckName ?? "");
        _closeButton.onClick.Clear();
        _closeButton.onClick.Add(new EventDelegate(() => _onClose.Call()));
        SetEnableBlueButton(false, "", null);
        SetEnableRedButton(false);
        SetShareButtonUse(false);
    }

    public void SetCamera(Camera camera)
    {
        _camera = camera;
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Shows a deck: its name, class and cards (same cards together, in id order when sorted).
    /// </summary>
    public void SetDeck(DeckData deck, ConventionDeckList conventionDeckList = null, bool isTwoPick = false)
    {
        Deck = deck;
        _conventionDeckList = conventionDeckList;
        IsTwoPick = isTwoPick;
        _format = deck.DeckFormat;
        SetDeckName(deck.GetDeckName());
        if (Clan == null)
        {
            SetClan((CardBasePrm.ClanType)deck.GetDeckClassID());
        }
        ClearCardPlates();
        List<int> cardIds = deck.GetCardIdList();
        IEnumerable<IGrouping<int, int>> groups = cardIds.GroupBy(id => id);
        if (_isUseSort)
        {
            groups = groups.OrderBy(g => g.Key);
        }
        foreach (var group in groups)
        {
            AddCardPlate(group.Key, group.Count());
        }
        _cardNumLabel.text = string.Format("{0}/{1}", cardIds.Count, _maxCardNum);
        UpdateShortageRedEther();
        _isScrollToTop = true;
    }

    public void SetFormat(Format format, ConventionDeckList conventionDeckList = null)
    {
        _format = format;
        _conventionDeckList = conventionDeckList;
        IFormatBehavior behavior = FormatBehaviorManager.Create(format, conventionDeckList);
        SetFormatIcon(behavior.SmallIconSpriteName);
    }

    public void SetFormatIcon(string spriteName)
    {
        _formatIcon.gameObject.SetActive(!string.IsNullOrEmpty(spriteName));
        _formatIcon.spriteName = spriteName;
    }

    public void SetDeckName(string deckName)
    {
        _deckNameLabel.text = deckName;
    }

    public void SetClassName(string className)
    {
        _classNameLabel.text = className;
    }

    //! A chaos two-pick deck is named after its chaos leader.
    public void SetChaosDeckName(string deckName)
    {
        SetDeckName(deckName);
        SetLabelPositionToNoDeckName();
    }

    /// <summary>Without a deck name the class name moves up to the name's line.</summary>
    public void SetLabelPositionToNoDeckName()
    {
        _classNameLabel.transform.localPosition = _deckNameLabel.transform.localPosition;
        _deckNameLabel.gameObject.SetActive(false);
    }

    //! The class shows its name (a chaos deck's name is set after it, SetClassName).
    public void SetClan(CardBasePrm.ClanType? clan)
    {
        Clan = clan;
        _classNameLabel.text = clan.HasValue ? GameMgr.GetIns().GetDataMgr().GetClanNameByKey((int)clan.Value) : string.Empty;
    }

    public void SetClassSet(ClassSet classSet)
    {
        ClassSet = classSet;
        SetClan(classSet.MainClass);
    }

    public void SetMaxCardNum(int maxCardNum)
    {
        _maxCardNum = maxCardNum;
        if (Deck != null)
        {
            _cardNumLabel.text = string.Format("{0}/{1}", Deck.GetCardIdList().Count, _maxCardNum);
        }
    }

    /// <summary>The small QR code shows for formats that can share decks by code.</summary>
    public void SetQRSmallTexture()
    {
        bool canShow = Deck != null && !IsTwoPick && FormatBehaviorManager.Create(_format, _conventionDeckList).CanShowQRCode;
        _qrSmallTexture.gameObject.SetActive(canShow);
    }

    public void UpdataAvatarFormatDisplay(bool isAvatar, DeckData deck)
    {
        _avatarFormatRoot.SetActive(isAvatar && deck != null);
    }

    public void SetActiveDeckIntroductionObj(bool isActive)
    {
        _deckIntroductionObj.SetActive(isActive);
    }

    public void SetShortageCardVisible(bool isVisible)
    {
        _shortageRoot.SetActive(isVisible);
    }

    /// <summary>
    /// Counts the deck's cards the player lacks in the deck's format and the red ether that
    /// creating them takes.
    /// </summary>
    public void UpdateShortageRedEther()
    {
        ShortageCardNum = 0;
        ShortageRedEther = 0;
        if (Deck != null)
        {
            IFormatBehavior behavior = FormatBehaviorManager.Create(_format, _conventionDeckList);
            foreach (var group in Deck.GetCardIdList().GroupBy(id => id))
            {
                int lack = group.Count() - behavior.GetPossessionCardNum(group.Key, true);
                if (lack <= 0)
                {
                    continue;
                }
                ShortageCardNum += lack;
                CardParameter card = CardMaster.GetInstance().GetCardParameterFromId(group.Key);
                if (card != null)
                {
                    ShortageRedEther += card.UseRedEther * lack;
                }
            }
        }
        _shortageRedEtherLabel.text = ShortageRedEther.ToString();
    }

    public void SetEnableBlueButton(bool isEnable, string text, Action onClick)
    {
        _blueButton.gameObject.SetActive(isEnable);
        _blueButtonLabel.text = text;
        _blueButton.onClick.Clear();
        if (onClick != null)
        {
            _blueButton.onClick.Add(new EventDelegate(() => onClick()));
        }
    }

    public void SetEnableRedButton(bool isEnable)
    {
        _redButton.gameObject.SetActive(isEnable);
    }

    public void SetRedButtonOnClickCallBack(string text, Action onClick)
    {
        _redButtonLabel.text = text;
        _redButton.onClick.Clear();
        _redButton.onClick.Add(new EventDelegate(() => onClick.Call()));
    }

    public void SetShareButtonUse(bool isUse)
    {
        _shareButton.gameObject.SetActive(isUse);
    }

    public void SetPanelDepthOffset(int offset)
    {
        _panel.depth += offset;
    }

    public void SetPanelSortOrder(int sortOrder)
    {
        _panel.sortingOrder = sortOrder;
    }

    /// <summary>The card images of the given cards, to load before the deck is shown.</summary>
    public List<string> GetLoadFileList(IEnumerable<int> cardIdList)
    {
        return cardIdList.Distinct()
            .Select(id => Cute.Toolbox.ResourcesManager.GetAssetTypePath(id.ToString(), Cute.ResourcesManager.AssetLoadPathType.CardMenu))
            .ToList();
    }

    /// <summary>Drops the shown deck, its class and its card plates (the next deck shown gives its own class).</summary>
    public void RemoveData()
    {
        ClearCardPlates();
        Deck = null;
        Clan = null;
        _conventionDeckList = null;
        _isConventionDeckIntroduction = false;
        _isMyRotationDisplayAllowed = true;
        ShortageCardNum = 0;
        ShortageRedEther = 0;
    }

    //! The plate's card (its CharIdx) opens in the detail, as a card tapped in other lists does; its close calls OnCardDetailClose.
    private void OpenCardDetail(GameObject plate)
    {
        if (CardDetail == null)
        {
            return;
        }
        CardDetail.OnClose = OnCardDetailClose;
        CardDetail.OnPushCardDetailOn(plate);
        if (CardDetail.GetIsDetailOn())
        {
            OnCardDetailOpen.Call();
        }
    }

    private GameObject AddCardPlate(int cardId, int count)
    {
        GameObject plate = NGUITools.AddChild(_cardRoot.gameObject, _cardPlatePrefab);
        plate.name = cardId.ToString();
        SetPlateCount(plate, count);
        // The plate shows its card's values with its count, as the card list's plates (CardCreator).
        new CardCreator().SetCard(plate.GetComponent<CardListTemplate>(), cardId);
        UIEventListener.Get(plate).onClick = OpenCardDetail;
        _cardPlates.Add(plate);
        _cardRoot.Reposition();
        return plate;
    }

    private static void SetPlateCount(GameObject plate, int count)
    {
        // The plate is the list item whose count the card detail shows; its _numLabel shows the count.
        NGUITools.AddMissingComponent<CardListTemplate>(plate).SetNum(count);
    }

    //! What a deck code of the shown deck is made as (two-pick decks name their own kinds).
    public GenerateDeckCodeTask.SubmitDeckType SubmitDeckType { get; set; }

    private readonly Dictionary<int, int> _scrollItemCounts = new Dictionary<int, int>();

    /// <summary>
    /// Adds one card to the list as a screen builds it card by card (a two-pick deck): a copy of
    /// a card already listed raises its plate's count, another card gets a plate below the last.
    /// </summary>
    public void addScrollItem(int cardId)
    {
        int count;
        _scrollItemCounts.TryGetValue(cardId, out count);
        _scrollItemCounts[cardId] = ++count;
        GameObject plate = _cardPlates.Find(p => p.name == cardId.ToString());
        if (plate == null)
        {
            AddCardPlate(cardId, count);
        }
        else
        {
            SetPlateCount(plate, count);
        }
        _cardNumLabel.text = string.Format("{0}/{1}", _scrollItemCounts.Values.Sum(), _maxCardNum);
    }

    /// <summary>After the list is put under another screen, its widgets anchor to that screen's root.</summary>
    public void ReSearchUIRoot()
    {
        foreach (UIRect rect in GetComponentsInChildren<UIRect>(true))
        {
            rect.ResetAndUpdateAnchors();
        }
    }

    /// <summary>Scrolls the card list back to its first card.</summary>
    public void ResetScroll()
    {
        _scrollView.ResetPosition();
    }

    //! A deck set shows from its first card once its view is shown (a reused view, set while hidden, keeps no scroll of the deck before).
    private bool _isScrollToTop;

    private void LateUpdate()
    {
        if (_isScrollToTop && NGUITools.GetActive(_scrollView))
        {
            _isScrollToTop = false;
            ResetScroll();
        }
    }

    private void ClearCardPlates()
    {
        _scrollItemCounts.Clear();
        foreach (var plate in _cardPlates)
        {
            plate.transform.parent = null;
            Destroy(plate);
        }
        _cardPlates.Clear();
    }
    public void SetCameraEnable(bool enable)
    {
        if (_camera != null)
        {
            _camera.enabled = enable;
        }
    }

    public bool IsDeckNull()
    {
        return Deck == null;
    }

    //! The cards of the deck shown.
    public int getCardNum()
    {
        return Deck == null ? 0 : Deck.GetCardIdList().Count;
    }

    //! A deck of a sub class format shows its code only once both classes are chosen.
    public bool CanShowQRCodeUseSubclass()
    {
        return ClassSet != null && ClassSet.SubClass != CardBasePrm.ClanType.ALL;
    }

    //! Every card of the deck is one its format allows.
    public bool IsAllCardCorrectMyRotation()
    {
        CardMaster master = CardMaster.GetInstance();
        return Deck.GetCardIdList().All(id => master.GetCardParameterFromId(id) != null && master.GetCardParameterFromId(id).IsAvailableFormat(Deck.Format));
    }
}
