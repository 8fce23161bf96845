using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// One side's mulligan: the first draw, the cards chosen to go back, and the swap. A swap puts
    /// the chosen cards back into the deck and draws as many; when the server has told the hand
    /// after the mulligan (SetMulliganAfterCardIndexList), exactly those cards are taken instead.
    /// </summary>
    public abstract class MulliganCtrlBase
    {
        protected readonly BattlePlayerBase _player;
        protected readonly MulliganInfoControl _mulliganInfo;
        protected List<BattleCardBase> _firstDrawList = new List<BattleCardBase>();
        protected readonly List<BattleCardBase> _abandonList = new List<BattleCardBase>();
        protected List<int> _mulliganAfterCardIndexList = new List<int>();
        protected MulliganViewBase _mulliganView;
        protected bool _isSetOnCard;
        /// <summary>Whether this side's cards are hidden (the opponent's, unless watched).</summary>
        protected bool _isHideCard;

        protected MulliganCtrlBase(BattlePlayerBase player, MulliganInfoControl mulliganInfo)
        {
            _player = player;
            _mulliganInfo = mulliganInfo;
        }

        public BattlePlayerBase Player { get { return _player; } }

        public List<BattleCardBase> AbandonList { get { return _abandonList; } }

        public IList<BattleCardBase> FirstDrawList { get { return _firstDrawList; } }

        public bool IsSubmitted { get; private set; }

        public MulliganInfoControl GetMulliganInfo()
        {
            return _mulliganInfo;
        }

        /// <summary>Fills the first hand (cards already in hand count) and remembers it.</summary>
        protected VfxBase DrawFirstMulliganCard()
        {
            int lack = BattlePlayerBase.FIRST_HAND_COUNT - _player.HandCardList.Count;
            if (lack > 0)
                _player.Draw(lack);
            _firstDrawList = _player.HandCardList.ToList();
            _player.CallOnMulliganStart(_firstDrawList.ToList());
            return NullVfx.GetInstance();
        }

        public virtual VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
        {
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            parent.Register(DrawFirstMulliganCard());
            if (_mulliganView != null)
                parent.Register(_mulliganView.SortFirstDrawsToKeepZone(_firstDrawList));
            parent.Register(InstantVfx.Create(() => _isSetOnCard = true));
            return parent;
        }

        /// <summary>Marks a first-draw card to go back (a card marked already stays marked).</summary>
        public void RegisterAbandonCard(BattleCardBase card)
        {
            if (card != null && !_abandonList.Contains(card) && _firstDrawList.Contains(card))
                _abandonList.Add(card);
        }

        public void UnregisterAbandonCard(BattleCardBase card)
        {
            _abandonList.Remove(card);
        }

        /// <summary>Marks or unmarks the card; true when it is now to go back.</summary>
        public bool ToggleAbandonCard(BattleCardBase card)
        {
            if (_abandonList.Contains(card))
            {
                UnregisterAbandonCard(card);
                return false;
            }
            RegisterAbandonCard(card);
            return _abandonList.Contains(card);
        }

        /// <summary>The cards to go back and their slots in the first draw, in the same order.</summary>
        public void GetAbandonCardList(BattleManagerBase battleMgr, ref List<BattleCardBase> cardList, ref List<int> indexList)
        {
            cardList = _abandonList.ToList();
            indexList = cardList.Select(c => _firstDrawList.IndexOf(c)).ToList();
        }

        public void SetMulliganAfterCardIndexList(List<int> list)
        {
            _mulliganAfterCardIndexList = list != null ? list.ToList() : new List<int>();
        }

        public int[] GetMulliganAfterCardIndexList()
        {
            return _mulliganAfterCardIndexList.ToArray();
        }

        public VfxBase MoveCardToStaticPosition(BattleCardBase card, int index, bool isAbandon)
        {
            if (_mulliganView == null)
                return NullVfx.GetInstance();
            return _mulliganView.MoveCardToStaticPosition(card, index, isAbandon);
        }

        /// <summary>Swaps the given cards and lays the new ones into the freed slots.</summary>
        public VfxBase SubmitMulliganVfx(List<BattleCardBase> changeCardList)
        {
            IsSubmitted = true;
            var oldList = (changeCardList ?? new List<BattleCardBase>()).Where(c => _player.HandCardList.Contains(c)).ToList();
            var newCards = _mulliganAfterCardIndexList.Count > 0 ? SwapByIndex(oldList) : SwapByDraw(oldList);

            // Each new card takes the slot of a card that went back, in order.
            var newList = new Dictionary<int, BattleCardBase>();
            for (int i = 0; i < newCards.Count && i < oldList.Count; i++)
            {
                int slot = _firstDrawList.IndexOf(oldList[i]);
                if (slot < 0)
                    continue;
                newList[slot] = newCards[i];
                _firstDrawList[slot] = newCards[i];
            }
            _abandonList.Clear();
            return _MulliganSwap(newList, oldList);
        }

        private List<BattleCardBase> SwapByDraw(List<BattleCardBase> oldList)
        {
            var before = _player.HandCardList.ToList();
            _player.Mulligan(oldList);
            return _player.HandCardList.Where(c => !before.Contains(c)).ToList();
        }

        /// <summary>The hand becomes the cards the server named: those not in hand come from the deck.</summary>
        private List<BattleCardBase> SwapByIndex(List<BattleCardBase> oldList)
        {
            // A hand card the server did not name goes back too (a watcher picks none itself).
            oldList.AddRange(_player.HandCardList.Where(c => !oldList.Contains(c) && !_mulliganAfterCardIndexList.Contains(c.Index)).ToList());
            var newCards = new List<BattleCardBase>();
            foreach (int cardIndex in _mulliganAfterCardIndexList)
            {
                // A card of the first hand is kept; one drawn since (a replay's recorded mulligan draw) is new, as one from the deck.
                if (_firstDrawList.Any(c => c.Index == cardIndex))
                    continue;
                var card = _player.DeckCardList.Concat(_player.HandCardList).FirstOrDefault(c => c.Index == cardIndex);
                if (card == null)
                    continue;
                if (_player.DeckCardList.Remove(card))
                    _player.MoveToHand(card);
                newCards.Add(card);
            }
            foreach (var card in oldList)
            {
                _player.HandCardList.Remove(card);
                card.Place = BattleCardBase.CardPlace.Deck;
                _player.DeckCardList.Add(card);
            }
            _player.ShuffleDeck();
            _player.CallRecordingMulligan(oldList, _mulliganAfterCardIndexList.ToArray());
            return newCards;
        }

        protected virtual VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
        {
            return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, true, true);
        }

        /// <summary>
        /// The cards that went back leave the zone; the new ones are shown (named when
        /// <paramref name="isOpen"/>, or where this side's cards are not hidden: a watched opponent's) and moved into their slots, with a card sound when asked.
        /// </summary>
        protected VfxBase _CardSwapAndMoveToStaticPositionVfx(IDictionary<int, BattleCardBase> newList,
            IList<BattleCardBase> oldList, bool isOpen, bool isPlaySe)
        {
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            parent.Register(InstantVfx.Create(() =>
            {
                foreach (var card in oldList)
                {
                    // A card drawn again before this effect plays (the opponent's, by its first turn's draw) stays shown.
                    if (card.IsInDeck && card.BattleCardView != null && card.BattleCardView.GameObject != null)
                        card.BattleCardView.GameObject.SetActive(false);
                }
            }));
            ParallelVfxPlayer move = ParallelVfxPlayer.Create();
            foreach (var pair in newList)
            {
                var card = pair.Value;
                move.Register(InstantVfx.Create(() =>
                {
                    if (card.BattleCardView != null && card.BattleCardView.GameObject != null)
                    {
                        // A card not open shows as the opponent's drawn cards do, without its name.
                        card.BattleCardView.GameObject.SetActive(true);
                        if (!isOpen && _isHideCard)
                            card.BattleCardView.CardTemplate.HideNameLabel();
                        else
                        {
                            // A card taken from the deck by its index was not drawn: shown open, it shows its attack and life as a drawn card does
                            // (the player's its cost too, as CreateDrawViewVfx shows a drawn one's).
                            card.BattleCardView.UpdateOffence(card.Atk);
                            card.BattleCardView.UpdateLife(card.Life);
                            if (_player.IsPlayer)
                                card.BattleCardView.UpdateCost(card.BattleCardView.GetUseCostList(card.Cost), true, false);
                        }
                    }
                }));
                move.Register(MoveCardToStaticPosition(card, pair.Key, false));
            }
            parent.Register(move);
            if (isPlaySe && newList.Count > 0 && !BattleManagerBase.GetIns().IsRecovery)
            {
                parent.Register(InstantVfx.Create(() =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
                }));
            }
            return parent;
        }
    }

    /// <summary>The player's side: cards are laid out face up in the player's keep zone.</summary>
    public class PlayerMulliganCtrl : MulliganCtrlBase
    {
        protected readonly IPlayerView _view;
        protected MulliganViewBase _playerMulliganView;

        public PlayerMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, IPlayerView view)
            : base(player, mulliganInfo)
        {
            _view = view;
            _playerMulliganView = new MulliganViewBase(mulliganInfo != null ? mulliganInfo.PlayerKeepZone : null, mulliganInfo);
            _mulliganView = _playerMulliganView;
        }

        public bool IsSetOnCard { get { return _isSetOnCard; } }
    }

    /// <summary>The opponent's side: its cards stay hidden unless told otherwise.</summary>
    public class OpponentMulliganCtrl : MulliganCtrlBase
    {
        protected readonly bool _isUseExchangeMark;

        public OpponentMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, bool isUseExchangeMark)
            : base(player, mulliganInfo)
        {
            _isHideCard = true;
            _isUseExchangeMark = isUseExchangeMark;
            _mulliganView = new MulliganViewBase(mulliganInfo != null ? mulliganInfo.OpponentKeepZone : null, mulliganInfo);
        }

        protected override VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
        {
            return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, !_isHideCard, true);
        }
    }

    public class NetworkPlayerMulliganCtrl : PlayerMulliganCtrl
    {
        public NetworkPlayerMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, IPlayerView view)
            : base(player, mulliganInfo, view)
        {
        }
    }

    public class NetworkOpponentMulliganCtrl : OpponentMulliganCtrl
    {
        public NetworkOpponentMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, bool isUseExchangeMark)
            : base(player, mulliganInfo, isUseExchangeMark)
        {
        }
    }
}
