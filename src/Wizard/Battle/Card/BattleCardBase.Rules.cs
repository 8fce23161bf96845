using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// The card's play rules (fixed-use costs of accelerate and crystallize, playability, attack
    /// checks), its skill descriptions with their worked-out values, and the states the replay
    /// recorder and the screen read.
    /// </summary>
    public partial class BattleCardBase
    {
        /// <summary>
        /// Which play of a card a check is about: the normal one, or its accelerate or
        /// crystallize play for a fixed cost.
        /// </summary>
        public enum CHECK_CONDITION_MUTATIONSKILL_TYPE
        {
            NONE,
            ACCELERATE,
            CRYSTALLIZE,
        }

        /// <summary>
        /// An attack count set on the card: the skill that set it (null when a replay sets it) and
        /// the attacks allowed each turn.
        /// </summary>
        public class SetAttackCountInfo
        {
            public SkillBase Skill { get; private set; }

            public int Count { get; private set; }

            public SetAttackCountInfo(SkillBase skill, int count)
            {
                Skill = skill;
                Count = count;
            }
        }

        /// <summary>
        /// The attack counts set on the card; the latest one gives the attacks allowed each turn.
        /// </summary>
        public List<SetAttackCountInfo> attackCountinfo { get; } = new List<SetAttackCountInfo>();

        /// <summary>
        /// The cost modifiers the skills put on the card, in the order they apply.
        /// </summary>
        public List<object> CostModifierList { get; } = new List<object>();

        /// <summary>
        /// The cards that got on this card (they ride it until it leaves play).
        /// </summary>
        public List<BattleCardBase> GetOnCards { get; } = new List<BattleCardBase>();

        /// <summary>
        /// How many times the card has been transformed (metamorphosed) in this battle.
        /// </summary>
        public int MetamorphoseCount { get; set; }

        /// <summary>
        /// The cost paid when the card was last played.
        /// </summary>
        public int PlayedCost { get; private set; }

        /// <summary>
        /// The fixed-use cost skill the last play used (its place among the card's skills), -1 when
        /// the card was played for its cost.
        /// </summary>
        public int ExecutedFixedUseCostIndex { get; private set; } = -1;

        /// <summary>
        /// The card this card stands for: itself (a card made from another keeps its own entry).
        /// </summary>
        public BattleCardBase Card { get { return this; } }

        /// <summary>
        /// The id of the card as it was put into the battle (before any transform).
        /// </summary>
        public int EquitedCardId { get { return UpdateBuildInfoBeforeCardId; } }

        /// <summary>
        /// The name the card had before its build info changed; empty when it never changed.
        /// </summary>
        public string UpdateBuildInfoBeforeCardName
        {
            get { return _buildInfo.Parameter != BaseParameter ? _buildInfo.Parameter.CardName : string.Empty; }
        }

        public bool IsLegend { get { return BaseParameter.Rarity == LEGEND_RARITY; } }

        private const int LEGEND_RARITY = 4;

        public bool IsSelfTurn { get { return SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn; } }

        /// <summary>
        /// The follower came into play this turn and has neither storm nor rush.
        /// </summary>
        public bool IsSummonDrunkenness
        {
            get { return IsSummoningSick && !SkillApplyInformation.IsQuick && !SkillApplyInformation.IsRush; }
        }

        /// <summary>
        /// No skill forbids the attack and attacks are left this turn.
        /// </summary>
        public bool AreCanAttackConditionsFulfilled
        {
            get { return !SkillApplyInformation.IsCantAttack && AttackCount < MaxAttackableCount; }
        }

        /// <summary>
        /// The card can be picked as a target: alive, and not hidden by ambush from the side whose
        /// turn it isn't.
        /// </summary>
        public bool AreCanBeSelectedConditionsFulfilled
        {
            get { return !IsDead && !(IsUnit && SkillApplyInformation.IsSneak && !IsSelfTurn); }
        }

        /// <summary>
        /// The card's detail may open: it has a view and is not being drawn or dragged.
        /// </summary>
        public bool AreCanShowDetailConditionsFulfilled
        {
            get { return BattleCardView != null && !IsOnDraw && !IsOnMove; }
        }

        /// <summary>
        /// The follower may not attack the leader now (summoning sick with rush only, or a skill
        /// forbids attacking).
        /// </summary>
        public bool IsCantAttackClass
        {
            get { return IsUnit && (SkillApplyInformation.IsCantAttack || (IsSummoningSick && !SkillApplyInformation.IsQuick)); }
        }

        /// <summary>
        /// What a replay says about the card's attacks (the replay doesn't run the rules).
        /// </summary>
        public bool AttackableOnReplay { get; set; }

        public bool IsCantAttackClassOnReplay { get; set; }

        /// <summary>
        /// The choice brave card can be played: choice brave is open this turn and the BP pays it.
        /// </summary>
        public bool CanPlayAsChoiceBraveCard
        {
            get
            {
                var player = SelfBattlePlayer;
                return player != null && player.CanChoiceBraveThisTurn && !player.CantPlayChoiceBrave && Cost <= player.Bp;
            }
        }

        public bool IsSelectedDuringSelectingBurialRiteTarget { get; set; }

        /// <summary>
        /// Set by the replay recorder while it writes the card's descriptions.
        /// </summary>
        public bool IsRecordingExceptBuffDetail { get; set; }

        public bool IsRecordingBuffDetail { get; set; }

        public bool IsRecordingFusionInfo { get; set; }

        public List<int> ReplayEvoSkillDescriptionValueList { get; set; } = new List<int>();

        public List<int> ReplayBuffDetailEvoSkillDescriptionValueList { get; set; } = new List<int>();

        private static readonly ConditionalWeakTable<BattlePlayerBase, BattleCardBase> LastDrawOpenCards = new ConditionalWeakTable<BattlePlayerBase, BattleCardBase>();

        /// <summary>
        /// The last card its owner drew face up.
        /// </summary>
        public BattleCardBase LastDrawOpenCard
        {
            get
            {
                BattleCardBase card;
                return SelfBattlePlayer != null && LastDrawOpenCards.TryGetValue(SelfBattlePlayer, out card) ? card : null;
            }
        }

        private void RecordDrawOpen()
        {
            if (SelfBattlePlayer != null)
                LastDrawOpenCards.AddOrUpdate(SelfBattlePlayer, this);
        }

        // =============================
        // Fusion and induction
        // =============================

        /// <summary>
        /// The card fuses without the player picking the ingredients (its fusion option says so).
        /// </summary>
        public bool HasNoSelectFusionSkill
        {
            get { return Skills.Any(s => s.SkillName == "fusion" && s.OptionValue != null && s.OptionValue.HasOption("no_select")); }
        }

        private IEnumerable<SkillBase> InductionSkills
        {
            get { return Skills.Where(s => s.SkillName == "induction"); }
        }

        public bool HasInductionSkill()
        {
            return InductionSkills.Any();
        }

        /// <summary>
        /// An induction skill that shows a number on the card.
        /// </summary>
        public bool HasInductionNumberSkill()
        {
            return InductionSkills.Any(s => s.OptionValue != null && s.OptionValue.HasOption("number"));
        }

        /// <summary>
        /// The number the induction skill shows, -1 when it shows none.
        /// </summary>
        public int GetInductionLabelNumber()
        {
            var skill = InductionSkills.FirstOrDefault(s => s.OptionValue != null && s.OptionValue.HasOption("number"));
            return skill != null ? skill.OptionValue.GetInt("number", -1) : -1;
        }

        // =============================
        // Fixed-use costs (accelerate, crystallize)
        // =============================

        /// <summary>
        /// The accelerate or crystallize skill the card plays by with pp: the player can't pay the
        /// cost but can pay the skill's fixed cost (the highest such one).
        /// </summary>
        public Skill_pp_fixeduse GetAccelerateOrCrystallizeSkill(int pp)
        {
            if (pp >= Cost)
                return null;
            return Skills.OfType<Skill_pp_fixeduse>().Where(s => s._fixedUsePP <= pp && s.CheckCondition(new SkillConditionCheckerOption())).OrderByDescending(s => s._fixedUsePP).FirstOrDefault();
        }

        /// <summary>
        /// The transform that makes the accelerate or crystallize card into what it plays as,
        /// when the card plays that way now.
        /// </summary>
        public Skill_transform GetAccelerateOrCrystallizeTransformSkill()
        {
            if (SelfBattlePlayer == null || GetAccelerateOrCrystallizeSkill(SelfBattlePlayer.Pp) == null)
                return null;
            return Skills.OfType<Skill_transform>().FirstOrDefault();
        }

        /// <summary>
        /// The cost the card is played for with pp: a fixed-use cost when one applies, else its cost.
        /// shouldLabel: the cost is the one the cost label shows (it is written there).
        /// </summary>
        public int CalcFixedUseCost(int pp, bool shouldLabel = false)
        {
            var skill = GetAccelerateOrCrystallizeSkill(pp);
            int cost = skill != null ? skill._fixedUsePP : Cost;
            if (shouldLabel && BattleCardView != null && IsInHand)
                BattleCardView.UpdateCost(new List<int> { cost }, true, false, false, skill != null);
            return cost;
        }

        /// <summary>
        /// A fixed-use cost applies to the card now.
        /// </summary>
        public bool CheckConditionFixedUseCost(bool isPrePlay)
        {
            return SelfBattlePlayer != null && (isPrePlay || IsInHand) && GetAccelerateOrCrystallizeSkill(SelfBattlePlayer.Pp) != null;
        }

        /// <summary>
        /// The costs the hand shows for a card with a fixed-use cost: its cost, then the fixed-use
        /// cost that applies at the player's PP (or the lowest one); empty for other cards.
        /// </summary>
        public List<int> UseCostList
        {
            get
            {
                var fixedUses = Skills.OfType<Skill_pp_fixeduse>().ToList();
                if (fixedUses.Count == 0)
                    return new List<int>();
                var skill = SelfBattlePlayer != null ? GetAccelerateOrCrystallizeSkill(SelfBattlePlayer.Pp) : null;
                int fixedUseCost = skill != null ? skill._fixedUsePP : fixedUses.Min(s => s._fixedUsePP);
                return new List<int> { Cost, fixedUseCost };
            }
        }

        public int FixedUseCost
        {
            get { return SelfBattlePlayer != null ? CalcFixedUseCost(SelfBattlePlayer.Pp) : Cost; }
        }

        /// <summary>
        /// Notes what the play paid; called once the play is accepted and its cost is paid (before the
        /// play is told, so its record has it), so the PP before the play is the PP now and the cost.
        /// </summary>
        internal void RecordPlayedCost()
        {
            int pp = SelfBattlePlayer != null ? SelfBattlePlayer.Pp + Cost : Cost;
            var skill = GetAccelerateOrCrystallizeSkill(pp);
            ExecutedFixedUseCostIndex = skill != null ? Skills.ToList().IndexOf(skill) : -1;
            PlayedCost = skill != null ? skill._fixedUsePP : Cost;
        }

        /// <summary>
        /// The hand card can be played now. isCheckCost: the PP must pay it; isIgnoreTurn: it may be
        /// the other side's turn; type: the play is checked as accelerate or crystallize;
        /// isCheckInPlaySpace: a follower or amulet needs room in play.
        /// </summary>
        public bool Movable(bool isCheckCost = true, bool isIgnoreTurn = false, CHECK_CONDITION_MUTATIONSKILL_TYPE type = CHECK_CONDITION_MUTATIONSKILL_TYPE.NONE, bool isCheckInPlaySpace = true)
        {
            var player = SelfBattlePlayer;
            if (player == null || !IsInHand || IsDead)
                return false;
            if (!isIgnoreTurn && !player.IsSelfTurn)
                return false;
            var mutation = GetAccelerateOrCrystallizeSkill(player.Pp);
            bool isMutation = type != CHECK_CONDITION_MUTATIONSKILL_TYPE.NONE || mutation != null;
            if (isCheckCost && (isMutation ? mutation == null : Cost > player.Pp))
                return false;
            bool needsSpace = !IsSpell && !(mutation != null && mutation.OnWhenAccelerate != 0U);
            if (isCheckInPlaySpace && needsSpace && player.InPlayCards.Count() >= BattlePlayerBase.INPLAY_MAX)
                return false;
            return true;
        }

        /// <summary>
        /// The frame the hand card shows: light blue when it plays for a fixed cost, yellow when it
        /// can be played, none else. isForce: the turn is not checked (a replay records both sides).
        /// </summary>
        public HandCardFrameEffectType GetHandCardFrameEffectType(bool isForce)
        {
            if (!Movable(true, isForce))
                return HandCardFrameEffectType.NONE;
            return CheckConditionFixedUseCost(false) ? HandCardFrameEffectType.LIGHT_BLUE : HandCardFrameEffectType.YELLOW;
        }

        // =============================
        // Target selection
        // =============================

        /// <summary>
        /// The skills whose targets the player picks. isAllow: skills with nothing to pick now are
        /// kept (the play is allowed without a target).
        /// </summary>
        public IEnumerable<SkillBase> GetSelectTypeSkill(bool isAllow)
        {
            var option = new SkillConditionCheckerOption { PlayedCard = this };
            return Skills.Where(s => s.IsUserSelectType
                && (isAllow || s.GetSelectableCards(new BattlePlayerPair(SelfBattlePlayer, OpponentBattlePlayer), option).Any()));
        }

        /// <summary>
        /// The skills whose targets the player picks, narrowed: isEvolve takes the evolve skills,
        /// isNoDuplication drops those picking the same targets as one before them, isWhenPlayOnly
        /// keeps the fanfares, isExceptBurialRite drops burial rites.
        /// </summary>
        public IEnumerable<SkillBase> GetSelectTypeSkill(bool isAllow, bool isEvolve, bool isNoDuplication, bool isWhenPlayOnly, bool isExceptBurialRite)
        {
            var skills = GetSelectTypeSkill(isAllow).Where(s => s.SkillPrm.isEvolveSkill == isEvolve
                && (!isWhenPlayOnly || s.OnWhenPlayStart != 0U) && (!isExceptBurialRite || !s.IsBurialRite)).ToList();
            return isNoDuplication ? GetSelectSkillsNoDuplication(skills) : skills;
        }

        /// <summary>
        /// The select skills without those that pick the same targets as one before them (one
        /// pick serves both).
        /// </summary>
        public List<SkillBase> GetSelectSkillsNoDuplication(List<SkillBase> selectSkills)
        {
            var result = new List<SkillBase>();
            foreach (var skill in selectSkills)
            {
                string target = skill.SkillPrm.buildInfo != null ? skill.SkillPrm.buildInfo._target : string.Empty;
                if (!result.Any(r => (r.SkillPrm.buildInfo != null ? r.SkillPrm.buildInfo._target : string.Empty) == target && r.SelectCount == skill.SelectCount))
                    result.Add(skill);
            }
            return result;
        }

        // =============================
        // The card's view
        // =============================

        public VfxBase LoadResource()
        {
            return BattleCardView != null ? BattleCardView.LoadResource() : NullVfx.GetInstance();
        }

        public VfxBase UnloadResource()
        {
            return BattleCardView != null ? BattleCardView.UnloadResource() : NullVfx.GetInstance();
        }

        /// <summary>
        /// Rebuilds the in-play view after a recovery (the replayed moves played no effects): the
        /// card leaves the hand's view that the first hand was laid out in and shows on its side's
        /// board, upright at its board size, with its base cost and its name (as its landing shows them); index is the card's place in play.
        /// </summary>
        public VfxBase RecoveryInPlay(int index)
        {
            var view = BattleCardView;
            if (view == null)
                return NullVfx.GetInstance();
            return SequentialVfxPlayer.Create(
                InstantVfx.Create(() =>
                {
                    if (view.GameObject != null)
                    {
                        SelfBattlePlayer.BattleView.HandView.RemoveCardFromViewWithoutRearrange(view);
                        SelfBattlePlayer.BattleView.InPlayView.AttachCardView(view);
                        view.Transform.rotation = Quaternion.identity;
                        view.Transform.localScale = Vector3.one;
                        SelfBattlePlayer.BattleView.InPlayView.AddCardToView(view);
                        view.GameObject.SetActive(true);
                        view.GameObject.transform.SetSiblingIndex(index);
                        view.UpdateCostWithoutFixedUse(BaseParameter.Cost);
                        view.CardTemplate.ShowNameLabel();
                    }
                }),
                view.RecoveryInPlay());
        }

        /// <summary>
        /// The played card takes its in-play look: its model shows with its attack and life.
        /// </summary>
        public VfxBase SetUpInplay()
        {
            var view = BattleCardView;
            if (view == null || IsSpell)
                return NullVfx.GetInstance();
            return InstantVfx.Create(() =>
            {
                view.InPlayModelActive = true;
                view.UpdateParameterView(Atk, Life, Cost, BaseParameter.CardName, true);
            });
        }

        /// <summary>
        /// The spellboost glow stops (the card leaves the hand).
        /// </summary>
        public VfxBase StopSpellCharge()
        {
            var view = BattleCardView;
            if (view == null || !HasSpellCharge)
                return NullVfx.GetInstance();
            return InstantVfx.Create(() => view.ShowInHandFrameEffect(false));
        }

        /// <summary>
        /// The hand card shows the frame of what it can do now.
        /// </summary>
        public VfxBase StartHandEffect()
        {
            var view = BattleCardView;
            if (view == null || !IsInHand)
                return NullVfx.GetInstance();
            return InstantVfx.Create(() =>
            {
                var type = GetHandCardFrameEffectType(false);
                view.ShowInHandFrameEffect(type != HandCardFrameEffectType.NONE, type);
            });
        }

        /// <summary>
        /// The player drags the card: it follows the touch to pos.
        /// </summary>
        public VfxBase Moving(Vector3 pos)
        {
            var view = BattleCardView;
            if (view == null || view.GameObject == null)
                return NullVfx.GetInstance();
            return InstantVfx.Create(() =>
            {
                SetOnMove(true);
                view.GameObject.transform.position = pos;
            });
        }

        /// <summary>
        /// The hand card's cost label shows its cost now. playEffect: the change is shown with its
        /// effect; isForceUpdate: the label is written even when it shows that cost already.
        /// </summary>
        public VfxBase CalcHandCost(bool playEffect, bool isForceUpdate)
        {
            var view = BattleCardView;
            if (view == null || !IsInHand)
                return NullVfx.GetInstance();
            return InstantVfx.Create(() => view.UpdateCost(view.GetUseCostList(Cost), true, playEffect, isForceUpdate, false));
        }

        /// <summary>
        /// The card acts once and leaves (a spell); followers and amulets stay in play.
        /// </summary>
        public bool IsActionCard { get { return IsSpell; } }

        /// <summary>
        /// The card's in-play model goes (it leaves play).
        /// </summary>
        public VfxBase RemoveFromInPlay()
        {
            var view = BattleCardView;
            if (view == null)
                return NullVfx.GetInstance();
            return InstantVfx.Create(() => view.InPlayModelActive = false);
        }

        /// <summary>
        /// A card drawn into a full hand is destroyed: its view goes and its resources are freed.
        /// </summary>
        public VfxBase DestroyInHand()
        {
            var view = BattleCardView;
            if (view == null)
                return NullVfx.GetInstance();
            return SequentialVfxPlayer.Create(
                InstantVfx.Create(() =>
                {
                    if (view.GameObject != null)
                        view.GameObject.SetActive(false);
                }),
                view.UnloadResource());
        }

        /// <summary>
        /// The description the side log shows for the card as it is now (evolved or not).
        /// </summary>
        public string GetCardSkillDescription(BattlePlayerBase.SideLogInfo sideLogInfo)
        {
            return IsEvolution ? EvoSkillDescription(sideLogInfo) : SkillDescription(sideLogInfo);
        }

        public void FlagCardAsDestroyedByKiller()
        {
            DeathType.DestroyedByKiller = true;
        }

        // =============================
        // Skill descriptions
        // =============================

        // A worked-out value in a description: {expression} as skill options write it.
        private static readonly Regex DescriptionValue = new Regex(@"\{([^{}]+)\}");

        // A part of a description shown for one branch only: [divergence=ID]...[/divergence].
        private static readonly Regex DescriptionDivergence = new Regex(@"\[divergence=([^\]]*)\](.*?)\[/divergence\]", RegexOptions.Singleline);

        /// <summary>
        /// Turns a description into the shown text: the branch parts other than divergenceId go,
        /// each {value} is worked out through setupOptionValue (the battle it is read in, from the
        /// side isPlayer tells), or taken from replayValueList when a replay recorded it; a value
        /// that can't be read keeps its text. The values go into valueList.
        /// </summary>
        public static string ConvertSkillDescriptionText(string text, Action<SkillOptionValue> setupOptionValue = null, bool isPlayer = false,
            string divergenceId = "", List<int> valueList = null, List<int> replayValueList = null)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            text = DescriptionDivergence.Replace(text, m => m.Groups[1].Value == (divergenceId ?? string.Empty) ? m.Groups[2].Value : string.Empty);
            int index = 0;
            text = DescriptionValue.Replace(text, m =>
            {
                int position = index++;
                int value;
                if (replayValueList != null && position < replayValueList.Count)
                {
                    value = replayValueList[position];
                }
                else if (setupOptionValue != null)
                {
                    var optionValue = new SkillOptionValue("value=" + m.Value);
                    setupOptionValue(optionValue);
                    value = optionValue.GetInt("value", int.MinValue);
                    if (value == int.MinValue)
                        return m.Groups[1].Value;
                }
                else
                {
                    return m.Groups[1].Value;
                }
                if (valueList != null)
                    valueList.Add(value);
                return value.ToString();
            });
            return text.Replace("<br>", "\n").Replace("\\n", "\n");
        }

        private string DescribeText(string text, BattlePlayerBase.SideLogInfo sideLogInfo, bool isShow, BuffInfo buff, string divergenceId,
            List<int> valueList, List<int> replayValueList)
        {
            var skill = sideLogInfo != null ? sideLogInfo.Skill : null;
            return ConvertSkillDescriptionText(text, optionValue =>
            {
                if (SelfBattlePlayer != null)
                    SkillCollectionBase.SetupOptionValue(optionValue, new BattlePlayerReadOnlyInfoPair(SelfBattlePlayer, OpponentBattlePlayer), this, skill);
            }, IsPlayer, divergenceId, valueList, isShow ? replayValueList : null);
        }

        /// <summary>
        /// The card's description with its values worked out. isShow: a replay shows it, so the
        /// recorded values are used; buff: it is shown for that buff's detail.
        /// </summary>
        public string SkillDescription(BattlePlayerBase.SideLogInfo sideLogInfo = null, bool isShow = false, BuffInfo buff = null,
            string divergenceId = "", List<int> valueList = null)
        {
            return DescribeText(BaseParameter.SkillDescription, sideLogInfo, isShow, buff, divergenceId, valueList,
                buff != null ? ReplayBuffDetailSkillDescriptionValueList : ReplaySkillDescriptionValueList);
        }

        public string EvoSkillDescription(BattlePlayerBase.SideLogInfo sideLogInfo = null, bool isShow = false, BuffInfo buff = null,
            string divergenceId = "", List<int> valueList = null)
        {
            return DescribeText(BaseParameter.EvoSkillDescription, sideLogInfo, isShow, buff, divergenceId, valueList,
                buff != null ? ReplayBuffDetailEvoSkillDescriptionValueList : ReplayEvoSkillDescriptionValueList);
        }

        /// <summary>
        /// A description copied from another card, its values worked out on this card.
        /// </summary>
        public string CopiedSkillDescription(string text, List<int> valueList)
        {
            return DescribeText(text, null, false, null, string.Empty, valueList, null);
        }

        public string CopiedEvoSkillDescription(string text, List<int> valueList)
        {
            return DescribeText(text, null, false, null, string.Empty, valueList, null);
        }

        /// <summary>
        /// A copied description in a replay: the buff's previous owner's text with the values
        /// the replay recorded.
        /// </summary>
        public string CopiedSkillDescriptionInReplay(BuffInfo buff, List<int> replayValueList)
        {
            var source = buff.PreviousOwner != null ? buff.PreviousOwner.BaseParameter : BaseParameter;
            return DescribeText(source.SkillDescription, null, true, buff, string.Empty, null, replayValueList);
        }

        public string CopiedEvoSkillDescriptionInReplay(BuffInfo buff, List<int> replayValueList)
        {
            var source = buff.PreviousOwner != null ? buff.PreviousOwner.BaseParameter : BaseParameter;
            return DescribeText(source.EvoSkillDescription, null, true, buff, string.Empty, null, replayValueList);
        }

        /// <summary>
        /// The card the battle makes for a card of the master: a follower, a spell, an amulet.
        /// </summary>
        public static BattleCardBase CreateByType(BuildInfo buildInfo)
        {
            var type = buildInfo.Parameter.CharType;
            if (CardBasePrm.IsFollowerCard(type))
                return new UnitBattleCard(buildInfo);
            if (CardBasePrm.IsSpellCard(type))
                return new SpellBattleCard(buildInfo);
            if (CardBasePrm.IsAmuletCard(type))
                return new FieldBattleCard(buildInfo);
            return new BattleCardBase(buildInfo);
        }
    }
}
