using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// The card's state as the screen shows it: life before buffs, tribes, attacks left this turn
    /// and whether it can evolve.
    /// </summary>
    public partial class BattleCardBase
    {
        /// <summary>The maximum life before buffs (evolved or not).</summary>
        public int BaseMaxLife
        {
            get { return BaseLife; }
        }

        /// <summary>The card's tribes.</summary>
        public List<CardBasePrm.TribeType> Tribe
        {
            get { return BaseParameter.Tribe != null ? BaseParameter.Tribe.Tribes.ToList() : new List<CardBasePrm.TribeType>(); }
        }

        public int MaxAttackableCount
        {
            get { return attackCountinfo.Count > 0 ? attackCountinfo[attackCountinfo.Count - 1].Count : MaxAttackCount; }
        }

        /// <summary>The attacks the card has left this turn.</summary>
        public int AttackableCount
        {
            get { return Math.Max(0, MaxAttackCount - AttackCount); }
        }

        /// <summary>The card can attack now.</summary>
        public bool Attackable
        {
            get { return CanAttack(); }
        }

        /// <summary>The card is a follower that has not evolved yet.</summary>
        public bool CanEvolution()
        {
            return IsUnit && !IsEvolution;
        }

        /// <summary>
        /// The card is a follower that can evolve: with isCheckPlayerConditions its player must
        /// also be able to evolve it now, with isCheckNotEvolved it must not have evolved yet.
        /// </summary>
        public bool CanEvolution(bool isCheckPlayerConditions, bool isCheckNotEvolved)
        {
            if (!IsUnit || (isCheckNotEvolved && IsEvolution))
                return false;
            return !isCheckPlayerConditions || AreCanEvolveConditionsFulfilled;
        }

        /// <summary>Its player can evolve it now (turn, evolution points, once a turn).</summary>
        public bool AreCanEvolveConditionsFulfilled
        {
            get { return SelfBattlePlayer.CanEvolve(this); }
        }

        /// <summary>The card evolves into one of several cards the player chooses.</summary>
        public bool IsChoiceEvolutionCard
        {
            get { return BaseParameter.IsEvolveChoiceCard; }
        }

        /// <summary>The card was built as a choice-evolution card (before anything replaced its parameter).</summary>
        public bool IsChoiceEvolutionCardBeforeUpdateBuildInfo
        {
            get { return _buildInfo.Parameter.IsEvolveChoiceCard; }
        }

        /// <summary>The id of the card the card was built as.</summary>
        public int UpdateBuildInfoBeforeCardId
        {
            get { return _buildInfo.Parameter.CardId; }
        }

        /// <summary>The card stands for a special skill (boss rush) rather than a card of a deck; such cards override this.</summary>
        public virtual bool IsSpecialSkill
        {
            get { return false; }
        }

        /// <summary>The card has a fusion skill (it can fuse other hand cards into itself).</summary>
        public bool HasFusionSkill
        {
            get { return Skills.Any(s => s.SkillName == "fusion"); }
        }

        /// <summary>
        /// The card can fuse now: it is in the hand on its player's turn, has not fused this turn,
        /// and another card is in the hand to fuse.
        /// </summary>
        public bool IsFusionable
        {
            get
            {
                return HasFusionSkill && IsInHand && SelfBattlePlayer.IsSelfTurn
                    && FusionedTurn != SelfBattlePlayer.Turn
                    && SelfBattlePlayer.HandCardList.Any(c => c != this);
            }
        }

        /// <summary>A card bought with battle points (choice brave).</summary>
        public bool IsChoiceBraveSkillCard
        {
            get { return CardMaster.IsChoiceBraveCardCheck(BaseParameter.BaseCardId); }
        }
    }
}
