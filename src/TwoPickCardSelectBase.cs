using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// The card picking of a two-pick draft (arena, colosseum, competition, room): each turn two
/// sets of two cards are offered, one on the left and one on the right; the player takes one
/// set, the choice goes to the server (ConnectTask), and the server's answer ("returnPost")
/// brings the next turn's sets or completes the deck. Each mode says where its class, deck and
/// offered sets are and what picking sends.
/// </summary>
public abstract class TwoPickCardSelectBase : MonoBehaviour
{
    public enum PICK_SIDE
    {
        LEFT,
        RIGHT,
    }

    [SerializeField] private UILabel _deckTypeNameLabel = null;
    [SerializeField] private UILabel _pickCountLabel = null;
    [SerializeField] private GameObject _titleObject = null;
    [SerializeField] private UIButton _leftButton = null;
    [SerializeField] private UIButton _rightButton = null;

    private bool _isWaitingAnswer;

    //! The card info block beside the sets: the cost curve of the cards picked so far.
    [SerializeField] protected TwoPickCardSelectView _viewData = null;
    //! Followers, spells and amulets among the cards picked so far.
    protected int _followerNum;
    protected int _spellNum;
    protected int _amuletNum;

    public UICardList UiCardList { get; set; }
    public CardDetailUI UiCardDetail { get; set; }

    public bool IsTitleEnable { get; set; } = true;
    public bool IsButtonEnable { get; set; } = true;

    //! Set once the first sets of the draft have been shown.
    public bool IsFirstCardDisp { get; private set; }

    //! The two sets offered now: left first.
    public List<CandidateCard> CurrentCandidates { get; private set; } = new List<CandidateCard>();

    protected abstract CardBasePrm.ClanType GetSelectedClassId();
    protected abstract int GetSelectedSkinId();
    protected abstract Deck GetDeckInfo();
    protected abstract CandidateCardInfo GetCardInfo();
    protected abstract void CardSelectEndAction();
    protected abstract void ConnectTask(int selectedCardId);

    protected virtual void Awake()
    {
        _leftButton.onClick.Add(new EventDelegate(() => NextCardSelect(PICK_SIDE.LEFT)));
        _rightButton.onClick.Add(new EventDelegate(() => NextCardSelect(PICK_SIDE.RIGHT)));
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void StartDestory()
    {
        Destroy(gameObject);
    }

    /// <summary>Starts (or resumes) the draft with the sets the mode holds now.</summary>
    public void Init()
    {
        _isWaitingAnswer = false;
        ShowCandidates();
    }

    public void SetDeckTypeName(string deckTypeName)
    {
        _deckTypeNameLabel.text = deckTypeName;
    }

    /// <summary>Takes the set on the given side and sends the choice.</summary>
    public void NextCardSelect(PICK_SIDE side)
    {
        if (_isWaitingAnswer || CurrentCandidates.Count <= (int)side)
        {
            return;
        }
        _isWaitingAnswer = true;
        ConnectTask(CurrentCandidates[(int)side].id);
    }

    /// <summary>The server answered the choice: the deck is complete or the next sets are shown.</summary>
    public void returnPost()
    {
        _isWaitingAnswer = false;
        Deck deck = GetDeckInfo();
        if (deck != null && deck.isSelectCompleted)
        {
            _pickCountLabel.text = string.Format("{0}/{1}", deck.cardIds.Length, Deck.DECK_CARD_NUM);
            CurrentCandidates = new List<CandidateCard>();
            _leftButton.gameObject.SetActive(false);
            _rightButton.gameObject.SetActive(false);
            ShowCandidateCards();
            SetUiCardList();
            CardSelectEndAction();
            return;
        }
        ShowCandidates();
    }

    /// <summary>The sets of the lowest turn the server still offers.</summary>
    private void ShowCandidates()
    {
        CandidateCardInfo info = GetCardInfo();
        CurrentCandidates = info == null || info.candidateCards == null || info.candidateCards.Count == 0
            ? new List<CandidateCard>()
            : info.candidateCards.Where(c => c.turn == info.candidateCards.Min(m => m.turn)).OrderBy(c => c.id).Take(2).ToList();
        Deck deck = GetDeckInfo();
        int picked = deck == null ? 0 : deck.cardIds.Length;
        _pickCountLabel.text = string.Format("{0}/{1}", picked, Deck.DECK_CARD_NUM);
        CountCardTypes(deck == null ? new int[0] : deck.cardIds);
        _titleObject.SetActive(IsTitleEnable);
        _leftButton.gameObject.SetActive(IsButtonEnable && CurrentCandidates.Count > 0);
        _rightButton.gameObject.SetActive(IsButtonEnable && CurrentCandidates.Count > 1);
        IsFirstCardDisp = IsFirstCardDisp || CurrentCandidates.Count > 0;
        ShowCandidateCards();
        SetUiCardList();
    }

    /// <summary>
    /// The offered cards in the card places, two a set (left set first): each place holds its
    /// card (named by its id), a card plate as a card list makes it (CardCreator.SetCard), whose tap
    /// opens its detail.
    /// </summary>
    private void ShowCandidateCards()
    {
        if (_viewData == null)
        {
            return;
        }
        for (int i = 0; i < _viewData.CardContainer.Length; i++)
        {
            GameObject place = _viewData.CardContainer[i];
            for (int c = place.transform.childCount - 1; c >= 0; c--)
            {
                Destroy(place.transform.GetChild(c).gameObject);
            }
            int set = i / 2;
            if (set >= CurrentCandidates.Count)
            {
                continue;
            }
            int cardId = i % 2 == 0 ? CurrentCandidates[set].cardId1 : CurrentCandidates[set].cardId2;
            GameObject card = NGUITools.AddChild(place);
            card.name = cardId.ToString();
            new CardCreator().SetCard(card.AddComponent<CardListTemplate>(), cardId);
            // A tap on the card opens it in the draft's card detail, as a card list's card does.
            UIEventListener.Get(card).onClick = go => UiCardDetail.OnPushCardDetailOn(go);
        }
    }

    private void CountCardTypes(int[] cardIds)
    {
        _followerNum = 0;
        _spellNum = 0;
        _amuletNum = 0;
        CardMaster master = CardMaster.GetInstance();
        foreach (int cardId in cardIds)
        {
            CardParameter param = master.GetCardParameterFromId(cardId);
            _followerNum += param != null && param.IsFollower ? 1 : 0;
            _spellNum += param != null && param.IsSpell ? 1 : 0;
            _amuletNum += param != null && param.IsAmulet ? 1 : 0;
        }
        if (_viewData != null && _viewData.CostCurveClass != null)
        {
            _viewData.CostCurveClass.Refresh(cardIds);
        }
    }

    /// <summary>The deck so far, in the deck view, with the class and leader of the draft.</summary>
    protected void SetUiCardList()
    {
        Deck deck = GetDeckInfo();
        if (UiCardList == null || deck == null)
        {
            return;
        }
        var deckData = new DeckData(Format.None);
        deckData.SetDeckClassID((int)GetSelectedClassId());
        deckData.SetSkinId(GetSelectedSkinId());
        deckData.SetCardIdList(deck.cardIds);
        UiCardList.SetDeck(deckData, null, true);
    }

    //! Drops what the deck view shows and the offered sets.
    public void RemoveData()
    {
        if (UiCardList != null)
        {
            UiCardList.RemoveData();
        }
        CurrentCandidates = new List<CandidateCard>();
    }
}
