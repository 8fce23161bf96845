global using BattleCardBase = Wizard.Battle.Card.BattleCardBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// A card in a battle: its parameters, where it is, its attack and life with the buffs on it,
    /// its skills, and what happened to it (destroyed, banished, evolved, transformed).
    /// </summary>
    public partial class BattleCardBase : IReadOnlyBattleCardInfo, IBattleCardUniqueID
    {
        /// <summary>
        /// The zones a card can be in.
        /// </summary>
        public enum CardPlace
        {
            Deck,
            Hand,
            InPlay,
            Cemetery,
            Banished,
            Class,
        }

        /// <summary>
        /// How a card was turned into another card.
        /// </summary>
        public enum TransformType
        {
            None,
            Metamorphose,
            Accelerate,
            Crystallize,
            Choice,
        }

        /// <summary>
        /// The card this card was made from, and how.
        /// </summary>
        public class TransformInformation
        {
            public TransformType Type { get; private set; }

            public BattleCardBase OriginalCard { get; private set; }

            public TransformInformation(TransformType type, BattleCardBase originalCard)
            {
                Type = type;
                OriginalCard = originalCard;
            }
        }

        /// <summary>
        /// Where a banished card was when it was banished.
        /// </summary>
        public class BanishInfo
        {
            public enum BanishPlace
            {
                None,
                Field,
                Hand,
                Deck,
            }

            public BanishPlace Place { get; private set; }

            public int Turn { get; private set; }

            public BanishInfo(BanishPlace place, int turn)
            {
                Place = place;
                Turn = turn;
            }
        }

        /// <summary>
        /// Why a card died, read by the destroy effects.
        /// </summary>
        public class DeathTypeInformation
        {
            public bool WhenDestroy;
            public bool BanishDestroy;
            public bool DestroyedByKiller;
            public bool ChantDestroy;
            public bool BurialRite;
            public bool UseFusionIngredient;
            public bool UseFusionMetamorphoseIngredient;
            public bool MysteriesDestroy;
        }

        /// <summary>
        /// A change of attack and life, read by the parameter change effects.
        /// </summary>
        public class ParameterChangeInformation
        {
            public int AtkAfter;
            public int LifeAfter;
            public int MaxLifeAfter;

            // The card's attack and max life without buffs, to tell buffs from debuffs.
            public int BaseAtk;
            public int BaseHealth;

            public int CurrentAtk { get { return AtkAfter; } }
            public int CurrentHealth { get { return LifeAfter; } }
            public int MaxHealth { get { return MaxLifeAfter; } }
        }

        /// <summary>
        /// What a hit did: the damage dealt (after reductions) and whether it killed.
        /// </summary>
        public class DamageResult
        {
            public int Damage { get; private set; }

            public bool IsKilled { get; private set; }

            public int DamageApplied { get { return Damage; } }

            // The damage was turned back onto its source.
            public bool IsReflectedDamage { get; set; }

            public DamageResult(int damage, bool isKilled)
            {
                Damage = damage;
                IsKilled = isKilled;
            }
        }

        /// <summary>
        /// What a card is made of: its parameters, its side, its number in the battle.
        /// </summary>
        public class BuildInfo
        {
            public CardBasePrm Parameter { get; private set; }

            public bool IsPlayer { get; private set; }

            public int Index { get; private set; }

            public object ResourceMgr { get; private set; }

            public BuildInfo(CardBasePrm parameter, bool isPlayer, int index, object resourceMgr)
            {
                Parameter = parameter;
                IsPlayer = isPlayer;
                Index = index;
                ResourceMgr = resourceMgr;
            }
        }

        /// <summary>
        /// How skills apply to cards: the zones a skill's effect stays on a card in.
        /// </summary>
        public static class SkillApply
        {
        }

        protected BuildInfo _buildInfo;

        private readonly List<BuffInfo> _buffInfoList = new List<BuffInfo>();
        private readonly SkillCollectionBase _skills = new SkillCollectionBase();
        private int _damage;
        private int _costModifier;

        public CardBasePrm BaseParameter { get; protected set; }

        public bool IsPlayer { get { return _buildInfo.IsPlayer; } }

        public int Index { get { return _buildInfo.Index; } }

        public BattlePlayerBase SelfBattlePlayer { get; private set; }

        public BattlePlayerBase OpponentBattlePlayer { get; private set; }

        public CardPlace Place { get; set; }

        public ISkillApplyInformation SkillApplyInformation { get; private set; }

        private TransformInformation _transformInfo;

        /// <summary>
        /// How the card was made from another; each metamorphosis is counted.
        /// </summary>
        public TransformInformation TransformInfo
        {
            get { return _transformInfo; }
            set
            {
                _transformInfo = value;
                if (value != null && value.Type == TransformType.Metamorphose)
                    MetamorphoseCount++;
            }
        }

        public BanishInfo BanishedInfo { get; set; }

        public DeathTypeInformation DeathType { get; private set; }

        /// <summary>
        /// The skills the card has now; evolving adds the evolved card's skills.
        /// </summary>
        public SkillCollectionBase Skills { get { return _skills; } }

        public List<BuffInfo> BuffInfoList { get { return _buffInfoList; } }

        /// <summary>
        /// The skills of the unevolved card (those it has without evolving).
        /// </summary>
        public IEnumerable<SkillBase> NormalSkills { get { return _skills.Where(s => !s.SkillPrm.isEvolveSkill); } }

        /// <summary>
        /// The skills the card got by evolving.
        /// </summary>
        public SkillCollectionBase EvolutionSkills { get { return SkillCollectionBase.Of(_skills.Where(s => s.SkillPrm.isEvolveSkill)); } }

        /// <summary>
        /// One-time handlers called when the card loses its skills (leaving play, being
        /// silenced). They are cleared once called.
        /// </summary>
        public Func<SkillBase, SkillProcessor, BattleCardBase, VfxBase> OnLoseSkillOneTime;

        public List<BattleCardBase> FusionIngredients { get; private set; }

        /// <summary>
        /// One-time handlers called after this card dealt damage (an attack ends ambush).
        /// </summary>
        public Func<BattleCardBase, int, VfxBase> OnAfterAddDamage;

        public VfxBase CallOnAfterAddDamage(BattleCardBase damagedCard, int damage)
        {
            var handlers = OnAfterAddDamage;
            OnAfterAddDamage = null;
            var vfxs = new List<VfxBase>();
            if (handlers != null)
            {
                foreach (Func<BattleCardBase, int, VfxBase> h in handlers.GetInvocationList())
                    vfxs.Add(h(damagedCard, damage));
            }
            return VfxChain.Of(vfxs);
        }

        public DamagedCounter DamagedCounter { get; private set; }

        public bool IsEvolution { get; private set; }

        public bool IsDead { get; private set; }

        public bool IsDestroyedBySkill { get; private set; }

        public int DestroyedTurn { get; private set; }

        public bool IsDestroySelfTurn { get; private set; }

        public int FusionedTurn { get; set; }

        /// <summary>
        /// The turn the card entered play, for summoning sickness.
        /// </summary>
        public int SummonedTurn { get; private set; }

        public int AttackCount { get; private set; }

        public int SpellChargeCount { get; private set; }

        /// <summary>
        /// The card has spellboost: it counts the spells played while it is in hand.
        /// </summary>
        public bool HasSpellCharge { get { return _skills.Any(s => s is Skill_spell_charge); } }

        public void AddSpellCharge(int count)
        {
            SpellChargeCount = Math.Max(0, SpellChargeCount + count);
        }

        /// <summary>
        /// A countdown amulet's remaining count (its life column in the master data); it is
        /// destroyed when the count reaches 0.
        /// </summary>
        public int ChantCount { get; private set; }

        /// <summary>
        /// Lowers the countdown by one; true when it reached 0.
        /// </summary>
        public bool CountDown(int count = 1)
        {
            if (!IsChantField)
                return false;
            ChantCount = Math.Max(0, ChantCount - count);
            return ChantCount == 0;
        }

        /// <summary>
        /// Attacks allowed each turn (1, or more through skills).
        /// </summary>
        public int MaxAttackCount { get; set; }

        public int BuffAtk { get { return _buffInfoList.Sum(b => b.Atk); } }

        public int BuffLife { get { return _buffInfoList.Sum(b => b.Life); } }

        public int BaseAtk { get { return IsEvolution ? BaseParameter.EvoAtk : BaseParameter.Atk; } }

        public int BaseLife
        {
            get
            {
                // An amulet has no life; a countdown amulet's life column is its count.
                if (!IsUnit && !IsClass)
                    return 0;
                return IsClass ? BaseParameter.Life : (IsEvolution ? BaseParameter.EvoLife : BaseParameter.Life);
            }
        }

        public int Atk { get { return Math.Max(0, BaseAtk + BuffAtk); } }

        public int MaxLife { get { return Math.Max(0, BaseLife + BuffLife); } }

        public int Life { get { return MaxLife - _damage; } }

        public int Cost { get { return Math.Max(0, BaseParameter.Cost + _costModifier); } }

        /// <summary>
        /// The cost the card master gives, before any change.
        /// </summary>
        public int BaseCost { get { return BaseParameter.Cost; } }

        public int CardId { get { return BaseParameter.CardId; } }

        public DeathTypeInformation DeathTypeInfo { get { return DeathType; } }

        /// <summary>
        /// The attack the buffs on the card add now.
        /// </summary>
        public int GetCurrentAtkBuff()
        {
            return Atk - BaseAtk;
        }

        /// <summary>
        /// The max life the buffs on the card add now.
        /// </summary>
        public int GetCurrentLifeBuff()
        {
            return MaxLife - BaseLife;
        }

        public CardBasePrm.ClanType Clan { get { return BaseParameter.Clan; } }

        public bool IsClass { get { return BaseParameter.CharType == CardBasePrm.CharaType.CLASS; } }

        public bool IsUnit { get { return CardBasePrm.IsFollowerCard(BaseParameter.CharType); } }

        public bool IsField { get { return BaseParameter.CharType == CardBasePrm.CharaType.FIELD; } }

        public bool IsChantField { get { return BaseParameter.CharType == CardBasePrm.CharaType.CHANT_FIELD; } }

        public bool IsSpell { get { return BaseParameter.CharType == CardBasePrm.CharaType.SPELL; } }

        public bool IsInHand { get { return Place == CardPlace.Hand; } }

        public bool IsInDeck { get { return Place == CardPlace.Deck; } }

        public bool IsInplay { get { return Place == CardPlace.InPlay || Place == CardPlace.Class; } }

        public bool IsInCemetery { get { return Place == CardPlace.Cemetery; } }

        public bool IsBanished { get { return Place == CardPlace.Banished; } }

        public BattleCardBase(BuildInfo buildInfo)
        {
            _buildInfo = buildInfo;
            BaseParameter = buildInfo.Parameter;
            Place = BaseParameter.CharType == CardBasePrm.CharaType.CLASS ? CardPlace.Class : CardPlace.Deck;
            SkillApplyInformation = new SkillApplyInformation(this);
            TransformInfo = new TransformInformation(TransformType.None, null);
            FusionIngredients = new List<BattleCardBase>();
            DamagedCounter = new DamagedCounter();
            DeathType = new DeathTypeInformation();
            MaxAttackCount = 1;
            DestroyedTurn = -1;
            SummonedTurn = -1;
        }

        /// <summary>
        /// Joins the card to its two players and builds its skills.
        /// </summary>
        public virtual void Setup(BattlePlayerBase self, BattlePlayerBase opponent)
        {
            SelfBattlePlayer = self;
            OpponentBattlePlayer = opponent;
            _skills.Clear();
            var creator = CreateSkillCreator(self, opponent, _buildInfo.ResourceMgr as Wizard.Battle.Resource.IBattleResourceMgr);
            foreach (var data in BaseParameter.Skills)
                _skills.Add(creator.Create(data));
        }

        public virtual SkillCreator CreateSkillCreator(BattlePlayerBase selfBattlPlayer, BattlePlayerBase opponentBattlePlayer, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr)
        {
            return new SkillCreator(this, selfBattlPlayer, opponentBattlePlayer, resourceMgr);
        }

        public bool IsTribe(CardBasePrm.TribeType tribe)
        {
            return BaseParameter.Tribe.Has(tribe);
        }

        // =============================
        // Attacking
        // =============================

        /// <summary>
        /// A follower that entered play this turn may attack only with storm (anything) or rush
        /// (followers only).
        /// </summary>
        public bool IsSummoningSick
        {
            get { return SummonedTurn == SelfBattlePlayer.Turn && SelfBattlePlayer.IsSelfTurn; }
        }

        public bool CanAttack()
        {
            if (!IsUnit || !IsInplay || IsDead)
                return false;
            if (!SelfBattlePlayer.IsSelfTurn || AttackCount >= MaxAttackableCount)
                return false;
            if (SkillApplyInformation.IsCantAttack)
                return false;
            if (IsSummoningSick && !SkillApplyInformation.IsQuick && !SkillApplyInformation.IsRush)
                return false;
            return true;
        }

        /// <summary>
        /// Whether this card may attack the given card now: the target must be the opponent's
        /// follower or class, ward followers must be hit first, a just-summoned rush follower may
        /// not hit the class.
        /// </summary>
        public bool CanAttackTo(BattleCardBase target)
        {
            if (!CanAttack() || target == null || target.IsPlayer == IsPlayer || !target.IsInplay || target.IsDead)
                return false;
            if (!target.IsUnit && !target.IsClass)
                return false;
            if (target.IsClass && IsSummoningSick && !SkillApplyInformation.IsQuick)
                return false;
            if (target.IsUnit && target.SkillApplyInformation.IsSneak)
                return false;
            bool wardExists = target.SelfBattlePlayer.InPlayCards.Any(c => c.IsUnit && !c.IsDead && c.SkillApplyInformation.IsGuard && !c.SkillApplyInformation.IsSneak);
            if (wardExists && !(target.IsUnit && target.SkillApplyInformation.IsGuard) && !Skill_ignore_guard.IsIgnoreGuard(this))
                return false;
            return true;
        }

        public void AddAttackCount()
        {
            AttackCount++;
        }

        public void ResetAttackCount()
        {
            AttackCount = 0;
        }

        // =============================
        // Damage and life
        // =============================

        /// <summary>
        /// Deals damage from sourceSkill (null: combat). A card with a barrier or damage cut takes
        /// less; the class loses life; a follower at 0 life is marked dead (its owner removes it
        /// when the action ends).
        /// </summary>
        public DamageResult Damage(int damage, SkillBase sourceSkill = null)
        {
            if (damage <= 0 || IsDead)
                return new DamageResult(0, false);
            damage = Skill_damage_cut.ModifyReceivedDamage(this, Skill_shield.ModifyReceivedDamage(this, damage, sourceSkill), sourceSkill);
            if (damage <= 0)
                return new DamageResult(0, false);
            int before = Life;
            _damage += damage;
            DamagedCounter.Add(SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn);
            bool killed = Life <= 0 && before > 0;
            SelfBattlePlayer?.OnCardDamaged(this, damage);
            return new DamageResult(damage, killed);
        }

        /// <summary>
        /// Heals up to the max life; returns the amount healed.
        /// </summary>
        public int Heal(int value)
        {
            int healed = Math.Min(value, _damage);
            if (healed <= 0)
                return 0;
            _damage -= healed;
            return healed;
        }

        public void AddBuffInfo(BuffInfo buff)
        {
            _buffInfoList.Add(buff);
            ClampDamage();
        }

        public void RemoveBuffInfo(BuffInfo buff)
        {
            _buffInfoList.Remove(buff);
            ClampDamage();
        }

        private void ClampDamage()
        {
            // Losing max life never heals: the damage stays, so a card can die from a debuff.
            if (_damage < 0)
                _damage = 0;
        }

        public void AddCostModifier(int value)
        {
            _costModifier += value;
        }

        /// <summary>
        /// Set when a follower with bane damaged this follower; it is destroyed with the dead.
        /// </summary>
        public bool IsKilledByBane { get; private set; }

        public void FlagKilledByBane()
        {
            if (IsUnit)
                IsKilledByBane = true;
        }

        public void FlagCardAsDestroyedBySkill()
        {
            IsDestroyedBySkill = true;
        }

        /// <summary>
        /// Marks the card dead at the current turn. Called by its player when it leaves play.
        /// </summary>
        public void MarkDead(int turn, bool isSelfTurn)
        {
            IsDead = true;
            DestroyedTurn = turn;
            IsDestroySelfTurn = isSelfTurn;
        }

        /// <summary>
        /// Puts the card into play fresh: no damage, no buffs, not evolved, summoning sick.
        /// </summary>
        public void OnEnterPlay(int turn)
        {
            SummonedTurn = turn;
            AttackCount = 0;
            ChantCount = IsChantField ? BaseParameter.Life : 0;
            IsDead = false;
            IsDestroyedBySkill = false;
            IsKilledByBane = false;
        }

        /// <summary>
        /// Leaves play or hand: damage, buffs and evolution are forgotten.
        /// </summary>
        public void ResetParameter()
        {
            _damage = 0;
            _buffInfoList.Clear();
            _costModifier = 0;
            SpellChargeCount = 0;
            if (IsEvolution)
            {
                IsEvolution = false;
                var evoSkills = _skills.Where(s => s.SkillPrm.isEvolveSkill).ToList();
                foreach (var s in evoSkills)
                    _skills.Remove(s);
            }
        }

        // =============================
        // Evolving
        // =============================

        /// <summary>
        /// Turns the card into its evolved side: evolved attack and life (damage stays), the
        /// evolved card's skills added.
        /// </summary>
        public void Evolve()
        {
            if (IsEvolution)
                return;
            IsEvolution = true;
            var creator = CreateSkillCreator(SelfBattlePlayer, OpponentBattlePlayer, _buildInfo.ResourceMgr as Wizard.Battle.Resource.IBattleResourceMgr);
            foreach (var data in BaseParameter.EvoSkills)
                _skills.Add(creator.Create(data, true));
            // Evolving lets a follower attack followers in the turn it came into play.
            SkillApplyInformation.GiveEvolveRush();
        }

        public void AddSkill(SkillBase skill)
        {
            _skills.Add(skill);
        }

        public void RemoveSkill(SkillBase skill)
        {
            _skills.Remove(skill);
        }

        /// <summary>
        /// The card loses its skills' effects: each lasting skill stops, and the one-time lose
        /// handlers run once.
        /// </summary>
        public VfxBase LoseSkill(SkillBase loseSkill, SkillProcessor skillProcessor)
        {
            var vfxs = new List<VfxBase>();
            var handlers = OnLoseSkillOneTime;
            OnLoseSkillOneTime = null;
            if (handlers != null)
            {
                foreach (Func<SkillBase, SkillProcessor, BattleCardBase, VfxBase> h in handlers.GetInvocationList())
                    vfxs.Add(h(loseSkill, skillProcessor, this));
            }
            return VfxChain.Of(vfxs);
        }

        public override string ToString()
        {
            return this.GetName() + ":" + BaseParameter.CardName + "(" + Cost + ")" + Atk + "/" + Life;
        }
    }
}
