using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player
{
    /// <summary>
    /// What the battle screen reads from a side and the events it follows: the status panel, the
    /// leader's skin and emotes, the bonuses of the special formats (my rotation, hero battle, boss
    /// rush) and the moves of cards between zones.
    /// </summary>
    public partial class BattlePlayerBase
    {
        /// <summary>
        /// A my-rotation bonus of this side and how much of it is left: turns of extra PP growth and
        /// skill uses.
        /// </summary>
        public class MyRotationBonusCondition
        {
            public MyRotationInfo.MyRotationBonus MyRotationBonus { get; private set; }

            public int RemainingIncreaseAddPptotalTurn { get; set; }

            public int RemainingSkillCount { get; set; }

            public bool IsRemainIncreaseAddPptotalTurn { get { return RemainingIncreaseAddPptotalTurn > 0; } }

            public bool IsRemainSkill { get { return RemainingSkillCount > 0; } }

            public MyRotationBonusCondition(MyRotationInfo.MyRotationBonus bonus, int remainingIncreaseAddPptotalTurn, int remainingSkillCount)
            {
                MyRotationBonus = bonus;
                RemainingIncreaseAddPptotalTurn = remainingIncreaseAddPptotalTurn;
                RemainingSkillCount = remainingSkillCount;
            }
        }

        /// <summary>
        /// A hero-battle ability as the detail shows it: its text, its BP cost as the master writes
        /// it (a number, or "X" for a variable cost; empty for the passive ability) and the values
        /// last written to the replay.
        /// </summary>
        public class AvatarBattleDescInfo
        {
            public string DescText { get; private set; }

            public string Cost { get; private set; }

            public List<int> ReplaySkillDescriptionValueList { get; set; }

            public AvatarBattleDescInfo(string descText, string cost)
            {
                DescText = descText ?? string.Empty;
                Cost = cost ?? string.Empty;
                ReplaySkillDescriptionValueList = new List<int>();
            }
        }

        /// <summary>
        /// The skill a side-log notice is about; a card's description built for the side log shows
        /// only that skill's part (no skill: the whole text).
        /// </summary>
        public class SideLogInfo
        {
            public SkillBase Skill { get; private set; }

            public SideLogInfo(SkillBase skill = null)
            {
                Skill = skill;
            }
        }

        /// <summary>The other side (as the side classes of replays name it).</summary>
        protected BattlePlayerBase _opponentBattlePlayer
        {
            get { return Opponent; }
        }

        /// <summary>The block on touching the hand a side keeps while its turn's effects play.</summary>
        protected CanNotTouchCardVfx _canNotTouchCardVfx;

        private bool _isTurnStartEffectNotFinished;

        /// <summary>The status panel (PP, EP, deck, cemetery) of this side's view.</summary>
        public IStatusPanelControl StatusPanelControl
        {
            get
            {
                if (BattleView == null || BattleView.StatusParentPanel == null)
                {
                    return null;
                }
                return BattleView.StatusParentPanel.GetComponent<IStatusPanelControl>();
            }
        }

        /// <summary>Evolutions of this side in the whole battle (the leader's voice and skin follow it).</summary>
        public int _cumulativeEvolutionCount;

        /// <summary>The leader wears an evolve skin and it has changed to its evolved look (at the first evolution).</summary>
        public bool IsSkinEvolved
        {
            get { return _cumulativeEvolutionCount > 0 && GameMgr.GetIns().GetDataMgr().IsEvolveSkin(IsPlayer); }
        }

        /// <summary>This side can still evolve this turn.</summary>
        public bool NowTurnEvol
        {
            get { return !IsEpEvolveThisTurn; }
        }

        /// <summary>The turn start of this side is still playing its effects.</summary>
        public bool IsTurnStartEffectNotFinished
        {
            get { return _isTurnStartEffectNotFinished; }
        }

        /// <summary>The turn is being ended because its time ran out (set by the turn timer while it ends the turn).</summary>
        public bool IsTimeOverTurnEndProcessing { get; set; }

        /// <summary>The player has had a turn (the battle buttons answer from then on).</summary>
        public bool _isPlayerActive;

        public event Action OnPlayerActive;

        /// <summary>The detail shows a buff's details (set while the log's buff detail is open).</summary>
        public bool IsShowBuffDetail { get; set; }

        private IEmotion _emotion;

        /// <summary>
        /// The leader's emotes; replaced by the screen when it builds the side. A side made with
        /// inner options builds them from its options once its class card has a view.
        /// </summary>
        public IEmotion Emotion
        {
            get
            {
                if (_emotion == null && InnerOptionsBuilder != null && Class != null && Class.ClassBattleCardView != null)
                    _emotion = IsPlayer ? InnerOptionsBuilder.CreatePlayerEmotion(Class.ClassBattleCardView) : InnerOptionsBuilder.CreateEnemyEmotion(Class.ClassBattleCardView);
                return _emotion ?? (_emotion = new NullPlayerEmotion());
            }
            set { _emotion = value; }
        }


        /// <summary>The emotes that count how many were played (the player's side).</summary>
        public IPlayerEmotion PlayerEmotion
        {
            get { return Emotion as IPlayerEmotion; }
        }

        // =============================
        // Special formats
        // =============================

        /// <summary>The my-rotation bonuses of this side.</summary>
        public List<MyRotationBonusCondition> BonusConditionList { get; private set; } = new List<MyRotationBonusCondition>();

        /// <summary>The boss-rush special skills of this side.</summary>
        public List<BossRushSpecialSkill> BossRushSpecialSkillList { get; private set; } = new List<BossRushSpecialSkill>();

        /// <summary>The hero-battle bonus of this side's leader skin (null outside hero battles).</summary>
        public AvatarBattleInfo AvatarBattleInfo { get; private set; }

        public AvatarBattleDescInfo AvatarBattlePassiveSkillDescInfo { get; private set; } = new AvatarBattleDescInfo(string.Empty, string.Empty);

        public List<AvatarBattleDescInfo> ChoiceBraveSkillDescInfoList { get; private set; } = new List<AvatarBattleDescInfo>();

        /// <summary>The cards bought with BP (choice brave), one per ability.</summary>
        public List<BattleCardBase> ChoiceBraveCardList { get; private set; } = new List<BattleCardBase>();

        /// <summary>Battle points, spent on choice-brave cards.</summary>
        public int Bp { get; private set; }

        public event Action<int, bool, BattleCardBase> OnAddBp;

        public bool IsDuringChoiceBrave { get; set; }

        public bool IsChoiceBraveEffectTiming { get; set; }

        /// <summary>Set when a choice brave was refused this turn; the view clears it.</summary>
        public bool CantPlayChoiceBrave { get; set; }

        private int _choiceBraveTurn = -1;

        /// <summary>The side takes part in choice brave (a hero battle with abilities).</summary>
        public virtual bool CanChoiceBrave
        {
            get { return AvatarBattleInfo != null && ChoiceBraveCardList.Count > 0; }
        }

        /// <summary>A choice brave was used in this turn.</summary>
        public bool IsAlreadyChoiceBraveInThisTurn
        {
            get { return _choiceBraveTurn == Turn; }
            set { _choiceBraveTurn = value ? Turn : -1; }
        }

        /// <summary>No choice brave was used in this turn yet.</summary>
        public bool CanChoiceBraveThisTurn
        {
            get { return CanChoiceBrave && IsSelfTurn && !IsAlreadyChoiceBraveInThisTurn; }
        }

        public BattleCardBase LowestCostChoiceBraveCard
        {
            get { return ChoiceBraveCardList.OrderBy(c => c.Cost).FirstOrDefault(); }
        }

        public bool CanPlayAnyChoiceBraveCard
        {
            get { return CanChoiceBraveThisTurn && !CantPlayChoiceBrave && ChoiceBraveCardList.Any(c => c.Cost <= Bp); }
        }

        /// <summary>Adds (or with a negative count spends) BP; it never drops below 0. isNotify: the change is reported.</summary>
        public VfxBase AddBp(int count, BattleCardBase ownerCard = null, bool isNotify = true)
        {
            int before = Bp;
            Bp = Math.Max(0, Bp + count);
            if (isNotify && OnAddBp != null && Bp != before)
            {
                OnAddBp(Bp - before, IsPlayer, ownerCard);
            }
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// The card evolves without paying EP: a card in play of this side lets it.
        /// </summary>
        public bool CheckNotConsumeEpCard(BattleCardBase card)
        {
            return ClassAndInPlayCardList.Any(c => c.SkillApplyInformation.NotConsumeEpModifierInfoList.Any(b => b.CheckNotConsumedCard(card)));
        }

        /// <summary>
        /// Loads what the side shows at the battle's start: its hand's cards and the rarity frames
        /// of the cards in its hand and deck.
        /// </summary>
        public VfxBase LoadResources(IBattleResourceMgr resourceMgr)
        {
            var vfx = ParallelVfxPlayer.Create();
            vfx.Register(BattleMgr.LoadCardResources(HandCardList));
            var frames = HandCardList.Concat(DeckCardList)
                .Select(c => new { IsSpell = !c.IsUnit && !c.IsField && !c.IsChantField, c.BaseParameter.Rarity, IsChoiceBrave = c.IsChoiceBraveSkillCard })
                .Distinct();
            foreach (var frame in frames)
            {
                vfx.Register(resourceMgr.LoadRerityMaterial(true, frame.IsSpell, frame.Rarity, frame.IsChoiceBrave));
            }
            return vfx;
        }

        // =============================
        // Zones the log and the replay list
        // =============================

        /// <summary>The targets last chosen for a skill (the selection screens clear it).</summary>
        public List<BattleCardBase> LastTargetCardsList { get; private set; } = new List<BattleCardBase>();

        /// <summary>Cards skills put into the deck, and cards the deck updates added, in this battle.</summary>
        public List<BattleCardBase> DeckSkillCardList { get; private set; } = new List<BattleCardBase>();

        public List<BattleCardBase> GameAddUpdateDeckCards { get; private set; } = new List<BattleCardBase>();

        /// <summary>The banished cards (the log's name for BanishedList).</summary>
        public List<BattleCardBase> BanishList
        {
            get { return BanishedList; }
        }

        /// <summary>Cards out of sight that the replay lists: used for necromancy, boarded, fusion ingredients, reserved, swallowed.</summary>
        public List<BattleCardBase> NecromanceZoneList { get; private set; } = new List<BattleCardBase>();

        public List<BattleCardBase> GetOnList { get; private set; } = new List<BattleCardBase>();

        public List<BattleCardBase> FusionIngredientList { get; private set; } = new List<BattleCardBase>();

        public List<BattleCardBase> ReservedCardList { get; private set; } = new List<BattleCardBase>();

        public List<BattleCardBase> BlackHole { get; private set; } = new List<BattleCardBase>();

        /// <summary>Every card of the side in the battle's zones (deck, hand, play, cemetery, banished).</summary>
        public int cardTotalNum
        {
            get { return DeckCardList.Count + HandCardList.Count + InPlayCards.Count + CemeteryList.Count + BanishedList.Count; }
        }

        /// <summary>The card being played (from the play until it resolved).</summary>
        public BattleCardBase CardOnPlay { get; private set; }

        /// <summary>A skill lets this side win instead of losing when its deck runs out.</summary>
        public bool IsShortageDeckWin { get; set; }

        /// <summary>The replay is writing this side's buff details (or everything else).</summary>
        public bool IsRecordingBuffDetail { get; set; }

        public bool IsRecordingExceptBuffDetail { get; set; }

        /// <summary>A follower of this side in play can still attack this turn.</summary>
        public bool CheckAttackableCards()
        {
            return InPlayCards.Any(c => c.IsUnit && c.Attackable);
        }

        /// <summary>Hand slots held for cards a burial rite or discard is choosing.</summary>
        public List<int> BurialRiteOrDiscardCardHandIndexList { get; private set; } = new List<int>();

        /// <summary>The hand positions of the cards after this side's mulligan (as recorded).</summary>
        public int[] MulliganAfterCardIndexList { get; private set; } = new int[0];

        /// <summary>Records a mulligan: the cards given back and where the hand's cards are after it (the hand goes to the mulligan's end).</summary>
        public void CallRecordingMulligan(List<BattleCardBase> changeCards, int[] afterCardIndexList)
        {
            MulliganAfterCardIndexList = afterCardIndexList ?? new int[0];
            CallOnMulligan(HandCardList.ToList());
        }

        /// <summary>
        /// A rebuilt battle (whose replayed moves played no effects) shows each card where it is: the board's
        /// and the player's hand with their attack and life, a card gone to the cemetery or banished not at all.
        /// </summary>
        public void RecoveryCardViews()
        {
            foreach (var card in _cemetery.Concat(_banished).Where(c => c.BattleCardView != null && c.BattleCardView.GameObject != null))
                card.BattleCardView.GameObject.SetActive(false);
            foreach (var card in (IsPlayer ? _hand.Concat(_inPlay) : _inPlay).Where(c => c.BattleCardView != null))
            {
                card.BattleCardView.UpdateOffence(card.Atk);
                card.BattleCardView.UpdateLife(card.Life);
            }
        }

        /// <summary>The option of showing the fixed use cost changed: the hand's costs are shown again.</summary>
        public void ApplyFixedUseCostInfo()
        {
            UpdateHandCardsCost(false);
        }

        /// <summary>Seconds the hand's view takes to make room for cards joining it.</summary>
        private const float HAND_REARRANGE_TIME = 0.3f;

        /// <summary>
        /// The cards' views join the hand (the cards are in the hand already), from wherever they
        /// were shown (the mulligan's keep zone, the board).
        /// </summary>
        public VfxBase MoveToHand(List<BattleCardBase> cards)
        {
            var views = cards.Where(c => c.BattleCardView != null).Select(c => c.BattleCardView).ToList();
            return InstantVfx.Create(() =>
            {
                if (BattleView != null && BattleView.HandView != null)
                {
                    views.ForEach(v => HandControl.AttachCardView(v));
                    BattleView.HandView.AddCardsToView(views, HAND_REARRANGE_TIME);
                }
            });
        }

        /// <summary>The deck-out again (a recovered battle): the side loses and the handlers' effects play.</summary>
        public VfxBase SendShortageDeck()
        {
            SetLose(LoseReason.DeckOut);
            return CallOnShortageDeck();
        }

        // =============================
        // PP
        // =============================

        /// <summary>Sets the PP maximum (and refills PP to it when refill); the status panel shows it.</summary>
        public VfxBase SetPpTotal(int ppTotal, bool refill)
        {
            int before = Pp;
            PpTotal = Math.Max(0, Math.Min(PP_MAX, ppTotal));
            if (refill)
            {
                Pp = PpTotal;
            }
            else
            {
                Pp = Math.Min(Pp, PpTotal);
            }
            CallOnChangePP(Pp - before);
            if (BattleView == null)
                return NullVfx.GetInstance();
            // The panel lights the points gained, then shows the PP (and the hand's costs).
            return SequentialVfxPlayer.Create(new PpIncreaseVfx(this, before, Pp), new PpChangeVfx(this));
        }

        /// <summary>Spends PP (never below 0); the status panel shows the rest.</summary>
        public VfxBase UsePp(int cost, bool isSkill = false)
        {
            int before = Pp;
            Pp = Math.Max(0, Pp - cost);
            CallOnChangePP(Pp - before);
            if (VfxCreator == null)
                return NullVfx.GetInstance();
            // The view reads the label's position from the player's panel; the enemy's cost effect plays at its panel.
            var labelPosition = IsPlayer ? BattleView.GetPPLabelPosition() : BattleView.StatusParentPanel.transform.position;
            return VfxCreator.CreateUsePp(Pp, PpTotal, labelPosition, false);
        }

        /// <summary>PP went up or down by the count.</summary>
        public event Action<int> OnChangePP;

        private void CallOnChangePP(int changePpCount)
        {
            if (OnChangePP != null && changePpCount != 0)
            {
                OnChangePP(changePpCount);
            }
        }

        // =============================
        // Cards moving between zones
        // =============================

        /// <summary>A card entered play: the card, whether it got off another card, the skill that put it there.</summary>
        public event Action<BattleCardBase, bool, SkillBase> OnAddPlayCardEvent;

        /// <summary>A card was played from the hand and resolved.</summary>
        public event Action OnAddPlayCardAfterEvent;

        /// <summary>A spell was played.</summary>
        public event Action<BattleCardBase> OnSpellPlayEvent;

        /// <summary>Cards came to the hand.</summary>
        public event Action OnAddHandCardAfterEvent;

        /// <summary>Cards went to the cemetery; the handlers' effects play in sequence after.</summary>
        public event Func<VfxBase> OnAddCemeteryAfterEvent;

        /// <summary>A card was banished.</summary>
        public event Action<BattleCardBase> OnAddBanishAfterEvent;

        /// <summary>A card joined a unite.</summary>
        public event Action<BattleCardBase> OnAddUniteAfterEvent;

        /// <summary>The deck changed: the count before, the skill's processor and the cards put in.</summary>
        public event Action<int, SkillProcessor, List<BattleCardBase>> OnChangeDeckAfterEvent;

        /// <summary>The cards that joined a unite in this battle.</summary>
        public List<BattleCardBase> UniteList { get; private set; } = new List<BattleCardBase>();

        private void CallOnAddPlayCard(BattleCardBase card, bool isGetoff, SkillBase skill)
        {
            if (OnAddPlayCardEvent != null)
            {
                OnAddPlayCardEvent(card, isGetoff, skill);
            }
        }

        private void CallOnPlayCardAfter(BattleCardBase card)
        {
            if (card.IsSpell && OnSpellPlayEvent != null)
            {
                OnSpellPlayEvent(card);
            }
            if (OnAddPlayCardAfterEvent != null)
            {
                OnAddPlayCardAfterEvent();
            }
        }

        private void CallOnAddHandCardAfter()
        {
            if (OnAddHandCardAfterEvent != null)
            {
                OnAddHandCardAfterEvent();
            }
        }

        private void CallOnAddCemeteryAfter()
        {
            if (OnAddCemeteryAfterEvent != null && BattleMgr.VfxMgr != null)
            {
                BattleMgr.VfxMgr.RegisterSequentialVfx(CallHandlers(OnAddCemeteryAfterEvent));
            }
        }

        private void CallOnAddBanishAfter(BattleCardBase card)
        {
            if (OnAddBanishAfterEvent != null)
            {
                OnAddBanishAfterEvent(card);
            }
        }

        /// <summary>Turn start: the player is active from the first one on; its effects are playing.</summary>
        private void OnTurnStartForScreen()
        {
            _isTurnStartEffectNotFinished = true;
            if (!_isPlayerActive)
            {
                _isPlayerActive = true;
                if (OnPlayerActive != null)
                {
                    OnPlayerActive();
                }
            }
        }
    }
}
