global using BattlePlayerBase = Wizard.Battle.Player.BattlePlayerBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player
{
    /// <summary>
    /// One side of a battle and its rules: the class (leader) card, the deck, hand, cards in play
    /// and the cemetery, play points (PP) and evolution points (EP), drawing, playing a card for
    /// its cost, attacking, evolving, and turn start and end. Skills are activated through the
    /// battle's SkillProcessor at their timings.
    /// </summary>
    public partial class BattlePlayerBase : IBattlePlayerReadOnlyInfo
    {
        public const int CLASS_LIFE = 20;
        public const int HAND_MAX = 9;
        public const int INPLAY_MAX = 5;
        public const int PP_MAX = 10;
        public const int FIRST_HAND_COUNT = 3;

        /// <summary>
        /// What CardManagement does to a card.
        /// </summary>
        public enum CARD_MANAGEMENT
        {
            DESTROY,
            BANISH,
            SUMMON,
            RETURN,
            DRAW,
        }

        /// <summary>
        /// Cards a skill puts into play.
        /// </summary>
        public class SummonInfo
        {
            public bool IsPlayer { get; private set; }

            public List<BattleCardBase> Cards { get; private set; }

            public SummonInfo(bool isPlayer, IEnumerable<BattleCardBase> cards)
            {
                IsPlayer = isPlayer;
                Cards = cards.ToList();
            }

            /// <summary>The summon's list (told after the summon which cards overflowed), its kind and how its voices play.</summary>
            public SkillBaseSummon.SummonedCardsList SummonedCardsList { get; private set; }

            public SkillBaseSummon.SUMMON_TYPE SummonType { get; private set; }

            public bool IsIgnoreVoice { get; private set; }

            public bool IsRandomVoice { get; private set; }

            public SummonInfo(bool isPlayer, SkillBaseSummon.SummonedCardsList summonedCardsList, SkillBaseSummon.SUMMON_TYPE summonType, bool isIgnoreVoice, bool isRandomVoice)
                : this(isPlayer, summonedCardsList.summonedCards)
            {
                SummonedCardsList = summonedCardsList;
                SummonType = summonType;
                IsIgnoreVoice = isIgnoreVoice;
                IsRandomVoice = isRandomVoice;
            }
        }

        /// <summary>
        /// Why a player lost.
        /// </summary>
        public enum LoseReason
        {
            None,
            Life,
            DeckOut,
            Retire,
            Special,
        }

        private readonly List<BattleCardBase> _deck = new List<BattleCardBase>();
        private readonly List<BattleCardBase> _battleStartDeck = new List<BattleCardBase>();
        private readonly List<BattleCardBase> _hand = new List<BattleCardBase>();
        private readonly List<BattleCardBase> _inPlay = new List<BattleCardBase>();
        private readonly List<BattleCardBase> _cemetery = new List<BattleCardBase>();
        private readonly List<BattleCardBase> _banished = new List<BattleCardBase>();
        private readonly List<BattleCardBase> _evolved = new List<BattleCardBase>();
        private readonly List<BattleCardBase> _skillSummoned = new List<BattleCardBase>();
        private readonly List<BattleCardBase> _destroyedWhenDestroy = new List<BattleCardBase>();
        private readonly List<int> _playCountPerTurn = new List<int>();
        private int _nextIndex;

        public BattleManagerBase BattleMgr { get; private set; }

        public bool IsPlayer { get; private set; }

        public bool IsFirst { get; private set; }

        public BattlePlayerBase Opponent { get; private set; }

        public ClassBattleCardBase Class { get; private set; }

        public object ResourceMgr { get; private set; }

        public List<BattleCardBase> DeckCardList { get { return _deck; } }

        public List<BattleCardBase> HandCardList { get { return _hand; } }

        public List<BattleCardBase> InPlayCards { get { return _inPlay; } }

        public List<BattleCardBase> CemeteryList { get { return _cemetery; } }

        public List<BattleCardBase> BanishedList { get { return _banished; } }

        /// <summary>
        /// The class card followed by the cards in play (a new list each time).
        /// </summary>
        public List<BattleCardBase> ClassAndInPlayCardList
        {
            get { return new[] { Class }.Concat(_inPlay).ToList(); }
        }

        public List<BattleCardBase> SkillDiscards { get; private set; }

        public List<BattleCardBase> DiscardedCardList { get; private set; }

        public List<BattleCardBase> FusionIngredientAndDiscardedCardList { get; private set; }

        public List<BattleCardBase> SelfDiscardList { get; private set; }

        public List<TurnAndIntValue> GameSkillDiscardCountList { get; private set; }

        /// <summary>
        /// The number of this player's own turns so far (1 in the first own turn).
        /// </summary>
        public int Turn { get; protected set; }

        public bool IsSelfTurn { get; set; }

        public int Pp { get; private set; }

        public int PpTotal { get; private set; }

        public int Ep { get; private set; }

        public int EpTotal { get; private set; }

        public int CurrentEpCount { get { return Ep; } }

        /// <summary>
        /// Own turns left before evolving is allowed (0: it is allowed): the first player evolves
        /// from its 5th turn, the second from its 4th.
        /// </summary>
        public int EvolveWaitTurnCount { get { return Math.Max(0, (IsFirst ? 5 : 4) - Turn); } }

        public bool IsEpEvolveThisTurn { get; protected set; }

        public LoseReason Lose { get; private set; }

        /// <summary>
        /// Picks the targets of a skill this player chooses for: the cards reserved by the
        /// operation that played the card come first, else the player's chooser (the AI's pick for
        /// an AI side).
        /// </summary>
        public Func<SkillBase, List<BattleCardBase>, int, List<BattleCardBase>> SelectTargetsFunc { get; set; }

        /// <summary>
        /// Targets chosen with the current operation, used by the skills that let the player pick.
        /// </summary>
        public List<BattleCardBase> ReservedSelectTargets { get; private set; }

        public event Action<BattleCardBase, SkillBase, bool> OnUpdateSkillEffect;

        public BattlePlayerBase(BattleManagerBase battleMgr, bool isPlayer, object resourceMgr)
        {
            BattleMgr = battleMgr;
            IsPlayer = isPlayer;
            ResourceMgr = resourceMgr;
            SkillDiscards = new List<BattleCardBase>();
            DiscardedCardList = new List<BattleCardBase>();
            FusionIngredientAndDiscardedCardList = new List<BattleCardBase>();
            SelfDiscardList = new List<BattleCardBase>();
            GameSkillDiscardCountList = new List<TurnAndIntValue>();
            ReservedSelectTargets = new List<BattleCardBase>();
        }

        /// <summary>
        /// Builds the class card and the deck (shuffled with the side's own random), and joins the
        /// cards to both players. The opponent must be set up before the battle starts.
        /// </summary>
        public void Setup(BattlePlayerBase opponent, CardBasePrm.ClanType clan, IEnumerable<CardBasePrm> deck, bool isFirst)
        {
            Opponent = opponent;
            IsFirst = isFirst;
            _nextIndex = 0;
            Class = CreateClassCard(CardBasePrm.CreateClassCard(clan, CLASS_LIFE));
            Class.Place = BattleCardBase.CardPlace.Class;
            _deck.Clear();
            foreach (var prm in deck)
                _deck.Add(CreateCard(prm));
            Shuffle(_deck);
            _battleStartDeck.AddRange(_deck);
            EpTotal = isFirst ? 2 : 3;
            Ep = EpTotal;
        }

        /// <summary>
        /// Joins every card to both players once both sides exist.
        /// </summary>
        public void SetupCards()
        {
            Class.Setup(this, Opponent);
            foreach (var card in _deck)
                card.Setup(this, Opponent);
            CallOnSetupCards();
        }

        /// <summary>
        /// Makes the class (leader) card of this side.
        /// </summary>
        protected virtual ClassBattleCardBase CreateClassCard(CardBasePrm prm)
        {
            var buildInfo = new BattleCardBase.BuildInfo(prm, IsPlayer, _nextIndex++, ResourceMgr);
            return IsPlayer ? new ClassBattleCardBase(buildInfo) : new EnemyClassBattleCard(buildInfo);
        }

        protected virtual BattleCardBase CreateCard(CardBasePrm prm)
        {
            return BattleCardBase.CreateByType(new BattleCardBase.BuildInfo(prm, IsPlayer, _nextIndex++, ResourceMgr));
        }

        /// <summary>
        /// Makes a new card of this side (a token) with the next index.
        /// </summary>
        public BattleCardBase CreateNextIndexCard(CardBasePrm prm)
        {
            var card = CreateCard(prm);
            card.Setup(this, Opponent);
            return card;
        }

        /// <summary>
        /// Makes a new card of this side from the card master by id (a token).
        /// </summary>
        public BattleCardBase CreateNextIndexCard(int cardId)
        {
            var prm = CardBasePrm.GetFromMaster(cardId);
            if (prm == null)
                throw new ArgumentException("card " + cardId + " is not in the card master");
            return CreateNextIndexCard(prm);
        }

        private System.Random _deckRandom;

        /// <summary>
        /// The random this side's deck is shuffled with: the side's own, from the battle's seed and
        /// whether the side goes first, so every battle of one match (both players', a watcher's, a
        /// replay's) orders a side's deck alike, whichever side it shows as the player.
        /// </summary>
        private System.Random DeckRandom
        {
            get
            {
                if (_deckRandom == null)
                {
                    var seeds = new System.Random(BattleMgr.RandomSeed);
                    int firstSeed = seeds.Next(), secondSeed = seeds.Next();
                    _deckRandom = new System.Random(IsFirst ? firstSeed : secondSeed);
                }
                return _deckRandom;
            }
        }

        /// <summary>Shuffles from the order of the cards' indexes, so the same cards shuffle alike in every battle.</summary>
        private void Shuffle(List<BattleCardBase> list)
        {
            list.Sort((a, b) => a.Index.CompareTo(b.Index));
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = DeckRandom.Next(i + 1);
                var tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }

        // =============================
        // Drawing
        // =============================

        /// <summary>
        /// Draws cards from the top of the deck. Drawing from an empty deck loses the battle; a
        /// card drawn into a full hand goes to the cemetery.
        /// </summary>
        public List<BattleCardBase> Draw(int count)
        {
            var drawn = new List<BattleCardBase>();
            for (int i = 0; i < count; i++)
            {
                if (_deck.Count == 0)
                {
                    ShortageDeck();
                    break;
                }
                var card = _deck[0];
                _deck.RemoveAt(0);
                if (_hand.Count >= HAND_MAX)
                {
                    card.Place = BattleCardBase.CardPlace.Cemetery;
                    _cemetery.Add(card);
                    CallOnAddCemeteryAfter();
                    continue;
                }
                MoveToHand(card);
                drawn.Add(card);
            }
            CallOnDrawCards(drawn);
            return drawn;
        }

        public void MoveToHand(BattleCardBase card)
        {
            card.ResetParameter();
            card.Place = BattleCardBase.CardPlace.Hand;
            _hand.Add(card);
            CallOnAddHandCardAfter();
        }

        /// <summary>
        /// The deck ran out: this player loses unless the battle already ended.
        /// </summary>
        public void ShortageDeck()
        {
            SetLose(LoseReason.DeckOut);
            BattleMgr.VfxMgr.RegisterSequentialVfx(CallOnShortageDeck());
        }

        public void SetLose(LoseReason reason)
        {
            if (Lose == LoseReason.None)
                Lose = reason;
        }

        /// <summary>
        /// Mulligan: the chosen cards go back to the deck and as many are drawn.
        /// </summary>
        public void Mulligan(IEnumerable<BattleCardBase> returnCards)
        {
            var back = returnCards.Where(c => _hand.Contains(c)).ToList();
            var drawn = Draw(back.Count);
            foreach (var card in back)
            {
                _hand.Remove(card);
                card.Place = BattleCardBase.CardPlace.Deck;
                _deck.Add(card);
            }
            Shuffle(_deck);
            CallOnMulligan(_hand.ToList());
        }

        /// <summary>
        /// A mulligan told by the hand after it (its named cards came from the deck, the others went
        /// back): the deck is shuffled as the side's own mulligan shuffles it.
        /// </summary>
        public void ShuffleDeck()
        {
            Shuffle(_deck);
        }

        // =============================
        // Turns
        // =============================

        /// <summary>
        /// Turn start: PP grows by one up to 10 and refills, a card is drawn (the second player
        /// draws two in its first turn), attacks reset, and start-of-turn skills activate.
        /// </summary>
        public void TurnStart(SkillProcessor processor)
        {
            IsSelfTurn = true;
            Opponent.IsSelfTurn = false;
            Turn++;
            _playCountPerTurn.Add(0);
            // The EP panel counts down the turns still to wait before evolving.
            BattleMgr.VfxMgr.RegisterSequentialVfx(TurnEvolveControl(null));
            BattleMgr.VfxMgr.RegisterSequentialVfx(CallOnTurnStart(processor));
            // PP grows by one and refills; the status panel shows it.
            BattleMgr.VfxMgr.RegisterSequentialVfx(SetPpTotal(PpTotal + 1, true));
            OnTurnStartForScreen();
            IsEpEvolveThisTurn = false;
            foreach (var card in _inPlay)
                card.ResetAttackCount();
            // Countdown amulets count down first; those that reach 0 are destroyed.
            foreach (var amulet in _inPlay.Where(c => c.IsChantField).ToList())
            {
                if (amulet.CountDown())
                    BattleMgr.VfxMgr.RegisterSequentialVfx(Destroy(amulet, processor));
            }
            Draw(!IsFirst && Turn == 1 ? 2 : 1);
            RegisterTiming(processor, ClassAndInPlayCardList.ToList(), SkillTiming.SELF_TURN_START, new SkillConditionCheckerOption());
            RegisterTiming(processor, Opponent.ClassAndInPlayCardList.ToList(), SkillTiming.OP_TURN_START, new SkillConditionCheckerOption());
        }

        /// <summary>
        /// Turn end: end-of-turn skills activate; rush from evolving wears off.
        /// </summary>
        public void TurnEnd(SkillProcessor processor)
        {
            RegisterTiming(processor, ClassAndInPlayCardList.ToList(), SkillTiming.SELF_TURN_END, new SkillConditionCheckerOption());
            RegisterTiming(processor, Opponent.ClassAndInPlayCardList.ToList(), SkillTiming.OP_TURN_END, new SkillConditionCheckerOption());
            foreach (var card in _inPlay)
                card.SkillApplyInformation.ResetOnTurnEnd();
            IsExtraTurn = false;
            BattleMgr.VfxMgr.RegisterSequentialVfx(CallOnTurnEnd(processor));
            BattleMgr.VfxMgr.RegisterSequentialVfx(CallHandlers(OnTurnEndFinish));
        }

        /// <summary>
        /// Rally: the followers this player has put into play in the battle, plus the count skills
        /// added.
        /// </summary>
        public int RallyCount { get; private set; }

        public void AddRallyCount(int count)
        {
            RallyCount += count;
        }

        /// <summary>
        /// Every card this player put into play in the battle, with the turn.
        /// </summary>
        public List<TurnAndCard> GameSummonCards { get; private set; } = new List<TurnAndCard>();

        /// <summary>
        /// Forgets the cards destroyed and discarded so far (for skills that count them).
        /// </summary>
        public VfxBase ClearDestroyedAndDiscardedCardList(SkillBase skill)
        {
            _destroyedWhenDestroy.Clear();
            DiscardedCardList.Clear();
            SkillDiscards.Clear();
            FusionIngredientAndDiscardedCardList.Clear();
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// The hand's costs follow the cards' parameters (and the PP): the player's hand shows them again
        /// (during a recovery without the change effect).
        /// </summary>
        public VfxBase UpdateHandCardsCost(bool isPlayEffect = true, bool isRecovery = false)
        {
            if (OnUpdateHandCardsCost != null)
                OnUpdateHandCardsCost(_hand.ToList(), isPlayEffect && !isRecovery);
            // The player's hand shows each card's cost at the PP now (a fixed-use cost follows the PP).
            return IsPlayer ? ParallelVfxPlayer.Create(_hand.Select(c => c.CalcHandCost(isPlayEffect && !isRecovery, false))) : NullVfx.GetInstance();
        }

        public event Action<List<BattleCardBase>, bool> OnUpdateHandCardsCost;

        /// <summary>
        /// Every card of this side, wherever it is (class, deck, hand, play, cemetery, banished).
        /// </summary>
        public List<BattleCardBase> AllCardsWithSkillIngredient
        {
            get
            {
                return new[] { Class }.Concat(_deck).Concat(_hand).Concat(_inPlay).Concat(_cemetery).Concat(_banished)
                    .Concat(GameSummonCards.Select(t => t.Card)).Distinct().ToList();
            }
        }

        /// <summary>
        /// Set while this side takes an extra turn given by a skill.
        /// </summary>
        public bool IsExtraTurn { get; set; }

        /// <summary>
        /// Called when this side's turn start has been processed; the returned effects play then.
        /// </summary>
        public event Func<VfxBase> OnAfterPlayerTurnStart;

        /// <summary>
        /// Called when this side's turn end has been processed.
        /// </summary>
        public event Func<VfxBase> OnTurnEndFinish;

        /// <summary>
        /// Tells the screen which hand cards can be played now.
        /// </summary>
        public event Action<List<BattleCardBase>> OnUpdateHandCardsPlayability;

        public VfxBase UpdateHandCardsPlayability(bool isForce = false)
        {
            if (OnUpdateHandCardsPlayability != null)
                OnUpdateHandCardsPlayability(_hand.Where(CanPlay).ToList());
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// The turn start's effects have played: the after-turn-start handlers run.
        /// </summary>
        public void TurnStartEffectEnd()
        {
            _isTurnStartEffectNotFinished = false;
            BattleMgr.VfxMgr.RegisterSequentialVfx(CallOnTurnStartFinish());
            BattleMgr.VfxMgr.RegisterSequentialVfx(CallHandlers(OnAfterPlayerTurnStart));
            UpdateHandCardsPlayability(false);
        }

        private static VfxBase CallHandlers(Func<VfxBase> handlers)
        {
            if (handlers == null)
                return NullVfx.GetInstance();
            return VfxChain.Of(handlers.GetInvocationList().Cast<Func<VfxBase>>().Select(h => h()).ToList());
        }

        /// <summary>
        /// Buffs this side's skills gave to cards in play during the battle.
        /// </summary>
        public int GameBuffCount { get; set; }

        /// <summary>
        /// A skill of this side changed attack and life: owner card, targets, the attack and life
        /// added, the multipliers and the max life added.
        /// </summary>
        public event Action<BattleCardBase, List<BattleCardBase>, int, int, int, int, int> OnPowerUp;

        /// <summary>
        /// Cards of this side were spellboosted: the skill's card, the cards, the counts added.
        /// </summary>
        public event Action<BattleCardBase, List<BattleCardBase>, List<int>> OnSpellCharge;

        public void CallOnSpellCharge(BattleCardBase owner, List<BattleCardBase> targets, List<int> addList)
        {
            if (OnSpellCharge != null)
                OnSpellCharge(owner, targets, addList);
        }

        public void CallOnPowerUp(BattleCardBase owner, List<BattleCardBase> targets, int offense, int life, int multiplyOffense, int multiplyLife, int addMaxLife)
        {
            if (OnPowerUp != null)
                OnPowerUp(owner, targets, offense, life, multiplyOffense, multiplyLife, addMaxLife);
        }

        /// <summary>
        /// A card of this side speaks a voice line (the screen plays it).
        /// </summary>
        public event Action<BattleCardBase, string> OnPlayVoice;

        public void CallOnPlayVoice(BattleCardBase card, string voice)
        {
            if (OnPlayVoice != null && !string.IsNullOrEmpty(voice))
                OnPlayVoice(card, voice);
        }

        public int GetCurrentTurnPlayCount()
        {
            return _playCountPerTurn.Count > 0 ? _playCountPerTurn[_playCountPerTurn.Count - 1] : 0;
        }

        // =============================
        // Playing a card
        // =============================

        /// <summary>
        /// Whether the card can be played now: this player's turn, a card in hand, enough PP (or
        /// the fixed cost of its accelerate or crystallize), and room in play for a follower or
        /// amulet (an accelerated card plays as a spell).
        /// </summary>
        public bool CanPlay(BattleCardBase card)
        {
            var mutation = _hand.Contains(card) ? card.GetAccelerateOrCrystallizeSkill(Pp) : null;
            if (!IsSelfTurn || !_hand.Contains(card) || (mutation == null && card.Cost > Pp) || BattleMgr.IsBattleEnd)
                return false;
            if (mutation != null)
                return mutation.OnWhenAccelerate != 0U || _inPlay.Count < INPLAY_MAX;
            if (!card.IsSpell && _inPlay.Count >= INPLAY_MAX)
                return false;
            if (card.IsSpell)
            {
                // A spell that must pick targets needs at least one to pick from.
                var option = new SkillConditionCheckerOption { PlayedCard = card };
                foreach (var skill in card.Skills.Where(s => s.Timing == SkillTiming.WHEN_PLAY && s.SelectCount > 0))
                {
                    if (!skill.GetSelectableCards(new BattlePlayerPair(this, Opponent), option).Any())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Plays a card from hand for its cost: a follower or amulet enters play, a spell resolves
        /// and goes to the cemetery. The card's fanfare (when_play) skills activate; targets the
        /// player picks come from selectTargets.
        /// </summary>
        public bool PlayCard(BattleCardBase card, SkillProcessor processor, List<BattleCardBase> selectTargets = null)
        {
            if (!CanPlay(card))
                return false;
            int cost = card.CalcFixedUseCost(Pp);
            var handCard = card;
            card = PlayAsAccelerateOrCrystallize(card);
            BattleMgr.VfxMgr.RegisterSequentialVfx(UsePp(cost));
            card.RecordPlayedCost();
            CallOnPlayCard(handCard, card);
            _hand.Remove(card);
            _playCountPerTurn[_playCountPerTurn.Count - 1]++;
            ReservedSelectTargets.Clear();
            if (selectTargets != null)
                ReservedSelectTargets.AddRange(selectTargets);

            var option = new SkillConditionCheckerOption { PlayedCard = card };
            if (card.IsSpell)
            {
                card.Place = BattleCardBase.CardPlace.Cemetery;
                RegisterTiming(processor, new List<BattleCardBase> { card }, SkillTiming.WHEN_PLAY, option);
                processor.Run();
                _cemetery.Add(card);
                CallOnAddCemeteryAfter();
                // Spellboost: the cards in hand count the spell.
                RegisterTiming(processor, _hand.ToList(), SkillTiming.SPELL_CHARGE, option);
            }
            else
            {
                EnterPlay(card);
                RegisterTiming(processor, new List<BattleCardBase> { card }, SkillTiming.WHEN_PLAY, option);
                RegisterTiming(processor, new List<BattleCardBase> { card }, SkillTiming.WHEN_SUMMON, new SkillConditionCheckerOption { SummonedCard = card });
                processor.Run();
            }
            // Other cards react to the play after it resolved.
            RegisterTiming(processor, ClassAndInPlayCardList.Where(c => c != card).ToList(), SkillTiming.WHEN_PLAY_OTHER, option);
            processor.Run();
            ReservedSelectTargets.Clear();
            CallOnPlayCardAfter(card);
            CallOnPlayComplete();
            BattleMgr.CheckBattleEnd();
            return true;
        }

        /// <summary>
        /// A card played for its accelerate or crystallize cost turns, in its place in the hand,
        /// into the card its transform names, which is played instead; other cards play as they are.
        /// </summary>
        private BattleCardBase PlayAsAccelerateOrCrystallize(BattleCardBase card)
        {
            var mutation = card.GetAccelerateOrCrystallizeSkill(Pp);
            var transform = card.GetAccelerateOrCrystallizeTransformSkill();
            if (mutation == null || transform == null)
                return card;
            var played = CreateNextIndexCard(transform.TransformId);
            played.Place = BattleCardBase.CardPlace.Hand;
            played.TransformInfo = new BattleCardBase.TransformInformation(mutation.OnWhenAccelerate != 0U ? BattleCardBase.TransformType.Accelerate : BattleCardBase.TransformType.Crystallize, card);
            // Like a transformation's card, the played card shares the view of the card it comes from.
            BattleMgr.ShareCardView(played, card);
            _hand[_hand.IndexOf(card)] = played;
            mutation.IsInvoked = true;
            return played;
        }

        /// <summary>
        /// A card enters play (from hand or summoned by a skill).
        /// </summary>
        private void EnterPlay(BattleCardBase card)
        {
            card.Place = BattleCardBase.CardPlace.InPlay;
            card.OnEnterPlay(Turn);
            _inPlay.Add(card);
            CallOnAddPlayCard(card, false, null);
            GameSummonCards.Add(new TurnAndCard(card, BattleMgr.CurrentTurn, IsSelfTurn));
            if (card.IsUnit)
                RallyCount++;
        }

        /// <summary>
        /// Summons cards by a skill; cards beyond the board's room vanish. isNotify: the summon is
        /// told (OnSummonCards, with the card whose skill summons; the battle screen shows it); a summon of
        /// a list is told as a token summon by its caller instead.
        /// </summary>
        public List<BattleCardBase> Summon(IEnumerable<BattleCardBase> cards, SkillProcessor processor, bool isNotify = true, BattleCardBase owner = null)
        {
            var summoned = new List<BattleCardBase>();
            foreach (var card in cards)
            {
                if (_inPlay.Count >= INPLAY_MAX)
                    break;
                _hand.Remove(card);
                _deck.Remove(card);
                EnterPlay(card);
                _skillSummoned.Add(card);
                summoned.Add(card);
                RegisterTiming(processor, new List<BattleCardBase> { card }, SkillTiming.WHEN_SUMMON, new SkillConditionCheckerOption { SummonedCard = card });
            }
            if (isNotify)
                CallOnSummonCards(owner, summoned);
            return summoned;
        }

        // =============================
        // Attacking
        // =============================

        /// <summary>
        /// A follower attacks an opposing follower or the class. Its attack skills activate first;
        /// then both fighters deal their attack to each other (a class deals none). Bane destroys
        /// a damaged follower, drain heals this player's class by the damage the attacker dealt.
        /// </summary>
        /// <summary>
        /// A follower attacks. onStart is told when the attack is accepted, onDamage once the two
        /// have dealt their damage (the damage each took, after its barrier or damage cut) and
        /// before the dead leave (the replay records the attack, then the cards it destroyed).
        /// </summary>
        public bool Attack(BattleCardBase attacker, BattleCardBase target, SkillProcessor processor, Action onStart = null, Action<int, int> onDamage = null)
        {
            if (BattleMgr.IsBattleEnd || !_inPlay.Contains(attacker) || !attacker.CanAttackTo(target))
                return false;
            attacker.AddAttackCount();
            if (onStart != null)
                onStart();
            var option = new SkillConditionCheckerOption { AttackerCard = attacker, AttackTargetCard = target };
            RegisterTiming(processor, new List<BattleCardBase> { attacker }, SkillTiming.WHEN_ATTACK, option);
            if (target.IsUnit)
            {
                RegisterTiming(processor, new List<BattleCardBase> { attacker, target }, SkillTiming.WHEN_FIGHT, option);
            }
            processor.Run();
            // The attack skills may have removed either fighter.
            if (attacker.IsDead || !attacker.IsInplay || target.IsDead || !target.IsInplay || BattleMgr.IsBattleEnd)
            {
                BattleMgr.CheckBattleEnd();
                return true;
            }

            var dealt = target.Damage(attacker.Atk);
            int received = 0;
            if (target.IsUnit)
            {
                var counter = attacker.Damage(target.Atk);
                received = counter.Damage;
                if (target.SkillApplyInformation.IsKiller && counter.Damage > 0)
                    attacker.FlagKilledByBane();
                if (attacker.SkillApplyInformation.IsKiller && dealt.Damage > 0)
                    target.FlagKilledByBane();
            }
            if (attacker.SkillApplyInformation.IsDrain && dealt.Damage > 0)
                Class.Heal(dealt.Damage);
            if (dealt.Damage > 0)
                attacker.CallOnAfterAddDamage(target, dealt.Damage);
            // Ambush ends when the follower attacks.
            if (attacker.SkillApplyInformation.IsSneak)
                attacker.SkillApplyInformation.FourceDepriveSneak();
            if (onDamage != null)
                onDamage(dealt.Damage, received);

            CheckDestroyAll(processor);
            processor.Run();
            BattleMgr.CheckBattleEnd();
            return true;
        }

        // =============================
        // Evolving
        // =============================

        public bool CanEvolve(BattleCardBase card)
        {
            return IsSelfTurn && !BattleMgr.IsBattleEnd && Ep >= Skill_consume_ep_modifier.GetConsumeEp(card) && !IsEpEvolveThisTurn && EvolveWaitTurnCount == 0
                && _inPlay.Contains(card) && card.IsUnit && !card.IsEvolution;
        }

        /// <summary>
        /// Evolves a follower for one EP (once a turn): it takes its evolved attack and life and
        /// skills, and its evolve skills activate.
        /// </summary>
        public bool Evolve(BattleCardBase card, SkillProcessor processor, List<BattleCardBase> selectTargets = null)
        {
            if (!CanEvolve(card))
                return false;
            Ep -= Skill_consume_ep_modifier.GetConsumeEp(card);
            IsEpEvolveThisTurn = true;
            card.Evolve();
            _evolved.Add(card);
            _cumulativeEvolutionCount++;
            ReservedSelectTargets.Clear();
            if (selectTargets != null)
                ReservedSelectTargets.AddRange(selectTargets);
            RegisterTiming(processor, new List<BattleCardBase> { card }, SkillTiming.WHEN_EVOLVE,
                new SkillConditionCheckerOption { EvolutionCards = new List<BattleCardBase> { card } });
            processor.Run();
            ReservedSelectTargets.Clear();
            BattleMgr.CheckBattleEnd();
            return true;
        }

        // =============================
        // Leaving play
        // =============================

        /// <summary>
        /// Removes every follower at 0 life (or hit by bane) from both sides, activating their
        /// last words (when_destroy); their destroy effects play in order. A class at 0 life dies
        /// (marked dead, its destroy effect after them) and its player loses.
        /// </summary>
        public void CheckDestroyAll(SkillProcessor processor)
        {
            foreach (var player in new[] { this, Opponent })
            {
                foreach (var card in player._inPlay.Where(c => c.IsUnit && (c.Life <= 0 || c.IsKilledByBane)).ToList())
                    BattleMgr.VfxMgr.RegisterSequentialVfx(player.Destroy(card, processor));
            }
            foreach (var player in new[] { this, Opponent })
            {
                if (player.Class.Life > 0)
                    continue;
                player.SetLose(LoseReason.Life);
                if (!player.Class.IsDead)
                    BattleMgr.VfxMgr.RegisterSequentialVfx(player.Class.DestroyInPlay(processor, false));
            }
        }

        /// <summary>
        /// Destroys a card: from play it goes to the cemetery and its last words activate; from the
        /// hand it is discarded; from the deck it goes to the cemetery.
        /// </summary>
        public VfxBase Destroy(BattleCardBase card, SkillProcessor processor)
        {
            if (card.IsClass)
                return NullVfx.GetInstance();
            var lose = card.LoseSkill(null, processor);
            StopSkillsOf(card, processor);
            bool wasInPlay = _inPlay.Remove(card);
            bool wasInHand = _hand.Remove(card);
            _deck.Remove(card);
            card.MarkDead(BattleMgr.CurrentTurn, IsSelfTurn);
            card.Place = BattleCardBase.CardPlace.Cemetery;
            _cemetery.Add(card);
            CallOnAddCemeteryAfter();
            card.DeathType.WhenDestroy = wasInPlay && card.Skills.Any(s => s.Timing == SkillTiming.WHEN_DESTROY);
            card.DeathType.DestroyedByKiller = card.IsKilledByBane;
            card.DeathType.ChantDestroy = card.IsChantField && card.ChantCount == 0;
            if (wasInHand)
            {
                RegisterTiming(processor, new List<BattleCardBase> { card }, SkillTiming.WHEN_DISCARD, new SkillConditionCheckerOption());
            }
            if (wasInPlay)
            {
                var option = new SkillConditionCheckerOption { DestroyedCard = card };
                RegisterTiming(processor, new List<BattleCardBase> { card }, SkillTiming.WHEN_DESTROY, option);
                _destroyedWhenDestroy.Add(card);
            }
            CallOnDestroyed(card, wasInHand);
            return VfxChain.Of(new List<VfxBase> { lose, card.CallOnDestroy(processor) });
        }

        /// <summary>
        /// Banishes a card: it leaves the game without last words.
        /// </summary>
        public VfxBase Banish(BattleCardBase card, SkillProcessor processor)
        {
            if (card.IsClass)
                return NullVfx.GetInstance();
            var place = card.IsInplay ? BattleCardBase.BanishInfo.BanishPlace.Field
                : card.IsInHand ? BattleCardBase.BanishInfo.BanishPlace.Hand : BattleCardBase.BanishInfo.BanishPlace.Deck;
            var lose = card.LoseSkill(null, processor);
            StopSkillsOf(card, processor);
            _inPlay.Remove(card);
            _hand.Remove(card);
            _deck.Remove(card);
            card.BanishedInfo = new BattleCardBase.BanishInfo(place, BattleMgr.CurrentTurn);
            card.DeathType.BanishDestroy = place == BattleCardBase.BanishInfo.BanishPlace.Field;
            card.Place = BattleCardBase.CardPlace.Banished;
            _banished.Add(card);
            CallOnAddBanishAfter(card);
            CallOnBanished(card);
            return VfxChain.Of(new List<VfxBase> { lose, card.CallOnBanish(processor) });
        }

        /// <summary>
        /// Returns a card in play to its owner's hand (or the cemetery when the hand is full).
        /// </summary>
        public VfxBase ReturnToHand(BattleCardBase card, SkillProcessor processor)
        {
            var lose = card.LoseSkill(null, processor);
            StopSkillsOf(card, processor);
            _inPlay.Remove(card);
            if (_hand.Count >= HAND_MAX)
            {
                card.Place = BattleCardBase.CardPlace.Cemetery;
                _cemetery.Add(card);
                CallOnAddCemeteryAfter();
            }
            else
            {
                MoveToHand(card);
            }
            CallOnReturned(card);
            return VfxChain.Of(new List<VfxBase> { lose, card.CallOnReturnCard(processor) });
        }

        private void StopSkillsOf(BattleCardBase card, SkillProcessor processor)
        {
            // A buff or debuff given (Skill_powerup, Skill_power_down) stays on its targets after its giver leaves.
            foreach (var skill in card.Skills.Where(s => s.IsActivity && !(s is Skill_powerup)).ToList())
                skill.Stop(processor);
        }

        /// <summary>
        /// What skills do to cards: destroy, banish, summon, return to hand. Returns the effect.
        /// </summary>
        public VfxBase CardManagement(BattleCardBase card, SkillProcessor skillProcessor, CARD_MANAGEMENT type, bool usedRandom,
            object attackedDir = null, BattleCardBase skillOwner = null, SkillBase skillBase = null, SummonInfo summonInfo = null, bool isOpen = false)
        {
            switch (type)
            {
                case CARD_MANAGEMENT.DESTROY:
                    if (card == null || card.IsDead)
                        return NullVfx.GetInstance();
                    // An indestructible card in play ignores destroy effects.
                    if (card.IsInplay && card.SkillApplyInformation.IsIndestructible)
                        return NullVfx.GetInstance();
                    if (card.IsInplay && card.SkillApplyInformation.IsDestroyByBanish)
                        return Banish(card, skillProcessor);
                    return Destroy(card, skillProcessor);
                case CARD_MANAGEMENT.BANISH:
                    if (card == null || card.IsBanished)
                        return NullVfx.GetInstance();
                    return Banish(card, skillProcessor);
                case CARD_MANAGEMENT.RETURN:
                    if (card == null || !card.IsInplay)
                        return NullVfx.GetInstance();
                    return ReturnToHand(card, skillProcessor);
                case CARD_MANAGEMENT.SUMMON:
                    var cards = summonInfo != null ? summonInfo.Cards : new List<BattleCardBase> { card };
                    var summonedCardsList = summonInfo != null ? summonInfo.SummonedCardsList : null;
                    var summoned = Summon(cards.Where(c => c != null), skillProcessor, summonedCardsList == null, skillOwner);
                    if (summonedCardsList != null)
                    {
                        summonedCardsList.MoveToOverflow(cards.Except(summoned).ToList());
                        CallOnSummonTokenCards(skillOwner, summoned, summonedCardsList.overflowCards.ToList(), summonInfo.IsIgnoreVoice, summonInfo.IsRandomVoice);
                    }
                    // The summoned cards' effects are loaded before the summon shows.
                    var load = VfxWithLoadingSequential.Create();
                    foreach (var c in cards.Where(c => c != null && c.BattleCardView != null && BattleMgr.BattleResourceMgr != null))
                        load.RegisterToLoadingVfx(c.BattleCardView.LoadResource());
                    return load;
                case CARD_MANAGEMENT.DRAW:
                    Draw(1);
                    return NullVfx.GetInstance();
            }
            return NullVfx.GetInstance();
        }

        public VfxBase CardManagement(List<BattleCardBase> cards, SkillProcessor skillProcessor, CARD_MANAGEMENT type, bool usedRandom, SkillBase skillBase = null)
        {
            var vfxs = new List<VfxBase>();
            foreach (var card in cards)
                vfxs.Add(card.SelfBattlePlayer.CardManagement(card, skillProcessor, type, usedRandom, skillBase: skillBase));
            return VfxChain.Of(vfxs);
        }

        public void CallOnChangeDeckAfterEvent(int beforeDeckCount, SkillProcessor skillProcessor, List<BattleCardBase> addedCards)
        {
            RegisterTiming(skillProcessor, ClassAndInPlayCardList.ToList(), SkillTiming.WHEN_CHANGE_DECK, new SkillConditionCheckerOption());
            if (OnChangeDeckAfterEvent != null)
                OnChangeDeckAfterEvent(beforeDeckCount, skillProcessor, addedCards);
        }

        public void CallOnUpdateSkillEffect(BattleCardBase card, SkillBase skill, bool isStart)
        {
            if (OnUpdateSkillEffect != null)
                OnUpdateSkillEffect(card, skill, isStart);
        }

        /// <summary>
        /// Called when a card of this side took damage.
        /// </summary>
        public void OnCardDamaged(BattleCardBase card, int damage)
        {
            CallOnDamage(card, damage);
            if (card.IsClass && card.Life <= 0)
                SetLose(LoseReason.Life);
        }

        // =============================
        // Skills
        // =============================

        /// <summary>
        /// Queues the skills of the given cards that activate at a timing.
        /// </summary>
        public void RegisterTiming(SkillProcessor processor, List<BattleCardBase> cards, string timing, SkillConditionCheckerOption option)
        {
            foreach (var card in cards)
            {
                foreach (var skill in card.Skills.Where(s => s.Timing == timing).ToList())
                    processor.Register(skill, option);
            }
        }

        /// <summary>
        /// The targets this player picks for a skill among the candidates.
        /// </summary>
        public List<BattleCardBase> SelectTargets(SkillBase skill, List<BattleCardBase> candidates, int count)
        {
            var reserved = ReservedSelectTargets.Where(candidates.Contains).Take(count).ToList();
            if (reserved.Count > 0)
            {
                foreach (var c in reserved)
                    ReservedSelectTargets.Remove(c);
                return reserved;
            }
            if (SelectTargetsFunc != null)
                return SelectTargetsFunc(skill, candidates, count);
            return EnemyAI.ChooseSkillTargets(skill, candidates, count);
        }

        // =============================
        // Read-only information for skills
        // =============================

        public BattleCardBase SkillInfoClass { get { return Class; } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoClassAndInPlayCards { get { return ClassAndInPlayCardList.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInPlayCards { get { return _inPlay.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHandCards { get { return _hand.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDeckCards { get { return _deck.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoBattleStartDeckCards { get { return _battleStartDeck.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoCemeterys { get { return _cemetery.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoNecromanceZoneCards { get { return Enumerable.Empty<IReadOnlyBattleCardInfo>(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDiscardedCards { get { return DiscardedCardList.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoEvolvedCards { get { return _evolved.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillSummonedCards { get { return _skillSummoned.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDestroyedWhenDestroyCards { get { return _destroyedWhenDestroy.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInplayMetamorphosedCards
        {
            get { return _inPlay.Where(c => c.TransformInfo.Type == BattleCardBase.TransformType.Metamorphose).ToList(); }
        }

        public IEnumerable<TurnAndCard> SkillInfoGameReanimatedCards { get { return Enumerable.Empty<TurnAndCard>(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoGameBurialRiteCards { get { return Enumerable.Empty<IReadOnlyBattleCardInfo>(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoTurnBurialRiteCards { get { return Enumerable.Empty<IReadOnlyBattleCardInfo>(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoFusionIngredientList { get { return Enumerable.Empty<IReadOnlyBattleCardInfo>(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoFusionIngredientAndDiscardedCards { get { return FusionIngredientAndDiscardedCardList.ToList(); } }

        public IEnumerable<IReadOnlyBattleCardInfo> SkillInfoTurnFusionCards { get { return Enumerable.Empty<IReadOnlyBattleCardInfo>(); } }
    }
}
