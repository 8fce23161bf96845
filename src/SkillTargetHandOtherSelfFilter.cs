/*
 * Returns each hand card of the given players except the owner card and, unless the owner's
 * transform type is Metamorphose, the original card recorded in its transform info.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetHandOtherSelfFilter : ISkillTargetFilter
{
    private readonly Wizard.Battle.IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetHandOtherSelfFilter(Wizard.Battle.IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }

    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // For a Metamorphose transform, owner stays null, so only the owner card itself is
        // excluded from the hand.
        BattleCardBase owner = _ownerCard.TransformInfo.Type != BattleCardBase.TransformType.Metamorphose ? _ownerCard.TransformInfo.OriginalCard : null;
        return (from c in battlePlayerInfos.SelectMany((p) => p.SkillInfoHandCards)
                where c != _ownerCard && c != owner
                select c);
    }
}
