/*
 * Read-only view of one battle side for skill filters and condition checks: its counters, its
 * class card, its cards by zone and by game event, and its play count this turn. It declares only
 * getters and one query method.
 */
using System.Collections.Generic;
using Wizard.Battle;

/// <summary>
/// What skill filters and conditions may read of a player: its zones, the cards that went through
/// the game's events, and its counters.
/// </summary>
public interface IBattlePlayerReadOnlyInfo
{
    bool IsPlayer { get; }

    int Turn { get; }

    int Pp { get; }

    int PpTotal { get; }

    int Ep { get; }

    /// <summary>
    /// The only member typed BattleCardBase; the card sequences expose IReadOnlyBattleCardInfo
    /// instead.
    /// </summary>
    BattleCardBase SkillInfoClass { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoClassAndInPlayCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInPlayCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoHandCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDeckCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoBattleStartDeckCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoCemeterys { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoNecromanceZoneCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDiscardedCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoEvolvedCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoSkillSummonedCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoDestroyedWhenDestroyCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoInplayMetamorphosedCards { get; }

    /// <summary>
    /// Elements are TurnAndCard values rather than card infos like the other sequences.
    /// </summary>
    IEnumerable<TurnAndCard> SkillInfoGameReanimatedCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoGameBurialRiteCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoTurnBurialRiteCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoFusionIngredientList { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoFusionIngredientAndDiscardedCards { get; }

    IEnumerable<IReadOnlyBattleCardInfo> SkillInfoTurnFusionCards { get; }

    int GetCurrentTurnPlayCount();
}
