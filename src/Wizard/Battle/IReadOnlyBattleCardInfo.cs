using System.Collections.Generic;

namespace Wizard.Battle
{
    /// <summary>
    /// What skill filters and conditions may read of a card, without changing it.
    /// </summary>
    public interface IReadOnlyBattleCardInfo
    {
        /// <summary>The card's earth rite ran (its destroy voice is the earth rite one).</summary>
        bool IsExecutedEarthRite { get; }

        /// <summary>A leader's skill keeps this card's fanfare from activating.</summary>
        bool IsCantActivateFanfare { get; }

        /// <summary>Which fixed-use (accelerate/crystallize) cost the card was played with (-1: none).</summary>
        int ExecutedFixedUseCostIndex { get; }

        bool HasUnionBurst { get; }

        bool HasSkyboundArt { get; }

        bool HasSuperSkyboundArt { get; }

        bool IsPlayer { get; }

        int Index { get; }

        CardBasePrm BaseParameter { get; }

        /// <summary>The card's id (its parameter's).</summary>
        int CardId { get; }

        int Cost { get; }

        int Atk { get; }

        int Life { get; }

        int MaxLife { get; }

        bool IsDead { get; }

        bool IsClass { get; }

        bool IsUnit { get; }

        bool IsField { get; }

        bool IsSpell { get; }

        bool IsEvolution { get; }

        bool IsInHand { get; }

        int DestroyedTurn { get; }

        bool IsDestroySelfTurn { get; }

        int FusionedTurn { get; }

        /// <summary>The normal cost then the fixed-use (accelerate/crystallize) cost; empty when the card has none.</summary>
        List<int> UseCostList { get; }

        ISkillApplyInformation SkillApplyInformation { get; }

        Card.BattleCardBase.TransformInformation TransformInfo { get; }

        List<Card.BattleCardBase> FusionIngredients { get; }

        /// <summary>
        /// Spellboost: the spells played while the card was in hand.
        /// </summary>
        int SpellChargeCount { get; }

        bool HasSpellCharge { get; }

        bool IsTribe(CardBasePrm.TribeType tribe);
    }
}
